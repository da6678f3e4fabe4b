/*
 * Holds the low and high level limits chosen when creating a room, edited through two text inputs.
 * Start loads the default bounds and shows them. ReincarnationCountMode only sets a flag, and the
 * next Update switches the bounds, label and the player's own value to reincarnation counts.
 * SubmitHighLevel and SubmitLowLevel check the typed text and clamp it into the current bounds.
 * They also keep the player's own value inside the range and adjust the other input when the two
 * cross.
 */
using UnityEngine;

public class PvRoomCreateLimitLevel : MonoBehaviour
{
    //ラベルテキスト
    [SerializeField]
    UILabel m_LimitLabel;

    enum ClickInputKind
    {
        LEVEL_LOW,
        LEVEL_HIGH,
    }

    /// <summary>
    /// The player's own value is the level normally and the reincarnation count in reincarnation
    /// mode. A submitted high is never left below it, and a submitted low is never left above it.
    /// </summary>
    int m_MyLevel;

    /** レベル制限低い方の編集エリア */
    public UIInput m_LowLevelInput;
    /** レベル制限高い方の編集エリア */
    public UIInput m_HighLevelInput;

    //レベル制限の選択数値
    public int m_lowLv;
    public int m_HighLv;

    //レベル制限インプットのバックアップ
    [SerializeField]
    GameObject m_highLevelBackObj;
    [SerializeField]
    Collider m_highLevelCollider;
    [SerializeField]
    GameObject m_lowLevelBackObj;
    [SerializeField]
    Collider m_lowLevelCollider;

    // クリックしたInputの種類  
    private ClickInputKind m_ClickInputKind = ClickInputKind.LEVEL_LOW;

    // false:ノービス  true:転生モード     
    private bool changeReincarnationMode = false;

    // 制限レベル最小値
    private int m_limitLowLv;

    // 制限レベル最大値
    private int m_limitHighLv;

    void Start() {
        m_LimitLabel.text = StringTable.GetStringTable(StringTable.TableData.LABEL_PRIVATE);

        //レベル制限の選択数値
        m_lowLv = PvRuleElement.DEFAULT_LOW_LIMIT_LEVEL;
        // 初期レベル制限最大値  転生回数
        m_HighLv = ReincarnationUtilBase.GetMaxLevelFromReinCountMax();

        m_HighLevelInput.label.text = m_HighLv.ToString();
        m_LowLevelInput.label.text = m_lowLv.ToString();

        // 制限レベル最小値 
        m_limitLowLv = PvRuleElement.DEFAULT_LOW_LIMIT_LEVEL;
        // 制限レベル最大値 転生回数
        m_limitHighLv = ReincarnationUtilBase.GetMaxLevelFromReinCountMax();
        // 自身のレベル         
        m_MyLevel = PvRoomWindowManager.inst.PlayerLevel;
    }

    void Update() {
        // The flag set by ReincarnationCountMode is cleared here, so the switch to reincarnation
        // bounds runs once, in the first Update after the call.
        if( changeReincarnationMode == true ) {
            changeReincarnationMode = false;

            // 制限レベル最大値 転生回数
            ConstElement ce = GlobalResources.instance.constData.Find( GameConstants.REINCARNATION_COUNT_MAX );
            // When the constant entry is missing, a fixed fallback of 8 becomes the upper bound;
            // int.Parse throws if the entry is not numeric.
            int maxLevel = ce != null ? int.Parse(ce.value[0]) : 8;

            //レベル制限の文字定数
            m_LimitLabel.text = StringTable.GetStringTable(StringTable.TableData.CREATE_RESTRICT_RE_CT);

            //レベル制限の選択数値
            m_lowLv = 0;
            // 初期レベル制限最大値  転生回数
            m_HighLv = maxLevel;

            m_HighLevelInput.label.text = m_HighLv.ToString();
            m_LowLevelInput.label.text = m_lowLv.ToString();

            // 自身のレベル         
            m_MyLevel = PlayerController.inst.playerStatus.reincarnationCount;
            // 制限レベル最小値 
            m_limitLowLv = 0;
            // 制限レベル最大値 転生回数
            m_limitHighLv = maxLevel;
        }
    }

