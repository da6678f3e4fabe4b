/*
 * Lets the player edit a chat message, send it with the chosen chat channel, or close the window.
 * Create builds the window from a prefab, fills the text and applies the channel stored in the
 * shared chat data. Start then runs a coroutine that queries guild, alliance, party, inventory and
 * world-chat cooldown. From those results it marks channels the player cannot use in a bit mask.
 * Only after that does it build the channel list and the focus navigation. Channel choices are
 * written back to GameSystem.inst.chatDatas.remarkType, which is also where Create reads the
 * starting channel.
 */
using System.Collections;
using System.Collections.Generic;

using UnityEngine;



public class MessageCheckWindow : UiPanelControl{
    /// <summary>
    /// Each channel has its own bit, from Say = 1 up to World = 32. The declaration order must
    /// match m_ChatTypeBarName and the CategoryNo cases in ClickChatType, because CreateChatTypeBar
    /// pairs bar index i with bit 1 &lt;&lt; i.
    /// </summary>
    enum chatType{
        Say = 1<<0,
        Guild = 1<<1,
        Party = 1<<2,
        Shout = 1<<3,
        Alliance = 1<<4,
        World = 1<<5,
    }
    [SerializeField] private InputCheck m_Input;
    /// <summary>
    /// Receives string.Empty when the window is closed; sending goes through m_message_sender
    /// instead and does not invoke this.
    /// </summary>
    public System.Action<string> inputText;
    [SerializeField] private UILabel m_Speech_Label;
    [SerializeField] private UILabel m_Close_Label;
    [SerializeField] private UILabel m_ChatType_Label;
    [SerializeField] private UILabel m_Title_Label;
    [SerializeField] private GameObject m_SpeechButton;
    [SerializeField] private GameObject m_ChatTypeButton;
    [SerializeField] private GameObject m_CloseButton;
    [SerializeField] private UIGrid m_ChatTypeGrid;
    [SerializeField] private TweenScale m_TweenScale;

    private CategoryBar[] m_ChatTypeBar;
    /// <summary>
    /// Passed to each CategoryBar as the method to call on this object, so it must stay equal to
    /// the name of ClickChatType.
    /// </summary>
    private string EVENT_METHOD_NAME = "ClickChatType";
    /// <summary>
    /// True while the channel list popup is open; ChatTypeOpen flips it and ClickChatType ignores
    /// clicks while it is false.
    /// </summary>
    private bool m_sayPopingFlag = false;
    /// <summary>
    /// Labels for the channel bars, indexed like the chatType bits: index 0 is Say, index 5 is
    /// World.
    /// </summary>
    private string[] m_ChatTypeBarName = new string[] {
        StringTable.GetStringTable(StringTable.TableData.CHAT_SAY),
        StringTable.GetStringTable(StringTable.TableData.CHAT_GUILD),
        StringTable.GetStringTable(StringTable.TableData.CHAT_PARTY),
        StringTable.GetStringTable(StringTable.TableData.CHAT_SHOUT),
        StringTable.GetStringTable(StringTable.TableData.CHAT_ALLIANCE),
        StringTable.GetStringTable(StringTable.TableData.CHAT_WORLD),
    };
    /// <summary>
    /// Only SetChatType changes this; ClickChatType updates the label and remarkType but leaves
    /// this value as it was.
    /// </summary>
    private chatType m_NowChatType = chatType.Say;
    /// <summary>
    /// Holds the chatType bits of unusable channels. SetAffiliationInfo sets the Guild, Alliance,
    /// Party and World bits; it never sets Say or Shout.
    /// </summary>
    private int m_UnUSE_Mask = 0;
    private IChatMessageSender m_message_sender;

