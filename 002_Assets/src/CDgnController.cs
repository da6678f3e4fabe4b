/*
 * Runs one floor of a challenge dungeon room on top of DungeonControllerSuperClass. The static
 * Create coroutine shows the floor's name plate. For any floor other than 999 it then builds a
 * controller from the room details; for floor 999 it only creates the reward manager. Init stores
 * the room data and picks the first state: Create, Stundby or Playing, replaced by End when the
 * room is already finished. The overridden per-state methods keep the countdown label and the
 * start, exit and auto buttons in step with that state, and ResponseNotify switches to Playing or
 * End when the server sends a notification.
 */
using UnityEngine;
using UGUI.DungeonController;


//
// チャレンジクエスト
//
public class CDgnController : DungeonControllerSuperClass
{
	/// <summary>
	/// Key of the NPC text entry shown once, on the start floor, as the challenge description.
	/// </summary>
	private readonly int DESC_TEXT_NPC_NO = 9999;

	/// <summary>
	/// Dungeon master row looked up from any_master_id in Init; it stays null until Init runs,
	/// which is why DungeonId falls back to the raw id.
	/// </summary>
	private ChallengeDungeonElement m_ChalleDunEle;
	/// <summary>
	/// Description window opened by Init; while it is non-null, Update returns before calling
	/// base.Update.
	/// </summary>
	private UGUI.PagedMessageWindow m_MessageWindow;
	/// <summary>
	/// The live controller, set in Init; Create checks it, so a second call makes no new controller
	/// while one is set.
	/// </summary>
	public static CDgnController m_inst;
	/// <summary>
	/// Seconds shown on the label in the End state, computed once in Init; zero means End shows no
	/// time.
	/// </summary>
	private int m_finished_time;

	public override RoomType roomType { get { return RoomType.Challenge; } }
    /// <summary>
    /// The member list is shown only when the room allows more than one member.
    /// </summary>
    protected override bool isMemberDisp { get { return myRoomDetailInfo.maximum_join > 1; } }
	public override bool enableNameColorChange { get { return false; } }
	public override bool isWatching { get { return false; } }
	public override byte returnEntranceNo { get { return GameConstants.GetDungeonEntranceNo(); } }

	public int DungeonId
	{
		// For example, before Init sets m_ChalleDunEle this returns
		// myRoomDetailInfo.any_master_id; after Init it returns the row's dungeon_id.
		get { return m_ChalleDunEle == null ? myRoomDetailInfo.any_master_id : m_ChalleDunEle.dungeon_id; }
	}

	public ChallengeDungeonElement challenge_dungeon_element { get { return m_ChalleDunEle; } }
	public ChallengeDungeonFloorElement NowFloorElement
	{
		// Looked up on each read rather than cached, from the dungeon id and the floor id in the
		// current room details.
		get { return GlobalResources.instance.challeDungeonFloorData.Find(myRoomDetailInfo.any_master_id, myRoomDetailInfo.floor_id); }
	}

	public PvController.PvState State { get { return state; } }


	/// <summary>
	/// No path in this coroutine reaches a yield return, so it finishes in a single step.
	/// </summary>
	public static System.Collections.IEnumerator Create(PvpRoomDetailInfo in_roomDetailInfo)
	{
		if(m_inst != null) yield break;

		FixedCameraSettingsData fixedCamera = GlobalResources.instance.fixedCameraSettingsData;

		// マップ表示(固定カメラ指定有りなら何もしない)
		if(in_roomDetailInfo.floor_id != 999)
		{
			// Fixed-camera maps get no name plate; otherwise the floor name template is filled
			// with the current field's name and the floor id.
			if( !fixedCamera.IsFixedCameraMap(in_roomDetailInfo.map_no) )
			{
				var dungeonName = StringTable.GetStringTable(StringTable.TableData.QUEST_CHALLENGE_FLOOR_NAME);
				SceneManager.inst.ReserveMapNamePlateShow(string.Format(dungeonName, SceneManager.currentField.field_jname, in_roomDetailInfo.floor_id), 1.7f);
			}

			// Init runs right after AddComponent, so m_inst and the room data are set before Unity
			// runs Start or Update on the new component.
			GameObject go = new GameObject("ChallengeDungeonController");
			CDgnController inst = go.AddComponent<CDgnController>();
			inst.Init(in_roomDetailInfo);
		}
		else
		{
			if( !fixedCamera.IsFixedCameraMap(in_roomDetailInfo.map_no) )
			{
				SceneManager.inst.ReserveMapNamePlateShow(StringTable.GetStringTable(StringTable.TableData.QUEST_CHALLENGE_FINAL_STAGE_NAME), 1.7f);
			}
			// With wait time left, PvpForceStart is called and its reply is ignored.
			if(0 < in_roomDetailInfo.waitTime_sec)
			{
				CommonApi.PvpForceStart((dst) => {});
			}
			
			// 最終報酬ステージの場合
			ChallengeDungeonRewardManager.Create(in_roomDetailInfo.any_master_id);
		}
	}