    /// <summary>
    /// 高レベルを確保
    /// </summary>
    void SubmitHighLevel() {
        char[] str = m_HighLevelInput.text.ToCharArray();
        // Empty input restores the last accepted high value rather than a bound.
        if( str.Length == 0 ) {
            //空なら、リセット
            m_HighLevelInput.text = m_HighLv.ToString();
            return;
        }

        bool flag = true;
        for( int i = 0; i < str.Length; i++ ) {
            if( str[i] < '0' || '9' < str[i] ) {
                //数値以外が入ってたら、リセット
                m_HighLevelInput.text = m_limitHighLv.ToString();
                // Pushing i past the end stops the loop at the first non-digit, after the text has
                // been reset to the upper bound.
                i = str.Length + 1;
                flag = false;
            }
        }

        if( flag == true ) {
            // Example with bounds 1..99 and own level 30: typing 120 clamps to 99, while typing 10
            // clamps to 10 and then rises to 30.
            int tmpLv = int.Parse( m_HighLevelInput.text );

            // 制限レベル最小値
            // 制限レベル最大値
            tmpLv = Mathf.Clamp( tmpLv, m_limitLowLv, m_limitHighLv);
            // ユーザの現在のレベルより小さい場合、現在のレベルに合わせる
            if( tmpLv < m_MyLevel ) {
                tmpLv = m_MyLevel;
            }

            // The low value is read from its label, not its input text; if it exceeds the new
            // high, the low input is overwritten from the high input's text.
            int tmpLow = int.Parse( m_LowLevelInput.label.text );
            if( tmpLv < tmpLow)
            {
                m_LowLevelInput.text = m_HighLevelInput.text;
            }

            m_HighLv = tmpLv;
            m_HighLevelInput.text = m_HighLv.ToString();
        }
    }

    /// <summary>
    /// 低レベルを確保
    /// </summary>
    void SubmitLowLevel() {
        char[] str = m_LowLevelInput.text.ToCharArray();
        if( str.Length == 0 ) {
            // 空なら、リセット
            m_LowLevelInput.text = m_lowLv.ToString();
            return;
        }

        bool flag = true;
        for( int i = 0; i < str.Length; i++ ) {
            if( str[i] < '0' || '9' < str[i] ) {
                // 数値以外が入ってたら、リセット
                m_LowLevelInput.text = m_limitLowLv.ToString();
                i = str.Length + 1;
                flag = false;
            }
        }
        if( flag == true ) {
            // This mirrors the high case: with bounds 1..99 and own level 30, typing 50 becomes 30
            // and typing 0 clamps to 1.
            int tmpLv = int.Parse( m_LowLevelInput.text );

            // 制限レベル最小値
            // 制限レベル最大値
            tmpLv = Mathf.Clamp( tmpLv, m_limitLowLv, m_limitHighLv );
            // ユーザの現在のレベルより大きい場合、現在のレベルに合わせる
            if( m_MyLevel < tmpLv ) {
                tmpLv = m_MyLevel;
            }

            //自身の数値表示が上限値より大きい場合リセット
            int tmpHigh = int.Parse(m_HighLevelInput.label.text);
            // If the high label is below the new low, the high input is raised to the new low.
            if (tmpHigh < tmpLv)
            {
                m_HighLevelInput.text = tmpLv.ToString();
            }

            m_lowLv = tmpLv;

            //値を反映
            m_LowLevelInput.text = tmpLv.ToString();
        }
    }

    /// <summary>
    /// Hides both background objects and disables both colliders, skipping any that are unassigned;
    /// nothing in this class turns them back on.
    /// </summary>
    public void DisableInputUI() {
        if( m_highLevelBackObj != null ) {
            m_highLevelBackObj.SetActive( false );
        }
        if( m_highLevelCollider != null ) {
            m_highLevelCollider.enabled = false;
        }
        if( m_lowLevelBackObj != null ) {
            m_lowLevelBackObj.SetActive( false );
        }
        if( m_lowLevelCollider != null ) {
            m_lowLevelCollider.enabled = false;
        }
    }

    public void ReincarnationCountMode() {
        // true:転生モード
        changeReincarnationMode = true;
    }
}