    /// <summary>
    /// Creates the window under "UI Root (2D)", wires the sender, callback and text limit, and
    /// applies the stored channel. Start runs after this returns, so SetAffiliationInfo checks the
    /// channel set here.
    /// </summary>
    public static MessageCheckWindow Create(System.Action<string> text, string message, IChatMessageSender message_sender, int maxText) {
        MessageCheckWindow window          = CommonApiBase.CreateUi("UI Root (2D)", "ui/ChatWindow/MessageCheckWindow").GetComponent<MessageCheckWindow>();
        window.m_Input.maxChars            = maxText;
        window.m_message_sender            = message_sender;
        window.inputText                   = text;
        //set z-value
        window.transform.SetLocalPosZ(-30);
        window.SetMessage(message);
        ChatDatas chatData = GameSystem.inst.chatDatas;
        // Sets m_NowChatType from the shared remark type; SetAffiliationInfo may later reset it to
        // SAY if that channel turns out to be unusable.
        window.SetChatType(chatData.remarkType);
        return window;
    }

    /// <summary>
    /// Shared chat state; writes to remarkType here outlive the window and are read by the next
    /// Create.
    /// </summary>
    private ChatDatas chatDatas {
        get { return GameSystem.inst.chatDatas; }
    }

    protected override void Awake() {
        base.Awake();
        // Only sized here; the bars themselves are created in CreateChatTypeBar once the
        // availability checks finish.
        m_ChatTypeBar = new CategoryBar[m_ChatTypeBarName.Length];
        m_Speech_Label.text   = StringTable.GetStringTable(StringTable.TableData.TALK_LABEL01);
        m_Close_Label.text    = StringTable.GetStringTable(StringTable.TableData.TALK_LABEL04);
        m_ChatType_Label.text = string.Empty;
        m_Title_Label.text    = StringTable.GetStringTable(StringTable.TableData.TALK_LABEL09);

        m_Input.m_placeholderText = StringTable.GetStringTable(StringTable.TableData.TALK_LABEL32);
    }

    void Start() {
        Init();
        // Leaves the channel popup tween stopped and inactive, so the list starts closed until
        // ChatTypeOpen activates it.
        m_TweenScale.enabled = false;
        m_TweenScale.Reset(false);
        m_TweenScale.gameObject.SetActive(false);
    }

    private Coroutine Init() {
        return StartCoroutine(SetAffiliationInfo());
    }

    /// <summary>
    /// Runs the requests one after another. For each unusable channel it sets its mask bit, and if
    /// that channel is current, falls back to SAY both here and in chatDatas. The channel bars and
    /// focus are only built at the end.
    /// </summary>
    public IEnumerator SetAffiliationInfo() {
        // get guild data
        int guild_No = 0;
        yield return CommonApi.GetGuildInfoStart((result1,result2) => {
            guild_No = result1.guild_no;
        }, 0, true);
        // guild_No stays 0 if the callback never assigns it, so a missing result also disables
        // Guild.
        if(guild_No <= 0) {
            m_UnUSE_Mask |= (int)chatType.Guild;
            if(m_NowChatType == chatType.Guild) {
                SetChatType(ChatType.SAY);
                chatDatas.remarkType = ChatType.SAY;
            }
        }
        // get alliance data
        int alliance_No = 0;
        yield return CommonApi.SiegeGetAllianceInfo(result_alliance_info => {
            alliance_No = result_alliance_info.alli_no;
        }, 0);
        if(alliance_No <= 0) {
            m_UnUSE_Mask |= (int)chatType.Alliance;
            if(m_NowChatType == chatType.Alliance) {
                SetChatType(ChatType.SAY);
                chatDatas.remarkType = ChatType.SAY;
            }
        }
        // Party is disabled only when PartyManager.inst exists and has no members; with no
        // PartyManager the Party bit stays clear.
        if(PartyManager.inst != null && PartyManager.inst.memberInfoS.Length <= 0) {
            m_UnUSE_Mask |= (int)chatType.Party;
            if(m_NowChatType == chatType.Party) {
                SetChatType(ChatType.SAY);
                chatDatas.remarkType = ChatType.SAY;
            }
        }
        InventoryListResponsePacket.Bag[] bags = null;
        yield return CommonApi.GetInventoryItemListStart((obj) => { bags = obj.inBag; });
        WorldRegionChatCoolTimeResponsePacket responce = null;
        yield return CommonApi.GetWorldChatCoolTime((res) => { responce = res; });
        int world_chat_item_id = GlobalResources.instance.constData.GetValue<int>(GameConstants.WORLD_REGION_CHAT_MEGAPHONE_ITEM_ID);
        bool megaphoneFlag = false;
        // Any bag entry whose itemNo equals the configured megaphone item id turns megaphoneFlag
        // on.
        for(int index = 0; index < bags.Length; ++index) {
            if(bags[index].itemNo == world_chat_item_id) {
                megaphoneFlag = true;
            }
        }
        // World is disabled only when both checks fail. For example, holding a megaphone keeps
        // World enabled even if the cooldown response says it cannot be sent.
        if(megaphoneFlag == false && !responce.CanSendWorldChat()) {
            m_UnUSE_Mask |= (int)chatType.World;
            if(m_NowChatType == chatType.World) {
                SetChatType(ChatType.SAY);
                chatDatas.remarkType = ChatType.SAY;
            }
        }
        // Must come after all mask updates, since CreateChatTypeBar reads m_UnUSE_Mask to grey out
        // bars and to leave them out of focus.
        CreateChatTypeBar();
        SetFocus();
    }

