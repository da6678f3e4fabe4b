/*
 * Runs a Unity singleton that loads a player's element case data and switches between three
 * sub-menus. CreateNPC or CreateMainMenu destroys any earlier instance, then stores the mode, NPC
 * number and the state to enter after loading. Start runs Init, which does several things in
 * order: it checks that the feature is unlocked, fetches the element case list, the bag and
 * warehouse cost item lists and the added-status, character and item status packets, waits out a
 * short delay after item use, builds the menus and then calls ChangeState. The menus read these
 * lists through array copies and the filter/sort methods. ChangeState's re-init states reload
 * everything through Init and then return to a target state.
 */
using UnityEngine;

using System;

using System.Collections;

using System.Collections.Generic;


public class ElementCaseManager : MonoBehaviour {

	/// <summary>
	/// States taken by ChangeState. Each ReInit state reruns Init without the unlock check and then
	/// enters a plain state: ReInitNpcMain leads to NpcMain, ReInitMainMenuMain to MainMenuMain,
	/// ReInitNpcCaseInItemSelect to NpcElementCaseInItemSelect and ReInitNpcRestoreItemSelect to
	/// NpcRestoreItemSelect.
	/// </summary>
	public enum State {
		None,
		NpcMain,
		NpcElementCaseInItemSelect,
		ReInitNpcCaseInItemSelect,
		NpcRestoreItemSelect,
		ReInitNpcRestoreItemSelect,
		ReInitNpcMain,
		MainMenuMain,
		ReInitMainMenuMain,
		Close,
	};

	/// <summary>
	/// Set only by the two factory methods. CretateMain makes Init hide the main UI and OnDestroy
	/// show it again. It also makes ReleaseCheck use an OK window instead of NPC text.
	/// </summary>
	public enum CreateMode{
		CretateNpc,
		CretateMain,
	};

	/// <summary>
	/// Explicit values 0 to 4; Awake maps every member to a display string in m_CatNameDic.
	/// </summary>
	public enum PullDownCategory{
		ALL = 0,
		WEAPON = 1,
		ARMOR = 2,
		FIX_ELEMENT_SORT = 3,
		SORT_FILTER = 4,
	};

	// 表示要素剤アイテム情報
	public class ElementCaseItemInfo{
		/// <summary>
		/// All four parts start null, so a default-built instance reports isEmpty as true.
		/// </summary>
		public ElementCaseItemInfo(){
			this.ItemElement = null;
			this.Bag = null;
			this.WeaponInfo = null;
			this.ClothInfo = null;
		}
		
		public ElementCaseItemInfo(ItemElement itemElement, InventoryListResponsePacket.Bag? Bag, ItemInfoWeaponResponsePacket WeaponInfo, ItemInfoClothingResponsePacket ClothInfo){
			this.ItemElement = itemElement;
			this.Bag = Bag;
			this.WeaponInfo = WeaponInfo;
			this.ClothInfo = ClothInfo;
		}

		/// <summary>
		/// True only when all four parts are null; an instance holding just a Bag already counts as
		/// non-empty.
		/// </summary>
		public bool isEmpty{
			get{
				return (this.ItemElement == null && this.Bag == null && this.WeaponInfo == null && this.ClothInfo == null);
			}
		}
		public ItemElement ItemElement{
			get;
			set;
		}
		public InventoryListResponsePacket.Bag? Bag{
			get;
			set;
		}
		public ItemInfoWeaponResponsePacket WeaponInfo{
			get; 
			set;
		}
		public ItemInfoClothingResponsePacket ClothInfo{
			get; 
			set;
		}
		
		/// <summary>
		/// Needs Bag to hold a value, because Bag.Value throws InvalidOperationException on a null
		/// Nullable. Weapon details win over clothing details when both are set. When neither is
		/// set, only the fields filled from the bag and arousal_count are set.
		/// </summary>
		public FullItemInfo ToFullItem(){
			FullItemInfo fullItem = new FullItemInfo(this.Bag.Value);
			fullItem.arousal_count = this.Bag.Value.arousal_count;

			if(WeaponInfo != null){
				fullItem.build_lv = WeaponInfo.inUpgradeCount;			// 強化合成のレベル
				fullItem.build_exp = WeaponInfo.Exp;					// 強化合成の経験値
				fullItem.slot_amount = WeaponInfo.slot_cnt;				// 拡張スロット数
				fullItem.slot_capcity = WeaponInfo.slot_cap;			// 拡張スロット数の最大数
				fullItem.extend_item_noS = WeaponInfo.slot_item_no;		// 拡張スロットのアイテムNo
				fullItem.element_item_no = WeaponInfo.element_no;		// 特殊能力のアイテムNo
			}
			else if(ClothInfo != null){
				fullItem.build_lv = ClothInfo.inUpgradeCount;			// 強化合成のレベル
				fullItem.build_exp = ClothInfo.Exp;						// 強化合成の経験値
				fullItem.slot_amount = ClothInfo.slot_cnt;				// 拡張スロット数
				fullItem.slot_capcity = ClothInfo.slot_cap;				// 拡張スロット数の最大数
				fullItem.extend_item_noS = ClothInfo.slot_item_no;		// 拡張スロットのアイテムNo
				fullItem.element_item_no = ClothInfo.element_no;		// 特殊能力のアイテムNo
			}
			return fullItem;
		}

	}

