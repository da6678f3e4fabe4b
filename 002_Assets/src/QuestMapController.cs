/*
 * Runs one quest room as a state machine through its per-state handlers: Create holds for
 * DISP_TIME and then enters Waiting, the lobby with an entry countdown, a start button and an
 * optional rescue request. Stundby follows once that countdown runs out, and Playing follows the
 * server's start notice, showing time left and enemies left. End reserves the clear and opens an
 * exit portal, and ExitWait exits when its 300-second countdown ends. Create builds the single
 * instance, and Init fills participantList and the authority player before RoomInfoUpdate sets the
 * timers. Start launches ReturnCheck, which can send the player back to the entrance.
 */
using System.Collections;
using UnityEngine;
using static UGUI.DungeonController.PvController;

public class QuestMapController : DungeonControllerSuperClass
{
	//----------------------クラス定義--------------------------

	// パーティシステム対応のため追加
	public enum ReturnType{
		Forcing			= 0,
		Own				= 1,
		Participants	= 2,
	}

	// パーティシステム対応のため追加
	public static bool isAuthorFirstEnter = false;

	//----------------------プロパティ--------------------------

	public static QuestMapController instance { get; private set; }

	// ルーム名に対する挑戦中のプレイヤー数
	// パーティシステム対応のため追加
	public int ParticipantNum { get { return participantList.Count; } }
	/// <summary>
	/// Fixed once in Init from the rescueable quest table.
	/// </summary>
	public bool IsRescueable { get { return isRescueable; } }

	//ルーム種類(クエストのみ)
	override public RoomType roomType { get { return RoomType.QuestMap; } }
	
	//参加者表示を行うか
	//パーティシステム対応のため参加者リストは非表示
	protected override bool isMemberDisp { get { return false; } }
	//キャラクター毎のカラー変更
	public override bool enableNameColorChange { get { return false; } }

	public override bool isWatching { get { return false; } }

	public override byte returnEntranceNo
	{
		get
		{
			// An event special-defence quest returns to entrance 7; any other quest returns to 6,
			// including while m_quest is still null.
			return (m_quest != null && m_quest.isEventSplDefQuest) ? QUEST_MAP_EVENT_ENTRANCE_NO : QUEST_MAP_ENTRANCE_NO;
		}
	}

	//----------------------メンバ変数--------------------------

	// クエストクリアからの終了処理か
	private bool							m_endStateStart		= false;

	//出口待ち時間
	private readonly float					EXIT_WAIT_TIME		= 300f;
	//クエスト進行用入口No
	private readonly byte					QUEST_MAP_ENTRANCE_NO			= 6;
	//スペシャルディフェンスクエスト進行用入り口No
	private readonly byte					QUEST_MAP_EVENT_ENTRANCE_NO		= 7;
	/// <summary>
	/// Refreshed on every RoomInfoUpdate; EndState reads its portal position and quest id.
	/// </summary>
	private QuestElement					m_quest		= null;

	// 救難要請
	private RescueBoard.Ctrl.RescueRequestController	rescueRequestCtrl	= null;
	/// <summary>
	/// True when the room's master id has an entry in the rescueable quest data.
	/// </summary>
	private bool										isRescueable		= false;

	// 敵数カウンター
	private int	remainingCount	= 0;
	/// <summary>
	/// Both counts come only from ReceiveEnemyCountNotify and are shown as remaining over max.
	/// </summary>
	private int	maxCount		= 0;

	//----------------------メソッド--------------------------

	/// <summary>
	/// クエストマップコントローラ生成
	/// ルーム詳細情報から生成
	/// </summary>
	public static IEnumerator Create( PvpRoomDetailInfo _roomDetailInfo )
	{
		// Keeps a single controller: a second Create while one exists builds nothing.
		if ( instance != null )
		{
			yield break;
		}

		var obj = new GameObject("QuestMapController");
		// AddComponent runs Awake, which also assigns instance, before Init is called.
		instance = obj.AddComponent<QuestMapController>();
		instance.Init(_roomDetailInfo);
	}

