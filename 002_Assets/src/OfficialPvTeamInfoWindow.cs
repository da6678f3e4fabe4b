/*
 * Shows a player's team in an official PvP tournament, with three tabs (status, members,
 * recruiting) and one shared action button. SetMode switches tabs: it shows one panel, highlights
 * its button and then waits on a server refresh for that tab. Each refresh also sets
 * selectSearchMode, which decides what the shared TeamSearchButton does when clicked. Member and
 * applicant rows are PlayerInfoBar objects kept in barList. They are rebuilt on each list refresh
 * and then added to the cursor focus list. Build the window with Create, which calls Init with the
 * team and tournament data that Start and every refresh read.
 */
using System.Collections.Generic;
using System.Collections;
using UnityEngine;

public class OfficialPvTeamInfoWindow : UiPanelControl
{
	[SerializeField]
	private UILabel LeftTitleLabel;
	[SerializeField]
	private UILabel RightTitleLabel;
	[SerializeField]
	private UILabel StatusButtonLabel;
	[SerializeField]
	private UILabel MemberButtonLabel;
	[SerializeField]
	private UILabel RecruitButtonLabel;
	[SerializeField]
	private UILabel TeamSearchButtonLabel;
	[SerializeField]
	private UILabel CloseButtonLabel;
	[SerializeField]
	private UISlicedSprite StatusButtonBack;
	[SerializeField]
	private UISlicedSprite MemberButtonBack;
	[SerializeField]
	private UISlicedSprite RecruitButtonBack;
	[SerializeField]
	private GameObject TeamSearchButtonObj;
	[SerializeField]
	private GameObject StatusWindowObj;
	[SerializeField]
	private UILabel LeaderLabel;
	[SerializeField]
	private UILabel LeaderTextLabel;
	[SerializeField]
	private UILabel PointLabel;
	[SerializeField]
	private UILabel PointTextLabel;
	[SerializeField]
	private UILabel RankLabel;
	[SerializeField]
	private UILabel RankTextLabel;
	[SerializeField]
	private UILabel MemberLabel;
	[SerializeField]
	private UILabel MemberTextLabel;
	[SerializeField]
	private GameObject MemberWindowObj;
	[SerializeField]
	private UIGrid MemberGrid;
	[SerializeField]
	private GameObject RecruitWindowObj;
	[SerializeField]
	private UILabel ApplyTextLabel;
	[SerializeField]
	private UIGrid ReqruitGrid;
	[SerializeField]
	private UIDraggablePanel ReqruitDraggablePanel;

	/// <summary>
	/// Comes from rec_flg == 1 on the last refresh. It is cleared when the recruit refresh turns
	/// recruiting off for a full team.
	/// </summary>
	private bool isRecruiting;
	/// <summary>
	/// Holds the rows now shown in either grid. DeleteBar destroys them, GetFocusObjList adds them
	/// to the cursor list, and UpdateRecruitApplyInfos compares its count with finished profile
	/// loads.
	/// </summary>
	private List<PlayerInfoBar> barList;
	private GameObject barPrefab;

	/// <summary>
	/// Set in Start and again in UpdateTeamStatus from leader_no. UpdateTeamMemberInfos and
	/// SelectExec reuse the cached value without checking again.
	/// </summary>
	private bool isLeader;
	private OfficialPvpTeamdata myTeamData;
	private OfficialPvElement PvInSessionEle;
	private OfficialPvRulesElement PvInSessionRuleEle;
	/// <summary>
	/// Read once in Init. In FinalSelection it picks the final rule, adds final_score to points,
	/// hides the recruit tab and turns off search, withdrawal and kicking.
	/// </summary>
	private OfficialPvMenuManager.OfficialPvState PvState;

	private UIFocusableComponent m_FocusCom;

	/// <summary>
	/// Gets Back on close or back key, and RETRY when the search window returns RETRY. The window
	/// destroys itself after each of these calls.
	/// </summary>
	private System.Action<GameConstants.WindowResult> result;

	private enum Mode
	{
		Status = 0,
		Member,
		Recruit,
	}