	// 表示要素剤アイテム情報
	public class CostItemInfo{
		/// <summary>
		/// Holds one cost item entry. Every property except Index forwards to the wrapped
		/// ElementCaseItemInfo, so setting one here changes that shared inner object.
		/// </summary>
		public CostItemInfo(){
			ElementCaseItemInfo = new ElementCaseItemInfo();
			Index = 0;
		}
		
		/// <summary>
		/// Always builds a new inner ElementCaseItemInfo, so two entries never share part objects
		/// through this constructor.
		/// </summary>
		public CostItemInfo(int index, ItemElement item, InventoryListResponsePacket.Bag? bag, ItemInfoWeaponResponsePacket wep, ItemInfoClothingResponsePacket cloth){
			ElementCaseItemInfo = new ElementCaseItemInfo(item, bag, wep, cloth);
			Index = index;
		}

		public ElementCaseItemInfo ElementCaseItemInfo{
			get;
			set;
		}

		/// <summary>
		/// A 1-based position among the accepted items of the list that built the entry. It is
		/// passed to SortFilterUtil.SortItemInfo when sorting.
		/// </summary>
		public int Index{
			get;
			set;
		}

		public bool isEmpty{
			get {
				return ElementCaseItemInfo.isEmpty;
			}
		}

		public ItemElement ItemElement{
			get{
				return ElementCaseItemInfo.ItemElement;
			}
			set{
				ElementCaseItemInfo.ItemElement = value;
			}
		}

		public InventoryListResponsePacket.Bag? Bag{
			get{
				return ElementCaseItemInfo.Bag;
			}
			set{
				ElementCaseItemInfo.Bag = value;
			}
		}

		public ItemInfoWeaponResponsePacket WeaponInfo{
			get{
				return ElementCaseItemInfo.WeaponInfo;
			}
			set{
				ElementCaseItemInfo.WeaponInfo = value;
			}
		}

		public ItemInfoClothingResponsePacket ClothInfo{
			get{
				return ElementCaseItemInfo.ClothInfo;
			}
			set{
				ElementCaseItemInfo.ClothInfo = value;
			}
		}

		public FullItemInfo ToFullItem(){
			return ElementCaseItemInfo.ToFullItem();
		} 
	}

	// 表示要素アイテム情報
	public class ElementItemInfo{
		/// <summary>
		/// Holds one element case entry, wrapping ElementCaseItemInfo like CostItemInfo does, plus
		/// the item number.
		/// </summary>
		public ElementItemInfo(){
			ElementCaseItemInfo = new ElementCaseItemInfo();
			ItemNo = 0;
			Index = 0;
		}

		public ElementItemInfo(int itemNo, int index, ItemElement item, InventoryListResponsePacket.Bag? bag, ItemInfoWeaponResponsePacket wep, ItemInfoClothingResponsePacket cloth){
			ElementCaseItemInfo = new ElementCaseItemInfo(item, bag, wep, cloth);
			ItemNo = itemNo;
			Index = index;
		}

		public ElementCaseItemInfo ElementCaseItemInfo{
			get;
			set;
		}

		public int Index{
			get;
			set;
		}
		public int ItemNo{
			get;
			set;
		}

		/// <summary>
		/// Differs from ElementCaseItemInfo.isEmpty because it ignores ItemElement and Bag.
		/// GetElementCaseItemList creates every entry with both detail packets null, so this stays
		/// true until a caller assigns one.
		/// </summary>
		public bool isEmptyItemInfo{
			get{
				return (WeaponInfo == null && ClothInfo == null);
			}
		}

		public ItemElement ItemElement{
			get{
				return ElementCaseItemInfo.ItemElement;
			}
			set{
				ElementCaseItemInfo.ItemElement = value;
			}
		}

		public InventoryListResponsePacket.Bag? Bag{
			get{
				return ElementCaseItemInfo.Bag;
			}
			set{
				ElementCaseItemInfo.Bag = value;
			}
		}

		public ItemInfoWeaponResponsePacket WeaponInfo{
			get{
				return ElementCaseItemInfo.WeaponInfo;
			}
			set{
				ElementCaseItemInfo.WeaponInfo = value;
			}
		}

		public ItemInfoClothingResponsePacket ClothInfo{
			get{
				return ElementCaseItemInfo.ClothInfo;
			}
			set{
				ElementCaseItemInfo.ClothInfo = value;
			}
		}
		
		/// <summary>
		/// Falls back to 0 when no bag is attached, so callers need no Nullable check.
		/// </summary>
		public long itemUniqueNo{
			get{
				return (Bag.HasValue) ? Bag.Value.itemUniqueNo : 0;
			}
		}

		public FullItemInfo ToFullItem(){
			return ElementCaseItemInfo.ToFullItem();
		} 
	}

	// シングルトン
	public static ElementCaseManager inst;

	// 要素剤アイテム選択
	private ElementCaseSelectMenu m_ElementCaseSelectMenu;						
	/// <summary>
	/// Each of these menus is built once in Init and reused by later re-init runs; OnDestroy
	/// destroys their game objects.
	/// </summary>
	private ElementCaseItemSelectMenu m_ElementCaseItemSelectMenu;				
	private ElementCaseItemRestoreMenu m_ElementCaseItemRestoreMenu;				

	// 要素剤アイテム上限 
	private int m_elementItemListCapacity = 0;
	
	// 待機金額リスト
	private List<CostItemInfo> m_bagCostItemList = new List<CostItemInfo>();
	/// <summary>
	/// ToArray gives a new array on each access, so callers cannot change the list itself. The
	/// CostItemInfo elements are shared references, though, and changes to them do show.
	/// </summary>
	public CostItemInfo[] BagCostItemList{
		get{
			return m_bagCostItemList.ToArray();
		}
	}
		
