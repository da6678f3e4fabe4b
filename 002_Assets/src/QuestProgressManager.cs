/*
 * Tracks the player's accepted quests and one focused quest whose progress is shown in a panel.
 * Callers reserve a check with a delay, and Update starts UpdateQuestInfomation once that delay
 * has passed. That coroutine refetches the accept list and runs the reserved task, which works out
 * each quest's progress, reports it to the quest manager and menu icon, and rebuilds the focused
 * quest through SetQuestData. The focused quest's state lives in one shared ProgressInfo. The
 * Set/Add methods change it in place, then call CurrentProgressClearCheck and notify
 * onUpdateCurrentQuestProgress. The focused quest id is kept in PlayerPrefs per player number.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

public class QuestProgressManager : MonoBehaviour
{
	//------------------------------------------------------------------------
	// member
	//------------------------------------------------------------------------
	private readonly string	QUEST_SAVE_KEY = "ViewQuestID";
	public const string FIRST_DISP_KEY = "INFO_PANEL_DISP";

	/// <summary>
	/// Records which caller reserved a check; CheckQuestProgress rebuilds the focused quest's panel
	/// data only for DEFAULT and ACHIEVEMENT reservations.
	/// </summary>
	public enum RESERVE_TYPE
	{
		DEFAULT = 0,
		COLLECT,
		DEFEAT,
		ACHIEVEMENT,
	}
	//------------------------------------------------------------------------
	// member variable
	//------------------------------------------------------------------------
	private delegate IEnumerator CheckQuestProgressTask( List<QuestAcceptInfo> acceptList, RESERVE_TYPE type );

	/// <summary>
	/// Listeners always receive the same ProgressInfo instance, which is changed in place rather
	/// than replaced.
	/// </summary>
	public class UpdateEvent : UnityEvent<ProgressInfo> { }
	UpdateEvent		_onUpdateCurrentQuestProgress = new UpdateEvent();

	/// <summary>
	/// Non-null means a check is reserved; a second reservation before it runs overwrites the time,
	/// type and task, so the last one wins.
	/// </summary>
	private CheckQuestProgressTask	CheckTask;
	/// <summary>
	/// Compared against Time.unscaledTime, so the delay is not stretched or paused by
	/// Time.timeScale.
	/// </summary>
	private float					checkProgressWaitTime;
	private List<QuestAcceptInfo>	currentQuestAcceptList = new List<QuestAcceptInfo>();
	/// <summary>
	/// Quests found cleared while the main UI was hidden; Update shows their popups and empties the
	/// list once the main UI is visible again.
	/// </summary>
	private List<QuestElement>		waitPopUpQuestList;
	private RESERVE_TYPE			reserveType;
	
	/// <summary>
	/// True while UpdateQuestInfomation is running; it stops Update from starting a second run and
	/// stops RemoveAcceptQuest from editing the list mid-check.
	/// </summary>
	public bool 					isCheckNow { private set; get; }

	//------------------------------------------------------------------------
	// embedded class
	//------------------------------------------------------------------------
	public class ProgressInfo
	{
		/// <summary>
		/// A struct, so the arrays below hold values; writing arr[i].Value changes the element in
		/// place because array elements are variables, not copies.
		/// </summary>
		public struct Pair<TKey, TValue>
		{
			public Pair( TKey key, TValue value ) { Key = key; Value = value; }

			public TKey Key { get; set; }
			public TValue Value { get; set; }
		}

		public QuestElement element;
		public QuestAcceptInfo acceptInfo;
		public Pair<Monster, int>[] mobDefeatCounts;
		public Pair<ItemElement, int>[] itemCollectCounts;
		public Pair<AchievementElement, bool>[] achieveClears;

		public bool isCleared = false;

		/// <summary>
		/// Resets the instance to mean no focused quest while keeping the same object, so
		/// references held by listeners stay valid.
		/// </summary>
		public void Delete()
		{
			element = null;
			acceptInfo = default;
			mobDefeatCounts = null;
			itemCollectCounts = null;
			achieveClears = null;
			isCleared = false;
		}
		/// <summary>
		/// With a focused quest, opens the quest list at that quest. Otherwise, once the tutorial
		/// is done, it hides the main UI and asks yes/no. Every no or failed-lookup path shows the
		/// main UI again, and only a successful lookup leaves it hidden for the map change.
		/// </summary>
		public void OpenDetail()
		{
			if( element != null )
			{
				OpenDetail(element.quest_id);
			}
			else if( NetManager.inst.isCompleteTutorial )
			{
				UIManager.MainUIVisible = false;

				var win = YesNoWindow.Create();
				win.SetText(StringTable.GetStringTable((StringTable.TableData)2952), StringTable.GetStringTable((StringTable.TableData)2953));
				win.SetButtonText(StringTable.GetStringTable((StringTable.TableData)12), StringTable.GetStringTable((StringTable.TableData)13));

				win.ResFunc = res =>
				{
					if (res)
					{
						var constData = GlobalResources.instance.constData.Find("DestinationNpcFromProgressPanel");
						// Uses the first value of the const entry as the NPC id, and 240 when the
						// entry is missing; the value must parse as an integer or int.Parse
						// throws.
						var destinationNpcFromProgressPanel = constData != null ? int.Parse(constData.value[0]) : 240;
							
						var npcElem = GlobalResources.instance.npcData.find(destinationNpcFromProgressPanel);
						if (npcElem == null)
						{
							UIManager.MainUIVisible = true;
							return;
						}

						var fieldElem = GlobalResources.instance.fieldData.find(npcElem.fieldNo);
						if (fieldElem == null)
						{
							UIManager.MainUIVisible = true;
							return;
						}

						QuestUtil.QuestReportMapChange(npcElem);
					}
					else
					{
						UIManager.MainUIVisible = true;
					}
				};
			}
		}
		/// <summary>
		/// Creates the accept-list window under the UI root and tells its list which quest to
		/// preselect.
		/// </summary>
		public void OpenDetail(int questID)
		{
			GameObject	uiObj = CommonApiBase.CreateUi(GameConstants.UI_ROOT_PATH, "ui/QuestWindow/AcceptQuestListWindow");
			QuestAcceptListWindow SelfWindow = uiObj.transform.Find("QuestListWindow").gameObject.GetComponent<QuestAcceptListWindow>();
			SelfWindow.DefaultQuestID = questID;
		}
	}
	//------------------------------------------------------------------------
	// property
	//------------------------------------------------------------------------
	public ProgressInfo		currentQuestProgressInfo{ private set; get; }
	/// <summary>
	/// Gives -1 when no quest is focused; this value is both compared against accept ids and
	/// written by SaveQuestID.
	/// </summary>
	public int				progressQuestId { get { return currentQuestProgressInfo.element != null ? currentQuestProgressInfo.element.quest_id : (-1); } }
	public virtual UpdateEvent	onUpdateCurrentQuestProgress
	{
		get
		{ 
			return _onUpdateCurrentQuestProgress;
		}
	}
	public List<QuestAcceptInfo>	QuestAcceptList { get { return currentQuestAcceptList; } }
	//------------------------------------------------------------------------
	// 実装
	//------------------------------------------------------------------------

	public QuestAcceptInfo? FindQuestAcceptInfo(int questId)
	{
		// Linear search of the last fetched accept list, returning the first match; null when
		// there is no match or while a check has the list cleared.
		foreach(var quest in currentQuestAcceptList)
		{
			if (quest.quest_id == questId)
			{
				return quest;
			}
		}

		return null;
	}

	//---------------------------------------
	// 初期化・更新
	//---------------------------------------
	private void Awake()
	{
		waitPopUpQuestList	 = new List<QuestElement>();
		currentQuestProgressInfo	 = new ProgressInfo();
	}

	private void Update()
	{
		// Popups are held back while the main UI is hidden and flushed all at once on the first
		// frame it is visible.
		if( 0 < waitPopUpQuestList.Count && UIManager.MainUIVisible )
		{
			for( int i = 0; i < waitPopUpQuestList.Count; i++ )
			{
				QuestUtil.CheckQuestAchievementPopUp( waitPopUpQuestList[ i ] );
			}

			waitPopUpQuestList.Clear();
		}

		// Nothing reserved, or a check is already running.
		if( CheckTask == null || isCheckNow )
		{
			return;
		}

		if( ( SceneManager.currentField != null && SceneManager.currentField.field_rule == FieldVsRule.COLOSSEUM ) 
		|| !GameSystem.inst.guideLineManager.ShouldDoCheckQuestProgress() )
		{
			// Example: reserving with waitTime 2 at unscaled time 10 starts the check on the first
			// frame after time 12.
			if( checkProgressWaitTime < Time.unscaledTime )
			{
				StartCoroutine( UpdateQuestInfomation() );
			}
		}
	}
	//---------------------
	// クエストチェックの予約
	//---------------------

	/// <summary>
	/// クエストの達成状況更新のチェックを予約
	/// </summary>
	/// <param name="waitTime">予約するまでの遅延秒数</param>
	/// <param name="type">どこから呼ばれたか</param>
	public void ReservationQuestProgressCheck( float waitTime, RESERVE_TYPE type = RESERVE_TYPE.DEFAULT )
	{
		// Shared with ReservationAchieveQuestProgressCheck: both overwrite the same time, type and
		// task fields.
		checkProgressWaitTime	= Time.unscaledTime + waitTime;
		reserveType				= type;
		CheckTask				= CheckQuestProgress;
	}

	/// <summary>
	/// 実績系クエストの達成状況更新のチェックを予約
	/// </summary>
	/// <param name="waitTime">予約するまでの遅延秒数</param>
	public void ReservationAchieveQuestProgressCheck( float waitTime )
	{
		checkProgressWaitTime	= Time.unscaledTime + waitTime;
		reserveType				= RESERVE_TYPE.ACHIEVEMENT;
		// Only the achievement clear list is fetched by this task, which makes it lighter than
		// CheckQuestProgress.
		CheckTask				= CheckAchieveQuestProgress;
	}
	//---------------------
	// 達成状況の更新
	//---------------------

	private IEnumerator UpdateQuestInfomation()
	{
		// Leaves the reservation in place, so while logged out Update retries this every frame
		// once the delay has passed.
		if( NetManager.inst.isLogin == false || CheckTask == null )
		{
			yield break;
		}

		isCheckNow				= true;
		// The list is empty until the fetch callback refills it, so FindQuestAcceptInfo returns
		// null during the request.
		currentQuestAcceptList.Clear();

		//受注リストの取得
		yield return CommonApi.QuestAcceptListStart
		(
			_obj => currentQuestAcceptList.AddRange( _obj.infoS )
		);

		//受注クエストがなければ終了
		if( currentQuestAcceptList.Count <= 0 )
		{
			// With no accepted quests, the focus is cleared, the menu icon goes back to its plain
			// quest state, and the reservation ends.
			SceneManager.questProgressManager.SetQuestData( null, null );
			GameSystem.inst.menuIconDatas.onIconImageSwitch.Invoke( MenuIconDatas.IconKind.Quest, MenuIconDatas.IconKind.Quest );
			CheckTask = null;
			isCheckNow = false;
			yield break;
		}

		//対象のチェック
		yield return CheckTask( currentQuestAcceptList, reserveType );

		//初期化
		CheckTask	= null;
		isCheckNow	= false;
	}

	/// <summary>
	/// 真のクリア時にリストから受注クエストを除外
	/// </summary>
	public void RemoveAcceptQuest( int questId )
	{
		// Skipped during a check, because the list is being rebuilt and iterated by the running
		// task.
		if( isCheckNow )
		{
			return;
		}
		currentQuestAcceptList.RemoveAll( info => info.quest_id == questId );
	}

	/// <summary>
	/// 受注クエストの達成状況をチェック
	/// </summary>
	private IEnumerator CheckQuestProgress( List<QuestAcceptInfo> acceptQuestList, RESERVE_TYPE calledType )
	{
		//対象のアイテム情報を取得
		var coroList = new List<Coroutine>();

		// All three requests are started before any is awaited, so the total wait follows the
		// slowest request rather than the sum of all three.
		InventoryListResponsePacket.Bag[]	bag		= null;
		EquipListResponsePacket				eqInfo	= null;
		int[]								achieve	= null;
		//所持アイテム数取得
		coroList.Add
		(
			CommonApi.GetInventoryItemListStart( obj => bag = obj.inBag )
		);
		//装備情報取得
		coroList.Add
		(
			CommonApi.GetEquipInfoListStart( obj => eqInfo = obj )
		);
		//達成係クエスト
		coroList.Add
		(
			CommonApi.AchieveGetClearListStart( dst => achieve = dst )
		);

		//加算処理の待ち
		for( int i = 0; i < coroList.Count; i++ )
		{
			yield return coroList[ i ];
		}

		// Becomes true if any accepted quest reaches 100 progress, and then picks the report icon
		// at the end.
		bool	result		= false;	//真のクエストの達成状況
		bool	isViewQuest	= false;
		//受注クエストの数だけ
		for( int i = 0; i < acceptQuestList.Count; i++ )
		{
			//対象のクエストデータの取得
			var elem = GlobalResources.instance.questData.find( acceptQuestList[ i ].quest_id );
			if( elem == null )
			{
				continue;		//該当データなしエラー
			}

			//クエストの達成度を取得
			var progress = QuestUtil.GetQuestProgress( elem, acceptQuestList[ i ], bag, eqInfo, achieve );

			//クエスト情報表示ウィンドウの更新処理
			var info = acceptQuestList[ i ];
			// Only the focused quest refreshes the panel. For COLLECT or DEFEAT reservations, the
			// counts already set through the Set/Add methods are kept.
			if ( progressQuestId == info.quest_id )
			{
				if( calledType == RESERVE_TYPE.ACHIEVEMENT || calledType == RESERVE_TYPE.DEFAULT )
				{
					//NPCから呼ばれたものを除いて別カテゴリだけチェック
					SetQuestData( elem, acceptQuestList[ i ], bag, eqInfo, achieve );
				}
				isViewQuest = true;
			}

			//UIクエストリストに達成状況送信
			GameSystem.inst.questManager.OnProgressQuest( elem.quest_id, progress );
			//クリアしていればクエスト情報を更新
			if( progress < 100 )
			{
				continue;
			}

			result = true;

			// Shows the popup now if the main UI is visible; otherwise queues it only when the
			// reportable-quest PlayerPrefs flag for this player and quest is still 0.
			if( UIManager.MainUIVisible )
			{
				QuestUtil.CheckQuestAchievementPopUp( elem );
			}
			else if( PlayerPrefs.GetInt( GameConstants.GetPrefsKey_ReportableQuest( NetManager.inst.mainPlayer.playerNo, elem.quest_id ), 0 ) == 0 )
			{
				waitPopUpQuestList.Add( elem );
			}
		}

		//クエスト情報更新時にクエストが表示中でなくなっていれば
		if ( !isViewQuest )
		{
			SceneManager.questProgressManager.SetQuestData( null, null );
		}

		//メニューに通知
		GameSystem.inst.menuIconDatas.onIconImageSwitch.Invoke( MenuIconDatas.IconKind.Quest, result ? MenuIconDatas.IconKind.QuestReport : MenuIconDatas.IconKind.QuestAccept );
	}
	/// <summary>
	/// 受注クエストの達成状況をチェック
	/// </summary>
	private IEnumerator CheckAchieveQuestProgress( List<QuestAcceptInfo> acceptQuestList, RESERVE_TYPE type )
	{
		//対象のアイテム情報を取得
		int[] achieve = null;
		// Unlike CheckQuestProgress, only clear achievements are fetched, and the menu icon
		// changes only when something cleared.
		yield return CommonApi.AchieveGetClearListStart( dst => achieve = dst );

		bool	result		= false;	//真のクエストの達成状況
		bool	isViewQuest	= false;
		//受注クエストの数だけ
		for( int i = 0; i < acceptQuestList.Count; i++ )
		{
			//対象のクエストデータの取得
			var elem = GlobalResources.instance.questData.find( acceptQuestList[ i ].quest_id );
			if( elem == null )
			{
				continue;		//該当データなしエラー
			}

			//クエストの達成度を取得
			var progress = QuestUtil.GetAchieveQuestProgress( elem, ref achieve );

			//クエスト情報表示ウィンドウの更新処理
			if ( progressQuestId == acceptQuestList[ i ].quest_id )
			{
				isViewQuest = true;
				// Non-achievement focused quests keep their current panel data, because no
				// inventory or equip data was fetched here.
				if( elem.isAchieveKind )
				{
					//実績系クエストのみ更新
					SetQuestData( elem, acceptQuestList[ i ], null, null, achieve );
				}
			}

			//UIクエストリストに達成状況送信
			GameSystem.inst.questManager.OnProgressQuest( elem.quest_id, progress );
			//クリアしていればクエスト情報を更新
			if( progress < 100 )
			{
				continue;
			}

			result = true;

			if( UIManager.MainUIVisible )
			{
				QuestUtil.CheckQuestAchievementPopUp( elem );
			}
			else if( PlayerPrefs.GetInt( GameConstants.GetPrefsKey_ReportableQuest( NetManager.inst.mainPlayer.playerNo, elem.quest_id ), 0 ) == 0 )
			{
				waitPopUpQuestList.Add( elem );
			}
		}

		//クエスト情報更新時にクエストが表示中でなくなっていれば
		if ( !isViewQuest )
		{
			SceneManager.questProgressManager.SetQuestData( null, null );
		}

		//メニューに通知
		if( result )
		{
			GameSystem.inst.menuIconDatas.onIconImageSwitch.Invoke( MenuIconDatas.IconKind.Quest, MenuIconDatas.IconKind.QuestReport );
		}
	}

	/// <summary>
	/// 対象情報を受け取って状態を構築
	/// </summary>
	/// <param name="_qe">クエストデータ</param>
	/// <param name="_qai">受注情報データ</param>
	/// <param name="_equip">装備情報</param>
	public void SetQuestData( QuestElement _qe, QuestAcceptInfo? _qai, InventoryListResponsePacket.Bag[] _bag = null, EquipListResponsePacket _equip = null, int[] _achieve = null, bool ignoreConfime = false )
	{
		// Fire-and-forget wrapper: the result callback is a no-op, so callers cannot tell whether
		// the user declined the replacement.
		StartCoroutine( SetQuestData( res => {}, _qe, _qai, _bag, _equip, _achieve, ignoreConfime ) );
	}

	/// <summary>
	/// 対象情報を受け取って状態を構築
	/// </summary>
	/// <param name="_qe">クエストデータ</param>
	/// <param name="_qai">受注情報データ</param>
	/// <param name="_equip">装備情報</param>
	public IEnumerator SetQuestData( Action<bool> act, QuestElement _qe, QuestAcceptInfo? _qai, InventoryListResponsePacket.Bag[] _bag = null, EquipListResponsePacket _equip = null, int[] _achieve = null, bool ignoreConfime = false )
	{
		// Clearing paths notify listeners but never call act; only the declined-confirmation path
		// and the completed path report through act.
		if( _qe == null )		//クエストがなくなった時は終了
		{
			currentQuestProgressInfo.Delete();
			onUpdateCurrentQuestProgress.Invoke( currentQuestProgressInfo );
			yield break;
		}

		if( _qai.HasValue )
		{
			if( _qai.Value.isEnableQuest == false )		//受注クエストでない場合も終了
			{
				currentQuestProgressInfo.Delete();
				onUpdateCurrentQuestProgress.Invoke( currentQuestProgressInfo );
				yield break;
			}
		}

		// Asks for confirmation only when another quest is already focused and ignoreConfime is
		// false; an empty focus or the same quest is replaced silently.
		if( !ignoreConfime && currentQuestProgressInfo.element != null && currentQuestProgressInfo.element.quest_id != _qe.quest_id )
		{
			// 注目クエスト表示対象が異なる場合、確認を挟んで置き換える
			bool isOverwrite = false;
			var yesnoTask = CommonApiBase.YesNoDialogTask(
				( obj ) =>
				{
					isOverwrite = obj;
				},
				StringTable.GetStringTable( (StringTable.TableData)2944 ),
				string.Format( StringTable.GetStringTable( (StringTable.TableData)2948 ), "\u3000[FFFF00]" + _qe.quest_name ),
				StringTable.GetStringTable( (StringTable.TableData)12 ), StringTable.GetStringTable( (StringTable.TableData)13 ),
				true, null, null, UIWidget.Pivot.Center, true, true );
			yield return yesnoTask;

			if( !isOverwrite )
			{
				act( false );
				yield break;
			}
		}

		currentQuestProgressInfo.element		= _qe;
		// _qai.Value throws when _qai has no value, so any caller passing a quest must also pass
		// its accept info.
		currentQuestProgressInfo.acceptInfo		= _qai.Value;
		// Arrays are reset first so a previous quest of another kind leaves no stale targets.
		currentQuestProgressInfo.mobDefeatCounts	= null;
		currentQuestProgressInfo.itemCollectCounts	= null;
		currentQuestProgressInfo.achieveClears	= null;
		currentQuestProgressInfo.isCleared		= false;

		//クエストの種類毎の設定
		switch( (QuestElement.QUEST_KIND)_qe.quest_kind )
		{
			// DEF_COL fills both mob and item arrays, DEFEAT only mobs and COLLECT only items;
			// only targets with id above 0 are added, in slot order.
			case QuestElement.QUEST_KIND.DEF_COL:	//討伐と収集兼用
			case QuestElement.QUEST_KIND.DEFEAT:				//討伐
			case QuestElement.QUEST_KIND.COLLECT:				//収集
			{
				//モンスター情報（撃破数）
				if( _qe.quest_kind != (int)QuestElement.QUEST_KIND.COLLECT )
				{
					// Defeat counts come from the accept info, one per mob slot.
					var infoList = new List<ProgressInfo.Pair<Monster, int>>();
					//対象1
					if( 0 < _qe.targetMob1.id )
					{
						infoList.Add( new ProgressInfo.Pair<Monster, int>( GlobalResources.instance.monsterData.find( _qe.targetMob1.id ), _qai.Value.mob1_defeat ) );
					}
					//対象2
					if( 0 < _qe.targetMob2.id )
					{
						infoList.Add( new ProgressInfo.Pair<Monster, int>( GlobalResources.instance.monsterData.find( _qe.targetMob2.id ), _qai.Value.mob2_defeat ) );
					}
					//対象3
					if( 0 < _qe.targetMob3.id )
					{
						infoList.Add( new ProgressInfo.Pair<Monster, int>( GlobalResources.instance.monsterData.find( _qe.targetMob3.id ), _qai.Value.mob3_defeat ) );
					}
					currentQuestProgressInfo.mobDefeatCounts = infoList.ToArray();
				}
				//アイテム情報（所持数）
				if( _qe.quest_kind != (int)QuestElement.QUEST_KIND.DEFEAT )
				{
					// Held counts come from the bag and equip info through
					// QuestUtil.GetCollectItemCnt.
					var infoList = new List<ProgressInfo.Pair<ItemElement, int>>();
					//対象1
					if( 0 < _qe.targetItem1.id )
					{
						infoList.Add( new ProgressInfo.Pair<ItemElement, int>( GlobalResources.instance.itemData.find( _qe.targetItem1.id ), QuestUtil.GetCollectItemCnt( _qe.targetItem1, _bag, _equip ) ) );
					}
					//対象2
					if( 0 < _qe.targetItem2.id )
					{
						infoList.Add( new ProgressInfo.Pair<ItemElement, int>( GlobalResources.instance.itemData.find( _qe.targetItem2.id ), QuestUtil.GetCollectItemCnt( _qe.targetItem2, _bag, _equip ) ) );
					}
					//対象3
					if( 0 < _qe.targetItem3.id )
					{
						infoList.Add( new ProgressInfo.Pair<ItemElement, int>( GlobalResources.instance.itemData.find( _qe.targetItem3.id ), QuestUtil.GetCollectItemCnt( _qe.targetItem3, _bag, _equip ) ) );
					}

					currentQuestProgressInfo.itemCollectCounts = infoList.ToArray();
				}
			}
			break;
			case QuestElement.QUEST_KIND.ITEMPROP:				//ナゾヲトレ
			{
				//未指定
			}
			break;
			case QuestElement.QUEST_KIND.ACHIEVE:			//実績
			{
				//指定された条件を何度も利用できるように内部で保持しておく条件だけ取得
				if ( _achieve == null )
				{
					// Fetches the clear list only when the caller did not supply one.
					yield return CommonApi.AchieveGetClearListStart( dst => _achieve = dst );
				}

				//実績情報（クリアしているかどうか）
				var infoList = new List<ProgressInfo.Pair<AchievementElement, bool>>();
				//対象1
				if( 0 < _qe.targetMob1.id )
				{
					// For achievement quests the targetMob slots hold achievement ids; each one
					// counts as cleared when its id is in the clear list.
					infoList.Add( new ProgressInfo.Pair<AchievementElement, bool>( GlobalResources.instance.achievementData.find( _qe.targetMob1.id ), Array.Exists( _achieve, id => id == _qe.targetMob1.id ) ) );
				}
				//対象2
				if( 0 < _qe.targetMob2.id )
				{
					infoList.Add( new ProgressInfo.Pair<AchievementElement, bool>( GlobalResources.instance.achievementData.find( _qe.targetMob2.id ), Array.Exists( _achieve, id => id == _qe.targetMob2.id ) ) );
				}
				//対象3
				if( 0 < _qe.targetMob3.id )
				{
					infoList.Add( new ProgressInfo.Pair<AchievementElement, bool>( GlobalResources.instance.achievementData.find( _qe.targetMob3.id ), Array.Exists( _achieve, id => id == _qe.targetMob3.id ) ) );
				}
				currentQuestProgressInfo.achieveClears = infoList.ToArray();
			}
			break;
		}

		//現在のクリア状況をチェックして表示内容を構築
		CurrentProgressClearCheck();
		onUpdateCurrentQuestProgress.Invoke( currentQuestProgressInfo );

		//注目クエストを記憶しておく
		SaveQuestID();

		act( true );
	}

	/// <summary>
	/// アイテムの情報を更新
	/// </summary>
	public IEnumerator UpdateTargetInfo( EquipListResponsePacket _equip = null, InventoryListResponsePacket.Bag[] bags = null )
	{
		// Does nothing unless the focused quest tracks items.
		if( currentQuestProgressInfo.element == null || currentQuestProgressInfo.itemCollectCounts == null )
		{
			yield break;
		}

		if( bags == null )
		{
			yield return CommonApi.GetInventoryItemListStart( obj => bags = obj.inBag );
		}
		for( int i = 0; i < currentQuestProgressInfo.itemCollectCounts.Length; i++ )
		{
			// Stays true when no usable bag entry is found, in which case the tracked count is set
			// to 0.
			bool available = true;
			// Only the first bag entry with a matching itemNo is looked at. Example: a tracked
			// item with an unequipped bag entry of count 3 becomes 3, and one that is equipped or
			// missing becomes 0.
			for( int j = 0; j < bags.Length; j++ )
			{
				if( currentQuestProgressInfo.itemCollectCounts[ i ].Key.itemNo == bags[ j ].itemNo )
				{
					if( _equip == null )
					{
						// Each SetTargetItemInfo call also recomputes clear state and notifies
						// listeners, so one update can notify several times.
						SetTargetItemInfo( bags[ j ].itemNo, bags[ j ].itemCount );
						available = false;
					}
					else if( !CommonUtil.CheckEquip( _equip, bags[ j ].itemUniqueNo ) )
					{
						SetTargetItemInfo( bags[ j ].itemNo, bags[ j ].itemCount );
						available = false;
					}
					break;
				}
			}

			if( available )
			{
				currentQuestProgressInfo.itemCollectCounts[ i ].Value = 0;
			}
		}

		CurrentProgressClearCheck();
		onUpdateCurrentQuestProgress.Invoke( currentQuestProgressInfo );
	}
	/// <summary>
	/// 注目中のクエストを解除する
	/// </summary>
	public void SuspendQuest( int _qid = -1 )
	{
		// A negative id, the default, clears the focus unconditionally; a positive id clears it
		// only when it matches the focused quest; 0 does nothing. SaveQuestID then stores -1.
		if ( _qid < 0
		|| ( 0 < _qid && currentQuestProgressInfo.element != null && currentQuestProgressInfo.element.quest_id == _qid ) )
		{
			currentQuestProgressInfo.Delete();
			SaveQuestID();
			onUpdateCurrentQuestProgress.Invoke( currentQuestProgressInfo );
		}
	}
	/// <summary>
	/// モンスターの対象状況を外部から強制更新
	/// </summary>
	public void SetTargetMobInfo( int _qid, int _id, int _current )
	{
		// Ignored unless the quest id matches the focus. Only the first slot with the given
		// monster_no is overwritten, and an unknown id still leads to a recompute and notify.
		if( currentQuestProgressInfo.element == null || currentQuestProgressInfo.element.quest_id != _qid || currentQuestProgressInfo.mobDefeatCounts == null )
		{
			return;
		}
		for( int i = 0; i < currentQuestProgressInfo.mobDefeatCounts.Length; i++ )
		{
			if( _id == currentQuestProgressInfo.mobDefeatCounts[ i ].Key.monster_no )
			{
				currentQuestProgressInfo.mobDefeatCounts[ i ].Value = _current;
				break;
			}
		}

		CurrentProgressClearCheck();
		onUpdateCurrentQuestProgress.Invoke( currentQuestProgressInfo );
	}
	/// <summary>
	/// アイテムの対象状況を外部から強制更新
	/// </summary>
	/// <param name="_itemId">itemCollectCounts の Key</param>
	/// <param name="_itemCnt">itemCollectCounts の Value</param>
	public void SetTargetItemInfo( int _itemId, int _itemCnt )
	{
		// Fills in the focused quest's own id, so the id check in the three-argument overload
		// always passes.
		if( currentQuestProgressInfo.element == null || currentQuestProgressInfo.itemCollectCounts == null )
		{
			return;
		}

		SetTargetItemInfo( currentQuestProgressInfo.element.quest_id, _itemId, _itemCnt );
	}
	/// <summary>
	/// アイテムの対象状況を外部から強制更新
	/// </summary>
	public void SetTargetItemInfo( int _qid, int _id, int _current )
	{
		if( currentQuestProgressInfo.element == null || currentQuestProgressInfo.element.quest_id != _qid || currentQuestProgressInfo.itemCollectCounts == null )
		{
			return;
		}

		for( int i = 0; i < currentQuestProgressInfo.itemCollectCounts.Length; i++ )
		{
			if( _id == currentQuestProgressInfo.itemCollectCounts[ i ].Key.itemNo )
			{
				// Replaces the count outright, unlike AddTargetItemInfo, which adds to it.
				currentQuestProgressInfo.itemCollectCounts[ i ].Value = _current;
				break;
			}
		}

		CurrentProgressClearCheck();
		onUpdateCurrentQuestProgress.Invoke( currentQuestProgressInfo );
	}
	/// <summary>
	/// アイテムの対象状況を外部から強制更新
	/// </summary>
	/// <param name="_itemId">itemCollectCounts の Key</param>
	/// <param name="_itemCnt">itemCollectCounts の Value</param>
	public void AddTargetItemInfo( int _itemId, int _itemCnt )
	{
		if( currentQuestProgressInfo.element == null || currentQuestProgressInfo.itemCollectCounts == null )
		{
			return;
		}

		AddTargetItemInfo( currentQuestProgressInfo.element.quest_id, _itemId, _itemCnt );
	}
	/// <summary>
	/// アイテムの対象状況を外部から強制更新
	/// </summary>
	public void AddTargetItemInfo( int _qid, int _id, int _delta )
	{
		if( currentQuestProgressInfo.element == null || currentQuestProgressInfo.element.quest_id != _qid || currentQuestProgressInfo.itemCollectCounts == null )
		{
			return;
		}
		for( int i = 0; i < currentQuestProgressInfo.itemCollectCounts.Length; i++ )
		{
			if( _id == currentQuestProgressInfo.itemCollectCounts[ i ].Key.itemNo )
			{
				// Adds to the tracked count: 2 plus a delta of 3 gives 5, and a negative delta
				// lowers it.
				currentQuestProgressInfo.itemCollectCounts[ i ].Value += _delta;
				break;
			}
		}

		CurrentProgressClearCheck();
		onUpdateCurrentQuestProgress.Invoke( currentQuestProgressInfo );
	}
	/// <summary>
	/// Marks every slot with the matching achievement id as cleared, since there is no break; it is
	/// a no-op when the focus has no achievement array.
	/// </summary>
	public void SetTargetAchieveInfo( int _achieveID )
	{
		if( currentQuestProgressInfo == null || currentQuestProgressInfo.achieveClears == null )
		{
			return;
		}

		for( int i = 0; i < currentQuestProgressInfo.achieveClears.Length; i++ )
		{
			if( currentQuestProgressInfo.achieveClears[ i ].Key.achive_no == _achieveID )
			{
				currentQuestProgressInfo.achieveClears[ i ].Value = true;
			}
		}

		CurrentProgressClearCheck();
		onUpdateCurrentQuestProgress.Invoke( currentQuestProgressInfo );
	}

	/// <summary>
	/// クリア状態のチェックを行う
	/// </summary>
	public void CurrentProgressClearCheck()
	{
		// A quest counts as cleared only if every one of its targets is met. For mobs and items,
		// each target needs count >= num: a target of 10 is met at 10 but not at 9. Arrays are
		// read at fixed slot positions 0 to 2.
		if( currentQuestProgressInfo.element == null )
		{
			currentQuestProgressInfo.isCleared = false;
			return;
		}

		bool result = true;

		switch( (QuestElement.QUEST_KIND)currentQuestProgressInfo.element.quest_kind )
		{
			case QuestElement.QUEST_KIND.DEF_COL:	//討伐と収集兼用
			case QuestElement.QUEST_KIND.DEFEAT:				//討伐
			case QuestElement.QUEST_KIND.COLLECT:				//収集
			{
				//モンスター情報
				if( currentQuestProgressInfo.element.quest_kind != (int)QuestElement.QUEST_KIND.COLLECT )
				{
					//対象1
					if( 0 < currentQuestProgressInfo.element.targetMob1.id )
					{
						result &= currentQuestProgressInfo.mobDefeatCounts[ 0 ].Value >= currentQuestProgressInfo.element.targetMob1.num;
					}
					//対象2
					if( 0 < currentQuestProgressInfo.element.targetMob2.id )
					{
						result &= currentQuestProgressInfo.mobDefeatCounts[ 1 ].Value >= currentQuestProgressInfo.element.targetMob2.num;
					}
					//対象3
					if( 0 < currentQuestProgressInfo.element.targetMob3.id )
					{
						result &= currentQuestProgressInfo.mobDefeatCounts[ 2 ].Value >= currentQuestProgressInfo.element.targetMob3.num;
					}
				}

				//アイテム情報
				if( currentQuestProgressInfo.element.quest_kind != (int)QuestElement.QUEST_KIND.DEFEAT )
				{
					//対象1
					if( 0 < currentQuestProgressInfo.element.targetItem1.id )
					{
						result &= currentQuestProgressInfo.itemCollectCounts[ 0 ].Value >= currentQuestProgressInfo.element.targetItem1.num;
					}
					//対象2
					if( 0 < currentQuestProgressInfo.element.targetItem2.id )
					{
						result &= currentQuestProgressInfo.itemCollectCounts[ 1 ].Value >= currentQuestProgressInfo.element.targetItem2.num;
					}
					//対象3
					if( 0 < currentQuestProgressInfo.element.targetItem3.id )
					{
						result &= currentQuestProgressInfo.itemCollectCounts[ 2 ].Value >= currentQuestProgressInfo.element.targetItem3.num;
					}
				}
			}
			break;

			case QuestElement.QUEST_KIND.ITEMPROP:			//ナゾヲトレ
			{
				//到達してもクリア判定には影響しない
				result = false;
			}
			break;
			case QuestElement.QUEST_KIND.ACHIEVE:				//実績
			{
				//実績情報（クリアしているかどうか）
				result &= Array.TrueForAll( currentQuestProgressInfo.achieveClears, achi => achi.Value );
			}
			break;
			default:		//ここに到達したらデータ異常
				result = false;
				break;
		}
		currentQuestProgressInfo.isCleared = result;
	}

	/// <summary>
	/// 現在の注目クエストを保存しておく
	/// </summary>
	private void SaveQuestID()
	{
		// Stores -1 when nothing is focused, and LoadQuestID treats that as no quest.
		PlayerPrefs.SetInt( QUEST_SAVE_KEY + PlayerController.inst.fieldPlayer.playerNo, progressQuestId );
	}

	/// <summary>
	/// ロード
	/// </summary>
	public void LoadQuestID( int _characterId )
	{
		// Restores only the quest element. The accept info and count arrays stay empty until
		// SetQuestData rebuilds them, and ids of 0 or below leave nothing focused.
		currentQuestProgressInfo.Delete();
		int qid = PlayerPrefs.GetInt( QUEST_SAVE_KEY + PlayerController.inst.fieldPlayer.playerNo, -1 );
		if( 0 < qid )
		{
			currentQuestProgressInfo.element = GlobalResources.instance.questData.find( qid );
		}
	}
}
