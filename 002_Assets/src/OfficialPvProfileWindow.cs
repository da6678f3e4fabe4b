/*
 * Shows another player's profile inside a team tournament panel and offers three actions: send a
 * friend application, force the player out of the team (leader only), or go back. Create
 * instantiates the prefab under the 2D UI root and fills it in one of two ways. Given a profile
 * already in hand, it fills the labels at once. Given team-member data, it runs a coroutine that
 * fetches the profile from the server behind a connect dialog. Awake sets the fixed captions and
 * the cursor focus. Every way out calls the caller's result callback and then destroys the window.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class OfficialPvProfileWindow : UiPanelControl
{
    [SerializeField] private UILabel LeftTitleLabel;
    [SerializeField] private UILabel RightTitleLabel;
    [SerializeField] private UILabel IDLabel;
    [SerializeField] private UILabel IDTextLabel;
    [SerializeField] private UILabel LevelLabel;
    [SerializeField] private UILabel LevelTextLabel;
    [SerializeField] private UILabel JobLabel;
    [SerializeField] private UILabel JobTextLabel;
    [SerializeField] private UILabel InspectionLabel;
    [SerializeField] private UILabel InspectionTextLabel;
    [SerializeField] private UILabel GuildLabel;
    [SerializeField] private UILabel GuildTextLabel;
    [SerializeField] private UILabel MessageLabel;
    [SerializeField] private UILabel MessageTextLabel;
    [SerializeField] private UILabel ApplyButtonLabel;
    [SerializeField] private UILabel ForcedLeaveButtonLabel;
    [SerializeField] private UILabel BackButtonLabel;
    [SerializeField] private GameObject ForcedLeaveButtonObj;

    /// <summary>
    /// Profile the window shows; friend apply and forced leave also read it. On the team-member
    /// path it stays unset until the server reply arrives in InitTask.
    /// </summary>
    private GetCharacterProfileRespons.CharacterProfileInfo profile;
    private bool isLeader;
    /// <summary>
    /// Tournament number, passed through unchanged to the forced-leave request.
    /// </summary>
    private int tournament_no;

    /// <summary>
    /// Team name sent with the forced-leave request.
    /// </summary>
    private string myTeamName = string.Empty;

    private UIFocusableComponent m_FocusCom;
    /// <summary>
    /// Caller's callback. Every exit path calls it before Destroy, so it must be non-null.
    /// </summary>
    private System.Action<GameConstants.WindowResult> result;

    /// <summary>
    /// Builds the window from a profile already fetched, so it is fully filled when returned.
    /// </summary>
    public static OfficialPvProfileWindow Create(System.Action<GameConstants.WindowResult> res,
        GetCharacterProfileRespons.CharacterProfileInfo prof, string teamName, bool _isLeader, int in_tournament_no)
    {
        OfficialPvProfileWindow windowControl =
            CommonApiBase.CreateUi(
                "UI Root (2D)", "ui/OfficialPvWindow/OfficialPvProfileWindow").GetComponent<OfficialPvProfileWindow>();
        windowControl.Init(res, prof, teamName, _isLeader, in_tournament_no);

        return windowControl;
    }

    /// <summary>
    /// Builds the window from team-member data. It returns while the profile is still loading on
    /// the server.
    /// </summary>
    public static OfficialPvProfileWindow Create(System.Action<GameConstants.WindowResult> res,
        OfficialPvPteamMemberData data, string teamName, bool _isLeader, int in_tournament_no)
    {
        OfficialPvProfileWindow windowControl =
            CommonApiBase.CreateUi(
                "UI Root (2D)", "ui/OfficialPvWindow/OfficialPvProfileWindow").GetComponent<OfficialPvProfileWindow>();
        windowControl.Init(res, data, teamName, _isLeader, in_tournament_no);

        return windowControl;
    }

    /// <summary>
    /// Fills every profile label at once from the given profile.
    /// </summary>
    private void Init(System.Action<GameConstants.WindowResult> res,
        GetCharacterProfileRespons.CharacterProfileInfo prof, string teamName, bool _isLeader, int in_tournament_no)
    {
        result = res;
        profile = prof;
        isLeader = _isLeader;
        myTeamName = teamName;
        tournament_no = in_tournament_no;

        LeftTitleLabel.text = profile.character_name;
        // Formats the ID with digit grouping, e.g. 1234567 becomes "1,234,567" under a
        // comma-grouping culture. InitTask prints the plain number instead.
        IDLabel.text = string.Format("{0:#,0}", profile.character_no);
        LevelLabel.text = profile.level.ToString();
        JobLabel.text = GlobalResources.instance.featuresData.GetShortName(profile.job_no);
        GuildLabel.text = profile.guild_name;
        MessageLabel.text = profile.message;
        // When release_enabled is false, the inspection index is hidden and a localized "private"
        // caption is shown instead.
        if (profile.release_enabled)
        {
            InspectionLabel.text = CommonUtil.GetTextOfMoneyAmount(profile.inspection_index, false);
        }
        else
        {
            InspectionLabel.text = StringTable.GetStringTable(StringTable.TableData.OFFICIAL_PV_INSPECTION_PRIVATE);
        }

        // Hides the forced-leave button for non-leaders. The focus list built in Awake still holds
        // this object.
        if (!isLeader) { ForcedLeaveButtonObj.SetActive(false); }
    }

    private Coroutine Init(System.Action<GameConstants.WindowResult> res,
        OfficialPvPteamMemberData data, string teamName, bool _isLeader, int in_tournament_no)
    {
        // Returns the started coroutine, though the overload in Create ignores it.
        return StartCoroutine(InitTask(res, data, teamName, _isLeader, in_tournament_no));
    }

    private IEnumerator InitTask(System.Action<GameConstants.WindowResult> res,
        OfficialPvPteamMemberData data, string teamName, bool _isLeader, int in_tournament_no)
    {
        // The connect dialog stays up until the labels are filled at the end of this task.
        CommonUtilBase.CreateConnectDialog();

        result = res;
        isLeader = _isLeader;
        myTeamName = teamName;
        tournament_no = in_tournament_no;

        // Hides the button before the network wait, so a non-leader never sees it during loading.
        if (!isLeader) { ForcedLeaveButtonObj.SetActive(false); }

        // The lambda stores the reply in profile. The labels below run only after this wait ends.
        yield return CommonApi.GetCharacterProfileStart((prof) => { profile = prof; }, data.char_no);

        LeftTitleLabel.text = profile.character_name;
        IDLabel.text = profile.character_no.ToString();
        LevelLabel.text = profile.level.ToString();
        JobLabel.text = GlobalResources.instance.featuresData.GetShortName(profile.job_no);
        GuildLabel.text = profile.guild_name;
        MessageLabel.text = profile.message;
        if (profile.release_enabled)
        {
            InspectionLabel.text = CommonUtil.GetTextOfMoneyAmount(profile.inspection_index, false);
        }
        else
        {
            InspectionLabel.text = StringTable.GetStringTable(StringTable.TableData.OFFICIAL_PV_INSPECTION_PRIVATE);
        }

        // Removes the connect dialog only after every label has been filled.
        CommonUtilBase.DeleteConnectDialog();
    }

    protected override void Awake()
    {
        base.Awake();
        SetText();
        SetFocus();
    }

    private void SetText()
    {
        IDTextLabel.text = StringTable.GetStringTable(StringTable.TableData.PROFILE_ID);
        JobTextLabel.text = StringTable.GetStringTable(StringTable.TableData.PROFILE_JOB);
        GuildTextLabel.text = StringTable.GetStringTable(StringTable.TableData.PROFILE_GUILD);
        MessageTextLabel.text = StringTable.GetStringTable(StringTable.TableData.PROFILE_MESSAGE);
        RightTitleLabel.text = StringTable.GetStringTable(StringTable.TableData.PROFILE_TITLE);
        ApplyButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.FRIEND_APPLY);
        ForcedLeaveButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.FORCED_LEAVE_BUTTON);
        BackButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.COMMON_BACK);
        InspectionTextLabel.text = StringTable.GetStringTable(StringTable.TableData.OFFICIAL_PV_INSPECTION);
    }

    /// <summary>
    /// Hides this window while the input dialog is open. On confirm, it sends the application and
    /// then reports CHILD_WINODW_OPEN and destroys itself. On cancel, it shows the window again.
    /// </summary>
    private void FriendApplyExec()
    {
        gameObject.SetActive(false);

        FriendInputExec.Create((res, message) =>
        {
            if (res)
            {
                // Cleans the user's text with ReplaceInvalidChars before it goes into the request.
                string messsage = CommonUtilBase.ReplaceInvalidChars(message);
                FriendManager.m_inst.FriendApplyTask(profile.character_no, profile.character_name, messsage, () =>
                {
                    // Runs only in the completion callback of FriendApplyTask, after the request
                    // finishes.
                    result(GameConstants.WindowResult.CHILD_WINODW_OPEN);
                    Destroy(this.gameObject);
                });
            }
            else
            {
                gameObject.SetActive(true);
            }
        }, StringTable.GetStringTable(StringTable.TableData.FRIEND_APPLY), string.Format(StringTable.GetStringTable(StringTable.TableData.FRIEND_APPLY_CONFIRM), LeftTitleLabel.text),
        StringTable.GetStringTable(StringTable.TableData.FRIEND_APPLY_MESSAGE) + ":", StringTable.GetStringTable(StringTable.TableData.FRIEND_APPLY_DEFAULT_MESSAGE));
    }

    /// <summary>
    /// Asks the server to remove the player from myTeamName. Success reports CHILD_WINODW_OPEN and
    /// failure reports Close, each after an OK dialog is dismissed.
    /// </summary>
    private IEnumerator ForcedLeaveExec()
    {
        CommonUtilBase.CreateConnectDialog();

        yield return CommonApi.OPvPForcedSecession((res) =>
        {
            // Removes the connect dialog before either result dialog opens.
            CommonUtilBase.DeleteConnectDialog();

            if (res == ServerApiResult.GAMEAPIRESULT_OK)
            {
                OkWindowExec.Create((o_res) =>
                {
                    result(GameConstants.WindowResult.CHILD_WINODW_OPEN);
                    Destroy(this.gameObject);
                }, StringTable.GetStringTable(StringTable.TableData.OFFICIAL_PV_FORCED_LEAVE_TITLE),
                string.Format(StringTable.GetStringTable(StringTable.TableData.OFFICIAL_PV_FORCED_LEAVE_DONE), profile.character_name));
            }
            else
            {
                OkWindowExec.Create((o_res) =>
                {
                    result(GameConstants.WindowResult.Close);
                    Destroy(this.gameObject);
                }, StringTable.GetStringTable(StringTable.TableData.OFFICIAL_PV_FORCED_LEAVE_TITLE),
                StringTable.GetStringTable(StringTable.TableData.OFFICIAL_PV_FORCED_LEAVE_FAILED));
            }
        }, myTeamName, profile.character_no, profile.character_name, tournament_no);
    }

    /// <summary>
    /// Runs the click handling as a coroutine on this window.
    /// </summary>
    public override void OnChildClick(GameObject component)
    {
        StartCoroutine(OnClickTask(component));
    }

    protected virtual IEnumerator OnClickTask(GameObject component)
    {
        // Chooses the action by the clicked object's name, so these strings must match the
        // prefab's button names.
        switch (component.name)
        {
            case "ApplyButton":
                FriendApplyExec();
                break;

            case "ForcedLeaveButton":
                // Asks for confirmation, using the name shown in LeftTitleLabel. Only "yes" starts
                // the removal, which runs on this window.
                YesNoExec.Create((res) =>
                {
                    if (res)
                    {
                        StartCoroutine(ForcedLeaveExec());
                    }
                }, StringTable.GetStringTable(StringTable.TableData.OFFICIAL_PV_FORCED_LEAVE_TITLE),
                    string.Format(StringTable.GetStringTable(StringTable.TableData.OFFICIAL_PV_FORCED_LEAVE_CONFIRM),
                    LeftTitleLabel.text));
                break;

            case "BackButton":
                result(GameConstants.WindowResult.Close);
                Destroy(gameObject);
                break;
        }

        // Makes the method an iterator, so the coroutine ends one frame after the click.
        yield return null;
    }

    public override void OnBackKey()
    {
        // While an overlay panel exists, the back key is left to that panel.
        if (OverlayUiPanelControl.isExist) { return; }

        result(GameConstants.WindowResult.Close);
        Destroy(this.gameObject);
    }

    private void SetFocus()
    {
        m_FocusCom = UIFocusableComponent.CreateAndSetFocus(GetFocusObjList().ToArray(), UIFocusableComponent.OperationMode.Cursor, this.gameObject);
    }

    /// <summary>
    /// The order of this list sets the cursor order: apply, forced leave, back. Each button is the
    /// parent of its label.
    /// </summary>
    public List<GameObject> GetFocusObjList()
    {
        List<GameObject> retFocusObjList = new List<GameObject>();
        retFocusObjList.Add(ApplyButtonLabel.transform.parent.gameObject);
        retFocusObjList.Add(ForcedLeaveButtonObj);
        retFocusObjList.Add(BackButtonLabel.transform.parent.gameObject);
        return retFocusObjList;
    }
}