	/// <summary>
	/// Filled by GetCostItemListInWareHouse; unlike the bag list it keeps equipped items, since no
	/// equip check runs there.
	/// </summary>
	private List<CostItemInfo> m_warehouseCostItemList = new List<CostItemInfo>();
	public CostItemInfo[] WareHouseCostItemList{
		get{
			return m_warehouseCostItemList.ToArray();
		}
	}
	
	// 要素剤のリスト
	private List<ElementItemInfo> m_elementItemList = new List<ElementItemInfo>();
	/// <summary>
	/// A fresh array on each access. OpenMessageCheck reads its Length, so it has to run after
	/// GetElementCaseItemList.
	/// </summary>
	public ElementItemInfo[] ElementItemList{
		get{
			return m_elementItemList.ToArray();
		}
	}
	/// <summary>
	/// Set from the ListupElementCaseStart callback and 0 until the first fetch finishes.
	/// </summary>
	public int ElementItemListCapacity{
		get{
			return m_elementItemListCapacity;
		}
	}

	// マスター情報
	private ChrStatResponsePacket m_chrStatPacket;
	public ChrStatResponsePacket ChrStatPacket{
		get{
			return m_chrStatPacket;
		}
	}
	
	// ステータス情報
	private GetItemStatusInfoListResponse m_itemStatusListPacket;
	public GetItemStatusInfoListResponse ItemStatusListPacket{
		get{
			return m_itemStatusListPacket;
		}
	}

	// 追加ステータス情報
	private ElementCaseGetAddStatusResponse m_addStatusPacket;

	// パターン区分
	private CreateMode m_createMode = CreateMode.CretateNpc;

	// ステート
	private State m_initAfterState = State.None;
	/// <summary>
	/// 0 in main menu mode; ReleaseCheck only shows NPC text when this is above 0.
	/// </summary>
	private int m_npcNo = 0;

	// 合成に使われるアイテムのユニークID
	public long CostItemUniqueID{
		get{
			return m_costBag.itemUniqueNo;
		}
	}

	// 選択されたエレメントアイテム(with mode eq shinka)
	private ElementItemInfo m_selectElementItem = null;
	/// <summary>
	/// Set by the callback that Init passes to ElementCaseSelectMenu.Create; stays null until that
	/// menu reports a choice.
	/// </summary>
	public ElementItemInfo SelectElementItem{
		get{
			return m_selectElementItem;
		}
	}

	// 終了時に呼ぶコールバック system.action<bool>
	private Action<bool> m_Result = null;
	// コールバック時に返す値
	private bool m_return = true;

	private InventoryListResponsePacket.Bag m_costBag;

	// 新フィルターソート使用フラグ
	private bool m_useNewFilterSort = true;
	/// <summary>
	/// Fixed once in Awake and not changed afterwards.
	/// </summary>
	public bool IsUseNewFilterSort{
		get {
			return m_useNewFilterSort;
		}
	}

	// カテゴリー名
	private CompactDictionary<PullDownCategory, string> m_CatNameDic = null;
	/// <summary>
	/// Built in Awake with one entry per PullDownCategory, so it exists before Start and before any
	/// menu is created.
	/// </summary>
	public CompactDictionary<PullDownCategory, string> CatNameDic{
		get{
			return m_CatNameDic;
		}
	}

	// 表示数
	public static int DISP_MAX = 5;

	// プリザーブ開始時間
	private DateTime m_expandItemUseTime;
	/// <summary>
	/// Init waits until 3 seconds after this time before building the menus. The default DateTime
	/// from Awake lies far in the past, so no wait happens until a caller sets it.
	/// </summary>
	public DateTime ExpandItemUseTime {
		get {
			return m_expandItemUseTime;
		}
		set {
			m_expandItemUseTime = value;
		}
	}

	// UI生成時に使うメッセージ
	private readonly byte TEXT_LOCK_UI = 3;
	/// <summary>
	/// Passed with the NPC number to npcTextData.GetText in ReleaseCheck; TEXT_LOCK_UI is used
	/// before unlock and TEXT_UNLOCK_UI after.
	/// </summary>
	private readonly byte TEXT_UNLOCK_UI = 4;
	/// <summary>
	/// PlayerPrefs key prefix. The player number is appended, so each character keeps its own flag,
	/// e.g. player 12 uses "ElementCaseOpen12".
	/// </summary>
	private readonly string ELEMENTCASE_OPEN_MSG = "ElementCaseOpen";

	// 再初期化フラグ
	private bool isReInitElement = false;
	/// <summary>
	/// Both flags are set by the ReInit select states and cleared right after ChangeState passes
	/// them to a menu's InitInfo, so only the first entry after a reload sees true.
	/// </summary>
	private bool isReInitRestore = false;

	/// <summary>
	/// 要素変換UI生成(NPC用)
	/// </summary>
	/// <param name="npcNo">Npc no.</param>
	public static ElementCaseManager CreateNPC(int npcNo){
		// Unity's Destroy is deferred, so the old instance's OnDestroy runs after inst already
		// points at the new one. Its inst == this check then fails and leaves the new reference
		// alone, but it still fires its own result callback.
		if (inst != null) {
			Destroy (inst.gameObject);
		}

		// The prefab is created here and its Awake runs now, before the mode and NPC fields below
		// are set. Start runs later, so it sees them.
		GameObject obj = CommonApiBase.CreateUi (GameConstants.UI_ROOT_PATH, "ui/ElementCase/ElementCaseManager");
		inst = obj.GetComponent<ElementCaseManager> ();
		inst.m_createMode = CreateMode.CretateNpc;
		// Read by Start once Init finishes, so this decides the first screen shown.
		inst.m_initAfterState = State.NpcMain;
		inst.m_npcNo = npcNo;
		return inst;
	}

