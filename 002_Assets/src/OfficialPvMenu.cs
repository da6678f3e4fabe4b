/*
 * Shows the menu for one official PvP or guild tournament and routes each button to a sub-window,
 * hiding itself while that window is open and then showing itself again or closing from the
 * window's callback. Create instantiates the prefab and calls Init with the player's team (null
 * when none) and the tournament; Init sets the title and entry texts and looks up the qualifying
 * rule. Start then, for guild tournament types and a player with a guild name, fetches guild info
 * to learn the player's leader or sub-leader role and refresh the team data. The entry path checks
 * level and role, asks for confirmation and runs OfficialPvEntryExec; every path that destroys the
 * menu first reports to the caller's result callback.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UGUI;
using Newtonsoft.Json;


public class OfficialPvMenu : UiPanelControl
{
    [SerializeField]
    private UILabel TitleLabel;
    [SerializeField]
    private UILabel RuleButtonLabel;
    [SerializeField]
    private UILabel WatchingButtonLabel;
    [SerializeField]
    private UILabel EntryButtonLabel;
    [SerializeField]
    private UILabel CloseButtonLabel;

    /// <summary>
    /// Null when the player has no team in this tournament; Init, the entry button and the state
    /// passed to the rule window all branch on it.
    /// </summary>
    private OfficialPvpTeamdata? myTeamData;
    private OfficialPvElement PvInSessionEle;
    private OfficialPvRulesElement PvInSessionRule;
    /// <summary>
    /// Set only by Start, and only for guild tournament types when the player has a guild name; the
    /// entry button refuses a guild entry unless one of the two role flags is true.
    /// </summary>
    private bool isGuildMaster = false;
    private bool isGuildSubMaster = false;
    private bool isBattleStart = false;
    private int guildMemberNum;
    private UIFocusableComponent m_FocusCom;              // フォーカスするコンポーネント群.

    /// <summary>
    /// Caller's callback from Create. It receives OK when a sub-window or a failed entry ends the
    /// flow, or Close from the close button and back key, each time just before this object is
    /// destroyed.
    /// </summary>
    System.Action<GameConstants.WindowResult> result = null;



    public static OfficialPvMenu Create(OfficialPvpTeamdata? teamData, OfficialPvElement ele, System.Action<GameConstants.WindowResult> res)
    {
        // Init runs as soon as the prefab is created under the 2D UI root, so the fields that
        // Start reads are already set when Start first runs.
        OfficialPvMenu comp = CommonApiBase.CreateUi("UI Root (2D)", "ui/OfficialPvWindow/OfficialPvMenu").GetComponent<OfficialPvMenu>();
        comp.Init(teamData, ele, res);
        return comp;
    }
    private void Init(OfficialPvpTeamdata? teamData, OfficialPvElement ele, System.Action<GameConstants.WindowResult> res)
    {
        myTeamData = teamData;
        PvInSessionEle = ele;
        result = res;

        // With a team, the entry button shows a type-specific label in white; without one, it
        // shows the default entry label in yellow. The title depends only on the tournament type:
        // Oss and OssSpecial share one text and all other types share another.
        if (myTeamData != null)
        {
            if(PvInSessionEle.tournament_type == OfficialPvElement.TournamentType.Oss
               || PvInSessionEle.tournament_type == OfficialPvElement.TournamentType.OssSpecial)
            {
                TitleLabel.text = StringTable.GetStringTable(3316);     // 公式 身内PV
                EntryButtonLabel.text = StringTable.GetStringTable(3319);  // やめる
            }
            else
            {
                TitleLabel.text = StringTable.GetStringTable(3332);     // 公式 ギルドPV
                EntryButtonLabel.text = StringTable.GetStringTable(3329);  // やめる
            }
            EntryButtonLabel.color = Color.white;
        }
        else
        {
            if (PvInSessionEle.tournament_type == OfficialPvElement.TournamentType.Oss
               || PvInSessionEle.tournament_type == OfficialPvElement.TournamentType.OssSpecial)
            {
                TitleLabel.text = StringTable.GetStringTable(3316);     // 公式 身内PV
            }
            else
            {
                TitleLabel.text = StringTable.GetStringTable(3332);     // 公式 ギルドPV
            }
            EntryButtonLabel.text = StringTable.GetStringTable(3318);
            EntryButtonLabel.color = Color.yellow;
        }

        // The qualifying rule supplies the start and end times shown by the watching button and is
        // passed on to the watching window.
        PvInSessionRule = GlobalResources.instance.officialPvRuleData.find(PvInSessionEle.qualifying_rule_no);
    }
    /// <summary>
    /// Sets the default button texts and builds the cursor focus; Init also assigns the entry
    /// label, so the text set here is not the only one it can show.
    /// </summary>
    protected override void Awake()
    {
        base.Awake();
        RuleButtonLabel.text = StringTable.GetStringTable(3317);
        WatchingButtonLabel.text = StringTable.GetStringTable(3439);
        EntryButtonLabel.text = StringTable.GetStringTable(3318);
        CloseButtonLabel.text = StringTable.GetStringTable(0);

        SetFocus();
    }

    /// <summary>
    /// Runs as a coroutine. For Ogvg and OgvgSpecial with a guild name, it shows the connect
    /// dialog, waits for the guild info request and then removes the dialog. In every other case
    /// both role flags are cleared, so a guild entry attempt is refused.
    /// </summary>
    private IEnumerator Start()
    {
        if((PvInSessionEle.tournament_type == OfficialPvElement.TournamentType.Ogvg || PvInSessionEle.tournament_type == OfficialPvElement.TournamentType.OgvgSpecial) 
            && PlayerController.inst.guildName != string.Empty)
        {
            CommonUtilBase.CreateConnectDialog();
            yield return CommonApi.GetGuildInfoStart((info, mem) =>
            {
                // The player is master when the guild's leader number equals their player number,
                // and sub-master when their own entry in the member list has sub_leader_flg 1;
                // guildMemberNum records the member count.
                isGuildMaster = info.leader_no == PlayerController.inst.fieldPlayer.playerNo;
                guildMemberNum = mem.Length;
                GuildMemberInfo member = System.Array.Find(mem, item => PlayerController.inst.fieldPlayer.playerNo == item.charactor_no);
                isGuildSubMaster = member.sub_leader_flg == 1;

                if (myTeamData != null)
                {
                    // Only an existing team record is updated. Its name, leader and member count
                    // are replaced with the guild's current values, and the leader's name is
                    // filled in when a leader number and members exist.
                    OfficialPvpTeamdata wkdata = myTeamData ?? new OfficialPvpTeamdata();
                    wkdata.team_name = info.name;
                    wkdata.leader_no = info.leader_no;
                    wkdata.member_num = mem.Length;
                    if (info.leader_no > 0 && mem.Length > 0)
                    {
                        wkdata.leader_name = System.Array.Find(mem, item => item.charactor_no == info.leader_no).name;
                    }
                    myTeamData = wkdata;
                }
            }, 0, true);
            CommonUtilBase.DeleteConnectDialog();
        }
        else
        {
            isGuildMaster = false;
            isGuildSubMaster = false;
        }
    }

    /// <summary>
    /// Sends the entry request for the tournament type: Oss types create a team with the player's
    /// name, and other types go through the guild request. The callback removes the connect dialog
    /// and hides the menu before it shows a message window.
    /// </summary>
    private IEnumerator OfficialPvEntryExec()
    {
        // チームNo取得
        CommonUtilBase.CreateConnectDialog();
        if (PvInSessionEle.tournament_type == OfficialPvElement.TournamentType.Oss || PvInSessionEle.tournament_type == OfficialPvElement.TournamentType.OssSpecial)
        {
            yield return CommonApi.MakeOfficialPvPTeam(res =>
            {
                CommonUtilBase.DeleteConnectDialog();
                gameObject.SetActive(false);

                // An InternalServerError result ends the menu: after the message is dismissed, the
                // caller gets OK and this object is destroyed.
                if (res == ServerApiResult.InternalServerError)
                {
                    OkWindowExec.Create(o_res =>
                    {
                        result.Invoke(GameConstants.WindowResult.OK);
                        GameObject.Destroy(gameObject);
                    },
                        StringTable.GetStringTable(3323),
                        StringTable.GetStringTable(3324) + "\n\n" + StringTable.GetStringTable(3325));
                }
                else if (res == ServerApiResult.LevelTooLow || res == ServerApiResult.LevelToHigh)
                {
                    // A level result shows the lower and upper level limits and shows the menu
                    // again afterwards; any other result shows a general message and also shows
                    // the menu again.
                    OkWindowExec.Create( o_res =>
                    {
                        gameObject.SetActive(true);
                    },
                        StringTable.GetStringTable(3326),
                        string.Format(StringTable.GetStringTable(3333), PvInSessionEle.limit_level_lower, PvInSessionEle.limit_level_upper));
                }
                else
                {
                    OkWindowExec.Create(o_res =>
                    {
                        gameObject.SetActive(true);
                    },
                        StringTable.GetStringTable(3326),
                        StringTable.GetStringTable(3327));
                }
            }, PlayerController.inst.fieldPlayer.playerName, PvInSessionEle.tournament_no);
        }
        else
        {
            yield return CommonApi.OGvGMake(res =>
            {
                CommonUtilBase.DeleteConnectDialog();
                gameObject.SetActive(false);

                // The guild branch follows the Oss branch and differs only in the request it sends
                // and the last line of the InternalServerError message.
                if (res == ServerApiResult.InternalServerError)
                {
                    OkWindowExec.Create(o_res =>
                    {
                        result.Invoke(GameConstants.WindowResult.OK);
                        GameObject.Destroy(gameObject);
                    },
                        StringTable.GetStringTable(3323),
                        StringTable.GetStringTable(3324) + "\n\n" + StringTable.GetStringTable(3331));
                }
                else if (res == ServerApiResult.LevelTooLow || res == ServerApiResult.LevelToHigh)
                {
                    OkWindowExec.Create(o_res =>
                    {
                        gameObject.SetActive(true);
                    },
                        StringTable.GetStringTable(3326),
                        string.Format(StringTable.GetStringTable(3333), PvInSessionEle.limit_level_lower, PvInSessionEle.limit_level_upper));
                }
                else
                {
                    OkWindowExec.Create(o_res =>
                    {
                        gameObject.SetActive(true);
                    },
                        StringTable.GetStringTable(3326),
                        StringTable.GetStringTable(3327));
                }
            }, PvInSessionEle.tournament_no);
        }
    }

    /// <summary>
    /// Dispatches on the clicked object's name. Each sub-window opens with this menu hidden, and
    /// its callback either shows the menu again or reports to the caller and destroys it.
    /// </summary>
    public override void OnChildClick(GameObject component)
    {
        switch (component.name)
        {
            // ルール
            case "RuleButton":
                gameObject.SetActive(false);
                // The schedule window gets the current state, computed with isEntry true only when
                // the player has a team, so without a team the qualifying period can read as Entry
                // rather than Qualifying.
                OfficialPvScheduleWindow.Create(res =>
                {
                    gameObject.SetActive(true);
                }, PvInSessionEle, OfficialPvMenuManager.GetOfficialPvState(PvInSessionEle, myTeamData != null));
                break;
            // 観戦
            case "WatchingButton":

                // The state is computed as if the player had entered, so both qualifying and final
                // selection count as started battles and open the watching window; an OK from that
                // window closes this menu too.
                var state = OfficialPvMenuManager.GetOfficialPvState(PvInSessionEle, true);
                isBattleStart = state == OfficialPvMenuManager.OfficialPvState.FinalSelection || state == OfficialPvMenuManager.OfficialPvState.Qualifying; 

                gameObject.SetActive(false);
                if (isBattleStart)
                {
                    OfficialPvWatchingMenuWindow.Create(res =>
                    {
                        if(res == GameConstants.WindowResult.OK)
                        {
                            result.Invoke(GameConstants.WindowResult.OK);
                            Destroy(gameObject);
                        }
                        else
                        {
                            gameObject.SetActive(true);
                        }
                    }, PvInSessionEle, PvInSessionRule, myTeamData);
                }
                else
                {
                    // Otherwise the qualifying period is shown, with each end built from a date in
                    // M/d form plus the rule's time text; for a date of March 5, the start reads
                    // "3/5 " followed by game_start_time.
                    var start = PvInSessionEle.qualifying_start_date.ToString("M/d ") + PvInSessionRule.game_start_time;
                    var end = PvInSessionEle.qualifying_end_date.ToString("M/d ") + PvInSessionRule.game_end_time;

                    OkWindowExec.Create(res =>
                    {
                        gameObject.SetActive(true);
                    },
                        StringTable.GetStringTable(3439),
                        string.Format(StringTable.GetStringTable(3334), start, end));
                }

                break;
            // 受付
            case "EntryButton":
                // A player who is already in a team skips all checks. Oss types open the team info
                // window, whose OK closes this menu, while guild types open the join formalities
                // window and always come back to the menu.
                if (myTeamData != null)
                {
                    gameObject.SetActive(false);
                    if (PvInSessionEle.tournament_type == OfficialPvElement.TournamentType.Oss
                       || PvInSessionEle.tournament_type == OfficialPvElement.TournamentType.OssSpecial)
                    {
                        OfficialPvTeamInfoWindow.Create(res =>
                        {
                            if (res == GameConstants.WindowResult.OK)
                            {
                                result.Invoke(GameConstants.WindowResult.OK);
                                Destroy(gameObject);
                            }
                            else
                            {
                                gameObject.SetActive(true);
                            } }, (OfficialPvpTeamdata)myTeamData, PvInSessionEle);
                    }
                    else
                    {
                        OfficialPvJoinFormalitiesWindow.Create(res =>
                        {
                            gameObject.SetActive(true);
                        }, (OfficialPvpTeamdata)myTeamData, PvInSessionEle);
                    }
                    break;
                }

                var playerLevel = PlayerController.inst.playerStatus.level;

                if (PvInSessionEle.IsLimitSetting())
                {
                    // Applied only when the tournament sets a level limit. The range is inclusive:
                    // with limits 10 and 30, a level 30 player passes, while a level 31 player
                    // gets the limit message and the menu stays open.
                    if (PvInSessionEle.limit_level_lower > playerLevel || PvInSessionEle.limit_level_upper < playerLevel)
                    {
                        // 対象外
                        OkWindowExec.Create(res =>
                        {
                            return;
                        },
                            StringTable.GetStringTable(3326),
                            string.Format(StringTable.GetStringTable(3333), PvInSessionEle.limit_level_lower, PvInSessionEle.limit_level_upper));
                        break;
                    }
                }
                if (PvInSessionEle.tournament_type == OfficialPvElement.TournamentType.Ogvg 
                   || PvInSessionEle.tournament_type == OfficialPvElement.TournamentType.OgvgSpecial)
                {
                    // A guild entry needs the master or sub-master role found in Start; any other
                    // player gets a refusal message.
                    if (!isGuildMaster && !isGuildSubMaster)
                    {
                        OkWindowExec.Create(res => { return; }
                        , StringTable.GetStringTable(3326), StringTable.GetStringTable(3330));
                        break;
                    }
                }

                // The entry is sent only after the player confirms; a No answer leaves the menu as
                // it is.
                YesNoExec.Create(res => {
                    if (res)
                    {
                        StartCoroutine(OfficialPvEntryExec());
                    }
                    }, 
                    StringTable.GetStringTable(3320),
                    StringTable.GetStringTable(3321));
                break;
            // 戻る
            case "CloseButton":
                result.Invoke(GameConstants.WindowResult.Close);
                Destroy(gameObject);
                break;

        }
    }

    /// <summary>
    /// Does nothing while an overlay panel exists; otherwise it acts like the close button.
    /// </summary>
    public override void OnBackKey()
    {
        if (OverlayUiPanelControl.isExist)
        {
            return;
        }

        result.Invoke(GameConstants.WindowResult.Close);
        Destroy(gameObject);
    }

    /// <summary>
    /// フォーカスをセットする.
    /// </summary>
    private void SetFocus()
    {
        // The focus component takes the rule, entry and close buttons in that order, using the
        // parent object of each label as the button.
        m_FocusCom = UIFocusableComponent.CreateAndSetFocus(GetFocusObjList().ToArray(),UIFocusableComponent.OperationMode.Cursor, gameObject);
    }

    /// <summary>
    /// フォーカスを行うオブジェクト一覧を構築して返す.
    /// </summary>
    /// <returns>フォーカスを行うオブジェクトのリスト.</returns>
    public List<GameObject> GetFocusObjList()
    {
        var focusList = new List<GameObject>();
        focusList.Add(RuleButtonLabel.transform.parent.gameObject);
        focusList.Add(EntryButtonLabel.transform.parent.gameObject);
        focusList.Add(CloseButtonLabel.transform.parent.gameObject);

        return focusList;
    }
}
