/*
 * Drives one technical-battle room through the PvState machine it inherits: creation, a waiting
 * countdown with a start button, standby, play with a timer and kill or remaining counters, a
 * result window, and exit. The static Create coroutine builds the single instance, picks its first
 * state and countdown from the room detail info, chooses the authority player, then applies the
 * room info. The per-state overrides create and remove the count, member and button UI, and toggle
 * NetManager's damage cancelling. Mob counts and rewards are written from outside through setters
 * and AddRewardItem. The static freeWayStartTime outlives any one instance and carries the FreeWay
 * timer into later rooms.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UGUI.DungeonController;
using UnityEngine.UI;
using UnityEngine.Events;
using UGUI;

public class TechBattleRoomController : DungeonControllerSuperClass
{
	/// <summary>
	/// Second count panel prefab, used instead of CountPanel2ndPath when the element is a multi
	/// rush.
	/// </summary>
	const string CountPanel2ndMultiRushPath = "UGUI/DungeonController/CountPanel2nd_MultiRush";

	// prfabは共通なのでメンバー表示要求は逐一
	bool _isMemberDisp = false;

	/// <summary>
	/// When set, ParticipantListSet keeps the local player in place for one call and then clears
	/// this flag.
	/// </summary>
	public static bool isAuthorFirstEnter = false;
	/// <summary>
	/// Unscaled time at which a FreeWay room began, or zero for other types; RoomInfoUpdate and the
	/// later-floor FreeWay case use it as the countdown base.
	/// </summary>
	static float freeWayStartTime = 0.0f;

	/// <summary>
	/// Makes sure EndStateExec starts the EndState coroutine only once.
	/// </summary>
	bool m_endStateStart = false;

	/// <summary>
	/// Looked up lazily in PlayingStateExec; Count2ndUICreate reads isMultiRush from it, so it must
	/// be set before that call.
	/// </summary>
	TechnicalBattleElement m_TechBattleElement;

	/// <summary>
	/// Total kills, my kills and remaining mobs, written through the setters below and only shown
	/// by PlayingStateExec.
	/// </summary>
	int m_MobKillCount = 0;
	int m_MobRemainCount = 0;
	int m_MobMyKillCount = 0;

	/// <summary>
	/// Cleared in Awake and filled by AddRewardItem.
	/// </summary>
	List<RewardInfo> m_rewardItemList = new List<RewardInfo>();

	public class RewardInfo
	{
		public RewardInfo(int id, int cnt, InventoryType inventory_type)
		{
			this.id = id;
			this.cnt = cnt;
			this.inventory_type = inventory_type;
		}

		public readonly int id;
		public readonly int cnt;
		public readonly InventoryType inventory_type;
	};

	public override DungeonControllerSuperClass.RoomType roomType
	{
		get { return RoomType.TechBattle; }	// TechBattle
	}

	protected override bool isMemberDisp
	{
		get
		{
			return _isMemberDisp;
		}
	}

	public override bool enableNameColorChange
	{
		get
		{
			return false;
		}
	}

	public override bool isWatching
	{
		get { return false; }
	}
	
	public override byte returnEntranceNo
	{
		get
		{
			return GameConstants.GetDungeonEntranceNo();
		}
	}
	
	/// <summary>
	/// Set by Count2ndUICreate and reset to null by Count2ndUIDelete.
	/// </summary>
	UGUI.DungeonController.CountPanel countPanel2nd { get; set; }

	protected override GameObject count2ndObj
	{					  
		get { return countPanel2nd ? countPanel2nd.gameObject : null; }
	}

	protected override Text count2ndLabel
	{
		// Read only after Count2ndUICreate, in PlayingStateExec.
		get { return countPanel2nd.countLabel; }
	}

	public int MobKillCount
	{
		set
		{
			m_MobKillCount = value;
		}
	}

	public int MobRemainCount
	{ 
		set
		{
			m_MobRemainCount = value;
		}
	}

	public int MobMyKillCount
	{
		set
		{
			m_MobMyKillCount = value;
		}
	}

	public List<RewardInfo> RewardItemList
	{
		get
		{
			return m_rewardItemList;
		}
	}
	
	public static TechBattleRoomController instance
	{
		get
		{
			return s_instance;
		}
	}
	static TechBattleRoomController s_instance = null;

	/// <summary>
	/// Returns at once if an instance already exists. A FreeWay element with floor_id above 1 is
	/// the third-tutorial case; it starts in Stundby and counts from the stored freeWayStartTime
	/// over duration_sec. For example, if an earlier floor started at 100s, the countdown base
	/// stays 100. Every other room goes to Create, or straight to Playing when there is no wait,
	/// and counts waitTime_sec from now.
	/// </summary>
	public static IEnumerator Create(PvpRoomDetailInfo _roomDetailInfo)
	{
		if ( TechBattleRoomController.instance != null )
		{
			yield break;
		}

		PvpRoomDetailInfo roomDetailInfo = _roomDetailInfo;

		GameObject obj = new GameObject("TechBattleRoomController");
		TechBattleRoomController controller = obj.AddComponent<TechBattleRoomController>();

		// Assigned before the null check; Awake also assigns it when AddComponent runs.
		TechBattleRoomController.s_instance = controller;
		if ( controller == null )
		{
			yield break;
		}

		TechnicalBattleElement elem = GlobalResources.instance.technicalBattleData.find(roomDetailInfo.any_master_id);

		bool isElementThirdTutorial = elem.type == (byte)TechnicalBattleElement.Type.FreeWay && roomDetailInfo.floor_id > 1;
		if ( isElementThirdTutorial == false )
		{
			if ( roomDetailInfo.waitTime_sec > 0 )
			{
				TechBattleRoomController.instance.state = PvController.PvState.Create;
				TechBattleRoomController.instance.waitMsg = StringTable.GetStringTable(StringTable.TableData.TECH_BATTLE_ROOM_WAIT_MESSAGE);
			}
			else
			{
				TechBattleRoomController.instance.state = PvController.PvState.Playing;
			}

			if ( elem.type == (byte)TechnicalBattleElement.Type.FreeWay )
			{
				freeWayStartTime = UnityEngine.Time.unscaledTime;
			}
			else
			{
				freeWayStartTime = 0.0f;
			}
		
			TechBattleRoomController.instance.SetCountTime(UnityEngine.Time.unscaledTime, roomDetailInfo.waitTime_sec);
		}
		else
		{
			TechBattleRoomController.instance.state = PvController.PvState.Stundby;

			if ( roomDetailInfo.waitTime_sec > 0 )
			{
				// Asks the server to start now; the result is ignored.
				CommonApi.PvpForceStart(
					delegate(ServerApiResult dst)
					{
					}
				);
			}
			else
			{
				TechBattleRoomController.instance.state = PvController.PvState.Playing;
			}

			TechBattleRoomController.instance.SetCountTime(freeWayStartTime, roomDetailInfo.duration_sec);
		}

		// Member display is shown only for multi or guild courses.
		controller._isMemberDisp = elem.isMultiCourse || elem.isGuildCourse;

		TechBattleRoomController.instance.ParticipantListSet(roomDetailInfo);

		TechBattleRoomController.instance.RoomInfoUpdate(roomDetailInfo);
	}

	protected override void Awake()
	{
		base.Awake();

		TechBattleRoomController.s_instance = this;

		m_rewardItemList.Clear();
    }

	protected override void Update()
	{
		base.Update();
	}

	void ParticipantListSet(PvpRoomDetailInfo _roomDetailInfo)
	{
		foreach ( PvpRoomPalyerInfo wk_info in _roomDetailInfo.playerInfoS )
		{
			this.participantList.Add(wk_info.character_no);
		}

		int my_playerNo = PlayerController.inst.fieldPlayer.playerNo;

		authorityPlayer = NetManager.inst.instRoomAuthorityPlayerNo;

		if ( authorityPlayer != 0 )
		{
			// NetManager内に保存しておいた権限プレイヤを更新しておく。
			NetManager.inst.instRoomAuthorityPlayerNo = 0;
		}
		else
		{
			if ( ! isAuthorFirstEnter )
			{
				// 自分以外に権限プレイヤを選択する。
				this.participantList.Remove(my_playerNo);

				// 権限放棄したプレイヤが最後尾に存在していると、次に入ってくるプレイヤが権限プレイヤになれなくなるので、末尾に追加して対応。
				this.participantList.Add(my_playerNo);
			}
			else
			{
				isAuthorFirstEnter = false;

				// 入室直後は権限プレイヤが自身なので以下処理をスキップする。
			}

			authorityPlayer = this.participantList[0];			// 権限プレイヤをリスト先頭に保存する。
		}
	}

	// 入った時と、どこかでルーム情報が更新された時に来る
	protected override void RoomInfoUpdate(PvpRoomDetailInfo _info)
	{
		// Runs the base update before the state checks below, which read myRoomDetailInfo.
		base.RoomInfoUpdate(_info);

		if ( state == PvController.PvState.Waiting )
		{
			SetCountTime(UnityEngine.Time.unscaledTime, myRoomDetailInfo.waitTime_sec);
			StartButtonCreate();
			MemberCountUICreate();
			UpdateMemberCountUI();
		}
		else if ( state == PvController.PvState.Playing )
		{
			if ( freeWayStartTime <= 0.0f )
			{
				// The play timer starts after the wait ends: with waitTime_sec 30 at 200s, the
				// base is 230.
				SetCountTime(myRoomDetailInfo.waitTime_sec + UnityEngine.Time.unscaledTime, myRoomDetailInfo.duration_sec);
			}
			else
			{
				SetCountTime(freeWayStartTime, myRoomDetailInfo.duration_sec);
			}
		}
	}

	// 開始ボタンの生成
	protected override void StartButtonCreate()
	{
		// Only the first listed player gets the button, or anyone once the room is full; it is
		// never built twice or without the count panel.
		if ( !countObj || startButton || (myRoomDetailInfo.playerInfoS[0].character_no != PlayerController.inst.fieldPlayer.playerNo && !myRoomDetailInfo.isMaxMember) )
		{
			return;
		}

		startButton = UGUI.UIUtil.CreateUI("UGUI/DungeonController/GameStartButton", null);
		UIManager.inst.mainUI.RegistPvpPanel(startButton);
		// Places the button just right of the count panel, using the panel's width.
		startButton.RectTransform().anchoredPosition = new Vector2(countObj.RectTransform().sizeDelta.x, 0f);
		startButton.GetComponent<Button>().onClick.AddListener(OnStartButtonClick);
		startButton.GetComponentInChildren<Text>().text = StringTable.GetStringTable(StringTable.TableData.DISPFLOW_ID_START_GAME);
	}

	// 作成状態
	protected override void CreateStateExec()
	{
		// The Create state lasts DISP_TIME past dispTime, then moves to Waiting.
		if ( Time.unscaledTime > dispTime + DISP_TIME )
		{
			dispTime = 0f;
			state = PvController.PvState.Waiting;
			CreateExitButton();
		}
	}

	// 待機中
	protected override void WaitingStateExec()
	{
		// Damage stays cancelled while waiting; PlayingStateExec turns it back on.
		if ( ! NetManager.inst.isDamageAnnul )
		{
			NetManager.inst.isDamageAnnul = true;
		}

		if ( ! createdExitButton && ! PlayerController.inst.isDead )
		{
			CreateExitButton();
		}

		if ( ! countObj )
		{
			CountUICreate();
			StartButtonCreate();
		}

		MemberCountUICreate();

		int time = GetCountTime();
		// Only a negative count ends the wait, so a count of zero is still shown;
		// ExitWaitStateExec ends at zero instead.
		if ( time < 0 )
		{
			CountUIDelete();
			MemberCountUIDelete();
			state = PvController.PvState.Stundby;
		}
		else
		{
			if ( countLabel != null )
			{
				countLabel.text = GetCountTimeMinutesText(time, false);
			}
		}
	}

	// 待機中
	protected override void StundbyStateExec()
	{
		CountUIDelete();
		MemberCountUIDelete();
	}

	// プレイ中
	protected override void PlayingStateExec()
	{
		if ( startButton )   Destroy(startButton);
		MemberCountUIDelete();

		if ( NetManager.inst.isDamageAnnul )
		{
			NetManager.inst.isDamageAnnul = false;
		}

		if ( ! createdExitButton && ! PlayerController.inst.isDead )
		{
			CreateExitButton();
		}

		CountUICreate();

		if ( m_TechBattleElement == null )
		{
			m_TechBattleElement = GlobalResources.instance.technicalBattleData.find(myRoomDetailInfo.any_master_id);
		}

		if ( m_TechBattleElement != null )
		{
			// Rush and BossRush show the remaining countdown plus kills; multi rush shows mine
			// over total, padded to four places, as in "   3/  12". Quick shows elapsed time and
			// mobs remaining, and every other type shows elapsed time only.
			if ( m_TechBattleElement.type == (byte)TechnicalBattleElement.Type.Rush || m_TechBattleElement.type == (byte)TechnicalBattleElement.Type.BossRush )
			{
				bool isMultiRush = m_TechBattleElement.isMultiRush;

				int time = GetCountTime();
				countLabel.text = GetCountTimeMinutesText(time, false);

				Count2ndUICreate();
				if ( isMultiRush )
				{
					count2ndLabel.text = string.Format("{0,4}/{1,4}{2}", m_MobMyKillCount, m_MobKillCount, StringTable.GetStringTable(StringTable.TableData.TECH_BATTLE_ROOM_BOSS_KILL_TEXT));
				}
				else
				{
					count2ndLabel.text = string.Format("{0,4}{1}", m_MobKillCount.ToString(), StringTable.GetStringTable(StringTable.TableData.TECH_BATTLE_ROOM_BOSS_KILL_TEXT));
				}
			}
			else if ( m_TechBattleElement.type == (byte)TechnicalBattleElement.Type.Quick )
			{
				float time = GetPlayCountTime();
				countLabel.text = TechBattleManager.GetCountTimeText(time);

				Count2ndUICreate();
				count2ndLabel.text = StringTable.GetStringTable(StringTable.TableData.TECH_BATTLE_ROOM_REMAIN_TEXT) + " " + m_MobRemainCount.ToString();
			}
			else
			{
				float time = GetPlayCountTime();
				countLabel.text = TechBattleManager.GetCountTimeText(time);
			}
		}
	}

	// 終了
	protected override void EndStateExec()
	{
		// EndStateExec can run again before the coroutine ends; the flag keeps a second one from
		// starting.
		if ( ! m_endStateStart )
		{
			m_endStateStart = true;
			StartCoroutine(EndState());
		}
	}

	// 退出待ち
	protected override void ExitWaitStateExec()
	{
		CountUICreate();

		int time = GetCountTime();
		// When the count reaches zero or less, the panel goes and the room is left.
		if ( time <= 0 )
		{
			CountUIDelete();
			state = PvController.PvState.Non;
			ExitExec();
        }
		else
		{
			if ( countLabel != null )
			{
				countLabel.text = GetCountTimeMinutesText(time, false);
			}
		}
	}


	// 通知のレスポンス
	public override void ResponseNotify(PvpNotifyType _type)
	{
		if ( _type == PvpNotifyType.PvpNotifyType_Start )
		{
			// On the start notice, the state becomes Playing and the play countdown restarts from
			// now.
			TechnicalBattleElement elem = GlobalResources.instance.technicalBattleData.find(myRoomDetailInfo.any_master_id);

			bool isElementThirdTutorial = elem.type == (byte)TechnicalBattleElement.Type.FreeWay && myRoomDetailInfo.floor_id > 1;

			state = PvController.PvState.Playing;
			if ( isElementThirdTutorial == false )
			{
				BattleStartUICreate();
			}

			CountUICreate();
			SetCountTime(UnityEngine.Time.unscaledTime, myRoomDetailInfo.duration_sec);

			if ( elem.type == (byte)TechnicalBattleElement.Type.FreeWay )
			{
				// A first-floor FreeWay records its start time for later floors; a later floor
				// overrides the countdown with that stored time.
				if ( isElementThirdTutorial == false )
				{
					freeWayStartTime = UnityEngine.Time.unscaledTime;
				}
				else
				{
					SetCountTime(freeWayStartTime, myRoomDetailInfo.duration_sec);
				}
			}

			// IN中断対策 自分のCollision情報を削除
			PlayerController.inst.attackCollisionManager.Dispose();
			// Clears the attack collision data of the local player, the game system and each other
			// player.
			GameSystem.inst.attackCollisionManager.Dispose();
			foreach ( FieldPlayerController fpc in OPCManager.inst )
			{
				fpc.attackCollisionManager.Dispose();
			}
		}
		else if ( _type == PvpNotifyType.PvpNotifyType_Finish )
		{
			state = PvController.PvState.End;
		}
		else if ( _type == PvpNotifyType.PvpNotifyType_Stop )
		{
			ExitStart();
		}
	}

	// 「開始する？」
	protected override IEnumerator StartButtonExec(System.Action<bool> _res)
	{
		GameObject obj = GuildManager.CreateYesNoWindow((flag) => _res(flag)
			, StringTable.GetStringTable(StringTable.TableData.WINDOW_RAID_WAITING_ROOM_START_TITLE)
			, StringTable.GetStringTable(StringTable.TableData.TECH_BATTLE_ROOM_DUNGEON_START_BODY),
			GameConstants.UI_ROOT_PATH);
		// Checks every frame and closes the window at once if the count panel disappears.
		while ( obj )
		{
			if ( !countObj )
			{
				Object.DestroyImmediate(obj);
				break;
			}
			yield return null;
		}
		yield break;
	}

	// 「退出する？」
	protected override IEnumerator ExitButtonExec(System.Action<bool> _res)
	{
		GameObject obj = GuildManager.CreateYesNoWindow((flag) => _res(flag)
			, StringTable.GetStringTable(StringTable.TableData.TECH_BATTLE_ROOM_DUNGEON_EXIT_TITLE)
			, StringTable.GetStringTable(StringTable.TableData.TECH_BATTLE_ROOM_DUNGEON_EXIT_BODY),
			GameConstants.UI_ROOT_PATH);
		while ( obj )
		{
			// Same as the start prompt, except that the window stays open in Stundby even without
			// a count panel.
			if ( !countObj && state != PvController.PvState.Stundby )
			{
				Object.DestroyImmediate(obj);
				break;
			}
			yield return null;
		}
		yield break;
	}

	/// <summary>
	/// カウント2のUIの生成
	/// カウント1が生成されている時のみ生成
	/// </summary>
	protected override void Count2ndUICreate()
	{
		// Needs the first count panel and builds the second only once.
		if ( !countObj || count2ndObj )
		{
			return;
		}

		bool isMultiRush = m_TechBattleElement.isMultiRush;
		countPanel2nd = UGUI.UIUtil.CreateUI<CountPanel>(isMultiRush ? CountPanel2ndMultiRushPath : CountPanel2ndPath, null);
		UIManager.inst.mainUI.RegistPvpPanel(countPanel2nd.gameObject);
	}

	/// <summary>
	/// カウント2のUIの削除
	/// 　1削除前の保険
	/// </summary>
	protected override void Count2ndUIDelete()
	{
		// マルティバトルにおいて、途中接続者の場合はこのUIが存在しないかもしれないのでnull時のチェックを行うようにした。
		if ( count2ndObj )
		{
			Destroy(count2ndObj);
			countPanel2nd = null;
		}
	}

	// 退室ボタンの生成
	void CreateExitButton()
	{
		UIManager.CreateExitButton(OnExitButtonClick, StringTable.GetStringTable(StringTable.TableData.TECH_BATTLE_ROOM_DUNGEON_EXIT_BUTTON));
	}

	/// <summary>
	/// Elapsed seconds since countStartTime: a start of 100 and a time of 145.5 give 45.5.
	/// </summary>
	float GetPlayCountTime()
	{
		return ( UnityEngine.Time.unscaledTime - countStartTime );
	}

	// 終了演出
	IEnumerator EndState()
	{
		// メインUIを非表示にする
		UIManager.MainUIVisible = false;

		TechBattleResultWindow resultWindow = TechBattleResultWindow.Create( myRoomDetailInfo.any_master_id );

		// A destroyed Unity object compares equal to null, so this waits until the result window
		// closes.
		while ( resultWindow != null )
		{
			yield return null;
		}

		ExitExec();
	}

	public void AddRewardItem(int itemNo, int cnt, InventoryType inventoryType)
	{
		// Added after the Awake clear, in call order, with no merging of duplicate ids.
		m_rewardItemList.Add(new RewardInfo(itemNo, cnt, inventoryType));
	}
}
