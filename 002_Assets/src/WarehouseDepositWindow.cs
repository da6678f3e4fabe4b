/*
 * Shows the player's bag items as a paged list of bars, ten per page, from which items are
 * deposited into a warehouse. Init fetches inventory, equipment and character status, sorts bag
 * entries into m_ItemDic by kind, picks the shown list m_SelectList, sorts it and fills the reused
 * bars through UpdateBar. The category pull-down, the sort pull-down and the sort-filter window
 * each replace or reorder m_SelectList, reset to page one and redraw. Clicks go through
 * OnChildClick, which ignores input until Init completes. AddLinkEle must run before the first
 * Init, because AddLinkBar reads the m_FocusCom and m_DrawFirstObj it stores.
 */
using System.Collections.Generic;
using System.Collections;
using UnityEngine;

public class WarehouseDepositWindow : UiPanelControl
{
	/// <summary>
	/// Both the number of bar objects created once and the number of items per page.
	/// </summary>
	private const int BAR_MAX = 10;

	//----------------------------
	// unity
	//----------------------------

	[SerializeField]
	UILabel m_TitleLabel;
	[SerializeField]
	UILabel m_CatLabel;
	[SerializeField]
	UILabel m_BagWeightLabel;
	[SerializeField]
	UILabel m_BagFrameLabel;
	[SerializeField]
	UILabel m_CloseButtonLabel;

	[SerializeField]
	UILabel		m_SortLabel;

	[SerializeField]
	UILabel m_BagWeightValLabel;
	[SerializeField]
	UILabel m_BagFrameValLabel;

	[SerializeField]
	BarPageControl m_BarPageCtrl;
	[SerializeField]
	ScrollBarPanel m_ScrollBarPanel;
	[SerializeField]
	PullDownListButton m_CategoryPullDownButton;
	[SerializeField]
	PullDownListButton m_SortPullDownButton;

	[SerializeField]
	GameObject m_helpBookButton;

	private WarehouseWindowManager m_Mane;
	private ChrStatResponsePacket m_ChrStat;

	/// <summary>
	/// Keyed by ItemKind. ALL receives every bag entry from the last Init, and each kind key
	/// receives the subset of matching item kind.
	/// </summary>
	private CompactDictionary<WarehouseWindowManager.ItemKind, List<InventoryListResponsePacket.Bag>> m_ItemDic;
	private WarehouseWindowManager.ItemKind m_NowDispKind;
	private SortFilterUtil.SortKind m_NowSortKind;
	private List<ItemBarBase> m_BarList;
	private HelpBookElement m_helpBookElement;
	/// <summary>
	/// Set only at the end of Init; OnChildClick drops every click while it is false.
	/// </summary>
	private bool m_isInit = false;
	/// <summary>
	/// Gates OnBackKey; cleared during Init and while the equipped-item warning is open.
	/// </summary>
	private bool m_isBackKey = false;

	private EquipListResponsePacket m_EQListRes;



	//外部から指定する為だけのページボタンリンク作成用リスト
	private List<UIFocusableItemLinkElem> m_PageLinkEleList;
	private GameObject m_DrawFirstObj;
	private UIFocusableComponent m_FocusCom;

	private ItemSortFilterWindow.SortFilterSettings m_sortFilterSettings;

	/// <summary>
	/// The list currently paged and drawn; ChangeCategory and Init assign a bucket of m_ItemDic to
	/// it by reference rather than copying it.
	/// </summary>
	private List<InventoryListResponsePacket.Bag> m_SelectList;

	public static WarehouseDepositWindow Create()
	{
		GameObject go = CommonApiBase.CreateUi(GameConstants.UI_ROOT_PATH, "ui/Warehouse/WarehouseDepositWindow");
		return go.GetComponent<WarehouseDepositWindow>();
	}

	public PullDownListButton PullDownButtonObj
	{
		get { return m_CategoryPullDownButton; }
	}

	public GameObject RightArrowObj
	{
		get { return m_BarPageCtrl.RightArrowObject; }
	}

	public GameObject CloseButtonObj
	{
		get
		{
			return m_CloseButtonLabel.transform.parent.gameObject;
		}
	}


	//----------------------------
	// プロパティ
	//----------------------------

