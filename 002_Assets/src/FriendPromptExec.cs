/*
 * Shows a Yes/No/Reserve prompt for an incoming party invitation or friend request from one
 * player, sends the chosen answer to the server, and reports back to the caller through one result
 * callback. Create picks the prefab by kind. Awake fills the fixed button captions and the focus.
 * Setup then stores the player, name, kind and callback, and writes the kind-specific title and
 * filtered message. Every click and the back key first check that the sender's character still
 * exists, and a notice replaces the normal action if it does not; PromptExec answers the server,
 * picks a follow-up notice and closes the window, reporting YES on both of its closing paths.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class FriendPromptExec : UiPanelControl
{
    /// <summary>
    /// Sender's player number, used for the existence check, the profile view and the server
    /// answer.
    /// </summary>
    private int m_PlayerNo;

    private string m_Name;

    [SerializeField]
    private UILabel m_TitleLabel;

    [SerializeField]
    private UILabel m_Label;

    [SerializeField]
    private UILabel m_MessageLabel;

    [SerializeField]
    private UILabel m_ProfileButtonLabel;

    [SerializeField]
    private UILabel m_YesButtonLabel;

    [SerializeField]
    private UILabel m_NoButtonLabel;

    [SerializeField]
    private UILabel m_ReserveButtonLabel;

    [SerializeField]
    private UILabel m_MessageTextLabel;

    /// <summary>
    /// Decides which texts Setup writes and which branch PromptExec takes; only Party and Friend
    /// have branches.
    /// </summary>
    private ApplyCheckExec.BarKind m_Kind;

    /// <summary>
    /// Caller's callback, invoked just before the window is destroyed: with Back for Reserve or the
    /// back key, and YES otherwise.
    /// </summary>
    private Action<GameConstants.WindowResult> m_Result;

    /// <summary>
    /// Focus helper owned by this window. SetFocus destroys the previous helper's GameObject before
    /// making a new one, so calling it again replaces the helper instead of stacking a second one.
    /// </summary>
    private UIFocusableComponent m_FocusCom;

    /// <summary>
    /// Each button is taken as the parent of its caption label, so the prefab must keep each label
    /// as a direct child of its button.
    /// </summary>
    protected GameObject yes_button
    {
        get
        {
            return m_YesButtonLabel.transform.parent.gameObject;
        }
    }

    protected GameObject no_button
    {
        get
        {
            return m_NoButtonLabel.transform.parent.gameObject;
        }
    }

    protected GameObject reserve_button
    {
        get
        {
            return m_ReserveButtonLabel.transform.parent.gameObject;
        }
    }

    /// <summary>
    /// Party invitations use the derived window, which also loads the party's members from
    /// party_no. Every other kind gets the plain prompt prefab, and party_no is ignored.
    /// </summary>
    public static FriendPromptExec Create(Action<GameConstants.WindowResult> res, int in_plNo, string in_name, string in_message, ApplyCheckExec.BarKind in_kind, long party_no)
    {
        FriendPromptExec friendPromptExec;
        if (in_kind == ApplyCheckExec.BarKind.Party)
        {
            friendPromptExec = PartyPromptWithMemberWindow.Create(res, in_plNo, in_name, in_message, in_kind, party_no);
        }
        else
        {
            friendPromptExec = CommonApiBase.CreateUi("UI Root (2D)", "ui/FriendWindow/FriendPromptWindow").GetComponent<FriendPromptExec>();
            friendPromptExec.Setup(res, in_plNo, in_name, in_message, in_kind);
        }

        return friendPromptExec;
    }

    /// <summary>
    /// Writes only the captions that do not depend on the request. The profile button label is
    /// optional in the prefab and is skipped when absent. SetFocus goes through the virtual
    /// GetFocusObjList, so a derived window builds its own focus list at this point.
    /// </summary>
    protected override void Awake()
    {
        base.Awake();

        m_MessageTextLabel.text = StringTable.GetStringTable(StringTable.TableData.F_MYROOM_P_214_0010) + ":";
        m_YesButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.F_PARTY_PROMPT_0061_TEXT);
        m_NoButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.F_PARTY_PROMPT_0062_TEXT);
        m_ReserveButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.F_PARTY_PROMPT_0095_TEXT);
        
        if (m_ProfileButtonLabel != null) {
            m_ProfileButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.F_FRIEND_LEADER_PROFILE);
        }

        SetFocus();
    }

    /// <summary>
    /// Must run before any click is handled, because OnClickTask and PromptExec read m_PlayerNo,
    /// m_Name, m_Kind and m_Result. For kinds other than Party and Friend, the title and body keep
    /// the prefab's text. The body is a localized line formatted with the sender's name, a newline,
    /// then a second localized line.
    /// </summary>
    protected void Setup(Action<GameConstants.WindowResult> res, int in_plNo, string in_name, string in_message, ApplyCheckExec.BarKind in_kind)
    {
        m_Result = res;
        m_PlayerNo = in_plNo;
        m_Name = in_name;
        m_Kind = in_kind;

        if (m_Kind == ApplyCheckExec.BarKind.Party)
        {
            m_TitleLabel.text = StringTable.GetStringTable(StringTable.TableData.F_PARTY_INVITE_0000);
            m_Label.text = string.Format(StringTable.GetStringTable(StringTable.TableData.F_PARTY_INVITE_0001_PARTY_LEADER_NAME), m_Name) + "\n" + StringTable.GetStringTable(StringTable.TableData.F_PARTY_INVITE_0002);
        }
        else if (m_Kind == ApplyCheckExec.BarKind.Friend)
        {
            m_TitleLabel.text = StringTable.GetStringTable(StringTable.TableData.F_PARTY_ANSWER_0000);
            m_Label.text = string.Format(StringTable.GetStringTable(StringTable.TableData.F_PARTY_ANSWER_0001_FRIEND_NAME), m_Name) + "\n" + StringTable.GetStringTable(StringTable.TableData.F_PARTY_ANSWER_0002);
        }

        // 通常文字に変換して代入.
           m_MessageLabel.text = CommonUtilBase.ReplaceInvalidChars(GlobalResources.instance.wordNGChatData.changeString(in_message));
    }

    /// <summary>
    /// Asks the server for the sender's profile behind a connection dialog and reports true when
    /// its job_no is zero or negative, which this window treats as the character no longer
    /// existing. If the callback never runs, IsDelete is not called and the caller keeps its
    /// default of false.
    /// </summary>
    private IEnumerator CharDeleteCheck(Action<bool> IsDelete)
    {
        CommonUtilBase.CreateConnectDialog();
        yield return CommonApi.GetCharacterProfileStart(delegate (GetCharacterProfileRespons.CharacterProfileInfo in_prof)
        {
            IsDelete(in_prof.job_no <= 0);
        },
        m_PlayerNo);
        CommonUtilBase.DeleteConnectDialog();
    }

    public override void OnChildClick(GameObject component)
    {
        StartCoroutine(OnClickTask(component));
    }

    /// <summary>
    /// Every button press first runs the existence check. If the character is missing, a notice is
    /// shown, and dismissing it reports YES and destroys the window at once, whatever was pressed.
    /// Otherwise the pressed object's name selects the action, and names not listed here do
    /// nothing.
    /// </summary>
    private IEnumerator OnClickTask(GameObject component)
    {
        bool isDel = false;
        yield return CharDeleteCheck((bool del) => { isDel = del; });
        if (isDel)
        {
            OkWindowExec.Create((bool res) => {
                m_Result(GameConstants.WindowResult.YES);
                DestroyImmediate(gameObject);
            }, StringTable.GetStringTable(StringTable.TableData.F_CAHR_NOTEXIST_TITLE), StringTable.GetStringTable(StringTable.TableData.F_CAHR_NOTEXIST_DESCRIPTION));
        }
        else
        {
            switch (component.name)
            {
                case "ProfileButton":
                    {
                        // The prompt is hidden, not destroyed, while the profile is open, and it
                        // is shown again whatever result the profile returns.
                        gameObject.SetActive(false);
                        FriendProfileExec.Create(res => { gameObject.SetActive(true); }, m_PlayerNo);
                    }
                    break;

                case "Yes": {
                        yield return PromptExec(true);
                    }
                    break;

                case "No": {
                        yield return PromptExec(false);
                    }
                    break;

                case "Reserve": {
                        // Reserve leaves the request unanswered on the server and only reports
                        // Back.
                        m_Result(GameConstants.WindowResult.Back);
                        DestroyImmediate(gameObject);
                    }
                    break;
            }
        }
    }

    public override void OnBackKey()
    {
        // While an overlay panel exists, the back key is ignored here, so it does not close this
        // prompt from underneath the overlay.
        if (OverlayUiPanelControl.isExist == true) 
        {
            return;
        }
        StartCoroutine(OnBackKeyTask());
    }

    /// <summary>
    /// Runs the same existence check as a click; if the sender still exists, the back key behaves
    /// like Reserve.
    /// </summary>
    private IEnumerator OnBackKeyTask()
    {
        bool isDel = false;
        yield return CharDeleteCheck((bool del) => { isDel = del; });
        if (isDel)
        {
            OkWindowExec.Create((bool res) => { 
                m_Result(GameConstants.WindowResult.YES);
                DestroyImmediate(gameObject);
            }, StringTable.GetStringTable(StringTable.TableData.F_CAHR_NOTEXIST_TITLE), StringTable.GetStringTable(StringTable.TableData.F_CAHR_NOTEXIST_DESCRIPTION));
        }
        else
        {
            m_Result(GameConstants.WindowResult.Back);
            DestroyImmediate(gameObject);
        }
    }

    /// <summary>
    /// Sends the answer for the current kind and fills title and text only when the player should
    /// see a notice; an empty title or text means the window closes without one. result starts as
    /// UNDEFINED, so in the party branch a request whose callback never sets it lands on the
    /// UNDEFINED error.
    /// </summary>
    private IEnumerator PromptExec(bool YesOrNo)
    {
        ServerApiResult result = ServerApiResult.UNDEFINED;
        bool NonFlag = false;

        string title = string.Empty;
        string text = string.Empty;

        if (m_Kind == ApplyCheckExec.BarKind.Party)
        {
            bool answer = YesOrNo;

            // If the sender is already in the local party, the server call is skipped and only the
            // already-member message with the sender's name is shown.
            NonFlag = PartyManager.inst.IsPartyMember(m_PlayerNo);
            if (NonFlag == false)
            {
                yield return CommonApi.AnswerPartyInviteStart(delegate (ServerApiResult obj) { result = obj; },
                                                              m_PlayerNo,
                                                              answer);
                if (result == ServerApiResult.UNDEFINED)
                {
                    // エラーメッセージ出す
                    title = StringTable.GetStringTable(StringTable.TableData.F_FRIEND_ERROR_MESSAGE);
                    text = StringTable.GetStringTable(StringTable.TableData.F_FRIEND_NON_ERROR_MESSAGE);
                }
                else if (result == ServerApiResult.GAMEAPIRESULT_OK)
                {
                    if (answer)
                    {
                        title = StringTable.GetStringTable(StringTable.TableData.F_PARTY_INVITE_0000);
                        text = StringTable.GetStringTable(StringTable.TableData.F_PARTY_ANSWER_0005);
                        // Accepting a party invite refreshes the local party data once the server
                        // confirms.
                        PartyManager.inst.GetPartyInfoExec();
                    }
                    else
                    {
                        title = StringTable.GetStringTable(StringTable.TableData.F_PARTY_INVITE_0000);
                        text = StringTable.GetStringTable(StringTable.TableData.F_PARTY_ANSWER_0006);
                    }
                }
                else if (result == ServerApiResult.PARTY_ALREADY_JOINED)
                {
                    title = StringTable.GetStringTable(StringTable.TableData.F_PARTY_ALREADY_JOINED_TITLE);
                    // Names the current party leader when the local party manager has leader info;
                    // otherwise it falls back to a generic already-joined text.
                    text = PartyManager.inst.leaderInfo.HasValue
                        ? string.Format(StringTable.GetStringTable(StringTable.TableData.F_PARTY_ANSWER_0004_FRIEND_NAME), PartyManager.inst.leaderInfo.Value.name)
                        : StringTable.GetStringTable(StringTable.TableData.F_PARTY_ALREADY_JOINED_MESSAGE);
                }
                else
                {
                    title = StringTable.GetStringTable(StringTable.TableData.F_PARTY_ANSWER_ERROR_TITLE);
                    text = StringTable.GetStringTable(StringTable.TableData.F_PARTY_ANSWER_ERROR_MESSAGE);
                }
            }
            else
            {
                title = StringTable.GetStringTable(StringTable.TableData.F_PARTY_INVITE_0000);
                text = string.Format(StringTable.GetStringTable(StringTable.TableData.F_PARTY_ANSWER_0004_FRIEND_NAME), m_Name);
            }
        }
        else if (m_Kind == ApplyCheckExec.BarKind.Friend)
        {
            int friendNum = 0;
            // Loads the current friend list to count it and to see whether the sender is already a
            // friend; the loop stops at the first match.
            yield return CommonApi.ListingFriend( (FriendInfo[] infos) =>
            {
                friendNum = infos.Length;
                foreach( var i in infos )
                {
                    if(i.inCharaNo == m_PlayerNo)
                    {
                        NonFlag = true;
                        break;
                    }
                }
            }, false );

            if (NonFlag == false)
            {
                // At or above FRIEND_MEMBER_MAX, an accept is sent to the server as a refusal, and
                // the upper-limit notice is shown whatever the server returns; a refusal at the
                // limit takes the normal path. Example: with the list at the maximum and Yes
                // pressed, AnswerApplicationFriend receives false.
                if (friendNum >= FriendManager.FRIEND_MEMBER_MAX && YesOrNo)
                {
                    yield return CommonApi.AnswerApplicationFriend(delegate (ServerApiResult obj) { result = obj; },
                                                                   m_PlayerNo,
                                                                   false);

                    title = StringTable.GetStringTable(StringTable.TableData.F_PARTY_ANSWER_0000);
                    text = StringTable.GetStringTable(StringTable.TableData.F_FRIEND_UPPERLIMIT);
                }
                else
                {
                    yield return CommonApi.AnswerApplicationFriend(delegate (ServerApiResult obj) { result = obj; },
                                                                   m_PlayerNo,
                                                                   YesOrNo);
                    
                    // A successful answer sets no title, so both accept and refuse close without a
                    // notice. Only an accept also posts a chat system message, adds the sender to
                    // the local friend data, and, if that player's character is loaded, reapplies
                    // its graphics quality from the option setting.
                    if (result == ServerApiResult.GAMEAPIRESULT_OK)
                    {
                        if (YesOrNo)
                        {
                            Chat.AddSystemMessage(string.Format(StringTable.GetStringTable(StringTable.TableData.C_FREIND_CHAT_MESSAGE_YES), m_Name));
                            GameSystem.inst.friendDatas.AddFriend(m_PlayerNo);
                            var opc = SceneManager.opcManager.GetOPCByPlayerNo(m_PlayerNo);
                            if (opc)
                            {
                                opc.UpdateGraphicsQualityByOptionSetting();
                            }
                        }
                    }
                    else if (result == ServerApiResult.FRIEND_OVER)
                    {
                        title = StringTable.GetStringTable(StringTable.TableData.F_PARTY_ANSWER_0003_FRIEND_NAME);
                        text = StringTable.GetStringTable(StringTable.TableData.F_PARTY_ANSWER_0006_FRIEND_NAME);
                    }
                    else
                    {
                        title = StringTable.GetStringTable(StringTable.TableData.F_PARTY_ANSWER_0003_FRIEND_NAME);
                        text = StringTable.GetStringTable(StringTable.TableData.F_PARTY_ANSWER_ERROR_MESSAGE);
                    }
                }
            }
            else
            {
                title = StringTable.GetStringTable(StringTable.TableData.F_PARTY_ANSWER_0000);
                text = string.Format(StringTable.GetStringTable(StringTable.TableData.F_FRIEND_AREADYFRIEND_YES_NO), m_Name);
            }
        }

        // Both texts must be set for a notice to show. Either way the caller gets YES, even after
        // a No answer, and the window is destroyed after the notice is dismissed or right away.
        if( title != string.Empty && text != string.Empty )
        {
            OkWindowExec.Create( (res) =>
            {
                m_Result(GameConstants.WindowResult.YES);
                Destroy(gameObject);
            }, title, text);
        }
        else
        {
            m_Result(GameConstants.WindowResult.YES);
            Destroy(gameObject);
        }
    }

    /// <summary>
    /// Can be called more than once; the party window calls it again after loading members so that
    /// the focus list includes them.
    /// </summary>
    protected void SetFocus()
    {
        if (m_FocusCom != null)
        {
            Destroy(m_FocusCom.gameObject);
        }
        m_FocusCom = UIFocusableComponent.CreateAndSetFocus(this.GetFocusObjList().ToArray(), UIFocusableComponent.OperationMode.Cursor, this.gameObject);
    }

    /// <summary>
    /// List order is cursor order: profile, Yes, No, Reserve. The party window overrides this,
    /// dropping the profile button and appending the member bars.
    /// </summary>
    public virtual List<GameObject> GetFocusObjList()
    {
        var objs = new List<GameObject>();
        objs.Add(m_ProfileButtonLabel.transform.parent.gameObject);
        objs.Add(m_YesButtonLabel.transform.parent.gameObject);
        objs.Add(m_NoButtonLabel.transform.parent.gameObject);
        objs.Add(m_ReserveButtonLabel.transform.parent.gameObject);

        return objs;
    }
}
