/*
 * Shows an official PvP room window in which the player either joins a battle or watches it, and
 * keeps the room's timer and team lists up to date. Init sets the labels for join or watch mode
 * and starts InfoUpdate. InfoUpdate fetches the room detail through GetTime, finds the player's
 * own team from member data, builds the team bars, then the player bars. Update refreshes the
 * detail every updateInterval seconds, restarting InfoUpdate while a fetch is marked failed, and
 * counts the wait phase and then the play phase down each frame. The button handlers check time,
 * capacity and remaining attempts before reserving a slot or entering the map.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class OfficialPvParticipationMenuWindow : UiPanelControl
{
	[SerializeField]
	private UILabel LeftTitleLabel;
	[SerializeField]
	private UILabel RightTitleLabel;
	[SerializeField]
	private UILabel ParticipationButtonLabel;
	[SerializeField]
	private UILabel WatchingButtonLabel;
	[SerializeField]
	private UILabel CancelButtonLabel;
	[SerializeField]
	private UILabel RemainingTimeLabel;
	[SerializeField]
	private UILabel RemainingTimeTextLabel;
	[SerializeField]
	private UILabel OpponentTextLabel;
	[SerializeField]
	private UILabel MessageTextLabel;
	[SerializeField]
	private UILabel TeamMemberNumLabel;
	[SerializeField]
	private GameObject ParticipationButtonObj;
	[SerializeField]
	private GameObject WatchingButtonObj;
	[SerializeField]
	private UILabel TextLabel;
	[SerializeField]
	private UIGrid Grid;
	[SerializeField]
	private UIDraggablePanel DraggablePanel;
	[SerializeField]
	private UIGrid OpponentBarGrid;
	/// <summary>
	/// Player bar objects under Grid; TeamInfoUpdate destroys and rebuilds them for whichever team
	/// is being shown.
	/// </summary>
	private List<GameObject> barList;
	private GameObject barPrefab;

	/// <summary>
	/// Every team bar object made by InfoUpdate. opponentTeamBarList holds only the bars whose team
	/// name was fetched, and those are the bars that get highlighted and focused.
	/// </summary>
	private List<GameObject> teamBarList;
	private List<OfficialPvOpponentTeamBar> opponentTeamBarList;

	private GameObject opponentTeamBarPrefab;

	/// <summary>
	/// Stays null until the first room detail fetch succeeds; Update does nothing before then.
	/// </summary>
	private PvpRoomDetailInfo? RoomDeatilInfo;
	private PvpRoomInfo RoomInfo;
	private bool isWatching;
	/// <summary>
	/// Set when the detail fetch fails or a team has no leader or guild number yet, which makes
	/// Update run InfoUpdate again instead of GetTime.
	/// </summary>
	private bool isInfoUpdateFailed;

	private OfficialPvElement PvInSessionEle;
	private OfficialPvRulesElement PvInSessionRule;

	private float m_Time;                                       //!< 表示したい時間
	/// <summary>
	/// Wait counts down to the battle start, Play counts down to its end, and Not is the state
	/// before any detail has arrived.
	/// </summary>
	public enum TimeCountMode
	{
		Wait, Play, Not
	}

	private TimeCountMode m_TimeCountMode = TimeCountMode.Not;  //!< 表示モード

	/// <summary>
	/// Number of players in the room on the player's own team; 0 when the player has no team there.
	/// </summary>
	private int myTeamMemberNum;
	/// <summary>
	/// Number of players in the room with an Empty team type; the watch button compares it with
	/// watch_max_num.
	/// </summary>
	private int watchingNum;

	/// <summary>
	/// Team types of the bars built by the last InfoUpdate, in bar order; in watch mode the first
	/// entry is selected automatically.
	/// </summary>
	private GameConstants.TeamType[] PlayTeamTypes;

    private UIFocusableComponent m_FocusCom;


    private System.Action<GameConstants.WindowResult> result;

	/// <summary>
	/// True while InfoUpdate runs, so Update does not start a second one on top of it.
	/// </summary>
	private bool isConnecting;
	/// <summary>
	/// Method name handed to each opponent bar along with this window's gameObject; it names
	/// OpponentBarSelectExec below.
	/// </summary>
	private readonly string OPPONENT_BAR_SELECT_EXEC = "OpponentBarSelectExec";
	/// <summary>
	/// Shared position that a lone button moves to once the other button is hidden.
	/// </summary>
	private readonly Vector3 BUTTON_CENTER_POS = new Vector3(515, -285, 0);
	/// <summary>
	/// Joining is refused when the play phase has this many seconds or fewer left; watching uses
	/// the 60-second limit below.
	/// </summary>
	private readonly float LIMIT_TIME = 120;
	private readonly float WATCHING_LIMIT_TIME = 60;
	private readonly Vector3 DEFAULT_PANEL_POS = new Vector3(500, 60, -1);
	private readonly Vector4 DEFAULT_PANEL_CLIPRANGE = new Vector4(0, 0, 480, 420);


	/// <summary>
	/// Update starts at most this many retries. currentRetryCount only ever goes up, so the budget
	/// covers the whole life of the window.
	/// </summary>
	private static readonly byte RETRY_MAX = 3;
	private byte currentRetryCount;
	private int updateInterval = 10;        // 情報更新の間隔(秒)
	/// <summary>
	/// A file time of 0 is far in the past, so the first interval check would pass straight away;
	/// InfoUpdate resets this at its start.
	/// </summary>
	private DateTime prevInfoTime = DateTime.FromFileTime(0);

	/// <summary>
	/// Instantiates the window prefab under the 2D UI root and sets it up. res is called with Close
	/// only when the window is cancelled or closed with the back key.
	/// </summary>
	public static OfficialPvParticipationMenuWindow Create(Action<GameConstants.WindowResult> res, OfficialPvElement ele, OfficialPvRulesElement rule, 
		PvpRoomInfo info, bool _isWatching)
	{
		var obj = CommonApi.CreateUi("UI Root (2D)", "ui/OfficialPvWindow/OfficialPvParticipationMenuWindow").GetComponent<OfficialPvParticipationMenuWindow>();
		obj.Init(res, ele, rule, info, _isWatching);
		return obj;
	}

	void Init(Action<GameConstants.WindowResult> res, OfficialPvElement ele, OfficialPvRulesElement rule, 
		PvpRoomInfo info, bool _isWatching)
	{
		result = res;
		RoomInfo = info;
		isWatching = _isWatching;
		PvInSessionEle = ele;
		PvInSessionRule = rule;


		// Join mode hides the watch button and centres the join button. Watch mode keeps both
		// buttons, and InfoUpdate may hide the join button later.
		if (!isWatching)
		{
			this.LeftTitleLabel.text = StringTable.GetStringTable(StringTable.TableData.WINDOW_OFFICIAL_PV_PARTICIPATIONMENUWINDOW_BATTLE_START_DETAIL);
			this.RightTitleLabel.text = StringTable.GetStringTable(StringTable.TableData.WINDOW_OFFICIAL_PV_PARTICIPATIONMENUWINDOW_JOIN_DETAIL);
			this.ParticipationButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.WINDOW_OFFICIAL_PV_PARTICIPATIONMENUWINDOW_JOIN);
			this.WatchingButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.WINDOW_OFFICIAL_PV_PARTICIPATIONMENUWINDOW_WATCH);
			this.CancelButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.TITLE_CANCEL);
			this.RemainingTimeTextLabel.text = StringTable.GetStringTable(StringTable.TableData.WINDOW_OFFICIAL_PV_PARTICIPATIONMENUWINDOW_BATTLE_LEFT_TIME);
            this.OpponentTextLabel.text = StringTable.GetStringTable(StringTable.TableData.WINDOW_OFFICIAL_PV_PARTICIPATIONMENUWINDOW_TARGET_GUILD);
            this.MessageTextLabel.text = StringTable.GetStringTable(StringTable.TableData.WINDOW_OFFICIAL_PV_PARTICIPATIONMENUWINDOW_JOIN_TIME);
            this.TextLabel.text = StringTable.GetStringTable(StringTable.TableData.WINDOW_OFFICIAL_PV_PARTICIPATIONMENUWINDOW_JOIN_ERROR_TEXT);

            WatchingButtonObj.SetActive(false);
			ParticipationButtonObj.transform.localPosition = BUTTON_CENTER_POS;
		}
		else
		{
			this.LeftTitleLabel.text = StringTable.GetStringTable(StringTable.TableData.WINDOW_OFFICIAL_PV_PARTICIPATION_MENU_WINDOW_VIEW_BATTLE);
			this.RightTitleLabel.text = StringTable.GetStringTable(StringTable.TableData.WINDOW_OFFICIAL_PV_PARTICIPATIONMENUWINDOW_JOIN_DETAIL);
			this.ParticipationButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.WINDOW_OFFICIAL_PV_PARTICIPATIONMENUWINDOW_JOIN);
			this.WatchingButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.WINDOW_OFFICIAL_PV_PARTICIPATIONMENUWINDOW_WATCH);
			this.CancelButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.TITLE_CANCEL);
			this.RemainingTimeTextLabel.text = StringTable.GetStringTable(StringTable.TableData.WINDOW_OFFICIAL_PV_PARTICIPATIONMENUWINDOW_BATTLE_LEFT_TIME);
            this.OpponentTextLabel.text = StringTable.GetStringTable(StringTable.TableData.WINDOW_OFFICIAL_PV_PARTICIPATIONMENUWINDOW_TARGET_GUILD);
            this.MessageTextLabel.text = StringTable.GetStringTable(StringTable.TableData.WINDOW_OFFICIAL_PV_PARTICIPATION_MENU_WINDOW_VIEW_ERROR_TEXT_1);
            this.TextLabel.text = StringTable.GetStringTable(StringTable.TableData.WINDOW_OFFICIAL_PV_PARTICIPATION_MENU_WINDOW_VIEW_ERROR_TEXT_2);
		}

		// The first fetch runs here; Update stays idle until it has stored a room detail.
		StartCoroutine(InfoUpdate());
	}

	/// <summary>
	/// Runs when the prefab is instantiated, so the lists and prefabs are ready before Init starts
	/// InfoUpdate.
	/// </summary>
	protected override void Awake()
	{
		base.Awake();

		this.barList = new List<GameObject>();
		this.teamBarList = new List<GameObject>();
		this.barPrefab = Resources.Load("ui/OfficialPvWindow/PlayerInfoBar") as GameObject;
		this.opponentTeamBarList = new List<OfficialPvOpponentTeamBar>();
		this.opponentTeamBarPrefab = Resources.Load("ui/OfficialPvWindow/OfficialPvOpponentTeamBar") as GameObject;

        // No bars exist yet, so at first the focus list holds only the three buttons; ResetFocud
        // adds the bars later.
        SetFocus();
	}

	/// <summary>
	/// Once per interval it either retries a failed InfoUpdate (no other update running, fewer than
	/// 3 retries used) or just fetches the room detail again through GetTime. It then moves the
	/// countdown on by the frame time.
	/// </summary>
	void Update()
	{
		if (!RoomDeatilInfo.HasValue) return;
		if (DateTime.Now - prevInfoTime >= TimeSpan.FromSeconds(updateInterval))
		{
			if(isInfoUpdateFailed && isConnecting == false && currentRetryCount < RETRY_MAX)
			{
				currentRetryCount++;
				StartCoroutine(InfoUpdate());
			}
			else
			{
				StartCoroutine(GetTime());
			}
			prevInfoTime = DateTime.Now;
		}
		// When the wait runs out, the timer switches to play time: duration plus the last fetched
		// wait, e.g. 600 and 30 give 630 seconds.
		if (m_TimeCountMode == TimeCountMode.Wait && m_Time < 0)
		{
			m_TimeCountMode = TimeCountMode.Play;
			m_Time = RoomDeatilInfo.Value.duration_sec + RoomDeatilInfo.Value.waitTime_sec;
		}
		else if (m_Time <= 0)
		{
			// In Play or Not mode, a timer at or below zero shows 00:00 and stops the countdown
			// until the next fetch resets it.
			RemainingTimeLabel.text = "00:00";
			return;
		}
		m_Time -= Time.deltaTime;
		if (m_TimeCountMode == TimeCountMode.Play)
		{
			RemainingTimeTextLabel.text = StringTable.GetStringTable(StringTable.TableData.WINDOW_OFFICIAL_PV_PARTICIPATIONMENUWINDOW_BATTLE_LEFT_TIME);
		}
		else
		{
			RemainingTimeTextLabel.text = StringTable.GetStringTable(StringTable.TableData.MAP_XFD_TIME_FORMAT_TEXT);
		}
		// The timer is cut to whole seconds before it is formatted as minutes.
		RemainingTimeLabel.text = DungeonControllerSuperClass.GetCountTimeMinutesText((int)m_Time, false);
	}

	/// <summary>
	/// Fetches the room detail, finds the player's team, then rebuilds the team bars and the member
	/// list. Each server call is awaited in turn, so one run can take several round trips; the
	/// connect dialog stays up until the end.
	/// </summary>
	private IEnumerator InfoUpdate()
	{
		CommonUtilBase.CreateConnectDialog();

		isConnecting = true;
		// Resetting the clock here stops Update from starting another check while this one is
		// still fetching.
		prevInfoTime = DateTime.Now;

		yield return GetTime();

		// Without a detail none of the team data can be built, so the run ends marked as failed
		// and Update retries it.
		if (!RoomDeatilInfo.HasValue)
		{
			isInfoUpdateFailed = true;
			isConnecting = false;
			CommonUtilBase.DeleteConnectDialog();
			yield break;
		}

		PvpRoomPalyerInfo[] myTeamMembers = new PvpRoomPalyerInfo[0];
		PvpRoomDetailInfo detail = RoomDeatilInfo.Value;
		GameConstants.TeamType teamType = GameConstants.TeamType.Empty;
		// detail is a copy of the nullable struct's value, so trimming its teamInfoS below leaves
		// the stored RoomDeatilInfo with every team.
		List<PvpRoomTeamInfo> teamInfo = new List<PvpRoomTeamInfo>(detail.teamInfoS);

		// Personal tournaments match room players against the tournament's member list; the other
		// types match them against guild members fetched with guild number 0 and true.
		if (PvInSessionEle.tournament_type == OfficialPvElement.TournamentType.PersonalDropIn 
			|| PvInSessionEle.tournament_type == OfficialPvElement.TournamentType.PersonalExclusive)
		{
			OfficialPvPteamMemberData[] members = new OfficialPvPteamMemberData[0];
			yield return CommonApi.OPvPGetMemberinfo((dst) =>
			{
				members = dst;
			}, PvInSessionEle.tournament_no);
			
			myTeamMembers = GetTeamMenberInfos((type) =>
			{
				teamType = type;
			}, members);

			myTeamMemberNum = myTeamMembers.Length;
		}
		else
		{
			GuildMemberInfo[] members = new GuildMemberInfo[0];
			yield return CommonApi.GetGuildInfoStart((arg1, arg2) =>
			{
				members = arg2;
			}, 0, true);

			myTeamMembers = GetTeamMenberInfos((type) =>
			{
				teamType = type;
			}, members);

			myTeamMemberNum = myTeamMembers.Length;
		}

		// Join mode lists only the other teams, dropping Empty and the player's own team. Watch
		// mode lists every non-Empty team.
		if (!isWatching)
		{
			teamInfo.RemoveAll(info => info.team_type == GameConstants.TeamType.Empty || info.team_type == teamType);

			detail.teamInfoS = teamInfo.ToArray();
			this.TeamMemberNumLabel.text = this.myTeamMemberNum.ToString()
				+ "/" + this.PvInSessionRule.team_max_num;
		}
		else
		{
            // A spectator with no team in the room cannot join, so only the watch button is left,
            // moved to the centre.
            if(myTeamMemberNum <= 0)
            {
                ParticipationButtonObj.SetActive(false);
                WatchingButtonObj.transform.localPosition = BUTTON_CENTER_POS;
            }

            watchingNum = 0;
			for (int i = 0; i < detail.playerInfoS.Length; i++)
			{
				if (detail.playerInfoS[i].team_type == GameConstants.TeamType.Empty)
				{
					watchingNum++;
				}
			}

			teamInfo.RemoveAll(info => info.team_type == GameConstants.TeamType.Empty);

			detail.teamInfoS = teamInfo.ToArray();
		}

		PlayTeamTypes = new GameConstants.TeamType[detail.teamInfoS.Length];
		DeleteTeamBar();
		for (int i = 0; i < PlayTeamTypes.Length; i++)
		{
			PlayTeamTypes[i] = detail.teamInfoS[i].team_type;

			GameObject bar = CommonApi.CreatePreUI(opponentTeamBarPrefab, OpponentBarGrid.transform);
			if (bar != null)
			{
				OfficialPvOpponentTeamBar opponentBar = bar.GetComponent<OfficialPvOpponentTeamBar>();
				string name = string.Empty;
				string mem_num = string.Empty;
				// A team with a leader character or a guild number gets its name fetched: a
				// character profile in personal tournaments, otherwise guild info. Otherwise it
				// shows "-" and cannot be selected.
				if (detail.teamInfoS[i].leader_character_no > 0 || detail.teamInfoS[i].guild_no > 0)
				{
					if (PvInSessionEle.tournament_type == OfficialPvElement.TournamentType.PersonalDropIn || PvInSessionEle.tournament_type == OfficialPvElement.TournamentType.PersonalExclusive)
					{
						yield return CommonApi.GetCharacterProfileStart((prof) =>
						{
							name = prof.character_name;
						}, detail.teamInfoS[i].leader_character_no);
					}
					else
					{
						yield return CommonApi.GetGuildInfoStart((info, mem) =>
						{
							name = info.name;
						}, detail.teamInfoS[i].guild_no, false);
					}
					// Member count against the rule's limit, e.g. 3 players with team_max_num 5
					// shows "3/5".
					mem_num = GetTeamMemberCount(detail.teamInfoS[i].team_type).ToString() + "/" + PvInSessionRule.team_max_num.ToString();
					opponentBar.SetInfo(gameObject, OPPONENT_BAR_SELECT_EXEC, detail.teamInfoS[i].team_type, name, mem_num);
					opponentTeamBarList.Add(opponentBar);

                    // Each team overwrites these two values, so only the last team in the list
                    // decides the next interval and whether a retry follows.
                    updateInterval = 10;
                    isInfoUpdateFailed = false;
                }
                else
				{
					opponentBar.SetInfo(null, string.Empty, detail.teamInfoS[i].team_type, "-", string.Empty);

                    // 情報が取得できなかった場合は1秒後に再取得
                    updateInterval = 1;
                    isInfoUpdateFailed = true;
                }
				teamBarList.Add(bar);
			}
		}

		this.OpponentBarGrid.Reposition();
		// Join mode lists the player's own team. Watch mode selects the first listed team.
		if (!isWatching && myTeamMembers.Length > 0)
		{
			TeamInfoUpdate(myTeamMembers);
		}
		else if (isWatching && detail.teamInfoS.Length > 0)
		{
			OpponentBarSelectExec(PlayTeamTypes[0]);
		}

		isConnecting = false;

		CommonUtilBase.DeleteConnectDialog();
	}

	/// <summary>
	/// Rebuilds the player bars for the given players, resets the scroll panel to its starting
	/// position and clip area, and refreshes the focus list.
	/// </summary>
	void TeamInfoUpdate(PvpRoomPalyerInfo[] playerInfos)
	{
		DeleteBar();

		DraggablePanel.transform.localPosition = DEFAULT_PANEL_POS;
		if (DraggablePanel.panel != null)
		{
			DraggablePanel.panel.clipRange = DEFAULT_PANEL_CLIPRANGE;
		}

		TeamMemberNumLabel.text = playerInfos.Length.ToString()
			+ "/" + this.PvInSessionRule.team_max_num;

		foreach (var info in playerInfos)
		{
			GameObject obj = CommonApi.CreatePreUI(barPrefab, Grid.transform);
			if (obj != null)
			{
				// Each bar gets a drag component tied to DraggablePanel, so dragging a bar scrolls
				// the list.
				UIDragPanelContents dragContents = obj.AddComponent<UIDragPanelContents>();
				dragContents.draggablePanel = DraggablePanel;

				PlayerInfoBar bar = obj.GetComponent<PlayerInfoBar>();
				bar.SetInfo(null, string.Empty, info.name, info.base_lv
					, GlobalResources.instance.featuresData.GetShortName(info.feature_no), info.character_no, 240.0f);
				barList.Add(obj);
			}
		}

		Grid.Reposition();

        ResetFocud();
	}

	/// <summary>
	/// DestroyImmediate removes the bars at once, not at the end of the frame, so the
	/// Grid.Reposition that follows in the same frame lays out only the new bars.
	/// </summary>
	private void DeleteBar()
	{
		if (this.barList != null)
		{
			for (int i = 0; i < this.barList.Count; i++)
			{
				DestroyImmediate(this.barList[i]);
			}
			this.barList.Clear();
		}
	}

	/// <summary>
	/// Destroys every team bar object. The component list only points at those objects, so clearing
	/// it is enough.
	/// </summary>
	private void DeleteTeamBar()
	{
		if (this.teamBarList != null)
		{
			for (int i = 0; i < this.teamBarList.Count; i++)
			{
				DestroyImmediate(this.teamBarList[i]);
			}
			this.teamBarList.Clear();
		}
		if (this.opponentTeamBarList != null)
		{
			this.opponentTeamBarList.Clear();
		}
	}
	/// <summary>
	/// Collects the room players whose team type equals team_type, in room order.
	/// </summary>
	private PvpRoomPalyerInfo[] GetTeamMenberInfos(GameConstants.TeamType team_type)
	{
		List<PvpRoomPalyerInfo> ret = new List<PvpRoomPalyerInfo>();
		foreach (var playerInfo in RoomDeatilInfo.Value.playerInfoS)
		{
			if (team_type == playerInfo.team_type)
			{
				ret.Add(playerInfo);
			}
		}
		return ret.ToArray();
	}
	/// <summary>
	/// Counts the room players on the given team, e.g. a room with two Red players and one Empty
	/// player gives 2 for Red.
	/// </summary>
	private int GetTeamMemberCount(GameConstants.TeamType team_type)
	{
		int ret = 0;
		foreach (var playerInfo in RoomDeatilInfo.Value.playerInfoS)
		{
			if (team_type == playerInfo.team_type)
			{
				ret++;
			}
		}
		return ret;
	}
	/// <summary>
	/// Takes the first room player whose character number is in the member list as the player's own
	/// entry. It returns every room player on that entry's team and reports the team type through
	/// the callback.
	/// </summary>
	private PvpRoomPalyerInfo[] GetTeamMenberInfos(Action<GameConstants.TeamType> type, OfficialPvPteamMemberData[] members)
	{
		PvpRoomDetailInfo detail = this.RoomDeatilInfo.Value;
		PvpRoomPalyerInfo? myInfo = null;
		foreach (PvpRoomPalyerInfo info in detail.playerInfoS)
		{
			if (myInfo != null)
			{
				break;
			}
			foreach (OfficialPvPteamMemberData member in members)
			{
				if (info.character_no == member.char_no)
				{
					myInfo = info;
					break;
				}
			}
		}

		List<PvpRoomPalyerInfo> ret = new List<PvpRoomPalyerInfo>();
		if (myInfo != null)
		{
			foreach (PvpRoomPalyerInfo info in detail.playerInfoS)
			{
				if (info.team_type == myInfo.Value.team_type)
				{
					ret.Add(info);
				}
			}
			type(myInfo.Value.team_type);

			return ret.ToArray();
		}

		// When no member is in the room, the callback gets Empty and the array is empty, so
		// InfoUpdate sets myTeamMemberNum to 0.
		type(GameConstants.TeamType.Empty);
		return ret.ToArray();
	}

	/// <summary>
	/// Same matching as the tournament-member overload, but it compares character numbers with
	/// guild members.
	/// </summary>
	private PvpRoomPalyerInfo[] GetTeamMenberInfos(Action<GameConstants.TeamType> type,  GuildMemberInfo[] members)
	{
		PvpRoomDetailInfo detail = this.RoomDeatilInfo.Value;
		PvpRoomPalyerInfo? myInfo = null;
		foreach (PvpRoomPalyerInfo info in detail.playerInfoS)
		{
			if (myInfo != null)
			{
				break;
			}
			foreach (GuildMemberInfo member in members)
			{
				if (info.character_no == member.charactor_no)
				{
					myInfo = info;
					break;
				}
			}
		}

		List<PvpRoomPalyerInfo> ret = new List<PvpRoomPalyerInfo>();
		if (myInfo != null)
		{
			foreach (PvpRoomPalyerInfo info in detail.playerInfoS)
			{
				if (info.team_type == myInfo.Value.team_type)
				{
					ret.Add(info);
				}
			}
			type(myInfo.Value.team_type);

			return ret.ToArray();
		}

		type(GameConstants.TeamType.Empty);
		return ret.ToArray();
	}

	/// <summary>
	/// Fetches the room detail for RoomInfo.room_uid and resets the timer from it. A non-positive
	/// wait means the battle has begun; adding it to the duration gives the time left, e.g. 600 and
	/// -100 give 500 seconds.
	/// </summary>
	private IEnumerator GetTime()
	{
		yield return CommonApi.PvpGetRoomDetailStart((roomdetil) =>
		{
			this.RoomDeatilInfo = roomdetil;
			if (RoomDeatilInfo.HasValue)
			{
				if (RoomDeatilInfo.Value.waitTime_sec <= 0)
				{
					m_TimeCountMode = TimeCountMode.Play;
					m_Time = RoomDeatilInfo.Value.duration_sec + RoomDeatilInfo.Value.waitTime_sec;
				}
				else
				{
					m_TimeCountMode = TimeCountMode.Wait;
					m_Time = RoomDeatilInfo.Value.waitTime_sec;
				}
			}
		}, this.RoomInfo.room_uid);
	}

	/// <summary>
	/// Asks the server to reserve a place in the room. Only SESSION_ALREADY_BEGUN leads to entering
	/// the map, after the player confirms the dialog; any other result shows the join error.
	/// </summary>
	private IEnumerator ParticipationExec()
	{
		CommonUtilBase.CreateConnectDialog();

		yield return CommonApi.PvpReserveStart((res) =>
		{
			CommonUtilBase.DeleteConnectDialog();

			if (res == ServerApiResult.SESSION_ALREADY_BEGUN)
			{
				OkWindowExec.Create((o_res) =>
				{
					CommonApi.PvpEnterMap(RoomInfo.room_uid);

					Destroy(gameObject);
				}, StringTable.GetStringTable(StringTable.TableData.WINDOW_OFFICIAL_PV_PARTICIPATIONMENUWINDOW_JOIN),
				StringTable.GetStringTable(StringTable.TableData.WINDOW_OFFICIAL_PV_PARTICIPATIONMENUWINDOW_JOIN_COMPLETE));
			}
			else
			{
				OkWindowExec.Create((o_res) => {
				}, StringTable.GetStringTable(StringTable.TableData.WINDOW_OFFICIAL_PV_PARTICIPATIONMENUWINDOW_JOIN), 
				StringTable.GetStringTable(StringTable.TableData.WINDOW_OFFICIAL_PV_PARTICIPATIONMENUWINDOW_JOIN_ERROR));
			}
		}, RoomInfo.room_uid);
	}

	/// <summary>
	/// Waits one frame after entering the map before destroying the window.
	/// </summary>
	private IEnumerator WatchingExec()
	{
		CommonApi.PvpEnterMap(RoomInfo.room_uid);

		yield return null;
		Destroy(gameObject);
	}

	/// <summary>
	/// Selection does nothing in join mode or for Empty. Otherwise each bar updates its background
	/// for the chosen team and the member list switches to that team.
	/// </summary>
	private void OpponentBarSelectExec(GameConstants.TeamType team_type)
	{
		if (team_type == GameConstants.TeamType.Empty || !isWatching) return;

		foreach(var bar in opponentTeamBarList)
		{
			bar.BackColorCheck(team_type);
		}

		TeamInfoUpdate(GetTeamMenberInfos(team_type));
	}

	/// <summary>
	/// Returns the attempts still available, fetched from the personal or guild table. The value
	/// stays 0 if the callback never runs, which OnClickTask treats as none left.
	/// </summary>
	private IEnumerator GetBattleRemainingCount(Action<int> dst)
	{
		CommonUtilBase.CreateConnectDialog();

		int remaining = 0;

		if (PvInSessionEle.tournament_type == OfficialPvElement.TournamentType.PersonalDropIn || PvInSessionEle.tournament_type == OfficialPvElement.TournamentType.PersonalExclusive)
		{
			 yield return CommonApi.OPvPGetAffTable((arg1) => 
			{ 
				remaining = arg1.possTimes; 
			}, PvInSessionEle.tournament_no);
		}
		else
		{
			yield return CommonApi.OGvGGetAffTable((arg1) =>
			{
				remaining = arg1.possTimes;
			}, PvInSessionEle.tournament_no);
		}

		CommonUtilBase.DeleteConnectDialog();

		dst(remaining);
	}

	/// <summary>
	/// Runs as a coroutine because the join check waits on a server call before it can decide.
	/// </summary>
	public override void OnChildClick(GameObject component)
	{
		StartCoroutine(OnClickTask(component));
	}
	private IEnumerator OnClickTask(GameObject component)
	{
		switch (component.name)
		{
			case "ParticipationButton":
				var limit_time = LIMIT_TIME;
				// Checks run in order, and the first that fails shows its message and stops: too
				// little play time left, own team full (join mode only), then no attempts left.
				if (m_TimeCountMode == TimeCountMode.Play && m_Time <= limit_time)
				{
					OkWindowExec.Create((res) =>
					{

					}, StringTable.GetStringTable(StringTable.TableData.WINDOW_OFFICIAL_PV_PARTICIPATIONMENUWINDOW_TITLE), 
					StringTable.GetStringTable(StringTable.TableData.WINDOW_OFFICIAL_PV_PARTICIPATIONMENUWINDOW_JOIN_ERROR_TEXT_1));
					yield break;
				}
				if (!isWatching && myTeamMemberNum >= PvInSessionRule.team_max_num)
				{
					OkWindowExec.Create((res) =>
					{

					}, StringTable.GetStringTable(StringTable.TableData.WINDOW_OFFICIAL_PV_PARTICIPATIONMENUWINDOW_TITLE),
					StringTable.GetStringTable(StringTable.TableData.WINDOW_OFFICIAL_PV_PARTICIPATION_MENU_WINDOW_NUMBER_OF_PEOPLE_IN_BATTLE_MAX));
					yield break;
				}

				int remaining = 0;
				yield return GetBattleRemainingCount((arg1) => { remaining = arg1; });
				if (remaining <= 0)
				{
					OkWindowExec.Create((res) =>
					{

					}, StringTable.GetStringTable(StringTable.TableData.WINDOW_OFFICIAL_PV_PARTICIPATIONMENUWINDOW_REMAINING_COUNT_TITLE),
					StringTable.GetStringTable(StringTable.TableData.WINDOW_OFFICIAL_PV_PARTICIPATIONMENUWINDOW_JOIN_ERROR_TEXT_2));
					yield break;
				}

				yield return ParticipationExec();
				break;

			case "WatchingButton":
				// Watching is refused with 60 seconds or less of play left. In watch mode it is
				// also refused before the battle starts or once the spectator count has reached
				// watch_max_num.
				var watching_limit_time = WATCHING_LIMIT_TIME;
				if (m_TimeCountMode == TimeCountMode.Play && m_Time <= watching_limit_time)
				{
					OkWindowExec.Create((res) =>
					{

					}, StringTable.GetStringTable(StringTable.TableData.WINDOW_OFFICIAL_PV_PARTICIPATIONMENUWINDOW_TITLE), 
					StringTable.GetStringTable(StringTable.TableData.WINDOW_OFFICIAL_PV_PARTICIPATIONMENUWINDOW_JOIN_ERROR_TEXT_1));
					yield break;
				}

				if (isWatching && m_TimeCountMode == TimeCountMode.Wait)
				{
					OkWindowExec.Create((res) =>
					{

					}, StringTable.GetStringTable(StringTable.TableData.WINDOW_OFFICIAL_PV_PARTICIPATIONMENUWINDOW_TITLE), 
					StringTable.GetStringTable(StringTable.TableData.WINDOW_OFFICIAL_PV_PARTICIPATION_MENU_WINDOW_VIEW_ERROR_TEXT));
					yield break;
				}

				if (isWatching && watchingNum >= PvInSessionEle.watch_max_num)
				{
					OkWindowExec.Create((res) =>
					{

					}, StringTable.GetStringTable(StringTable.TableData.WINDOW_OFFICIAL_PV_PARTICIPATIONMENUWINDOW_TITLE), 
					StringTable.GetStringTable(StringTable.TableData.WINDOW_OFFICIAL_PV_PARTICIPATIONMENUWINDOW_WATCH_MAX_ERROR_TEXT));
					yield break;
				}
				yield return WatchingExec();
				break;

			case "CancelButton":
				// Cancel is the only button that reports a result to the caller before the window
				// closes.
				this.result(GameConstants.WindowResult.Close);
				Destroy(gameObject);
				break;
		}

		yield return null;
	}

	public override void OnBackKey()
	{
		// The back key is ignored while an overlay panel is open, so it closes the overlay and not
		// this window.
		if (OverlayUiPanelControl.isExist)
		{
			return;
		}
		this.result(GameConstants.WindowResult.Close);
		Destroy(gameObject);
	}

    private void SetFocus()
    {
        // Hands the focus list to a new cursor-mode focus component owned by this window;
        // ResetFocud later swaps in the updated list.
        m_FocusCom = UIFocusableComponent.CreateAndSetFocus(this.GetFocusObjList().ToArray(), UIFocusableComponent.OperationMode.Cursor, gameObject);
    }

    private void ResetFocud()
    {
        m_FocusCom.SetParts(this.GetFocusObjList(), false);
    }

    /// <summary>
    /// Focus order: team bars, cancel button, player bars, then the watch and join buttons. Each
    /// button is the parent of its label.
    /// </summary>
    public List<GameObject> GetFocusObjList()
    {
        var objList = new List<GameObject>();

        foreach (var v in opponentTeamBarList)
        {
            objList.Add(v.gameObject);
        }
        objList.Add(CancelButtonLabel.transform.parent.gameObject);

        foreach (var v in barList)
        {
            objList.Add(v);
        }
        
        objList.Add(WatchingButtonLabel.transform.parent.gameObject);        
        objList.Add(ParticipationButtonLabel.transform.parent.gameObject);

        return objList;
    }
}