    //child class send message
    public override void OnChildClick(GameObject component) {
        // Dispatches on the clicked child's GameObject name, so these strings must match the
        // object names in the prefab.
        switch(component.name){
        case "SpeechButton":
            ClickSpeechButton();
            break;
        case "CloseButton":
            ClickCloseButton();
            break;
        case "ChatTypeButton":
            ClickChatTypeButton();
            break;
        }
    }

    //when "say" button clicked
    void ClickSpeechButton() {
        // Sends the current input through the sender and destroys the window without calling
        // inputText.
        m_message_sender.ChatMessageSend(m_Input.text);
        Destroy(gameObject);
    }

    //when "close" button clicked
    void ClickCloseButton() {
        if(m_Input != null) {
            // Reports an empty string to the caller before destroying the window; OnBackKey takes
            // this same path.
            inputText(string.Empty);
        }
        Destroy(gameObject);
    }

    void ClickChatTypeButton() {
        ChatTypeOpen();
    }

    //set message text
    public void SetMessage(string inputMessage) {
        m_Input.text = string.Empty;
        m_Input.text = inputMessage;
    }

    //set chat type
    public void SetChatType(ChatType SetType) {
        // Maps the public ChatType to the local enum. A value with no case keeps the previous
        // channel but still refreshes the label.
        switch(SetType) {
        case ChatType.SAY:
            m_NowChatType = chatType.Say;
            break;
        case ChatType.GUILD:
            m_NowChatType = chatType.Guild;
            break;
        case ChatType.PARTY:
            m_NowChatType = chatType.Party;
            break;
        case ChatType.SHOUT:
            m_NowChatType = chatType.Shout;
            break;
        case ChatType.ALLIANCE:
            m_NowChatType = chatType.Alliance;
            break;
        case ChatType.WORLD:
            m_NowChatType = chatType.World;
            break;
        }
        SelectChatType(m_NowChatType);
    }

    //update select type text
    private void SelectChatType(chatType SelectType) {
        // Changes only the displayed channel name, not m_NowChatType or chatDatas.
        switch(SelectType) {
        case chatType.Say:
            m_ChatType_Label.text = StringTable.GetStringTable(StringTable.TableData.CHAT_SAY);
            break;
        case chatType.Guild:
            m_ChatType_Label.text = StringTable.GetStringTable(StringTable.TableData.CHAT_GUILD);
            break;
        case chatType.Party:
            m_ChatType_Label.text = StringTable.GetStringTable(StringTable.TableData.CHAT_PARTY);
            break;
        case chatType.Shout:
            m_ChatType_Label.text = StringTable.GetStringTable(StringTable.TableData.CHAT_SHOUT);
            break;
        case chatType.Alliance:
            m_ChatType_Label.text = StringTable.GetStringTable(StringTable.TableData.CHAT_ALLIANCE);
            break;
        case chatType.World:
            m_ChatType_Label.text = StringTable.GetStringTable(StringTable.TableData.CHAT_WORLD);
            break;
        }
    }

