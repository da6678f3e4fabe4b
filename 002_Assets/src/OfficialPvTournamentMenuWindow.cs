/*
 * Drives a tournament menu panel that shows one of two layouts, chosen by whether the server time
 * falls inside the tournament's start–finish window. Inside the window it shows the battle layout:
 * matching and watching buttons, a list of own-team players in the room, and a countdown. Outside
 * it, it shows the status layout: next-battle text, rank, leader and member count. Create
 * instantiates the panel, and Init then builds the member bars, sets cursor focus and starts
 * InfoUpdate. Update runs the countdown and calls GetTime every 10 seconds to reload room details.
 * Button clicks go through OnClickTask, and every closing path reports to m_Result or, when it is
 * null, deletes the menu manager.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class OfficialPvTournamentMenuWindow : UiPanelControl
{
	/// <summary>
	/// Not stops Update before it does anything, Wait counts down the room's wait seconds, and Play
	/// counts down duration plus wait seconds.
	/// </summary>
	private enum TimeCountMode
	{
		Wait,
		Play,
		Not
	}

	[SerializeField]
	private UILabel m_LeftTitleLabel;

	[SerializeField]
	private UILabel m_RightTitleLabel;

	[SerializeField]
	private UILabel m_NextBattleTextLabel;

	[SerializeField]
	private GameObject m_NextBattleTextPanel;

	[SerializeField]
	private UILabel m_MatchingButtonLabel;

	[SerializeField]
	private UILabel m_WatchingButtonLabel;

	[SerializeField]
	private UILabel m_RuleButtonLabel;

	[SerializeField]
	private UILabel m_RankingButtonLabel;

	[SerializeField]
	private UILabel m_RankingButton02Label;

	[SerializeField]
	private UILabel m_TeamDetailButtonLabel;

	[SerializeField]
	private UILabel m_CloseButtonLabel;

	[SerializeField]
	private GameObject m_MatchingButtonObj;

	[SerializeField]
	private GameObject m_WatchingButtonObj;

	[SerializeField]
	private GameObject m_BattleModeObj;

	[SerializeField]
	private UILabel m_TeamMemberNumLabel;

	[SerializeField]
	private UILabel m_RemainingTimeLabel;

	[SerializeField]
	private UILabel m_RemainingTimeTextLabel;

	[SerializeField]
	private UIDraggablePanel m_DraggablePanel;

	[SerializeField]
	private UIGrid m_MemberBarGrid;

	[SerializeField]
	private GameObject m_StatusModeObj;

	[SerializeField]
	private UILabel m_LeaderLabel;

	[SerializeField]
	private UILabel m_LeaderTextLabel;

	[SerializeField]
	private UILabel m_RankLabel;

	[SerializeField]
	private UILabel m_RankTextLabel;

	[SerializeField]
	private UILabel m_MemberLabel;

	[SerializeField]
	private UILabel m_MemberTextLabel;

	[SerializeField]
	private GameObject m_TeamDetailButtonObj;

	/// <summary>
	/// Holds exactly team_max_num bars, built once in CreateBar; TeamInfoUpdate fills the first
	/// ones and hides the rest.
	/// </summary>
	private List<PlayerInfoBar> m_BarList;

	private GameObject m_BarPrefab;

	/// <summary>
	/// Set from the list-room response in GetRoomInfo and reused by GetTime, ParticipationExec and
	/// PvpEnterMap.
	/// </summary>
	private long m_RoomUID;

	private OfficialPvpTeamdata m_MyTeamData;

	/// <summary>
	/// GetMyTeamType and GetTeamMenberInfos read .Value without checking, so they may only run
	/// after a non-null detail has been stored.
	/// </summary>
	private PvpRoomDetailInfo? m_RoomDeatilInfo;

	private OfficialPvElement m_PvInSessionEle;

	private OfficialPvRulesElement m_PvInSessionRule;

	/// <summary>
	/// TeamInfoUpdate resets the scroll panel to this position and the clip range below each time
	/// the list is refilled.
	/// </summary>
	private readonly Vector3 DEFAULT_PANEL_POS = new Vector3(445f, 30f, -1f);

	private readonly Vector4 DEFAULT_PANEL_CLIPRANGE = new Vector4(0f, 0f, 480f, 420f);

	/// <summary>
	/// In Play mode, matching is refused once m_Time is at or below this many seconds; for example,
	/// 90 seconds left blocks it and 150 allows it.
	/// </summary>
	private readonly float LIMIT_TIME = 120f;

	/// <summary>
	/// Seconds left in the current mode; Update lowers it by Time.deltaTime, and it can go below
	/// zero.
	/// </summary>
	private float m_Time;

	/// <summary>
	/// Number of own-team players in the room; matching is refused once it reaches team_max_num.
	/// </summary>
	private int m_MyTeamMemberNum;

	private TimeCountMode m_TimeCountMode = TimeCountMode.Not;

	private TournamentData m_TournamentData;

	private OfficialPvTournamentElement m_OPVTournamentEle;

	private GameConstants.TeamType m_MyTeamType;

	/// <summary>
	/// Awake sets this to the creation time, and Update compares it against a 10-second refresh
	/// interval.
	/// </summary>
	private DateTime m_PrevInfoTime = DateTime.FromFileTime(0L);

	private UIFocusableComponent m_FocusCom;

	/// <summary>
	/// When null, every closing path calls OfficialPvMenuManager.Delete instead.
	/// </summary>
	private Action<GameConstants.WindowResult> m_Result;

	public static OfficialPvTournamentMenuWindow Create(Action<GameConstants.WindowResult> res, OfficialPvpTeamdata teamData, OfficialPvElement ele, TournamentData t_data)
	{
		// Init relies on m_BarList and m_BarPrefab, which Awake sets, so Awake must run before it.
		OfficialPvTournamentMenuWindow component = CommonApiBase.CreateUi("UI Root (2D)", "ui/OfficialPvWindow/OfficialPvTournamentMenuWindow").GetComponent<OfficialPvTournamentMenuWindow>();
		component.Init(res, teamData, ele, t_data);
		return component;
	}

	protected virtual void Init(Action<GameConstants.WindowResult> res, OfficialPvpTeamdata teamData, OfficialPvElement ele, TournamentData t_data)
	{
		m_MyTeamData = teamData;
		m_PvInSessionEle = ele;
		m_TournamentData = t_data;
		m_Result = res;
		// The team_max_num of this rule sets both the number of bars and the "n/max" labels.
		m_PvInSessionRule = GlobalResources.instance.officialPvRuleData.find(m_PvInSessionEle.qualifying_rule_no);
		m_OPVTournamentEle = GlobalResources.instance.officialPvTournamentData.Find(m_PvInSessionEle.tournament_no);
		m_LeaderLabel.text = teamData.leader_name;
		m_RankLabel.text = string.Empty;
		// Only Corporation and Guild show "members/max" here; other types clear the label and
		// destroy the team detail button, which is why later code null-checks
		// m_TeamDetailButtonObj.
		if (m_PvInSessionEle.tournament_type == OfficialPvElement.TournamentType.Corporation || m_PvInSessionEle.tournament_type == OfficialPvElement.TournamentType.Guild)
		{
			m_MemberLabel.text = teamData.member_num + "/" + m_PvInSessionRule.team_max_num;
		}
		else
		{
			m_MemberLabel.text = string.Empty;
			UnityEngine.Object.Destroy(m_TeamDetailButtonObj);
		}
		// CreateBar must come before SetFocus because the focus list includes the bars; InfoUpdate
		// then fills both layouts.
		CreateBar();
		SetFocus();
		StartCoroutine(InfoUpdate());
	}

	protected override void Awake()
	{
		base.Awake();
		m_LeftTitleLabel.text = StringTable.GetStringTable(3404u);
		m_RightTitleLabel.text = StringTable.GetStringTable(3354u);
		m_MatchingButtonLabel.text = StringTable.GetStringTable(3432u);
		m_RuleButtonLabel.text = StringTable.GetStringTable(3317u);
		m_RankingButtonLabel.text = StringTable.GetStringTable(3416u);
		m_RankingButton02Label.text = StringTable.GetStringTable(3459u);
		m_CloseButtonLabel.text = StringTable.GetStringTable(0);
		m_LeaderTextLabel.text = StringTable.GetStringTable(3361u);
		m_RankTextLabel.text = StringTable.GetStringTable(3363u);
		m_MemberTextLabel.text = StringTable.GetStringTable(3357u);
		m_WatchingButtonLabel.text = StringTable.GetStringTable(3439u);
		m_NextBattleTextLabel.enabled = false;
		m_NextBattleTextPanel.SetActive(false);
		// Null-checked, unlike the other labels, so the prefab works without a team detail label.
		if (m_TeamDetailButtonLabel != null)
		{
			m_TeamDetailButtonLabel.text = StringTable.GetStringTable(3406u);
		}
		m_BarList = new List<PlayerInfoBar>();
		m_BarPrefab = (GameObject)Resources.Load("ui/OfficialPvWindow/PlayerInfoBar");
		// Starts the 10-second refresh interval from the moment the window is created.
		m_PrevInfoTime = DateTime.Now;
	}

	private void Update()
	{
		// No countdown runs until GetRoomInfo or GetTime has set a mode and stored room details; a
		// null refresh therefore also stops further refreshes.
		if (m_TimeCountMode == TimeCountMode.Not || !m_RoomDeatilInfo.HasValue)
		{
			return;
		}
		// GetTime resets m_Time from the server values, which corrects any drift in the local
		// countdown.
		if (DateTime.Now - m_PrevInfoTime >= TimeSpan.FromSeconds(10.0))
		{
			StartCoroutine(GetTime());
			m_PrevInfoTime = DateTime.Now;
		}
		// When the wait runs out, Play starts from the cached values; for example, duration 300
		// plus wait 30 gives 330.
		if (m_TimeCountMode == TimeCountMode.Wait && m_Time < 0f)
		{
			m_TimeCountMode = TimeCountMode.Play;
			m_Time = m_RoomDeatilInfo.Value.duration_sec + m_RoomDeatilInfo.Value.waitTime_sec;
		}
		else if (m_Time < 0f && m_RemainingTimeLabel.text != "00:00")
		{
			m_RemainingTimeLabel.text = "00:00";
			return;
		}
		m_Time -= Time.deltaTime;
		if (m_TimeCountMode == TimeCountMode.Play)
		{
			m_RemainingTimeTextLabel.text = StringTable.GetStringTable(3435u);
		}
		else
		{
			m_RemainingTimeTextLabel.text = StringTable.GetStringTable(2393u);
		}
		// m_Time is truncated to whole seconds before formatting, so 59.8 is shown as 59.
		m_RemainingTimeLabel.text = DungeonControllerSuperClass.GetCountTimeMinutesText((int)m_Time, false);
	}

	/// <summary>
	/// Keeps the connect dialog open for the whole sequence and removes it only at the end;
	/// GetRoomInfo stopping early does not end this routine.
	/// </summary>
	protected virtual IEnumerator InfoUpdate()
	{
		CommonUtilBase.CreateConnectDialog();
		DateTime checkTime = DateTime.Now;
		// checkTime stays at the local time unless the server-time callback replaces it.
		yield return OfficialPvMenuManager.GetNowTime(delegate(DateTime? t)
		{
			checkTime = t.Value;
		}, true);
		// start and finish are divided by 1000, so they hold milliseconds; for example,
		// 1,700,000,000,000 becomes 1,700,000,000 seconds.
		DateTime gameStartTime = CommonUtilBase.UnixTimeStampToDateTime(m_TournamentData.start / 1000);
		DateTime gameEndTime = CommonUtilBase.UnixTimeStampToDateTime(m_TournamentData.finish / 1000);
		// Both ends are inclusive, so a check exactly at the finish time still counts as playing.
		bool playingTimeFlag = checkTime >= gameStartTime && checkTime <= gameEndTime;
		if (playingTimeFlag)
		{
			m_MatchingButtonObj.SetActive(true);
			m_WatchingButtonObj.SetActive(true);
			if (m_TeamDetailButtonObj != null)
			{
				m_TeamDetailButtonObj.SetActive(false);
			}
			m_RightTitleLabel.text = StringTable.GetStringTable(3415u);
			m_BattleModeObj.SetActive(true);
			m_StatusModeObj.SetActive(false);
			m_NextBattleTextLabel.enabled = false;
			m_NextBattleTextPanel.SetActive(false);
			yield return GetRoomInfo();
		}
		else
		{
			m_MatchingButtonObj.SetActive(false);
			m_WatchingButtonObj.SetActive(false);
			if (m_TeamDetailButtonObj != null)
			{
				m_TeamDetailButtonObj.SetActive(true);
			}
			m_BattleModeObj.SetActive(false);
			m_StatusModeObj.SetActive(true);
			m_NextBattleTextLabel.enabled = true;
			m_NextBattleTextPanel.SetActive(true);
			string opponentName = string.Empty;
			yield return GetOpponentName(delegate(string n)
			{
				opponentName = n;
			});
			// An empty opponent name selects the message format that has no opponent placeholder.
			if (opponentName != string.Empty)
			{
				m_NextBattleTextLabel.text = string.Format(StringTable.GetStringTable(3414u), gameStartTime.Year, gameStartTime.Month, gameStartTime.Day, gameStartTime.ToString("HH"), gameStartTime.ToString("mm"), opponentName);
			}
			else
			{
				m_NextBattleTextLabel.text = string.Format(StringTable.GetStringTable(3417u), gameStartTime.Year, gameStartTime.Month, gameStartTime.Day, gameStartTime.ToString("HH"), gameStartTime.ToString("mm"));
			}
			int myRank = default(int);
			yield return OfficialPvMenuManager.GetMyTeamRank(delegate(int rank)
			{
				myRank = rank;
			}, m_MyTeamData, true, m_PvInSessionEle);
			// A rank of zero or below is shown as "-".
			m_RankLabel.text = ((myRank <= 0) ? "-" : myRank.ToString());
			// For Alliance and Legion, the team data is replaced with guild team info and the
			// status labels are rewritten from it.
			if (m_PvInSessionEle.tournament_type == OfficialPvElement.TournamentType.Alliance || m_PvInSessionEle.tournament_type == OfficialPvElement.TournamentType.Legion)
			{
				yield return OfficialPvMenuManager.GetGuildTeamInfo(delegate(OfficialPvpTeamdata data)
				{
					m_MyTeamData = data;
					m_RightTitleLabel.text = m_MyTeamData.team_name;
					m_LeaderLabel.text = m_MyTeamData.leader_name;
					m_MemberLabel.text = m_MyTeamData.member_num.ToString();
				}, m_MyTeamData);
			}
		}
		// The affiliation table comes from the Corporation/Guild API or the guild API; a final_flg
		// of 0 shows a notice whose OK button calls OPvPFinalFirst.
		bool isFirstFinalFlag = false;
		if (m_PvInSessionEle.tournament_type == OfficialPvElement.TournamentType.Corporation || m_PvInSessionEle.tournament_type == OfficialPvElement.TournamentType.Guild)
		{
			yield return CommonApi.OPvPGetAffTable(delegate(OPvPGetAffTableData dst)
			{
				isFirstFinalFlag = dst.final_flg == 0;
			}, m_PvInSessionEle.tournament_no);
		}
		else
		{
			yield return CommonApi.OGvGGetAffTable(delegate(OGvGGetAffTableData dst)
			{
				isFirstFinalFlag = dst.final_flg == 0;
			}, m_PvInSessionEle.tournament_no);
		}
		if (isFirstFinalFlag)
		{
			string titleText = StringTable.GetStringTable(3410u);
			string message = string.Empty;
			message = ((m_PvInSessionEle.tournament_type != OfficialPvElement.TournamentType.Corporation && m_PvInSessionEle.tournament_type != OfficialPvElement.TournamentType.Guild) ? StringTable.GetStringTable(3412u) : StringTable.GetStringTable(3411u));
			OkWindowExec.Create(delegate
			{
				CommonApi.OPvPFinalFirst(delegate
				{
				}, m_PvInSessionEle.tournament_no);
			}, titleText, message);
		}
		CommonUtilBase.DeleteConnectDialog();
	}

	private IEnumerator GetRoomInfo()
	{
		// m_RoomUID must be set here before the detail request below uses it.
		yield return CommonApi.OfficialPvpListRoomStart(delegate(PvpListRoomResponsePacket res)
		{
			m_RoomUID = res.reserve_map_uid;
		}, 4, m_PvInSessionEle.tournament_no);
		yield return CommonApi.PvpGetRoomDetailStart(delegate(PvpRoomDetailInfo? arg1)
		{
			m_RoomDeatilInfo = arg1;
		}, m_RoomUID);
		// Without room details, an OK dialog closes the window through m_Result or the manager.
		if (!m_RoomDeatilInfo.HasValue)
		{
			OkWindowExec.Create(delegate
			{
				if (m_Result != null)
				{
					m_Result(GameConstants.WindowResult.Switch);
				}
				else
				{
					OfficialPvMenuManager.Delete();
				}
				UnityEngine.Object.Destroy(base.gameObject);
			}, StringTable.SystemUI38, StringTable.GetStringTable(2065u));
			yield break;
		}
		PvpRoomPalyerInfo[] array = new PvpRoomPalyerInfo[0];
		// Alpha is the fallback when no room player matches a member.
		m_MyTeamType = GameConstants.TeamType.Alpha;
		if (m_PvInSessionEle.tournament_type == OfficialPvElement.TournamentType.Corporation || m_PvInSessionEle.tournament_type == OfficialPvElement.TournamentType.Guild)
		{
			// Corporation/Guild match room players against tournament members, while other types
			// match them against the player's own guild members.
			yield return CommonApi.OPvPGetMemberinfo(delegate(OfficialPvPteamMemberData[] dst)
			{
				m_MyTeamType = GetMyTeamType(dst);
			}, m_PvInSessionEle.tournament_no);
			// Has to run after the callback above, because filtering uses m_MyTeamType.
			array = GetTeamMenberInfos();
		}
		else
		{
			yield return CommonApi.GetGuildInfoStart(delegate(GuildInfo arg1, GuildMemberInfo[] arg2)
			{
				m_MyTeamType = GetMyTeamType(arg2);
			}, 0, true);
			array = GetTeamMenberInfos();
		}
		// A wait of zero or less goes straight to Play with duration plus wait; for example, 300
		// and -20 give 280.
		if (m_RoomDeatilInfo.Value.waitTime_sec <= 0)
		{
			m_TimeCountMode = TimeCountMode.Play;
			m_Time = m_RoomDeatilInfo.Value.duration_sec + m_RoomDeatilInfo.Value.waitTime_sec;
		}
		else
		{
			m_TimeCountMode = TimeCountMode.Wait;
			m_Time = m_RoomDeatilInfo.Value.waitTime_sec;
		}
		TeamInfoUpdate(array);
	}

	private void TeamInfoUpdate(PvpRoomPalyerInfo[] playerInfos)
	{
		m_DraggablePanel.transform.localPosition = DEFAULT_PANEL_POS;
		if (m_DraggablePanel.panel != null)
		{
			m_DraggablePanel.panel.clipRange = DEFAULT_PANEL_CLIPRANGE;
		}
		// The label counts only own-team players, shown against the rule's maximum.
		m_MyTeamMemberNum = playerInfos.Length;
		m_TeamMemberNumLabel.text = m_MyTeamMemberNum + "/" + m_PvInSessionRule.team_max_num;
		// Loops over bars, not players, so players beyond team_max_num are not shown; with 3
		// players and 5 bars, bars 0–2 are filled and 3–4 are hidden.
		for (int i = 0; i < m_BarList.Count; i++)
		{
			if (i < playerInfos.Length)
			{
				m_BarList[i].gameObject.SetActive(true);
				m_BarList[i].SetInfo(null, string.Empty, playerInfos[i].name, playerInfos[i].base_lv, GlobalResources.instance.featuresData.GetShortName(playerInfos[i].feature_no), playerInfos[i].character_no, 240f);
			}
			else
			{
				m_BarList[i].gameObject.SetActive(false);
			}
		}
		// Repositions after the active bars change so the grid lays out only the visible ones.
		m_MemberBarGrid.Reposition();
	}

	private void CreateBar()
	{
		// Each bar gets a UIDragPanelContents linked to m_DraggablePanel so that dragging a bar
		// scrolls the list; each starts blank and hidden.
		for (int i = 0; i < m_PvInSessionRule.team_max_num; i++)
		{
			PlayerInfoBar playerInfoBar = CommonApiBase.CreatePreUI(m_BarPrefab, m_MemberBarGrid.transform).GetComponent<PlayerInfoBar>();
			UIDragPanelContents dragPanelContents = playerInfoBar.gameObject.AddComponent<UIDragPanelContents>();
			dragPanelContents.draggablePanel = m_DraggablePanel;
			PlayerInfoBar component = playerInfoBar.GetComponent<PlayerInfoBar>();
			component.SetInfo(null, string.Empty, string.Empty, 0, string.Empty, 0, 240f);
			playerInfoBar.gameObject.SetActive(false);
			m_BarList.Add(playerInfoBar);
		}
		m_MemberBarGrid.Reposition();
	}

	/// <summary>
	/// Returns the team of the first room player, in playerInfoS order, whose character number
	/// appears among the members, or Alpha when none match.
	/// </summary>
	private GameConstants.TeamType GetMyTeamType(OfficialPvPteamMemberData[] members)
	{
		PvpRoomDetailInfo value = m_RoomDeatilInfo.Value;
		PvpRoomPalyerInfo[] playerInfoS = value.playerInfoS;
		foreach (PvpRoomPalyerInfo pvpRoomPalyerInfo in playerInfoS)
		{
			OfficialPvPteamMemberData[] array = members;
			foreach (OfficialPvPteamMemberData officialPvPteamMemberData in array)
			{
				if (pvpRoomPalyerInfo.character_no == officialPvPteamMemberData.char_no)
				{
					return pvpRoomPalyerInfo.team_type;
				}
			}
		}
		return GameConstants.TeamType.Alpha;
	}

	/// <summary>
	/// Same matching as the overload above, but against guild members' charactor_no.
	/// </summary>
	private GameConstants.TeamType GetMyTeamType(GuildMemberInfo[] members)
	{
		PvpRoomDetailInfo value = m_RoomDeatilInfo.Value;
		PvpRoomPalyerInfo[] playerInfoS = value.playerInfoS;
		foreach (PvpRoomPalyerInfo pvpRoomPalyerInfo in playerInfoS)
		{
			GuildMemberInfo[] array = members;
			foreach (GuildMemberInfo guildMemberInfo in array)
			{
				if (pvpRoomPalyerInfo.character_no == guildMemberInfo.charactor_no)
				{
					return pvpRoomPalyerInfo.team_type;
				}
			}
		}
		return GameConstants.TeamType.Alpha;
	}

	/// <summary>
	/// Keeps room players whose team_type equals m_MyTeamType, so it must run after the team type
	/// has been determined.
	/// </summary>
	private PvpRoomPalyerInfo[] GetTeamMenberInfos()
	{
		PvpRoomDetailInfo value = m_RoomDeatilInfo.Value;
		List<PvpRoomPalyerInfo> list = new List<PvpRoomPalyerInfo>();
		PvpRoomPalyerInfo[] playerInfoS = value.playerInfoS;
		foreach (PvpRoomPalyerInfo pvpRoomPalyerInfo in playerInfoS)
		{
			if (pvpRoomPalyerInfo.team_type == m_MyTeamType)
			{
				list.Add(pvpRoomPalyerInfo);
			}
		}
		return list.ToArray();
	}

	/// <summary>
	/// When the reload returns null, the stored detail becomes empty and Update stops both the
	/// countdown and later refreshes.
	/// </summary>
	private IEnumerator GetTime()
	{
		yield return CommonApi.PvpGetRoomDetailStart(delegate(PvpRoomDetailInfo? roomdetil)
		{
			m_RoomDeatilInfo = roomdetil;
			if (m_RoomDeatilInfo.HasValue)
			{
				// Reuses the cached m_MyTeamType instead of determining it again.
				TeamInfoUpdate(GetTeamMenberInfos());
				if (m_RoomDeatilInfo.Value.waitTime_sec <= 0)
				{
					m_TimeCountMode = TimeCountMode.Play;
					m_Time = m_RoomDeatilInfo.Value.duration_sec + m_RoomDeatilInfo.Value.waitTime_sec;
				}
				else
				{
					m_TimeCountMode = TimeCountMode.Wait;
					m_Time = m_RoomDeatilInfo.Value.waitTime_sec;
				}
			}
		}, m_RoomUID);
	}

	/// <summary>
	/// Only the OfficialPvnNot_EntryStatus result offers entry to the map, which also destroys this
	/// window; every other result shows an information message only.
	/// </summary>
	private IEnumerator ParticipationExec()
	{
		CommonUtilBase.CreateConnectDialog();
		yield return CommonApi.PvpReserveStart(delegate(ServerApiResult res)
		{
			CommonUtilBase.DeleteConnectDialog();
			if (res == ServerApiResult.OfficialPvnNot_EntryStatus)
			{
				OkWindowExec.Create(delegate
				{
					CommonApi.PvpEnterMap(m_RoomUID);
					UnityEngine.Object.Destroy(base.gameObject);
				}, StringTable.GetStringTable(3432u), StringTable.GetStringTable(3437u));
			}
			else
			{
				OkWindowExec.Create(delegate
				{
				}, StringTable.GetStringTable(3432u), StringTable.GetStringTable(3438u));
			}
		}, m_RoomUID);
	}

	/// <summary>
	/// Takes the first non-zero team slot, from team1 to team4, that is not the player's own team;
	/// for example, team1 as own and team2 = 7 gives 7.
	/// </summary>
	private IEnumerator GetOpponentName(Action<string> name)
	{
		int op_no = 0;
		if (m_TournamentData.team1 != 0 && m_TournamentData.team1 != m_MyTeamData.team_no)
		{
			op_no = m_TournamentData.team1;
		}
		else if (m_TournamentData.team2 != 0 && m_TournamentData.team2 != m_MyTeamData.team_no)
		{
			op_no = m_TournamentData.team2;
		}
		else if (m_TournamentData.team3 != 0 && m_TournamentData.team3 != m_MyTeamData.team_no)
		{
			op_no = m_TournamentData.team3;
		}
		else if (m_TournamentData.team4 != 0 && m_TournamentData.team4 != m_MyTeamData.team_no)
		{
			op_no = m_TournamentData.team4;
		}
		// When no slot qualifies, op_no stays 0 and the callback receives an empty string.
		if (op_no > 0)
		{
			if (m_PvInSessionEle.tournament_type == OfficialPvElement.TournamentType.Corporation || m_PvInSessionEle.tournament_type == OfficialPvElement.TournamentType.Guild)
			{
				yield return CommonApi.OPvPGetTeamInfo(delegate(OfficialPvpTeamdata dst)
				{
					name(dst.team_name);
				}, m_PvInSessionEle.tournament_no, op_no);
			}
			else
			{
				yield return CommonApi.GetGuildInfoStart(delegate(GuildInfo info, GuildMemberInfo[] mem)
				{
					name(info.name);
				}, op_no, false);
			}
		}
		else
		{
			name(string.Empty);
		}
	}

	/// <summary>
	/// Runs the click as a coroutine so that a handler can wait on server calls.
	/// </summary>
	public override void OnChildClick(GameObject component)
	{
		StartCoroutine(OnClickTask(component));
	}

	protected virtual IEnumerator OnClickTask(GameObject component)
	{
		// Dispatch relies on the clicked object's name, so renaming a button in the prefab
		// silently disables it.
		switch (component.name)
		{
		case "MatchingButton":
			// Checks run in order: time limit (in Play mode only), then a full team, then the
			// reservation.
			if (m_TimeCountMode == TimeCountMode.Play && m_Time <= LIMIT_TIME)
			{
				OkWindowExec.Create(delegate
				{
				}, StringTable.GetStringTable(3443u), StringTable.GetStringTable(3444u));
				yield break;
			}
			else if (m_MyTeamMemberNum >= m_PvInSessionRule.team_max_num)
			{
				OkWindowExec.Create(delegate
				{
				}, StringTable.GetStringTable(3443u), StringTable.GetStringTable(3447u));
				yield break;
			}
			else
			{
				yield return ParticipationExec();
			}
			break;
		// A Switch result closes this window as well; any other result re-shows it without calling
		// InfoUpdate.
		case "WatchingButton":
			base.gameObject.SetActive(false);
			OfficialPvWatchingMenuWindow.Create(delegate(GameConstants.WindowResult res)
			{
				if (res == GameConstants.WindowResult.Switch)
				{
					if (m_Result != null)
					{
						m_Result(GameConstants.WindowResult.Switch);
					}
					else
					{
						OfficialPvMenuManager.Delete();
					}
					UnityEngine.Object.Destroy(base.gameObject);
				}
				else
				{
					base.gameObject.SetActive(true);
				}
			}, m_PvInSessionEle, m_PvInSessionRule, m_MyTeamData);
			break;
		case "RuleButton":
			base.gameObject.SetActive(false);
			// On return the window is re-shown and InfoUpdate runs again, opening another connect
			// dialog and reloading its data.
			OfficialPvScheduleWindow.Create(delegate
			{
				base.gameObject.SetActive(true);
				StartCoroutine(InfoUpdate());
			}, m_PvInSessionEle, OfficialPvMenuManager.GetOfficialPvState(m_PvInSessionEle, true));
			break;
		case "RankingButton":
			base.gameObject.SetActive(false);
			OfficialPvRankingWindow.Create(delegate
			{
				base.gameObject.SetActive(true);
				StartCoroutine(InfoUpdate());
			}, m_PvInSessionEle, true, true, m_MyTeamData.team_no);
			break;
		case "RankingButton02":
			base.gameObject.SetActive(false);
			// Same as RankingButton, except the third argument is false.
			OfficialPvRankingWindow.Create(delegate
			{
				base.gameObject.SetActive(true);
				StartCoroutine(InfoUpdate());
			}, m_PvInSessionEle, false, true, m_MyTeamData.team_no);
			break;
		case "TeamDetailButton":
			base.gameObject.SetActive(false);
			// Like watching, except that a non-Switch return also calls InfoUpdate again.
			OfficialPvTeamInfoWindow.Create(delegate(GameConstants.WindowResult res)
			{
				if (res == GameConstants.WindowResult.Switch)
				{
					if (m_Result != null)
					{
						m_Result(GameConstants.WindowResult.Switch);
					}
					else
					{
						OfficialPvMenuManager.Delete();
					}
					UnityEngine.Object.Destroy(base.gameObject);
				}
				else
				{
					base.gameObject.SetActive(true);
					StartCoroutine(InfoUpdate());
				}
			}, m_MyTeamData, m_PvInSessionEle);
			break;
		case "CloseButton":
			if (m_Result != null)
			{
				m_Result(GameConstants.WindowResult.Close);
			}
			else
			{
				OfficialPvMenuManager.Delete();
			}
			UnityEngine.Object.Destroy(base.gameObject);
			break;
		}
		// Ensures the coroutine yields at least once for branches that complete without a server
		// call.
		yield return null;
	}

	/// <summary>
	/// Follows the same close path as CloseButton.
	/// </summary>
	public override void OnBackKey()
	{
		if (m_Result != null)
		{
			m_Result(GameConstants.WindowResult.Close);
		}
		else
		{
			OfficialPvMenuManager.Delete();
		}
		UnityEngine.Object.Destroy(base.gameObject);
	}

	private void SetFocus()
	{
		// Uses cursor mode over GetFocusObjList, so the bars must already exist when this runs.
		m_FocusCom = UIFocusableComponent.CreateAndSetFocus(GetFocusObjList().ToArray(), UIFocusableComponent.OperationMode.Cursor, base.gameObject);
	}

	/// <summary>
	/// Lists the buttons first and then the bars in creation order; the last four buttons are found
	/// as the parents of their labels.
	/// </summary>
	public List<GameObject> GetFocusObjList()
	{
		List<GameObject> list = new List<GameObject>();
		list.Add(m_MatchingButtonObj);
		list.Add(m_WatchingButtonObj);
		list.Add(m_RuleButtonLabel.transform.parent.gameObject);
		list.Add(m_RankingButtonLabel.transform.parent.gameObject);
		list.Add(m_RankingButton02Label.transform.parent.gameObject);
		list.Add(m_CloseButtonLabel.transform.parent.gameObject);
		list.Add(m_TeamDetailButtonLabel.transform.parent.gameObject);
		foreach (PlayerInfoBar mBar in m_BarList)
		{
			list.Add(mBar.gameObject);
		}
		return list;
	}
}
