/*
 * Runs the shop sell-selection panel, where the player moves unlocked, unequipped and sellable
 * stacks from the bag or garage list on the left into a sell list on the right, then hands that
 * list to a confirmation window. SetManager must be called before Start or Boot, because both read
 * texts, flags and inventory from m_Manager. Boot builds the child windows and resets state.
 * Clicks on the left list either add a stack directly or open a count window and set m_Exec to
 * InputCount; Update polls that window and applies its result. The OK button runs ExeSell, which
 * copies the sell list into the manager and opens the confirm window (m_Exec Confirm).
 * m_SellItemInfoList is the sell list the rest of the panel works from: left-list counts, the
 * total and button states are all rebuilt from it.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 売却選択画面
/// </summary>
public class ShopSellSelectWindow : UiPanelControl {
	//================================================================================
	//  定数(Constant)
	//================================================================================
	// アイテムバープレハブパス
	private const string ShopItemBarPrefabPath = "ui/ShopWindow/SwitchingShopItemBar";
	// バッグバー名
	private const string BagItemBarName = "BagItemBar";
	// 売却バー名
	private const string SellItemBarName = "SellItemBar";
	// 1バーページ当たりの数
	public readonly int PAGE_MAX_BAR = 10;
	// バッグバー名
	public readonly string BAG_BAR_NAME = "BagBar";
	// 売却バーサイズ
	private static readonly float ITEM_BAR_SIZE_Y = 100.0f;

	//カテゴリ切り替え
	private enum CATEGORY
	{
		/// <summary>
		/// The values double as indexes into m_CategoryConvert, because Awake adds one entry per
		/// value in this same order; reordering the enum breaks the cateName assignments in Start
		/// and the RemoveAt of SORT_FILTER.
		/// </summary>
		ALL,
		USE,
		WEAPON,
		ARMOR,
		COLLECTION,
		AVATAR_WEAPON,			//ブキ生成
		AVATAR_ARMOR,			//コウセイ
		UNIQUE,                 //専用品
		SORT_FILTER,
		MAX,
	}
	
	//アイテム種類とカテゴリを紐付けるもの
	private class CategoryConvert {
		/// <summary>
		/// Matched against items by GetCategoryFromItemElementKind; several categories share
		/// ASTERISK, and the ALL entry wins because it is checked first.
		/// </summary>
		public CATEGORY category;
		public ItemElementBase.NewItemKind itemElemKind;
		public string cateName;

		/// <summary>
		/// cateName starts empty and is filled in Start, once the manager's text table is
		/// reachable; the pull-down callback later maps the chosen label back to a category by
		/// comparing these names.
		/// </summary>
		public CategoryConvert( CATEGORY _category, ItemElementBase.NewItemKind _itemElemKind ) {
			category = _category;
			itemElemKind = _itemElemKind;
			cateName = string.Empty;
		}
	};

	//================================================================================
	//  構造体(Structure)
	//================================================================================
	/// <summary>
	/// Exec列挙
	/// </summary>
	public enum eExec {
		/// <summary>
		/// Main is the only state in which OnChildClick and OnBackKey accept input; the other
		/// states are set while a child window is open.
		/// </summary>
		Main,					//メイン
		InputCount,				//回数入力
		Confirm,				//売却確認
		SortFilter,             //ソートフィルター
	}

	/// <summary>
	/// Select列挙
	/// </summary>
	public enum eSelect {
		Invalid,				//無効
		Cancel,					//キャンセル
	}

	/// <summary> 売却用アイテムの情報を格納する構造体 </summary>
	private struct SellItemInfo {
		/// <summary>
		/// The inventory stack the entry came from; SellItemList_SellMoneyUpdate reads its
		/// itemElement prices through .Value, so every entry added must carry a stack.
		/// </summary>
		public InventoryListResponsePacket.Bag? bag;	//鞄
		/// <summary>
		/// count is the total queued from one stack (keyed by UniqueNo), not an increment; a
		/// nonzero releaseCharaNo is passed to the manager as a true flag in ExeSell.
		/// </summary>
		public int itemNo;			//アイテム番号
		public long UniqueNo;		//アイテムUNIQUENO
		public int count;			//個数
		public int releaseCharaNo;	//お気に入りキャラ番号
		public int type;			//異能
	}

	// 売却金額
	private long MaxTransactionValue = 0;
	/// <summary>
	/// Cap on the player's balance after the sale (money or guild points), read in SetText; ExeSell
	/// refuses to proceed when balance plus sell total exceeds it. MaxTransactionValue above is the
	/// cap on a single sale's total, checked by CheckTransaction before each addition.
	/// </summary>
	private long MaxMoneyValue = 0;

	/// <summary>
	/// Maximum number of distinct entries in the sell list. It stays 0 if the constant is missing
	/// or unparsable, and then ClickBagBar returns at once for every click because any count is at
	/// least 0.
	/// </summary>
	private int MaxSellItem = 0;

	/// <summary>
	/// Filled in Awake, named in Start; after Start its entries no longer line up with every enum
	/// value if SORT_FILTER was removed, though it was the last entry.
	/// </summary>
	private List<CategoryConvert> m_CategoryConvert = new List<CategoryConvert>();

	//================================================================================
	//  変数(Variable)
	//================================================================================
	//インスペクタ設定
	[SerializeField] private UILabel m_LeftTitleLabel;					//売却アイテム左タイトル文字
	[SerializeField] private UILabel m_BagNameLabel;					//カテゴリ選択タイトル文字
	[SerializeField] private UILabel m_EquipInfoNameLabel;				//装備品情報切り替えタイトル文字
	[SerializeField] private UILabel m_CategoryNameLabel;				//アイテムソート選択文字
	[SerializeField] private UILabel m_BagButtonLabel;					//所持品ボタンラベル文字
	[SerializeField] private UILabel m_EquipInfoLabel;					//装備品情報ボタンラベル文字
	[SerializeField] private UILabel m_RightTitleLabel;					//売却品一覧タイトル文字
	[SerializeField] private UILabel m_SellMoneyNameLabel;				//売却資金タイトルラベル
	[SerializeField] private UILabel m_SellMoneyLabel;					//売却資金ラベル
	[SerializeField] private UILabel m_MyMoneyNameLabel;				//所持金タイトルラベル
	[SerializeField] private UILabel m_MyMoneyLabel;					//所持金ラベル
	[SerializeField] private UILabel m_OKButtonLabel;					//OKボタンラベル
	[SerializeField] private UILabel m_BackButtonLabel;					//戻るボタンラベル
	[SerializeField] private UILabel m_SellItemCountLabel;				//売却数ラベル

	[SerializeField] private UIButton m_OKButton;						//OKボタン
	[SerializeField] private GameObject m_BackButton;					//戻るボタン
	[SerializeField] private GameObject m_BagButton;					//所持品ボタン
	[SerializeField] private GameObject m_EquipInfoButton;				//装備品情報ボタン
	[SerializeField] private UISprite m_OKButtonSprite;					//売却ボタンUIのSprite
	[SerializeField] private BoxCollider m_OKButtonCollision = null;        //OKボタン
	[SerializeField] private BoxCollider m_CategorySelectCollision = null;  //カテゴリ選択用コライダー

	/// <summary>
	/// Owns the fixed set of left-list bars; its click callback starts ClickBagBar.
	/// </summary>
	[SerializeField] private ScrollBarPanel_lambda m_BagBar;		//所有アイテムのスクロールバー

	[SerializeField] private BarPageControl m_BarPageCtrl;              //所有アイテム一覧のページ
	[SerializeField] private ScrollBarPanelInfo m_SellBarPanel;			//売却アイテムのスクロールバー
	/// <summary>
	/// Right-hand list of bars; it may hold fewer bar objects than m_SellItemInfoList has entries,
	/// and UpdateViewBar rewrites the visible bars from the list starting at the scroll position.
	/// </summary>
	private ScrollBarList<ShopItemBar> sellItemBarList = null;          //売却アイテム一覧の表示制御
	private ShopItemBar nonSelectItemBar = null;	//売却アイテムがない場合の表示バーの参照

	[SerializeField] private PullDownListButton m_PullDownButton = null;

	//ウィンドウ参照
	private ShopWindowManager m_Manager;

	//内部変数
	private eSelect m_Select = eSelect.Invalid;

	/// <summary>
	/// Drives Update: InputCount and Confirm poll a child window each frame until it reports IsEnd.
	/// </summary>
	private eExec m_Exec;							//実行
	/// <summary>
	/// The PAGE_MAX_BAR reusable bars of the left list, assigned through the CreateAndSetBar
	/// callback; BagItemBar_ChangePage fills and hides them per page.
	/// </summary>
	private List<ShopItemBar> m_BarList;		//バーの一覧
	private bool m_CategorySelectEnable = false;					//カテゴリセレクトボタン有効フラグ
	private CATEGORY m_SelectCategory = CATEGORY.ALL;				//カテゴリ選択状態
	private List<SellItemInfo> m_SellItemInfoList;		// 売却用アイテムの情報を格納するリスト
	/// <summary>
	/// While this placeholder exists the sell list is empty, so UpdateViewBar and ClickSellItemBar
	/// do nothing and Update skips refreshing sell bars.
	/// </summary>
	private ShopItemBar m_NonSellItemBar = null;	// 売却アイテムが無いときのバー
	private long m_SellMoney = 0;					// 売却金額
	/// <summary>
	/// Filtered, possibly sorted subset of the current bag or garage that the left list pages
	/// through; rebuilt from scratch by ItemList_Create.
	/// </summary>
	private List<InventoryListResponsePacket.Bag> m_ItemList = null;		//所有アイテムリスト
	private bool m_ItemListBagFlag;			//所有アイテムリストフラグ(true:バッグ,false:ガレージ)
	/// <summary>
	/// Last clicked bar position on the right and left lists, with -1 meaning none; UpdateFocus
	/// uses them to put the cursor back after a rebuild.
	/// </summary>
	private int rightSelectBarIdx = -1;
	private int leftSelectBarIdx = -1;
	private bool m_ItemInfoStatusFlag = false;		//アイテム情報の表示状態フラグ

	private GameObject m_shopSellConfirmWindow = null;				//売却確認ウィンドウ
	private ShopSellConfirmWindow m_shopSellConfirmCom = null;		//売却確認ウィンドウコンポーネント

	//アイテム数選択ウィンドウ
	private ShopItemBar m_SelectSellCountItemBar = null;//アイテム数入力で選択したアイテム
	/// <summary>
	/// Points at whichever of the two count windows ClickBagBar booted, so Update can read its
	/// result without knowing which one it was.
	/// </summary>
	private ShopSellItemCountWindow m_SellCountCommonCom = null;	//売却数入力ウィンドウコンポーネント共通

	private GameObject m_shopSellCountWindow = null;				//売却数入力ウィンドウ
	private ShopSellItemCountWindow m_shopSellCountCom = null;		//売却数入力ウィンドウコンポーネント
	private GameObject m_shopSellDetailCountWindow = null;			//売却数入力ウィンドウ
	private ShopSellItemCountWindow m_shopSellDetailCountCom = null;//売却数入力ウィンドウコンポーネント

	//フォーカス関連
	private UIFocusableComponent m_MainFocusCom = null;
	
	/** ソート・フィルター用設定情報：所持品 */
	private ItemSortFilterWindow.SortFilterSettings m_bagSortFilterSettings = null;
	/** ソート・フィルター用設定情報：ガレージ */
	private ItemSortFilterWindow.SortFilterSettings m_garageSortFilterSettings = null;

	//================================================================================
	//  プロパティ
	//================================================================================
	//終了フラグ
	public bool IsEnd {
		// Becomes true once the back button or back key sets Cancel; Boot resets it to Invalid.
		get {return (m_Select != eSelect.Invalid);}
	}
	//決定種類
	public eSelect SelectKind {
		get {return m_Select;}
	}

	//================================================================================
	//  関数(Function)  Monobehaviour関数
	//================================================================================
	/// <summary>
	/// 初期化処理前呼び出し
	/// </summary>
	protected override void Awake(){
		// Entries are added in CATEGORY order so that (int)category indexes this list; UNIQUE and
		// SORT_FILTER get ASTERISK as a kind only as filler.
		base.Awake();
		m_CategoryConvert.Add( new CategoryConvert( CATEGORY.ALL			, ItemElementBase.NewItemKind.ASTERISK			 ) );
		m_CategoryConvert.Add( new CategoryConvert( CATEGORY.USE			, ItemElementBase.NewItemKind.USE	 ) );
		m_CategoryConvert.Add( new CategoryConvert( CATEGORY.WEAPON			, ItemElementBase.NewItemKind.WEAPON		 ) );
		m_CategoryConvert.Add( new CategoryConvert( CATEGORY.ARMOR			, ItemElementBase.NewItemKind.ARMOR		 ) );
		m_CategoryConvert.Add( new CategoryConvert( CATEGORY.COLLECTION		, ItemElementBase.NewItemKind.COLLECTION			 ) );
		m_CategoryConvert.Add( new CategoryConvert( CATEGORY.AVATAR_WEAPON	, ItemElementBase.NewItemKind.AVATAR_WEAPON	 ) );
		m_CategoryConvert.Add( new CategoryConvert( CATEGORY.AVATAR_ARMOR	, ItemElementBase.NewItemKind.AVATAR_ARMOR	 ) );
		m_CategoryConvert.Add( new CategoryConvert( CATEGORY.UNIQUE			, ItemElementBase.NewItemKind.ASTERISK			 ) ); // 専用
		m_CategoryConvert.Add( new CategoryConvert( CATEGORY.SORT_FILTER	, ItemElementBase.NewItemKind.ASTERISK			 ) ); // ソート・フィルター

		// The lists must exist before SetFocus, which reads m_BarList and the sell bar focus list.
		m_BarList		= new List<ShopItemBar>();
		m_SellItemInfoList	= new List<SellItemInfo>();
		sellItemBarList = new ScrollBarList<ShopItemBar>();
		sellItemBarList.Initialize(m_SellBarPanel);

		//フォーカス設定
		SetFocus();
		
		// Default settings so the sort-filter fields are never null even when the new filter mode
		// is off; Boot replaces them with loaded ones when it is on.
		m_bagSortFilterSettings = new ItemSortFilterWindow.SortFilterSettings();
		m_garageSortFilterSettings = new ItemSortFilterWindow.SortFilterSettings();
	}

	/// <summary>
	/// 初期化処理
	/// </summary>
	private void Start() {
		// SetText also reads the money caps, so it must run before anything compares against
		// MaxMoneyValue or MaxTransactionValue.
		SetText();
		UpdateMyMoney();

		// Same lookup as in Boot; whichever runs later sets MaxSellItem.
		ConstElement constData = GlobalResources.instance.constData.Find( GameConstants.SELECT_ITEM_MAX );

		if( constData != null ) {
			int tmp = 0;

			if( int.TryParse( constData.value[0], out tmp ) ){
				MaxSellItem = tmp;
			}
		}

		// Changing pages resets the scroll first so the new page starts from the top bar.
		m_BarPageCtrl.NowPage = 1;
		m_BagBar.ScrollReset();

		// ページ操作のデリゲートを追加
		m_BarPageCtrl.UpdateFunc = ( int page ) =>
		{
			m_BagBar.ScrollReset();
			BagItemBar_ChangePage( page );
		};

		// 持ち物のスクロールバークリック時の処理
		m_BagBar.BarClickFunc = ( GameObject bar ) => {
			StartCoroutine( ClickBagBar( bar ) );
		};

		// Initial "selected / max" counter text; SellItemList_SellMoneyUpdate later rewrites it
		// with a color prefix.
		m_SellItemCountLabel.text = string.Format( StringTable.GetStringTable( StringTable.ShopUseExpr.C_SelectItemMax ), m_SellItemInfoList.Count, MaxSellItem );

		// 売却内容コンテンツ一覧のスクロールバークリック時の処理
		sellItemBarList.BarClickFunc = ( GameObject bar ) => {
			ClickSellItemBar( bar );
		};
		// The sell panel calls UpdateViewBar with the new top index while scrolling, so its bars
		// are rewritten with the entries that become visible.
		m_SellBarPanel.BarScrollFunc = UpdateViewBar;

		// Adding UiComponentControl routes these buttons' clicks to OnChildClick, which dispatches
		// on the GameObject names.
		m_OKButton.gameObject.AddComponent<UiComponentControl>().panelControll = this;

		m_BackButton.AddComponent<UiComponentControl>().panelControll = this;

		m_BagButton.AddComponent<UiComponentControl>().panelControll = this;

		m_EquipInfoButton.AddComponent<UiComponentControl>().panelControll = this;


		// The indexes into m_TextDict are keys of the manager's text table; ARMOR and WEAPON are
		// assigned out of enum order, which is fine because each line indexes by its own enum
		// value.
		m_CategoryConvert[( int )CATEGORY.ALL			].cateName = m_Manager.m_TextDict[20];
		m_CategoryConvert[( int )CATEGORY.USE			].cateName = m_Manager.m_TextDict[21];
		m_CategoryConvert[( int )CATEGORY.ARMOR			].cateName = m_Manager.m_TextDict[30];
		m_CategoryConvert[( int )CATEGORY.WEAPON		].cateName = m_Manager.m_TextDict[29];
		m_CategoryConvert[( int )CATEGORY.COLLECTION	].cateName = m_Manager.m_TextDict[23];
		m_CategoryConvert[( int )CATEGORY.AVATAR_WEAPON	].cateName = m_Manager.m_TextDict[57];
		m_CategoryConvert[( int )CATEGORY.AVATAR_ARMOR	].cateName = m_Manager.m_TextDict[58];
		m_CategoryConvert[( int )CATEGORY.UNIQUE		].cateName = StringTable.GetStringTable( StringTable.ShopUseExpr.C_Exclusive );
		m_CategoryConvert[( int )CATEGORY.SORT_FILTER	].cateName = StringTable.GetStringTable( StringTable.ShopUseExpr.C_Filter );

		// SORT_FILTER is the last entry, so removing it shifts no other index.
		if ( !m_Manager.IsUseNewFilterSort ) {
			m_CategoryConvert.RemoveAt( (int) CATEGORY.SORT_FILTER );
		}

		List<string> cateNameList = new List<string>();

		foreach( CategoryConvert cate in m_CategoryConvert ) {
			cateNameList.Add( cate.cateName );
		}

		if ( m_PullDownButton != null ) {
			// Maps the chosen label back to a category by name, defaulting to ALL when nothing
			// matches, and always restarts at page 1.
			m_PullDownButton.Init( cateNameList, ( string str ) =>
			{
				CATEGORY category = CATEGORY.ALL;
				foreach( CategoryConvert cate in m_CategoryConvert ) {
					if ( cate.cateName == str ) {
						category = cate.category;
						break;
					}
				}

				m_BarPageCtrl.NowPage = 1;
				m_BagBar.ScrollReset();

				if ( m_Manager.IsUseNewFilterSort && category == CATEGORY.SORT_FILTER ) {
					SortFilterClick();
				} else {
					ItemList_Create( category, 1 );
				}
			} );

			// With the new filter mode on, picking the same label again is allowed, so choosing
			// the filter entry while already filtered reopens the filter window.
			m_PullDownButton.PermitSameSelect = m_Manager.IsUseNewFilterSort;
		}

		CreateItemBar();
	}

	/// <summary>
	/// 毎フレーム更新処理
	/// </summary>
	void Update() {
		// Only the two child-window states do work here; Main and SortFilter are driven by events.
		switch (m_Exec) {
			//アイテム数選択
			case eExec.InputCount:{
				//選択確認
				if ( !m_SellCountCommonCom.IsEnd ) break;
				// The panel's children were disabled when the count window opened; they are
				// re-enabled before the result is applied.
				CommonUtilBase.SetChildActiveRecursively(this.gameObject, true);
				//決定処理
				switch (m_SellCountCommonCom.SelectKind) {
					case ShopSellItemCountWindow.eSelect.Ok:
						// The window returns only the amount just chosen, so the stored total is
						// the existing queued count plus it; for example 2 already queued and 3
						// chosen store 5.
						int nowSell = SellItem_GetCount(m_SelectSellCountItemBar.m_UniqueNo);
						// Only the new amount is checked against the per-sale cap, since
						// m_SellMoney already includes what was queued before.
						if (CheckTransaction(
							m_SellCountCommonCom.ItemCount ,
							m_Manager.IsGuildPointGet ? m_SelectSellCountItemBar.Payment : m_SelectSellCountItemBar.Price
						)) {
							StartCoroutine(CreateOverTransactionWindow());
						} else {
							SellItemList_Add(m_SelectSellCountItemBar, nowSell + m_SellCountCommonCom.ItemCount);
							BagItemBar_Update();
						}
						break;
					case ShopSellItemCountWindow.eSelect.Cancel:
						break;
				}
				// Rebuilt on both OK and Cancel so the left list shows remaining counts after the
				// change.
				ItemList_Create(m_SelectCategory, m_BarPageCtrl.NowPage);
				if( m_NonSellItemBar == null ) {
					// Redraws each sell bar from its own stored data with the manager's current
					// style flags, then reapplies equip details and the detail toggle.
					for( int i = 0; i < this.sellItemBarList.list.Count; i++ ) {
						this.sellItemBarList.list[ i ].SetItemInfo(
							this.sellItemBarList.list[ i ].m_ItemStack,
							this.sellItemBarList.list[ i ].m_ItemNo,
							this.sellItemBarList.list[ i ].m_UniqueNo,
							this.sellItemBarList.list[ i ].m_Count,
							m_Manager.IsUsingGuildStyleMerchant,
							m_Manager.UseGuildStyleEffect1,
							this.sellItemBarList.list[ i ].m_ReleaseCharaNo,
							this.sellItemBarList.list[ i ].m_Type);
						SetItemBarEquipInfo( this.sellItemBarList.list[i] );
						this.sellItemBarList.list[ i ].SwitchStatusDetail( m_ItemInfoStatusFlag );
					}
				}
				m_SellCountCommonCom.End();
				UpdateMyMoney();
				// If nothing is queued, the placeholder is shown and the extra scroll space is
				// released.
				if (m_SellItemInfoList.Count <= 0) {
					CreateNonItemBar();
					this.sellItemBarList.RemoveBarSpace();
				}

				// Focus goes back to the main focus group before input is accepted again in Main.
				UIFocusManager.RequestFocus( m_MainFocusCom );
				m_Exec = eExec.Main;
				break;
			}
			//売却確認
			case eExec.Confirm: {
				//選択確認
				if ( !m_shopSellConfirmCom.IsEnd ) break;
				CommonUtilBase.SetChildActiveRecursively(this.gameObject, true);
				//決定処理
				switch (m_shopSellConfirmCom.SelectKind) {
					case ShopSellConfirmWindow.eSelect.Ok:
						// After a confirmed sale the whole sell list is dropped; Cancel keeps it
						// so the player can adjust.
						this.SellItemList_Clear();
						BagItemBar_Update();
						break;
					case ShopSellConfirmWindow.eSelect.Cancel:
						break;
				}
				// Rebuilding reads m_Manager's item lists again, so it reflects whatever the
				// manager holds after the confirm window.
				ItemList_Create(m_SelectCategory, m_BarPageCtrl.NowPage);
				if( m_NonSellItemBar == null ) {
					for( int i = 0; i < this.sellItemBarList.list.Count; i++ ) {
						this.sellItemBarList.list[ i ].SetItemInfo(
							this.sellItemBarList.list[ i ].m_ItemStack,
							this.sellItemBarList.list[ i ].m_ItemNo,
							this.sellItemBarList.list[ i ].m_UniqueNo,
							this.sellItemBarList.list[ i ].m_Count,
							m_Manager.IsUsingGuildStyleMerchant,
							m_Manager.UseGuildStyleEffect1,
							this.sellItemBarList.list[ i ].m_ReleaseCharaNo,
							this.sellItemBarList.list[ i ].m_Type);
						SetItemBarEquipInfo( this.sellItemBarList.list[ i ] );
						this.sellItemBarList.list[ i ].SwitchStatusDetail( m_ItemInfoStatusFlag );
					}
				}
				m_shopSellConfirmCom.End();
				UpdateMyMoney();

				UIFocusManager.RequestFocus( m_MainFocusCom );
				m_Exec = eExec.Main;
				break;
			}
		}
	}

	/// <summary>
	/// オブジェクト有効化イベント
	/// </summary>
	private void OnEnable() {
		//カテゴリ選択無効化
		EnableCategorySelect( false );
	}
	/// <summary>
	/// オブジェクト破棄直前処理
	/// </summary>
	private void OnDestroy() {
		// Child windows are separate UI roots, so they must be destroyed explicitly along with
		// this panel.
		DestroyChildWindow();
	}

	//========================================
	//  UI生成関連
	//========================================
	/// <summary>
	/// OKウィンドウ生成処理
	/// </summary>
	/// <returns></returns>
	IEnumerator CreateOKFrameWindow(string title, string message, string frameMessage) {
		// The panel hides itself while the message is up; ClickAction shows it again and redraws
		// the current page, and the coroutine waits until the window deactivates so callers resume
		// only after dismissal.
		OKWindowWithFrame _window = OKWindowWithFrame.Create(false);
		_window.SetModal();
		_window.SetMsg(title, message, frameMessage);
		_window.ClickAction = () => {
			gameObject.SetActive(true);
			BagItemBar_ChangePage(m_BarPageCtrl.NowPage);
		};
		gameObject.SetActive(false);
		while (_window.gameObject.activeSelf) { yield return null; }
	}

	/// <summary>
	/// カテゴリ選択コライダー有効化・無効化
	/// </summary>
	/// <param name="_enable">有効・無効か</param>
	private void EnableCategorySelect(bool _enable) {
		// The collider sized in Boot covers the whole screen; toggling it blocks or allows clicks
		// outside the category selection.
		m_CategorySelectCollision.enabled = _enable;
	}

	/// <summary>
	/// Returns the first category whose kind matches, or null when the kind has no entry; ASTERISK
	/// always resolves to ALL because ALL is first, and a null result makes ItemList_Create skip
	/// the item.
	/// </summary>
	private int? GetCategoryFromItemElementKind(byte _kind)
	{
		for ( int i = 0; i < m_CategoryConvert.Count; i++ ) {
			if ( m_CategoryConvert[ i ].itemElemKind == ( ItemElementBase.NewItemKind ) _kind ) {
				return ( int ) m_CategoryConvert[ i ].category;
			}
		}

		return null;
	}

	/// <summary>
	/// 装備中チェック
	/// </summary>
	/// <param name="_itemUniqueNo">確認アイテムのユニークNO</param>
	/// <returns>[true]装備中 : [false]非装備中</returns>
	private bool EquipItem_Check(long _itemUniqueNo) {
		// Linear search of both the equipped list and the avatar list; a match in either excludes
		// the item from selling.
		EquipListResponsePacket equipPacket = m_Manager.EquipListPacket;
		//装備品リスト
		for (int i = 0; i < equipPacket.inEquipItemList.Length; i++) {
			//所有リストから探索
			if (equipPacket.inEquipItemList[i] == _itemUniqueNo) {
				return true;
			}
		}

		//アバター情報リスト
		for (int i = 0; i < equipPacket.avatarItemList.Length; i++) {
			//所有リストから探索
			if (equipPacket.avatarItemList[i] == _itemUniqueNo) {
				return true;
			}
		}

		return false;
	}

	/// <summary>
	/// テキスト設定
	/// </summary>
	private void SetText() {
		//タイトル
		m_LeftTitleLabel.text = StringTable.GetStringTable(StringTable.ShopUseExpr.C_SelectSoldout);
		// In guild-point mode the titles are overwritten below with the manager's guild-point
		// texts.
		m_RightTitleLabel.text = StringTable.GetStringTable(StringTable.ShopUseExpr.C_SelectableItem);
		//ボタン
		m_OKButtonLabel.text = m_Manager.m_TextDict[15];
		m_BackButtonLabel.text = m_Manager.m_TextDict[14];
		m_EquipInfoLabel.text = StringTable.GetStringTable(StringTable.ShopUseExpr.C_EquipItemInfo00);
		//特記
		m_BagNameLabel.text = m_Manager.m_TextDict[68];
		m_EquipInfoNameLabel.text = StringTable.GetStringTable(StringTable.ShopUseExpr.C_EquipItemInfo01);
		m_CategoryNameLabel.text = m_Manager.m_TextDict[17];
		m_SellMoneyNameLabel.text = m_Manager.m_TextDict[31];
		m_MyMoneyNameLabel.text = m_Manager.m_TextDict[16];

		if(m_Manager.IsGuildPointGet){
			this.m_LeftTitleLabel.text = m_Manager.m_TextDict[81];
			this.m_RightTitleLabel.text = m_Manager.m_TextDict[82];
			this.m_MyMoneyNameLabel.text = m_Manager.m_TextDict[84];
			this.m_SellMoneyNameLabel.text = m_Manager.m_TextDict[85];
			// long.Parse throws if the constant is absent or not numeric. Guild-point mode takes
			// the balance cap from the savings constant; money mode from MoneyMax; both take the
			// per-sale cap from the delivery constant.
			this.MaxMoneyValue = long.Parse( GlobalResources.instance.constData.Find("GuildPointSavingsCapacity").value[0] );
			this.MaxTransactionValue = long.Parse( GlobalResources.instance.constData.Find("GuildPointDeliveryCapacity").value[0] );
		}else{
			this.MaxMoneyValue = long.Parse( GlobalResources.instance.constData.Find("MoneyMax").value[0] );
			this.MaxTransactionValue = long.Parse( GlobalResources.instance.constData.Find("GuildPointDeliveryCapacity").value[0] );
		}
	}
	
	//================================================================================
	//  関数(Function)  Control関数
	//================================================================================
	//========================================
	//  共通
	//========================================
	/// <summary>
	/// 子ウィンドウ解放処理
	/// </summary>
	private void DestroyChildWindow() {
		//売却確認ウィンドウ
		m_shopSellConfirmCom = null;
		// The component references are cleared first; Destroy on an object that was never created
		// is skipped by the engine.
		GameObject.Destroy(m_shopSellConfirmWindow);
		//売却数入力ウィンドウ
		m_shopSellCountCom = null;
		GameObject.Destroy(m_shopSellCountWindow);

		//売却数入力ウィンドウ(詳細)
		m_shopSellDetailCountCom = null;
		GameObject.Destroy(m_shopSellDetailCountWindow);
		// The shared reference pointed at one of the destroyed windows, so it is cleared too.
		m_SellCountCommonCom = null;
	}

	/// <summary>
	/// シーン遷移参照セット
	/// </summary>
	/// <param name="_manager">シーン遷移管理クラス</param>
	public void SetManager(ShopWindowManager _manager) {
		// Must be called before Start runs, since Start and SetText dereference m_Manager without
		// a check.
		m_Manager = _manager;
	}

	//========================================
	//  ウィンドウ制御
	//========================================
	/// <summary>
	/// 起動
	/// </summary>
	public void Boot() {
		// Rereads the limit on every boot so a changed constant is picked up.
		ConstElement constData = GlobalResources.instance.constData.Find( GameConstants.SELECT_ITEM_MAX );

		if( constData != null ) {
			int tmp = 0;

			if( int.TryParse( constData.value[0], out tmp ) ){
				MaxSellItem = tmp;
			}
		}

		//初期化
		this.gameObject.SetActive(true);
		// Resets the end flag so IsEnd is false for the new session.
		m_Select = eSelect.Invalid;
		//マスク設定
		m_CategorySelectCollision.size = new Vector3 (GameSystemBase.UIRootWidth*1.5f, GameSystemBase.UIRootHeight*1.5f, 1.0f);
		m_CategorySelectCollision.center = new Vector3 (0, 0, -8.0f);
		// The mask is 1.5 times the UI root size, centered and pushed forward, and starts
		// disabled.
		m_CategorySelectCollision.enabled = false;
		// Each boot starts on the bag, with the sell list cleared before the left list is built so
		// no stale sold counts are subtracted.
		ItemList_ChangeType(true);
		CreateItemBar();
		m_BagBar.ScrollReset();
		//売却アイテムリスト初期化
		SellItemList_Clear();
		UpdateMyMoney();
		
		// フィルターソートのデータを読み込み & 全てのフィルターをオンにしておく
		if ( m_Manager.IsUseNewFilterSort ) {
			m_bagSortFilterSettings = SortFilterUtil.LoadItemSortFilterSettings( SortFilterUtil.ItemSortFilterUI.Bag );
			// Saved settings are loaded but every filter is switched on, so the first filtered
			// view hides nothing.
			m_bagSortFilterSettings.SetFilterAllON();
			m_garageSortFilterSettings = SortFilterUtil.LoadItemSortFilterSettings( SortFilterUtil.ItemSortFilterUI.GarageDrawer );
			m_garageSortFilterSettings.SetFilterAllON();
		}
		
		//所有リスト初期化(バッグから)
		ItemList_Create(CATEGORY.ALL,1);
		
		m_PullDownButton.ButtonLabel.text = m_Manager.m_TextDict[20];

		m_BagBar.ScrollReset();
		//売却確認ウィンドウ
		m_shopSellConfirmWindow = CommonApiBase.CreateUi(GameConstants.UI_ROOT_PATH, "ui/ShopWindow/ShopSellConfirmWindow");
		m_shopSellConfirmCom = m_shopSellConfirmWindow.GetComponent<ShopSellConfirmWindow>();
		m_shopSellConfirmCom.SetManager(m_Manager);
		// Each child window is created, wired to the manager and then ended right away so it sits
		// idle until booted by a click.
		m_shopSellConfirmCom.End();
		//売却数入力ウィンドウ
		m_shopSellCountWindow = CommonApiBase.CreateUi(GameConstants.UI_ROOT_PATH, "ui/ShopWindow/ShopSellItemCountWindow");
		m_shopSellCountCom = m_shopSellCountWindow.GetComponent<ShopSellItemCountWindow>();
		m_shopSellCountCom.SetManager(m_Manager);
		m_shopSellCountCom.End();
		//売却数入力ウィンドウ
		m_shopSellDetailCountWindow = CommonApiBase.CreateUi(GameConstants.UI_ROOT_PATH, "ui/ShopWindow/ShopSellItemDetailCountWindow");
		m_shopSellDetailCountCom = m_shopSellDetailCountWindow.GetComponent<ShopSellItemCountWindow>();
		m_shopSellDetailCountCom.SetManager(m_Manager);
		m_shopSellDetailCountCom.End();

		//内部制御初期化
		m_Exec = eExec.Main;
		// Entering Main here enables OnChildClick and OnBackKey again.
		UIFocusManager.RequestFocus( m_MainFocusCom );
	}

	/// <summary>
	/// 終了
	/// </summary>
	public void End() {
		this.gameObject.SetActive(false);
		// Child windows are destroyed here and recreated by the next Boot.
		DestroyChildWindow();
	}

	/// <summary>
	/// ソートフィルター変更
	/// </summary>
	private void ChangeSortFilter( ItemSortFilterWindow.SortFilterSettings settings ) {
		// Settings are kept per source, so the bag and garage each remember their own filter.
		if ( m_ItemListBagFlag ) {
			m_bagSortFilterSettings = settings;
		} else {
			m_garageSortFilterSettings = settings;
		}
		ItemList_Create( CATEGORY.SORT_FILTER , 1 );
	}

	/// <summary>
	/// 売却実行
	/// </summary>
	IEnumerator ExeSell() {
		// Compares the balance after the sale with the cap; for example a balance of 900 plus a
		// sell total of 200 against a cap of 1000 gives 1100, so a message is shown and the sale
		// stops.
		long sumValue = 0;

		if(m_Manager.IsGuildPointGet){
			sumValue = m_Manager.MyGP + this.m_SellMoney;
		}else{
			sumValue = m_Manager.MyMoney + this.m_SellMoney;
		}

		if ( MaxMoneyValue < sumValue ) {
			if(m_Manager.IsGuildPointGet){
				yield return ( CreateOKFrameWindow( StringTable.GetStringTable(StringTable.ShopCommon.C_MsgTitle), StringTable.GetStringTable(StringTable.ShopCommon.C_GPStackOver), StringTable.GetStringTable(StringTable.ShopUseExpr.C_MaxMoneyOverInfo01) + "\n" + string.Format( "{0:#,0}GP", MaxMoneyValue ) ) );
			}else{
				yield return ( CreateOKFrameWindow( StringTable.GetStringTable(StringTable.ShopCommon.C_MsgTitle), StringTable.GetStringTable(StringTable.ShopUseExpr.C_SellConfirmOver), StringTable.GetStringTable(StringTable.ShopUseExpr.C_MaxMoneyOverInfo00) + "\n" + string.Format( "{0:#,0}G", MaxMoneyValue ) ) );
			}
			// Nothing is handed to the manager when the cap would be exceeded; the sell list stays
			// as it is.
			yield break;
		}
		//UI無効化
		CommonUtilBase.SetChildActiveRecursively(this.gameObject, false);
		//次処理
		m_Exec = eExec.Confirm;
		// The manager's list is rebuilt from scratch so it matches this panel's list exactly when
		// the confirm window reads it.
		m_Manager.SellItemInfoList.Clear();
		for( int i = 0; i < this.m_SellItemInfoList.Count; i++ ) {
			m_Manager.SellItemInfoList.Add(new ShopWindowManager.SellItemInfo(m_SellItemInfoList[i].itemNo,m_SellItemInfoList[i].UniqueNo,m_SellItemInfoList[i].count, m_SellItemInfoList[i].releaseCharaNo != 0));
		}
		// Update then waits in Confirm until this window reports IsEnd.
		m_shopSellConfirmCom.Boot();
	}

	//========================================
	//  入力制御
	//========================================
	/// <summary>
	/// 子コントローラーに対するクリックイベント
	/// </summary>
	/// <param name="_component">ボタンコンポーネント</param>
	public override void OnChildClick(GameObject _component) {
		//選択済みの場合は無視
		if( IsEnd ) return;
		//実行条件外なら無視
		if( m_Exec != eExec.Main ) return;
		//名前に応じて処理
		switch (_component.name) {
			//売却ボタン
			case "OKButton": {
				// Started as a coroutine because the cap check may wait for the player to dismiss
				// a message.
				StartCoroutine(ExeSell());
				break;
			}
			//戻るボタン
			case "BackButton": {
				ClickBackButton();
				break;
			}
			//所持品ボタン
			case "BagButton": {
				ClickBagButton();
				break;
			}
			//アイテム情報
			case "EquipInfoButton": {
				ClickInfoButton();
				break;
			}
		}
	}

	/// <summary>
	///  戻るボタン
	/// </summary>
	private void ClickBackButton() {
		//選択終了
		m_Select = eSelect.Cancel;
		// Cancel clears the manager's copy so no earlier selection is left behind.
		m_Manager.SellItemInfoList.Clear();

		RemoveNonItemBar();
	}

	/// <summary>
	/// 所持品ボタン
	/// </summary>
	private void ClickBagButton() {
		// Switching source clears remembered cursor positions, since the bar indexes no longer
		// refer to the same items.
		this.leftSelectBarIdx = -1;
		this.rightSelectBarIdx = -1;
		// Toggles between bag and garage; the category stays the same while the page restarts at
		// 1.
		bool isBag = !m_ItemListBagFlag;
		m_BarPageCtrl.NowPage = 1;
		ItemList_ChangeType(isBag);
		BagItemBar_Update();
		m_BagBar.ScrollReset();
	}

	/// <summary>
	/// 情報ボタン
	/// </summary>
	private void ClickInfoButton() {
		// Toggles the detail view on every bar on both sides.
		SwitchItemInfoDetail();

		this.leftSelectBarIdx = -1;
		this.rightSelectBarIdx = -1;
	}
	
	/// <summary>
	/// ソートフィルタークリック
	/// </summary>
	private void SortFilterClick() {
		// Setting SortFilter blocks OnChildClick while the filter window is open; the callback
		// returns to Main and rebuilds the list with the chosen settings.
		m_Exec = eExec.SortFilter;
		this.leftSelectBarIdx = -1;
		this.rightSelectBarIdx = -1;

		gameObject.SetActive( false );

		ItemSortFilterWindow.Create(
			( ItemSortFilterWindow.SortFilterSettings ret ) => {
				gameObject.SetActive( true );
				m_Exec = eExec.Main;

				ChangeSortFilter( ret );
			},
			m_ItemListBagFlag ? m_bagSortFilterSettings : m_garageSortFilterSettings,
			SortFilterUtil.ItemSortFilterUI.None
		);
	}

	//========================================
	//  入力制御関数群
	//========================================
	/// <summary>
	/// バックキー入力通知
	/// </summary>
	public override void OnBackKey() {
		//実行条件外なら無視
		if( m_Exec != eExec.Main ) return;
		//選択終了
		m_Select = eSelect.Cancel;
		//売却アイテム情報格納用リストを初期化
		m_Manager.SellItemInfoList.Clear();
	}

	/// <summary>
	/// SELLバーにアイテムの装備情報を設定する
	/// </summary>
	/// <param name="_itemBar"></param>
	private void SetItemBarEquipInfo( ShopItemBar _itemBar ) {
		// Looks up the item's master data and, for weapons and armor with individual info loaded,
		// shows that per-item data on the bar.
		EquipListResponsePacket equipPacket = m_Manager.EquipListPacket;						// 装備情報
		ItemElement element = GlobalResources.instance.itemData.find( _itemBar.m_ItemNo );		// アイテムマスタから取ったもの
		byte kind = element.itemKind;															// アイテムの種類
		if (kind == (byte)ItemElementBase.NewItemKind.WEAPON) {
			long uniqueNo = _itemBar.m_UniqueNo;
			// 装備鞄情報データ内に存在する場合のみ設定
			if (m_Manager.m_WeaponIndividualInfo.ContainsKey( uniqueNo )) {
				ItemInfoWeaponResponsePacket weapon = m_Manager.m_WeaponIndividualInfo[uniqueNo];
				_itemBar.SetWeaponUniqueInfo( element , weapon );
			}
		} else
		if (kind == (byte)ItemElementBase.NewItemKind.ARMOR) {
			long uniqueNo = _itemBar.m_UniqueNo;
			// 装備鞄情報データ内に存在する場合のみ設定
			if (m_Manager.m_ArmorIndividualInfo.ContainsKey( uniqueNo )) {
				ItemInfoClothingResponsePacket clothing = m_Manager.m_ArmorIndividualInfo[uniqueNo];
				_itemBar.SetClothingUniqueInfo( element , clothing );
			}
		}
		// Listed items have already passed EquipItem_Check in ItemList_Create, so the equipped
		// mark is always cleared here.
		_itemBar.IsEquip = false;
		_itemBar.IsEquipMark();
	}

	//========================================
	//  レイアウト制御
	//========================================
	/// <summary>
	/// 表示バーのデータを更新する(売却品一覧向け)
	/// </summary>
	/// <param name="startIndex"></param>
	private void UpdateViewBar(int startIndex){
		// With the placeholder shown there are no entries to draw.
		if (this.m_NonSellItemBar != null) {
			return;
		}
		// Clamps the top index so the visible bars fit in the list; for example 12 entries, 5 bars
		// and a start of 9 give 9 + 5 = 14, which is at least 12, so the start becomes 7 and
		// entries 7 to 11 are shown.
		if (startIndex < 0) {
			startIndex = 0;
		} else if (m_SellItemInfoList.Count <= (startIndex + this.sellItemBarList.listCount)) {
			startIndex = m_SellItemInfoList.Count - this.sellItemBarList.listCount;
		}

		// Each visible bar is cleared and rewritten from consecutive entries, so bar objects are
		// reused instead of one being made per entry.
		for (int i = 0; i < this.sellItemBarList.listCount; i++) {
			this.sellItemBarList.list[i].Clear();
			this.sellItemBarList.list[i].SetItemInfo(this.m_SellItemInfoList[startIndex].bag , this.m_SellItemInfoList[startIndex].itemNo , this.m_SellItemInfoList[startIndex].UniqueNo , this.m_SellItemInfoList[startIndex].count , m_Manager.IsUsingGuildStyleMerchant , m_Manager.UseGuildStyleEffect1 , this.m_SellItemInfoList[startIndex].releaseCharaNo, this.m_SellItemInfoList[startIndex].type );
			SetItemBarEquipInfo( this.sellItemBarList.list[i] );
			this.sellItemBarList.list[i].SwitchStatusDetail( m_ItemInfoStatusFlag );
			startIndex++;
		}
	}

	/// <summary>
	/// 持ち物バークリック
	/// </summary>
	/// <param name="bar"></param>
	private IEnumerator ClickBagBar( GameObject bar ) {

		// Clicks are ignored once the sell list is full or the left list is empty.
		if ( m_SellItemInfoList.Count >= MaxSellItem || m_ItemList.Count <= 0 ) {
			yield break;
		}

		ShopItemBar _itemBar = bar.GetComponent<ShopItemBar>();

		//コンポーネント確認
		if (_itemBar != null) {
			this.rightSelectBarIdx = -1;
			// Remembers the clicked bar's position so UpdateFocus can put the cursor back after
			// the rebuild.
			this.leftSelectBarIdx = this.m_BarList.FindIndex( (ShopItemBar check) => { return check == _itemBar; } );
			
			// Quick mode: the whole remaining stack is queued at once. The bar's count is already
			// the remainder, so the total stored is that plus what was queued; a stack of 5 with 2
			// queued shows 3 and stores 5.
			if ( m_Manager.IsNoDetailCheck && m_Manager.IsCntCheck == false ) {

				int _nowSell = SellItem_GetCount( _itemBar.m_UniqueNo );

				if( CheckTransaction( _itemBar.m_Count , m_Manager.IsGuildPointGet ? _itemBar.Payment : _itemBar.Price ) ) {
					// The over-cap message is awaited, and the click adds nothing.
					yield return CreateOverTransactionWindow();
					yield break;
				}
				SellItemList_Add( _itemBar , _itemBar.m_Count + _nowSell );
				// Removes the stack from the left list immediately, then BagItemBar_Update
				// rebuilds it, where the fully queued stack is filtered out by its sold count.
				this.BagItemRemove( _itemBar );
				BagItemBar_Update();
				UpdateFocus();

			} else if ( m_Manager.IsNoDetailCheck && m_Manager.IsCntCheck == true ) {

				// With the count check on, single items are queued directly and larger stacks open
				// the simple count window.
				if ( _itemBar.m_Count == 1 ) {

					int _nowSell = SellItem_GetCount( _itemBar.m_UniqueNo );

					if( CheckTransaction( _itemBar.m_Count , m_Manager.IsGuildPointGet ? _itemBar.Payment : _itemBar.Price ) ) {
						yield return CreateOverTransactionWindow();
						yield break;
					}
					SellItemList_Add( _itemBar , _itemBar.m_Count + _nowSell );
					this.BagItemRemove( _itemBar );
					UpdateFocus();

				} else {

					// Children are hidden while the count window is up; Update restores them when
					// the window ends.
					CommonUtilBase.SetChildActiveRecursively( this.gameObject , false );
					m_Exec = eExec.InputCount;
					m_SelectSellCountItemBar = _itemBar;
					m_SellCountCommonCom = m_shopSellCountCom;
					m_SellCountCommonCom.Boot(_itemBar.m_ItemNo, _itemBar.m_UniqueNo, _itemBar.m_Count, _itemBar.m_ReleaseCharaNo, _itemBar.m_Type, _itemBar.m_ItemStack);

				}

			} else {

				// Without quick mode the detail count window is used for every stack.
				CommonUtilBase.SetChildActiveRecursively( this.gameObject , false );
				m_Exec = eExec.InputCount;
				m_SelectSellCountItemBar = _itemBar;
				m_SellCountCommonCom = m_shopSellDetailCountCom;
				m_SellCountCommonCom.Boot(_itemBar.m_ItemNo, _itemBar.m_UniqueNo, _itemBar.m_Count, _itemBar.m_ReleaseCharaNo, _itemBar.m_Type, _itemBar.m_ItemStack);

			}
		}
	}

	/// <summary>
	/// 売却品バークリック
	/// </summary>
	/// <param name="bar"></param>
	private void ClickSellItemBar( GameObject bar ) {
		// The placeholder bar has nothing to remove.
		if ( this.m_NonSellItemBar != null ) {
			return;
		}
		ShopItemBar _itemBar = bar.GetComponent<ShopItemBar>();
		//コンポーネント確認
		if (_itemBar != null) {
			this.rightSelectBarIdx = this.sellItemBarList.FindIndex( _itemBar );
			this.leftSelectBarIdx = -1;
			// Clicking a queued entry removes it entirely rather than decreasing its count; the
			// rebuild then brings the stack back on the left.
			this.SellItemList_Remove(_itemBar);
			BagItemBar_Update();
		}
	}

	/// <summary>
	/// 売却バーにアイテムが存在しない時の表示バーの生成
	/// </summary>
	private void CreateNonItemBar() {
		// All sell bars are destroyed first; the placeholder is created once and reused
		// afterwards, and it is visible only when nothing is queued.
		this.sellItemBarList.AllBarDestroy();
		if (this.m_NonSellItemBar == null) {
			this.m_NonSellItemBar = CommonApiBase.CreateUi(this.sellItemBarList.BarRoot.gameObject, this.sellItemBarList.BarRoot.name, ShopItemBarPrefabPath, true).GetComponent<ShopItemBar>();
			this.m_NonSellItemBar.gameObject.name = "NonBar";
			this.m_NonSellItemBar.SetNone( StringTable.GetStringTable(StringTable.ShopUseExpr.C_NoCandidateItem) );
			this.sellItemBarList.AddBar( this.m_NonSellItemBar );
			m_NonSellItemBar.transform.SetLocalPosZ( 0.0f );
			this.m_NonSellItemBar.gameObject.SetActive( m_SellItemInfoList.Count <= 0 );
		} else {
			this.m_NonSellItemBar.SetNone( StringTable.GetStringTable(StringTable.ShopUseExpr.C_NoCandidateItem) );
		}
		this.sellItemBarList.ScrollReset();
	}

	/// <summary>
	/// 売却バーにアイテムが存在しない時の表示バーの削除
	/// </summary>
	private void RemoveNonItemBar() {
		// Destroying through the list also removes the placeholder from the list's bars, so later
		// bars are not offset by it.
		if( this.m_NonSellItemBar != null ) {
			this.sellItemBarList.DestroyBar( this.m_NonSellItemBar );
			this.m_NonSellItemBar = null;
		}
	}

	/// <summary>
	/// 持ち物バー生成
	/// </summary>
	private void CreateItemBar() {
		//既に生成済みなら無視
		if ( m_BarList.Count > 0 ) {
			// Bars are created once per panel; Start and Boot both call this, and only the first
			// call builds them.
			return;
		}
		
		// Creates PAGE_MAX_BAR hidden bars named with their index, then hands the finished list
		// back through the second delegate into m_BarList.
		m_BagBar.CreateAndSetBar(
			delegate (ShopItemBar bar, int index) {
				bar.gameObject.name = BagItemBarName + ":" + index;
				bar.gameObject.SetActive(false);
			} ,
			delegate (List<ShopItemBar> list) {
				m_BarList = list;
			} ,
			PAGE_MAX_BAR ,
			ShopItemBarPrefabPath);

		//フォーカス関連
		UpdateFocus();
	}
	
	/// <summary>
	/// 売却可能一覧から削除
	/// </summary>
	/// <param name="removeItemBar">バー</param>
	private void BagItemRemove( ShopItemBar removeItemBar ) {
		// Bars without a stack, such as the empty-list message bar, are not in m_ItemList and are
		// skipped.
		if ( !removeItemBar.m_ItemStack.HasValue ) return;
		m_ItemList.Remove( removeItemBar.m_ItemStack.Value );
		//所有リストから削除
		this.BagItemBar_ChangePage(m_BarPageCtrl.NowPage);
	}

	/// <summary>
	/// アイテムリスト表示切り替え
	/// </summary>
	/// <param name="_isBag">バッグを表示するか</param>
	private void ItemList_ChangeType(bool _isBag) {
		// Only sets the flag and the button label; the caller rebuilds the list.
		m_ItemListBagFlag = _isBag;

		if (m_ItemListBagFlag) {
			m_BagButtonLabel.text = m_Manager.m_TextDict[73];
		} else {
			m_BagButtonLabel.text = m_Manager.m_TextDict[74];
		}

	}

	/// <summary>
	/// アイテムリスト作成
	/// </summary>
	/// <param name="_category">カテゴリ選択状態</param>
	/// <param name="_page">表示ページ</param>
	private void ItemList_Create(CATEGORY _category, int _page) {
		// Stored so later refreshes rebuild with the same category.
		m_SelectCategory = _category;
		
		// フィルターソート用
		ItemSortFilterWindow.SortFilterSettings settings = m_ItemListBagFlag ? m_bagSortFilterSettings : m_garageSortFilterSettings;
		// In filter mode the pull-down label shows a summary of the active settings instead of a
		// category name.
		if ( m_Manager.IsUseNewFilterSort && m_SelectCategory == CATEGORY.SORT_FILTER ) {
			m_PullDownButton.ButtonLabel.text = SortFilterUtil.GetCategoryLabelText( settings );
		}

		//リストがなければ生成する
		if (m_ItemList == null) {
			m_ItemList = new List<InventoryListResponsePacket.Bag>();
		}
		//リセット
		m_ItemList.Clear();
		// Detail view is turned off on every rebuild.
		SwitchItemInfoDetail( false );
		//バッグか倉庫か
		List<InventoryListResponsePacket.Bag> _AllItemList = null;
		if (m_ItemListBagFlag) {
			//バッグ
			_AllItemList = m_Manager.m_MyItemList;
		} else {
			//倉庫
			_AllItemList = m_Manager.m_GarageItemList;
		}
		//カテゴリ選択を参照し、売却可能な物をヒットさせる
		for (int j = 0; j < _AllItemList.Count; j++) {
			//ロック状態は無視
			if (_AllItemList[j].locked == true) continue;
			//属性情報
			ItemElement _iElement = GlobalResources.instance.itemData.find(_AllItemList[j].itemNo);
			//種類による判定
			int? _nIndex = ( m_Manager.IsUseNewFilterSort && _category == CATEGORY.SORT_FILTER ) ? -1 : GetCategoryFromItemElementKind( _iElement.itemKind );	// ソート・フィルターならカテゴリを無視する
			// The filter category passes -1 so that no item is dropped for its kind; otherwise
			// kinds missing from the table are dropped here.
			if ( _nIndex == null ) {
				continue;
			}

			// Guild-point mode lists only items with a positive payment value; money mode lists
			// only items whose isSale flag is nonzero.
			if ( m_Manager.IsGuildPointGet ) {
				// ギルドポイント買取品じゃなかったら何もしない
				if ( _iElement.paymentValue <= 0 ) continue;
			} else {
				//売却可能でないなら次へ
				if( _iElement.isSale == 0 ) continue;
			}

			// The exclusive category keeps only exclusive items, using the guild-point or sell
			// flag to match the mode, whatever their kind.
			if ( _category == CATEGORY.UNIQUE ) {
				// 専用品でないなら次へ
				if ( m_Manager.IsGuildPointGet ? !_iElement.isGpExcahngeItem : !_iElement.isSellItem ) continue;
			} else {
				//指定カテゴリと違うなら次へ
				if ( _nIndex != (int)_category || _nIndex == null ) {
					// A kind mismatch is allowed only for the filter category and for ALL; every
					// other category requires an exact match.
					if ( m_Manager.IsUseNewFilterSort && _category == CATEGORY.SORT_FILTER ) {
						// フィルターソートの場合
					} else if ( _category != CATEGORY.ALL ) {
						continue;
					}
				}
			}
			
			//装備中なら無視
			if (EquipItem_Check(_AllItemList[j].itemUniqueNo) == true) continue;
			// チェックマークで説明文を非表示が2つついているか
			if ( m_Manager.IsNoUpgradeItemCheck ) {
				// 武器なら
				if ( _iElement.itemKind == (byte)ItemElementBase.NewItemKind.WEAPON ) {
					// The indexer throws if no individual info exists for the unique number, so
					// this check expects info for every listed weapon and armor. An item is kept
					// only with an upgrade count of exactly 1 and no experience; a count of 1 with
					// Exp 5 is skipped, as is any count of 2.
					ItemInfoWeaponResponsePacket _iiw = m_Manager.m_WeaponIndividualInfo[ _AllItemList[ j ].itemUniqueNo ];
					if ( ( _iiw.Exp != 0 && _iiw.inUpgradeCount == 1 ) || _iiw.inUpgradeCount != 1 ) continue;
				} else if( _iElement.itemKind == (byte)ItemElementBase.NewItemKind.ARMOR ) {
					ItemInfoClothingResponsePacket _ica = m_Manager.m_ArmorIndividualInfo[ _AllItemList[ j ].itemUniqueNo ];
					if ( ( _ica.Exp != 0 && _ica.inUpgradeCount == 1 ) || _ica.inUpgradeCount != 1 ) continue;
				}
			}
			// 3もついているか
			if( m_Manager.IsNoRareItemCheck && ( ( _iElement.rare >= 3 && !( m_Manager.IsGuildPointGet ? _iElement.isGpExcahngeItem : _iElement.isSellItem ) ) || ( _AllItemList[ j ].arousal_count != null && _AllItemList[ j ].arousal_count.Value > 0 ) || _AllItemList[j].monster_type > 0 ) ) continue;
			
			// チェックマークで説明文を非表示が2つついているか
			if ( m_Manager.IsNoRareItemCheck ) {
				// 武器なら
				if ( _iElement.itemKind == (byte)ItemElementBase.NewItemKind.WEAPON ) {
					// Weapons and armor with an element or any filled slot are also skipped; the
					// same dictionary precondition as above applies.
					ItemInfoWeaponResponsePacket _iiw = m_Manager.m_WeaponIndividualInfo[ _AllItemList[ j ].itemUniqueNo ];
					if ( _iiw.element_no > 0 ) continue;
					bool blockFlg = false;
					for ( int i = 0 ; i < _iiw.slot_item_no.Length ; i++ ) {
						if ( _iiw.slot_item_no[ i ] > 0 ) {
							blockFlg = true;
							break;
						}
					}
					if ( blockFlg ) {
						continue;
					}
					
				} else if( _iElement.itemKind == (byte)ItemElementBase.NewItemKind.ARMOR ) {
					ItemInfoClothingResponsePacket _ica = m_Manager.m_ArmorIndividualInfo[ _AllItemList[ j ].itemUniqueNo ];
					if ( _ica.element_no > 0 ) continue;
					bool blockFlg = false;
					for ( int i = 0 ; i < _ica.slot_item_no.Length ; i++ ) {
						if ( _ica.slot_item_no[ i ] > 0 ) {
							blockFlg = true;
							break;
						}
					}
					if ( blockFlg ) {
						continue;
					}

				}
			}

			//売却済みの個数
			int soldCount = SellItem_GetCount( _AllItemList[j].itemUniqueNo );
			//残個数が0なら無視
			if ( soldCount == _AllItemList[ j ].itemCount ) {
				// A stack whose whole count is already queued does not appear on the left.
				continue;
			}
			// 武器・防具のソート・フィルター処理
			if ( m_Manager.IsUseNewFilterSort && _category == CATEGORY.SORT_FILTER
				 && !settings.isEnableItemKindFilter( _iElement ) ) {
				// Kind filters from the settings apply only in filter mode.
				continue;
			}

			//リストに追加
			m_ItemList.Add( _AllItemList[j] );
		}

		// ソート・フィルターの場合はソート
		if ( m_Manager.IsUseNewFilterSort && _category == CATEGORY.SORT_FILTER ) {
			// Each stack is wrapped with its index and element so the sort utility can order it,
			// then unwrapped from metaData to rebuild the list in sorted order.
			List<SortFilterUtil.SortItemInfo> sortTarget = new List<SortFilterUtil.SortItemInfo>();
			foreach( InventoryListResponsePacket.Bag bag in m_ItemList ) {
				sortTarget.Add( new SortFilterUtil.SortItemInfo( bag.index , bag.itemElement , bag ) );
			}
			
			SortFilterUtil.ExecItemSort( ref sortTarget , settings.SortMode );

			m_ItemList.Clear();
			foreach( SortFilterUtil.SortItemInfo info in sortTarget ) {
				InventoryListResponsePacket.Bag? m = info.metaData as InventoryListResponsePacket.Bag?;
				
				if ( m != null ) {
					m_ItemList.Add( (InventoryListResponsePacket.Bag)m );
				}
			}
		}

		// The page is clamped inside BagItemBar_ChangePage, so passing the old page after the list
		// shrinks is fine.
		BagItemBar_ChangePage( _page );
	}

	/// <summary>
	/// 所有バー更新
	/// </summary>
	private void BagItemBar_Update() {
		// Keeps the current category and page and then restores the cursor.
		ItemList_Create(m_SelectCategory ,m_BarPageCtrl.NowPage);

		//フォーカス関連
		UpdateFocus();
	}

	/// <summary>
	/// 所有バーページ切り替え
	/// </summary>
	/// <param name="_page">表示ページ</param>
	private void BagItemBar_ChangePage(int _page) {
		// Must run before reading MaxPage, since the page count depends on the new list length.
		m_BarPageCtrl.CalcMaxPage( m_ItemList.Count ,PAGE_MAX_BAR );
		
		//入力ページが最大ページより大きい場合、最大値に変更
		int maxPage = m_BarPageCtrl.MaxPage;
		// A negative page selects the last page.
		if( _page < 0 ) {
			_page = maxPage;
		}
		if (_page > maxPage) {
			_page = maxPage;
		}
		m_BarPageCtrl.NowPage = _page;

		//アイテムがない場合の処理
		if (m_ItemList.Count == 0) {
			// With nothing listed, the first bar shows the "no items" message and the rest are
			// hidden; this bar has no stack, so BagItemRemove ignores it.
			m_BarList[0].gameObject.SetActive( true );
			m_BarList[0].Clear();
			m_BarList[0].SetNone( StringTable.GetStringTable(StringTable.ShopUseExpr.C_NoSoldoutItem) );
			for( int i = 1 ; i < PAGE_MAX_BAR ; i++ ) {
				m_BarList[i].gameObject.SetActive( false );
				m_BarList[i].Clear();
			}
			return;
		}

		//アイテムバー生成
		int startIndex = m_BarPageCtrl.NowPageAsIdx * PAGE_MAX_BAR;
		int arrayIndex = 0;
		// Once the sell list is full every bar is drawn as unselectable with the limit message.
		bool noSelect = m_SellItemInfoList.Count >= MaxSellItem;
		for (int i = startIndex; i < startIndex + PAGE_MAX_BAR; i++) {
			
			ShopItemBar _barObj = m_BarList[arrayIndex];
			_barObj.Clear();
			//リストが尽きた場合
			if (i >= m_ItemList.Count) {
				_barObj.gameObject.SetActive(false);
				arrayIndex++;
				continue;
			}
			_barObj.gameObject.SetActive(true);
			//各パラメータ適用
			//売却済みの個数
			int soldCount = SellItem_GetCount( m_ItemList[i].itemUniqueNo );
			_barObj.GuildPointGet = m_Manager.IsGuildPointGet;
			// The count shown is what remains after queued amounts, which ClickBagBar and Update
			// add back to get totals.
			_barObj.SetItemInfo(	m_ItemList[i] ,m_ItemList[i].itemNo ,m_ItemList[i].itemUniqueNo ,m_ItemList[i].itemCount - soldCount, m_Manager.IsUsingGuildStyleMerchant , m_Manager.UseGuildStyleEffect1 , m_ItemList[i].released_character_no, m_ItemList[i].uneven_reduce);
			SetItemBarEquipInfo( _barObj );
			_barObj.SwitchStatusDetail( m_ItemInfoStatusFlag );

			if( noSelect ) {
				_barObj.DisableSelect(StringTable.GetStringTable(StringTable.ShopUseExpr.C_SelectItemMaxInfo));
			} else {
				_barObj.EnableSelect();
			}

			arrayIndex++;
		}
	}

	//========================================
	//  売却アイテム情報制御
	//========================================
	/// <summary>
	/// 売却バーに売却アイテムを追加
	/// </summary>
	/// <param name="_itemBar">売却アイテムのバー</param>
	/// <param name="_sellCount">売却アイテムの個数(合計の個数を指定。)</param>
	private void SellItemList_Add(ShopItemBar _itemBar , int _sellCount) {
		// A total of zero or less leaves the list unchanged.
		if (_sellCount <= 0) {
			return;
		}

		// Any new entry means the list is no longer empty, so the placeholder goes.
		RemoveNonItemBar();

		for (int i = 0; i < this.m_SellItemInfoList.Count; i++) {
			// Entries are unique per stack; a repeat selection replaces the stored total and
			// updates the visible bar for it, if one is on screen.
			if (this.m_SellItemInfoList[i].UniqueNo == _itemBar.m_UniqueNo) {
				SellItemInfo tmp = this.m_SellItemInfoList[i];
				tmp.count = _sellCount;
				this.m_SellItemInfoList[i] = tmp;
				for (int j = 0; j < this.sellItemBarList.list.Count; j++) {
					if (this.sellItemBarList.list[j].m_UniqueNo == _itemBar.m_UniqueNo) {
						this.sellItemBarList.list[j].SetItemInfo(
							this.sellItemBarList.list[j].m_ItemStack ,
							this.sellItemBarList.list[j].m_ItemNo ,
							this.sellItemBarList.list[j].m_UniqueNo ,
							_sellCount ,
							m_Manager.IsUsingGuildStyleMerchant ,
							m_Manager.UseGuildStyleEffect1 ,
							this.sellItemBarList.list[j].m_ReleaseCharaNo,
							this.sellItemBarList.list[j].m_Type);
						break;
					}
				}
				SellItemList_SellMoneyUpdate();
				return;
			}
		}

		SellItemInfo newInfo;
		newInfo = new SellItemInfo();
		newInfo.bag	= _itemBar.m_ItemStack;
		newInfo.itemNo	= _itemBar.m_ItemNo;
		newInfo.UniqueNo	= _itemBar.m_UniqueNo;
		newInfo.count	= _sellCount;
		newInfo.releaseCharaNo = _itemBar.m_ReleaseCharaNo;
		newInfo.type		   = _itemBar.m_Type;
		m_SellItemInfoList.Add(newInfo);
		// Once the visible bars fill the view, no new bar object is made; AddBar(null) only
		// extends the list, and UpdateViewBar redraws the existing bars.
		if ( this.sellItemBarList.listCount >= this.sellItemBarList.ViewMax ) {
			this.sellItemBarList.AddBar(null);
		} else {
			// Below the view size a real bar is created, placed at the bottom and filled directly.
			ShopItemBar bar = this.sellItemBarList.CreateAddBar(ShopItemBarPrefabPath);
			this.sellItemBarList.RepositionBottom();
			bar.GuildPointGet = this.m_Manager.IsGuildPointGet;
			bar.SetItemInfo(
				_itemBar.m_ItemStack ,
				_itemBar.m_ItemNo ,
				_itemBar.m_UniqueNo ,
				_sellCount ,
				m_Manager.IsUsingGuildStyleMerchant ,
				m_Manager.UseGuildStyleEffect1 ,
				_itemBar.m_ReleaseCharaNo,
				_itemBar.m_Type);
			SetItemBarEquipInfo( bar );
			bar.SwitchStatusDetail( m_ItemInfoStatusFlag );
		}

		//売却アイテムバーをスクロールの末尾に移動
		//列の並び順は 先頭→末尾 = 上→下
		m_SellBarPanel.RepositionBottom();
		//売却アイテムのスクロールバーの更新をかける
		UpdateSellItemScroll();
		// Redraws from the current top index so the view matches the list after the scroll update.
		this.UpdateViewBar(this.sellItemBarList.topIndex);

		SellItemList_SellMoneyUpdate();
	}

	/// <summary>
	/// OKボタン有効化切り替え
	/// </summary>
	/// <param name="enable">有効化フラグ</param>
	private void EnableOKButton(bool enable) {
		//当たり判定切り替え
		m_OKButtonCollision.enabled = enable;
		//文字のAlphaを切り替え
		UISprite OKSprite = m_OKButtonSprite;
		// Disabled state uses gray for both label and sprite, and the collider is turned off so it
		// cannot be clicked.
		Color col;
		if(enable){col = Color.white;}else{col = Color.gray;}
		m_OKButtonLabel.color = col;
		OKSprite.color = col;
		// ボタンの状態を初期化
		m_OKButton.defaultColor = Color.white;
	}

	/// <summary>
	/// 売却バースクロールビューバー・スクロール全体更新
	/// </summary>
	private void UpdateSellItemScroll() {
		//スクロールバーのリセット
		float _tmp = sellItemBarList.ScrollBar.scrollValue;
		// Keeps the scroll position across the reset; it snaps to the end (or start, if the panel
		// cannot move vertically) when the old value was at or past the end, negative, or when the
		// bar covers the whole view.
		sellItemBarList.ScrollReset();
		if ( _tmp >= 1f || _tmp < 0 || sellItemBarList.ScrollBar.barSize >= 1f ) {
			sellItemBarList.ScrollBar.scrollValue = sellItemBarList.draggablePanel.shouldMoveVertically ? 1f : 0f;
		}
		else {
			sellItemBarList.ScrollBar.scrollValue = _tmp;
		}
		// Reposition lays the bars out again after the count change.
		sellItemBarList.BarRoot.Reposition();
	}

	/// <summary>
	/// 売却品リストクリア
	/// </summary>
	private void SellItemList_Clear() {
		// Returns before the sell bars exist.
		if ( this.sellItemBarList.list == null ) {
			return;
		}
		this.sellItemBarList.AllBarDestroy();
		m_SellItemInfoList.Clear();

		// After clearing, the placeholder shows the "no candidate" text, and the money update
		// disables OK because the list is empty.
		this.CreateNonItemBar();

		//売却品スクロールリセット
		this.sellItemBarList.ScrollReset();
		SellItemList_SellMoneyUpdate();
	}

	/// <summary>
	/// 売却品リスト内個数検索
	/// </summary>
	/// <param name="_itemUniqueNo">探索するアイテムのUNIQUE_NO</param>
	/// <returns>[1以上]個数 : [0]該当なし</returns>
	private int SellItem_GetCount(long _itemUniqueNo) {
		//一致するアイテムを探索
		for (int i = 0; i < m_SellItemInfoList.Count; i++) {
			// Returns the stored total for the stack, or 0 when it is not queued.
			if (_itemUniqueNo == m_SellItemInfoList[i].UniqueNo) {
				return m_SellItemInfoList[i].count;
			}
		}
		return 0;
	}

	/// <summary>
	/// 売却品地リストから削除
	/// </summary>
	/// <param name="_itemBar">指定するスクロールバー</param>
	private void SellItemList_Remove( ShopItemBar _itemBar ) {
		//リストから取り出し
		for (int i = 0; i < m_SellItemInfoList.Count; i++) {
			if (_itemBar.m_UniqueNo == m_SellItemInfoList[i].UniqueNo) {
				// Removes only the first entry with that unique number, which matches the
				// one-entry-per-stack rule kept by SellItemList_Add.
				m_SellItemInfoList.Remove(m_SellItemInfoList[i]);
				break;
			}
		}

		//バーの削除
		if (this.m_SellItemInfoList.Count < this.sellItemBarList.ViewMax) {
			this.sellItemBarList.DestroyBar( _itemBar );
			if (this.sellItemBarList.listCount <= 0) {
				CreateNonItemBar();
			}
		} else {
			this.sellItemBarList.RemoveBarSpace();
		}
		this.UpdateViewBar(this.sellItemBarList.topIndex);

		//売却品スクロールビューの更新
		UpdateSellItemScroll();
		SellItemList_SellMoneyUpdate();
		// The last reposition keeps the current scroll offset instead of jumping.
		this.sellItemBarList.RepositionHoldScroll();
	}

	/// <summary>
	/// XOR with true flips the current detail flag.
	/// </summary>
	private void SwitchItemInfoDetail() {
		bool isStatusFlag = true;
		SwitchItemInfoDetail( this.m_ItemInfoStatusFlag ^ isStatusFlag );
	}

	/// <summary>
	/// アイテム情報の切り替え
	/// </summary>
	/// <param name="flag">表示状態</param>
	private void SwitchItemInfoDetail( bool flag ) {
		// Applies the flag to every bar on both lists and switches the button label between its
		// two texts.
		m_ItemInfoStatusFlag = flag;

		if ( m_ItemInfoStatusFlag ) {
			m_EquipInfoLabel.text = StringTable.GetStringTable(StringTable.ShopUseExpr.C_EquipItemInfo02);
		} else {
			m_EquipInfoLabel.text = StringTable.GetStringTable(StringTable.ShopUseExpr.C_EquipItemInfo00);
		}

		for( int i = 0; i < m_BarList.Count; i++ ) {
			m_BarList[ i ].SwitchStatusDetail( m_ItemInfoStatusFlag );
		}

		for( int i = 0; i < this.sellItemBarList.listCount; i++ ) {
			this.sellItemBarList.list[ i ].SwitchStatusDetail( m_ItemInfoStatusFlag );
		}
	}
	
	/// <summary>
	/// 所持金UI更新
	/// </summary>
	private void UpdateMyMoney() {
		// The money unit keeps a trailing space so both units are two characters wide.
		string moneyUnit = m_Manager.IsGuildPointGet ? "GP" : "G " ;				// お金の単位
		if(m_Manager.IsGuildPointGet){
			m_MyMoneyLabel.text = CommonUtil.GetTextOfMoneyAmount( m_Manager.MyGP, false ) + moneyUnit;
		}else{
			m_MyMoneyLabel.text = CommonUtil.GetTextOfMoneyAmount( m_Manager.MyMoney, false ) + moneyUnit;
		}
	}

	/// <summary>
	/// 売却金額更新
	/// </summary>
	private void SellItemList_SellMoneyUpdate() {
		// Recomputed from scratch on every change. Guild points use count times payment value in
		// long; money uses either the style-adjusted price from ShopUtil or count times sell
		// price.
		m_SellMoney = 0;
		//合計を計算
		for( int i = 0; i < m_SellItemInfoList.Count; i++ ) {
			if(m_Manager.IsGuildPointGet){
				m_SellMoney += ( long )( m_SellItemInfoList[ i ].count ) * m_SellItemInfoList[ i ].bag.Value.itemElement.paymentValue;
			}else{
				int sellPrice = 0;
				if(m_Manager.IsUsingGuildStyleMerchant){
					sellPrice = ShopUtil.CalcUsingStyleSellPrice( m_Manager.UseGuildStyleEffect1 , m_SellItemInfoList[ i ].bag.Value.itemElement.sellPrice , m_SellItemInfoList[i].count );
				}else{
					sellPrice = m_SellItemInfoList[ i ].count * m_SellItemInfoList[ i ].bag.Value.itemElement.sellPrice;
				}
				m_SellMoney += sellPrice;
			}
		}

		// OK is usable only when at least one entry is queued.
		EnableOKButton(m_SellItemInfoList.Count>0);

		//売却数表示
		m_SellItemCountLabel.text = (m_SellItemInfoList.Count >= MaxSellItem ? "[FF0000]" : "[FFFFFF]") + string.Format( StringTable.GetStringTable(StringTable.ShopUseExpr.C_SelectItemMax), m_SellItemInfoList.Count, MaxSellItem );
		//表示文字列更新
		long tmpMaxMon = m_SellMoney + (m_Manager.IsGuildPointGet ? m_Manager.MyGP : m_Manager.MyMoney);
		// The total turns red when balance plus sale exceeds the balance cap; a cap of 0 or less
		// never turns it red.
		m_SellMoneyLabel.text = ( tmpMaxMon > MaxMoneyValue && MaxMoneyValue > 0 ? "[FF0000]" : "[FFFFFF]" ) + CommonUtil.GetTextOfMoneyAmount( m_SellMoney , false ) + (m_Manager.IsGuildPointGet ? "GP" : "G ");
	}

	/// <summary>
	/// 売却限界チェック
	/// </summary>
	/// <param name="itemCnt">売却個数</param>
	/// <param name="itemTransactionValue">アイテム売却値</param>
	/// <returns></returns>
	bool CheckTransaction( int itemCnt, int itemTransactionValue ) {
		// Widening to long before multiplying keeps large counts times prices from overflowing
		// int. For example 9000 queued plus 3 items at 500 is 10500, which is over a cap of 10000,
		// so the addition is refused.
		long transactionValue = 0;
		transactionValue = m_SellMoney + ( (long)itemCnt * itemTransactionValue );
		return ( MaxTransactionValue < transactionValue );
	}

	/// <summary>
	/// Shows the per-sale cap message for the current mode and finishes only after the player
	/// dismisses it.
	/// </summary>
	IEnumerator CreateOverTransactionWindow() {
		if(m_Manager.IsGuildPointGet){
			yield return ( CreateOKFrameWindow( StringTable.GetStringTable(StringTable.ShopCommon.C_MsgTitle), StringTable.GetStringTable(StringTable.ShopCommon.C_GPSellOver), StringTable.GetStringTable(StringTable.ShopUseExpr.C_OneSellMaxInfo01) + "\n" + string.Format( "{0:#,0}GP", MaxTransactionValue ) ) );
		}else{
			yield return ( CreateOKFrameWindow( StringTable.GetStringTable(StringTable.ShopCommon.C_MsgTitle), StringTable.GetStringTable(StringTable.ShopUseExpr.C_SellConfirmOver00), StringTable.GetStringTable(StringTable.ShopUseExpr.C_OneSellMaxInfo00) + "\n" + string.Format( "{0:#,0}G", MaxTransactionValue ) ) );
		}
	}

	/// <summary>
	/// フォーカス制御設定
	/// </summary>
	private void SetFocus(){
		//メインフォーカス
		m_MainFocusCom = UIFocusableComponent.CreateAndSetFocus( GetMainFocusObjList().ToArray(), UIFocusableComponent.OperationMode.Cursor, this.gameObject);
		// The sell list registers its own cursor movement with the main focus group.
		this.sellItemBarList.SetFocusMoveAction(m_MainFocusCom);
	}
	/// <summary>
	/// The order of this list is the cursor order: source button, pull-down, info button, left
	/// bars, page controls, sell bars, OK and back.
	/// </summary>
	private List<GameObject> GetMainFocusObjList(){
		List<GameObject> list = new List<GameObject>();
		list.Add(m_BagButton);
		list.AddRange( m_PullDownButton.GetFocusObjList() );
		list.Add(m_EquipInfoButton);
		for (int i = 0, imax = this.m_BarList.Count; i < imax; i++) {
			list.Add(this.m_BarList[i].gameObject);
		}
		list.AddRange( this.m_BarPageCtrl.GetFocusObjList() );
		list.AddRange(this.sellItemBarList.GetFocusList());
		list.Add(m_OKButton.gameObject);
		list.Add(m_BackButton);
		return list;
	}

	/// <summary>
	/// フォーカス強制再設定
	/// </summary>
	private void UpdateFocus(){
		// The focus parts are rebuilt because bars may have been created or destroyed, then the
		// cursor is restored.
		GameObject _prevSelectedObj = m_MainFocusCom.selectedObject;
		this.m_MainFocusCom.SetParts(GetMainFocusObjList(),true);

		if( this.leftSelectBarIdx >= 0 ) {
			// Walks back to the nearest active bar; if the cursor was on bar 7 and the page now
			// shows only 5 bars, bar 4 is chosen.
			for (int i = this.leftSelectBarIdx; i >= 0; i--) {
				if (this.m_BarList[i].gameObject.activeSelf) {
					_prevSelectedObj = this.m_BarList[i].gameObject;
					break;
				}
			}
		} else if( this.rightSelectBarIdx >= 0 ) {
			// A right-side index past the end is moved to the last bar.
			if (rightSelectBarIdx >= sellItemBarList.listCount) {
				rightSelectBarIdx = sellItemBarList.listCount - 1;
			}
			_prevSelectedObj = sellItemBarList.GetBarObject( rightSelectBarIdx );
			if ( _prevSelectedObj == this.m_NonSellItemBar ) {
				_prevSelectedObj = null;
			}
		}

		if ( _prevSelectedObj != null ) {
			m_MainFocusCom.SelectObject( _prevSelectedObj , false );
		}
		UpdateFocusLink();
	}

	/// <summary>
	/// フォーカスリンク設定
	/// </summary>
	private void UpdateFocusLink() {
		// Links are cleared and rebuilt so the sell list's left and right moves lead to the info
		// and back buttons.
		this.m_MainFocusCom.ResetItemLinkElem();

		//リストビューの左右リンク設定
		sellItemBarList.SetFocusLink(m_MainFocusCom, m_EquipInfoButton ,m_BackButton);
	}
}
