/*
 * Keeps a low/high level range entered in two NGUI inputs. Each submitted value is checked for
 * digits only, clamped against the player's level and the LimitLowLevel/LimitHighLevel bounds, and
 * written back to its field. The opposite bound is pushed along if the two would cross. UpdateFunc
 * then runs. Awake fills the limit label from the string table and starts the range and its bounds
 * at 0–100, which callers can change through the properties. ChangeState greys out and disables
 * both inputs together.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class LimitLvInput : MonoBehaviour
{
    [SerializeField]
    private UILabel m_LimitLabel = default;

    /// <summary>自キャラのレベル</summary>
    private int m_MyLevel;

    /// <summary>
    /// These public fields are also written by the LowLv/HighLv setters, which refresh the label
    /// text along with the value.
    /// </summary>
    public UIInput m_LowLevelInput = default;
    public UIInput m_HighLevelInput = default;

    /// <summary>
    /// m_LowLv/m_HighLv hold the last accepted values; an empty or non-digit entry is reverted to
    /// them.
    /// </summary>
    public int m_LowLv = 0;
    public int m_HighLv = 0;

    /// <summary>入力値が変更されたときに実行する</summary>
    private Action m_updateFunc;

    /// <summary>テーブルで設定されているレベルを自キャラより下回っていいか </summary>
    private bool m_myLevelCheck = true;

    /// <summary>
    /// Invoked after every non-empty submission, including one whose non-numeric entry was
    /// reverted; an empty entry skips it.
    /// </summary>
    public Action UpdateFunc { get { return this.m_updateFunc; } set { this.m_updateFunc = value; } }

    private void Awake()
    {
        this.m_LimitLabel.text = StringTable.GetStringTable(StringTable.TableData.LEVEL_LIMIT);
        this.LimitLowLevel = 0;
        this.m_LowLv = 0;
        this.m_HighLv = 100;
        this.LimitHighLevel = 100;
        this.m_HighLevelInput.label.text = this.m_HighLv.ToString();
        this.m_LowLevelInput.label.text = this.m_LowLv.ToString();
        this.m_MyLevel = 0;
    }

    /// <summary>
    /// Write-only; a value of 0 or below turns off the player-level clamps in both submit methods.
    /// </summary>
    public int MyLevel
    {
        set
        {
            this.m_MyLevel = value;
        }
    }

    public int LowLv
    {
        get { return this.m_LowLv; }
        // Sets the value and label directly, with no clamping and no UpdateFunc call.
        set
        {
            this.m_LowLv = value;
            this.m_LowLevelInput.label.text = this.m_LowLv.ToString();
        }
    }

    public int HighLv
    {
        get { return this.m_HighLv; }
        set
        {
            this.m_HighLv = value;
            this.m_HighLevelInput.label.text = this.m_HighLv.ToString();
        }
    }

    /// <summary> 一番下の制限ラベル </summary>
    public string LimitLabelText
    {
        set { this.m_LimitLabel.text = value; }
    }

    /// <summary>
    /// Inclusive bounds applied after the player-level clamp, so they win when the two conflict.
    /// </summary>
    public int LimitLowLevel { get; set; }

    public int LimitHighLevel { get; set; }

    /// <summary>
    /// Only SubmitHighLevel reads this flag; SubmitLowLevel caps at the player level regardless.
    /// </summary>
    public bool isMyLevelCheck { set { this.m_myLevelCheck = value; } }

    #region submit event

    private void SubmitHighLevel()
    {
        char[] charaArray = this.m_HighLevelInput.text.ToCharArray();

        // 入力がなかったら何もしない
        if (charaArray.Length != 0)
        {
            // Any character outside '0'–'9', including a minus sign, marks the entry non-numeric;
            // setting i past the length ends the scan.
            bool isNumeric = true;
            // 数値があるか確認する
            for (int i = 0; i < charaArray.Length; i++)
            {
                if (charaArray[i] < '0' || '9' < charaArray[i])
                {
                    this.m_HighLevelInput.text = "100";
                    i = charaArray.Length + 1;
                    isNumeric = false;
                }
            }

            if (isNumeric == true)
            {
                int highLv = int.Parse(this.m_HighLevelInput.text);
                // Example: with MyLevel 30 and an entry of 20, high becomes 30, then the 0–100
                // bounds leave it at 30.
                if (this.m_myLevelCheck == true && (0 < this.m_MyLevel && highLv < this.m_MyLevel))
                {
                    highLv = this.m_MyLevel;
                }
                if (highLv < this.LimitLowLevel)
                {
                    highLv = this.LimitLowLevel;
                }
                // Example: with bounds 1–50, an entry of 70 becomes 50.
                if (this.LimitHighLevel < highLv)
                {
                    highLv = this.LimitHighLevel;
                }

                // Low is read from the label text, which Awake and the LowLv setter keep numeric;
                // example: low 40 and high 25 pulls low down to 25.
                int lowLv = int.Parse(this.m_LowLevelInput.label.text);
                // highがlowより小さい場合 lowをhighの値にする
                if (highLv < lowLv)
                {
                    this.m_LowLevelInput.text = highLv.ToString();
                    this.m_LowLv = highLv;
                }

                this.m_HighLv = highLv;
                // Writes the clamped value back so the field shows what was actually accepted.
                this.m_HighLevelInput.text = this.m_HighLv.ToString();
            }
            else
            {
                this.m_HighLevelInput.text = this.m_HighLv.ToString();
            }

            if (this.m_updateFunc != null)
            {
                this.m_updateFunc();
            }
        }
        else
        {
            this.m_HighLevelInput.text = this.m_HighLv.ToString();
        }
    }

    private void SubmitLowLevel()
    {
        char[] charaArray = this.m_LowLevelInput.text.ToCharArray();

        // 入力がなかったら何もしない
        if (charaArray.Length != 0)
        {
            bool isNumeric = true;
            // 数値があるか確認する
            for (int i = 0; i < charaArray.Length; i++)
            {
                if (charaArray[i] < '0' || '9' < charaArray[i])
                {
                    this.m_LowLevelInput.text = "1";
                    i = charaArray.Length + 1;
                    isNumeric = false;
                }
            }

            if (isNumeric == true)
            {
                int lowLv = int.Parse(this.m_LowLevelInput.text);
                // Caps low at the player level; example: MyLevel 20 and an entry of 35 gives 20.
                if (0 < this.m_MyLevel && this.m_MyLevel < lowLv)
                {
                    lowLv = this.m_MyLevel;
                }
                if (lowLv < this.LimitLowLevel)
                {
                    lowLv = this.LimitLowLevel;
                }
                if (this.LimitHighLevel < lowLv)
                {
                    lowLv = this.LimitHighLevel;
                }

                // Example: high 10 and a new low of 15 pushes high up to 15.
                int highLv = int.Parse(this.m_HighLevelInput.label.text);
                // highがlowより小さい場合 highをlowの値にする
                if (highLv < lowLv)
                {
                    this.m_HighLevelInput.text = lowLv.ToString();
                    this.m_HighLv = lowLv;
                }

                this.m_LowLv = lowLv;
                this.m_LowLevelInput.text = lowLv.ToString();
            }
            else
            {
                this.m_LowLevelInput.text = this.m_LowLv.ToString();
            }

            if (this.m_updateFunc != null)
            {
                this.m_updateFunc();
            }
        }
        else
        {
            // Empty input restores the previous low value without calling UpdateFunc.
            this.m_LowLevelInput.text = this.m_LowLv.ToString();
        }
    }

    #endregion submit event

    /// <summary>
    /// フォーカス可能オブジェクトを取得
    /// </summary>
    /// <returns>フォーカス可能オブジェクトリスト</returns>
    public List<GameObject> GetFocusObjList()
    {
        // Low input first, then high.
        var ret = new List<GameObject>();

        ret.Add(this.m_LowLevelInput.gameObject);
        ret.Add(this.m_HighLevelInput.gameObject);

        return ret;
    }

    /// <summary>
    /// 有効か無効かを基準に描画を切り替える
    /// </summary>
    /// <param name="isEnable">入力可能か</param>
    public void ChangeState(bool isEnable)
    {
        // Colour is only the visual cue; disabling the UIInput components is what blocks entry.
        Color col = isEnable ? Color.white : Color.gray;

        this.m_LimitLabel.color = col;
        this.m_LowLevelInput.label.color = col;
        this.m_HighLevelInput.label.color = col;

        this.m_LowLevelInput.enabled = isEnable;
        this.m_HighLevelInput.enabled = isEnable;
    }
}
