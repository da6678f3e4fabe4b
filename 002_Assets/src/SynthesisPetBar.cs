/*
 * Shows one pet in the synthesis screen and previews its level after experience is added. Setting
 * PetData looks up the pet row, and through the Element setter fills name, icon and rank stars. It
 * then sets the lock icon, the experience slider and the current level label. CalculateSynthesisLv
 * walks the level table from the current level with the added experience and updates the slider
 * and the after-level label. It also stores the experience still needed and whether the maximum
 * level is reached, which callers read through restNextExp and isLvMax.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// ペット合成画面でのペット情報表示用バー
/// </summary>
public class SynthesisPetBar : MonoBehaviour
{
    public static readonly string BAR_RES_PATH = "ui/PetWindow/SynthesisPetBar";

    [SerializeField]
    private UILabel m_NameLabel;                // ペット名

    [SerializeField]
    private UILabel m_LvLabel;                  // ペットレベル

    [SerializeField]
    private UILabel m_AfterLvLabel;             // 上昇後ペットレベル

    [SerializeField]
    private UISprite m_IconSprite;              // ペットアイコン

    [SerializeField]
    private UISlider m_ExpBar;                  // 経験値スライダー

    [SerializeField]
    private UISprite m_IconWaku;                // ペットアイコンフレーム画像（枠画像）

    [SerializeField]
    private UISprite m_KeySprite;               // 鍵アイコン

    [SerializeField]
    private UISprite m_BackSprite;              // 背景

    [SerializeField]
    private UIGrid m_RankRoot;                  // ランクアイコン格納先

    /// <summary>
    /// ランク（星）表示用のリスト
    /// </summary>
    List<UISprite> m_StarIconList;

    // ここからはコード内限定

    PetsElement m_Element;     // PetData用

    PetData m_PetData;        // 保持用

    int _restNextExp;    // 計算された次レベルまでの残経験値保持用

    bool _isLvMax;          // 極振りかどうか

    public int restNextExp
    {
        get { return _restNextExp; }
    }

    public bool isLvMax
    {
        get { return _isLvMax; }
    }

    public PetsElement Element
    {
        get{return m_Element;}

        set
        {
            m_Element = value;

            if(m_Element != null)
            {
                m_NameLabel.text = m_Element.pet_name;

                // アイコン差し替え
                m_IconSprite.spriteName = m_Element.icon_path;

                // ランクアイコン表記更新

                // ランク差し替え
                int rank = ItemData.CalcRankIconIndex(m_Element.rank);

                // Same split as the result bar: the index picks the star sprite tier, and the rank
                // left after LankDispMax per tier is the number of stars lit.
                int starCount = m_Element.rank - ItemData.LankDispMax * rank;

                // 表示の順序的に何かの拍子で表示が乱れ得るのでリストの順で破棄
                for (int i = 0; i < m_StarIconList.Count; i++)
                {
                    if(i < starCount)
                    {
                        m_StarIconList[i].gameObject.SetActive(true);

                        m_StarIconList[i].enabled = true;

                        // スプライト名で差し替える
                        m_StarIconList[i].spriteName = ItemData.LankIconName[rank];
                    }
                    else
                    {
                        m_StarIconList[i].gameObject.SetActive(false);

                        // 画像を無効化しておく
                        m_StarIconList[i].enabled = false;
                    }
                }
            }
        }
    }   // Element

    public PetData PetData
    {
        get{return m_PetData;}
        set{
            m_PetData = value;
            // A non-positive pet_no leaves the display as it was, but the value is still stored
            // and later read by CalculateSynthesisLv.
            if(0 < m_PetData.pet_no)
            {
                // petsテーブルから取得
                PetsElement element = GlobalResources.instance.petsData.find(m_PetData.pet_no);

                this.Element = element;

                // ロック状態更新
                m_KeySprite.enabled = m_PetData.lock_flg;

                PetLevelsElement nowLevel = GlobalResources.instance.petLevelsData.find(element.exp_table_no, (short)m_PetData.st_lv);
                PetLevelsElement nextLevel = GlobalResources.instance.petLevelsData.find(element.exp_table_no, (short)(m_PetData.st_lv + 1));

                // At the top of the table there is no next row, so the span and the percent both
                // fall back to 0.
                int nextExp = (nextLevel != null) ? nextLevel.total_exp - nowLevel.total_exp : 0;
                int per = (nextLevel != null) ? (int)(m_PetData.st_exp / (float)nextExp * 100.0f) : 0;

                m_ExpBar.sliderValue = per / 100.0f;

                // レベル表記更新
                m_LvLabel.text = string.Format("Lv{0}({1}%)", m_PetData.st_lv, per);
            }
        }
    }

    void Awake()
    {
        // 子供をランク画像リスト投入前に一度OFF
        m_StarIconList = new List<UISprite>();

        // 子供に持たせたスプライトを登録しておく
        for (int i = 0; i < m_RankRoot.transform.childCount; i++)
        {
            GameObject childObj = m_RankRoot.transform.GetChild(i).gameObject;

            UISprite childSprite = childObj.GetComponent<UISprite>();

            m_StarIconList.Add(childSprite);

            // 一度オフにしておく
            childObj.SetActive(false);
        }
    }

    /// <summary>
    /// 上昇後の経験値・レベル表示を計算
    /// </summary>
    /// <param name="addExp">追加経験値</param>
    public void CalculateSynthesisLv(int addExp)
    {
        // Reuses the element cached by the Element setter, falling back to a table lookup when
        // none was set.
        PetsElement element = null; 
        if (m_Element != null)
        {
            element = m_Element;
        }
        else
        {
            element = GlobalResources.instance.petsData.find(m_PetData.pet_no);
        }

        int per = 0;

        // Zero or negative added experience resets the preview: the after-level label hides,
        // isLvMax clears, and the slider returns to the current percent.
        if(addExp <= 0)
        {
            //経験値表記を非表示に
            m_AfterLvLabel.enabled = false;
            _isLvMax = false;

            // 次のレベルまでに必要な経験値＝次の必要経験値 - 現在経験値
            PetLevelsElement nowLevel = GlobalResources.instance.petLevelsData.find(element.exp_table_no, (short)m_PetData.st_lv);
            PetLevelsElement nextLevel = GlobalResources.instance.petLevelsData.find(element.exp_table_no, (short)(m_PetData.st_lv + 1));
            // Remaining experience is the level span minus what has already been earned, e.g. a
            // span of 500 with st_exp 200 leaves 300; at the top of the table it is 0.
            _restNextExp = (nextLevel != null) ? nextLevel.total_exp - nowLevel.total_exp - m_PetData.st_exp : 0;

            // 現在経験値バー
            int nextExp = (nextLevel != null) ? nextLevel.total_exp - nowLevel.total_exp : 0;
            per = (nextLevel != null) ? (int)(m_PetData.st_exp / (float)nextExp * 100.0f) : 0;

            // スライダーにパーセンテージを反映
            m_ExpBar.sliderValue = per / 100.0f;

            return;
        }

        m_AfterLvLabel.enabled = true;


        if (element != null)
        {
            // 仮でレベルを計算
            int lv = m_PetData.st_lv;

            // 前の必要経験値
            PetLevelsElement beforeLevel = GlobalResources.instance.petLevelsData.find(element.exp_table_no, (short)lv);

            // 次の必要経験値
            lv++;
            PetLevelsElement level = GlobalResources.instance.petLevelsData.find(element.exp_table_no, (short)lv);

            int exp = 0;
            int toExp = 0;
            int nextExp = 0;

            // exp is cumulative: the current level's total, plus progress within the level, plus
            // the added experience, e.g. 1000 + 200 + 700 = 1900.
            exp = beforeLevel.total_exp + m_PetData.st_exp + addExp;

            if (beforeLevel != null && level != null)
            {
                toExp = level.total_exp;
                nextExp = toExp - beforeLevel.total_exp;
            }

            // 最大レベルまで回す
            while (lv < element.max_lv)
            {
                // 現在の必要経験値
                if (level != null)
                {
                    // 既定の経験値
                    if (exp >= level.total_exp)
                    {
                        // 上がったよってこと
                        lv++;

                        // toExp keeps the total of the level just reached, and nextExp becomes the
                        // span of the next level. When the loop ends, level is the first row whose
                        // total exp has not reached, and lv is that row's level.
                        toExp = level.total_exp;

                        level = GlobalResources.instance.petLevelsData.find(element.exp_table_no, (short)lv);

                        if (level != null)
                        {
                            // 次の必要経験値を確保
                            nextExp = level.total_exp - toExp;
                        }
                    }
                    else
                    {
                        // ペットのレベルは上がっていないので抜ける
                        break;
                    }
                }
                else
                {
                    // 最大レベル且つ次の必要経験値無しはここで抜ける（基本の必要経験値以上存在しない場合）
                    return;
                }
            }

            // 次の必要経験値まで何％
            int calcExp = nextExp - (level.total_exp - exp);

            // Trace with totals Lv5 1000, Lv6 1500 and Lv7 2200, starting at Lv5 with exp 1900.
            // The loop passes 1500 and stops at 2200 with lv 7 and nextExp 700. calcExp is then
            // 700 - (2200 - 1900) = 400 and per is 57.
            per = (int)(calcExp / (float)nextExp * 100.0f);

            // Clamped to 0 for the case where exp has gone past the last row the loop reached.
            _restNextExp = Mathf.Max(nextExp - calcExp, 0);

            // per reaches 100 only when the loop stopped at max_lv with exp beyond that row. In
            // that case lv stays at max_lv and the shown percent is 0. Otherwise lv is stepped
            // back to the level actually reached, Lv6 in the trace above.
            if (per < 100)
            {
                // ペットのレベルは上がっていないので一つ戻す
                lv--;
            }
            else
            {
                // % は100％を越えない
                per = 0;
            }

            // スライダーにパーセンテージを反映
            m_ExpBar.sliderValue = per / 100.0f;

            // レベル表記更新
            m_AfterLvLabel.text = string.Format(StringTable.GetStringTable((StringTable.TableData)1688), lv, per);

            // 最大レベルかどうか
            _isLvMax = (lv >= element.max_lv);
        }
    }   // CalculateSynthesisLv
}