	/// <summary>
	/// 親クラスのセット
	/// </summary>
	public WarehouseWindowManager Manager
	{
		set { m_Mane = value; }
	}

	/// <summary>
	/// 初期化しているか
	/// </summary>
	public bool IsInit
	{
		get { return m_isInit; }
	}

	public SortFilterUtil.SortKind SelectSortKind
	{
		get { return m_NowSortKind; }
		set { m_NowSortKind = value; }
	}

	public List<InventoryListResponsePacket.Bag> BagItemList
	{
		// Returns the ALL bucket from the last Init, whatever category is currently shown.
		get { return m_ItemDic[WarehouseWindowManager.ItemKind.ALL]; }
	}

    public EquipListResponsePacket EquipInfo
    {
        get { return m_EQListRes; }
    }

	/// <summary>
	/// 生成時呼び出し
	/// </summary>
	protected override void Awake()
	{
		base.Awake();

		m_ItemDic = new CompactDictionary<WarehouseWindowManager.ItemKind, List<InventoryListResponsePacket.Bag>>();
		m_BarList = new List<ItemBarBase>();
		// Buckets are made for ItemKind values 0 through 7 by casting the loop index; indexing
		// m_ItemDic with any other kind finds no entry.
		for (int i = 0; i < 8; ++i)
		{
			m_ItemDic.Add((WarehouseWindowManager.ItemKind)i, new List<InventoryListResponsePacket.Bag>());
		}
		m_NowDispKind = WarehouseWindowManager.ItemKind.ALL;
		m_NowSortKind = SortFilterUtil.SortKind.OLDER;

		m_BarPageCtrl.MaxPage = 1;
		m_BarPageCtrl.NowPage = 1;
		// Moving between pages only redraws the bars; the list itself is not re-sorted.
		m_BarPageCtrl.UpdateFunc = (p) => { UpdateBar(); };

		SetText();

		SetHelpBookElement();

		m_PageLinkEleList = new List<UIFocusableItemLinkElem>();

		m_SelectList = new List<InventoryListResponsePacket.Bag>();
	}