	void Init(PvpRoomDetailInfo in_roomDetailInfo)
	{
		// Set first so code reaching the controller through the static field finds this instance.
		m_inst = this;
		myRoomDetailInfo = in_roomDetailInfo;
		m_ChalleDunEle = GlobalResources.instance.challeDungeonData.Find(in_roomDetailInfo.any_master_id);

		// ポータルのスタート番号セット
		System.Collections.Generic.List<PortalController> portalList = SceneManager.portalManager.Portal;
		foreach(PortalController portal in portalList)
		{
			if(portal != null)
			{
				portal.ToFloorId = portal.ToFloorId;
			}
		}

		// スタートフロアだよ
		if(m_ChalleDunEle.start_floor_no == myRoomDetailInfo.floor_id)
		{
			// On the start floor, a positive waitTime_sec opens in Create and counts down; a zero
			// or negative value starts play at once and shows the battle start UI.
			if(0 < in_roomDetailInfo.waitTime_sec)
			{
				state = PvController.PvState.Create;
			}
			else
			{
				state = PvController.PvState.Playing;
				BattleStartUICreate();
			}

			// The countdown is measured from the current unscaled time for waitTime_sec seconds.
			SetCountTime(Time.unscaledTime, in_roomDetailInfo.waitTime_sec);

			// パーティー情報
			ParticipantListSet(myRoomDetailInfo);

			// 待機中メッセージ表示
            waitMsg = string.IsNullOrEmpty(waitMsg) ? StringTable.GetStringTable(StringTable.TableData.QUEST_WAIT_MESSAGE) : waitMsg;
			// A waitMsg that is already set is kept; otherwise the table text is used, formatted
			// with the remaining count time in minutes text.
			UGUI.InformTextWindow.ShowText(string.Format(waitMsg, DungeonControllerSuperClass.GetCountTimeMinutesText(GetCountTime(), false)), true);

			// チャレンジクエストの説明文出力
			NpcTextElement nptEle = GlobalResources.instance.npcTextData.find(DESC_TEXT_NPC_NO);
			// A PlayerPrefs value of 0 for ChallengeDungeonDesc means the description has not been
			// shown. It is set to 1 before the window opens, so the window appears only once per
			// PlayerPrefs store.
			if(nptEle != null && !string.IsNullOrEmpty(nptEle.text)
				&& PlayerPrefs.GetInt("ChallengeDungeonDesc") == 0)
			{
				PlayerPrefs.SetInt("ChallengeDungeonDesc", 1);

				m_MessageWindow = UGUI.PagedMessageWindow.Create(null, 0);
				m_MessageWindow.SetMessageInfo(nptEle.text, null);
			}
		}
		// 入室したのがスタートフロアではない
		else
		{
			// Off the start floor the state begins as Stundby. With wait time left it stays
			// Stundby after the force-start call; otherwise it becomes Playing.
			state = PvController.PvState.Stundby;
			if(0 < in_roomDetailInfo.waitTime_sec)
			{
				CommonApi.PvpForceStart((dst) => {});
			}
			else
			{
				state = PvController.PvState.Playing;
			}
		}


		// クエストが終了してる場合
		if(myRoomDetailInfo.finished)
		{
			// A finished room overrides whatever state was chosen above. For example, duration_sec
			// 600 and finished_time 150 give m_finished_time 450. A finished_time of 0 leaves the
			// label time at 0.
			state = PvController.PvState.End;
			if(myRoomDetailInfo.finished_time > 0)
			{
				m_finished_time = myRoomDetailInfo.duration_sec - myRoomDetailInfo.finished_time;
			}
		}
	}

	/// <summary>
	/// Empty override: the base Start does not run, because Init does the setup instead.
	/// </summary>
	protected override void Start()
	{
	}