	/// <summary>
	/// 要素変換UI生成(メインメニュー用)
	/// </summary>
	public static ElementCaseManager CreateMainMenu(){
		if (inst != null) {
			Destroy (inst.gameObject);
		}
		
		GameObject obj = CommonApiBase.CreateUi (GameConstants.UI_ROOT_PATH, "ui/ElementCase/ElementCaseManager");
		inst = obj.GetComponent<ElementCaseManager> ();
		inst.m_createMode = CreateMode.CretateMain;
		inst.m_initAfterState = State.MainMenuMain;
		inst.m_npcNo = 0;
		return inst;
	}

	/// <summary>
	/// 初期化
	/// </summary>
	void Awake(){
		// Awake runs inside CreateUi, before the factory assigns mode or NPC number, so only
		// mode-independent setup belongs here.
		m_useNewFilterSort = SortFilterUtil.IsEnableUseNewFilterSort (GameConstants.USE_NEW_SORT_FILTER_CRYSTAL_CASE);

		// カテゴリー名
		m_CatNameDic = new CompactDictionary<PullDownCategory, string>();
		m_CatNameDic.Add(PullDownCategory.ALL, StringTable.GetStringTable(StringTable.TableData.ITEM_KIND_ALL));
		m_CatNameDic.Add(PullDownCategory.WEAPON, StringTable.GetStringTable(StringTable.TableData.ITEM_KIND_WEAPON));
		m_CatNameDic.Add(PullDownCategory.ARMOR, StringTable.GetStringTable(StringTable.TableData.ITEM_KIND_ARMOR));
		m_CatNameDic.Add(PullDownCategory.FIX_ELEMENT_SORT, StringTable.GetStringTable(StringTable.TableData.CRYSTAL_CASE_SORT));	
		m_CatNameDic.Add(PullDownCategory.SORT_FILTER, StringTable.GetStringTable(StringTable.TableData.ITEM_KIND_SORT_FILTER));	

		// プリザーブ開始時間比較用
		m_expandItemUseTime = new DateTime();
	}
	
	/// <summary>
	/// スタート
	/// </summary>
	void Start () {
		// 遷移開始
		StartCoroutine(Init(delegate() {
			// The callback goes through the static inst, not this; it runs only if Init gets past
			// the unlock check.
			inst.ChangeState(m_initAfterState);
		}, true));
	}

	void OnDestroy(){

		// Clears the singleton only if it still points here, so destroying a replaced instance
		// cannot null out its successor.
		if (inst == this) {
			inst = null;
		}

		if(m_ElementCaseSelectMenu != null){
			Destroy(m_ElementCaseSelectMenu.gameObject);
		}
		if(m_ElementCaseItemSelectMenu != null){
			Destroy(m_ElementCaseItemSelectMenu.gameObject);
		}
		if(m_ElementCaseItemRestoreMenu != null){
			Destroy(m_ElementCaseItemRestoreMenu.gameObject);
		}
		// Undoes the hiding of the main UI that Init does in main menu mode.
		if(m_createMode == CreateMode.CretateMain){
			UIManager.MainUIVisible = true;
		}
		
		// 終了時コールバック返却
		if (m_Result != null) {
			// Receives true unless ChangeState(State.Close) set m_return to false before
			// destruction.
			m_Result (m_return);
		}
	}

	/// <summary>
	/// 初期化処理
	/// </summary>
	/// <param name="dst">Destination.</param>
	private IEnumerator Init(Action dst, bool release_check){

		// Hidden again on every Init run, including re-inits; OnDestroy is the only place shown
		// that restores it.
		if(m_createMode == CreateMode.CretateMain){
			UIManager.MainUIVisible = false;
		}

		if (release_check) {
			// 開放チェック
			bool release = false;
			// ReleaseCheck may show a window and waits for it to close before reporting. When it
			// reports false, ChangeState(Close) destroys the object and yield break stops Init
			// before any server fetch or menu creation.
			yield return ReleaseCheck(delegate(bool ret) {
				release = ret;
			});
			if (release == false) {
				ChangeState (State.Close);
				yield break;
			}
		}

		// A connection dialog covers the fetches below. On the first run it is removed while
		// OpenMessageCheck may show its own window, then shown again for the remaining fetches.
		CommonUtilBase.CreateConnectDialog ();
		
		// 要素剤アイテムリストを取得
		yield return GetElementCaseItemList();

		// OpenMessageCheck relies on the element list fetched just above, so this block must stay
		// after GetElementCaseItemList.
		if (release_check) {
			// 開放メッセージチェック
			CommonUtilBase.DeleteConnectDialog ();
			yield return OpenMessageCheck ();
			CommonUtilBase.CreateConnectDialog ();
		}

		// 以下はリストアップ画面でも使う情報
		// アステラ金額情報を取得
		yield return GetCostItemList();

		// 以下はリストアップ画面でも使う情報
		// アステラ金額情報を取得(倉庫)
		yield return GetCostItemListInWareHouse();

		// 追加ステータスを取得
		yield return CommonApi.ElementCaseGetAddStatusStart(delegate(ElementCaseGetAddStatusResponse obj) {
				m_addStatusPacket = obj;
			});

		// マスター情報を取得
		yield return NetManager.inst.ExchangePacket( 		delegate(ChrStatResponsePacket obj) {
														m_chrStatPacket = obj;
													},
													new ChrStatRequestPacket());

		// ステータス情報を取得
		yield return NetManager.inst.ExchangePacket( 		delegate(GetItemStatusInfoListResponse obj) {
														m_itemStatusListPacket = obj;
													},
													new GetItemStatusListRequest());
		
		// アイテムの使用からパケット受信が来るまでに3秒時間を強制する
		var waitTime = m_expandItemUseTime.AddSeconds(3) - DateTime.Now;
		if (waitTime.TotalSeconds > 0) {
			float waitSec = Mathf.Min(3.0f, (float)waitTime.TotalSeconds);
			yield return new WaitForSeconds(waitSec);
		}

		CommonUtilBase.DeleteConnectDialog ();
		

		// Menus are created only when missing, so re-init runs reuse them; the selection callback
		// registered here stays the same for the object's lifetime.
		if (m_ElementCaseSelectMenu == null) {
			m_ElementCaseSelectMenu = ElementCaseSelectMenu.Create (delegate(ElementItemInfo obj) {
				m_selectElementItem = obj;
			});
		}
		if (m_ElementCaseItemSelectMenu == null) {
			m_ElementCaseItemSelectMenu = ElementCaseItemSelectMenu.Create ();
		}
		if (m_ElementCaseItemRestoreMenu == null) {
			m_ElementCaseItemRestoreMenu = ElementCaseItemRestoreMenu.Create ();
		}
		
		// Runs only after every fetch and the menu setup; on every call shown it switches to
		// m_initAfterState.
		dst ();
	}

