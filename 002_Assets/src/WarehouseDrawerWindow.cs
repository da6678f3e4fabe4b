/*
 * Shows the warehouse contents as a paged, sortable and filterable list, and starts moving a
 * clicked item into the player's bag. Init fetches the warehouse with CommonApi.ListupGarageStart
 * and files each bag under ALL plus its own kind in m_ItemDic. Category, sort and filter changes
 * each rebuild m_SelectList, recompute the page count and redraw BAR_MAX bars per page through
 * UpdateBar. The manager set through Manager is read by Start, Init and every click path, so it
 * must be assigned first, and AddLinkEle must run before the first Init because AddBarLink uses
 * the focus component it stores. The two checkbox states are read from PlayerPrefs in Awake and
 * written back in OnDestroy.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using SortKind = SortFilterUtil.SortKind;

public class WarehouseDrawerWindow : UiPanelControl
{
	/// <summary>
	/// Rows per page, and also the number of bars CreateBar builds. Page count is Count / BAR_MAX +
	/// 1, minus one when Count is a nonzero multiple: 25 items give 3 pages, 20 give 2, and 0 give
	/// 1.
	/// </summary>
	const int BAR_MAX = 10;
	[SerializeField] UILabel m_TitleLabel;
	[SerializeField] UILabel m_CatLabel;
	[SerializeField] UILabel m_BagFrameLabel;
	[SerializeField] UILabel m_SortLabel;
	[SerializeField] GameObject m_OpenDetailBox;
	[SerializeField] GameObject m_CountBox;
	[SerializeField] UILabel m_BagFrameValLabel;
	[SerializeField] private PullDownListButton m_CategoryPullDownButton;
	[SerializeField] private PullDownListButton m_SortPullDownButton;
	[SerializeField] private BarPageControl m_BarPageCtrl;
	private WarehouseWindowManager m_Mane;
	/// <summary>
	/// Each bag is stored in the ALL list and, when its kind matches a case in Init, in that kind's
	/// list too.
	/// </summary>
	private CompactDictionary<WarehouseWindowManager.ItemKind, List<InventoryListResponsePacket.Bag>> m_ItemDic;
	private WarehouseWindowManager.ItemKind m_NowDispKind;
	private SortKind m_NowSortKind;
	private List<ItemBarBase> m_BarList;
	private bool m_isInit = false;
	private bool m_isBackKey = false;

	//dependence
	[SerializeField] private ScrollBarPanel m_ScrollBarPanel;
	private List<UIFocusableItemLinkElem> m_PageLinkEleList;
	private GameObject m_DepoFirstObj;

	private UIFocusableComponent m_FocusCom;

	private ItemSortFilterWindow.SortFilterSettings m_sortFilterSettings;
	/// <summary>
	/// Holds either one of the m_ItemDic lists or the list returned by the manager's
	/// CreateFilterList, depending on the current category.
	/// </summary>
	private List<InventoryListResponsePacket.Bag> m_SelectList;
	private int m_warehouseCapacity = 0;
	/// <summary>
	/// True when the detail checkbox is unchecked.
	/// </summary>
	public bool IsOpenDetail {
		get {return !m_detailCheckBox.isChecked;} }
	public bool IsSelectCount {
		get { return m_countCheckBox.isChecked; }
	}


	[SerializeField] private UICheckbox m_detailCheckBox;
	[SerializeField] private UILabel m_detailCheckLabel;
	[SerializeField] private UICheckbox m_countCheckBox;
	[SerializeField] private UILabel m_countCheckLabel;

	
	private const string WAREHOUSE_OP_ITEM_DETAIL = "IsDetailCheck";
	private const string WAREHOUSE_OP_EACH_SELECT = "IsCountCheck";

	/// <summary>
	/// When positive, the next Init removes only the bag with this unique number from every list
	/// instead of fetching again. Init then resets it to -1.
	/// </summary>
	private long m_DrawerUniqueID = -1;

	public PullDownListButton PullDownButtonObj {
		get {
			return m_CategoryPullDownButton;
		}
	}

	public GameObject LeftArrow {
		get {
			return m_BarPageCtrl.LeftArrowObject;
		}
	}
	public GameObject OpenDetailBoxObj {
		get {
			return m_OpenDetailBox;
		}
	}
	public GameObject CountCheckObj {
		get {
			return m_CountBox;
		}
	}

	public SortKind SelectSortKind{
		get { return m_NowSortKind; }
		set{ m_NowSortKind = value; } }

	public long drawerUniqueID {
		set { m_DrawerUniqueID = value;}
	}

	//=============================================================

	public static WarehouseDrawerWindow Create() {
		return CommonApiBase.CreateUi (
			GameConstants.UI_ROOT_PATH,
			"ui/Warehouse/WarehouseDrawerWindow").GetComponent<WarehouseDrawerWindow> ();
	}

	protected override void Awake() {
		base.Awake ();
		
		m_ItemDic = new CompactDictionary<WarehouseWindowManager.ItemKind, List<InventoryListResponsePacket.Bag>>();
		m_BarList = new List<ItemBarBase>();

		// Creates a list for ItemKind values 0 through 7 up front, so that indexing by a kind in
		// Init and ChangeCategory finds a list.
		for (int i=0;i<8;++i) {
			m_ItemDic.Add((WarehouseWindowManager.ItemKind)i, new List<InventoryListResponsePacket.Bag>());
		}

		m_NowDispKind = WarehouseWindowManager.ItemKind.ALL;
		m_NowSortKind = SortKind.OLDER;

		m_BarPageCtrl.MaxPage = 1;
		m_BarPageCtrl.NowPage = 1;
		// Any page change in the page control redraws the bars; the callback argument is ignored.
		m_BarPageCtrl.UpdateFunc = (arg1) => {
			UpdateBar();
		};

		SetText();

		LoadCheckBoxOption();
		
		m_PageLinkEleList = new List<UIFocusableItemLinkElem>();

		m_SelectList = new List<InventoryListResponsePacket.Bag> ();

		m_detailCheckLabel.text = StringTable.GetStringTable (StringTable.TableData.WAREHOUSE_DRAWER_DETAIL_INFO);
		m_countCheckLabel.text = StringTable.GetStringTable (StringTable.TableData.WAREHOUSE_DRAWER_SELECT_COUNT);
		
	}

	private void SetText() {
		m_TitleLabel.text = StringTable.GetStringTable (StringTable.TableData.WAREHOUSE_DRAWER_TITLE);
		m_CatLabel.text = StringTable.GetStringTable(StringTable.TableData.WAREHOUSE_DRAWER_CAT);
		m_BagFrameLabel.text = StringTable.GetStringTable(StringTable.TableData.WAREHOUSE_DRAWER_BAG_FRAME);
		m_SortLabel.text = StringTable.GetStringTable(StringTable.TableData.COMMON_SORT);
	}

	//各入力ところに設定させるマネージャー
	public WarehouseWindowManager Manager {
		set {m_Mane = value;}
	}
	
	public bool IsInit {
		get {
			return m_isInit;
		} 
	}

	// Use this for initialization
	void Start () {
		// m_Mane must already be assigned here, since the pull-down lists and the filter settings
		// both come from it.
		if(m_Mane.IsUseNewFilterSort) {
			m_sortFilterSettings = SortFilterUtil.LoadItemSortFilterSettings(SortFilterUtil.ItemSortFilterUI.GarageDrawer);
		}

		if (m_CategoryPullDownButton != null) {
			m_CategoryPullDownButton.Init (m_Mane.GetCategoryNameList (), 
				(str)=>{
					var kind = m_Mane.GetCategoryKind (str);
					// With the new filter UI, choosing the SORT_FILTER entry opens the filter
					// window instead of switching category. It also records that kind so the next
					// Init rebuilds the filtered list.
					if(m_Mane.IsUseNewFilterSort)
					{
						if(kind == WarehouseWindowManager.ItemKind.SORT_FILTER)
						{
							m_NowDispKind = kind;
							SortFilterClick();
							return;
						}
					}
					
					ChangeCategory (kind);
				});

			// Allows the SORT_FILTER entry to be picked again while it is already selected, so the
			// filter window can be reopened.
			m_CategoryPullDownButton.PermitSameSelect = m_Mane.IsUseNewFilterSort;
		}

		if (m_SortPullDownButton != null) {
			m_SortPullDownButton.Init (m_Mane.GetSortNameList (), 
				(name)=>{
					var kind = m_Mane.GetSortKind(name);
					ChangeSort (kind);
				});
		}

	}

	//アイテムリストリストアップ
	public IEnumerator Init() {
		// Back key and clicks stay ignored until the listing finishes at the end of this
		// coroutine.
		m_isBackKey = false;
		m_isInit = false;

		if (m_DrawerUniqueID > 0) {
			foreach (var list in m_ItemDic.Values) {
				// Only the bag the manager just handled is dropped, which avoids another server
				// listing.
				list.Remove(list.Find(bag => bag.itemUniqueNo == m_DrawerUniqueID));
			}
			m_DrawerUniqueID = -1;
		} else {	
			foreach (var list in m_ItemDic.Values) {
				list.Clear ();
			}

			yield return CommonApi.ListupGarageStart(
				(bag_list,total_capacity) => {
					// Numbers bags from 1 in the order received. Each element is copied, updated
					// and written back into the array so the added entry carries its index and
					// item data. A bag whose kind matches no case stays only in ALL.
					var loop = 1;
					for(var i=0;i<bag_list.Length;++i) {
						var bags = bag_list[i];
						bags.index = loop;
						bags.itemElement = GlobalResources.instance.itemData.find(bag_list[i].itemNo);
						bag_list[i] = bags;
						loop++;
						m_ItemDic[WarehouseWindowManager.ItemKind.ALL].Add(bag_list[i]);
						switch(bags.itemElement.itemKind) {
						case (byte)ItemElementBase.NewItemKind.USE:
							m_ItemDic[WarehouseWindowManager.ItemKind.USE].Add(bag_list[i]);
							break;
							
						case (byte)ItemElementBase.NewItemKind.WEAPON:
							m_ItemDic[WarehouseWindowManager.ItemKind.WEAPON].Add(bag_list[i]);
							break;
							
						case (byte)ItemElementBase.NewItemKind.ARMOR:
							m_ItemDic[WarehouseWindowManager.ItemKind.CLOTH].Add(bag_list[i]);
							break;
							
						case (byte)ItemElementBase.NewItemKind.COLLECTION:
							m_ItemDic[WarehouseWindowManager.ItemKind.COLLECT].Add(bag_list[i]);
							break;

						case (byte)ItemElementBase.NewItemKind.AVATAR_WEAPON:
							m_ItemDic[WarehouseWindowManager.ItemKind.AVA_WEAPON].Add(bag_list[i]);
							break;
							
						case (byte)ItemElementBase.NewItemKind.AVATAR_ARMOR:
							m_ItemDic[WarehouseWindowManager.ItemKind.AVA_CLOTH].Add(bag_list[i]);
							break;
						}
					}
					m_warehouseCapacity = total_capacity;
				});
		}

		// Shows stored count over capacity, for example "37/100". On the single-removal path the
		// capacity from the last fetch is reused.
		m_BagFrameValLabel.text = string.Format("{0}/{1}",m_ItemDic[WarehouseWindowManager.ItemKind.ALL].Count,m_warehouseCapacity);

		// With the filter category active, the list is rebuilt from the saved settings and the
		// pull-down label shows the filter summary instead of a category name.
		if(m_Mane.IsUseNewFilterSort && m_NowDispKind == WarehouseWindowManager.ItemKind.SORT_FILTER)
		{
			CreateFilterList();
			
			m_CategoryPullDownButton.ButtonLabel.text = SortFilterUtil.GetCategoryLabelText(m_sortFilterSettings);
		}
		else
		{
			m_SelectList = m_ItemDic[m_NowDispKind];
		}

		SortFilterUtil.ExecSortItem (ref m_SelectList, m_NowSortKind);

		m_SortPullDownButton.SelectBar (m_Mane.GetSortName (m_NowSortKind));
		// ブラインドページの数を設定
		int max_page = m_SelectList.Count / BAR_MAX + 1;
		if (m_SelectList.Count != 0 && m_SelectList.Count % BAR_MAX == 0) {
			--max_page;
		}
		m_BarPageCtrl.MaxPage = max_page;

		// Bars and their focus links are made only once. Later Init calls reuse them.
		if (m_BarList.Count == 0) {
			CreateBar ();
			AddBarLink ();
		}

		// Keeps the current page in range after items disappear. For example, going from 21 to 20
		// items makes MaxPage 2, so NowPage 3 becomes 2.
		if(m_BarPageCtrl.MaxPage < m_BarPageCtrl.NowPage)
		{
			m_BarPageCtrl.NowPage = m_BarPageCtrl.MaxPage;
		}
		UpdateBar(true);

		// m_Mane.UpdateFocusList runs last so the focus list sees the redrawn bars.
		m_isInit = true;
		m_isBackKey = true;
		m_Mane.UpdateFocusList ();
	}

	private void CreateBar() {
		m_ScrollBarPanel.AllBarDestroy();
		// The created bars are handed back through the callback and replace m_BarList.
		m_ScrollBarPanel.CreateAndSetBar<ItemBarBase>(null, (list) => {
			this.m_BarList = list;
		}, BAR_MAX, "ui/Warehouse/WarehouseItemBar", this); 
	}

	//バーを更新
	private void UpdateBar(bool isReposion = false){
		// Index of the first item on the current page; page 3 starts at item 20.
		int select_item_index = (m_BarPageCtrl.NowPage - 1) * BAR_MAX;
		var ItemList = m_SelectList;

		GameObject FocusObj = null;
		
		// An empty list shows only the first bar, in no-item mode. This needs at least one bar to
		// exist.
		if (ItemList.Count == 0) {
			
			foreach(var bar in m_BarList){
				bar.gameObject.SetActive(false);
			}
			m_BarList[0].gameObject.SetActive(true);
			m_BarList[0].NoItemMode();
			m_ScrollBarPanel.ScrollReset(false);
			FocusObj = m_BarList[0].gameObject;
			
			UpdateUpObjectOfBarPageLink(FocusObj);
			
			return;
		}
		
		foreach (var bar in m_BarList) {
			if (select_item_index < ItemList.Count) {
				bar.gameObject.SetActive (true);
				bar.NormalMode();
				bar.SetItem (ItemList [select_item_index]);
				bar.KeySprite.enabled = ItemList [select_item_index].locked;
				bar.Emark.enabled= false;
				bar.ChangeNormal();
				var item = ItemList[select_item_index].itemElement;
				// Weapons get weapon-specific info. Armor gets cloth info except for sub kinds 4
				// and 42.
				if(item.itemKind == (byte)ItemElementBase.NewItemKind.WEAPON){
					bar.SetWeaponUniqueInfo(ItemList[select_item_index]);
				} 
				else if(item.itemKind == (byte)ItemElementBase.NewItemKind.ARMOR && 
				        item.itemsubKind != 4 &&
				        item.itemsubKind != 42){
					bar.SetClothUniqueInfo(ItemList[select_item_index]);
				}

				// Ends as the last visible bar, which becomes the up target of the page control's
				// focus links.
				FocusObj = bar.gameObject;
			}else{
				bar.gameObject.SetActive(false);
			}
			++select_item_index;
		}
		m_ScrollBarPanel.ScrollReset(isReposion);
		
		UpdateUpObjectOfBarPageLink(FocusObj);
	}

	public override void OnChildClick (GameObject component)
	{
		if(m_isInit == false) {
			return;
		}
		// Ignores clicks while an earlier bar click or the filter window still holds the manager's
		// busy flag.
		if(m_Mane.isClickBarTask) return;
		switch(component.gameObject.name) {
		case "CloseButton":
			m_Mane.CloseAll();
			break;
		case "WarehouseItemBar":
			StartCoroutine(ClickBar(component));
			break;
		case "SortFilterButton":
			SortFilterClick();
			break;
		}
	}

	public override void OnBackKey ()
	{
		if (m_isBackKey) {
			m_Mane.CloseAll ();
		}
	}

	private void ChangeCategory(WarehouseWindowManager.ItemKind kind) {
		// Picking the shown category again does nothing. The filter category never reaches here
		// because Start routes it to SortFilterClick.
		if (m_NowDispKind == kind) {
			return;
		}

		m_NowDispKind = kind;

		m_SelectList = m_ItemDic [m_NowDispKind];

		SortFilterUtil.ExecSortItem (ref m_SelectList, m_NowSortKind);
		int max_page = m_SelectList.Count / BAR_MAX + 1;
		if (m_SelectList.Count != 0 && m_SelectList.Count % BAR_MAX == 0) {
			--max_page;
		}
		m_BarPageCtrl.MaxPage = max_page;
		m_BarPageCtrl.NowPage = 1;
		UpdateBar ();
	}

	/// <summary>
	/// Re-sorts the current list and returns to page 1. m_NowSortKind is updated only after the
	/// redraw.
	/// </summary>
	private void ChangeSort(SortKind kind) {
		if (m_NowSortKind == kind) {
			return;
		}

		SortFilterUtil.ExecSortItem (ref m_SelectList, kind);

		int max_page = m_SelectList.Count / BAR_MAX + 1;
		if (m_SelectList.Count != 0 && m_SelectList.Count % BAR_MAX == 0) {
			--max_page;
		}
		m_BarPageCtrl.MaxPage = max_page;
		m_BarPageCtrl.NowPage = 1;
		UpdateBar ();
		m_NowSortKind = kind;
	}
	/// <summary>
	/// Sets the manager's busy flag first; the early exits below clear it before stopping.
	/// </summary>
	private IEnumerator ClickBar(GameObject component) {
		m_Mane.isClickBarTask = true;
		//タッチしたオブジェクトを返す
		var bar = component.GetComponent<ItemBarBase> ();
		//アイテムElementを返す
		var ele = GlobalResources.instance.itemData.find (bar.ItemInfo.itemNo);
		// ストックできる個数
		var max_stack_add_course = ele.maxStack + (ele.maxStack >= 99 ? MyPageCourseInfo.GetBagItemStackAddValue(AccountInfo.inst.user_course_types) : 0);
		//ストックしているアイテムを返す
		var bags = default(InventoryListResponsePacket.Bag[]);
		// Fetches the player's current bag so the stack already held can be checked against the
		// cap.
		yield return CommonApi.GetInventoryItemListStart (obj=>{
			bags = obj.inBag;
		});

		int select_item_in_bag_count = 0;
		
		// Items with maxStack 1 skip the stack check.
		if(ele.maxStack != 1){
			for(var i=0;i<bags.Length;++i){
				if (ele.itemNo == bags [i].itemNo) {
					select_item_in_bag_count = bags[i].itemCount;
					// If the bag stack is already at the cap, a modal notice is shown and nothing
					// moves.
					if(max_stack_add_course <= select_item_in_bag_count) {
						var okw = OKWindow.Create();
						okw.SetModal();
						okw.SetAutoDestroyFlag(true);
						
						okw.SetText(
							StringTable.GetStringTable(StringTable.TableData.WAREHOUSE_DRAWER_CONDITION_STACK_MAX_TITLE),
							StringTable.GetStringTable(StringTable.TableData.WAREHOUSE_DRAWER_CONDITION_STACK_MAX_TEXT)
						);
						
						okw.SetButtonText(StringTable.GetStringTable(StringTable.TableData.COMMON_OK));
						
						m_Mane.isClickBarTask = false;
						yield break;
					}
				}
			}
		}

		if(m_Mane.IsOpenDetail) {
			m_Mane.ChangeToDrawer(bar.ItemInfo ,ref bags);
		}
		else {
			if(bar.ItemInfo.locked) {	//ロックされてたら
				m_Mane.isClickBarTask = false;
				yield break;
			}
			// The amount moved is capped by the warehouse stack and by the room left in the bag.
			// With a cap of 149, a warehouse stack of 200 and 100 in the bag, MultiCnt goes 149,
			// then 149 - 100 = 49.
			var MultiCnt = max_stack_add_course;
			if(bar.ItemInfo.itemCount < MultiCnt) {
				MultiCnt = bar.ItemInfo.itemCount;
			}
			
			if(ele.maxStack != 1 && MultiCnt + select_item_in_bag_count > max_stack_add_course){
				MultiCnt = max_stack_add_course - select_item_in_bag_count;
			}

			// The count window opens only when the count checkbox is on and more than one unit can
			// move; otherwise DrawerTask runs with MultiCnt.
			if (IsSelectCount && ele.maxStack > 1 && MultiCnt > 1) {
				m_Mane.CountOnlyWindow.SetInfo (bar.ItemInfo, ele, WarehouseCountOnlyWindow.TYPE.DRAWER, MultiCnt);
				m_Mane.CountOnlyWindow.gameObject.SetActive (true);
			} else {
				GameSystem.inst.StartCoroutine (m_Mane.DrawerTask (bar.ItemInfo, ele, MultiCnt));
			}
			m_Mane.SetMainActive(false);
		}
	}

	/// <summary>
	/// Disables the back key while the notice is up and polls each frame until the window is
	/// deactivated. It then destroys the window and restores the back key.
	/// </summary>
	private IEnumerator AlartDeposit() {
		m_isBackKey = false;
		GameObject okWindow = CommonApiBase.CreateUi("UI Root (2D)","ui/PlayerTower/EditTowerMember/OKWindow");
		var okw = okWindow.AddComponent<OKWindow>();
		okw.SetText (m_Mane.m_TextDict [12], m_Mane.m_TextDict [13]);
		okw.SetModal ();
		//Alart表示 いいえorはいで完了
		while (okWindow.activeSelf == true) {
			yield return null;
		}
		
		DestroyImmediate(okWindow);
		m_isBackKey = true;
	}

	/// <summary>
	/// Blocks clicks and hides the main window while the filter window is open. The callback
	/// restores both and then applies the returned settings.
	/// </summary>
	public void SortFilterClick()
	{
		m_Mane.isClickBarTask = true;
		m_Mane.SetMainActive(false);
		
		ItemSortFilterWindow.CreateNameSearch(ret => {
			m_Mane.isClickBarTask = false;
			m_Mane.SetMainActive(true);
			ChangeSortFilter(ret);
		}, m_sortFilterSettings, SortFilterUtil.ItemSortFilterUI.GarageDrawer);
	}
	
	/// <summary>
	/// Stores the new settings and rebuilds, sorts and redraws from page 1, using the same page
	/// count rule as Init.
	/// </summary>
	private void ChangeSortFilter(ItemSortFilterWindow.SortFilterSettings settings)
	{
		m_sortFilterSettings = settings;
		m_CategoryPullDownButton.ButtonLabel.text = SortFilterUtil.GetCategoryLabelText(m_sortFilterSettings);
		CreateFilterList();
		
		SortFilterUtil.ExecSortItem (ref m_SelectList, m_NowSortKind);
		int max_page = m_SelectList.Count / BAR_MAX + 1;
		if (m_SelectList.Count != 0 && m_SelectList.Count % BAR_MAX == 0)
		{
			--max_page;
		}
		m_BarPageCtrl.MaxPage = max_page;
		m_BarPageCtrl.NowPage = 1;
		UpdateBar ();
	}
	
	private void CreateFilterList()
	{
		m_SelectList = m_Mane.CreateFilterList(m_ItemDic, m_sortFilterSettings);
	}

	/// <summary>
	/// Returns focus targets in order: category pull-down, sort pull-down, bars, page control, then
	/// the two checkboxes.
	/// </summary>
	public List<GameObject> GetFocusObjList() {
		List<GameObject> ret = new List<GameObject>();
		ret.AddRange(m_CategoryPullDownButton.GetFocusObjList());
		ret.AddRange(m_SortPullDownButton.GetFocusObjList());
		foreach (var bar in m_BarList) {
			ret.Add(bar.gameObject);
		}
		ret.AddRange(m_BarPageCtrl.GetFocusObjList());
		ret.Add (m_OpenDetailBox);
		ret.Add (m_CountBox);
		return ret;
	}
	
	/// <summary>
	/// Links the category button and the page controls toward the deposit window's objects. The
	/// page-control elements are kept in m_PageLinkEleList so UpdateUpObjectOfBarPageLink can later
	/// retarget their link_up.
	/// </summary>
	public void AddLinkEle(UIFocusableComponent com, WarehouseDepositWindow depoMenu) {
		m_FocusCom = com;
		
		UIFocusableItemLinkElem linkEle = null;
		
		m_DepoFirstObj = depoMenu.PullDownButtonObj.ButtonObj;
		com.AddItemLinkElem(
			new UIFocusableItemLinkElem(
				m_CategoryPullDownButton.ButtonObj,
				null,
				null,
				null,
				m_DepoFirstObj)
			);
		
		//dependence
		linkEle = new UIFocusableItemLinkElem(
			m_BarPageCtrl.LeftArrowObject,
			null,
			m_OpenDetailBox, 
			null,
			depoMenu.RightArrowObj);
		m_PageLinkEleList.Add(linkEle);
		
		linkEle = new UIFocusableItemLinkElem(
			m_BarPageCtrl.PageInputObject,
			null,
			m_CountBox, 
			null,
			null);
		m_PageLinkEleList.Add(linkEle);

		linkEle = new UIFocusableItemLinkElem(
			m_BarPageCtrl.RightArrowObject,
			null,
			m_CountBox, 
			null,
			null);
		m_PageLinkEleList.Add(linkEle);
		
		foreach(var pageLinkEle in m_PageLinkEleList) {
			com.AddItemLinkElem(pageLinkEle);
		}

		com.AddItemLinkElem(
			new UIFocusableItemLinkElem(
				m_OpenDetailBox, 
				null,
				null,
				depoMenu.CloseButtonObj,
				depoMenu.CloseButtonObj)
		);

		com.AddItemLinkElem(
			new UIFocusableItemLinkElem(
				m_CountBox,
				null,
				null,
				depoMenu.CloseButtonObj,
				depoMenu.CloseButtonObj)
		);
	}

	private void AddBarLink() {
		//dependence
		m_FocusCom.RemoveOwnerNullLinkElement();
		foreach (var bar in m_BarList) {
			m_FocusCom.AddItemLinkElem(
				new UIFocusableItemLinkElem(
					bar.gameObject,
					null, 
					null,
					null,
					m_DepoFirstObj)
			);
		}
	}
	
	private void UpdateUpObjectOfBarPageLink(GameObject obj) {
		foreach (var pageLinkEle in m_PageLinkEleList) {
			pageLinkEle.link_up = obj;
		}
	}

	private void LoadCheckBoxOption() {
		// The detail option defaults to checked when no value is saved, and the count option to
		// unchecked.
		m_detailCheckBox.isChecked = PlayerPrefs.GetInt (WAREHOUSE_OP_ITEM_DETAIL, 1) == 1;
		// The checkbox notifies this object by method name, so ChangeDetailCheck must keep this
		// exact name.
		m_detailCheckBox.eventReceiver = gameObject;
		m_detailCheckBox.functionName = "ChangeDetailCheck";
		m_countCheckBox.isChecked = PlayerPrefs.GetInt (WAREHOUSE_OP_EACH_SELECT) == 1;
	}

	void ChangeDetailCheck() {
		// The count checkbox can be used only while the detail checkbox is checked. Otherwise it
		// is greyed out and its collider is disabled.
		if (m_detailCheckBox.isChecked) {
			m_countCheckLabel.color = Color.white;
			m_countCheckBox.checkSprite.color = Color.red;
			m_countCheckBox.GetComponent<Collider>().enabled = true;
		} else {
			m_countCheckLabel.color = Color.gray;
			m_countCheckBox.checkSprite.color = Color.gray;
			m_countCheckBox.GetComponent<Collider>().enabled = false;
		}

		// Hides the check mark when the count checkbox is unchecked, since the sprite colour was
		// just set explicitly.
		m_countCheckBox.checkSprite.alpha = m_countCheckBox.isChecked ? 1 : 0;
	}


	/// <summary>
	/// Saves both checkbox states as 1 or 0 for the next LoadCheckBoxOption.
	/// </summary>
	public void OnDestroy() {
		PlayerPrefs.SetInt (WAREHOUSE_OP_ITEM_DETAIL, m_detailCheckBox.isChecked ? 1 : 0);
		PlayerPrefs.SetInt (WAREHOUSE_OP_EACH_SELECT, m_countCheckBox.isChecked ? 1 : 0);
	}
}