	/// <summary>
	/// 初期設定
	/// </summary>
	void Init( PvpRoomDetailInfo _roomDetailInfo )
	{
		PvpRoomDetailInfo roomDetailInfo = _roomDetailInfo;

		RescueableQuestElement rescueableQuest = GlobalResources.instance.rescueableQuestData.find( _roomDetailInfo.any_master_id );
		isRescueable = ( rescueableQuest != null );

		// Must come before RoomInfoUpdate, which compares participantList.Count with maximum_join.
		ParticipantListSet( roomDetailInfo );

		// With a positive wait this lobby countdown stands; with zero the state becomes Playing
		// and RoomInfoUpdate replaces it.
		SetCountTime( Time.unscaledTime, roomDetailInfo.waitTime_sec );
		if( roomDetailInfo.waitTime_sec > 0 )
		{
			//更新チェック
			state		= PvState.Create;
			waitMsg 	= StringTable.GetStringTable( StringTable.TableData.BTN_ENTRY_WAIT );
		}
		else
		{
			//ゲーム更新チェック
			state = PvState.Playing;
		}
		//ルーム情報初期化
		RoomInfoUpdate(roomDetailInfo);
	}

	protected override void Awake()
	{
		base.Awake();
		// Also registers a controller that was placed without going through Create.
		instance = this;
	}

	protected override void Start()
	{
		base.Start();

		// Init has already filled the participant list by now, so ReturnCheck sees it.
		StartCoroutine( ReturnCheck() );
	}

	void OnDestroy()
	{
		// 救難要請削除
		if( rescueRequestCtrl )
		{
			DestroyRescueCtrl();
		}
	}

	// 帰還チェック
	private IEnumerator ReturnCheck()
	{
		// The two checks run once, two seconds after Start.
		yield return new WaitForSeconds(2.0f);
		//救援要請じゃないのに入っている場合は返す。
		if( isRescueable == false && 
			PartyManager.inst.IsPartyAffiliation() == false && 
			AuthorityPlayer != NetManager.inst.mainPlayer.playerNo )
		{
			// Forcing applies when the quest takes no rescue, the player is in no party and is not
			// the authority player.
			ReturnEntrance( ReturnType.Forcing );
		}
		//入れる人数が少ない場合は返す。
		if( myRoomDetailInfo.maximum_join < participantList.Count )
		{
			// Participants applies when more players are present than maximum_join allows.
			ReturnEntrance( ReturnType.Participants );
		}
	}

	protected override void Update()
	{
		base.Update();
	}

	/// <summary>
	/// パーティメンバーリスト取得
	/// </summary>
	private void ParticipantListSet( PvpRoomDetailInfo _roomDetailInfo )
	{
		// Collects each player's character_no.
		foreach( PvpRoomPalyerInfo player in _roomDetailInfo.playerInfoS )
		{
			participantList.Add( player.character_no );
		}

		int playerNo = PlayerController.inst.fieldPlayer.playerNo;

		// A nonzero value is an authority handed over from the previous room; it is reset to 0 so
		// it is consumed once.
		authorityPlayer = NetManager.inst.instRoomAuthorityPlayerNo;
		if( authorityPlayer != 0 )
		{	//権限を引き継いだとき
			NetManager.inst.instRoomAuthorityPlayerNo = 0;
		}
		else
		{
			if( !isAuthorFirstEnter )
			{
				// Moves the own number to the end (Remove does nothing if absent). Example: list
				// [5, 9], own 5 gives [9, 5], so 9 becomes authority.
				participantList.Remove( playerNo );
				participantList.Add( playerNo );
			}
			else
			{
				// The first-enter flag is one-shot; the list order is kept, so the first listed
				// player becomes authority.
				isAuthorFirstEnter = false;
			}

			authorityPlayer = participantList[0];
		}

	}