	/// <summary>
	/// コストアイテムリスト取得
	/// </summary>
	/// <returns>The cost item list.</returns>
	private IEnumerator GetCostItemList(){
		// Cleared first, so each reload replaces the list instead of appending to it.
		m_bagCostItemList.Clear ();

		// 持ち物リストを取得
		InventoryListResponsePacket.Bag[] bagItemList = null;
		yield return CommonApi.GetInventoryItemListStart (delegate(InventoryListResponsePacket list) {
			bagItemList = list.inBag;
		});

		//--- 装備リストを取得
		EquipListResponsePacket eqListPacket = null;
		yield return CommonUtil.GetEquipList (delegate(EquipListResponsePacket list) {
			eqListPacket = list;
		});

		// Counts only accepted items. For a bag of locked item, weapon A, a non-equip item and
		// weapon B (both weapons unequipped and passing the filters), A gets Index 1 and B gets
		// Index 2.
		int index = 1;
		foreach (var bag in bagItemList) {
			// そもそもロック中
			if(bag.locked){
				continue;
			}

			ItemElement item = GlobalResources.instance.itemData.find(bag.itemNo);
			// NULLの場合は不正なアイテム
			if(item == null){
				continue;
			}
			// 武器、装備以外は対象としない
			if(item.isEquipItem == false || item.isAvatar || item.isJewel){
				continue;
			}

			// アステラ製以外は対象としない
			if(item.isAstra == false){
				continue;
			}

			// 装備中
			bool isEquip = Array.FindIndex(eqListPacket.inEquipItemList, obj => (obj == bag.itemUniqueNo)) >= 0;
			if(isEquip){
				continue;
			}
			
			// 金額リストに追加
			m_bagCostItemList.Add(new CostItemInfo(index, item, bag, null, null));
			index++;
		}
	}

	/// <summary>
	/// コストアイテムリスト取得(倉庫)
	/// </summary>
	/// <returns>The cost item list in ware house.</returns>
	private IEnumerator GetCostItemListInWareHouse(){
		// Same filtering as GetCostItemList, except that it has no equip list fetch or equipped
		// check, as warehouse items are handled without it.
		m_warehouseCostItemList.Clear ();
		
		// 倉庫リストを取得
		InventoryListResponsePacket.Bag[] warehouseList = null;
		yield return CommonApi.ListupGarageStart (delegate(InventoryListResponsePacket.Bag[] list, int num) {
			warehouseList = list;
		});
		
		int index = 1;
		foreach (var bag in warehouseList) {
			// そもそもロック中
			if(bag.locked){
				continue;
			}

			ItemElement item = GlobalResources.instance.itemData.find(bag.itemNo);
			// NULLの場合は不正なアイテム
			if(item == null){
				continue;
			}
			// 武器、装備以外は対象としない
			if(item.isEquipItem == false || item.isAvatar || item.isJewel){
				continue;
			}
			
			// アステラ製以外は対象としない
			if(item.isAstra == false){
				continue;
			}
			
			// 金額リストに追加
			m_warehouseCostItemList.Add(new CostItemInfo(index, item, bag, null, null));
			index++;
		}
	}

	/// <summary>
	/// 要素剤化アイテムリストを取得
	/// </summary>
	/// <returns>The element case item list.</returns>
	private IEnumerator GetElementCaseItemList(){
		// Cleared before the fetch so a reload does not duplicate entries; the capacity is also
		// replaced by the callback.
		m_elementItemList.Clear();

		// クリスタルケースのアイテムを取得
		InventoryListResponsePacket.Bag[] itemList = null;
		yield return CommonApi.ListupElementCaseStart (delegate(InventoryListResponsePacket.Bag[] list, int cap) {
			itemList = list;
			m_elementItemListCapacity = cap;
		});

		DateTime start = DateTime.Now;

		// リスト化
		int index = 1;
		foreach(var item in itemList){
			ItemElement ele = GlobalResources.instance.itemData.find(item.itemNo);
			// NULLの場合は不正なアイテム
			if(ele == null){
				continue;
			}

			// The entries get no weapon or clothing details here, so isEmptyItemInfo is true for
			// each of them. The index counts only items found in itemData.
			m_elementItemList.Add(new ElementItemInfo(item.itemNo, index, ele, item, null, null));
			index++;
		}
	}