	/// <summary>
	/// テキスト反映
	/// </summary>
	private void SetText()
	{
		m_TitleLabel.text = StringTable.GetStringTable(StringTable.TableData.WAREHOUSE_DEPOSIT_TITLE);
		m_CatLabel.text = StringTable.GetStringTable(StringTable.TableData.WAREHOUSE_DEPOSIT_CAT);
		m_BagWeightLabel.text = StringTable.GetStringTable(StringTable.TableData.WAREHOUSE_DEPOSIT_WEIGHT);
		m_BagFrameLabel.text = StringTable.GetStringTable(StringTable.TableData.WAREHOUSE_DEPOSIT_FRAME);
		m_CloseButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.CMN_WIN_CLOSE);
		m_SortLabel.text = StringTable.GetStringTable(StringTable.TableData.WAREHOUSE_CMN_SORT);
	}

	private void SetHelpBookElement()
	{
		// The help button stays visible only when invite data exists for this window, is enabled
		// and resolves to a help book element.
		var contentInvite = GlobalResources.instance.contentInviteData.Find(UiWindowNameEnum.WarehouseDepositWindow);
		if (contentInvite != null)
		{
			if (contentInvite.Value.isEnable)
			{
				m_helpBookElement = GlobalResources.instance.helpBookData.find(contentInvite.Value.help_book_id);
			}
		}

		if (m_helpBookElement == null)
		{
			m_helpBookButton.SetActive(false);
		}
	}

	/// <summary>
	/// スタートでやる部分
	/// </summary>
	private void Start()
	{
		// Without the new filter-sort mode, m_sortFilterSettings is never loaded here.
		if(m_Mane.IsUseNewFilterSort)
		{
			m_sortFilterSettings = SortFilterUtil.LoadItemSortFilterSettings(SortFilterUtil.ItemSortFilterUI.Bag);
		}

		if (m_CategoryPullDownButton != null)
		{
			m_CategoryPullDownButton.Init(
				m_Mane.GetCategoryNameList(),
				(str) =>
				{
					var itemKind = m_Mane.GetCategoryKind(str);

					// Choosing the sort-filter entry opens the filter window instead of switching
					// buckets; m_NowDispKind is set first so a later Init rebuilds the filtered
					// list.
					if (m_Mane.IsUseNewFilterSort && itemKind ==  WarehouseWindowManager.ItemKind.SORT_FILTER)
					{
						m_NowDispKind = itemKind;

						SortFilterClick();
					}
					else
					{
						ChangeCategory(itemKind);
					}
				});

			// Allows re-selecting the same entry, so the filter window can be reopened while the
			// sort-filter category is already shown.
			m_CategoryPullDownButton.PermitSameSelect = m_Mane.IsUseNewFilterSort;
		}

		if (m_SortPullDownButton != null)
		{
			m_SortPullDownButton.Init(
				m_Mane.GetSortNameList(),
				(name) =>
				{
					var kind = m_Mane.GetSortKind(name);
					ChangeSort(kind);
				});
		}
	}

	/// <summary>
	/// Android バックキー用
	/// </summary>
	public override void OnBackKey()
	{
		if (m_isBackKey)
		{
			m_Mane.CloseAll();
		}
	}
	/// <summary>
	/// 説明書クリック時
	/// </summary>
	private void OnClickHelpBook()
	{
		if(m_helpBookElement == null)
		{
			return;
		}

		// isClickBarTask blocks ClickBar while the help content is open; the callback clears it
		// and shows the main window again.
		m_Mane.isClickBarTask = true;
		m_Mane.SetMainActive(false);

		var exec = HelpContentExec.Create((res) =>
		{
			m_Mane.isClickBarTask = false;
			m_Mane.SetMainActive(true);
			return;
		}, m_helpBookElement);
	}

	/// <summary>
	/// カテゴリ変更
	/// </summary>
	/// <param name="kind"></param>
	private void ChangeCategory(WarehouseWindowManager.ItemKind kind)
	{
		// Reselecting the shown category does nothing, so the list is not re-sorted and the page
		// is kept.
		if (m_NowDispKind == kind)
		{
			return;
		}

		m_NowDispKind = kind;
		m_SelectList = m_ItemDic[kind];
		SortFilterUtil.ExecSortItem(ref m_SelectList, m_NowSortKind);

		// Page count rounds up with at least one page: 0 items gives 1, 10 gives 2-1=1, 11 gives
		// 2, 25 gives 3.
		int maxPage = (m_SelectList.Count / BAR_MAX) + 1;
		if (m_SelectList.Count != 0 && m_SelectList.Count % BAR_MAX == 0)
		{
			maxPage -= 1;
		}
		m_BarPageCtrl.MaxPage = maxPage;
		m_BarPageCtrl.NowPage = 1;

		UpdateBar();
	}

	/// <summary>
	/// ソート変更
	/// </summary>
	/// <param name="kind"></param>
	private void ChangeSort(SortFilterUtil.SortKind kind)
	{
		// m_NowSortKind is updated only after the list is re-sorted and redrawn, and an unchanged
		// kind returns early.
		if (m_NowSortKind == kind)
		{
			return;
		}

		SortFilterUtil.ExecSortItem(ref m_SelectList, kind);

		int maxPage = (m_SelectList.Count / BAR_MAX) + 1;
		if (m_SelectList.Count != 0 && m_SelectList.Count % BAR_MAX == 0)
		{
			maxPage -= 1;
		}
		m_BarPageCtrl.MaxPage = maxPage;
		m_BarPageCtrl.NowPage = 1;

		UpdateBar();

		m_NowSortKind = kind;
	}

	/// <summary>
	/// バーをクリック
	/// </summary>
	/// <param name="component"></param>
	/// <returns></returns>
	private IEnumerator ClickBar(GameObject component)
	{
		// Ignored while the manager reports another bar task, such as open help, is in progress.
		if (m_Mane.isClickBarTask)
		{
			yield break;
		}

		ItemBarBase bar = component.GetComponent<ItemBarBase>();

		//装備中
		if (bar.Emark.enabled)
		{
			// Emark is enabled by UpdateBar for equipped items, so equipped items get a warning
			// instead of a deposit.
			yield return AlartDeposit();
			yield break;
		}

		ItemElement ele = GlobalResources.instance.itemData.find(bar.ItemInfo.itemNo);

		// In detail mode the item goes to the manager's detail view and the main window stays
		// active; the lock check below is not reached.
		if (m_Mane.IsOpenDetail)
		{
			//詳細を開く時
			m_Mane.ChangeToDeposit(bar.ItemInfo);
		}
		else
		{
			//施錠されている場合は何もしない
			if (bar.ItemInfo.locked)
			{
				yield break;
			}

			// The count picker opens only when the manager allows count selection, the item can
			// stack and more than one is held; for example 5 stackable potions open the picker
			// while a single sword is deposited at once with its full count.
			if (m_Mane.IsSelectCount && ele.maxStack > 1 && bar.ItemInfo.itemCount > 1)
			{
				//個数選択モード
				m_Mane.CountOnlyWindow.SetInfo(bar.ItemInfo, ele, WarehouseCountOnlyWindow.TYPE.DEPOSIT, bar.ItemInfo.itemCount);
				m_Mane.CountOnlyWindow.gameObject.SetActive(true);
			}
			else
			{
				//預け入れ
				GameSystem.inst.StartCoroutine(m_Mane.DepositTask(bar.ItemInfo, ele, bar.ItemInfo.itemCount));
			}
			// Reached for both the picker and the direct deposit; locked items returned before
			// this, so they leave the window unchanged.
			m_Mane.SetMainActive(false);
		}
	}

	/// <summary>
	/// 預けるとき警告
	/// </summary>
	/// <returns></returns>
	private IEnumerator AlartDeposit()
	{
		// The warning window is polled each frame until it deactivates itself, then destroyed;
		// afterwards the back key is re-enabled and isClickBarTask cleared.
		m_isBackKey = false;
		GameObject okWindow = CommonApiBase.CreateUi("UI Root (2D)", "ui/PlayerTower/EditTowerMember/OKWindow");
		OKWindow okw = okWindow.AddComponent<OKWindow>();
		okw.SetText(m_Mane.m_TextDict[12], m_Mane.m_TextDict[13]);
		okw.SetModal();
		while (okWindow.activeSelf)
		{
			yield return null;
		}
		DestroyImmediate(okWindow);
		m_isBackKey = true;
		m_Mane.isClickBarTask = false;
	}

	/// <summary>
	/// ソートフィルタ窓開く
	/// </summary>
	public void SortFilterClick()
	{
		// The main window is hidden while the filter window is open and shown again in its
		// callback before the new settings are applied.
		m_Mane.SetMainActive(false);

		ItemSortFilterWindow.CreateNameSearch(
			(ret) =>
			{
				m_Mane.SetMainActive(true);
				ChangeSortFilter(ret);
			},
			m_sortFilterSettings,
			SortFilterUtil.ItemSortFilterUI.Bag
		);

	}

	private void ChangeSortFilter(ItemSortFilterWindow.SortFilterSettings settings)
	{
		m_sortFilterSettings = settings;

		// The category button shows a label built from the chosen filter settings instead of a
		// category name.
		m_CategoryPullDownButton.ButtonLabel.text = SortFilterUtil.GetCategoryLabelText(m_sortFilterSettings);

		CreateFilterList();
		// Like ChangeCategory, the rebuilt list is sorted with the current sort kind and the view
		// goes back to page one.
		SortFilterUtil.ExecSortItem(ref m_SelectList, m_NowSortKind);
		int maxPage = (m_SelectList.Count / BAR_MAX) + 1;
		if (m_SelectList.Count != 0 && m_SelectList.Count % BAR_MAX == 0)
		{
			maxPage -= 1;
		}
		m_BarPageCtrl.MaxPage = maxPage;
		m_BarPageCtrl.NowPage = 1;

		UpdateBar();
	}

	private void CreateFilterList()
	{
		// The manager builds the filtered list from all buckets and the stored settings.
		m_SelectList = m_Mane.CreateFilterList(m_ItemDic, m_sortFilterSettings);
	}

	/// <summary>
	/// フォーカスオブジェクトを取得
	/// </summary>
	/// <returns></returns>
	public List<GameObject> GetFocusObjList()
	{
		List<GameObject> focusObjList = new List<GameObject>();

		focusObjList.AddRange(m_CategoryPullDownButton.GetFocusObjList());
		focusObjList.AddRange(m_SortPullDownButton.GetFocusObjList());

		foreach (var bar in m_BarList)
		{
			focusObjList.Add(bar.gameObject);
		}
		focusObjList.AddRange(m_BarPageCtrl.GetFocusObjList());

		focusObjList.Add(m_CloseButtonLabel.transform.parent.gameObject);

		return focusObjList;
	}


	/// <summary>
	/// 装備しているか
	/// </summary>
	/// <returns></returns>
	private bool isEquip(long uid)
	{

		// Linear scan of both the equipped and the avatar item lists; m_EQListRes must be loaded,
		// which Init waits for before calling UpdateBar.
		foreach (long eid in m_EQListRes.inEquipItemList)
		{
			if (eid == uid)
			{
				return true;
			}
		}

		foreach (long eid in m_EQListRes.avatarItemList)
		{
			if (eid == uid)
			{
				return true;
			}
		}
		return false;
		}

	/// <summary>
	/// 子供がクリックされた時の動作
	/// </summary>
	/// <param name="component"></param>
	public override void OnChildClick(GameObject component)
	{
		// Clicks arriving before Init completes, or during a later Init, are dropped.
		if (!m_isInit)
		{
			return;
		}

		switch (component.name)
		{
			case "CloseButton"://終了
				m_Mane.CloseAll();
				break;
			case "WarehouseItemBar":
				StartCoroutine(ClickBar(component));
				break;
			case "HelpBookButton":
				OnClickHelpBook();
				break;
		}
	}

	public IEnumerator Init()
	{
		m_isInit = false;
		m_isBackKey = false;

		// Equipment and status requests run alongside the inventory request and are awaited later,
		// before their results are used.
		Coroutine equipCoroutine = CommonApi.GetEquipInfoListStart((obj) => { m_EQListRes = obj; });

		Coroutine charaStatusCoroutine = CommonApi.GetCharaStatusStart((obj) => { m_ChrStat = obj; });


		int weight = 0;
		int frame = 0;
		int itemCnt = 0;

		// Buckets are emptied so that calling Init again does not duplicate entries.
		foreach (var bag in m_ItemDic.Values)
		{
			bag.Clear();
		}

		yield return CommonApi.GetInventoryItemListStart((obj) =>
		{
			// Entries get a 1-based index in server order, and each is changed through a local and
			// stored back into the array before being added to buckets.
			int num = 1;
			for (int i = 0; i < obj.inBag.Length; ++i)
			{
				InventoryListResponsePacket.Bag buf = obj.inBag[i];
				buf.index = num;
				buf.itemElement = GlobalResources.instance.itemData.find(obj.inBag[i].itemNo);
				obj.inBag[i] = buf;
				num++;
				m_ItemDic[WarehouseWindowManager.ItemKind.ALL].Add(obj.inBag[i]);
				// Kinds not matched here appear only in the ALL bucket.
				switch (obj.inBag[i].itemElement.itemKind)
				{
					case (int)ItemElementBase.NewItemKind.USE://アイテム
						m_ItemDic[WarehouseWindowManager.ItemKind.USE].Add(obj.inBag[i]);
						break;
					case (int)ItemElementBase.NewItemKind.WEAPON://武器
						m_ItemDic[WarehouseWindowManager.ItemKind.WEAPON].Add(obj.inBag[i]);
						break;
					case (int)ItemElementBase.NewItemKind.ARMOR://防具
						m_ItemDic[WarehouseWindowManager.ItemKind.CLOTH].Add(obj.inBag[i]);
						break;
					case (int)ItemElementBase.NewItemKind.COLLECTION://素材
						m_ItemDic[WarehouseWindowManager.ItemKind.COLLECT].Add(obj.inBag[i]);
						break;
					case (int)ItemElementBase.NewItemKind.AVATAR_WEAPON://アバター武器
						m_ItemDic[WarehouseWindowManager.ItemKind.AVA_WEAPON].Add(obj.inBag[i]);
						break;
					case (int)ItemElementBase.NewItemKind.AVATAR_ARMOR://アバター防具
						m_ItemDic[WarehouseWindowManager.ItemKind.AVA_CLOTH].Add(obj.inBag[i]);
						break;
				}

				// Bag weight sums count times unit weight, so 3 items of weight 2 add 6.
				weight += (obj.inBag[i].itemCount * obj.inBag[i].itemElement.weight);
			}

			// Frame and item counts come from the server totals, not from counting entries here.
			frame = obj.inBagFrameCount;
			itemCnt = obj.inBagItemCount;
		});

		if(m_Mane.IsUseNewFilterSort && m_NowDispKind == WarehouseWindowManager.ItemKind.SORT_FILTER )
		{
			CreateFilterList();
			m_CategoryPullDownButton.ButtonLabel.text = SortFilterUtil.GetCategoryLabelText(m_sortFilterSettings);
		}
		else
		{
			m_SelectList = m_ItemDic[m_NowDispKind];
		}

		m_SortPullDownButton.SelectBar(m_Mane.GetSortName(m_NowSortKind));

		SortFilterUtil.ExecSortItem(ref m_SelectList, m_NowSortKind);

		int maxPage = (m_SelectList.Count / BAR_MAX) + 1;
		if (m_SelectList.Count != 0 && m_SelectList.Count % BAR_MAX == 0)
		{
			maxPage -= 1;
		}

		m_BarPageCtrl.MaxPage = maxPage;
		// Unlike category changes, the current page is kept unless it is now too high; page 3 with
		// 15 items becomes page 2.
		if (m_BarPageCtrl.MaxPage < m_BarPageCtrl.NowPage)
		{
			m_BarPageCtrl.NowPage = m_BarPageCtrl.MaxPage;
		}

		yield return equipCoroutine;
		yield return charaStatusCoroutine;

		// Both labels read used over maximum.
		m_BagWeightValLabel.text = string.Format("{0}/{1}", weight, m_ChrStat.inMaxWeight);
		m_BagFrameValLabel.text = string.Format("{0}/{1}", itemCnt, frame);


		//一番最初に作成
		if (m_BarList.Count == 0)
		{
			CreateBar();
			AddLinkBar();
		}
		// Passes true so ScrollReset receives the reposition flag, which category and sort changes
		// leave false.
		UpdateBar(true);

		m_isInit = true;
		m_isBackKey = true;

		// The manager refreshes its focus list once the bars are ready.
		m_Mane.UpdateFocusList();
	}

	/// <summary>
	/// 中のバーを作成
	/// </summary>
	private void CreateBar()
	{
		m_ScrollBarPanel.AllBarDestroy();
		// The callback stores the created bars, BAR_MAX of them, as m_BarList.
		m_ScrollBarPanel.CreateAndSetBar<ItemBarBase>(null,
			(arg1) =>
			{
				m_BarList = arg1;
			}, BAR_MAX, "ui/Warehouse/WarehouseItemBar", this);
	}

	/// <summary>
	/// 中のバーを更新
	/// </summary>
	private void UpdateBar(bool isReposion = false)
	{
		// Index of the first item on the current page: page 2 starts at 10, so the bars show items
		// 10 to 19.
		int cnt = (m_BarPageCtrl.NowPage - 1) * BAR_MAX;

		List<InventoryListResponsePacket.Bag> list = m_SelectList;
		GameObject topObj = null;

		// With nothing to show, only the first bar stays active in no-item mode; this needs
		// m_BarList to hold at least one bar.
		if (list.Count == 0)
		{
			foreach (ItemBarBase bar in m_BarList)
			{
				bar.gameObject.SetActive(false);
			}
			m_BarList[0].gameObject.SetActive(true);
			m_BarList[0].NoItemMode();
			m_ScrollBarPanel.ScrollReset();

			topObj = m_BarList[0].gameObject;
			UpdateUpObjectOfBarPageLink(topObj);

			return;
		}

		foreach (ItemBarBase bar in m_BarList)
		{
			if (cnt < list.Count)
			{
				bar.gameObject.SetActive(true);
				bar.NormalMode();
				bar.SetItem(list[cnt]);
				// The key sprite marks locked items, which ClickBar refuses to deposit outside
				// detail mode.
				bar.KeySprite.enabled = list[cnt].locked;
				// Equipped items are darkened and get Emark, which ClickBar checks before any
				// deposit.
				if (isEquip(list[cnt].itemUniqueNo))
				{
					bar.Emark.enabled = true;
					bar.ChangeDark();
				}
				else
				{
					bar.Emark.enabled = false;
					bar.ChangeNormal();
				}

				var equipItem = list[cnt].itemElement;
				// Rmark is cleared every time because bars are reused across pages; weapons, then
				// armour other than accessories and jewels, get their extra info.
				bar.Rmark.enabled = false;
				if (equipItem.itemKind == (int)ItemElementBase.NewItemKind.WEAPON)
				{
					bar.SetWeaponUniqueInfo(list[cnt]);
				}
				else if ((equipItem.itemKind == (int)ItemElementBase.NewItemKind.ARMOR) &&
					(equipItem.itemsubKind != (int)ItemElementBase.NewItemSubKind.ACCESSORY) &&
					(equipItem.itemsubKind != (int)ItemElementBase.NewItemSubKind.JEWEL)
					)
				{
					bar.SetClothUniqueInfo(list[cnt]);
				}

				// Ends as the last active bar, for example the fourth bar on a page of four items.
				topObj = bar.gameObject;
			}
			else
			{
				// Bars past the end of the list are hidden, so a last page of 3 items shows 3
				// bars.
				bar.gameObject.SetActive(false);
			}
			++cnt;
		}
		m_ScrollBarPanel.ScrollReset(isReposion);

		// The page controls' up link follows the last visible bar, or the no-item bar when the
		// list is empty.
		UpdateUpObjectOfBarPageLink(topObj);
	}

	/// <summary>
	/// オブジェクトを追加
	/// </summary>
	/// <param name="com"></param>
	public void AddLinkEle(UIFocusableComponent com, WarehouseDrawerWindow drawMenu)
	{
		m_FocusCom = com;
		UIFocusableItemLinkElem linkEle = null;

		// Stored so AddLinkBar can link every bar to the drawer's pull-down button.
		m_DrawFirstObj = drawMenu.PullDownButtonObj.ButtonObj;

		//カテゴリとソートのフォーカス先を作っておく
		com.AddItemLinkElem(new UIFocusableItemLinkElem(
												m_CategoryPullDownButton.ButtonObj,
												null,
												null,
												drawMenu.PullDownButtonObj.ButtonObj,
												null
												));

		linkEle = new UIFocusableItemLinkElem(
								m_BarPageCtrl.LeftArrowObject,
								null,
								m_CloseButtonLabel.transform.parent.gameObject,
								null,
								null
								);
		// The three page-control entries are also kept in m_PageLinkEleList so their up link can
		// be retargeted after each redraw.
		m_PageLinkEleList.Add(linkEle);

		linkEle = new UIFocusableItemLinkElem(
				m_BarPageCtrl.PageInputObject,
				null,
				m_CloseButtonLabel.transform.parent.gameObject,
				null,
				null
			);
		m_PageLinkEleList.Add(linkEle);

		linkEle = new UIFocusableItemLinkElem(
						m_BarPageCtrl.RightArrowObject,
						null,
						m_CloseButtonLabel.transform.parent.gameObject,
						drawMenu.LeftArrow,
						null
						);
		m_PageLinkEleList.Add(linkEle);

		//ページボタンフォーカスを追加
		foreach (var pageEle in m_PageLinkEleList)
		{
			com.AddItemLinkElem(pageEle);
		}

		com.AddItemLinkElem(new UIFocusableItemLinkElem(
												CloseButtonObj,
												null,
												null,
												drawMenu.OpenDetailBoxObj,
												null
												));
	}

	private void AddLinkBar()
	{
		// Links whose owner objects have been destroyed are dropped before the bar links are
		// added.
		m_FocusCom.RemoveOwnerNullLinkElement();

		foreach (ItemBarBase bar in m_BarList)
		{
			m_FocusCom.AddItemLinkElem(new UIFocusableItemLinkElem(
													bar.gameObject,
													null,
													null,
													m_DrawFirstObj,
													null
													));
		}

	}

	private void UpdateUpObjectOfBarPageLink(GameObject obj)
	{
		foreach (var item in m_PageLinkEleList)
		{
			// Updated on every UpdateBar so navigating up from the page controls lands on the last
			// visible bar.
			item.link_up = obj;
		}
	}
}