	/// <summary>
	/// ルーム情報更新
	/// </summary>
	/// <param name="_info"></param>
	protected override void RoomInfoUpdate( PvpRoomDetailInfo _info )
	{
		//メンバーリスト用にいったん情報を保存
		base.RoomInfoUpdate( _info );

		// ルームに参加している人数が最大参加人数以上になったら救難募集を削除
		if( participantList.Count >= _info.maximum_join )
		{
			// A full room stops advertising for rescue.
			DestroyRescueCtrl();
		}

		m_quest = GlobalResources.instance.questData.find(_info.any_master_id);

		// In the lobby the countdown restarts from now with waitTime_sec; in Playing its start is
		// pushed waitTime_sec ahead of now and it runs duration_sec.
		if (state == PvState.Waiting)
		{
			//クエストの入場可能時間は再使用化でカウント合わせる
			SetCountTime(Time.unscaledTime, myRoomDetailInfo.waitTime_sec);
			//スタートボタンの作成
			StartButtonCreate();
		}else if( state == PvState.Playing ){
			//ここのロビーの時間が経過しないと入れないので入場までの時間は（cast_sec + waitstart_sec)から（duration_sec+時間)までとする
			SetCountTime(myRoomDetailInfo.waitTime_sec + Time.unscaledTime, myRoomDetailInfo.duration_sec);
		}
	}

	/// <summary>
	/// ゲーム準備中更新
	/// </summary>
	protected override void CreateStateExec()
	{
		//演出用カウントが終了時準備中更新
		if (Time.unscaledTime > dispTime + DISP_TIME)
		{
			dispTime	= 0.0f;
			state = PvState.Waiting;

			// The exit button appears as the lobby opens.
			CreateExitButton();
		}
	}

	/// <summary>
	/// ロビー中更新
	/// </summary>
	protected override void WaitingStateExec()
	{
		if( NetManager.inst.isDamageAnnul == false )
		{
			// Damage is off in the lobby; PlayingStateExec turns it back on.
			NetManager.inst.isDamageAnnul = true;
		}
		
		// Recreated whenever missing while the player is alive.
		if( createdExitButton == false && !PlayerController.inst.isDead)
		{
			CreateExitButton();
		}

		//カウント用UI作成
		if (countObj == null)
		{
			// A null countObj guards the one-time setup of count UI, start button and rescue
			// request.
			CountUICreate();
			//スタートボタンの作成
			StartButtonCreate();

			//authorityPlayerが自分だったら募集
			if( AuthorityPlayer == PlayerController.inst.fieldPlayer.playerNo && !rescueRequestCtrl && isRescueable )
			{
				// Only the authority player posts a request, only for rescueable quests, and only
				// while none exists.
				rescueRequestCtrl = RescueBoard.Ctrl.RescueRequestController.Create( myRoomDetailInfo.room_uid );
			}
		}

		//カウント取得
		int count = GetCountTime();
		//カウント終了時時戦闘中へ
		if (count < 0)
		{
			// The lobby ends when the count goes negative; ExitWait instead ends at zero.
			DestroyImmediate(countObj);
			//クエストの入場可能時間を過ぎた
			state = PvState.Stundby;
		}
		else
		{
			//カウントUI更新
			if (countLabel != null)
			{
				countLabel.text = GetCountTimeMinutesText(count);
			}
		}
	}

	/// <summary>
	/// 戦闘準備中更新
	/// </summary>
	protected override void StundbyStateExec()
	{
		//カウント用UI削除
		if (countObj != null)
		{
			DestroyImmediate(countObj);
		}
		// Standby removes the countdown and the rescue request.
		DestroyRescueCtrl();
	}

	//戦闘中更新
	protected override void PlayingStateExec()
	{
		//開始ボタン削除
		if( startButton != null )
		{
			// Playing clears lobby leftovers each frame: start button and rescue request.
			Destroy( startButton );
		}
		DestroyRescueCtrl();
		
		if( createdExitButton == false && !PlayerController.inst.isDead )
		{
			CreateExitButton();
		}

		//カウント用UI作成
		if (countObj == null)
		{
			CountUICreate();
		}
		Count2ndUICreate();
		// Refreshes the enemy line each frame from the last notified counts.
		UpdateEnemyCountText();

		if (autoButton == null)
		{
			AutoButtonCreate();
		}

		//カウント取得
		int count = GetCountTime();
		countLabel.text = GetCountTimeMinutesText(count);

		//ボス演出中は帰還ストーンを使って脱出できないようにする
		if (m_isBossStage && m_bossWarningObj != null)
		{
			// Damage stays annulled while the boss warning object exists and is enabled on the
			// first frame after it is gone.
			return;
		}

		if (NetManager.inst.isDamageAnnul)
		{
			NetManager.inst.isDamageAnnul = false;
		}
	}
	
