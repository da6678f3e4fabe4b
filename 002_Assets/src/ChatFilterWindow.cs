/*
 * Shows a chat filter panel with one checkbox per chat type. Create builds the panel and stores an
 * optional callback. Awake sets up cursor focus over the checkboxes and two buttons, and Start
 * ticks each checkbox from the current chat settings and fills the labels. A checkbox is tied to a
 * chat type only by its GameObject name, through GetChatType. The decision button writes every
 * checkbox back to the chat settings and closes, while the close button and back key close without
 * writing.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

// チャットフィルターウィンドウ
public class ChatFilterWindow : UiPanelControl
{
    /// <summary>
    /// Title text is filled from the string table in Start.
    /// </summary>
    [SerializeField]
    UILabel m_TitleLabel;
    /// <summary>
    /// Both button labels also stand for their buttons: the parent of each label's transform is the
    /// object used for focus, links and cancel.
    /// </summary>
    [SerializeField]
    UILabel m_DecisionButtonLabel;
    [SerializeField]
    UILabel m_CloseButtonLabel;

    //各フィルターボタン
    [SerializeField]
    private UICheckbox[] m_FilterCheck;


    /// <summary>
    /// Optional. Close runs it on every close path, whether or not the settings were applied.
    /// </summary>
    private Action OnCloseCallback;
    UIFocusableComponent m_FocusCom;

    //-- static method -----------------
    /// <summary>
    /// 作成（フィルター結果で呼び出し先が異なるためcallbackを登録する方式にしています）
    /// </summary>
    /// <returns></returns>
    public static ChatFilterWindow Create(Action callback = null)
    {
        var go = CommonApiBase.CreateUi("UI Root (2D)", "ui/ChatWindow/ChatFilterWindow");
        var inst = go.GetComponent<ChatFilterWindow>();
        // With no argument the callback stays null, and Close then skips it.
        inst.OnCloseCallback = callback;
        return inst;
    }

    /// <summary>
    /// Scratch slot reused by Start and Decision. After either finishes, it holds the info for the
    /// last checkbox in m_FilterCheck.
    /// </summary>
    public ChatTypeInfo chatTypeInfo { get; private set; }

    //-- public method -----------------------
    //初期化
    protected override void Awake()
    {
        base.Awake();
        SetFocus();
    }

    void Start()
    {
        for (int i = 0; i < m_FilterCheck.Length; i++)
        {
            chatTypeInfo = GetChatType(m_FilterCheck[i].gameObject);
            // The enabled state is read by maslBit, while Decision writes it back by type.
            m_FilterCheck[i].isChecked = GameSystem.inst.chatDatas.TypeEnabled(chatTypeInfo.maslBit);
        }

        m_TitleLabel.text = StringTable.GetStringTable(StringTable.TableData.CHAT_FILTER_TITLE);
        m_DecisionButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.CHAT_FILTER_INFORMATION);
        m_CloseButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.CLOSE);
    }

    private void Decision()
    {
        for (int i = 0; i < m_FilterCheck.Length; i++)
        {
            // Every checkbox is written back, not only the ones that changed.
            chatTypeInfo = GetChatType(m_FilterCheck[i].gameObject);
            GameSystem.inst.chatDatas.DispChange(chatTypeInfo.type, m_FilterCheck[i].isChecked);
        }
        Close();
    }

    ChatTypeInfo GetChatType(GameObject component)
    {
        // Matches on the GameObject name, so a renamed checkbox falls to the default case and is
        // treated as SAY. If two checkboxes resolve to the same type, the later one in the array
        // wins in Decision.
        switch (component.name)
        {
            case "SayChatCheck":
                return ChatTypeInfo.GetChatTypeInfo(ChatType.SAY);
            case "AlliChatCheck":
                return ChatTypeInfo.GetChatTypeInfo(ChatType.ALLIANCE);
            case "ShoutChatCheck":
                return ChatTypeInfo.GetChatTypeInfo(ChatType.SHOUT);
            case "PartyChatCheck":
                return ChatTypeInfo.GetChatTypeInfo(ChatType.PARTY);
            case "GuildChatCheck":
                return ChatTypeInfo.GetChatTypeInfo(ChatType.GUILD);
            case "WhisChatCheck":
                return ChatTypeInfo.GetChatTypeInfo(ChatType.WHIS);
            case "WorldChatCheck":
                return ChatTypeInfo.GetChatTypeInfo(ChatType.WORLD);
            case "SysChatCheck":
                return ChatTypeInfo.GetChatTypeInfo(ChatType.SYSTEM);
            default:
                return ChatTypeInfo.GetChatTypeInfo(ChatType.SAY);
        }
    }

    private void Close()
    {
        // Destroy is deferred until the end of the frame, so the callback still runs while this
        // panel exists.
        Destroy(gameObject);
        if (OnCloseCallback != null)
        {
            OnCloseCallback();
        }
    }

    public override void OnChildClick(GameObject component)
    {
        // Any other child name falls through, so nothing is saved until the decision button is
        // clicked.
        switch (component.name)
        {
            case "DecisionButton":
                Decision();
                break;

            case "CloseButton":
                Close();
                break;
        }
    }

    public override void OnBackKey()
    {
        // Same as the close button: checkbox changes are dropped without being written to the chat
        // settings.
        Close();
    }

    void SetFocus()
    {
        // Focusable items are the checkboxes in array order, then the decision and close buttons.
        // The links added next shape cursor moves into a grid, and the close button is set as the
        // cancel target.
        m_FocusCom = UIFocusableComponent.CreateAndSetFocus(
        GetFocusObjList().ToArray(), UIFocusableComponent.OperationMode.Cursor, this.gameObject);
        SetLinkFocus();
        m_FocusCom.SetCancelButtonChange(m_CloseButtonLabel.transform.parent.gameObject);
    }

    List<GameObject> GetFocusObjList()
    {
        List<GameObject> objList = new List<GameObject>();

        foreach (var check in m_FilterCheck )
            objList.Add(check.gameObject);

        objList.Add(m_DecisionButtonLabel.transform.parent.gameObject);
        objList.Add(m_CloseButtonLabel.transform.parent.gameObject);
        return objList;
    }

    /// <summary>
    /// Lays out eight checkboxes as four rows of two, with indices 0 and 1 on the first row up to 6
    /// and 7 on the fourth. m_FilterCheck therefore needs at least eight entries, or this throws
    /// IndexOutOfRangeException during Awake. Each element names an item, then its neighbours above
    /// and below, then its sideways neighbours. Vertical moves wrap: the top row links up to the
    /// buttons and the bottom row down to them. Both sideways slots name the other item in the same
    /// row, so item 0 goes down to item 2 and sideways to item 1.
    /// </summary>
    void SetLinkFocus()
    {
        //1行目左
        m_FocusCom.AddItemLinkElem(new UIFocusableItemLinkElem
        (
            m_FilterCheck[0].gameObject,
            m_DecisionButtonLabel.transform.parent.gameObject,
            m_FilterCheck[2].gameObject,
            m_FilterCheck[1].gameObject,
            m_FilterCheck[1].gameObject
        ));

        //1行目右
        m_FocusCom.AddItemLinkElem(new UIFocusableItemLinkElem
        (
            m_FilterCheck[1].gameObject,
            m_CloseButtonLabel.transform.parent.gameObject,
            m_FilterCheck[3].gameObject,
            m_FilterCheck[0].gameObject,
            m_FilterCheck[0].gameObject
        ));

        //2行目左
        m_FocusCom.AddItemLinkElem(new UIFocusableItemLinkElem
        (
            m_FilterCheck[2].gameObject,
            m_FilterCheck[0].gameObject,
            m_FilterCheck[4].gameObject,
            m_FilterCheck[3].gameObject,
            m_FilterCheck[3].gameObject
        ));

        //2行目右
        m_FocusCom.AddItemLinkElem(new UIFocusableItemLinkElem
        (
            m_FilterCheck[3].gameObject,
            m_FilterCheck[1].gameObject,
            m_FilterCheck[5].gameObject,
            m_FilterCheck[2].gameObject,
            m_FilterCheck[2].gameObject
        ));

        //3行目左
        m_FocusCom.AddItemLinkElem(new UIFocusableItemLinkElem
        (
            m_FilterCheck[4].gameObject,
            m_FilterCheck[2].gameObject,
            m_FilterCheck[6].gameObject,
            m_FilterCheck[5].gameObject,
            m_FilterCheck[5].gameObject
        ));

        //3行目右
        m_FocusCom.AddItemLinkElem(new UIFocusableItemLinkElem
        (
            m_FilterCheck[5].gameObject,
            m_FilterCheck[3].gameObject,
            m_FilterCheck[7].gameObject,
            m_FilterCheck[4].gameObject,
            m_FilterCheck[4].gameObject

        ));

        //4行目左
        m_FocusCom.AddItemLinkElem(new UIFocusableItemLinkElem
        (
            m_FilterCheck[6].gameObject,
            m_FilterCheck[4].gameObject,
            m_DecisionButtonLabel.transform.parent.gameObject,
            m_FilterCheck[7].gameObject,
            m_FilterCheck[7].gameObject
        ));

        //4行目右
        m_FocusCom.AddItemLinkElem(new UIFocusableItemLinkElem
        (
            m_FilterCheck[7].gameObject,
            m_FilterCheck[5].gameObject,
            m_CloseButtonLabel.transform.parent.gameObject,
            m_FilterCheck[6].gameObject,
            m_FilterCheck[6].gameObject
        ));

        //決定
        m_FocusCom.AddItemLinkElem(new UIFocusableItemLinkElem
        (
            m_DecisionButtonLabel.transform.parent.gameObject,
            m_FilterCheck[6].gameObject,
            m_FilterCheck[0].gameObject,
            m_CloseButtonLabel.transform.parent.gameObject,
            m_CloseButtonLabel.transform.parent.gameObject
        ));

        //退避
        m_FocusCom.AddItemLinkElem(new UIFocusableItemLinkElem
        (
            m_CloseButtonLabel.transform.parent.gameObject,
            m_FilterCheck[7].gameObject,
            m_FilterCheck[1].gameObject,
            m_DecisionButtonLabel.transform.parent.gameObject,
            m_DecisionButtonLabel.transform.parent.gameObject
        ));
    }
}