	/// <summary>
	/// 選んだアイテムのUnique情報を取得
	/// </summary>
	/// <returns>The unique info.</returns>
	/// <param name="bag">Bag.</param>
	public IEnumerator GetItemUniqueInfo(Action<bool, ItemInfoWeaponResponsePacket, ItemInfoClothingResponsePacket> dst, InventoryListResponsePacket.Bag bag, ItemElement ele = null){
		// Looks up the item data when none is given. It fetches weapon details for weapons and
		// clothing details for non-jewel armor, and reports enable false with both packets null
		// for anything else or an unknown item. The callback runs exactly once, after any server
		// fetch has finished.
		bool enable = false;
		ItemInfoWeaponResponsePacket wep = null;
		ItemInfoClothingResponsePacket cloth = null;

		// 引数がなければ取ってくる
		if (ele == null) {
			ele = GlobalResources.instance.itemData.find (bag.itemNo);
		}

		if (ele != null) {
			// 武器なら
			if (ele.isWeapon) {
				enable = true;
				yield return CommonUtil.GetWeaponUniqueInfo (bag.itemUniqueNo, delegate(long uniID, ItemInfoWeaponResponsePacket wepPacket) {
					wep = wepPacket;
				});
			} 
			// 装備なら
			else if (ele.isArmor && !ele.isJewel) {
				enable = true;
				yield return CommonUtil.GetClothUniqueInfo (bag.itemUniqueNo, delegate(long uniID, ItemInfoClothingResponsePacket clothPacket) {
					cloth = clothPacket;
				});
			}
		}

		// コールバック
		dst (enable, wep, cloth);
	}

	/// <summary>
	/// 選んだアイテムのUnique情報を取得する(Unigueから情報取得する）
	/// </summary>
	/// <returns>The unique info.</returns>
	/// <param name="bag">Bag.</param>
	/// <param name="ele">Ele.</param>
	public void GetItemUniqueInfoNotServer(Action<bool, ItemInfoWeaponResponsePacket, ItemInfoClothingResponsePacket> dst, InventoryListResponsePacket.Bag bag, ItemElement ele = null){
		
		
		// Same branching as GetItemUniqueInfo, but it builds the packets locally from the bag and
		// calls the callback before returning. bag is a by-value parameter, so changes made
		// through the ref call stay in this method's copy.
		bool enable = false;
		ItemInfoWeaponResponsePacket wep = null;
		ItemInfoClothingResponsePacket cloth = null;
		
		// 引数がなければ取ってくる
		if (ele == null) {
			ele = GlobalResources.instance.itemData.find (bag.itemNo);
		}
		
		if (ele != null) {
			// 武器なら
			if (ele.isWeapon) {
				enable = true;
                wep = CommonUtil.GetDisguiseWeaponUniquePacket(ref bag);
			} 
			// 装備なら
			else if (ele.isArmor && !ele.isJewel) {
				enable = true;
                cloth = CommonUtil.GetDisguiseClothUniquePacket(bag);
			}
		}
		
	
		// コールバック
		dst (enable, wep, cloth);
	}

	/// <summary>
	/// Reports true when ElementCaseUtil says the feature is unlocked, false otherwise. The NPC
	/// route with a positive NPC number shows lock or unlock text, and main menu mode shows an OK
	/// window only while locked. Each loop waits until the window's Unity object compares false
	/// after being destroyed, and npcName is null when no NPC data is found.
	/// </summary>
	public IEnumerator ReleaseCheck(Action<bool> dst){
		bool ret = true;
		NPCElement data = GlobalResources.instance.npcData.find (m_npcNo);
		string npcName = data?.name;

		if(ElementCaseUtil.ElementCaseEnableCheck() == false){
			// 開放前
			ret = false;

			// メッセージウィンドウはNPC選択の時のみ
			if(m_createMode == CreateMode.CretateNpc && m_npcNo > 0){
				UGUI.PagedMessageWindow npcMsg = UGUI.PagedMessageWindow.Create(null);
				npcMsg.SetMessageInfo(GlobalResources.instance.npcTextData.GetText(m_npcNo, TEXT_LOCK_UI), npcName);
				while(npcMsg){
					yield return null;
				}
			}else if(m_createMode == CreateMode.CretateMain){
				// メニューから選択したときはOKウィンドウで通知
				OkWindowExec okw = OkWindowExec.Create((bool res) => {
				}, StringTable.GetStringTable(StringTable.TableData.ELEMENT_CASE_TITLE),
				                                        string.Format(StringTable.GetStringTable(StringTable.TableData.ELEMENT_CASE_OPEN_LOCK), ElementCaseUtil.GetElementCaseReleaseLv()));
				while(okw){
					yield return null;
				}
			}
		}else{
			// 開放後
			if(m_createMode == CreateMode.CretateNpc && m_npcNo > 0){
				UGUI.PagedMessageWindow npcMsg = UGUI.PagedMessageWindow.Create(null);
				npcMsg.SetMessageInfo(GlobalResources.instance.npcTextData.GetText(m_npcNo, TEXT_UNLOCK_UI), npcName);
				while(npcMsg){
					yield return null;
				}	
			}

		}
		dst(ret);
	}

