/*
 * Button that keeps its collider and three optional display parts in step with two flags, enabled
 * and on. Each part is an abstract MonoBehaviour assigned in the inspector, and any unassigned
 * part is skipped. The on display shows only when both flags are true, and a disabled button gets
 * a gray label. Start reapplies the serialized enabled flag so the visuals match it.
 */
using UnityEngine;

using CustomButtonUtility;

public class CustomButton : MonoBehaviour, ISwitch
{
    /// <summary>
    /// このボタンのコライダ
    /// </summary>
    [SerializeField]
    Collider m_collider;

    /// <summary>
    /// ONの時の表示をするオブジェクト
    /// </summary>
    [SerializeField]
    ISwitchDisplayComponent m_switch_display;

    /// <summary>
    /// 無効にしたときの表示をするオブジェクト
    /// </summary>
    [SerializeField]
    IDisableDisplayComponent m_disable_display;

    /// <summary>
    /// テキストの表示をするオブジェクト
    /// </summary>
    [SerializeField]
    ITextDisplayComponent m_text_display;

    /// <summary>
    /// このボタンの状態
    /// </summary>
    [SerializeField]
    bool m_is_on;

    /// <summary>
    /// このボタンが有効もしくは無効かのフラグ
    /// </summary>
    [SerializeField]
    bool m_enabled = true;

    //--------------------------------------------------------------
    #region ISwitch

    /// <summary>
    /// このボタンの有効/無効かのフラグ
    /// </summary>
    public bool is_enabled
    {
        get { return m_enabled; }
        set
        {
            if (m_collider != null)
            {
                m_collider.enabled = value;
            }

            if (m_switch_display != null)
            {
                // Example: with m_is_on true and value false, the off state is shown but m_is_on
                // stays true, so enabling the button later shows the on state again.
                if (m_is_on && value)
                {
                    m_switch_display.is_on = true;
                }
                else
                {
                    m_switch_display.is_on = false;
                }
            }

            if (m_disable_display != null)
            {
                m_disable_display.is_enabled = value;
            }

            if (m_text_display != null)
            {
                // This overwrites any color set through label_color, so a custom color is lost on
                // every is_enabled assignment.
                if (value)
                {
                    m_text_display.label_color = Color.white;
                }
                else
                {
                    m_text_display.label_color = Color.gray;
                }
            }

            m_enabled = value;
        }
    }

    /// <summary>
    /// このボタンのオンオフ
    /// ON : true, OFF : false
    /// </summary>
    public bool is_on
    {
        get { return m_is_on; }
        set
        {
            if (m_switch_display != null)
            {
                // While disabled, the on state is only recorded and not shown; the is_enabled
                // setter displays it once the button is enabled.
                if (m_enabled)
                {
                    m_switch_display.is_on = value;
                }
                else
                {
                    m_switch_display.is_on = false;
                }
            }

            m_is_on = value;
        }
    }
    #endregion

    //-------------------------------------------------------------
    #region ITextDisplay

    /// <summary>
    /// ボタンのラベルテキスト
    /// </summary>
    public string label_text
    {
        // Without a text display this reads as an empty string and assignments are dropped;
        // label_color below likewise falls back to white.
        get
        {
            if (m_text_display != null)
            {
                return m_text_display.label_text;
            }

            return string.Empty;
        }
        set
        {
            if (m_text_display != null)
            {
                m_text_display.label_text = value;
            }
        }
    }

    /// <summary>
    /// ボタンのラベルの色
    /// </summary>
    public Color label_color
    {
        get
        {
            if (m_text_display != null)
            {
                return m_text_display.label_color;
            }

            return Color.white;
        }
        set
        {
            if (m_text_display != null)
            {
                m_text_display.label_color = value;
            }
        }
    }
    #endregion

    /// <summary>
    /// ボタンがタップされているか判定するために必要なコンポーネントをアタッチする
    /// </summary>
    /// <param name="parent"></param>
	public void SetPanelControl(UiPanelControl parent)
	{
        // Reuses an existing UiComponentControl so repeated calls don't stack components; each
        // call just repoints it at the given panel control.
        UiComponentControl control = this.gameObject.GetComponent<UiComponentControl>();

        if (control == null)
        {
            control = this.gameObject.AddComponent<UiComponentControl>();
        }

        control.panelControll = parent;
	}

    void Start()
    {
        // Passes the serialized value through the setter so the collider, displays and label color
        // match the inspector flag at startup.
        this.is_enabled = m_enabled;
    }
}
