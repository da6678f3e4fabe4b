using System;
using UnityEngine;

/// <summary>
/// WvW情報ウィンドウ
/// </summary>
public class WvWInformationWindow : UiPanelControl
{
    // serialized field
    [SerializeField]
    private UILabel m_TitleLabel;           // title label

    [SerializeField]
    private UILabel m_ButtonLabel;          // ok label

    [SerializeField]
    private GameObject m_helpBookButton;      // help button

    [SerializeField]
    private UISprite m_BackGroundSprite;    // back ground sprite

    [SerializeField]
    private ItemDescPanel m_ItemDescPanel;  // item description panel

    [SerializeField]
    private WvWPeriodPanel m_PeriodPanel;   // period panel

    // callback action
    private Action[] m_Actions = new Action[(int)UIEventType.ENUM_COUNT];


    /// <summary>
    /// TitleLabel accessor
    /// </summary>
    public string TitleText
    {
        get
        {
            return m_TitleLabel.text;
        }
        set
        {
            m_TitleLabel.text = value;
        }
    }

    /// <summary>
    /// ButtonLabel accessor
    /// </summary>
    public string ButtonText
    {
        get
        {
            return m_ButtonLabel.text;
        }
        set
        {
            m_ButtonLabel.text = value;
        }
    }

    /// <summary>
    /// ButtonSprite's object enable/disable
    /// </summary>
    public bool ButtonActive
    {
        set
        {
            m_ButtonLabel.transform.parent.gameObject.SetActive(value);
        }
    }

    /// <summary>
    /// Button's GameObject
    /// </summary>
    public GameObject ButtonObject
    {
        get
        {
            return m_ButtonLabel.transform.parent.gameObject;
        }
    }
    /// <summary>
    /// helpBookButton's object enable/disable
    /// </summary>
    public bool HelpBookButtonActive
    {
        set
        {
            m_helpBookButton.SetActive(value);
        }
    }
    /// <summary>
    /// BackGroundSprite's scale
    /// </summary>
    public Vector3 BackGroundScale
    {
        get
        {
            return m_BackGroundSprite.transform.localScale;
        }
    }

    /// <summary>
    /// BackGroundSprite's active
    /// </summary>
    public bool BackGroundActive
    {
        set
        {
            m_BackGroundSprite.gameObject.SetActive(value);
        }
    }

    /// <summary>
    /// InfoText accessor
    /// </summary>
    public string InfoText
    {
        get
        {
            return m_ItemDescPanel.DescText;
        }
        set
        {
            m_ItemDescPanel.DescText = value;
        }
    }

    /// <summary>
    /// PeriodPanel accessor
    /// </summary>
    public WvWPeriodPanel PeriodPanel
    {
        get { return m_PeriodPanel; }
    }

    /// <summary>
    /// PeriodLabel's active accessor
    /// </summary>
    public bool PeriodLabelActive
    {
        set
        {
            m_PeriodPanel.gameObject.SetActive(value);
        }
    }

    /// <summary>
    /// 初期化
    /// </summary>
    public void Init()
    {
        m_PeriodPanel.Init();

        // 文字列設定
        m_TitleLabel.text = StringTable.GetStringTable(StringTable.TableData.WvW_InfoWindow);
        m_ItemDescPanel.DescText = StringTable.GetStringTable(StringTable.TableData.WvW_AdventureInfo);
        m_ButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.BTN06_OK);
    }

    /// <summary>
    /// Set Action
    /// </summary>
    public void SetAction(UIEventType eventType, Action action)
    {
        m_Actions[(int)eventType] = action;
    }

	/// <summary>
	/// Awake is called when the script instance is being loaded.
	/// </summary>
	protected override void Awake()
    {
        base.Awake();

        for (int i = 0; i < m_Actions.Length; i++)
            m_Actions[i] = () => { };
    }

    /// <summary>
    /// ボタン押下
    /// </summary>
    /// <param name="component">GameObject of Event trigger.</param>
    public override void OnChildClick(GameObject component)
    {
        switch (component.name)
        {
            case "Button": m_Actions[(int)UIEventType.ButtonClick].Invoke(); break;
            case "HelpBookButton": m_Actions[(int)UIEventType.HelpBookButtonClick].Invoke(); break;

        }
    }

    /// <summary>
    /// BackKey押下
    /// </summary>
    public override void OnBackKey()
    {
        m_Actions[(int)UIEventType.BackKey].Invoke();
    }

    // enum
    public enum UIEventType
    {
        ButtonClick = 0,
        BackKey,
        HelpBookButtonClick,

        ENUM_COUNT,
    }
}
