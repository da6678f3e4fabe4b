/*
 * Renders one pet row in the synthesis result window: icon, rank stars, lock icon, experience
 * slider, and a text block of name, level, percent and stat bonuses. Awake collects the rank
 * grid's child sprites, and the Element setter picks the star sprite and star count from the pet's
 * rank. SetBasePetData shows the pet as it was. SetResultPetData shows the pet afterwards and
 * colors each value that differs from the compare data yellow. Both are coroutines that wait for a
 * server stat-bonus request before writing the text, and both leave the bar untouched when pet_no
 * is not positive.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// ペットリザルト表示用バー
/// </summary>
public class ResultPetBar : MonoBehaviour
{
    public static readonly string BAR_RES_PATH = "ui/PetWindow/ResultPetBar";

    [SerializeField]
    UISprite spriteIcon;                // ペットアイコン

    [SerializeField]
    UISprite spriteIconFrame;           // ペットアイコンフレーム画像（枠画像）

    [SerializeField]
    UISlider sliderExp;                 // 経験値

    [SerializeField]
    UISprite spriteLockIcon;            // ペットロックアイコン

    [SerializeField]
    ItemDescPanel panelStatusDesc;      // ステータス表記用

    [SerializeField]
    UIGrid gridRankRoot;        // ランクアイコン格納先

    /// <summary>
    /// ランク（星）表示用のリスト
    /// </summary>
    List<UISprite> listStarIcon;

    // ここからはコード内限定

    PetsElement petElement;     // PetData用

    PetData petData;    // 保持用

    public PetsElement Element
    {
        get { return petElement; }

        private set
        {
            petElement = value;

            if (petElement != null)
            {
                // アイコン差し替え
                spriteIcon.spriteName = petElement.icon_path;

                // ランクアイコン表記更新

                // ランク差し替え
                int rank = ItemData.CalcRankIconIndex(petElement.rank);

                int starCount = petElement.rank - ItemData.LankDispMax * rank;

                // 表示の順序的に何かの拍子で表示が乱れ得るのでリストの順で破棄
                for (int i = 0; i < listStarIcon.Count; i++)
                {
                    // Stars past starCount are both deactivated and disabled, so a reused bar
                    // cannot keep stars from a higher-ranked pet.
                    if (i < starCount)
                    {
                        listStarIcon[i].gameObject.SetActive(true);

                        listStarIcon[i].enabled = true;

                        // スプライト名で差し替える
                        listStarIcon[i].spriteName = ItemData.LankIconName[rank];
                    }
                    else
                    {
                        listStarIcon[i].gameObject.SetActive(false);

                        // 画像を無効化しておく
                        listStarIcon[i].enabled = false;
                    }
                }
            }
        }
    }   // Element

    /// <summary>
    /// Caches every child sprite of the rank grid in hierarchy order and hides it, so no star shows
    /// until Element is set.
    /// </summary>
    void Awake()
    {
        // 子供をランク画像リスト投入前に一度OFF
        listStarIcon = new List<UISprite>();

        // 子供に持たせたスプライトを登録しておく
        for (int i = 0; i < gridRankRoot.transform.childCount; i++)
        {
            GameObject childObj = gridRankRoot.transform.GetChild(i).gameObject;

            UISprite childSprite = childObj.GetComponent<UISprite>();

            listStarIcon.Add(childSprite);

            // 一度オフにしておく
            childObj.SetActive(false);
        }
    }

    /// <summary>
    /// PetDataをもとにバーを作成する
    /// </summary>
    /// <param name="argPetData"></param>
    public IEnumerator SetBasePetData(PetData argPetData)
    {
        petData = argPetData;

        // A pet_no of zero or below means no pet; the value is stored but nothing on screen
        // changes.
        if (0 < petData.pet_no)
        {
            // petsテーブルから取得
            PetsElement element = GlobalResources.instance.petsData.find(petData.pet_no);

            this.Element = element;

            // ロック状態更新
            spriteLockIcon.enabled = petData.lock_flg;

            // st_exp is progress within the current level. The percent is therefore st_exp over
            // the span between this level's and the next level's total_exp, both found through the
            // pet's experience table.
            PetLevelsElement nowLevel = GlobalResources.instance.petLevelsData.find(element.exp_table_no, (short)petData.st_lv);
            PetLevelsElement nextLevel = GlobalResources.instance.petLevelsData.find(element.exp_table_no, (short)(petData.st_lv + 1));

            int per = 0;

            // No next row means the table has no higher level; the percent stays 0 and the slider
            // empties.
            if (nextLevel != null)
            {
                int nextExp = nextLevel.total_exp - nowLevel.total_exp;
                // E.g. totals of 1000 and 1500 with st_exp 250 give a span of 500, per 50 and
                // slider 0.5. The int cast truncates, so 499 of 500 shows 99.
                per = (int)(petData.st_exp / (float)nextExp * 100.0f);
            }

            sliderExp.sliderValue = per / 100.0f;

            string statusStr = string.Empty;

            // statusStr is filled in the callback and read only after this yield returns, so the
            // text waits for the reply. A null reply leaves the stat line empty.
            yield return CommonApi.PetGetStatusEffectStart((info) =>
            {
                if (info != null)
                {
                    if (info.Value.add_hp != 0)
                    {
                        // Each nonzero bonus appends "label:value " with a trailing space, and
                        // zero bonuses are skipped. E.g. add_hp 30 and add_str 5 give two entries,
                        // in the fixed order hp, sp, str, vit, int, men, dex.
                        statusStr += string.Format(StringTable.GetStringTable((StringTable.TableData)1320) + ":{0} ", info.Value.add_hp);
                    }
                    if (info.Value.add_sp != 0)
                    {
                        statusStr += string.Format(StringTable.GetStringTable((StringTable.TableData)1321) + ":{0} ", info.Value.add_sp);
                    }
                    if (info.Value.add_str != 0)
                    {
                        statusStr += string.Format(StringTable.GetStringTable((StringTable.TableData)1295) + ":{0} ", info.Value.add_str);
                    }
                    if (info.Value.add_vit != 0)
                    {
                        statusStr += string.Format(StringTable.GetStringTable((StringTable.TableData)1297) + ":{0} ", info.Value.add_vit);
                    }
                    if (info.Value.add_int != 0)
                    {
                        statusStr += string.Format(StringTable.GetStringTable((StringTable.TableData)1296) + ":{0} ", info.Value.add_int);
                    }
                    if (info.Value.add_men != 0)
                    {
                        statusStr += string.Format(StringTable.GetStringTable((StringTable.TableData)1298) + ":{0} ", info.Value.add_men);
                    }
                    if (info.Value.add_dex != 0)
                    {
                        statusStr += string.Format(StringTable.GetStringTable((StringTable.TableData)1299) + ":{0} ", info.Value.add_dex);
                    }   
                }
            }, argPetData.pet_no, argPetData.st_lv);

            // Three lines: name, "Lv12(50%)" style level and percent, then the bonus list.
            string str = string.Format("{0}\nLv{1}({2}%)\n{3}", element.pet_name, petData.st_lv, per, statusStr);

            // ステータス表記を反映してもらう
            panelStatusDesc.SetDescText(str);
        }
    }

    /// <summary>
    /// PetDataをもとにバーを作成する
    /// </summary>
    public IEnumerator SetResultPetData(PetData argPetData, PetData argCompareData)
    {
        petData = argPetData;

        if (0 < petData.pet_no)
        {
            // petsテーブルから取得
            PetsElement element = GlobalResources.instance.petsData.find(petData.pet_no);

            this.Element = element;

            // ロック状態更新
            spriteLockIcon.enabled = petData.lock_flg;

            // The compare pet's percent is worked out first, against the span of its own level, so
            // the new percent can be checked against it at the end.
            PetLevelsElement nowLevel = GlobalResources.instance.petLevelsData.find(element.exp_table_no, (short)argCompareData.st_lv);
            PetLevelsElement nextLevel = GlobalResources.instance.petLevelsData.find(element.exp_table_no, (short)(argCompareData.st_lv + 1));

            int nextExp = 0;
            int comparePer = 0;

            if(nextLevel != null)
            {
                nextExp = nextLevel.total_exp - nowLevel.total_exp;
                comparePer = (int)(argCompareData.st_exp / (float)nextExp * 100.0f);
            }

            //基礎ステータスが取れている場合はそれを参照する

            PetGetStatusEffectResponse.Info? basePetStatus = null;
            // These bonuses for the compare pet are the baseline for highlighting. If the reply is
            // null, basePetStatus stays null and every stat below stays white.
            yield return CommonApi.PetGetStatusEffectStart((info) =>
            {
                if (info != null)
                {
                    basePetStatus = info;
                }
            }, argCompareData.pet_no, argCompareData.st_lv);

            // The level rows are looked up again for the new level, reusing nowLevel, nextLevel
            // and nextExp.
            nowLevel = GlobalResources.instance.petLevelsData.find(element.exp_table_no, (short)petData.st_lv);
            nextLevel = GlobalResources.instance.petLevelsData.find(element.exp_table_no, (short)(petData.st_lv + 1));

            int per = 0;

            // Here the slider is written in both branches: the new percent when a next level
            // exists, and an explicit 0 when it does not.
            if (nextLevel != null)
            {
                nextExp = nextLevel.total_exp - nowLevel.total_exp;
                per = (int)(petData.st_exp / (float)nextExp * 100.0f);

                sliderExp.sliderValue = per / 100.0f;
            }
            else
            {
                // 極振り
                sliderExp.sliderValue = 0;
            }


            string statusStr = string.Empty;

            // Label color markup codes: white is the default and yellow marks a changed value.
            // Each value is closed with white so the text after it returns to normal.
            string nomalColor = "[FFFFFF]";
            string changeColor = "[FFFF00]";


            // The new bonuses are requested by the pet's pet_uid alone, not by number and level.
            yield return CommonApi.PetGetStatusEffectStart((info) =>
            {
                if(info != null)
                {
                    if (info.Value.add_hp != 0)
                    {
                
                        // A stat turns yellow only when a baseline exists and differs. E.g.
                        // baseline add_hp 30 and new 45 give "[FFFF00]45[FFFFFF]". A stat that
                        // dropped to zero is left out entirely.
                        string color = (basePetStatus != null && basePetStatus.Value.add_hp != info.Value.add_hp) ? changeColor : nomalColor;
                        statusStr += string.Format(StringTable.GetStringTable((StringTable.TableData)1320) + ":{0}{1}{2} ", color, info.Value.add_hp, nomalColor);
                    }
                    if (info.Value.add_sp != 0)
                    {
                        string color = (basePetStatus != null && basePetStatus.Value.add_sp != info.Value.add_sp) ? changeColor : nomalColor;
                        statusStr += string.Format(StringTable.GetStringTable((StringTable.TableData)1321) + ":{0}{1}{2} ", color, info.Value.add_sp, nomalColor);
                    }
                    if (info.Value.add_str != 0)
                    {
                        string color = (basePetStatus != null && basePetStatus.Value.add_str != info.Value.add_str) ? changeColor : nomalColor;
                        statusStr += string.Format(StringTable.GetStringTable((StringTable.TableData)1295) + ":{0}{1}{2} ", color, info.Value.add_str, nomalColor);
                    }
                    if (info.Value.add_vit != 0)
                    {
                        string color = (basePetStatus != null && basePetStatus.Value.add_vit != info.Value.add_vit) ? changeColor : nomalColor;
                        statusStr += string.Format(StringTable.GetStringTable((StringTable.TableData)1297) + ":{0}{1}{2} ", color, info.Value.add_vit, nomalColor);
                    }
                    if (info.Value.add_int != 0)
                    {
                        string color = (basePetStatus != null && basePetStatus.Value.add_int != info.Value.add_int) ? changeColor : nomalColor;
                        statusStr += string.Format(StringTable.GetStringTable((StringTable.TableData)1296) + ":{0}{1}{2} ", color, info.Value.add_int, nomalColor);
                    }
                    if (info.Value.add_men != 0)
                    {
                        string color = (basePetStatus != null && basePetStatus.Value.add_men != info.Value.add_men) ? changeColor : nomalColor;
                        statusStr += string.Format(StringTable.GetStringTable((StringTable.TableData)1298) + ":{0}{1}{2} ", color, info.Value.add_men, nomalColor);
                    }
                    if (info.Value.add_dex != 0)
                    {
                        string color = (basePetStatus != null && basePetStatus.Value.add_dex != info.Value.add_dex) ? changeColor : nomalColor;
                        statusStr += string.Format(StringTable.GetStringTable((StringTable.TableData)1299) + ":{0}{1}{2} ", color, info.Value.add_dex, nomalColor);
                    }
                }
            }, argPetData.pet_uid);

            //レベルかパーセントが変動していたら色を変える
            string levelColor = (petData.st_lv > argCompareData.st_lv) ? changeColor : nomalColor;
            // The level turns yellow only when it rose, but the percent turns yellow on any
            // change. E.g. Lv12 50% to Lv13 10% highlights both, while a level-up landing on the
            // same percent highlights just the level.
            string perColor = (per != comparePer) ? changeColor : nomalColor;

            // Same three-line layout as the base bar, each number wrapped in its own color, e.g.
            // "Lv[FFFF00]13[FFFFFF]([FFFF00]10[FFFFFF]%)".
            string str = string.Format("{0}\nLv{1}{2}{3}({4}{5}{6}%)\n{7}", element.pet_name, levelColor,petData.st_lv, nomalColor, perColor , per, nomalColor, statusStr);

            // ステータス表記を反映してもらう
            panelStatusDesc.SetDescText(str);
        }
    }   // SetResultPetData
}