	/// <summary>
	/// 開放時のメッセージ
	/// </summary>
	/// <returns>The message check.</returns>
	public IEnumerator OpenMessageCheck(){
		// The default -1 means the flag was never written. It is set to 1 before anything is
		// shown, so the empty-list notice appears at most once per player, and a player who
		// already has items on first entry never sees it.
		int open_msg = PlayerPrefs.GetInt (ELEMENTCASE_OPEN_MSG + PlayerController.inst.fieldPlayer.playerNo, -1);	
		if (open_msg == -1) {
			PlayerPrefs.SetInt(ELEMENTCASE_OPEN_MSG + PlayerController.inst.fieldPlayer.playerNo, 1);
			// 持っていなければ
			if(ElementItemList.Length <= 0){
				OkWindowExec okw = OkWindowExec.CreateLabelScrollMenu((bool res) => {
				}, StringTable.GetStringTable(StringTable.TableData.CRYSTALCASE_TITLE),
				                                        "\n" + StringTable.GetStringTable(StringTable.TableData.ELEMENT_CASE_NONE_OPEN) + "\n\n");
				while(okw){
					yield return null;
				}
			}
		}
	}

	/// <summary>
	/// Needs m_addStatusPacket from Init. The format gives a header line, six element lines each
	/// showing the regular and soul gem value, a blank line and a footer. The custom format has
	/// positive, negative and zero sections and multiplies by 100, so 0.05 prints "+5%", -0.0125
	/// prints "-1.25%" and 0 prints "+0%".
	/// </summary>
	public string GetTotalAddStatusString(){
		return 	string.Format("\n{0} + {1}\n" + 
			              		"{2}\n{3}\n{4}\n{5}\n{6}\n{7}\n\n" + 
	    		              	"{8}",
		              	StringTable.GetStringTable ( StringTable.TableData.CRYSTALCASE_EL_POW),
		              	StringTable.GetStringTable ( StringTable.TableData.CRYSTALCASE_RESIST),
		              	string.Format("{0} {1} {2}",StringTable.GetStringTable ( StringTable.TableData.CRYSTALCASE_EL_FLAME), m_addStatusPacket.regist_fire.ToString("+#0.###%;-#0.###%;+0%"),  m_addStatusPacket.soulgem_regist_fire.ToString("+#0.###%;-#0.###%;+0%")),
		              	string.Format("{0} {1} {2}",StringTable.GetStringTable ( StringTable.TableData.CRYSTALCASE_EL_WATER), m_addStatusPacket.regist_water.ToString("+#0.###%;-#0.###%;+0%"),  m_addStatusPacket.soulgem_regist_water.ToString("+#0.###%;-#0.###%;+0%")),
		              	string.Format("{0} {1} {2}",StringTable.GetStringTable ( StringTable.TableData.CRYSTALCASE_EL_WIND), m_addStatusPacket.regist_wind.ToString("+#0.###%;-#0.###%;+0%"),  m_addStatusPacket.soulgem_regist_wind.ToString("+#0.###%;-#0.###%;+0%")),
		              	string.Format("{0} {1} {2}",StringTable.GetStringTable ( StringTable.TableData.CRYSTALCASE_EL_SOIL), m_addStatusPacket.regist_earth.ToString("+#0.###%;-#0.###%;+0%"),  m_addStatusPacket.soulgem_regist_earth.ToString("+#0.###%;-#0.###%;+0%")),
		              	string.Format("{0} {1} {2}",StringTable.GetStringTable ( StringTable.TableData.CRYSTALCASE_EL_LIGHT), m_addStatusPacket.regist_light.ToString("+#0.###%;-#0.###%;+0%"),  m_addStatusPacket.soulgem_regist_light.ToString("+#0.###%;-#0.###%;+0%")),
		              	string.Format("{0} {1} {2}",StringTable.GetStringTable ( StringTable.TableData.CRYSTALCASE_EL_DARK), m_addStatusPacket.regist_dark.ToString("+#0.###%;-#0.###%;+0%"),  m_addStatusPacket.soulgem_regist_dark.ToString("+#0.###%;-#0.###%;+0%")),			  			  
		           	  	  StringTable.GetStringTable(StringTable.TableData.CRYSTALCASE_NONSOULGEM_ADD)
		              	);
	}
	
	/// <summary>
	/// Copies the bag list (isBag true) or the warehouse list, so removals never touch the stored
	/// lists. It drops kinds the settings filter out, sorts through SortItemInfo wrappers that keep
	/// the entry as metaData and rebuilds the list from those. Entries whose metaData is not a
	/// CostItemInfo are dropped, and an empty source gives an empty array.
	/// </summary>
	public CostItemInfo[] CreateBagCostItemFilterList(ItemSortFilterWindow.SortFilterSettings settings, bool isBag){
		
		List<CostItemInfo> tmpList = new List<CostItemInfo>(isBag ? m_bagCostItemList : m_warehouseCostItemList);
		
		tmpList.RemoveAll (delegate(CostItemInfo info) {
			return !(settings.isEnableItemKindFilter (info.ItemElement));
		});
		
		List<SortFilterUtil.SortItemInfo> sortData = new List<SortFilterUtil.SortItemInfo>();
		foreach (var info in tmpList) {
			sortData.Add (new SortFilterUtil.SortItemInfo (info.Index, info.ItemElement, info));
		}
		
		SortFilterUtil.ExecItemSort (ref sortData, settings.SortMode);
		tmpList.Clear ();
		foreach (var item in sortData) {
			var info = item.metaData as CostItemInfo;
			if(info != null){
				tmpList.Add (info);	
			}
		}
		
		return tmpList.ToArray ();
	}
	