	private void ParticipantListSet(PvpRoomDetailInfo in_roomDetailInfo)
	{
		// Participants are added in the order the room details list them.
		foreach(PvpRoomPalyerInfo palyerInfo in in_roomDetailInfo.playerInfoS)
		{
			participantList.Add(palyerInfo.character_no);
		}
		int mainPlyaerNo = PlayerController.inst.fieldPlayer.playerNo;

		// An authority number left in NetManager is used once and then reset to 0. Without one,
		// unless the first-enter flag is set, the main player is moved to the end of the list. For
		// example, the list [5,7] with main player 5 becomes [7,5], and the authority is 7. If the
		// flag is set, it is cleared and the list keeps its order. An empty list makes the main
		// player the authority.
		authorityPlayer = NetManager.inst.instRoomAuthorityPlayerNo;
		if(authorityPlayer != 0)
		{
			NetManager.inst.instRoomAuthorityPlayerNo = 0;
		}
		else
		{
			if(!m_IsAuthorFirstEnter)
			{
				participantList.Remove(mainPlyaerNo);
				participantList.Add(mainPlyaerNo);
			}
			else
			{
				m_IsAuthorFirstEnter = false;
			}

			if(0 < participantList.Count)
			{
				authorityPlayer = participantList[0];
			}
			else
			{
				authorityPlayer = mainPlyaerNo;
			}
		}
	}

	protected override void RoomInfoUpdate(PvpRoomDetailInfo in_info)
	{
		base.RoomInfoUpdate(in_info);

		// 待機状態
		if(state == PvController.PvState.Waiting)
		{
			// While Waiting, a room update restarts the countdown from now for waitTime_sec
			// seconds.
			SetCountTime(Time.unscaledTime, myRoomDetailInfo.waitTime_sec);
			StartButtonCreate();
			MemberCountUICreate();
			UpdateMemberCountUI();
		}
		else if(state == PvController.PvState.Playing)
		{
			// While Playing, the play timer starts after the wait ends. For example, waitTime_sec
			// 30 at unscaled time 100 gives a start of 130 and a length of duration_sec.
			SetCountTime(myRoomDetailInfo.waitTime_sec + Time.unscaledTime, myRoomDetailInfo.duration_sec);
		}
	}

	protected override void StartButtonCreate()
	{
		// The button needs the count UI and is made only once. It appears only for the first
		// listed player or when the room is full.
		if(!countObj)											{ return; }
		if(startButton)											{ return; }
		if(myRoomDetailInfo.playerInfoS[0].character_no != PlayerController.inst.fieldPlayer.playerNo &&
			!myRoomDetailInfo.isMaxMember)						{ return; }

		startButton = UGUI.UIUtil.CreateUI("UGUI/DungeonController/GameStartButton");
		UIManager.inst.mainUI.RegistPvpPanel(startButton);
		// Placed to the right of the count object, offset by its width.
		UGUI.UIExtension.RectTransform(startButton).anchoredPosition = new Vector2(UGUI.UIExtension.RectTransform(countObj).sizeDelta.x, 0);
		startButton.GetComponent<UnityEngine.UI.Button>().onClick.AddListener( OnStartButtonClick );
		startButton.GetComponentInChildren<UnityEngine.UI.Text>().text = StringTable.GetStringTable(StringTable.TableData.RAID_BOSS_START_BUTTON);
	}

    protected override void Update()
    {
        // While the description window exists, the state handling in base.Update is skipped.
        if (m_MessageWindow != null) return;
        base.Update();
    }


	protected override void CreateStateExec()
	{
		// 指定時間経過したら待機処理へ
		if(Time.unscaledTime > dispTime + DISP_TIME)
		{
			dispTime = 0;
			state = PvController.PvState.Waiting;
			UIManager.CreateExitButton(OnExitButtonClick);
		}
	}

	// 待機状態
	protected override void WaitingStateExec()
	{
		// ダメージ無効化通知（仕様未定）
		if(!NetManager.inst.isDamageAnnul)
		{
			// The damage flag is set while waiting; PlayingStateExec clears it again.
			NetManager.inst.isDamageAnnul = true;
		}

		// 脱出ボタン未生成の場合(メニューから脱出不可の為)
		if(!createdExitButton && !PlayerController.inst.isDead)
		{
			UIManager.CreateExitButton(OnExitButtonClick);
		}
		
			// 待機中表示
		if(countObj == null)
		{
			CountUICreate();
			StartButtonCreate();
		}

		MemberCountUICreate();
		int count_time = GetCountTime();

		// カウント終了
		if(count_time <= 0)
		{
			CountUIDelete();
			MemberCountUIDelete();
			state = PvController.PvState.Stundby;
		}
		// ゲーム待機中はカウントを進める
		else if(countLabel != null)
		{
			countLabel.text = DungeonControllerSuperClass.GetCountTimeMinutesText(count_time, false);
		}
	}

