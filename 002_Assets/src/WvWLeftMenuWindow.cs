/*
 * Menu panel whose buttons do nothing by themselves: every click and the back key look up a
 * callback in m_Actions by UIEventType and invoke it. Awake fills every slot with an empty action,
 * and owners replace slots through SetAction, so events nobody has set are ignored. Init writes
 * the labels from the string table and hides the fourth button, and the Text and Active properties
 * let owners relabel or hide buttons later.
 */
using System;
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// 戦況報告一覧から双方向チャットや参戦圏内交戦戦力を表示するウィンドウクラス
/// </summary>
public class WvWLeftMenuWindow : UiPanelControl
{
    [SerializeField]
    private UILabel m_TitleLabel;       // 一覧のタイトルラベル

    [SerializeField]
    private UILabel m_Button1Label;     // 一覧1のラベル

    [SerializeField]
    private UILabel m_Button2Label;     // 一覧2のラベル

    [SerializeField]
    private UILabel m_Button3Label;     // 一覧3のラベル

    [SerializeField]
    private UILabel m_Button4Label;     // 一覧4のラベル

    [SerializeField]
    private UILabel m_CloseButtonLabel; // 閉じるボタンのラベル

    [SerializeField]
    private GameObject m_helpBookButton;      // help button

    [SerializeField]
    private UISprite m_BackGroundSprite;// 一覧の背景 の参照渡し.

    /// <summary>
    /// Sized by ENUM_COUNT, so there is one slot for each event listed before it in UIEventType,
    /// and the enum values serve as the indices.
    /// </summary>
    private Action[] m_Actions = new Action[(int)UIEventType.ENUM_COUNT];   // コールバック用


    /// <summary>
    /// タイトルラベルのアクセサ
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
    /// Button1のラベルのアクセサ
    /// </summary>
    public string Button1Text
    {
        get
        {
            return m_Button1Label.text;
        }
        set
        {
            m_Button1Label.text = value;
        }
    }

    /// <summary>
    /// Button1のオブジェクト有効/無効のアクセサ
    /// </summary>
    public bool Button1Active
    {
        set
        {
            // The label's parent counts as the button object, so hiding it hides both the button
            // and its label.
            m_Button1Label.transform.parent.gameObject.SetActive(value);
        }
    }

    /// <summary>
    /// Button2のラベルのアクセサ
    /// </summary>
    public string Button2Text
    {
        get
        {
            return m_Button2Label.text;
        }
        set
        {
            m_Button2Label.text = value;
        }
    }

    /// <summary>
    /// Button2のオブジェクト有効/無効のアクセサ
    /// </summary>
    public bool Button2Active
    {
        set
        {
            m_Button2Label.transform.parent.gameObject.SetActive(value);
        }
    }

    /// <summary>
    /// Button3のラベルのアクセサ
    /// </summary>
    public string Button3Text
    {
        get
        {
            return m_Button3Label.text;
        }
        set
        {
            m_Button3Label.text = value;
        }
    }

    /// <summary>
    /// Button3のオブジェクト有効/無効のアクセサ
    /// </summary>
    public bool Button3Active
    {
        set
        {
            m_Button3Label.transform.parent.gameObject.SetActive(value);
        }
    }

    /// <summary>
    /// Button4のラベルのアクセサ
    /// </summary>
    public string Button4Text
    {
        get
        {
            return m_Button4Label.text;
        }
        set
        {
            m_Button4Label.text = value;
        }
    }

    /// <summary>
    /// Button4のオブジェクト有効/無効のアクセサ
    /// </summary>
    public bool Button4Active
    {
        set
        {
            m_Button4Label.transform.parent.gameObject.SetActive(value);
        }
    }

    /// <summary>
    /// CloseButtonのラベルのアクセサ
    /// </summary>
    public string CloseButtonText
    {
        get
        {
            return m_CloseButtonLabel.text;
        }
        set
        {
            m_CloseButtonLabel.text = value;
        }
    }

    /// <summary>
    /// The close button object, taken as the close label's parent in the same way as the other
    /// buttons.
    /// </summary>
    public GameObject CloseButtonObject
    {
        get
        {
            return m_CloseButtonLabel.transform.parent.gameObject;
        }
    }

