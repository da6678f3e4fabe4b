/*
 * Runs the menu panel shown during an official PvP tournament's preliminary or qualifying stage.
 * Create instantiates the prefab under the 2D UI root and calls Init, which stores the team data,
 * tournament element and callback, looks up the stage rule, fills the labels, sets cursor focus
 * and starts InfoUpdate. InfoUpdate works from server time: it enables or hides matching and loads
 * the remaining-play count, the team rank, refreshed team data and any pending application result,
 * with a connect dialog open meanwhile. Each button hides this panel and opens a child window. Its
 * callback then either closes this panel or shows it again and refreshes it through
 * TeamInfoUpdate.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class OfficialPvPreliminaryMenuWindow : UiPanelControl
{
    [SerializeField] private UILabel LeftTitleLabel;
    [SerializeField] protected UILabel RightTitleLabel;
    [SerializeField] protected UILabel MatchingButtonLabel;
    [SerializeField] private UILabel RuleButtonLabel;
    [SerializeField] private UILabel RankingButtonLabel;
    [SerializeField] private UILabel TeamDetailButtonLabel;
    [SerializeField] private UILabel CloseButtonLabel;
    [SerializeField] protected UILabel RemainingLabel;
    [SerializeField] protected UILabel LeaderLabel;
    [SerializeField] private UILabel LeaderTextLabel;
    [SerializeField] protected UILabel PointLabel;
    [SerializeField] private UILabel PointTextLabel;
    [SerializeField] protected UILabel RankLabel;
    [SerializeField] private UILabel RankTextLabel;
    [SerializeField] protected UILabel MemberLabel;
    [SerializeField] private UILabel MemberTextLabel;
    [SerializeField] protected GameObject MatchingButtonObj;
    [SerializeField] protected UISlicedSprite MatchingButtonBack;
    [SerializeField] private GameObject TeamDetailButtonObj;
    [SerializeField] private UILabel TextLabel;
    [SerializeField] private UISlicedSprite TextFrame;
    [SerializeField] private UILabel WatchingButtonLabel;
    [SerializeField] protected GameObject WatchingButtonObj;

    /// <summary>
    /// Grey colours for the matching button's background and label when no plays remain; InfoUpdate
    /// sets white again when plays are available.
    /// </summary>
    private readonly Color32 OFF_BUTTON_COLOR = new Color32(81, 81, 81, 255);
    private readonly Color32 OFF_BUTTON_LABEL_COLOR = new Color32(121, 121, 121, 255);

    /// <summary>
    /// Team shown in the panel; TeamInfoUpdate and InfoUpdate can replace it with data fetched from
    /// the server.
    /// </summary>
    protected OfficialPvpTeamdata myTeamData;
    protected OfficialPvElement PvInSessionEle;
    /// <summary>
    /// Rule resolved in Init from the element's qualifying_rule_no; supplies team_max_num and the
    /// daily game hours.
    /// </summary>
    protected OfficialPvRulesElement PvInSessionRule;

    private UIFocusableComponent m_FocusCom;
    /// <summary>
    /// Caller's callback. When it is null, closing paths call OfficialPvMenuManager.Delete instead,
    /// so the menu manager is torn down directly.
    /// </summary>
    protected System.Action<GameConstants.WindowResult> result;

    /// <summary>
    /// Opens the panel with a callback that receives Back or Close when the panel goes away.
    /// </summary>
    public static OfficialPvPreliminaryMenuWindow Create(System.Action<GameConstants.WindowResult> res, OfficialPvpTeamdata teamData, OfficialPvElement ele)
    {
        OfficialPvPreliminaryMenuWindow windowControl =
            CommonApiBase.CreateUi(
                "UI Root (2D)", "ui/OfficialPvWindow/OfficialPvPreliminaryMenuWindow").GetComponent<OfficialPvPreliminaryMenuWindow>();

        windowControl.Init(res, teamData, ele);

        return windowControl;
    }

    /// <summary>コールバックが必要ないケース</summary>
    public static OfficialPvPreliminaryMenuWindow Create(OfficialPvpTeamdata teamData, OfficialPvElement ele)
    {
        OfficialPvPreliminaryMenuWindow windowControl =
            CommonApiBase.CreateUi(
                "UI Root (2D)", "ui/OfficialPvWindow/OfficialPvPreliminaryMenuWindow").GetComponent<OfficialPvPreliminaryMenuWindow>();

        windowControl.Init(null, teamData, ele);

        return windowControl;
    }

    /// <summary>
    /// Must run before any button use, because InfoUpdate and OnClickTask read PvInSessionEle,
    /// PvInSessionRule and myTeamData set here. The element must be non-null, since its rule number
    /// is read at once.
    /// </summary>
    protected virtual void Init(System.Action<GameConstants.WindowResult> res, OfficialPvpTeamdata teamData, OfficialPvElement ele)
    {
        myTeamData = teamData;
        PvInSessionEle = ele;
        result = res;
        PvInSessionRule = GlobalResources.instance.officialPvRuleData.find(PvInSessionEle.qualifying_rule_no);

        LeaderLabel.text = teamData.leader_name;
        PointLabel.text = teamData.score + "BP";
        // Rank is left blank until InfoUpdate fetches it.
        RankLabel.text = string.Empty;

        // Only PVP_IND_PRELIMINARY and PVP_GDH_IND_QUALIFYING show members against the rule limit,
        // e.g. 3 members with team_max_num 5 gives "3/5". Every other type clears the label and
        // removes the team-detail button.
        if (PvInSessionEle.tournament_type == OfficialPvElement.TournamentType.PVP_IND_PRELIMINARY
            || PvInSessionEle.tournament_type == OfficialPvElement.TournamentType.PVP_GDH_IND_QUALIFYING)
        {
            MemberLabel.text = teamData.member_num + "/" + PvInSessionRule.team_max_num;
        }
        else
        {
            MemberLabel.text = string.Empty;
            Destroy(TeamDetailButtonObj);
        }

        // Focus is set up before the asynchronous refresh starts, so cursor navigation works while
        // data loads.
        SetFocus();
        StartCoroutine(InfoUpdate());
    }

    /// <summary>
    /// Sets only the fixed captions from the string table; nothing here depends on the data passed
    /// to Init.
    /// </summary>
    protected override void Awake()
    {
        base.Awake();
        LeftTitleLabel.text = StringTable.GetStringTable(StringTable.TableData.OFFICIAL_PV_PRELIMINARY_TITLE);
        RightTitleLabel.text = StringTable.GetStringTable(StringTable.TableData.OFFICIAL_PV_MENU_TITLE);
        MatchingButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.OFFICIAL_PV_MATCHING_BUTTON);
        RuleButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.OFFICIAL_PV_RULE_BUTTON);
        RankingButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.OFFICIAL_PV_RANKING);
        CloseButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.COMMON_CLOSE);
        LeaderTextLabel.text = StringTable.GetStringTable(StringTable.TableData.OFFICIAL_PV_LEADER);
        PointTextLabel.text = StringTable.GetStringTable(StringTable.TableData.OFFICIAL_PV_POINT);
        RankTextLabel.text = StringTable.GetStringTable(StringTable.TableData.OFFICIAL_PV_RANKING);
        MemberTextLabel.text = StringTable.GetStringTable(StringTable.TableData.OFFICIAL_PV_MEMBER);
        WatchingButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.OFFICIAL_PV_WATCHING_BUTTON);

        // These two labels are null-checked here, unlike the captions above.
        if (TextLabel != null) { TextLabel.text = StringTable.GetStringTable(StringTable.TableData.OFFICIAL_PV_SOLO_TEAM_NOTICE); }
        if (TeamDetailButtonLabel != null) { TeamDetailButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.OFFICIAL_PV_TEAM_DETAIL_BUTTON); }
    }

    /// <summary>
    /// Can run more than once: from Init and again through TeamInfoUpdate after a child window
    /// returns. The button and label states below are therefore set on both branches, not only
    /// changed once.
    /// </summary>
    protected virtual IEnumerator InfoUpdate()
    {
        // The dialog opened here is closed on both final branches: inside the application-result
        // callback for the preliminary types, or directly otherwise.
        CommonUtilBase.CreateConnectDialog();

        // Local time is only the starting value; it stays in use if the server-time callback never
        // assigns one.
        var nowTime = DateTime.Now;
        yield return OfficialPvMenuManager.GetNowTime(t => { nowTime = (DateTime)t; });
        // The rule's times are parsed as times of day, so "10:00" becomes 10 hours.
        var gameStartTime = TimeSpan.Parse(PvInSessionRule.game_start_time);
        var gameEndTime = TimeSpan.Parse(PvInSessionRule.game_end_time);

        // Both ends are inclusive. With 10:00–22:00, a time of 22:00:00 counts as in session but
        // 22:00:30 does not. A start later than the end gives false at every time.
        var isGame = nowTime.TimeOfDay >= gameStartTime && nowTime.TimeOfDay <= gameEndTime;

        if (isGame)
        {
            MatchingButtonObj.SetActive(true);
            WatchingButtonObj.SetActive(true);
            // Stays 0 if the lookup callback never fires, which leads to the disabled-button
            // branch below.
            var remaining = 0;
            // Preliminary types read the PvP table; the other types read the GvG one. Both return
            // possTimes.
            if (PvInSessionEle.tournament_type == OfficialPvElement.TournamentType.PVP_IND_PRELIMINARY
                || PvInSessionEle.tournament_type == OfficialPvElement.TournamentType.PVP_GDH_IND_QUALIFYING)
            {
                yield return CommonApi.OPvPGetAffTable((dst) => { remaining = dst.possTimes; }, PvInSessionEle.tournament_no);
            }
            else
            {
                yield return CommonApi.OGvGGetAffTable((dst) => { remaining = dst.possTimes; }, PvInSessionEle.tournament_no);
            }

            RemainingLabel.text = string.Format(StringTable.GetStringTable(StringTable.TableData.OFFICIAL_PV_REMAINING_COUNT), remaining);

            // With zero or fewer plays left, the button stays visible but cannot be clicked
            // (collider off) and is greyed.
            if (remaining <= 0)
            {
                MatchingButtonObj.GetComponent<Collider>().enabled = false;
                MatchingButtonBack.color = OFF_BUTTON_COLOR;
                MatchingButtonLabel.color = OFF_BUTTON_LABEL_COLOR;
            }
            else
            {
                MatchingButtonObj.GetComponent<Collider>().enabled = true;
                MatchingButtonBack.color = Color.white;
                MatchingButtonLabel.color = Color.white;
            }
        }
        else
        {
            // Outside game hours only the matching button is hidden. The watching button keeps its
            // previous state, and the label shows the out-of-hours notice above the configured
            // hours.
            MatchingButtonObj.SetActive(false);
            RemainingLabel.text = StringTable.GetStringTable(StringTable.TableData.OFFICIAL_PV_OUT_OF_HOURS) + "\n"
                + string.Format(StringTable.GetStringTable(StringTable.TableData.OFFICIAL_PV_GAME_HOURS),
                PvInSessionRule.game_start_time, PvInSessionRule.game_end_time);
        }

        var myRank = 0;
        yield return OfficialPvMenuManager.GetMyTeamRank(rank => myRank = rank, myTeamData, false, PvInSessionEle);
        // A rank of 0 or less, including when no value came back, is shown as "-".
        RankLabel.text = myRank > 0 ? myRank.ToString() : "-";

        // For these two types the team is re-fetched. The right-hand title switches to the team
        // name, and the member count is shown without a maximum.
        if (PvInSessionEle.tournament_type == OfficialPvElement.TournamentType.PVP_IND_QUALIFYING
            || PvInSessionEle.tournament_type == OfficialPvElement.TournamentType.PVP_GDH_IND_FINAL)
        {
            yield return OfficialPvMenuManager.GetGuildTeamInfo((data) =>
            {
                myTeamData = data;
                RightTitleLabel.text = myTeamData.team_name;
                LeaderLabel.text = myTeamData.leader_name;
                PointLabel.text = myTeamData.score + "BP";
                MemberLabel.text = myTeamData.member_num.ToString();
            }, myTeamData);
        }

        if (PvInSessionEle.tournament_type == OfficialPvElement.TournamentType.PVP_IND_PRELIMINARY
            || PvInSessionEle.tournament_type == OfficialPvElement.TournamentType.PVP_GDH_IND_QUALIFYING)
        {
            // The solo-team notice and its frame appear only when the team has at most one member.
            if (myTeamData.member_num <= 1)
            {
                TextLabel.enabled = true;
                TextFrame.enabled = true;
            }
            else
            {
                TextLabel.enabled = false;
                TextFrame.enabled = false;
            }
            // The application-result callback closes the connect dialog. A popup appears only when
            // a character name is returned and rec is non-zero: 1 means accepted, -1 or 2 means
            // rejected, and any other value, e.g. 3, means invalid.
            yield return CommonApi.OPvPRecAppAns((dst) =>
            {
                CommonUtilBase.DeleteConnectDialog();
                if (dst.charName != string.Empty && dst.rec != 0)
                {
                    var title = StringTable.GetStringTable(StringTable.TableData.OFFICIAL_PV_APPLICATION_RESULT_TITLE);
                    var message = string.Empty;
                    if (dst.rec == 1)
                    {
                        message = string.Format(StringTable.GetStringTable(StringTable.TableData.OFFICIAL_PV_APPLICATION_ACCEPTED), dst.charName);
                    }
                    else if (dst.rec == -1 || dst.rec == 2)
                    {
                        message = string.Format(StringTable.GetStringTable(StringTable.TableData.OFFICIAL_PV_APPLICATION_REJECTED), dst.charName);
                    }
                    else
                    {
                        message = string.Format(StringTable.GetStringTable(StringTable.TableData.OFFICIAL_PV_APPLICATION_INVALID), dst.charName);
                    }

                    OkWindowExec.Create((res) => { return; }, title, message);
                }
            }, PvInSessionEle.tournament_no);
        }
        else
        {
            // No application check is made for other types, so the notice is hidden and the dialog
            // closed here.
            TextLabel.enabled = false;
            TextFrame.enabled = false;
            CommonUtilBase.DeleteConnectDialog();
        }
    }

    /// <summary>
    /// Refreshes after a child window returns. It re-fetches the team, keeping the previous data if
    /// the result is null, redraws the same labels as Init, then runs InfoUpdate to completion
    /// inside this coroutine.
    /// </summary>
    private IEnumerator TeamInfoUpdate()
    {
        yield return OfficialPvMenuManager.GetMyTeamData((team) =>
        {
            if (team != null) { myTeamData = (OfficialPvpTeamdata)team; }
        }, PvInSessionEle);
        LeaderLabel.text = myTeamData.leader_name;
        PointLabel.text = myTeamData.score + "BP";
        RankLabel.text = string.Empty;

        if (PvInSessionEle.tournament_type == OfficialPvElement.TournamentType.PVP_IND_PRELIMINARY
            || PvInSessionEle.tournament_type == OfficialPvElement.TournamentType.PVP_GDH_IND_QUALIFYING)
        {
            MemberLabel.text = myTeamData.member_num + "/" + PvInSessionRule.team_max_num;
        }
        else
        {
            MemberLabel.text = string.Empty;
            Destroy(TeamDetailButtonObj);
        }

        yield return InfoUpdate();
    }

    /// <summary>
    /// Every click is handled in a coroutine so that cases can be extended with yields.
    /// </summary>
    public override void OnChildClick(GameObject component)
    {
        StartCoroutine(OnClickTask(component));
    }

    /// <summary>
    /// Dispatches on the clicked object's name; names not listed fall through and do nothing. Each
    /// child-window case hides this panel first, so only one window is active at a time.
    /// </summary>
    protected virtual IEnumerator OnClickTask(GameObject component)
    {
        switch (component.name)
        {
            case "MatchingButton":
                gameObject.SetActive(false);
                // Back from matching closes the whole menu through the caller or the manager. Any
                // other result shows this panel again and reloads team data, since match results
                // may change score and remaining plays.
                OfficialPvMatchingWindow.Create((res) =>
                {
                    if (res == GameConstants.WindowResult.Back)
                    {
                        if (result != null) { result(GameConstants.WindowResult.Back); }
                        else { OfficialPvMenuManager.Delete(); }
                        Destroy(this.gameObject);
                    }
                    else
                    {
                        gameObject.SetActive(true);
                        StartCoroutine(TeamInfoUpdate());
                    }
                }, PvInSessionEle, PvInSessionRule, myTeamData.team_no, OfficialPvMenuManager.OfficialPvState.Qualifying);
                break;

            case "WatchingButton":
                gameObject.SetActive(false);
                // Returning from watching shows the panel again without refreshing data.
                OfficialPvWatchingMenuWindow.Create((res) =>
                {
                    if (res == GameConstants.WindowResult.Back)
                    {
                        if (result != null) { result(GameConstants.WindowResult.Back); }
                        else { OfficialPvMenuManager.Delete(); }
                        Destroy(this.gameObject);
                    }
                    else
                    {
                        gameObject.SetActive(true);
                    }
                }, PvInSessionEle, PvInSessionRule, myTeamData);
                break;

            case "RuleButton":
                gameObject.SetActive(false);
                // The schedule and ranking windows return to this panel on any result, followed by
                // a full refresh.
                OfficialPvScheduleWindow.Create((res) => { gameObject.SetActive(true); StartCoroutine(TeamInfoUpdate()); }, PvInSessionEle,
                    OfficialPvMenuManager.GetOfficialPvState(PvInSessionEle, true));
                break;

            case "RankingButton":
                gameObject.SetActive(false);
                OfficialPvRankingWindow.Create((res) => { gameObject.SetActive(true); StartCoroutine(TeamInfoUpdate()); },
                    PvInSessionEle, false, true, myTeamData.team_no);
                break;

            // Uses the same Back-closes, otherwise-refresh handling as matching.
            case "TeamDetailButton":
                gameObject.SetActive(false);
                OfficialPvTeamInfoWindow.Create((res) =>
                {
                    if (res == GameConstants.WindowResult.Back)
                    {
                        if (result != null) { result(GameConstants.WindowResult.Back); }
                        else { OfficialPvMenuManager.Delete(); }
                        Destroy(this.gameObject);
                    }
                    else
                    {
                        gameObject.SetActive(true);
                        StartCoroutine(TeamInfoUpdate());
                    }
                }, myTeamData, PvInSessionEle);
                break;

            // Close is reported to the caller. Without a caller, the menu manager is deleted.
            // Either way this panel is destroyed.
            case "CloseButton":
                if (result != null) { result(GameConstants.WindowResult.Close); }
                else { OfficialPvMenuManager.Delete(); }
                Destroy(this.gameObject);
                break;
        }
        yield return null;
    }

    /// <summary>
    /// The back key does nothing while an overlay panel is open; otherwise it behaves like the
    /// close button.
    /// </summary>
    public override void OnBackKey()
    {
        if (OverlayUiPanelControl.isExist) { return; }

        if (result != null) { result(GameConstants.WindowResult.Close); }
        else { OfficialPvMenuManager.Delete(); }
        Destroy(this.gameObject);
    }

    private void SetFocus()
    {
        m_FocusCom = UIFocusableComponent.CreateAndSetFocus(GetFocusObjList().ToArray(), UIFocusableComponent.OperationMode.Cursor, this.gameObject);
    }

    /// <summary>
    /// List order sets the cursor order. Most entries are the parent object of the button's label,
    /// i.e. the clickable button itself.
    /// </summary>
    public List<GameObject> GetFocusObjList()
    {
        List<GameObject> retFocusObjList = new List<GameObject>();
        retFocusObjList.Add(MatchingButtonLabel.transform.parent.gameObject);
        retFocusObjList.Add(WatchingButtonObj);
        retFocusObjList.Add(RuleButtonLabel.transform.parent.gameObject);
        retFocusObjList.Add(RankingButtonLabel.transform.parent.gameObject);
        retFocusObjList.Add(TeamDetailButtonLabel.transform.parent.gameObject);
        retFocusObjList.Add(CloseButtonLabel.transform.parent.gameObject);
        return retFocusObjList;
    }
}