    //create chat type bar
    private void CreateChatTypeBar() {
        List<GameObject> visible = new List<GameObject>();
        GameObject prefab = (GameObject)Resources.Load("ui/ItemBag/CategoryBar");
        int chatTypeCount     = m_ChatTypeBar.Length;
        // Starts at the Say bit (1) and shifts left once per bar, so bar index 2 is tested against
        // 4 (Party).
        int chatTypeFlags     = (int)chatType.Say;
        for(int index = 0; index < chatTypeCount; ++index)
        {
            m_ChatTypeBar[index]                = CommonApiBase.CreateUi(m_ChatTypeGrid.gameObject, prefab, true).GetComponent<CategoryBar>();
            CategoryBar bar                     = m_ChatTypeBar[index];
            bar.CategoryNo                      = index;
            bar.CategoryName                    = m_ChatTypeBarName[index];
            bar.eventReceiver                   = gameObject;
            bar.callWhenSelected                = EVENT_METHOD_NAME;
            // Clicks reach ClickChatType through callWhenSelected rather than through the
            // UIButton.
            bar.gameObject.GetComponent<UIButton>().enabled = false;
            //re-adjust
            Vector3 originalScale               = bar.BackGround.transform.localScale;
            bar.BackGround.transform.localScale = new Vector3(180,originalScale.y,originalScale.y);
            Vector3 originalPosition            = bar.transform.localPosition;
            bar.transform.localPosition         = new Vector3(originalPosition.x, originalPosition.y,0);
            //set label color
            bar.UILableColor                    = Color.black;
            // Unusable channels stay in the grid in grey but are not added to the focus list. With
            // Guild and Alliance masked (2 | 16), visible holds Say, Party, Shout and World.
            if((m_UnUSE_Mask & chatTypeFlags) != 0) {
                bar.BackGround.color            = Color.gray;
            } else {
                bar.BackGround.color            = Color.white;
                visible.Add(bar.gameObject);
            }
            chatTypeFlags                       <<= 1;
        }
        // Reversed before building focus, so the example order becomes World, Shout, Party, Say.
        visible.Reverse();
        m_ChatTypeFocusCom = UIFocusableComponent.CreateAndSetFocus(visible.ToArray(),
                                                                    UIFocusableComponent.OperationMode.Cursor,
                                                                    this.gameObject);
        // Bar 0 is Say, whose bit is never masked, so it is always in the focus list.
        m_ChatTypeFocusCom.SelectObject(m_ChatTypeBar[0].gameObject, false);
        m_ChatTypeGrid.Reposition();
    }

    /// <summary>
    /// Main navigation between the input and the three buttons, built in SetFocus;
    /// m_ChatTypeFocusCom drives the channel popup list.
    /// </summary>
    private UIFocusableComponent m_FocusCom;
    private UIFocusableComponent m_ChatTypeFocusCom;

    private void ChatTypeOpen() {
        // Needs m_ChatTypeFocusCom, which exists only after CreateChatTypeBar has run at the end
        // of SetAffiliationInfo. Closing hides the list, and opening shows it and requests focus
        // for it.
        if(m_sayPopingFlag) {
            m_ChatTypeFocusCom.gameObject.SetActive(false);
        } else {
            m_ChatTypeFocusCom.gameObject.SetActive(true);
            UIFocusManager.RequestFocus(m_ChatTypeFocusCom);
        }
        m_sayPopingFlag = !m_sayPopingFlag;
        // enabling check
        m_Input.enabled = !m_sayPopingFlag;
        // The tween object is activated on every toggle because Start left it inactive.
        m_TweenScale.gameObject.SetActive(true);
        m_TweenScale.Toggle();
    }