	/// <summary>
	/// 戦闘終了更新
	/// </summary>
	protected override void EndStateExec()
	{
		if( !m_endStateStart )
		{
			m_endStateStart = true;
			// The flag is never reset, so EndState starts once per controller.
			StartCoroutine(EndState());
		}
	}

	/// <summary>
	/// 出口待ち更新
	/// </summary>
	protected override void ExitWaitStateExec()
	{
		//カウント用UI作成
		if( countObj == null )
		{
			CountUICreate();
		}

		//カウント取得
		int count = GetCountTime();
		//カウント終了後、退場処理開始
		if (count <= 0)
		{
			DestroyImmediate(countObj);
			// Leaving ExitWait before ExitExec stops this handler from running again.
			state = PvState.Non;
			ExitExec();
		}
		else
		{
			//カウントUI更新
			if (countLabel != null)
			{
				countLabel.text = GetCountTimeMinutesText(count);
			}
		}
	}

	public override void ResponseNotify(PvpNotifyType _type)
	{
		switch(_type)
		{
		// 戦闘開始
		case PvpNotifyType.PvpNotifyType_Start:
			state = PvState.Playing;
			BattleStartUICreate();
			CountUICreate();
			AutoButtonCreate();
			// サーバ側で戦闘開始指示から遅延させて戦闘開始にしているためここは残り時間表示のみでOK
			SetCountTime(Time.unscaledTime, myRoomDetailInfo.duration_sec);
			Count2ndUICreate();
			UpdateEnemyCountText();

			// ロビー中のコリジョン残りを破棄して戦闘開始したフレームから判定させる
			PlayerController.inst.attackCollisionManager.Dispose();
			// Own, system and every other player's collision managers are disposed so no lobby hit
			// carries into battle.
			GameSystem.inst.attackCollisionManager.Dispose();
			foreach (var op in OPCManager.inst)
			{
				op.attackCollisionManager.Dispose();
			}

			break;
		// 戦闘終了
		case PvpNotifyType.PvpNotifyType_Finish:
			state = PvState.End;
			break;
		// 退室
		case PvpNotifyType.PvpNotifyType_Stop:
			// Stop leaves the room immediately, whatever the state.
			ExitStart();
			break;
		}
	}

	//スタートボタン押したときの処理
	protected override IEnumerator StartButtonExec(System.Action<bool> _res)
	{
		GameObject _obj = GuildManager.CreateYesNoWindow(
			(flag) =>
			{
				_res(flag);
			},
			StringTable.GetStringTable(StringTable.TableData.BTN_ENTER),
			StringTable.GetStringTable(StringTable.TableData.BTN_ENTRY_ED),
			GameConstants.UI_ROOT_PATH
		);

		// Polls the open window each frame and closes it once the count UI is gone.
		while( _obj )
		{
			if( countObj == null )
			{
				DestroyImmediate( _obj );
				break;
			}
			yield return null;
		}
	}

	protected override IEnumerator ExitButtonExec( System.Action<bool> _res )
	{
		GameObject _obj = GuildManager.CreateYesNoWindow(
			(flag) =>
			{
				_res(flag);
			},
			StringTable.GetStringTable(StringTable.TableData.BTN_QUEST_END),
			StringTable.GetStringTable(StringTable.TableData.BTN_QUEST_END_MESSAGE),
			GameConstants.UI_ROOT_PATH
		);

		while( _obj )
		{
			// The exit window stays open in Standby even though its count UI was destroyed there.
			if( countObj == null && state != PvState.Stundby )
			{
				DestroyImmediate( _obj );
				break;
			}
			yield return null;
		}
	}

	//フィールドプレイヤーの終了ボタン生成
	private void CreateExitButton()
	{
		UIManager.CreateExitButton(OnExitButtonClick,
			StringTable.GetStringTable(StringTable.TableData.BTN_QUEST_RETIRE));
	}