	/// <summary>
	/// Action of the shared TeamSearchButton, chosen by the last tab refresh and acted on in
	/// OnClickTask.
	/// </summary>
	private enum SearchButtonMode
	{
		Search = 0,
		Withdrawal,
		Recruit,
		WantedStop,
	}

	private Mode selectMode;
	private SearchButtonMode selectSearchMode;

	/// <summary>
	/// Passed to every bar together with this gameObject. The text equals the name of SelectExec,
	/// so both must be renamed together.
	/// </summary>
	private readonly string SELECT_METHOD_NAME = "SelectExec";

	/// <summary>
	/// Applied to the recruit scroll panel before its list is rebuilt, so every new applicant list
	/// starts from the same position and clip area.
	/// </summary>
	private readonly Vector3 DEFAULT_PANEL_POS = new Vector3(445, -15, -1);
	private readonly Vector4 DEFAULT_PANEL_CLIPRANGE = new Vector4(0, 0, 480, 350);

	private readonly Color32 BUTTON_SELECT_COLOR = new Color32(153, 255, 051, 255);

	/// <summary>
	/// Instantiates the prefab under the 2D UI root, then hands it the callback, team data and
	/// tournament with Init.
	/// </summary>
	public static OfficialPvTeamInfoWindow Create(System.Action<GameConstants.WindowResult> res, OfficialPvpTeamdata teamData, OfficialPvElement ele)
	{
		OfficialPvTeamInfoWindow window = CommonApiBase.CreateUi("UI Root (2D)", "ui/OfficialPvWindow/OfficialPvTeamInfoWindow").GetComponent<OfficialPvTeamInfoWindow>();
		window.Init(res, teamData, ele);
		return window;
	}

	private void Init(System.Action<GameConstants.WindowResult> res, OfficialPvpTeamdata teamData, OfficialPvElement ele)
	{
		result = res;
		myTeamData = teamData;
		PvInSessionEle = ele;
		PvState = OfficialPvMenuManager.GetOfficialPvState(PvInSessionEle, true);

		// Final selection uses finalselection_rule_no and every other state uses
		// qualifying_rule_no. The rule found supplies team_max_num and is passed to the search
		// window.
		int useRuleNo = (PvState == OfficialPvMenuManager.OfficialPvState.FinalSelection) ? PvInSessionEle.finalselection_rule_no : PvInSessionEle.qualifying_rule_no;
		PvInSessionRuleEle = GlobalResources.instance.officialPvRuleData.find(useRuleNo);
	}

