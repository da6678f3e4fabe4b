/*
 * Runs the challenge dungeon menu panel: it loads the server time, bag items, the rooms now
 * recruiting and the dungeons the player may try, then shows them through a fixed pool of ten
 * reusable bars split into pages. m_DispBarKind holds one of three modes (recruiting rooms,
 * category list, dungeons of one category), and UpdateBar, SelectExec, the layout methods and
 * GetCustomClipRange all branch on it. Awake must build the bars, cache positions and the clip
 * range before Start runs Init, which fetches the data and then opens the recruiting view. Button
 * clicks arrive through OnChildClick, which runs OnClickTask as a coroutine guarded by
 * m_isUpdateExce. Leaving the panel reports FULL or COMPLETE through m_Result and then destroys
 * it.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;


public class ChallengeDungeonMainMenuWindow : UiPanelControl
{
	/// <summary>
	/// an ChallengeRoomDeteailInfo.
	/// </summary>
	public class ChallengeRoomDeteailInfo
	{
		public PvpRoomInfo room;
		public int minLv;
		public int maxLv;

		/// <summary>
		/// Keeps only the room and its level bounds from the detail reply, so IsLimitLv can filter
		/// rooms without another request.
		/// </summary>
		public ChallengeRoomDeteailInfo(PvpRoomInfo room, PvpRoomDetailInfo info)
		{
			this.room = room;
			this.minLv = info.limit_lv_min;
			this.maxLv = info.limit_lv_max;
		}
	}


	[SerializeField]
	private BarPageControl m_BarPageCtrl;

	[SerializeField]
	private UILabel m_LeftTitleLabel;

	[SerializeField]
	private UILabel m_RightTitleLabel;

	[SerializeField]
	private UILabel m_DPRepairButtonLabel;

	[SerializeField]
	private UILabel m_RecruitingButtonLabel;

	[SerializeField]
	private UILabel m_CreateButtonLabel;

	[SerializeField]
	private UILabel m_CloseButtonLabel;

	[SerializeField]
	private UILabel m_updateButtonLabel;

	[SerializeField]
	private UILabel m_categoryButtonLabel;

	[SerializeField]
	private UILabel m_returnButtonLabel;

	[SerializeField]
	private UILabel m_TryCountLabel;

	[SerializeField]
	private UILabel m_TryRepairLabel;

	[SerializeField]
	private UISprite m_DPRepairButtonSprite;

	[SerializeField]
	private UISprite m_RecruitingButtonSprite;

	[SerializeField]
	private UISprite m_CreateButtonSprite;

	[SerializeField]
	private BoxCollider m_DPRepairButtonCol;  

	[SerializeField]
	private BoxCollider m_RecruitingButtonCol;

	[SerializeField]
	private BoxCollider m_CreateButtonCol;

	[SerializeField]
	private UIScrollBar m_scrollBar;

	[SerializeField]
	private UISprite m_barFrame;

	/// <summary>
	/// Y positions read once in Awake. The layout methods place objects at these values plus fixed
	/// offsets, so switching modes many times never adds up offsets.
	/// </summary>
	private float cacheGridPosY;
	private float cacheScrollBarPosY;
	private float cacheBarFramePosY;
	private float cachePageControlPosY;
	/// <summary>
	/// Clip range saved in Awake before any UpdateBar call. GetCustomClipRange starts from a copy
	/// of it on every refresh.
	/// </summary>
	private Vector4 m_PanelCenterPos;
	private const float DEFAULT_SCALE = 400f;
	/// <summary>
	/// Used both as the Y scale of the scroll bar parts and as the clip height in the advent
	/// dungeon view.
	/// </summary>
	private const float ADVENT_SCALE = 370f;
	private const float ADVENT_OFFSET = 15f;
	private const float DEFAULT_MOVE = 70f;

	[SerializeField]
	private UIGrid m_Grid;//ListObjectのバーの親

	[SerializeField]
	private UIPanel m_ScrollPanel;//パネル

	[SerializeField]
	private UIDraggablePanel m_DragPanel;//ドラッグパネル

	[SerializeField]
	private PullDownListButton m_PullDownAdventCategory;

	/// <summary>
	/// 0 shows all dungeons, 1 only those not limited to guilds, 2 only guild-only ones. These
	/// indices follow the order of the labels built in CreatePullDownSortBar.
	/// </summary>
	private int m_AdventCategory = 0;

	[SerializeField]
	private LimitLvInput m_limitLvInput;

	/// <summary>
	/// COMMAND動作中かどうか.
	/// </summary>
	private bool m_isUpdateExce = false;//update動作中かどうか

	/// <summary>
	/// 最大の表示数
	/// </summary>
	private int BAR_MAX { get { return 10; } }

	/// <summary>
	/// 最大挑戦可能数
	/// </summary>
	private int TRY_MAX = 100;

	/// <summary>
	/// 現在のリストの種類.
	/// </summary>
	private enum DISP_BAR_KIND
	{
		RECRUIT,
		TRY,
		SELECT_TYPE,
	}
	/// <summary>
	/// Current list mode. SetObjectEnable reads it, so callers set it before calling
	/// SetObjectEnable.
	/// </summary>
	private DISP_BAR_KIND m_DispBarKind;

	[SerializeField]
	private UIGrid m_categoryGrid;

	[SerializeField]
	private TweenScale m_categoryTween = null;

	private List<CategoryBar> m_categoryBarList = null;
	private ChallengeDungeonElement.Category m_selectCategory = ChallengeDungeonElement.Category.ALL;

	private List<ChallengeDungeonMenuBar> m_BarList;
	private GameObject m_BarPrefab;

	/// <summary>
	/// The color of the tab whose list is on screen. That tab's collider is disabled, so it can't
	/// be clicked again.
	/// </summary>
	private Color32 SELECT_COLOR     = new Color32(84, 255, 0, 128);
	private Color32 NON_SELECT_COLOR = new Color32(255, 255, 255, 255);
	/// <summary>
	/// Method names handed to the bars as event targets. They must match SelectExec and
	/// SelectCategoryBar, so renaming either method means changing these strings too.
	/// </summary>
	private readonly string SELECT_METHOD_NAME = "SelectExec";
	private readonly string SELECT_CATEGORY_BAR_FUNC = "SelectCategoryBar";

	/// <summary>
	/// Stays -1 until the guild reply arrives. Any value of 0 or less counts as having no guild,
	/// and guild-only dungeon bars are then grayed out.
	/// </summary>
	private int m_MyGuildNo = -1;
	/// <summary>
	/// Awake fills in a list for every category from 1 through ALL. Each room is stored twice: once
	/// under its own category and once under ALL.
	/// </summary>
	private CompactDictionary<ChallengeDungeonElement.Category, List<ChallengeDungeonMainMenuWindow.ChallengeRoomDeteailInfo>> m_RecruitInfoDic;
	/// <summary>
	/// Holds keys only for categories with at least one dungeon that can be tried, so a category
	/// may have no entry at all.
	/// </summary>
	private CompactDictionary<ChallengeDungeonElement.Category, List<ChallengeDungeonElement>> m_tryDungeonInfoDic;
	System.Action<GameConstants.WindowResult> m_Result;
	private UIFocusableComponent m_FocusCom = null;

	public static ChallengeDungeonMainMenuWindow Create(System.Action<GameConstants.WindowResult> in_result)
	{
		// Loads the prefab under the UI root and stores the result callback that every exit path
		// from the panel invokes.
		var window = CommonApi.CreateUi(GameConstants.UI_ROOT_PATH, "ui/ChallengeDungeon/ChallengeDungeonMainMenuWindow").GetComponent<ChallengeDungeonMainMenuWindow>();
		window.m_Result = in_result;

		return window;
	}


	protected override void Awake()
	{
		base.Awake();

		var val = GlobalResources.instance.constData.GetIntValueTry(GameConstants.DP_MAX);
		// Uses the DP_MAX constant as the retry cap when it exists, or 100 when the lookup gives
		// null.
		TRY_MAX = val != null ? (int)val : 100;

		m_RecruitInfoDic = new CompactDictionary<ChallengeDungeonElement.Category, List<ChallengeDungeonMainMenuWindow.ChallengeRoomDeteailInfo>>();
		// Runs from 1 up to and including the integer value of ALL. Category 0, if any, gets no
		// list here.
		for(int i = 1; i <= (int)ChallengeDungeonElement.Category.ALL; ++i){
			List<ChallengeDungeonMainMenuWindow.ChallengeRoomDeteailInfo> tmp = new List<ChallengeDungeonMainMenuWindow.ChallengeRoomDeteailInfo>();
			m_RecruitInfoDic.Add((ChallengeDungeonElement.Category)i, tmp);
		}
		m_tryDungeonInfoDic = new CompactDictionary<ChallengeDungeonElement.Category, List<ChallengeDungeonElement>>();
		m_BarList = new List<ChallengeDungeonMenuBar>();
		m_BarPrefab = Resources.Load("ui/ChallengeDungeon/ChallengeDungeonMenuBar") as GameObject;
		// Depends on m_BarList and m_BarPrefab, which are set on the two lines above.
		CreateBar();

		m_categoryBarList = new List<CategoryBar>();
		CreateCategoryBarList();
		m_categoryTween.Reset( false );

		// 位置などの調整
		m_CreateButtonSprite.color    = NON_SELECT_COLOR;
		m_RecruitingButtonSprite.color = SELECT_COLOR;
		// Must be captured before the first UpdateBar call, which overwrites clipRange.
		m_PanelCenterPos = m_ScrollPanel.clipRange;

		// 表示切替時に使用するため、初期位置を保存しておく
		cacheGridPosY       = m_Grid             .transform.localPosition.y;
		cacheScrollBarPosY  = m_scrollBar        .transform.localPosition.y;
		cacheBarFramePosY   = m_barFrame         .transform.localPosition.y;
		cachePageControlPosY= m_BarPageCtrl      .transform.localPosition.y;

		SetText();

		// ページコントロールUpdate
		m_BarPageCtrl.UpdateFunc = delegate(int page)
		{
			UpdateBar(page);
		};

		// Runs after CreateBar because the focus list includes every bar object.
		SetFocus();
	}

	/// <summary>
	/// 文言を設定
	/// </summary>
	private void SetText()
	{
		m_LeftTitleLabel       .text = StringTable.GetStringTable(3770);
		m_RightTitleLabel      .text = StringTable.GetStringTable(2989);
		m_DPRepairButtonLabel  .text = StringTable.GetStringTable(2996);
		m_RecruitingButtonLabel.text = StringTable.GetStringTable(2989);
		m_CreateButtonLabel    .text = StringTable.GetStringTable(2991);
		m_CloseButtonLabel     .text = StringTable.GetStringTable(0);
		m_returnButtonLabel    .text = StringTable.GetStringTable(1);
		m_updateButtonLabel    .text = StringTable.GetStringTable(2050);
		m_limitLvInput.LimitLabelText = StringTable.GetStringTable(2117);
		m_categoryButtonLabel   .text = ChallengeDungeonMenuManager.inst.GetCategoryDispMessage( ChallengeDungeonElement.Category.ALL );
		m_TryCountLabel        .text = string.Empty;
		m_TryRepairLabel       .text = string.Empty;
	}

	private IEnumerator Start()
	{
		// Both the chosen range and its allowed bounds run from level 1 to the maximum reachable
		// level.
		m_limitLvInput.LowLv = 1;
		m_limitLvInput.HighLv = ReincarnationUtil.GetMaxLevelFromReinCountMax();
		m_limitLvInput.LimitLowLevel = 1;
		m_limitLvInput.LimitHighLevel = ReincarnationUtil.GetMaxLevelFromReinCountMax();
		m_limitLvInput.UpdateFunc = CallChangeLimitLv;

		CreatePullDownSortBar();
		// Stays hidden until ChangeCreateAdventLayout shows it for the advent category.
		m_PullDownAdventCategory.gameObject.SetActive(false);

		yield return Init();
	}

	public void CreatePullDownSortBar()
	{
		var catNameList = new List<string>();
		catNameList.Add(StringTable.GetStringTable(3791));
		catNameList.Add(StringTable.GetStringTable(3794));
		catNameList.Add(StringTable.GetStringTable(1537));

		// Turns the chosen label back into its index. If two labels were equal, FindIndex would
		// return the first one. An unknown label leaves the list unchanged.
		m_PullDownAdventCategory.Init(catNameList, strName=>{
			var index = catNameList.FindIndex(str => str == strName);
			if ( index>=0 ){
				CategolizeAdventList(index);
			}
		});
	}

	/// <summary>
	/// Reapplies the advent filter and always shows page 1, taking items from index 0 without a
	/// page offset. Unlike UpdateBar, it leaves the clip range, panel position and focus list
	/// untouched.
	/// </summary>
	void CategolizeAdventList(int category)
	{
		m_AdventCategory = category;

		m_BarPageCtrl.NowPage = 1;

		var list = m_tryDungeonInfoDic[m_selectCategory];
		var changeList = new List<ChallengeDungeonElement>();
		switch(category)
		{
		case 0://all
			// Case 0 uses the stored list itself instead of a copy, so this list must not be
			// changed here.
			changeList = list;
			break;
		case 1://normal
			foreach(var data in list)
			{
				if(data.isGuildOnly == false)
					changeList.Add(data);
			}
			break;
		case 2://guild
			foreach(var data in list)
			{
				if(data.isGuildOnly == true)
					changeList.Add(data);
			}
			break;
		}

		// Example: 3 matching dungeons activate bars 0 to 2 and hide bars 3 to 9. With no matches,
		// bar 0 stays visible to show the empty message.
		for(int i = 0; i < BAR_MAX; ++i)
		{
			// 表示するアクティブグループがpageに無い場合、非表示
			if( i < changeList.Count )
			{
				// BARのアクティビティを切る
				m_BarList[i].gameObject.SetActive(true);
				// BARにデータをセットして表示
				m_BarList[i].DungeonInfo = changeList[i];

				m_BarList[i].UpdateRemainingTime(ChallengeDungeonMenuManager.inst.NowTime);

				// A guild-only dungeon is still listed for a player with no guild, but its bar is
				// grayed.
				if(changeList[i].isGuildOnly && m_MyGuildNo <= 0){
					m_BarList[i].GrayOut();
				}
			}
			else
			{
				if(i == 0){
					m_BarList[0].gameObject.SetActive(true);
					m_BarList[0].SetNoneBar(StringTable.GetStringTable(3795));
				}else
					m_BarList[i].gameObject.SetActive(false);
			}
		}

		// ページ数算出
		int maxPage = (changeList.Count / BAR_MAX) + 1;
		// 数の割り切れる場合、ページが増加しすぎるので調整
		if (maxPage != 1 && 0 == changeList.Count % BAR_MAX) maxPage--;
		// BARのバーページ情報の更新
		m_BarPageCtrl.MaxPage = maxPage;
		// 表示順の更新
		m_Grid.Reposition();
		// SCrollBar位値初期化
		m_scrollBar.scrollValue = 0;
	}

	/// <summary>
	/// Data loading has to finish before ClickRecruit, which reads the recruiting lists built
	/// during GetChalleDungeonInfo.
	/// </summary>
	private IEnumerator Init()
	{
		// チャレンジダンジョン上部情報取得
		yield return GetChalleDungeonInfo();

		ConnectCounter connector = ConnectCounter.GetInstance();
		// The counter is raised before the guild request and lowered inside its callback, so it
		// stays raised while the request is in flight.
		connector.PlusCount();
		// 自分の所属ギルド番号を取得
		yield return CommonApi.GetGuildInfoStart( (guild_info, member_info) =>
			{
				connector.MinusCount();
				m_MyGuildNo = guild_info.guild_no;
			},
			0, false);

		// しきり募集選択を最初のページにする
		ClickRecruit();

		// 回復ボタンが押せないならGray.
		isRepairButton();
	}

	/// <summary>
	/// 挑戦ダンジョン用情報取得
	/// </summary>
	/// <returns></returns>
	private IEnumerator GetChalleDungeonInfo()
	{
		// 通信ダイアログ
		CommonUtil.CreateConnectDialog();

		// 現在時刻取得
		yield return ChallengeDungeonMenuManager.inst.GetNowTime();

		// バッグアイテムの取得
		yield return ChallengeDungeonMenuManager.inst.GetBagItem();
		// 現在募集中のリストを取得
		yield return GetRecrutingList();

		// 挑戦出来るダンジョンリストの取得
		yield return GetTryDungeonList();

		// 通信ダイアログを消す
		CommonUtil.DeleteConnectDialog();
	}

	const float DP_TEXT_UPDATE_INTERVAL = 0.1f;
	float prevDPTextUpdateTime = 0;
	/// <summary>
	/// Limited to one refresh every 0.1 seconds of unscaled time, so the DP text keeps updating
	/// even when Time.timeScale is 0.
	/// </summary>
	void Update(){
		if( DP_TEXT_UPDATE_INTERVAL > Time.unscaledTime - this.prevDPTextUpdateTime ){
			return;
		}
		// 挑戦出来る回数の更新
		string string_time = "";
		string string_count = "";
		// The manager fills both strings through ref. Each label shows whatever text it returns.
		ChallengeDungeonMenuManager.inst.TimeUpdate(ref string_count, ref string_time);
		m_TryRepairLabel .text = string_time;
		m_TryCountLabel  .text = string_count;

		// Called on every throttled tick. isRepairButton returns early when nothing has changed,
		// so this costs little.
		isRepairButton();
		prevDPTextUpdateTime = Time.unscaledTime;
	}


	/// <summary>
	/// bar生成
	/// </summary>
	private void CreateBar()
	{
		// Builds a fixed pool of BAR_MAX bars that is reused for every page and every mode.
		// Nothing else creates or destroys these bars afterward.
		for (int i = 0; i < BAR_MAX; ++i)
		{
			ChallengeDungeonMenuBar bar = CommonApi.CreatePreUI(m_BarPrefab, m_Grid.transform).GetComponent<ChallengeDungeonMenuBar>();
			// Lets a drag that starts on a bar scroll the NGUI draggable panel.
			bar.gameObject.AddComponent<UIDragPanelContents>();
			// Clicking a bar calls SelectExec on this window through the name stored in
			// SELECT_METHOD_NAME.
			bar.SetEventReceiver(gameObject, SELECT_METHOD_NAME);
			bar.gameObject.SetActive(false);
			m_BarList.Add(bar);
		}
		// グリッドにバーを配置
		m_Grid.Reposition();
	}

	/// <summary>
	/// カテゴリーバー生成
	/// </summary>
	private void CreateCategoryBarList()
	{
		var prefab = Resources.Load("ui/ItemBag/CategoryBar") as GameObject;
		// The ALL bar goes first, followed by each category from 1 up to but not including ALL.
		m_categoryBarList.Add( CreateCategoryBar( ChallengeDungeonElement.Category.ALL, prefab ) );
		for( int i = 1; i < (int)ChallengeDungeonElement.Category.ALL; i++ ){
			m_categoryBarList.Add( CreateCategoryBar( (ChallengeDungeonElement.Category)i, prefab ) );
		}
		m_categoryGrid.Reposition();
	}

	/// <summary>
	/// カテゴリーバー生成
	/// </summary>
	private CategoryBar CreateCategoryBar( ChallengeDungeonElement.Category category, GameObject prefab )
	{
		CategoryBar catBar = null;
		// Each category bar sends its selection to SelectCategoryBar on this window.
		catBar = CommonApi.CreatePreUI(prefab, m_categoryGrid.transform).GetComponent<CategoryBar>();
		catBar.CategoryNo   = (int)category;
		catBar.CategoryName = ChallengeDungeonMenuManager.inst.GetCategoryDispMessage( category );
		catBar.transform.localPosition = Vector3.zero;
		catBar.transform.localScale    = Vector3.one;
		catBar.eventReceiver     = this.gameObject;
		catBar.callWhenSelected  = SELECT_CATEGORY_BAR_FUNC; 
		return catBar;
	}

	/// <summary>
	/// 現在募集中のしきり情報を取得する
	/// </summary>
	/// <returns></returns>
	private IEnumerator GetRecrutingList()
	{
		// 募集中リストの初期化
		for(int i = 1; i <= (int)ChallengeDungeonElement.Category.ALL; ++i)
		{
			// The lists are cleared rather than replaced, so the keys added in Awake stay in
			// place.
			m_RecruitInfoDic[(ChallengeDungeonElement.Category)i].Clear();
		}

		List<PvpRoomInfo> party_infos = new List<PvpRoomInfo>();
		PvpRoomInfo[] roomInfos = null;


		//　フレンド部屋を発見
		yield return CommonApi.ChallengeListRoomStart((arg1, arg2) => {
			roomInfos = arg2;},
			PvpRoomSerchOrganizeType.Party);

		foreach(PvpRoomInfo room in roomInfos)
		{
			ChallengeDungeonElement el = GlobalResources.instance.challeDungeonData.Find( room.mission_no );
			//　制限時間内かつ　挑戦人数がいる;
			if(0 < room.waitTime_sec && 0 < room.current_join)
			{
				//　次は部屋の詳細情報を取得する
				PvpRoomDetailInfo? detail_info = null;
				// Each room's detail is fetched one at a time, waiting for each reply before the
				// next.
				yield return CommonApi.PvpGetRoomDetailStart((res) => { detail_info = res;},room.room_uid);

				// A room with no detail reply is left out of both the list and party_infos.
				if (detail_info != null)
				{
					party_infos.Add(room);

					m_RecruitInfoDic[el.category].Add(new ChallengeRoomDeteailInfo(room, detail_info.Value));
					m_RecruitInfoDic[ChallengeDungeonElement.Category.ALL].Add(new ChallengeRoomDeteailInfo(room, detail_info.Value));
				}
			}
		}

		//　募集中の部屋を取得
		yield return CommonApi.ChallengeListRoomStart((arg1, arg2) => { roomInfos = arg2;}
			,PvpRoomSerchOrganizeType.None);

		// Second pass: rooms of the None organize type. A room also skips this pass when its
		// comment parses to 1.
		foreach(PvpRoomInfo room in roomInfos)
		{
			ChallengeDungeonElement el = GlobalResources.instance.challeDungeonData.Find( room.mission_no );

			//　制限時間内かつ　挑戦人数がいる;
			if(0 < room.waitTime_sec && 0 < room.current_join && 1 != int.Parse(room.comment))
			{
				//　フレンド部屋が保管している場合
				if(0 < party_infos.Count)
				{
					// Rooms already added in the first pass are matched by room_uid and skipped,
					// so none appears twice.
					if(0 <= party_infos.FindIndex(info => info.room_uid == room.room_uid))
						continue;
				}

				//　次は部屋の詳細情報を取得する
				PvpRoomDetailInfo? detail_info = null;
				yield return CommonApi.PvpGetRoomDetailStart((res) => { detail_info = res;},room.room_uid);

				if (detail_info != null)
				{
					m_RecruitInfoDic[el.category].Add(new ChallengeRoomDeteailInfo(room, detail_info.Value));
					m_RecruitInfoDic[ChallengeDungeonElement.Category.ALL].Add(new ChallengeRoomDeteailInfo(room, detail_info.Value));
				}
			}
		}
	}

	/// <summary>
	/// 挑戦可能なダンジョンのリストを作成
	/// </summary>
	/// <returns></returns>
	private IEnumerator GetTryDungeonList()
	{
		// リストの初期化
		m_tryDungeonInfoDic.Clear();

		// Groups the dungeons that IsTryDungeon accepts by category. Nothing else runs in this
		// coroutine, and yield break ends it at once.
		foreach(var data in GlobalResources.instance.challeDungeonData.elements)
		{
			if(false != ChallengeDungeonMenuManager.inst.IsTryDungeon(data))
			{
				// 既にキーがある場合
				if( m_tryDungeonInfoDic.ContainsKey(data.category) )
				{
					m_tryDungeonInfoDic[data.category].Add(data);
				}
				// 新しいキーを追加
				else
				{
					var tmp = new List<ChallengeDungeonElement>();
					tmp.Add(data);
					m_tryDungeonInfoDic.Add(data.category, tmp);
				}
			}
		}
		yield break;
	}

	/// <summary>
	/// 各ゲームオブジェクトの表示切替
	/// </summary>
	private void SetObjectEnable( bool isDisp )
	{
		// The update button, category button, category list and level input show only when isDisp
		// is true. The return button instead depends on m_DispBarKind being TRY.
		m_updateButtonLabel .transform.parent.gameObject.SetActive( isDisp );
		m_categoryButtonLabel.transform.parent.gameObject.SetActive( isDisp );
		m_categoryTween.gameObject.SetActive( isDisp );
		m_limitLvInput.gameObject.SetActive( isDisp );
		m_returnButtonLabel.transform.parent.gameObject.SetActive( m_DispBarKind == DISP_BAR_KIND.TRY );
	}

	/// <summary>
	/// 募集中ボタンクリック
	/// </summary>
	private void ClickRecruit()
	{
		// Set before SetObjectEnable, because that call reads the mode to decide on the return
		// button.
		m_DispBarKind = DISP_BAR_KIND.RECRUIT;
		SetObjectEnable( true );
		ChangeRecruitLayout();
		m_CreateButtonSprite    .color = NON_SELECT_COLOR;
		m_RecruitingButtonSprite.color = SELECT_COLOR;
		m_CreateButtonCol       .enabled = true;
		// Turns off the collider of the tab now on screen and turns on the other tab's collider.
		m_RecruitingButtonCol   .enabled = false;
		m_categoryButtonLabel   .text = ChallengeDungeonMenuManager.inst.GetCategoryDispMessage( m_selectCategory );
		m_RightTitleLabel       .text = StringTable.GetStringTable(2989);

		// The page count comes from the full category count before level filtering, so filtered
		// pages can have gaps.
		ChangeShowList( m_RecruitInfoDic[m_selectCategory].Count );
	}

	/// <summary>
	/// 挑戦ボタンクリック
	/// </summary>
	private void ClickSelectType()
	{
		m_PullDownAdventCategory.gameObject.SetActive(false);

		// Resets the advent filter to "all" and sets the pull-down label to match, so a later
		// advent view starts unfiltered.
		m_AdventCategory = 0;
		m_PullDownAdventCategory.ButtonLabel.text = StringTable.GetStringTable(3791);

		m_DispBarKind = DISP_BAR_KIND.SELECT_TYPE;
		SetObjectEnable( false );
		ChangeSelectCategoryLayout();
		m_CreateButtonSprite    .color = SELECT_COLOR;
		m_RecruitingButtonSprite.color = NON_SELECT_COLOR;
		m_CreateButtonCol       .enabled = false;
		m_RecruitingButtonCol   .enabled = true;
		m_RightTitleLabel       .text = StringTable.GetStringTable(2991);
		// In this mode each category key counts as one item, so the page count comes from the
		// number of categories present.
		ChangeShowList( m_tryDungeonInfoDic.Count );
	}

	/// <summary>
	/// 挑戦ボタンのダンジョンバーをクリックした際の処理
	/// </summary>
	private void ClickDungeonBar( ChallengeDungeonMenuBar bar )
	{
		// The chosen bar's category becomes m_selectCategory. The advent category gets its own
		// layout with the pull-down filter.
		m_DispBarKind  = DISP_BAR_KIND.TRY;
		SetObjectEnable( false );
		m_selectCategory = bar.Category;
		if( m_selectCategory == ChallengeDungeonElement.Category.ADVENT ){
			ChangeCreateAdventLayout();
		}else{
			ChangeCreateLayout();
		}
		m_RightTitleLabel.text = ChallengeDungeonMenuManager.inst.GetCategoryDispMessage( m_selectCategory );

		ChangeShowList( m_tryDungeonInfoDic[m_selectCategory].Count );
	}

	/// <summary>
	/// Maximum page example with BAR_MAX 10: 25 items gives 25/10+1 = 3. 20 items gives 3, which is
	/// then lowered to 2. 0 items gives 1, which is kept.
	/// </summary>
	private void ChangeShowList( int listCount )
	{
		// １ページ目に戻る
		m_BarPageCtrl.NowPage = 1;
		// 最大ページ数に変更
		int maxPage = (listCount / BAR_MAX)+1;
		// 余りがない場合ページ増えているので調整
		if( maxPage!=1 && listCount % BAR_MAX == 0 ) maxPage--;
		// ページを最大ページ数に変更
		m_BarPageCtrl.MaxPage = maxPage;

		// Barの表示を更新
		UpdateBar(m_BarPageCtrl.NowPage);
	}

	/// <summary>
	/// Passes only when the room's entire level range lies inside the chosen range. For example,
	/// with input 10–50, a room for 20–60 fails because 60 is above 50.
	/// </summary>
	private bool IsLimitLv(ChallengeRoomDeteailInfo info)
	{
		if(info.minLv >= m_limitLvInput.LowLv &&
			info.maxLv <= m_limitLvInput.HighLv)
		{
			return true;
		}
		return false;
	}

	private void CallChangeLimitLv()
	{
		// A change in the level limit rebuilds the recruiting view from page 1.
		ClickRecruit();
	}

	/// <summary>
	/// バーの表示を現在のページに更新する
	/// </summary>
	private void UpdateBar(int nowPage)
	{
		// 表示させるバーのindexを決める
		int idx = (nowPage - 1) * BAR_MAX;

		// 条件により分岐
		switch(m_DispBarKind)
		{
			// Slot index is (page − 1) × 10, so page 2 shows items 10 to 19. After any mode, the
			// method resets the clip range, scroll position, grid, scroll bar and spring, then
			// rebuilds the focus list from the bars.
			case DISP_BAR_KIND.RECRUIT :
			{
				List<ChallengeRoomDeteailInfo> infoList = null;
				m_RecruitInfoDic.TryGetValue(m_selectCategory, out infoList);

				// BAR数分処理
				int count = 0;
				for(int i = 0; i < BAR_MAX; ++i)
				{
					// リストの数が存在する場合
					if((idx + i) < infoList.Count && IsLimitLv(infoList[idx+i]))
					{
						// BARのアクティビティを切る
						m_BarList[i].gameObject.SetActive(true);
						// BARにデータをセットして表示
						m_BarList[i].RoomInfo = infoList[idx+i].room;
						count++;
					}
					// 表示するがない場合非表示
					else
					{
						m_BarList[i].gameObject.SetActive(false);
					}
				}
				// When nothing is visible, bar 0 is cleared and reused to show the empty message.
				if(count <= 0){
					m_BarList[0].gameObject.SetActive(true);
					m_BarList[0].BarInfoReset();
					m_BarList[0].SetNoneBar(StringTable.GetStringTable(2992));
				}
			}
				break;
			case DISP_BAR_KIND.TRY :
			{
				// Applies the same advent filter as CategolizeAdventList, then offsets by idx for
				// paging.
				List<ChallengeDungeonElement> list = m_tryDungeonInfoDic[m_selectCategory];
				var changelist = new List<ChallengeDungeonElement>();
				switch(m_AdventCategory)
				{
				case 0://all
					changelist = list;
					break;
				case 1://normal
					foreach(var data in list)
					{
						if(data.isGuildOnly == false)
							changelist.Add(data);
					}
					break;
				case 2://guild
					foreach(var data in list)
					{
						if(data.isGuildOnly == true)
							changelist.Add(data);
					}
					break;
				}

				for(int i = 0; i < BAR_MAX; ++i)
				{
					// リストの数が存在する場合
					if((idx + i) < changelist.Count)
					{
						// BARのアクティビティを切る
						m_BarList[i].gameObject.SetActive(true);
						// BARにデータをセットして表示
						m_BarList[i].DungeonInfo = changelist[idx+i];

						m_BarList[i].UpdateRemainingTime(ChallengeDungeonMenuManager.inst.NowTime);

						if(changelist[idx+i].isGuildOnly && m_MyGuildNo <= 0){
							m_BarList[i].GrayOut();
						}
					}
					// 表示するがない場合非表示
					else
					{
						if(i == 0){
							m_BarList[0].gameObject.SetActive(true);
							m_BarList[0].SetNoneBar(StringTable.GetStringTable(3795));
						}else
							m_BarList[i].gameObject.SetActive(false);
					}
				}
				break;
			}
			// Slot i stands for category i, and the page offset isn't applied. Only category
			// values below both ALL and BAR_MAX can appear. A category's bar is marked when any of
			// its dungeons has an active campaign.
			case DISP_BAR_KIND.SELECT_TYPE :
				// BAR数分処理
				for(int i = 0; i < BAR_MAX; ++i)
				{
					// 存在する場合
					if(m_tryDungeonInfoDic.ContainsKey( (ChallengeDungeonElement.Category)i ) && i < (int)ChallengeDungeonElement.Category.ALL)
					{
						// イベント中かどうか
						bool isActiveCamapaing = m_tryDungeonInfoDic[(ChallengeDungeonElement.Category)i].Exists( ele => null != RoutineCampaignUtil.FindActiveCampaign( ele ) );
						// BARのアクティビティを切る
						m_BarList[i].gameObject.SetActive(true);
						// BARにデータをセットして表示
						m_BarList[i].SetCategoryBar((ChallengeDungeonElement.Category)i, isActiveCamapaing);
					}
					// 表示するがない場合非表示
					else
					{
						m_BarList[i].gameObject.SetActive(false);
					}
				}
				break;
		}

		// scrollViewの開始点をクリアする
		m_ScrollPanel.clipRange = GetCustomClipRange();
		// スクロール位置初期化
		m_ScrollPanel.transform.SetLocalPosY(0);
		// グリッドの表示順更新
		m_Grid.Reposition();
		// SCrollBar位値初期化
		m_scrollBar.scrollValue = 0;
		//ドラッグパネルのスプリングバックを消す
		m_DragPanel.DisableSpring();

		// フォーカスパーツのリストを取得し直し
		m_FocusCom.SetParts( GetFocusObjList(), false );
	}

	/// <summary>
	/// 挑戦回数が最大か見て動ボタンの色を変える
	/// </summary>
	public void isRepairButton()
	{
		// The collider's enabled state also serves as the current state flag. The colors change
		// only when the state flips, which makes the per-tick call cheap.
		if(ChallengeDungeonMenuManager.inst.TryNum >= TRY_MAX)
		{
			if(!m_DPRepairButtonCol.enabled) return;
			m_DPRepairButtonLabel.color = Color.grey;
			m_DPRepairButtonSprite.color = Color.grey;
			m_DPRepairButtonCol.enabled = false;
		}
		else
		{
			if(m_DPRepairButtonCol.enabled) return;
			m_DPRepairButtonLabel.color = Color.white;
			m_DPRepairButtonSprite.color = Color.white;
			m_DPRepairButtonCol.enabled = true;
		}
	}

	/// <summary>
	/// バーを押したときに呼ばれる
	/// </summary>
	/// <param name="bar">Bar.</param>
	private void SelectExec(ChallengeDungeonMenuBar bar)
	{
		// 条件により分岐
		ChallengeDungeonElement ele = null;
		switch(m_DispBarKind)
		{
			case DISP_BAR_KIND.RECRUIT:
				// Recruiting bars carry a room, so the dungeon is looked up by its mission number.
				ele = GlobalResources.instance.challeDungeonData.Find(bar.RoomInfo.mission_no);
				break;
			case DISP_BAR_KIND.TRY:
				ele = bar.DungeonInfo;
				break;
			case DISP_BAR_KIND.SELECT_TYPE:
				// In the category list, a click opens that category's dungeons instead of a detail
				// screen.
				ClickDungeonBar(bar);
				return;
		}

		if(ele == null)	return;

		// Dungeons that need the pet box check are blocked when the box is not empty. The window
		// is hidden while the OK dialog is open and shown again when it closes.
		if(ele.pet_box_check && ChallengeDungeonMenuManager.inst.isPetBoxEmpty == false)
		{
			gameObject.SetActive(false);
			// OKウィンドウ作成
			OkWindowExec window = OkWindowExec.Create((res) => { gameObject.SetActive(true); },
				StringTable.GetStringTable(2999), StringTable.GetStringTable(3000));
			return;
		}

		if(m_DispBarKind == DISP_BAR_KIND.RECRUIT)
		{
			ChangeRecruitMenu(ele, bar.RoomInfo);
		}
		else
		{
			// Passes the bar's campaign element on to the detail menu.
			ChangeDungeonDetailMenu(ele, bar.campaignElement);
		}
	}

	/// <summary>
	/// アップデートボタンを押したときに呼ばれる
	/// </summary>
	/// <returns></returns>
	private IEnumerator ClickUpdateButton()
	{
		//　募集中の場合
		if(m_DispBarKind != DISP_BAR_KIND.RECRUIT)	yield break;

		// 通信ダイアログ
		CommonUtil.CreateConnectDialog();

		// 募集中リスト取得
		yield return GetRecrutingList();

		// Rebuilds the recruiting view from page 1 using the newly fetched lists.
		ClickRecruit();

		// 通信ダイアログを消す
		CommonUtil.DeleteConnectDialog();
	}

	/// <summary>
	/// 募集中のメニューに移動する
	/// </summary>
	/// <param name="ele">Ele.</param>
	/// <param name="room">Room.</param>
	private void ChangeRecruitMenu(ChallengeDungeonElement ele, PvpRoomInfo room)
	{
		// Returns before hiding this window, so it stays on screen.
		if (room.room_uid == 0)
		{
			//人がいない部屋.
			return;
		}

		// FULL brings this window back. COMPLETE passes COMPLETE up through m_Result and destroys
		// this window.
		ChallengeDungeonRecruitMenu.Create((res) =>
		{
			if (res == GameConstants.WindowResult.FULL)
			{
				gameObject.SetActive(true);
			}
			else if (res == GameConstants.WindowResult.COMPLETE)
			{
				m_Result(GameConstants.WindowResult.COMPLETE);
				Destroy(gameObject);
			}
		}, room);

		// Hidden after the child menu is created. The child's callback decides whether it comes
		// back.
		gameObject.SetActive(false);
	}

	/// <summary>
	/// しきり情報のメニューに移動する
	/// </summary>
	/// <param name="ele">Ele.</param>
	private void ChangeDungeonDetailMenu(ChallengeDungeonElement ele, RoutineCampaignElement campaignElement)
	{
		// ダンジョン詳細メニュー作成
		ChallengeDungeonCreateMenu.Create((res) =>
		{
			// Same result handling as ChangeRecruitMenu: FULL shows this window again, and
			// COMPLETE reports upward and destroys it.
			if (res == GameConstants.WindowResult.FULL)
			{
				gameObject.SetActive(true);
			}
			else if (res == GameConstants.WindowResult.COMPLETE)
			{
				m_Result(GameConstants.WindowResult.COMPLETE);
				Destroy(gameObject);
			}
		}, ele, campaignElement);

		gameObject.SetActive(false);
	}

	/// <summary>
	/// 募集カテゴリ選択ボタンを押した時に呼ばれる
	/// </summary>
	private void ClickCategoryButton()
	{
		this.m_categoryTween.Toggle();
	}

	public void SelectCategoryBar( CategoryBar bar )
	{
		// The category button exists only in the recruiting view, so this reads the recruiting
		// counts. A missing key counts as 0.
		m_selectCategory = (ChallengeDungeonElement.Category)bar.CategoryNo;
		// 募集中に切り替え
		int count = m_RecruitInfoDic.ContainsKey(m_selectCategory) ? m_RecruitInfoDic[m_selectCategory].Count : 0;
		ChangeShowList(count);   

		m_categoryButtonLabel.text = bar.CategoryName ;
		m_categoryTween.Toggle();
	}
	public override void OnChildClick( UnityEngine.GameObject component )
	{
		// Clicks are ignored while an earlier click task is still running, including while the
		// repair window or the list update is awaited.
		if ( m_isUpdateExce ){
			return;
		}
		CommonUtil.StartCoroutine( OnClickTask( component ) );
	}

	/// <summary>
	/// ボタンのクリック時に呼ばれる
	/// </summary>
	/// <param name="component">Component.</param>
	protected virtual IEnumerator OnClickTask( GameObject component )
	{
		// Stays true through the awaited repair window or list update and is cleared once the
		// switch finishes. Buttons are recognized by their GameObject names.
		m_isUpdateExce = true;
	        string btnName = component.name;
		switch (btnName)
		{
			case "DPRepairButton":
				yield return ChallengeDungeonMenuManager.inst.CreateRepairWindow(this.gameObject, false);
				break;
			case "RecruitingButton":
				m_PullDownAdventCategory.gameObject.SetActive(false);

				// Going back to the recruiting tab always resets the category filter to ALL.
				m_selectCategory = ChallengeDungeonElement.Category.ALL;
				ClickRecruit();
				break;
			case "CreateButton":
				ClickSelectType();
				break;
			// Returning from a category's dungeon list shows the category list again.
			case "ReturnButton":
				ClickSelectType();
				break;
			case "CategoryButton":
				ClickCategoryButton();
				break;
			case "UpdateButton":
				yield return ClickUpdateButton();
				break;
			case "CloseButton":
				// Closing reports FULL to the caller before the window is destroyed.
				m_Result(GameConstants.WindowResult.FULL);
				Destroy(this.gameObject);
				break;
		}
		m_isUpdateExce = false;
	}

	//==========================================================//

	/// <summary>
	/// 募集中のメニューに遷移した際のスクロールバーの見た目を戻す
	/// </summary>
	private void ChangeRecruitLayout()
	{
		// Puts every object back at its cached position and scale.
		m_scrollBar.foreground.transform.SetLocalScaleY(DEFAULT_SCALE);
		m_scrollBar.background.transform.SetLocalScaleY(DEFAULT_SCALE);
		m_barFrame            .transform.SetLocalScaleY(DEFAULT_SCALE);
		m_barFrame            .transform.SetLocalPosY  (cacheBarFramePosY);
		m_Grid                .transform.SetLocalPosY  (cacheGridPosY);
		m_scrollBar           .transform.SetLocalPosY  (cacheScrollBarPosY);
		m_BarPageCtrl         .transform.SetLocalPosY  (cachePageControlPosY);
	}

	/// <summary>
	/// 挑戦のメニューに遷移した際のスクロールバーの見た目を変える
	/// </summary>
	private void ChangeSelectCategoryLayout()
	{
		// Uses a taller frame and moves the grid and scroll bar up by DEFAULT_MOVE to fit the
		// category list.
		var height = 470.0f;
		m_scrollBar.foreground.transform.SetLocalScaleY(height);
		m_scrollBar.background.transform.SetLocalScaleY(height);
		m_barFrame            .transform.SetLocalScaleY(height);
		m_barFrame.pivot = UIWidget.Pivot.Top;
		m_barFrame            .transform.SetLocalPosY  (cacheBarFramePosY);
		m_Grid                .transform.SetLocalPosY  (cacheGridPosY+DEFAULT_MOVE);
		m_scrollBar           .transform.SetLocalPosY  (cacheScrollBarPosY+DEFAULT_MOVE);
		m_BarPageCtrl         .transform.SetLocalPosY  (cachePageControlPosY);
	}

	/// <summary>
	/// 挑戦のメニューに遷移した際のスクロールバーの見た目を変える
	/// </summary>
	private void ChangeCreateLayout()
	{
		// The scroll bar position is not set here, so it keeps its previous value. After the
		// category list, that value is cacheScrollBarPosY+DEFAULT_MOVE.
		m_scrollBar.foreground.transform.SetLocalScaleY(DEFAULT_SCALE);
		m_scrollBar.background.transform.SetLocalScaleY(DEFAULT_SCALE);
		m_barFrame            .transform.SetLocalScaleY(DEFAULT_SCALE);
		m_barFrame            .transform.SetLocalPosY  (cacheBarFramePosY+DEFAULT_MOVE);
		m_Grid                .transform.SetLocalPosY  (cacheGridPosY+DEFAULT_MOVE);
		m_BarPageCtrl         .transform.SetLocalPosY  (cachePageControlPosY+DEFAULT_MOVE);
	}

	private void ChangeCreateAdventLayout()
	{
		// Only the advent view shows the guild filter pull-down. The bars use a shorter height
		// below it.
		m_PullDownAdventCategory.gameObject.SetActive(true);

		m_scrollBar.foreground.transform.SetLocalScaleY(ADVENT_SCALE);
		m_scrollBar.background.transform.SetLocalScaleY(ADVENT_SCALE);
		m_barFrame            .transform.SetLocalScaleY(ADVENT_SCALE);
		m_barFrame            .transform.SetLocalPosY  (cacheBarFramePosY+DEFAULT_MOVE);
		m_Grid                .transform.SetLocalPosY  (cacheGridPosY+DEFAULT_MOVE);
		// Places the scroll bar 30 lower than in the category list layout.
		m_scrollBar           .transform.SetLocalPosY  (cacheScrollBarPosY+DEFAULT_MOVE-30.0f);
		m_BarPageCtrl         .transform.SetLocalPosY  (cachePageControlPosY+DEFAULT_MOVE);
	}

	/// <summary>
	/// ダンジョンメニュー画面のsrollビューのclipRangeを取得
	/// </summary>
	/// <returns></returns>
	private Vector4 GetCustomClipRange()
	{
		// In clipRange, y is the center and w is the height. In SELECT_TYPE the bottom edge stays
		// fixed: (y+35) − (w+70)/2 = y − w/2, while the top edge rises by 70.
		Vector4 ret = m_PanelCenterPos;
		switch( m_DispBarKind ){
		case DISP_BAR_KIND.RECRUIT:
			break;
		case DISP_BAR_KIND.SELECT_TYPE:
			ret.y += 35f;
			ret.w += DEFAULT_MOVE;
			break;
		case DISP_BAR_KIND.TRY:
			// Moves the clip area by DEFAULT_MOVE to match the grid. Advent then moves it back 15
			// and sets an absolute height of 370.
			ret.y += DEFAULT_MOVE;
			if( m_selectCategory == ChallengeDungeonElement.Category.ADVENT ){
				ret.y -= ADVENT_OFFSET;
				ret.w = ADVENT_SCALE;
			}
			break;
		}
		return ret;
	}

	/// <summary>
	/// バックキー押したときはウィンドウを閉じる
	/// </summary>
	public override void OnBackKey()
	{
		// The back key does nothing while an overlay panel is open.
		if (OverlayUiPanelControl.isExist)
		{
			return;
		}
		m_Result(GameConstants.WindowResult.FULL);
		Destroy(this.gameObject);
	}


	/// <summary>
	/// フォーカスの初期化
	/// </summary>
	private void SetFocus()
	{
		// Builds the focus list once. UpdateBar refreshes it with SetParts after each redraw.
		m_FocusCom = UIFocusableComponent.CreateAndSetFocus( GetFocusObjList().ToArray(), UIFocusableComponent.OperationMode.Cursor, gameObject );
	}

	/// <summary>
	/// フォーカスボタンオブジェクトのリストを取得
	/// </summary>
	/// <returns></returns>
	private List<GameObject> GetFocusObjList()
	{
		// Order: repair, recruiting, create and close buttons, then all ten bars whether active or
		// not, then the page control's parts.
		var res = new List<GameObject>();
		res.Add( m_DPRepairButtonLabel  .transform.parent.gameObject );
		res.Add( m_RecruitingButtonLabel.transform.parent.gameObject );
		res.Add( m_CreateButtonLabel    .transform.parent.gameObject );
		res.Add( m_CloseButtonLabel     .transform.parent.gameObject );
		foreach( var bar in m_BarList ){
			res.Add( bar.gameObject );
		}
		res.AddRange( m_BarPageCtrl.GetFocusObjList() );
		return res;
	}
}