	protected override void StundbyStateExec()
	{
		// Runs every frame in Stundby and keeps the count and member UI cleared.
		CountUIDelete();
		MemberCountUIDelete();
	}

	// プレー中
	protected override void PlayingStateExec()
	{
		MemberCountUIDelete();

		// ダメージ無効化通知（仕様未定）
		if(NetManager.inst.isDamageAnnul)
		{
			NetManager.inst.isDamageAnnul = false;
		}

		// 脱出ボタン未生成の場合(メニューから脱出不可の為)
		if(!createdExitButton && !PlayerController.inst.isDead)
		{
			UIManager.CreateExitButton(OnExitButtonClick);
		}

		// 残り時間表示
		if(countObj == null)
		{
			CountUICreate();
		}
		int count_time = GetCountTime();
		// The label only shows the remaining play time; a zero count does not end play here, and
		// End comes from the finish notification.
		if(countLabel != null)
		{
			countLabel.text = DungeonControllerSuperClass.GetCountTimeMinutesText(count_time, false);
		}

		if(autoButton == null)
		{
			AutoButtonCreate();
		}
	}

	protected override void EndStateExec()
	{
		if(!createdExitButton && !PlayerController.inst.isDead)
		{
			UIManager.CreateExitButton(OnExitButtonClick);
		}

		// 残り時間表示
		if(m_finished_time > 0)
		{
			if(countObj == null)
			{
				CountUICreate();
			}
	
			if(countLabel != null)
			{
				countLabel.text = DungeonControllerSuperClass.GetCountTimeMinutesText(m_finished_time, false);
			}
		}

		if(autoButton == null)
		{
			AutoButtonCreate();
		}
	}

	protected override System.Collections.IEnumerator StartButtonExec(System.Action<bool> res)
	{

		var confirmWindow = GuildManager.CreateYesNoWindow((bool flag)=> { res(flag);}, StringTable.GetStringTable(StringTable.TableData.RAID_BOSS_START_CONFIRM_TITLE), StringTable.GetStringTable(StringTable.TableData.QUEST_START_CONFIRM_MESSAGE));
		while(confirmWindow)
		{
			// The confirm window is destroyed once the count UI is gone, for example after the
			// countdown ends.
			if(!countObj)
			{
				Object.DestroyImmediate(confirmWindow);
				break;
			}
			yield return null;
		}
	}

	protected override System.Collections.IEnumerator ExitButtonExec(System.Action<bool> res)
	{
		var confirmWindow = GuildManager.CreateYesNoWindow((bool flag) => { res(flag);}, StringTable.GetStringTable(StringTable.TableData.DUNGEON_EXIT_CONFIRM_TITLE), StringTable.GetStringTable(StringTable.TableData.DUNGEON_EXIT_CONFIRM_MESSAGE));
		while(confirmWindow)
		{
			//　マッチングがキャンセルされていたら消す
			if(countObj == null && state != PvController.PvState.End && state != PvController.PvState.Stundby)
			{
				Object.DestroyImmediate(confirmWindow);
				break;
			}
			yield return null;
		}
	}

	public override void ResponseNotify(PvpNotifyType in_type)
	{
		// スタート通知
		if(in_type == PvpNotifyType.PvpNotifyType_Start)
		{
			// On start, the count UI is rebuilt and the timer restarts from now for duration_sec;
			// the battle start UI appears only on the start floor.
			CountUIDelete();

			// スタートフロアだよ
			if(m_ChalleDunEle.start_floor_no == myRoomDetailInfo.floor_id)
			{
				BattleStartUICreate();
			}
			state = PvController.PvState.Playing;
			CountUICreate();
			SetCountTime(Time.unscaledTime, myRoomDetailInfo.duration_sec);

			// ステージに設置されている攻撃判定は無効化する
			PlayerController.inst.attackCollisionManager.Dispose();
			GameSystem.inst.attackCollisionManager.Dispose();
			foreach(var opc in OPCManager.inst)
			{
				opc.attackCollisionManager.Dispose();
			}
		}
		// エンド通知
		else if(in_type == PvpNotifyType.PvpNotifyType_Finish)
		{
			state = PvController.PvState.End;
		}
	}

	/// <summary>
	/// A static flag that outlives controllers; when true, the next ParticipantListSet keeps the
	/// main player's place in the list and clears the flag.
	/// </summary>
	public static bool m_IsAuthorFirstEnter = false;
}