	/// <summary>
	/// Loads the row prefab and fills the fixed labels. It then builds the cursor focus from the
	/// buttons alone, because barList is still empty here.
	/// </summary>
	protected override void Awake()
	{
		base.Awake();

		barList = new List<PlayerInfoBar>();
		barPrefab = (GameObject)Resources.Load("ui/OfficialPvWindow/PlayerInfoBar");

		LeftTitleLabel.text = StringTable.GetStringTable(StringTable.TableData.OFFICIALPV_PLAYER_INFO);
		RightTitleLabel.text = StringTable.GetStringTable(StringTable.TableData.OFFICIALPV_TEAM_STATUS);

		StatusButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.OFFICIALPV_STATUS);
		MemberButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.OFFICIALPV_MEMBER);
		RecruitButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.OFFICIALPV_RECRUITSETTING);
		TeamSearchButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.OFFICIALPV_JOINSEARCH);
		CloseButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.CLOSE);

		LeaderTextLabel.text = StringTable.GetStringTable(StringTable.TableData.OFFICIALPV_LEADER);
		PointTextLabel.text = StringTable.GetStringTable(StringTable.TableData.OFFICIALPV_POINT);
		RankTextLabel.text = StringTable.GetStringTable(StringTable.TableData.OFFICIALPV_RANK);
		MemberTextLabel.text = StringTable.GetStringTable(StringTable.TableData.OFFICIALPV_MEMBER);

		ApplyTextLabel.text = StringTable.GetStringTable(StringTable.TableData.OFFICIALPV_APPLY_TEXT);

		SetFocus();
	}

	/// <summary>
	/// Shows the connecting dialog and hides the recruit tab unless the player leads outside final
	/// selection. It then loads the status tab. Only in qualifying tournaments does it also ask
	/// whether this player's join request was answered.
	/// </summary>
	private IEnumerator Start()
	{
		CommonUtilBase.CreateConnectDialog();

		isLeader = (myTeamData.leader_no == PlayerController.inst.fieldPlayer.playerNo) ? true : false;
		if (!isLeader || PvState == OfficialPvMenuManager.OfficialPvState.FinalSelection)
		{
			RecruitButtonBack.transform.parent.gameObject.SetActive(false);
		}

		yield return SetMode(Mode.Status);

		//予選＆認定と決勝で内容を切り替え
		if (PvInSessionEle.tournament_type == OfficialPvElement.TournamentType.Qualifying ||
			PvInSessionEle.tournament_type == OfficialPvElement.TournamentType.QualifyingBatting)
		{//予選
			yield return CommonApi.OPvPRecAppAns((OfficialPvPAppRecData dst) =>
			{
				CommonUtilBase.DeleteConnectDialog();
				// A message appears only when a character name came back and rec is non-zero. For
				// example, rec 1 shows the consent text, -1 or 2 shows the already-joined text,
				// and any other value such as 3 shows the rejection text.
				if(dst.charName != string.Empty && dst.rec != 0)
				{
					System.Action<bool> action = (bool res) =>
					{

					};
					string title = StringTable.GetStringTable(StringTable.TableData.OFFICIALPV_JOINMSG_APPLY);
					string messeage = string.Empty;
					if(dst.rec == 1)
					{
						messeage = string.Format(StringTable.GetStringTable(StringTable.TableData.OFFICIALPV_JOINMSG_APPLY_CONSENT), dst.charName);
					}
					else if(dst.rec == -1 || dst.rec == 2)
					{
						messeage = string.Format(StringTable.GetStringTable(StringTable.TableData.OFFICIALPV_JOINMSG_APPLY_JOINED), dst.charName);
					}
					else
					{
						messeage = string.Format(StringTable.GetStringTable(StringTable.TableData.OFFICIALPV_JOINMSG_APPLY_REJECTION), dst.charName);
					}
					OkWindowExec.Create(action, title, messeage);
				}
			}, PvInSessionEle.tournament_no);
		}

		// Closes the connecting dialog for every tournament type, including those that skip the
		// request check.
		CommonUtilBase.DeleteConnectDialog();
	}

	/// <summary>
	/// Each case activates exactly one of the three panels, colors only its own button and then
	/// awaits that tab's refresh. It is called again after dialogs so that the current tab is
	/// reloaded.
	/// </summary>
	private IEnumerator SetMode(Mode mode)
	{
		CommonUtilBase.CreateConnectDialog();
		selectMode = mode;

		switch (selectMode)
		{
			case Mode.Status:
				RightTitleLabel.text = StringTable.GetStringTable(StringTable.TableData.OFFICIALPV_TEAM_STATUS);
				StatusWindowObj.SetActive(true);
				MemberWindowObj.SetActive(false);
				RecruitWindowObj.SetActive(false);
				StatusButtonBack.color = BUTTON_SELECT_COLOR;
				MemberButtonBack.color = Color.white;
				RecruitButtonBack.color = Color.white;
				yield return UpdateTeamStatus();
				break;
			case Mode.Member:
				RightTitleLabel.text = StringTable.GetStringTable(StringTable.TableData.OFFICIALPV_MEMBER_INFO);
				StatusWindowObj.SetActive(false);
				MemberWindowObj.SetActive(true);
				RecruitWindowObj.SetActive(false);
				StatusButtonBack.color = Color.white;
				MemberButtonBack.color = BUTTON_SELECT_COLOR;
				RecruitButtonBack.color = Color.white;
				yield return UpdateTeamMemberInfos();
				break;
			case Mode.Recruit:
				RightTitleLabel.text = StringTable.GetStringTable(StringTable.TableData.OFFICIALPV_RECRUITSETTING);
				StatusWindowObj.SetActive(false);
				MemberWindowObj.SetActive(false);
				RecruitWindowObj.SetActive(true);
				StatusButtonBack.color = Color.white;
				MemberButtonBack.color = Color.white;
				RecruitButtonBack.color = BUTTON_SELECT_COLOR;
				yield return UpdateRecruitApplyInfos();
				break;
		}

		CommonUtilBase.DeleteConnectDialog();
	}

	/// <summary>
	/// Replaces myTeamData only when a team comes back. A null result keeps the data held before.
	/// </summary>
	private IEnumerator TeamInfoUpdate()
	{
		yield return OfficialPvMenuManager.GetMyTeamData((OfficialPvpTeamdata? team) =>
		{
			if(team != null)
			{
				myTeamData = team.Value;
			}
		}, PvInSessionEle);
	}

	private IEnumerator UpdateTeamStatus()
	{
		yield return TeamInfoUpdate();

		// Checked again after the refresh, so the recruit tab follows the current leader_no and is
		// shown again for a leader outside final selection.
		isLeader = (myTeamData.leader_no == PlayerController.inst.fieldPlayer.playerNo) ? true : false;
		if (!isLeader || PvState == OfficialPvMenuManager.OfficialPvState.FinalSelection)
			RecruitButtonBack.transform.parent.gameObject.SetActive(false);
		else if (isLeader)
			RecruitButtonBack.transform.parent.gameObject.SetActive(true);

		// Stays 0 if the rank callback never sets it, and the label then shows "-".
		int myRank = 0;
		yield return OfficialPvMenuManager.GetMyTeamRank((int rank) =>
		{
			myRank = rank;
		}, myTeamData, PvState == OfficialPvMenuManager.OfficialPvState.FinalSelection, PvInSessionEle);

		LeaderLabel.text = myTeamData.leader_name;
		// The + operators run left to right, so with numeric fields the scores add first. For
		// example, score 120 with final_score 30 gives "150BP".
		PointLabel.text = (PvState == OfficialPvMenuManager.OfficialPvState.FinalSelection) ? myTeamData.score + myTeamData.final_score + "BP" : myTeamData.score + "BP";
		RankLabel.text = (myRank > 0) ? myRank.ToString() : "-";
		// Shows current members against the rule's maximum, for example "3/6".
		MemberLabel.text = myTeamData.member_num + "/" + PvInSessionRuleEle.team_max_num;

		selectSearchMode = SearchButtonMode.Search;

		// The search button appears only for a leader alone in the team (member_num 0 or 1)
		// outside final selection. Otherwise it is hidden.
		if (isLeader && myTeamData.member_num <= 1 && PvState != OfficialPvMenuManager.OfficialPvState.FinalSelection)
		{
			TeamSearchButtonObj.SetActive(true);
			TeamSearchButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.OFFICIALPV_JOINSEARCH);
		}
		else
		{
			TeamSearchButtonObj.SetActive(false);
		}

		yield return null;
	}

	private IEnumerator UpdateTeamMemberInfos()
	{
		// Starts empty, so a callback that never sets it leaves the list with no rows.
		OfficialPvPteamMemberData[] datas = new OfficialPvPteamMemberData[] { };
		yield return CommonApi.OPvPGetMemberinfo((OfficialPvPteamMemberData[] dst) =>
		{
			datas = dst;
		}, PvInSessionEle.tournament_no);

		// A lone leader gets search, a non-leader outside final selection gets withdrawal, and the
		// button is hidden in every other case. The count here comes from the member list just
		// fetched, not from member_num.
		if(isLeader && datas.Length <= 1 && PvState != OfficialPvMenuManager.OfficialPvState.FinalSelection)
		{
			if (!TeamSearchButtonObj.activeInHierarchy)
				TeamSearchButtonObj.SetActive(true);
			TeamSearchButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.OFFICIALPV_JOINSEARCH);
			selectSearchMode = SearchButtonMode.Search;
		}
		else if (!isLeader && PvState != OfficialPvMenuManager.OfficialPvState.FinalSelection)
		{
			if (!TeamSearchButtonObj.activeInHierarchy)
				TeamSearchButtonObj.SetActive(true);
			TeamSearchButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.OFFICIALPV_JOINDEL);
			selectSearchMode = SearchButtonMode.Withdrawal;
		}
		else
		{
			TeamSearchButtonObj.SetActive(false);
		}

		DeleteBar();
		for (int i = 0; i < datas.Length; ++i)
		{
			// A row is created only when CreatePreUI returns an object. Only those rows are added
			// to barList and later take focus.
			GameObject barObj = CommonApiBase.CreatePreUI(barPrefab, MemberGrid.transform);
			if(barObj != null)
			{
				UIDragPanelContents dragContents = barObj.AddComponent<UIDragPanelContents>();
				dragContents.draggablePanel = ReqruitDraggablePanel;
				PlayerInfoBar bar = barObj.GetComponent<PlayerInfoBar>();
				bar.SetInfo(gameObject, SELECT_METHOD_NAME, datas[i], 420);
				// The player's own row gets a different color. SelectExec also ignores clicks on
				// it.
				if(datas[i].char_no == PlayerController.inst.fieldPlayer.playerNo)
				{
					bar.SetMyInfoColor();
				}
				barList.Add(bar);
			}
		}

		// Lays out the new rows, then rebuilds focus so the cursor can reach them.
		MemberGrid.Reposition();
		ResetFocud();
	}

	/// <summary>
	/// Refreshes the team and always shows the action button as start or stop recruiting. If
	/// recruiting is on and member_num is 6 or more, it turns recruiting off. It then lists
	/// applicants and waits until every row's profile has loaded before rebuilding focus.
	/// </summary>
	private IEnumerator UpdateRecruitApplyInfos()
	{
		yield return TeamInfoUpdate();

		if (!TeamSearchButtonObj.activeInHierarchy)
			TeamSearchButtonObj.SetActive(true);

		isRecruiting = ( myTeamData.rec_flg == 1 ) ? true : false;

		if (!isRecruiting)
		{
			TeamSearchButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.OFFICIALPV_RECRUITING);
			selectSearchMode = SearchButtonMode.Recruit;
		}
		else
		{
			TeamSearchButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.OFFICIALPV_RECRUIT_END);
			selectSearchMode = SearchButtonMode.WantedStop;

			//6人以上なら募集を解除する
			if(myTeamData.member_num >= 6)
			{
				yield return CommonApi.OPvPRecruitFlgOnOff(
					(ServerApiResult res) =>
					{
						if (res == ServerApiResult.GAMEAPIRESULT_OK)
						{
							isRecruiting = false;
							TeamSearchButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.OFFICIALPV_RECRUITING);
							selectSearchMode = SearchButtonMode.Recruit;
						}
					}
					, PvInSessionEle.tournament_no);
			}
		}

		OfficialPvpAppData[] appDatas = new OfficialPvpAppData[] { };
		yield return CommonApi.OPvPRecApplist((OfficialPvpAppData[] datas) =>
		{
			appDatas = datas;
		}, PvInSessionEle.tournament_no);

		DeleteBar();
		ReqruitDraggablePanel.transform.localPosition = DEFAULT_PANEL_POS;
		if(ReqruitDraggablePanel.panel != null)
			ReqruitDraggablePanel.panel.clipRange = DEFAULT_PANEL_CLIPRANGE;

		// Counts profile loads that have finished. Each row in barList starts exactly one load.
		int cnt = 0;
		for (int i = 0; i < appDatas.Length; ++i)
		{
			GameObject barObj = CommonApiBase.CreatePreUI(barPrefab, ReqruitGrid.transform);
			if (barObj != null)
			{
				UIDragPanelContents dragContents = barObj.AddComponent<UIDragPanelContents>();
				dragContents.draggablePanel = ReqruitDraggablePanel;
				PlayerInfoBar bar = barObj.GetComponent<PlayerInfoBar>();
				// Loads one applicant profile into its row at a time. Rows are filled in whatever
				// order the responses arrive.
				GetMemberProfile((bool prof) =>
				{
					++cnt;
				}, appDatas[i].char_no, bar);
				barList.Add(bar);
			}
		}

		ReqruitGrid.Reposition();

		// Waits one frame at a time until every row started above has reported a loaded profile.
		while(barList.Count > cnt)
		{
			yield return null;
		}
		ResetFocud();
	}

	/// <summary>
	/// Destroys the rows at once instead of at frame end, so the old rows are already gone when the
	/// grid is repositioned.
	/// </summary>
	private void DeleteBar()
	{
		if(barList != null)
		{
			for (int i = 0; i < barList.Count; ++i)
			{
				DestroyImmediate(barList[i].gameObject);
			}
			barList.Clear();
		}
	}

	/// <summary>
	/// Sends the leader's answer for one applicant, where res is 1 to accept or -1 to reject.
	/// Success or failure shows a message, and closing it reloads the current tab.
	/// </summary>
	private IEnumerator ReqruitApplyReplyExec(int charNo, int res)
	{
		CommonUtilBase.CreateConnectDialog();

		yield return CommonApi.OPvPAppResSend((ServerApiResult s_res) =>
		{
			CommonUtilBase.DeleteConnectDialog();
			if (s_res == ServerApiResult.GAMEAPIRESULT_OK)
			{
				OkWindowExec.Create((bool o_res) =>
				{
					StartCoroutine(SetMode(selectMode));
				}, StringTable.GetStringTable(StringTable.TableData.OFFICIALPV_JOINMSG_APPLY), StringTable.GetStringTable(StringTable.TableData.OFFICIALPV_JOINMSG_APPLY_OK));
			}
			else
			{
				OkWindowExec.Create((bool o_res) =>
				{
					StartCoroutine(SetMode(selectMode));
				}, StringTable.GetStringTable(StringTable.TableData.OFFICIALPV_JOINMSG_APPLY), StringTable.GetStringTable(StringTable.TableData.OFFICIALPV_JOINMSG_APPLY_NG));

			}
		}, charNo, res, PvInSessionEle.tournament_no);
	}

	/// <summary>
	/// Runs the profile load as its own coroutine so several loads can run at once. Callers learn
	/// it has finished only through dst.
	/// </summary>
	private Coroutine GetMemberProfile(System.Action<bool> dst, int player_no, PlayerInfoBar bar)
	{
		return StartCoroutine(getMemberProfile(dst, player_no, bar));
	}

	/// <summary>
	/// Sends a profile request and listens to every incoming packet. Only a profile response for
	/// this player_no is kept, so loads running at the same time do not take each other's replies.
	/// The loop polls each frame until that reply arrives, then removes the handler and fills the
	/// row.
	/// </summary>
	private IEnumerator getMemberProfile(System.Action<bool> dst, int player_no, PlayerInfoBar bar)
	{
		GetCharacterProfileRespons resPacket = null;

		NetManager.inst.SendPacket(new GetCharacterProfileRequest(player_no));
		PacketRecieveHandler handler = new PacketRecieveHandler(
			(PacketType packetType, ResponsePacket packet) =>
			{
				if (packet is GetCharacterProfileRespons &&
					((GetCharacterProfileRespons)packet).info.character_no == player_no)
				{
					resPacket = (GetCharacterProfileRespons)packet;
					return;
				}
			});
		NetManager.inst.packetRecieveEvent += handler;
		while (resPacket == null)
		{
			yield return null;
		}
		NetManager.inst.packetRecieveEvent -= handler;

		bar.SetInfo(gameObject, SELECT_METHOD_NAME, resPacket.info, 420);
		if(resPacket.info.character_no == PlayerController.inst.fieldPlayer.playerNo)
		{
			bar.SetMyInfoColor();
		}
		dst(true);
	}

	/// <summary>
	/// Asks the server to remove the player from the team. On success it names the leader and goes
	/// back to the status tab. On failure it shows an error and stays on the current tab.
	/// </summary>
	private IEnumerator WithdrawalExec()
	{
		CommonUtilBase.CreateConnectDialog();
		yield return CommonApi.OPvPSecession((ServerApiResult res) =>
		{
			CommonUtilBase.DeleteConnectDialog();
			if (res == ServerApiResult.GAMEAPIRESULT_OK)
			{
				OkWindowExec.Create((bool o_res) =>
				{
					StartCoroutine(SetMode(Mode.Status));
				}, StringTable.GetStringTable(StringTable.TableData.OFFICIALPV_JOINDEL_LEAVE_TITLE), 
				string.Format(StringTable.GetStringTable(StringTable.TableData.OFFICIALPV_JOINDEL_LEAVE), myTeamData.leader_name) + "\n\n" +
				StringTable.GetStringTable(StringTable.TableData.OFFICIALPV_JOINDEL_AFTER));
			}
			else
			{
				OkWindowExec.Create((bool o_res) =>
				{
				}, StringTable.GetStringTable(StringTable.TableData.OFFICIALPV_JOINDEL_ERROR), StringTable.GetStringTable(StringTable.TableData.OFFICIALPV_JOINDEL_ERROR_MSG));
			}
		}, myTeamData.team_name, PvInSessionEle.tournament_no);
	}

	/// <summary>
	/// Called by the rows. In member mode it opens the chosen member's profile, and in other modes
	/// it asks whether to accept an applicant. Clicks on rows without data or on the player's own
	/// row are ignored.
	/// </summary>
	private void SelectExec(PlayerInfoBar bar)
	{
		if(selectMode == Mode.Member)
		{
			OfficialPvPteamMemberData? data = bar.MemberData;
			if (!data.HasValue)
				return;

			if (data.Value.char_no == PlayerController.inst.fieldPlayer.playerNo)
				return;

			// Removing a member is offered only to the leader and only outside final selection.
			bool enablewithdrawal = isLeader && (PvState != OfficialPvMenuManager.OfficialPvState.FinalSelection);
			
			// Hidden while the profile window is open and shown again when it closes. The member
			// list reloads only if that window returns OK.
			gameObject.SetActive(false);
			OfficialPvProfileWindow.Create((GameConstants.WindowResult res) =>
			{
				gameObject.SetActive(true);
				if (res == GameConstants.WindowResult.OK)
					StartCoroutine(SetMode(selectMode));
			}, data.Value, myTeamData.team_name, enablewithdrawal, PvInSessionEle.tournament_no);
		}
		else
		{
			GetCharacterProfileRespons.CharacterProfileInfo? data = bar.Profile;
			if (!data.HasValue)
				return;

			if (data.Value.character_no == PlayerController.inst.fieldPlayer.playerNo)
				return;

			YesNoExec.Create((bool res) =>
			{
				// Yes maps to 1 and no to -1 in the reply sent for this applicant.
				int result = (res == true) ? 1 : -1;
				StartCoroutine(ReqruitApplyReplyExec(data.Value.character_no, result));
			}, StringTable.GetStringTable(StringTable.TableData.OFFICIALPV_JOINLIST_TITLE), string.Format(StringTable.GetStringTable(StringTable.TableData.OFFICIALPV_JOINLIST_MSG), data.Value.character_name));
		}
	}

	/// <summary>
	/// Runs the click as a coroutine so each handler can wait on server calls.
	/// </summary>
	public override void OnChildClick(GameObject component)
	{
		StartCoroutine(OnClickTask(component));
	}

	protected virtual IEnumerator OnClickTask(GameObject component)
	{
		// Matches on the clicked object's name, so these strings must stay the same as the object
		// names in the prefab.
		switch (component.name)
		{
			case "StatusButton":
				yield return SetMode(Mode.Status);
				break;

			case "MemberButton":
				yield return SetMode(Mode.Member);
				break;

			case "RecruitButton":
				yield return SetMode(Mode.Recruit);
				break;

			case "TeamSearchButton":
				// Acts on whatever mode the last tab refresh left in place.
				switch (selectSearchMode)
				{
					case SearchButtonMode.Search:
						// Hides this window while search is open. A RETRY from the search window
						// is passed on to the caller and this window is destroyed; any other
						// result shows this window again.
						gameObject.SetActive(false);

						OfficialPvTeamSearchWindow.Create((GameConstants.WindowResult res) =>
						{
							if(res == GameConstants.WindowResult.RETRY)
							{
								result(GameConstants.WindowResult.RETRY);
								Destroy(gameObject);
							}
							else
							{
								gameObject.SetActive(true);
							}
						}, PvInSessionEle.tournament_no, PvInSessionRuleEle);
						break;

					case SearchButtonMode.Withdrawal:
						YesNoExec.Create((bool res) =>
						{
							if(res)
							{
								StartCoroutine(WithdrawalExec());
							}
						}, StringTable.GetStringTable(StringTable.TableData.OFFICIALPV_JOINDEL_SEARCH), 
						string.Format(StringTable.GetStringTable(StringTable.TableData.OFFICIALPV_JOINDEL_SEARCH_LABEL), myTeamData.leader_name) + "\n\n" +
						StringTable.GetStringTable(StringTable.TableData.OFFICIALPV_JOINDEL_SEARCH_LABEL2));
						break;

					// Recruit and WantedStop call the same flag toggle. On success, reloading the
					// tab reads rec_flg again and sets the button for the new state.
					case SearchButtonMode.Recruit:
						yield return CommonApi.OPvPRecruitFlgOnOff((ServerApiResult res) =>
						{
							if (res == ServerApiResult.GAMEAPIRESULT_OK)
							{
								OkWindowExec.Create((bool o_res) =>
								{
									StartCoroutine(SetMode(selectMode));
								}, StringTable.GetStringTable(StringTable.TableData.OFFICIALPV_RECRUITING_TITLE), StringTable.GetStringTable(StringTable.TableData.OFFICIALPV_RECRUITING_LABEL));
							}
							else
							{
								OkWindowExec.Create((bool o_res) =>
								{
								}, StringTable.GetStringTable(StringTable.TableData.OFFICIALPV_RECRUITING_TITLE), StringTable.GetStringTable(StringTable.TableData.OFFICIALPV_RECRUITING_LABEL2));
							}
						}, PvInSessionEle.tournament_no);
						break;

					case SearchButtonMode.WantedStop:
						yield return CommonApi.OPvPRecruitFlgOnOff((ServerApiResult res) =>
						{
							if (res == ServerApiResult.GAMEAPIRESULT_OK)
							{
								OkWindowExec.Create((bool o_res) =>
								{
									StartCoroutine(SetMode(selectMode));
								}, StringTable.GetStringTable(StringTable.TableData.OFFICIALPV_RECRUIT_END), StringTable.GetStringTable(StringTable.TableData.OFFICIALPV_RECRUIT_END_OK));
							}
							else
							{
								OkWindowExec.Create((bool o_res) =>
								{
								}, StringTable.GetStringTable(StringTable.TableData.OFFICIALPV_RECRUIT_END), StringTable.GetStringTable(StringTable.TableData.OFFICIALPV_RECRUIT_END_NG));
							}
						}, PvInSessionEle.tournament_no);
						break;
				}
				yield break;

			case "CloseButton":
				// Reports Back and then destroys the window.
				result(GameConstants.WindowResult.Back);
				Destroy(gameObject);
				break;
		}
	}

	public override void OnBackKey()
	{
		// The back key does nothing while an overlay panel exists.
		if (OverlayUiPanelControl.isExist)
			return;
		result(GameConstants.WindowResult.Back);
		Destroy(gameObject);
	}

	#region FocusableComponentControler

	/// <summary>
	/// Builds cursor-mode focus over the buttons and any current rows.
	/// </summary>
	private void SetFocus()
	{
		m_FocusCom = UIFocusableComponent.CreateAndSetFocus
		(GetFocusObjList().ToArray(), UIFocusableComponent.OperationMode.Cursor, gameObject);
	}

	/// <summary>
	/// Replaces the focus targets after the rows have been rebuilt.
	/// </summary>
	private void ResetFocud()
	{
		m_FocusCom.SetParts(GetFocusObjList(), false);
	}

	/// <summary>
	/// Collects the five buttons first, using each label's parent object, and then every current
	/// row in barList order.
	/// </summary>
	public List<GameObject> GetFocusObjList()
	{
		List<GameObject> parts = new List<GameObject>();
		parts.Add(StatusButtonLabel.transform.parent.gameObject);
		parts.Add(MemberButtonLabel.transform.parent.gameObject);
		parts.Add(RecruitButtonLabel.transform.parent.gameObject);
		parts.Add(CloseButtonLabel.transform.parent.gameObject);
		parts.Add(TeamSearchButtonLabel.transform.parent.gameObject);

		foreach(PlayerInfoBar bar in barList)
		{
			parts.Add(bar.gameObject);
		}

		return parts;
	}
	#endregion
}