	/// <summary>
	/// Same copy, filter, sort and rebuild steps as CreateBagCostItemFilterList, applied to the
	/// element case list.
	/// </summary>
	public ElementItemInfo[] CreateElementItemFilterList(ItemSortFilterWindow.SortFilterSettings settings){
		
		List<ElementItemInfo> tmpList = new List<ElementItemInfo>(m_elementItemList);
		
		tmpList.RemoveAll (delegate(ElementItemInfo info) {
			return !(settings.isEnableItemKindFilter (info.ItemElement));
		});
		
		List<SortFilterUtil.SortItemInfo> sortData = new List<SortFilterUtil.SortItemInfo>();
		foreach (var info in tmpList) {
			sortData.Add (new SortFilterUtil.SortItemInfo (info.Index, info.ItemElement, info));
		}
		
		SortFilterUtil.ExecItemSort (ref sortData, settings.SortMode);
		tmpList.Clear ();
		foreach (var item in sortData) {
			var info = item.metaData as ElementItemInfo;
			if(info != null){
				tmpList.Add (info);	
			}
		}
		
		return tmpList.ToArray ();
	}

	/// <summary>
	/// ステート遷移
	/// </summary>
	/// <param name="state">Next state.</param>
	public void ChangeState(State state){
		// Every case except Close and the two ReInit select states uses the three menu objects, so
		// it must not be called before Init has created them; Close is safe early because it
		// touches no menu.
		switch(state){
		// 何もしない
		case State.None:
			m_ElementCaseSelectMenu.gameObject.SetActive(false);
			m_ElementCaseItemSelectMenu.gameObject.SetActive(false);
			m_ElementCaseItemRestoreMenu.gameObject.SetActive(false);
			break;
		// NPC画面
		case State.NpcMain:
		case State.MainMenuMain:
			m_ElementCaseSelectMenu.gameObject.SetActive(true);
			m_ElementCaseItemRestoreMenu.gameObject.SetActive(false);
			m_ElementCaseItemSelectMenu.gameObject.SetActive(false);
			if(state == State.NpcMain){
				StartCoroutine(m_ElementCaseSelectMenu.InitInfo(ElementCaseSelectMenu.MenuMode.Npc));
			}else if(state == State.MainMenuMain){
				StartCoroutine(m_ElementCaseSelectMenu.InitInfo(ElementCaseSelectMenu.MenuMode.Main));
			}
			break;
		// NPC画面から要素剤アイテム選択
		case State.NpcElementCaseInItemSelect:
			m_ElementCaseSelectMenu.gameObject.SetActive(false);
			m_ElementCaseItemRestoreMenu.gameObject.SetActive(false);
			m_ElementCaseItemSelectMenu.gameObject.SetActive(true);
			// The flag's current value is passed first and cleared afterwards, so a later plain
			// entry into this state passes false.
			StartCoroutine(m_ElementCaseItemSelectMenu.InitInfo( isReInitElement));
			// 再初期化フラグをオフ
			isReInitElement = false;
			break;
			// NPC画面から要素変換アイテム選択
			case State.NpcRestoreItemSelect:
			m_ElementCaseSelectMenu.gameObject.SetActive(false);
			m_ElementCaseItemRestoreMenu.gameObject.SetActive(true);
			m_ElementCaseItemSelectMenu.gameObject.SetActive(false);
			StartCoroutine(m_ElementCaseItemRestoreMenu.InitInfo( isReInitRestore));
			// 再初期化フラグをオフ
			isReInitRestore = false;
			break;
		// Hides all menus while data reloads and stores the state to return to; Init with false
		// skips the unlock check and open message.
		case State.ReInitNpcMain:
		case State.ReInitMainMenuMain:
			m_ElementCaseSelectMenu.gameObject.SetActive(false);
			m_ElementCaseItemRestoreMenu.gameObject.SetActive(false);
			m_ElementCaseItemSelectMenu.gameObject.SetActive(false);
			if(state == State.ReInitNpcMain){
				m_initAfterState = State.NpcMain;
			}else if(state == State.ReInitMainMenuMain){
				m_initAfterState = State.MainMenuMain;
			}
			StartCoroutine(Init(delegate() {
				inst.ChangeState(m_initAfterState);
			}, false));
			break;
		// Unlike ReInitNpcMain these leave the menus as they are during the reload. They set the
		// flag that the target state later passes to the menu.
		case State.ReInitNpcCaseInItemSelect:
		case State.ReInitNpcRestoreItemSelect:
			if(state == State.ReInitNpcCaseInItemSelect){
				// フラグオン
				isReInitElement = true;
				m_initAfterState = State.NpcElementCaseInItemSelect;
			}else if(state == State.ReInitNpcRestoreItemSelect){
				// フラグオン
				isReInitRestore = true;
				m_initAfterState = State.NpcRestoreItemSelect;
			}
			StartCoroutine(Init(delegate() {
				inst.ChangeState(m_initAfterState);
			}, false));
			break;
		// 終了
		case State.Close:
			// Called before destruction so OnDestroy's callback gets false. Destroy is deferred,
			// so OnDestroy runs after this method returns.
			CommonApi.ActionInspectionNotifyStart();
			m_return = false;
			Destroy(this.gameObject);
			break;
		}
	}
}