    /// <summary>
    /// helpBookButtonオブジェクト有効/無効のアクセサ
    /// </summary>
    public bool HelpBookButtonActive
    {
        set
        {
            m_helpBookButton.SetActive(value);
        }
    }

    /// <summary>
    /// BackGroundSpriteの表示/非表示のアクセサ
    /// </summary>
    public bool BackGroundActive
    {
        set
        {
            m_BackGroundSprite.gameObject.SetActive(value);
        }
    }

    /// <summary>
    /// 初期化処理
    /// </summary>
    public void Init()
    {
        // ラベル初期化
        TitleText = StringTable.GetStringTable(StringTable.TableData.WVW_INF_MAIN_TITLE);
        Button1Text = StringTable.GetStringTable(StringTable.TableData.WVW_INF_MAIN_01);
        Button2Text = StringTable.GetStringTable(StringTable.TableData.WVW_INF_MAIN_02);
        Button3Text = StringTable.GetStringTable(StringTable.TableData.WvW_SiteInfo_Button_URL);
        // The fourth button gets no text and is hidden below; owners can bring it back with
        // Button4Text and Button4Active.
        Button4Text = string.Empty;
        CloseButtonText = StringTable.GetStringTable(StringTable.TableData.WVW_INF_MAIN_CLOSE);

        Button4Active = false;
    }

    /// <summary>
    /// Action設定
    /// </summary>
    public void SetAction(UIEventType eventType, Action action)
    {
        // Replaces the empty default for that event; passing null here would make the matching
        // Invoke throw.
        m_Actions[(int)eventType] = action;
    }

    /// <summary>
    /// Button一覧のアクセサ
    /// </summary>
    public List<GameObject> GetButtons()
    {
        // Builds a new list on each call, holding the five button objects in the order 1 to 4 and
        // then close; the help button is not in it.
        List<GameObject> buttons = new List<GameObject>();
        buttons.Add(m_Button1Label.transform.parent.gameObject);
        buttons.Add(m_Button2Label.transform.parent.gameObject);
        buttons.Add(m_Button3Label.transform.parent.gameObject);
        buttons.Add(m_Button4Label.transform.parent.gameObject);
        buttons.Add(m_CloseButtonLabel.transform.parent.gameObject);

        return buttons;
    }

    protected override void Awake()
    {
        // Filled before base.Awake so every slot holds an action before any event can invoke it.
        for (int i = 0; i < m_Actions.Length; i++)
            m_Actions[i] = () => { };

        base.Awake();
    }

    /// <summary>
    /// ボタン押下時の処理
    /// </summary>
    /// <param name="component">GameObject of Event trigger.</param>
    public override void OnChildClick(GameObject component)
    {
        // Dispatches on the clicked object's name, which must match these literals exactly; other
        // names do nothing.
        switch (component.name)
        {
            case "Button1": m_Actions[(int)UIEventType.Button1Click].Invoke(); break;
            case "Button2": m_Actions[(int)UIEventType.Button2Click].Invoke(); break;
            case "Button3": m_Actions[(int)UIEventType.Button3Click].Invoke(); break;
            case "Button4": m_Actions[(int)UIEventType.Button4Click].Invoke(); break;
            case "CloseButton": m_Actions[(int)UIEventType.CloseButtonClick].Invoke(); break;
            case "HelpBookButton": m_Actions[(int)UIEventType.HelpBookButtonClick].Invoke(); break;
        }
    }

    /// <summary>
    /// バックキー押下時の処理
    /// </summary>
    public override void OnBackKey()
    {
        // The back key has no default behavior; unless SetAction(BackKey, ...) was called it does
        // nothing.
        m_Actions[(int)UIEventType.BackKey].Invoke();
    }

    // enum
    public enum UIEventType
    {
        Button1Click = 0,
        Button2Click,
        Button3Click,
        Button4Click,
        CloseButtonClick,
        BackKey,
        HelpBookButtonClick,

        /// <summary>
        /// Must stay last: its value, 7, is the number of events and sets the size of m_Actions, so
        /// new events go above it.
        /// </summary>
        ENUM_COUNT,
    }
}
