/*
 * Shows the player's inventory as a paged, scrollable list of item bars with category and sort
 * pulldowns, and answers equipment lookups for other windows. Init loads status, equip list and
 * inventory from the server, splits the bags into per-category lists in m_ItemDic, and starts
 * fetching weapon and armor details, waiting until every requested detail has arrived.
 * m_SelectList holds what is on screen. Category, sort, filter and slot-mode changes rebuild it,
 * reset paging and call UpdateBar, which fills the ten pooled bars and clicks one so the detail
 * window follows the selection. Close saves the sort choice, reports CANCEL and destroys both
 * windows.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// アイテム一覧ウィンドウ
/// </summary>
public class ItemBagWindow : UiPanelControl
{
	// カテゴリ
	private enum ItemKind
	{
		/// <summary>
		/// Values 0 to 7 match the order of m_CategoryNames, so a pulldown bar's CategoryNo can be
		/// cast straight to ItemKind; MAX is only a count used to size m_ItemDic.
		/// </summary>
		ALL,		// 全部
		USE,		// 消費
		WEAPON,		// 武器
		CLOTH,		// 装備
        AVA_WEAPON, // アバター武器
        AVA_CLOTH,  // アバター装備
        COLLECT,    // 収集品 
        /// <summary>
        /// Has no bag list of its own in Init; choosing it builds m_SelectList through
        /// CreateFilterList instead of reading m_ItemDic.
        /// </summary>
        SORT_FILTER,
		MAX,
	}

	/// <summary>
	/// Number of pooled bars on one page; page p shows m_SelectList entries (p-1)*10 through
	/// (p-1)*10+9.
	/// </summary>
	private readonly int MAX_BAR_COUNT = 10;
    /// <summary>
    /// Bars take drag input only when at least this many entries remain from the page's first slot;
    /// for example 13 items on page 2 leave 3, so dragging stays off.
    /// </summary>
    private readonly int DRAGGABLE_BAR_COUNT = 4;
	/// <summary>
	/// Grey used for the category button and its label while a slot mode locks category changes.
	/// </summary>
	private readonly Color32 NON_SELECT_BUTTON_COLOR = new Color32(121, 121, 121, 255);

	[SerializeField]	private UILabel			m_TitleLabel;
	[SerializeField]	private UILabel			m_CategoryButtonLabel;
	[SerializeField]	private UILabel			m_CloseButtonLabel;
	[SerializeField]	private UILabel			m_ShopButtonLabel;

	// 重量
	[SerializeField]	private UILabel			m_WeightLabel;
	[SerializeField]	private UILabel			m_WeightTextLabel;
	
	// フレーム
	[SerializeField]	private UILabel			m_FrameLabel;
	[SerializeField]	private UILabel			m_FrameTextLabel;
	
	[SerializeField]	private UILabel			m_CategoryTextLabel;
    [SerializeField]	private GameObject		m_CategoryButtonObj;

	[SerializeField]	private UISprite		m_CategoryButtonBack;

	// ソート
	[SerializeField]	private UILabel			m_SortButtonLabel;
	[SerializeField]	private UILabel			m_SortTextLabel;
	[SerializeField]	private GameObject		m_SortButtonObj;
	[SerializeField]	private UISprite		m_SortButtonBack;

	// ページ変更
	[SerializeField]	private BarPageControl	m_BarPageCtrl;
	

	// バー
	[SerializeField]	private ScrollBarPanel_lambda	m_ScrollBarPanel;

	/// <summary>
	/// Pool of MAX_BAR_COUNT bars made once in CreateBar and refilled on each redraw, never
	/// recreated.
	/// </summary>
	private List<ItemInfoBar>	m_BarList;
	private GameObject			m_BarPrefab;

	[SerializeField]	private UnityEngine.Camera		m_BarScrollCamera;
	[SerializeField]	private UICamera				m_BarScrollUICamera;
	[SerializeField]	private UIViewport				m_DraggableCamera;

	// 持ち物
	private CompactDictionary<ItemKind, List<InventoryListResponsePacket.Bag>> m_ItemDic;
	/// <summary>
	/// The entries being paged and drawn; it may alias a list in m_ItemDic or be a freshly built
	/// filter or slot-target list.
	/// </summary>
	private List<InventoryListResponsePacket.Bag> m_SelectList;

	// インベントリの状態
	private int itemCount;
	private int frame_max;
	private int weight;


	// カテゴリ用
	[SerializeField]	private UIGrid			m_CategoryGrid;
	[SerializeField]	private TweenScale		m_TweenScale;
	[SerializeField]	private BoxCollider		m_CategoryFullCollider;

						private CategoryBar[]	m_CategoryBarArray;
						private readonly string EVENT_METHOD_NAME = "CategorySort";
						/// <summary>
						/// Eight names, one per ItemKind before MAX, in the same order; the last is
						/// the entry that opens the sort/filter window.
						/// </summary>
						private string[]		m_CategoryNames = new string[8] { StringTable.GetStringTable(217), StringTable.GetStringTable(218), StringTable.GetStringTable(219), StringTable.GetStringTable(220), StringTable.GetStringTable(221), StringTable.GetStringTable(222), StringTable.GetStringTable(223), StringTable.GetStringTable(4684) };
	
	// Sort用
	[SerializeField]	private UIGrid			m_SortGrid;
	[SerializeField]	private TweenScale		m_SortTweenScale;
	[SerializeField]	private BoxCollider		m_SortFullCollider;

						private CategoryBar[]	m_SortBarArray;
						private readonly string SORT_BAR_EVENT_METHOD_NAME = "SelectSortBar";
						/// <summary>
						/// Index i names SortFilterUtil.SortKind value i; Start and SelectSortBar
						/// both rely on that mapping.
						/// </summary>
						private string[]		m_SortNames = new string[3] { StringTable.GetStringTable(4690), StringTable.GetStringTable(4691), StringTable.GetStringTable(4692) };

	/// <summary>
	/// Colour tag put in front of the counter text so a full bag or an overweight total shows in
	/// red.
	/// </summary>
	private readonly string MAX_COLOR = "[FF0000]";

	// ショップ
	[SerializeField]	private GameObject		m_ShopButtonObj;

	// 戻る
	[SerializeField]	private GameObject		m_CloseButtonObj;
						/// <summary>
						/// Recorded in Awake so that leaving a slot mode can put the close button
						/// back after ChangeWindowMode moved it to x = 0.
						/// </summary>
						private Vector3			m_CloseButtonLocalInitPos;

	// ヘルプブック
	[SerializeField] private GameObject m_helpBookButton;
	private HelpBookElement helpBookElement;

	// 持ち物情報
						private ItemInfoBar	m_SelectBar; 
						/// <summary>
						/// Bag of the highlighted bar, or null when nothing is selected.
						/// </summary>
						private InventoryListResponsePacket.Bag? m_SelectBag;
						/// <summary>
						/// Index in m_SelectList of the last clicked bar, used to reselect nearby
						/// after a redraw.
						/// </summary>
						private int			m_SelectBagPegeNum;

						/// <summary>
						/// Weapon and armor details keyed by unique number and filled by the fetch
						/// coroutines; they persist across Init calls.
						/// </summary>
						private CompactDictionary<long, CommonUtilBase.WeaponUniqueInfos> m_WeaponUniqueInfoList;
						private CompactDictionary<long, CommonUtilBase.ClothUniqueInfos> m_ClothUniqueInfoList;
						/// <summary>
						/// Number of detail fetches requested minus deletions;
						/// CheckGetUniqueInfoComplete compares it to the two dictionary sizes.
						/// </summary>
						private int			m_UniqueInfoNum;

						private ChrStatResponsePacket			m_charaStatusPacket;
						private GetItemStatusInfoListResponse	m_itemStatusListPacket;
						private EquipListResponsePacket			m_EQListPacket;

						/// <summary>
						/// Normal, or one of the slot attach, detach or unlock modes entered
						/// through ChangeWindowMode.
						/// </summary>
						private ItemDetailWindow.ItemDetailWindowMode	m_WindowMode;
						/// <summary>
						/// Selection, page and scroll state saved on entering a slot mode and put
						/// back on returning to Normal.
						/// </summary>
						private InventoryListResponsePacket.Bag			m_TempSelectBag;
						private int										m_TempPage;
						private Vector3									m_TempScrollPos;
						private Vector4									m_TempScrollClip;

	private ItemKind			m_NowDispKind;
	private SortFilterUtil.SortKind m_NowSortKind;

	public ChrStatResponsePacket  CharaStatusPacket  { get { return m_charaStatusPacket; } }
	public GetItemStatusInfoListResponse ItemStatusListPacket { get { return m_itemStatusListPacket; } }
	public EquipListResponsePacket EQListPacket { get { return m_EQListPacket; } }

		/// <summary>
		/// True while Init is loading, so bar clicks and the help book button are ignored.
		/// </summary>
		private bool				m_isUpdateInfo;

	// 終了動作
	private System.Action<GameConstants.WindowResult> m_Result;

	/// <summary>
	/// Created in Awake as a separate object and destroyed in Close together with this window.
	/// </summary>
	private ItemDetailWindow m_ItemDetailWindow;

	private UIFocusableComponent m_FocusCom;
	private UIFocusableComponent m_PullDownFocusCom;
	private UIFocusableComponent m_DetailFocusCom;
	private UIFocusableComponent m_SortPullDownForcusCom;
	/// <summary>
	/// Focus order built by GetFocusObjList, the detail window's focus targets, and the
	/// page-control objects used for manual focus links.
	/// </summary>
	List<GameObject> focusList;
	List<GameObject> item_detail_list;
	GameObject[] a_page_ctrl;

	/// <summary>
	/// Set in Awake from a constant; when true, the extra category entry and sort/filter settings
	/// are active.
	/// </summary>
	private bool m_useNewFilterSort;
	private ItemSortFilterWindow.SortFilterSettings m_sortFilterSettings;

	/// <summary>
	/// Set only while ClickBar runs, so a nested or repeated click exits at once.
	/// </summary>
	private bool m_isUseClick;

	public bool IsUseClick {
		get { return m_isUseClick; }
	}

	/// <summary>
	/// Copies the ALL list into a new array, so callers can change the array without touching the
	/// window's lists.
	/// </summary>
	public InventoryListResponsePacket.Bag[] GetItemBagInfos() {
		return m_ItemDic[ItemKind.ALL].ToArray();
	}

	public CommonUtilBase.WeaponUniqueInfos GetWeaponUniqueInfo(long id) {
		return m_WeaponUniqueInfoList[id];
	}

	public CommonUtilBase.ClothUniqueInfos GetClothUniqueInfo(long id) {
		return m_ClothUniqueInfoList[id];
	}

	/// <summary>
	/// Returns the first WEAPON bag whose unique number appears in any slot of inEquipItemList, or
	/// null when none does.
	/// </summary>
	public InventoryListResponsePacket.Bag? GetEquipWeaponInfo() {
		foreach (var item in m_ItemDic[ItemKind.WEAPON]) {
			if (IsWeaponEquip(item.itemUniqueNo)) {
				return item;
			}
		}
		return null;
	}

	/// <summary>
	/// Same search over avatar weapons against avatarItemList.
	/// </summary>
	public InventoryListResponsePacket.Bag? GetEquipAvatarWeaponInfos() {
		foreach (var item in m_ItemDic[ItemKind.AVA_WEAPON]) {
			if (IsAvatarEquip(item.itemUniqueNo)) {
				return item;
			}
		}
		return null;
	}

	/// <summary>
	/// The site's value is used directly as the index into inEquipItemList and matched against
	/// armor bags only.
	/// </summary>
	public InventoryListResponsePacket.Bag? GetEquipArmorInfo(EquipSite site) {
		foreach (var item in m_ItemDic[ItemKind.CLOTH]) {
			if (m_EQListPacket.inEquipItemList[(int)site] == item.itemUniqueNo) {
				return item;
			}
		}
		return null;
	}

	/// <summary>
	/// 武器や防具を装備しているか
	/// </summary>
	/// <returns><c>true</c> if is weapon equip the specified uid; otherwise, <c>false</c>.</returns>
	/// <param name="uid">Uid.</param>
	public bool IsWeaponEquip(long uid) {
		// True when uid is held in any normal equip slot; weapons and armor share this one array.
		return System.Array.FindIndex(m_EQListPacket.inEquipItemList, (id) => {
			return (uid == id);
		}) >= 0;
	}

	/// <summary>
	/// アバター防具を装備しているか
	/// </summary>
	/// <returns><c>true</c> if is weapon equip the specified uid; otherwise, <c>false</c>.</returns>
	/// <param name="uid">Uid.</param>
	public bool IsAvatarEquip(long uid) {
		// Searches the avatar equip array only; normal equip slots are not looked at.
		return System.Array.FindIndex(m_EQListPacket.avatarItemList, (id) => {
			return (uid == id);
		}) >= 0;
	}

	/// <summary>
	/// 今持っている<see cref="EquipListResponsePacket.inEquipItemList"/>からIDを探します
	/// 見つからなかったらマイナス1が返ってきます
	/// </summary>
	/// <returns>The equip identifier.</returns>
	/// <param name="uid">Uid.</param>
	public int GetEquipId(long uid) {
		// The returned value is the slot index itself, so it can be cast back to a site or part.
		return System.Array.FindIndex(m_EQListPacket.inEquipItemList, (id) => {
			return (uid == id);
		});
	}

	/// <summary>
	/// 今持っている<see cref="EquipListResponsePacket.inEquipItemList"/>を参照し部位側にアイテムが乗っているか確認できます
	/// ※アバター防具類を参照したい場合必ず<see cref="IsAvatarEquip"/>を使用してください
	/// </summary>
	/// <returns>The equip parts.</returns>
	/// <param name="site">Site.</param>
	public bool IsEquipParts(EquipSite site) {
		// Out-of-range sites return false instead of indexing; any unique number above zero counts
		// as equipped.
		int iSite = (int)site;
		if (iSite >= m_EQListPacket.inEquipItemList.Length ||
			iSite < 0) {
			return false;
		}
		return (0 < m_EQListPacket.inEquipItemList[iSite]) ? true : false;
	}

	/// <summary>
	/// 今持っている<see cref="EquipListResponsePacket.inEquipItemList"/>から部位UIDを取得します
	/// </summary>
	/// <returns>The equip parts.</returns>
	/// <param name="partsNo">Parts no.</param>
	public long GetEquipPartsUID(EquipListResponsePacket.EquipParts partsNo) {
		// Out-of-range parts give 0, the same value an empty slot holds.
		int iPartsNo = (int)partsNo;
		if (iPartsNo >= m_EQListPacket.inEquipItemList.Length ||
			iPartsNo < 0) {
			return 0;
		}
		return m_EQListPacket.inEquipItemList[iPartsNo];
	}

	/// <summary>
	/// アバター防具類も含めた<see cref="GetEquipPartsUID"/>
	/// </summary>
	/// <returns>The equip parts UI.</returns>
	/// <param name="partsNo">Parts no.</param>
	public long GetEquipAvatarPartsUID(EquipListResponsePacket.AvatarParts partsNo) {
		// Same range check as GetEquipPartsUID, over the avatar slot array.
		int iPartsNo = (int)partsNo;
		if (iPartsNo >= m_EQListPacket.avatarItemList.Length ||
			iPartsNo < 0) {
			return 0;
		}
		return m_EQListPacket.avatarItemList[iPartsNo];
	}

	/// <summary>
	/// 今持っている<see cref="EquipListResponsePacket.inEquipItemList"/>を参照し部位側に乗っている情報を取得できます
	/// </summary>
	/// <returns>The equip item info.</returns>
	/// <param name="parts">Parts.</param>
	public InventoryListResponsePacket.Bag? GetEquipItemInfo(EquipListResponsePacket.EquipParts parts) {
		long uid = 0;
		// Unlike GetEquipPartsUID, the part is used as an index without a range check; 0 means an
		// empty slot.
		uid = m_EQListPacket.inEquipItemList[(int)parts];
		if (uid == 0) {
			return null;
		}

		// 所持済アイテムを回して探す
		InventoryListResponsePacket.Bag[] bags = GetItemBagInfos();
		// Linear search over a copy of every loaded bag; null also covers an equipped item missing
		// from the loaded inventory.
		foreach (var bag in bags) {
			if (bag.itemUniqueNo == uid) {
				return bag;
			}
		}
        return null;
    }

	/// <summary>
	/// 指定部位の今持ってる<see cref="EquipListResponsePacket"/>を参照し、アバター部位側に乗っている情報を取得できます
	/// </summary>
	/// <returns>The equip item info.</returns>
	/// <param name="parts">Parts.</param>
	public InventoryListResponsePacket.Bag? GetEquipAvatarItemInfo(EquipListResponsePacket.AvatarParts parts) {
		long uid = 0;
		// Indexes the avatar array without a range check; 0 means the slot is empty.
		uid = m_EQListPacket.avatarItemList[(int)parts];
		if (uid == 0) {
			return null;
		}

		// 所持済アイテムを回して探す
		InventoryListResponsePacket.Bag[] bags = GetItemBagInfos();
		foreach (var bag in bags) {
			if (bag.itemUniqueNo == uid) {
				return bag;
			}
		}
        return null;
    }

	/// <summary>
	/// 今装備しているアイテムから<paramref name="base_type"/>に該当するものを検索します。
	/// 武器は今所持しているアイテムが持つすべての属性を対象とします。
	/// </summary>
	/// <param name="base_type">装備が持つべき属性</param>
	/// <param name="dst">検索した結果の受け取り</param>
	public void GetElementWeapons(ElementType base_type, bool is_in_nomal_element_equip, bool is_in_fixed_element_equip, System.Action<InventoryListResponsePacket.Bag[], CommonUtilBase.WeaponUniqueInfos[], CommonUtilBase.ClothUniqueInfos[]> dst) {

		// item_list gets every matching bag, weapons and armor mixed in slot order; weapon_list
		// and cloth_list keep the details of each kind apart.
		var item_list = new List<InventoryListResponsePacket.Bag>();
		var weapon_list = new List<CommonUtilBase.WeaponUniqueInfos>();
		var cloth_list = new List<CommonUtilBase.ClothUniqueInfos>();

		// Walks every equip slot in index order; values of 0 or less are empty slots.
		for (int i = 0; i < m_EQListPacket.inEquipItemList.Length; ++i) {
			if (m_EQListPacket.inEquipItemList[i] <= 0) {
				continue;
			}

			// The RIGHT slot always goes to the weapon path; LEFT goes there only when its unique
			// number is a cached weapon, and otherwise is handled as armor like every other slot.
			if (i == (int)EquipListResponsePacket.EquipParts.RIGHT || (i == (int)EquipListResponsePacket.EquipParts.LEFT && m_WeaponUniqueInfoList.ContainsKey(m_EQListPacket.inEquipItemList[i]))) {

				CommonUtilBase.WeaponUniqueInfos weapon;
				// TryGetValue leaves weapon at its default when the unique number has no cached
				// detail.
				var have = m_WeaponUniqueInfoList.TryGetValue(m_EQListPacket.inEquipItemList[i], out weapon);

				if (have && 
					is_in_nomal_element_equip && weapon.elementType == base_type || 
					is_in_fixed_element_equip && weapon.BagItem.itemElement.IsSameGroupElementFixEquip(base_type)
				) {
					bool same_item_pass_flg = false;

					// List.Find on value-type bags gives a default bag when nothing matches, so
					// item_list always gets an entry here.
					var item = m_ItemDic[ItemKind.WEAPON].Find((bag) => bag.itemUniqueNo == weapon.wepPacket.inUniqueNo);
					if (!same_item_pass_flg) {
						item_list.Add(item);
						weapon_list.Add(weapon);
					}
				}
			}
			else {
				
				CommonUtilBase.ClothUniqueInfos cloth;
				// Same lookup for armor details, keyed by the slot's unique number.
				bool have = m_ClothUniqueInfoList.TryGetValue(m_EQListPacket.inEquipItemList[i], out cloth);

				if (have &&
					is_in_nomal_element_equip && cloth.elementType == base_type ||
					is_in_fixed_element_equip && cloth.BagItem.itemElement.IsSameGroupElementFixEquip(base_type)) {
					
					bool same_item_pass_flg = false;

					// Looks the bag up in the armor list by the unique number stored in the detail
					// packet.
					var item = m_ItemDic[ItemKind.CLOTH].Find((bag) => bag.itemUniqueNo == cloth.clothPacket.inUniqueNo);
					if (!same_item_pass_flg) {
						item_list.Add(item);
						cloth_list.Add(cloth);
					}
				}
			}
		}

		// The callback runs once, synchronously, with empty arrays when nothing matched.
		dst(item_list.ToArray(), weapon_list.ToArray(), cloth_list.ToArray());

	}

	/// <summary>
	/// コンストラクタに相当
	/// </summary>
	public static ItemBagWindow Create( System.Action<GameConstants.WindowResult> res ){
		// Instantiates the prefab under the UI root; Awake has run by the time GetComponent
		// returns, but Start has not.
		ItemBagWindow ret =
			CommonApiBase
				.CreateUi(
						GameConstants.UI_ROOT_PATH,
						"ui/ItemBag/ItemBagWindow" )
				.GetComponent<ItemBagWindow>();
		// Called from Close with CANCEL just before both windows are destroyed.
		ret.m_Result = res;

		// Registers the object with the UI deletion list kept by CommonApiBase.
		CommonApiBase.AddDeleteUIObject( ret.gameObject );
		return ret;
	}

	protected override void Awake() {
		base.Awake();

		// 持ち物作成
		m_BarList = new List<ItemInfoBar>();
		// The bar prefab is loaded once here and cloned MAX_BAR_COUNT times by CreateBar.
		m_BarPrefab = Resources.Load("ui/GuildWindow/GuildItemBar") as GameObject;

		// カテゴリリスト作成
		m_ItemDic = new CompactDictionary<ItemKind, List<InventoryListResponsePacket.Bag>>();
		// Creates an empty list for every kind including SORT_FILTER, so m_ItemDic[kind] is valid
		// for every value below MAX.
		for (int i = 0; i < (int)ItemKind.MAX; i++ ) {
			m_ItemDic.Add((ItemKind)i, new List<InventoryListResponsePacket.Bag>());
		}

		// ユニークアイテム
		m_WeaponUniqueInfoList = new CompactDictionary<long, CommonUtilBase.WeaponUniqueInfos>();
		m_ClothUniqueInfoList = new CompactDictionary<long, CommonUtilBase.ClothUniqueInfos>();

		// 持ち物情報作成
		m_ItemDetailWindow = ItemDetailWindow.Create( this );

		// カテゴリ作成
		m_CategoryBarArray = new CategoryBar[m_CategoryNames.Length];
		// Both full-screen colliders cover the whole UI root so a click anywhere outside an open
		// pulldown can close it.
		m_CategoryFullCollider.size = new Vector3( GameSystemBase.UIRootWidth, GameSystemBase.UIRootHeight, 0 );

		// ソート作成
		m_SortBarArray = new CategoryBar[m_SortNames.Length];
		m_SortFullCollider.size = new Vector3(GameSystemBase.UIRootWidth, GameSystemBase.UIRootHeight, 0);

		// テキスト
		m_TitleLabel.text			= StringTable.GetStringTable(830);
		m_CloseButtonLabel.text		= StringTable.GetStringTable(0);
		m_ShopButtonLabel.text		= StringTable.GetStringTable(2712);

		m_WeightTextLabel.text		= StringTable.GetStringTable(214);
		m_FrameTextLabel.text		= StringTable.GetStringTable(215);
		m_CategoryTextLabel.text	= StringTable.GetStringTable(216);
		m_CategoryButtonLabel.text	= StringTable.GetStringTable(217);
		m_SortTextLabel.text		= StringTable.GetStringTable(231);

		// Links the drag viewport to the 2D UI camera; fullSize is the orthographic size divided
		// by the viewport height, so 1 over 0.5 gives 2.
		GameObject UiRootObj = GameObject.Find("UI Root (2D)");
		if( UiRootObj != null ){
			Transform camObj = UiRootObj.transform.Find("Camera");
			if( camObj != null ){
				UnityEngine.Camera cam = camObj.gameObject.GetComponent<UnityEngine.Camera>();
				m_DraggableCamera.sourceCamera = cam;
				m_DraggableCamera.fullSize = cam.orthographicSize / cam.rect.height;
			}
		}

		// 戻るボタンの位置
		m_CloseButtonLocalInitPos = m_CloseButtonObj.transform.localPosition;

		// ACショップ
		CommonUtilBase.SetActiveRecursively(m_ShopButtonObj, true);
		m_CloseButtonObj.transform.localPosition = m_CloseButtonLocalInitPos;
		if( m_ShopButtonObj != null && AvabelSetting.Instance.GetDataOnPlatform().IgnoreACShop ) {
            CommonUtilBase.SetActiveRecursively(m_ShopButtonObj, false);
        }

		CreateBar();

		// ページ送り
		m_BarPageCtrl.UpdateFunc = (page) => {

			// 詳細がオープンしていたら閉じる
			if (m_SelectBar != null){
				m_SelectBar.ChangeColor(false);
			}

			m_SelectBar = null;
			m_SelectBag = null;

			UpdateBar();
		};

		// バークリック
		m_ScrollBarPanel.BarClickFunc =
			(bar) => {
				// Clicks during Init are dropped because the lists and details are still being
				// rebuilt.
				if( m_isUpdateInfo ){
					return;
				}
				
				ClickBar( bar );
			};

		// Sort/filter settings are loaded only in the new mode; otherwise m_sortFilterSettings
		// keeps its default.
		m_useNewFilterSort = SortFilterUtil.IsEnableUseNewFilterSort(GameConstants.USE_NEW_SORT_FILTER_BAG);
		if (m_useNewFilterSort) {
			m_sortFilterSettings = SortFilterUtil.LoadItemSortFilterSettings(SortFilterUtil.ItemSortFilterUI.Bag);
		}

		// The help book is looked up only when the content invite entry for this window exists and
		// is enabled; without it the button stays hidden.
		var dataOpt = GlobalResources.instance.contentInviteData.Find(UiWindowNameEnum.ItemBagWindow);
		if (dataOpt != null) {
			if (dataOpt.Value.isEnable) {
				helpBookElement = GlobalResources.instance.helpBookData.find(dataOpt.Value.help_book_id);
			}
		}

		if (helpBookElement == null) {
			m_helpBookButton.SetActive(false);
		}
	}

	/// <summary>
	/// Positions in focusList where the bar block starts and ends; with two header buttons and ten
	/// bars they become 2 and 12.
	/// </summary>
	private int bar_list_count_start = -1;
	private int bar_list_count_end = -1;
	/// <summary>
	/// Order: category and sort buttons, all pooled bars, page controls, shop, close. The saved
	/// indices and a_page_ctrl are reused by SetFocus and update_button_link.
	/// </summary>
	List<GameObject> GetFocusObjList() {
		List<GameObject> ret = new List<GameObject>();

		// カテゴリ/ソート

		ret.Add(m_CategoryButtonObj);
		ret.Add(m_SortButtonObj);

		// バー前
		bar_list_count_start = ret.Count;

		// バー
		foreach (var bar in m_BarList) {
			ret.Add(bar.gameObject);
		}

		// バー後
		bar_list_count_end = ret.Count;

		// ページコントロール
		var page_control_list = m_BarPageCtrl.GetFocusObjList();
		ret.AddRange(page_control_list);

		// 戻る
		ret.Add(m_ShopButtonObj);
		ret.Add(m_CloseButtonObj);
		a_page_ctrl = page_control_list.ToArray();
		focusList = ret;
		return ret;
	}
	List<GameObject> GetDetailFocusObjList() {
		List<GameObject> ret = new List<GameObject>();

		// アイテムの説明、ボタンたち
		item_detail_list = m_ItemDetailWindow.GetFocusObjList();
		ret.AddRange(item_detail_list);
		
		return ret;
	}

	/// <summary>
	/// Coroutine order matters: pulldowns are built before Init loads data, and SetFocus runs after
	/// Init so the bars are filled when focus links are made.
	/// </summary>
	private IEnumerator Start() {

		// ソートの設定をロード
		int sortSetting = PlayerPrefs.GetInt( SORT_SETTING_KEY, 0 );

		m_NowSortKind = (SortFilterUtil.SortKind)sortSetting;
		m_SortButtonLabel.text = m_SortNames[sortSetting];

		// カテゴリの作成
		CategoryBarCreate();
		// The pulldowns start closed and still, with their full-screen colliders off; CategoryOpen
		// and SortOpen use the collider state as the open flag.
		m_TweenScale.enabled = false;
		m_TweenScale.Reset( false );
		m_CategoryFullCollider.enabled = false;

		// ソートの生成
		CreateSortBar();
		m_SortTweenScale.enabled = false;
		m_SortTweenScale.Reset(false);
		m_SortFullCollider.enabled = false;
		

		// カテゴリボタンの色サイズ調整
		m_CategoryButtonBack.transform.parent.gameObject.GetComponent<UIButton>().UpdateColor( true, true );

		// 初期化
		yield return Init();

		// The detail focus stays disabled until a bar is submitted with the focus keys.
		SetFocus();
		if (m_DetailFocusCom != null) {
			m_DetailFocusCom.enabled = false;
		}
		m_TweenScale.gameObject.SetActive( false );
	}

	/// <summary>
	/// Clears each list but keeps the keys, so every ItemKind stays present.
	/// </summary>
	private void AllListClear() {
		var keys = m_ItemDic.Keys;
		foreach( var key in keys ){
			m_ItemDic[key].Clear();
		}
	}

	/// <summary>
	/// Reloads everything from the server; it can run again later, for example after an item
	/// changes, and restores the display kind, sort and page.
	/// </summary>
	public IEnumerator Init() {
		// 初回こっち
		weight = 0;
		// Category changes are blocked until the new lists exist; the collider is enabled again
		// near the end.
		m_CategoryButtonObj.GetComponent<Collider>().enabled = false;
		if (m_DetailFocusCom != null) {
			m_DetailFocusCom.enabled = false;
		}

		// 持ち物クリア
		AllListClear();

		// 接続ダイアログを作る
		CommonUtilBase.CreateConnectDialog();

		m_isUpdateInfo = true;

		// Buff updates are awaited before the packet exchanges, which then run one after another
		// in the order shown.
		yield return ItemBagUIManager.m_inst.BuffUpdate();
		yield return ItemBagUIManager.m_inst.UpdateItemSpecialBuff();

		{
			// キャラクター情報
			yield return NetManager.inst.ExchangePacket<ChrStatResponsePacket>((response) => {
				PlayerController.inst.playerStatus.UpdateStatus(response);
				m_charaStatusPacket = response;
			}, new ChrStatRequestPacket());

			// 販売装飾アイテム情報
			yield return NetManager.inst.ExchangePacket<GetItemStatusInfoListResponse>((response) => m_itemStatusListPacket = response, new GetItemStatusListRequest());

			// 装備情報
			yield return NetManager.inst.ExchangePacket<EquipListResponsePacket>((response) => m_EQListPacket = response, new EquipListRequestPacket());

			// 持ち物作成
			InventoryListResponsePacket.Bag[] bags = new InventoryListResponsePacket.Bag[]{};
				yield return CommonApi.GetInventoryItemListStart( (response) => {
					bags = response.inBag;
					itemCount = response.inBagItemCount;
					frame_max = response.inBagFrameCount;
					// For example 50 of 50 slots used puts the red tag in front of "50/50".
					string color = ( itemCount >= frame_max ) ? MAX_COLOR : string.Empty;
					m_FrameLabel.text = string.Format( "{0}{1}/{2}", color, itemCount, frame_max );
				});
			// Bag is a value type, so each changed copy is written back into the array.
			if (m_useNewFilterSort) {
				int index = 1;
				for (int i = 0; i < bags.Length; i++) {
					var _bag = bags[i];
					_bag.index = index;
					_bag.itemElement = GlobalResources.instance.itemData.find(bags[i].itemNo);
					bags[i] = _bag;
					index++;
				}
			}

			int copyPaperItemId = GlobalResources.instance.constData.GetIntValueTry(GameConstants.COLLECT_BOOK_COPY_PAPER_ITEM_ID) ?? 0;

			// カテゴリー分け
			for (int i = 0; i < bags.Length; i++) {
				InventoryListResponsePacket.Bag bag = bags[i];
			
				ItemElement itemEle = GlobalResources.instance.itemData.find( bag.itemNo );
				if( itemEle == null ){
					continue;
				}

				bag.itemElement = itemEle;
				bag.index = i;

				// 全て
				m_ItemDic[ ItemKind.ALL ].Add( bag );
				
				// 持ち物重量+=
				weight += itemEle.weight * bag.itemCount;

				// カテゴリーごと
				switch( ( ItemElementBase.NewItemKind )itemEle.itemKind ){

				// 武器
				case ItemElementBase.NewItemKind.WEAPON:
					m_ItemDic[ ItemKind.WEAPON ].Add( bag );
					// Starts a detail fetch unless the unique number is already cached.
					GetWeaponUniqueInfoExec( ref bag );
					break;
				// 防具
				case ItemElementBase.NewItemKind.ARMOR:
					m_ItemDic[ ItemKind.CLOTH ].Add( bag );
					GetClothUniqueInfoExec( ref bag );
					break;
				// 消費
				case ItemElementBase.NewItemKind.USE:
					m_ItemDic[ ItemKind.USE ].Add( bag );
					break;
				// 収集品
				case ItemElementBase.NewItemKind.COLLECTION:
					m_ItemDic[ ItemKind.COLLECT ].Add( bag );
					break;

				// アバター武器
				case ItemElementBase.NewItemKind.AVATAR_WEAPON:
					m_ItemDic[ ItemKind.AVA_WEAPON ].Add( bag );
					break;

				// アバター防具
				case ItemElementBase.NewItemKind.AVATAR_ARMOR:
					m_ItemDic[ ItemKind.AVA_CLOTH ].Add( bag );
					break;
				default:
					break;
				}
			}

			// Passes the totals to the shared UI manager for use outside this window.
			ItemBagUIManager.m_inst.SerBagInfo(weight, itemCount, frame_max);

			// Red when the total reaches or passes the player's maximum weight.
			string color2 = ( weight >= PlayerController.inst.playerStatus.maxWeight ) ? MAX_COLOR : string.Empty;
			m_WeightLabel.text = string.Format( "{0}{1}/{2}", color2, weight, PlayerController.inst.playerStatus.maxWeight );

			// 全部のユニーク情報を集めきるまで待つ
			while( !CheckGetUniqueInfoComplete() ){ yield return null; }

			// 操作用の配列に保存
			if (m_useNewFilterSort && m_NowDispKind == ItemKind.SORT_FILTER) {
				CreateFilterList();
				m_CategoryButtonLabel.text = SortFilterUtil.GetCategoryLabelText(m_sortFilterSettings);
			} else {
				// Keeps the current category; the first Init uses ALL, the enum's default value.
				m_SelectList = m_ItemDic[m_NowDispKind];
				SortFilterUtil.ExecSortItem(ref m_SelectList, m_NowSortKind);
			}

			// ページングのカウント
			m_BarPageCtrl.CalcMaxPage( m_SelectList.Count, MAX_BAR_COUNT );
			if( m_BarPageCtrl.NowPage > m_BarPageCtrl.MaxPage ){
				m_BarPageCtrl.NowPage = m_BarPageCtrl.MaxPage;
			}

			// 詳細がオープンしていたら閉じる
			if( m_SelectBar != null ){
				m_SelectBar.ChangeColor( false );
			}
			m_SelectBar = null;
			m_SelectBag = null;

			// バーの生成
			UpdateBar( true );
			m_CategoryButtonObj.GetComponent<Collider>().enabled = true;
			m_isUpdateInfo = false;

			// 接続ダイアログを削除する
			CommonUtilBase.DeleteConnectDialog();
		}
	}

	/// <summary>
	/// Each bar is parented to the scroll panel, made draggable, named ItemBar for the focus submit
	/// handler, and left hidden until UpdateBar fills it.
	/// </summary>
	private void CreateBar() {
		for( int i = 0 ; i < MAX_BAR_COUNT ; i++ ){
			ItemInfoBar bar = CommonApiBase.CreatePreUI( m_BarPrefab, m_ScrollBarPanel.BarRoot.transform ).GetComponent<ItemInfoBar>();
            bar.gameObject.name = "ItemBar";
            var panelContents = bar.gameObject.AddComponent<UIDragPanelContents>();
			panelContents.draggablePanel = m_ScrollBarPanel.draggablePanel;
			m_ScrollBarPanel.AddBar( bar.gameObject );
			bar.gameObject.SetActive( false );
			m_BarList.Add( bar );
		}
		m_ScrollBarPanel.BarRoot.Reposition ();
	}

	/// <summary>
	/// The detail window is made visible first, because the empty-list case below hides it again.
	/// </summary>
	private void UpdateBar( bool scrollHold = false ){
		if( !m_ItemDetailWindow.gameObject.activeInHierarchy ){
			m_ItemDetailWindow.gameObject.SetActive( true );
		}

		// Index in m_SelectList of the first slot; page 3 starts at entry 20.
		int startCount = ( m_BarPageCtrl.NowPage - 1 ) * MAX_BAR_COUNT;

		bool isManySort = ( m_SelectList.Count - startCount >= this.DRAGGABLE_BAR_COUNT );

		// 配置物
		for( int i = 0 ; i < MAX_BAR_COUNT ; ++i ){
			int nowSelectNo = startCount + i;

			m_BarList[i].gameObject.GetComponent<UIDragPanelContents>().enabled = isManySort;

			// Three cases: a real entry fills the bar, slot 0 of an empty list shows an off-mode
			// bar, and every other slot is hidden.
			if( nowSelectNo < m_SelectList.Count ){
				m_BarList[i].gameObject.SetActive( true );

				ItemElement ele = GlobalResources.instance.itemData.find( m_SelectList[nowSelectNo].itemNo );
				// Without master data the bar is activated but not refilled.
				if( ele == null ){
					continue;
				}

				m_BarList[i].SetBag( m_SelectList[nowSelectNo] );
				m_BarList[i].SetLabel( ele.JpNameWithColor, string.Empty );

				// 武器 && 部位品
				if(( ele.itemKind == ( int )ItemElementBase.NewItemKind.WEAPON ) ||
				   ( ele.itemKind == ( int )ItemElementBase.NewItemKind.ARMOR ) ){
					// The mark shows E in red when equipped, otherwise S in blue when the item is
					// on a shortcut; shortcut state is read only for items flagged as
					// shortcut-capable.
					bool isEquip = IsWeaponEquip( m_SelectList[nowSelectNo].itemUniqueNo );
					bool isShortCut = ( ele.isShortCut > 0 ) ? ShortCutManager.m_inst.myCharaShortcut.IsShortCut( m_SelectList[nowSelectNo].itemUniqueNo ) : false;
					m_BarList[i].IsEquip = isEquip;
					m_BarList[i].BuffEffectLayer = AvabelLayerMask.inst.UI_EFFECT;

					if( isEquip ){
						m_BarList[i].SetEquipMark( isEquip, "E", (Color)new Color32( 255, 0, 0, 255 ), (Color)new Color32( 0, 0, 0, 255 ));
					} else {
						m_BarList[i].SetEquipMark( isShortCut, "S", (Color)new Color32( 0, 200, 255, 255 ), (Color)new Color32( 0, 0, 255, 255 ) );
					}

					if(ele.itemKind == (int)ItemElementBase.NewItemKind.WEAPON){
						// Looked up by unique number, so Init must have cached the details of
						// every listed weapon and armor.
						m_BarList[i].SetWeaponInfo( m_WeaponUniqueInfoList[m_SelectList[nowSelectNo].itemUniqueNo], true );
					} else if (ele.itemsubKind != (int)ItemElementBase.NewItemSubKind.Gem) {
						m_BarList[i].SetArmorInfo( m_ClothUniqueInfoList[m_SelectList[nowSelectNo].itemUniqueNo], true );
					}
				} 
				// アバター武器 && アバター部位品
				else if( ( ele.itemKind == ( int )ItemElementBase.NewItemKind.AVATAR_WEAPON ) ||
				         ( ele.itemKind == ( int )ItemElementBase.NewItemKind.AVATAR_ARMOR ) ){
					// Avatar items show the E mark only.
					bool isEquip = IsAvatarEquip( m_SelectList[nowSelectNo].itemUniqueNo );
					m_BarList[i].SetEquipMark( isEquip, "E", (Color)new Color32( 255, 0, 0, 255 ), (Color)new Color32(0,0,0,255));
				}
				// 消費品
				else if( ( ele.itemKind == ( int )ItemElementBase.NewItemKind.USE ) && 
					     ele.isShortCut > 0 ){
					bool isShortCut = ShortCutManager.m_inst.myCharaShortcut.IsShortCut( m_SelectList[nowSelectNo].itemUniqueNo );
					m_BarList[i].SetEquipMark( isShortCut, "S", (Color)new Color32( 0, 200, 255, 255 ), (Color)new Color32( 0, 0, 255, 255 ) );
				}
				// それ以外のアイテム
				else {
					m_BarList[i].SetEquipMark( false, string.Empty, Color.white, Color.white );
				}
			}
			else if( nowSelectNo == 0 ){
				// 表示するアイテムがないので空バーを出し、詳細はオフ
				m_BarList[i].gameObject.SetActive( true );
				m_BarList[i].SetOffMode();

				m_ItemDetailWindow.gameObject.SetActive(false);
			}
			else {
				m_BarList[i].gameObject.SetActive( false );
			}
		}

		// Focus links depend on which bars are active, so they are rebuilt after each redraw.
		update_button_link();

		// 移動量を調整する
		int nextNo = 0;
		// Defaults: select slot 0 and scroll almost to the top.
		float newScrollBarPos = 0.001f;
		if( scrollHold && m_SelectList.Count > 0 ){
			if( isManySort ){
				newScrollBarPos = m_ScrollBarPanel.ScrollBar.scrollValue;
			}
			// Slot of the saved index on its page; entry 24 maps to slot 4.
			nextNo = ( m_SelectBagPegeNum % this.MAX_BAR_COUNT );

			// 次、前のページで異なる最終位置になる場合は補正
			if( m_SelectList.Count - 1 < m_SelectBagPegeNum ){
				if( nextNo == 0 ){
					newScrollBarPos = 1;
				}
				int max = Mathf.Clamp( m_SelectList.Count - startCount, 0, this.MAX_BAR_COUNT );
				nextNo = max - 1;
			}
		}

		// Clicking keeps the detail window in step with the list; ClickBar ignores off-mode bars,
		// so an empty list selects nothing.
		ClickBar( m_BarList[nextNo].gameObject );
		m_ScrollBarPanel.ScrollReset();
		m_ScrollBarPanel.ScrollBar.scrollValue = newScrollBarPos;
	}
	
	// カテゴリの変更
	private void ChangeCategory( ItemKind kind ){
		// Choosing the current category again does nothing, so page and selection stay as they
		// are.
		if( m_NowDispKind == kind ){
			return ;
		}

		m_NowDispKind = kind;

		// ページングのカウント
		m_BarPageCtrl.CalcMaxPage( m_ItemDic[m_NowDispKind].Count, MAX_BAR_COUNT );
		m_BarPageCtrl.NowPage = 1;

		// The category list itself becomes the working list, and it is then sorted with the
		// current sort kind.
		m_SelectList = m_ItemDic[m_NowDispKind];

		SortFilterUtil.ExecSortItem( ref m_SelectList, m_NowSortKind );

		// 詳細がオープンしていたら閉じる
		if (m_SelectBar != null)
		{
			m_SelectBar.ChangeColor(false);
		}
		m_SelectBar = null;
		m_SelectBag = null;

		UpdateBar();
	}

	// ソートの変更
	private void ChangeSort( SortFilterUtil.SortKind kind ){
		// Reselecting the same sort is ignored; otherwise the current list is re-sorted and paging
		// restarts at page 1.
		if( m_NowSortKind == kind ){
			return;
		}

		m_NowSortKind = kind;

		// ページングのカウント
		m_BarPageCtrl.CalcMaxPage( m_SelectList.Count, MAX_BAR_COUNT );
		m_BarPageCtrl.NowPage = 1;

		SortFilterUtil.ExecSortItem( ref m_SelectList, m_NowSortKind );

		// 詳細がオープンしていたら閉じる
		if (m_SelectBar != null){
			m_SelectBar.ChangeColor(false);
		}
		m_SelectBar = null;
		m_SelectBag = null;

		UpdateBar();
	}

	// バークリック
	private void		ClickBar( GameObject obj ){
		// Ignored while this method is already running or while the detail window is busy with its
		// own action.
		if (m_isUseClick || m_ItemDetailWindow.IsUseClick) {
			return;
		}

		ItemInfoBar bar = obj.GetComponent<ItemInfoBar>();
		if( bar == null || bar.IsOffMode){
			return ;
		}
		
		ItemElement ele = GlobalResources.instance.itemData.find( bar.Bag.itemNo );
		if( ele == null ){
			return;
		}

		// Guard flag set before the highlight moves and cleared at the end, so SetInfo cannot
		// start another selection.
		m_isUseClick = true;
		if( m_SelectBar != null ){
			m_SelectBar.ChangeColor( false );
		}
		bar.ChangeColor( true );
		m_SelectBag = bar.Bag;
		m_SelectBar = bar;

		m_ItemDetailWindow.SetInfo( bar.Bag );

		// ページ送った時のために保存
		for( int i = 0 ; i < MAX_BAR_COUNT ; i++ ){
			if( m_BarList[i] == bar ){
				m_SelectBagPegeNum = ( ( m_BarPageCtrl.NowPage - 1 ) * MAX_BAR_COUNT ) + i;
				break;
			}
		}
		m_isUseClick = false;
	}

	/// <summary>
	/// カテゴリを作成します。
	/// </summary>
	public void CategoryBarCreate(){
		List<GameObject> list = new List<GameObject>();
		var prefab = (GameObject)Resources.Load( "ui/ItemBag/PullDownBar" );
		// With the new filter sort off, the last name is not built, so only the seven real
		// categories are offered.
		int ctrl_num = m_CategoryBarArray.Length;
		if (!m_useNewFilterSort) {
			ctrl_num--;
		}
		for( int i = 0 ; i < ctrl_num ; i++ ){
			m_CategoryBarArray[i] = CommonApiBase.CreatePreUI( prefab, m_CategoryGrid.transform ).GetComponent<CategoryBar>();
			m_CategoryBarArray[i].CategoryNo = i;
			m_CategoryBarArray[i].CategoryName = m_CategoryNames[i];
			m_CategoryBarArray[i].transform.parent = m_CategoryGrid.transform;
			m_CategoryBarArray[i].transform.localPosition = Vector3.zero;
			m_CategoryBarArray[i].transform.localScale = Vector3.one;
			m_CategoryBarArray[i].eventReceiver = gameObject;
			// Bars report selection by calling the method named here on this object.
			m_CategoryBarArray[i].callWhenSelected = EVENT_METHOD_NAME;
			list.Add( m_CategoryBarArray[i].gameObject );
		}

		// Each pulldown gets its own focus component, activated when CategoryOpen or SortOpen
		// opens it.
		m_PullDownFocusCom = UIFocusableComponent.CreateAndSetFocus(list.ToArray(), UIFocusableComponent.OperationMode.Cursor, this.gameObject);
		m_CategoryGrid.Reposition();
	}

	/// <summary>
	/// ソートを生成します。
	/// </summary>
	public void CreateSortBar(){
		List<GameObject> list = new List<GameObject>();
		var prefab = (GameObject)Resources.Load( "ui/ItemBag/PullDownBar" );
		int ctrl_num = m_SortBarArray.Length;
		for( int i = 0 ; i < ctrl_num ; i++ ){
			m_SortBarArray[i] = CommonApiBase.CreatePreUI( prefab, m_SortGrid.transform ).GetComponent<CategoryBar>();
			m_SortBarArray[i].CategoryNo = i;
			m_SortBarArray[i].CategoryName = m_SortNames[i];
			m_SortBarArray[i].transform.parent = m_SortGrid.transform;
			m_SortBarArray[i].transform.localPosition = Vector3.zero;
			m_SortBarArray[i].transform.localScale = Vector3.one;
			m_SortBarArray[i].eventReceiver = gameObject;
			m_SortBarArray[i].callWhenSelected = SORT_BAR_EVENT_METHOD_NAME;
			list.Add(m_SortBarArray[i].gameObject);
		}

		m_SortPullDownForcusCom = UIFocusableComponent.CreateAndSetFocus(list.ToArray(), UIFocusableComponent.OperationMode.Cursor, this.gameObject);
		m_SortGrid.Reposition();
	}

	/// <summary>
	/// カテゴリをソートをする
	/// </summary>
	private void CategorySort(CategoryBar bar){
		m_CategoryButtonLabel.text = bar.CategoryName;
		CategoryOpen();
		if (m_useNewFilterSort) {
			// The filter entry switches the display kind first and opens the filter window; the
			// list is rebuilt when that window returns.
			if (bar.CategoryNo == (int)ItemKind.SORT_FILTER) {
				m_NowDispKind = ItemKind.SORT_FILTER;
				SortFilterClick();
			} else {
				ChangeCategory((ItemKind)bar.CategoryNo);
			}
		} else {
			ChangeCategory((ItemKind)bar.CategoryNo);
		}
	}

	// ソートを変更
	private void SelectSortBar( CategoryBar bar ){
		m_SortButtonLabel.text = bar.CategoryName;
		SortOpen();
		ChangeSort( (SortFilterUtil.SortKind)bar.CategoryNo );
	}

	/// <summary>
	/// 開けるか閉じる
	/// </summary>
	public void CategoryOpen(){
		// Toggles open or closed; the full-screen collider's enabled state records which way it
		// went.
		m_TweenScale.gameObject.SetActive(true);
		m_TweenScale.Toggle();

		if( m_CategoryFullCollider.enabled == false ){
			m_PullDownFocusCom.gameObject.SetActive(true);
			UIFocusManager.RequestFocus(m_PullDownFocusCom);
			m_CategoryFullCollider.enabled = true;
			// While a pulldown is open the bar camera drops behind it and only receives layer 0
			// events, so the bar list ignores input.
			m_BarScrollCamera.depth = 0;
			m_BarScrollUICamera.eventReceiverMask = 1;
		} else {
			m_PullDownFocusCom.gameObject.SetActive(false);
			m_CategoryFullCollider.enabled = false;


			// The bar camera gets its depth and UI mask back only when the sort pulldown is closed
			// as well.
			if( m_SortFullCollider.enabled == false ){
				m_BarScrollCamera.depth = 5;
				m_BarScrollUICamera.eventReceiverMask = ( 1 << AvabelLayerMask.inst.UI );
			}
		}


	}


	/// <summary>
	/// ソートを開けるか閉じる
	/// </summary>
	public void SortOpen(){
		m_SortTweenScale.gameObject.SetActive(true);
		m_SortTweenScale.Toggle();

		// Mirrors CategoryOpen for the sort pulldown, sharing the same bar camera settings.
		if(m_SortFullCollider.enabled == false){
			m_SortPullDownForcusCom.gameObject.SetActive(true);
			UIFocusManager.RequestFocus(m_SortPullDownForcusCom);
			m_SortFullCollider.enabled = true;
			m_BarScrollCamera.depth = 0;
			m_BarScrollUICamera.eventReceiverMask = 1;
		} else {
			m_SortPullDownForcusCom.gameObject.SetActive(false);
			m_SortFullCollider.enabled = false;

			if( m_CategoryFullCollider.enabled == false ){
				m_BarScrollCamera.depth = 5;
				m_BarScrollUICamera.eventReceiverMask = ( 1 << AvabelLayerMask.inst.UI );
			}
		}
	}

	public override void OnChildClick( GameObject component ){
		// Child buttons are told apart by their GameObject names.
		switch( component.name ){
			case "CloseButton":
				// In a slot mode the close button leaves the mode instead of closing the window.
				if( m_WindowMode == ItemDetailWindow.ItemDetailWindowMode.Normal ){
					Close();
				} else {
					ChangeWindowMode( ItemDetailWindow.ItemDetailWindowMode.Normal, 0 );
					m_ItemDetailWindow.ChangeWindowMode( ItemDetailWindow.ItemDetailWindowMode.Normal );
				}
				break;

			case "HelpBookButton": {
					if (!m_isUpdateInfo && !m_ItemDetailWindow.IsUseClick) {
						OnClickHelpBook();
					}
					break;
				}

			case "ShopButton":
				// Both windows are hidden while the purchase flow runs. A successful AC purchase
				// hands the bought bag to the detail window's use task with count 1; a cancel at
				// either step shows both windows again in Normal mode.
				if( !AvabelSetting.Instance.GetDataOnPlatform().IgnoreACShop ) {
					gameObject.SetActive(false);
					CommonUtilBase.SetChildActiveRecursively( m_ItemDetailWindow.gameObject, false );
					BagItemBuySelectWindow.Create( ( _res, _item_no ) => {
						if( _res ){
							AcShopItemBuyMenu.Create( ( _ac_res, _ac_bag ) => {
								if( _ac_res ){
									m_ItemDetailWindow.StartCoroutine( m_ItemDetailWindow.ItemUseTask( _ac_bag, 1 ) );
								} else {
									gameObject.SetActive(true);
									CommonUtilBase.SetChildActiveRecursively( m_ItemDetailWindow.gameObject, true );
									m_ItemDetailWindow.ChangeWindowMode( ItemDetailWindow.ItemDetailWindowMode.Normal );
								}
							}, _item_no, IndividualWebItemBuyDialog.ProductSituationCodeType.inventory_expand, StringTable.GetStringTable(2712) );
						} else {
							gameObject.SetActive(true);
							CommonUtilBase.SetChildActiveRecursively(m_ItemDetailWindow.gameObject, true);
							m_ItemDetailWindow.ChangeWindowMode(ItemDetailWindow.ItemDetailWindowMode.Normal);
						}
					}, StringTable.GetStringTable(2712), string.Empty );
				}
				break;

			// カテゴリ
			case "CategoryButton":
				// Each pulldown button is ignored while the other pulldown is open.
				if( m_SortFullCollider.enabled )return;
				CategoryOpen();
				break;
			case "CategoryCollider":
				// トゥイーン動いてるときは閉じない
				if (m_TweenScale.enabled) {
					return;
				}
				CategoryOpen();
				break;

			// ソート
			case "SortButton":
				if( m_CategoryFullCollider.enabled )return ;
				SortOpen();
				break;
			case "SortCollider":
				// トゥイーン動いてるときは閉じない
				if (m_SortTweenScale.enabled) {
					return;
				}
				SortOpen();
				break;
		}
	}

	void OnClickHelpBook() {
		if (helpBookElement == null) {
			return;
		}
		// Whether the detail window was shown is saved so it is shown again only in that case when
		// help closes.
		bool withDetailActive = m_ItemDetailWindow.gameObject.activeInHierarchy;
		
		m_ItemDetailWindow.gameObject.SetActive(false);
		this.gameObject.SetActive(false);
		var helpWindow = HelpContentExec.Create((res) => {
			this.gameObject.SetActive(true);
			if (withDetailActive) {
				m_ItemDetailWindow.gameObject.SetActive(true);
			}
		}, helpBookElement);

	}


	/// <summary>
	/// Hides both windows while the name-search filter window is open and applies its returned
	/// settings on close.
	/// </summary>
	public void SortFilterClick() {
		this.gameObject.SetActive(false);
		m_ItemDetailWindow.gameObject.SetActive(false);
		ItemSortFilterWindow.CreateNameSearch((ret) => {
			this.gameObject.SetActive(true);
			m_ItemDetailWindow.gameObject.SetActive(true);
			ChangeSortFilter(ret);
		}, m_sortFilterSettings, SortFilterUtil.ItemSortFilterUI.Bag);
	}

	/// <summary>
	/// Stores the new settings, rebuilds the list from them, restarts at page 1 and clears the
	/// selection before redrawing.
	/// </summary>
	private void ChangeSortFilter(ItemSortFilterWindow.SortFilterSettings settings) {
		m_sortFilterSettings = settings;
		m_CategoryButtonLabel.text = SortFilterUtil.GetCategoryLabelText(m_sortFilterSettings);

		CreateFilterList();

		// ページングのカウント
		m_BarPageCtrl.CalcMaxPage(m_SelectList.Count, MAX_BAR_COUNT);
		m_BarPageCtrl.NowPage = 1;

		// 詳細がオープンしていたら閉じる
		if (m_SelectBar != null) {
			m_SelectBar.ChangeColor(false);
		}
		m_SelectBar = null;
		m_SelectBag = null;

		UpdateBar();
	}

	/// <summary>
	/// Wraps every ALL bag with its index and master element, lets SortFilterUtil filter and order
	/// them, then unwraps the bags stored as metadata and applies the current sort kind.
	/// </summary>
	private void CreateFilterList() {
		List<InventoryListResponsePacket.Bag> tempItemList = new List<InventoryListResponsePacket.Bag>();
		tempItemList.AddRange(m_ItemDic[ItemKind.ALL]);

		List<SortFilterUtil.SortItemInfo> allItemList = new List<SortFilterUtil.SortItemInfo>();
		foreach (var item in tempItemList) {
			allItemList.Add(new SortFilterUtil.SortItemInfo(item.index, item.itemElement, item));
		}

		SortFilterUtil.ExecFilterSort(ref allItemList, m_sortFilterSettings);

		m_SelectList = new List<InventoryListResponsePacket.Bag>();
		foreach (var item in allItemList) {
			var _item = item.metaData as InventoryListResponsePacket.Bag?;
			// Entries whose metadata is not a Bag are dropped.
			if (_item != null) {
				m_SelectList.Add(_item.Value);
			}
		}

		SortFilterUtil.ExecSortItem(ref m_SelectList, m_NowSortKind);
	}


	/// <summary>
	/// PlayerPrefs key written in Close and read in Start.
	/// </summary>
	const string SORT_SETTING_KEY = "ItemBagSortSetting";


	private void Close() {
		// 出て行くとき用～
		CommonUtilBase.DeleteConnectDialog();

		// Hands the final item list and equip state to the shortcut manager before the window goes
		// away.
		ShortCutManager.m_inst.AllItemUpdate(m_ItemDic[ ItemKind.ALL ], m_EQListPacket);

		// ソートの設定を保存
		PlayerPrefs.SetInt( SORT_SETTING_KEY, (int)m_NowSortKind );

		CommonApi.ActionInspectionNotifyStart();
		// The caller is notified before both objects are destroyed, so it runs while the window
		// still exists.
		m_Result( GameConstants.WindowResult.CANCEL );
		DestroyImmediate( m_ItemDetailWindow.gameObject );
		DestroyImmediate( gameObject );
	}

	/// <summary>
	/// The back key follows the same rule as the close button.
	/// </summary>
	public override void OnBackKey() {
		if (m_WindowMode == ItemDetailWindow.ItemDetailWindowMode.Normal) {
			Close();
		} else {
			ChangeWindowMode(ItemDetailWindow.ItemDetailWindowMode.Normal, 0);
			m_ItemDetailWindow.ChangeWindowMode(ItemDetailWindow.ItemDetailWindowMode.Normal);
		}
	}

 	/// <summary>
 	/// Normal restores the saved page and list and returns true. Other modes return false and
 	/// change nothing but the help button when no item fits, and need a current selection because
 	/// m_SelectBag.Value is read.
 	/// </summary>
 	public bool ChangeWindowMode(ItemDetailWindow.ItemDetailWindowMode windowMode, int slotAttachItemNo) {
		if (windowMode == ItemDetailWindow.ItemDetailWindowMode.Normal) {
			m_TitleLabel.text = StringTable.GetStringTable(213);
			m_CloseButtonLabel.text = StringTable.GetStringTable(225);
			m_SelectBag = m_TempSelectBag;
			// The page saved on entering the slot mode is restored and the saved value reset to 0.
			m_BarPageCtrl.NowPage = m_TempPage;
			m_TempPage = 0;
			m_CategoryButtonObj.GetComponent<Collider>().enabled = true;
			m_CategoryButtonBack.color = Color.white;
			m_CategoryButtonLabel.color = Color.white;

			// ACショップ
			CommonUtilBase.SetActiveRecursively(m_ShopButtonObj, true);
            m_CloseButtonObj.transform.localPosition = m_CloseButtonLocalInitPos;

			if (m_ShopButtonObj != null && AvabelSetting.Instance.GetDataOnPlatform().IgnoreACShop) {
	            CommonUtilBase.SetActiveRecursively(m_ShopButtonObj, false);
	        }

			m_WindowMode = windowMode;

			if (m_useNewFilterSort) {
				if (m_NowDispKind == ItemKind.SORT_FILTER) {
					CreateFilterList();
					m_CategoryButtonLabel.text = SortFilterUtil.GetCategoryLabelText(m_sortFilterSettings);
				}
				else {
					// The category list is used again as it stands, without re-sorting.
					m_SelectList = m_ItemDic[m_NowDispKind];
				}
			} else {
				m_SelectList = m_ItemDic[m_NowDispKind];
			}
			m_BarPageCtrl.CalcMaxPage(m_SelectList.Count, MAX_BAR_COUNT);
			if(m_SelectBar!=null){
				m_SelectBar.ChangeColor( false );
			}
			m_SelectBar = null;
			m_SelectBag = null;
			// UpdateBar clicks a bar, so m_SelectBag is set again unless the list is empty; only
			// then is the scroll reset instead of restored.
			UpdateBar();

			if (!m_SelectBag.HasValue) {
				m_ScrollBarPanel.ScrollReset();
			}
			else {
				m_ScrollBarPanel.draggablePanel.transform.localPosition = m_TempScrollPos;
				m_ScrollBarPanel.draggablePanel.panel.clipRange = m_TempScrollClip;
			}

			if (helpBookElement != null) {
				m_helpBookButton.SetActive(true);
			}
			return true;
		}

		m_helpBookButton.SetActive(false);

		// The target list is built before any state changes, so an empty result leaves the window
		// as it was.
		List<InventoryListResponsePacket.Bag> targetList = CreateSlotTargetItemList(windowMode, slotAttachItemNo);
		if (targetList == null || targetList.Count == 0) {
			return false;
		}

		m_WindowMode = windowMode;
		m_CategoryButtonObj.GetComponent<Collider>().enabled = false;
		m_CategoryButtonBack.color = NON_SELECT_BUTTON_COLOR;
		m_CategoryButtonLabel.color = NON_SELECT_BUTTON_COLOR;

		// ACショップ
		CommonUtilBase.SetActiveRecursively(m_ShopButtonObj, false);
		// With the shop button hidden, the close button is centred at x = 0.
		Vector3 close_pos = m_CloseButtonObj.transform.localPosition;
		close_pos.x = 0f;
		m_CloseButtonObj.transform.localPosition = close_pos;

		m_CloseButtonLabel.text = StringTable.GetStringTable(2);
		// Selection, page and scroll are saved for the return to Normal.
		m_TempSelectBag = m_SelectBag.Value;
		m_TempPage = m_BarPageCtrl.NowPage;
		m_TempScrollPos = m_ScrollBarPanel.draggablePanel.transform.localPosition;
		m_TempScrollClip = m_ScrollBarPanel.draggablePanel.panel.clipRange;

		switch (windowMode) {
		case ItemDetailWindow.ItemDetailWindowMode.SlotAttachItem:
			m_TitleLabel.text = StringTable.GetStringTable(227);
			break;
		case ItemDetailWindow.ItemDetailWindowMode.SlotDetachItem:
			m_TitleLabel.text = StringTable.GetStringTable(228);
			break;
		case ItemDetailWindow.ItemDetailWindowMode.SlotUnLockItem:
			m_TitleLabel.text = StringTable.GetStringTable(229);
			break;
		}

		m_SelectBag = null;
		m_BarPageCtrl.NowPage = 1;
		m_BarPageCtrl.CalcMaxPage(targetList.Count, MAX_BAR_COUNT);
		m_SelectList = targetList;
		UpdateBar();
		return true;
	}

	/// <summary>
	/// Normal mode returns null. Other modes return the weapons, then the armor, whose slots suit
	/// the mode. Every listed weapon and armor must have cached details.
	/// </summary>
	private List<InventoryListResponsePacket.Bag> CreateSlotTargetItemList(ItemDetailWindow.ItemDetailWindowMode windowMode, int slotAttachItemNo) {
		if (windowMode == ItemDetailWindow.ItemDetailWindowMode.Normal) {
			if (helpBookElement != null) {
				m_helpBookButton.SetActive(true);
			}
			return null;
		}

		m_helpBookButton.SetActive(false);

		List<InventoryListResponsePacket.Bag> tempList = new List<InventoryListResponsePacket.Bag>();
		ItemElement slotAttachItemEle = GlobalResources.instance.itemData.find(slotAttachItemNo);

		#region 対象品(武器)を追加
		foreach (InventoryListResponsePacket.Bag weaponBag in m_ItemDic[ItemKind.WEAPON]) {
			CommonUtilBase.WeaponUniqueInfos weaponInfo = m_WeaponUniqueInfoList[weaponBag.itemUniqueNo];
			// Only items whose packet has slots at all are considered; filled slots are those with
			// an item number above zero.
			if (weaponInfo.wepPacket != null && weaponInfo.wepPacket.slot_cap > 0) {
				int attachItemCnt = 0;
				foreach (int itemNo in weaponInfo.wepPacket.slot_item_no) {
					if (itemNo > 0) {
						attachItemCnt++;
					}
				}

				if (windowMode == ItemDetailWindow.ItemDetailWindowMode.SlotAttachItem) {
					// Attach needs an opened slot still free: slot_cnt 2 with 1 filled passes, 2
					// with 2 filled does not.
					if (weaponInfo.wepPacket.slot_cnt <= attachItemCnt) {
						continue;
					}
					ItemElement weaponEle = GlobalResources.instance.itemData.find(weaponBag.itemNo);
					if (weaponEle.slot_cap <= 0) {
						continue;
					}
					if (!CheckSlotItemAttachType(slotAttachItemEle, weaponEle)) {
						continue;
					}
					tempList.Add(weaponBag);
				}
				else if (windowMode == ItemDetailWindow.ItemDetailWindowMode.SlotDetachItem) {
					// Detach needs at least one filled slot, and a tool with generalValue1 above
					// zero limits it to items whose equip level is not above that value.
					if (attachItemCnt == 0) {
						continue;
					}
					ItemElement weaponEle = GlobalResources.instance.itemData.find(weaponBag.itemNo);
					if (weaponEle.slot_cap <= 0) {
						continue;
					}
					if (slotAttachItemEle.generalValue1 > 0 && weaponEle.equipLv > slotAttachItemEle.generalValue1) {
						continue;
					}
					tempList.Add(weaponBag);
				}
				else if (windowMode == ItemDetailWindow.ItemDetailWindowMode.SlotUnLockItem) {
					// Unlock needs unopened capacity: slot_cnt 2 of slot_cap 3 passes, and the
					// same level limit applies.
					if (weaponInfo.wepPacket.slot_cnt >= weaponInfo.wepPacket.slot_cap) {
						continue;
					}

					ItemElement weaponEle = GlobalResources.instance.itemData.find(weaponBag.itemNo);
					if (weaponEle.slot_cap <= 0) {
						continue;
					}
					if (slotAttachItemEle.generalValue1 > 0 && weaponEle.equipLv > slotAttachItemEle.generalValue1) {
						continue;
					}
					tempList.Add(weaponBag);
				}
			}
		}
		#endregion

		#region 対象品(防具)を追加
		// Same three rules for armor, using the armor packet and master data.
		foreach (InventoryListResponsePacket.Bag clothBag in m_ItemDic[ItemKind.CLOTH]) {
			CommonUtilBase.ClothUniqueInfos clothInfo = m_ClothUniqueInfoList[clothBag.itemUniqueNo];
			if (clothInfo.clothPacket != null && clothInfo.clothPacket.slot_cap > 0) {
				int attachItemCnt = 0;
				foreach (int itemNo in clothInfo.clothPacket.slot_item_no) {
					if (itemNo > 0) {
						attachItemCnt++;
					}
				}

				if (windowMode == ItemDetailWindow.ItemDetailWindowMode.SlotAttachItem) {
					if (clothInfo.clothPacket.slot_cnt <= attachItemCnt) {
						continue;
					}
					ItemElement clothEle = GlobalResources.instance.itemData.find(clothBag.itemNo);
					if (clothEle.slot_cap <= 0) {
						continue;
					}
					if (!CheckSlotItemAttachType(slotAttachItemEle, clothEle)) {
						continue;
					}
					tempList.Add(clothBag);
				}
				else if (windowMode == ItemDetailWindow.ItemDetailWindowMode.SlotDetachItem) {
					if (attachItemCnt == 0) {
						continue;
					}
					ItemElement clothEle = GlobalResources.instance.itemData.find(clothBag.itemNo);
					if (clothEle.slot_cap <= 0) {
						continue;
					}
					if (slotAttachItemEle.generalValue1 > 0 && clothEle.equipLv > slotAttachItemEle.generalValue1) {
						continue;
					}
					tempList.Add(clothBag);
				}
				else if (windowMode == ItemDetailWindow.ItemDetailWindowMode.SlotUnLockItem) {
					if (clothInfo.clothPacket.slot_cnt >= clothInfo.clothPacket.slot_cap) {
						continue;
					}

					ItemElement clothEle = GlobalResources.instance.itemData.find(clothBag.itemNo);
					if (clothEle.slot_cap <= 0) {
						continue;
					}
					if (slotAttachItemEle.generalValue1 > 0 && clothEle.equipLv > slotAttachItemEle.generalValue1) {
						continue;
					}
					tempList.Add(clothBag);
				}
			}
		}
		#endregion

		return tempList;
	}

	/// <summary>
	/// Looks up both master entries by item number and applies the type table below.
	/// </summary>
	private bool CheckSlotItemAttachType(int slotAttachItemNo, InventoryListResponsePacket.Bag bag) {
		ItemElement itemEle = GlobalResources.instance.itemData.find(bag.itemNo);
		ItemElement slotAttachItemEle = GlobalResources.instance.itemData.find(slotAttachItemNo);
		return CheckSlotItemAttachType(slotAttachItemEle, itemEle);
	}

	/// <summary>
	/// Weapons take ALL or WEAPON tools. Head, top body and under body each take ALL, ARMOR and
	/// their own type, and both body parts also take BODY. Level stones take ALL, ARMOR or
	/// Gem_LvStone. Anything else gives false.
	/// </summary>
	private bool CheckSlotItemAttachType(ItemElement slotAttachItemEle, ItemElement itemEle) {
		bool returnValue = false;
		if (itemEle.itemKind == (int)ItemElementBase.NewItemKind.WEAPON) {
			if (slotAttachItemEle.itemsubKind == (int)ItemElementBase.NewItemSubKind.SLOT_ATTACH_ALL ||
				slotAttachItemEle.itemsubKind == (int)ItemElementBase.NewItemSubKind.SLOT_ATTACH_WEAPON) {
				returnValue = true;
			}
		}
		else if (itemEle.itemsubKind == (int)ItemElementBase.NewItemSubKind.HEAD) {
			if (slotAttachItemEle.itemsubKind == (int)ItemElementBase.NewItemSubKind.SLOT_ATTACH_ALL ||
				slotAttachItemEle.itemsubKind == (int)ItemElementBase.NewItemSubKind.SLOT_ATTACH_ARMOR ||
				slotAttachItemEle.itemsubKind == (int)ItemElementBase.NewItemSubKind.SLOT_ATTACH_HEAD) {
				returnValue = true;
			}
		}
		else if (itemEle.itemsubKind == (int)ItemElementBase.NewItemSubKind.TOP_BODY) {
			if (slotAttachItemEle.itemsubKind == (int)ItemElementBase.NewItemSubKind.SLOT_ATTACH_ALL ||
				slotAttachItemEle.itemsubKind == (int)ItemElementBase.NewItemSubKind.SLOT_ATTACH_ARMOR ||
				slotAttachItemEle.itemsubKind == (int)ItemElementBase.NewItemSubKind.SLOT_ATTACH_BODY ||
				slotAttachItemEle.itemsubKind == (int)ItemElementBase.NewItemSubKind.SLOT_ATTACH_TOP_BODY) {
				returnValue = true;
			}
		}
		else if (itemEle.itemsubKind == (int)ItemElementBase.NewItemSubKind.UNDER_BODY) {
			if (slotAttachItemEle.itemsubKind == (int)ItemElementBase.NewItemSubKind.SLOT_ATTACH_ALL ||
				slotAttachItemEle.itemsubKind == (int)ItemElementBase.NewItemSubKind.SLOT_ATTACH_ARMOR ||
				slotAttachItemEle.itemsubKind == (int)ItemElementBase.NewItemSubKind.SLOT_ATTACH_BODY ||
				slotAttachItemEle.itemsubKind == (int)ItemElementBase.NewItemSubKind.SLOT_ATTACH_UNDER_BODY) {
				returnValue = true;
			}
		}
		else if (itemEle.itemsubKind == (int)ItemElementBase.NewItemSubKind.LevelStone) {
			if (slotAttachItemEle.itemsubKind == (int)ItemElementBase.NewItemSubKind.SLOT_ATTACH_ALL ||
				slotAttachItemEle.itemsubKind == (int)ItemElementBase.NewItemSubKind.SLOT_ATTACH_ARMOR ||
				slotAttachItemEle.itemsubKind == (int)ItemElementBase.NewItemSubKind.Gem_LvStone) {
				returnValue = true;
			}
		}
		return returnValue;
	}

	/// <summary>
	/// Already cached items are neither fetched nor counted again, which keeps the counter equal to
	/// the number of entries the dictionary will hold.
	/// </summary>
	private void GetWeaponUniqueInfoExec(ref InventoryListResponsePacket.Bag item) {
		// 集め済アイテムはなにもしない
		if (m_WeaponUniqueInfoList.ContainsKey(item.itemUniqueNo)) {
			return;
		}

		StartCoroutine(CommonUtil.GetWeaponUniqueInfo(item, (weapon) => {
			// Keyed by the unique number from the returned packet; the counter was already raised
			// when the coroutine started.
			m_WeaponUniqueInfoList.Add(weapon.wepPacket.inUniqueNo, weapon);
		}));
		m_UniqueInfoNum++;
	}

	private void GetClothUniqueInfoExec(ref InventoryListResponsePacket.Bag item) {
		if (m_ClothUniqueInfoList.ContainsKey(item.itemUniqueNo)) {
			return;
		}

		StartCoroutine(CommonUtil.GetClothUniqueInfo(item, (cloth) => {
			m_ClothUniqueInfoList.Add(cloth.clothPacket.inUniqueNo, cloth);
		}));
		m_UniqueInfoNum++;
	}

	/// <summary>
	/// True once both dictionaries together hold at least as many entries as fetches were
	/// requested.
	/// </summary>
	private bool CheckGetUniqueInfoComplete() {
		return m_WeaponUniqueInfoList.Count + m_ClothUniqueInfoList.Count >= m_UniqueInfoNum;
	}

	/// <summary>
	/// ユニーク情報の削除
	/// フィルター機能用に作成
	/// </summary>
	/// <param name="bag"></param>
	public void DeleteUniqueInfo(ref InventoryListResponsePacket.Bag bag) {
		ItemElement _item = GlobalResources.instance.itemData.find(bag.itemNo);
		if (_item == null) {
			return;
		}

		if (_item.isWeapon) {
			DeleteWeaponUniuqeInfo(ref bag.itemUniqueNo);
		}
		else if (_item.isArmor) {
			DeleteClothUniqueInfo(ref bag.itemUniqueNo);
		}
	}
	/// <summary>
	/// Each removal also lowers the request counter so the completion check stays balanced.
	/// </summary>
	public void DeleteWeaponUniuqeInfo(ref long uniqueID) {
		m_WeaponUniqueInfoList.Remove(uniqueID);
		m_UniqueInfoNum--;
	}
	public void DeleteClothUniqueInfo(ref long uniqueID) {
		m_ClothUniqueInfoList.Remove(uniqueID);
		m_UniqueInfoNum--;
	}

	void SetFocus() {
		// Submitting on a bar moves focus into the detail window at its second target.
		m_FocusCom = UIFocusableComponent.CreateAndSetFocus(GetFocusObjList().ToArray(), UIFocusableComponent.OperationMode.Cursor, this.gameObject);
		m_FocusCom.onSubmitKeyAction = (GameObject obj) => {
			if (null != obj && obj.name == "ItemBar") {
				m_DetailFocusCom.enabled = true;
				m_DetailFocusCom.SelectReset();
				m_DetailFocusCom.SelectObjectWithCheck(item_detail_list[1]);
			}
		};
		m_FocusCom.disableDefaultLRMove = true;
		m_FocusCom.SetCancelButtonChange(m_CloseButtonObj);
		// バーより後ろの対象は既定の移動で無視する
		m_FocusCom.defaultMoveIgnoreCond = (GameObject _selobj) => {
			int index = focusList.IndexOf(_selobj);
			return bar_list_count_end <= index;
		};
		update_button_link();

		// The detail focus is turned off again by cancel, returning control to the list.
		m_DetailFocusCom = UIFocusableComponent.CreateAndSetFocus(GetDetailFocusObjList().ToArray(), UIFocusableComponent.OperationMode.Cursor, this.gameObject);
		m_DetailFocusCom.onCancelKeyAction = () => {
			m_DetailFocusCom.enabled = false;
		};
		m_DetailFocusCom.disableDefaultMove = true;
		m_DetailFocusCom.enableDisabledColMove = true;
		// Manual links over the first five detail targets; each link lists the target followed by
		// four neighbours, so the detail window must supply at least five.
		m_DetailFocusCom.AddItemLinkElem(new UIFocusableItemLinkElem(item_detail_list[0], null, item_detail_list[1], null, null));
		m_DetailFocusCom.AddItemLinkElem(new UIFocusableItemLinkElem(item_detail_list[1], item_detail_list[0], item_detail_list[3], item_detail_list[2], null));
		m_DetailFocusCom.AddItemLinkElem(new UIFocusableItemLinkElem(item_detail_list[2], item_detail_list[0], item_detail_list[4], null, item_detail_list[1]));
		m_DetailFocusCom.AddItemLinkElem(new UIFocusableItemLinkElem(item_detail_list[3], item_detail_list[1], null, item_detail_list[4], null));
		m_DetailFocusCom.AddItemLinkElem(new UIFocusableItemLinkElem(item_detail_list[4], item_detail_list[2], null, null, item_detail_list[3]));
	}

	/// <summary>
	/// Links the page controls to the lowest active bar and wires the header, shop and close
	/// buttons. a_page_ctrl must hold at least two objects.
	/// </summary>
	void update_button_link() {
		if (null == m_FocusCom) {
			return;
		}
		m_FocusCom.ResetItemLinkElem();

		// バーリストの一番上と一番下を置いておく
		GameObject first_bar_obj = null;
		GameObject last_bar_obj = null;
		// Finds the first and last active bars; with three items on a page they are slots 0 and 2.
		foreach (var bar in m_BarList) {
			if (null != bar && null != bar.gameObject && bar.gameObject.activeInHierarchy) {
				if (null == first_bar_obj) {
					first_bar_obj = last_bar_obj = bar.gameObject;
				}
				else {
					last_bar_obj = bar.gameObject;
				}
			}
		}

		// ページ送りボタン
		UIFocusableItemLinkUtility.FormatPageCtrl(m_FocusCom, last_bar_obj, m_ShopButtonObj, a_page_ctrl);
		//  カテゴリのボタン
		m_FocusCom.AddItemLinkElem(new UIFocusableItemLinkElem(m_CategoryButtonObj, m_ShopButtonObj, m_BarList[0].gameObject, m_SortButtonObj, null));
		// ソートのボタン
		m_FocusCom.AddItemLinkElem(new UIFocusableItemLinkElem(m_SortButtonObj, m_ShopButtonObj, m_BarList[0].gameObject, null, m_CategoryButtonObj));

		//  ACショップボタン
		m_FocusCom.AddItemLinkElem(new UIFocusableItemLinkElem(m_ShopButtonObj, a_page_ctrl[1], m_CategoryButtonObj, m_CloseButtonObj, null));
		//  戻るボタン
		m_FocusCom.AddItemLinkElem(new UIFocusableItemLinkElem(m_CloseButtonObj, a_page_ctrl[1], m_CategoryButtonObj, null, m_ShopButtonObj));
	}

	/// <summary>
	/// Selects the first pooled bar as if clicked; an off-mode or unfilled bar is ignored by
	/// ClickBar.
	/// </summary>
	public void SelectFrontBar() {
		if (m_BarList.Count > 0 ) {
			ClickBar(m_BarList[0].gameObject);
		}
	}
}