    private void ClickChatType(CategoryBar bar) {
        // Picks from the popup only while it is open, and CategoryNo follows the bar index order.
        if(!m_sayPopingFlag) { return; }
        bool isValid = true;
        // Say (0) and Shout (3) have no mask check. A masked channel sets isValid to false and
        // changes nothing, so the popup stays open.
        switch(bar.CategoryNo) {
        case 0:
            chatDatas.remarkType = ChatType.SAY;
            SelectChatType(chatType.Say);
            break;
        case 1:
            if((m_UnUSE_Mask & (int)chatType.Guild) != 0) { isValid = false; break; }
            chatDatas.remarkType = ChatType.GUILD;
            SelectChatType(chatType.Guild);
            break;
        case 2:
            if((m_UnUSE_Mask & (int)chatType.Party) != 0) { isValid = false; break; }
            chatDatas.remarkType = ChatType.PARTY;
            SelectChatType(chatType.Party);
            break;
        case 3:
            chatDatas.remarkType = ChatType.SHOUT;
            SelectChatType(chatType.Shout);
            break;
        case 4:
            if((m_UnUSE_Mask & (int)chatType.Alliance) != 0) { isValid = false; break; }
            chatDatas.remarkType = ChatType.ALLIANCE;
            SelectChatType(chatType.Alliance);
            break;
        case 5:
            if((m_UnUSE_Mask & (int)chatType.World) != 0) { isValid = false; break; }
            chatDatas.remarkType = ChatType.WORLD;
            SelectChatType(chatType.World);
            break;
        }
        // A valid choice calls ChatTypeOpen, which closes the list because m_sayPopingFlag is true
        // here.
        if(isValid)	ChatTypeOpen();
    }

    // Set focus to say bar.
    private void SetFocus() {
        // Builds cursor navigation over the input and buttons, then links them. The input links to
        // the speech button, and each button links back to the input and to the other two buttons
        // in a ring.
        m_FocusCom = UIFocusableComponent.CreateAndSetFocus(this.GetFocusObjList().ToArray(),
                                                            UIFocusableComponent.OperationMode.Cursor,
                                                            this.gameObject);
        m_FocusCom.AddItemLinkElem(new UIFocusableItemLinkElem(m_Input.gameObject,
                                                               m_SpeechButton,
                                                               m_SpeechButton,
                                                               null,
                                                               null));
        m_FocusCom.AddItemLinkElem(new UIFocusableItemLinkElem(m_SpeechButton,
                                                               m_Input.gameObject,
                                                               m_Input.gameObject,
                                                               m_ChatTypeButton,
                                                               m_CloseButton));
        m_FocusCom.AddItemLinkElem(new UIFocusableItemLinkElem(m_ChatTypeButton,
                                                               m_Input.gameObject,
                                                               m_Input.gameObject,
                                                               m_CloseButton,
                                                               m_SpeechButton));
        m_FocusCom.AddItemLinkElem(new UIFocusableItemLinkElem(m_CloseButton,
                                                               m_Input.gameObject,
                                                               m_Input.gameObject,
                                                               m_SpeechButton,
                                                               m_ChatTypeButton));
        m_FocusCom.SetCancelButtonChange(m_CloseButton);
        m_FocusCom.gameObject.SetActive(true);
        UIFocusManager.RequestFocus(m_FocusCom);
    }

    /// <summary>
    /// Order is input, speech, chat type, close; this is the item order given to the main focus
    /// component.
    /// </summary>
    private List<GameObject> GetFocusObjList() {
        List<GameObject> list = new List<GameObject>();
        list.Add(m_Input.gameObject);
        list.Add(m_SpeechButton);
        list.Add(m_ChatTypeButton);
        list.Add(m_CloseButton);
        return list;
    }

    /// <summary>
    /// Back key behaves exactly like the close button, so the caller receives an empty string.
    /// </summary>
    public override void OnBackKey() {
        ClickCloseButton();
    }
}