	//終了UI処理
	private IEnumerator EndState()
	{
		// Waits for the clear reservation before opening the portal, shows the return-stone
		// message (300 s shown as 5 minutes), starts the exit countdown, re-shows the result,
		// checks quest progress, then hands over to ExitWait.
		UIManager.DestroyExitButton();
		DestroyRescueCtrl();

		//クエスト終了金額反映のためにリザーブ
		yield return CommonApi.QuestClearReserveStart((QuestClearReserveResponse _response) => {}, myRoomDetailInfo.any_master_id);
		
		//出口が有効になる
		SceneManager.portalManager.AddNewMapQuestPortal(m_quest.portalPos, NetManager.inst.LastEnteredFieldNo, returnEntranceNo);

		//帰還ストーンとメッセージの表示
		UGUI.InformTextWindow.ShowText( string.Format( StringTable.GetStringTable(StringTable.TableData.USE_STONE_MESSAGE), EXIT_WAIT_TIME / 60.0f ), true );

		//退出時間の設定
		SetCountTime( Time.unscaledTime, EXIT_WAIT_TIME );
		
		//リザルトを再表示する
		BattleFinishUICreate();
		
		// クエスト進捗のチェック
		if( m_quest.quest_id == SceneManager.questProgressManager.progressQuestId )
		{
			SceneManager.questProgressManager.CurrentProgressClearCheck();
		}

		//次回更新へ移行する
		state = PvState.ExitWait;
	}

	/// <summary>
	/// パーティメンバーがいなくなった場合の退場処理
	/// </summary>
	public IEnumerator CheckReturnEntrance()
	{
		// With one or no participants nothing happens; with two or more the player returns as Own.
		if( participantList.Count <= 1 )
		{
			yield break;
		}

		ReturnEntrance( ReturnType.Own );
	}

	/// <summary>
	/// 帰還
	/// </summary>
	/// <param name="type"></param>
	public void ReturnEntrance( ReturnType type )
	{
		// A type outside the three cases shows an empty message.
		string message = string.Empty;
		switch( type )
		{
		//パーティがいないのにマップに入った。
		case ReturnType.Forcing:
			message = StringTable.GetStringTable(StringTable.TableData.MESSAGE_RETURN_NO_RES);
			break;

		//自分がパーティから離脱
		case ReturnType.Own:
			message = StringTable.GetStringTable(StringTable.TableData.MESSAGE_RETURN_OWN);
			break;
		
		//人数制限で入れなかった
		case ReturnType.Participants:
			message = StringTable.GetStringTable(StringTable.TableData.MESSAGE_RETURN_OTHER_CNT);
			break;
		}

		UIManager.MainUIVisible = false;
		OkWindowExec win = OkWindowExec.Create(
			(res) => {
				// Whatever the OK window returns, the player leaves.
				ExitStart();
			},
			StringTable.GetStringTable(StringTable.TableData.BTN_QUEST_END),
		 	message
		);
	}
	
	// 募集削除
	private void DestroyRescueCtrl()
	{
		if( rescueRequestCtrl )
		{
			// Detached first, since Destroy only takes effect later in the frame.
			rescueRequestCtrl.transform.parent	= null;
			GameObject.Destroy( rescueRequestCtrl.gameObject );
			// Cleared so the rescue checks elsewhere see no request.
			rescueRequestCtrl						= null;
		}
	}

	public override void ReceiveEnemyCountNotify( int _remainingCount, int _maxCount ) 
	{
		// Stored so later UpdateEnemyCountText calls can show them even if the label does not
		// exist yet.
		remainingCount	= _remainingCount;
		maxCount		= _maxCount;
		UpdateEnemyCountText();
	}
	
	private void	UpdateEnemyCountText()
	{
		// The label exists only after Count2ndUICreate.
		if( count2ndLabel )
		{
			count2ndLabel.text	= string.Format( StringTable.GetStringTable( StringTable.TableData.BTN_ENEMY_NUM ), remainingCount, maxCount );
		}
	}
}
