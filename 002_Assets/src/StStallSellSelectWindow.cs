/*
 * Lets the player pick an item from the bag or the garage to sell in a street stall. Init fetches
 * both inventories and the equip list, CheckEnableListItem drops items that may not be listed, and
 * CreateList splits the rest into page lists indexed [category][page][slot], ten items per page.
 * UpdateBarTask copies the current page into the ten scroll bars. The pulldown, bag button, page
 * control and sort-filter dialog each rebuild or re-point those lists and then call it. Clicking a
 * bar either shows an alert for an equipped item or hands the item to
 * StreetStallManager.ChangeSellInput.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class StStallSellSelectWindow : UiPanelControl
{
	private const int PAGE_MAX_BAR = 10;

	private EquipListResponsePacket m_EQListPacket;

	private List<ItemBarBase> m_ItemBarList;

	/// <summary>
	/// First index is an ITEM_KIND value (0 to 7), second the page, third the bar slot. Category 0
	/// receives every listed item as well as its own kind's list.
	/// </summary>
	private List<List<List<InventoryListResponsePacket.Bag>>> m_BagItemPageList;

	private List<List<List<InventoryListResponsePacket.Bag>>> m_WareItemPageList;

	/// <summary>
	/// Points at either m_BagItemPageList or m_WareItemPageList, following m_BagKind; used to read
	/// MaxPage for the current category.
	/// </summary>
	private List<List<List<InventoryListResponsePacket.Bag>>> m_NowSelectItemPageList;

	/// <summary>
	/// Current ITEM_KIND as an int; 7 means the sort-filter view.
	/// </summary>
	private int m_NowSelect;

	/// <summary>
	/// Unique-info packets cached per itemUniqueNo so a bar shown again on a later page reuses the
	/// packet; Init clears both caches.
	/// </summary>
	private CompactDictionary<long, ItemInfoWeaponResponsePacket> m_WeaponUniqueInfoList;

	private CompactDictionary<long, ItemInfoClothingResponsePacket> m_ClothUniqueInfoList;

	/// <summary>
	/// Seven entries, one per EQ_SITE value before MAX; PushItemBar reads slot 0 for weapons and
	/// slots 2 to 4 for armor.
	/// </summary>
	private int[] m_EquipItemNoAry;

	private BAG_KIND m_BagKind = BAG_KIND.BAG;

	/// <summary>
	/// Indexed by ITEM_KIND value. SetText overwrites every entry with text from
	/// StreetStallManager, and Init later selects the pulldown by these strings, so they must match
	/// the keys of m_ItemKindDic.
	/// </summary>
	private string[] ITEM_KIND_NAME = new string[]
	{
		"全て",
		"消費",
		"武器",
		"防具",
		"収集品",
		"アバター武器",
		"アバター防具",
		"整頓"
	};

	[SerializeField]
	private UILabel m_BagButtonLabel;

	[SerializeField]
	private UILabel m_TitleLabel;

	[SerializeField]
	private UILabel m_CategoryNameLabel;

	[SerializeField]
	private UILabel m_BackButtonLabel;

	[SerializeField]
	private UILabel m_BagButtonNameLabel;

	/// <summary>
	/// Gates OnBackKey; it is cleared while a request, the sort-filter dialog or the alert window
	/// is open.
	/// </summary>
	private bool m_isBackKey;

	[SerializeField]
	private BarPageControl m_BarPageCtrl;

	[SerializeField]
	private ScrollBarPanel_lambda m_ScrollBarPanel;

	[SerializeField]
	private PullDownListButton m_PullDownListButton;

	/// <summary>
	/// Maps pulldown text to a category; the pulldown's entries are read from this dictionary's
	/// keys.
	/// </summary>
	private CompactDictionary<string, ITEM_KIND> m_ItemKindDic;

	private UIFocusableComponent m_FocusCom;

	private bool m_useNewFilterSort;

	private ItemSortFilterWindow.SortFilterSettings m_bagSortFilterSettings;

	private ItemSortFilterWindow.SortFilterSettings m_garageSortFilterSettings;

	/// <summary>
	/// Unpaged copies of every fetched bag and garage item, filled only under the new sort filter.
	/// Each carries its 1-based index and ItemElement, from which CreateFilterList and
	/// ChangeCategory rebuild pages.
	/// </summary>
	private List<InventoryListResponsePacket.Bag> m_bagItemList = new List<InventoryListResponsePacket.Bag>();

	private List<InventoryListResponsePacket.Bag> m_garageItemList = new List<InventoryListResponsePacket.Bag>();

	protected override void Awake()
	{
		base.Awake();
		m_NowSelect = 0;
		m_BagKind = BAG_KIND.BAG;
		m_BagItemPageList = new List<List<List<InventoryListResponsePacket.Bag>>>();
		m_WareItemPageList = new List<List<List<InventoryListResponsePacket.Bag>>>();
		m_WeaponUniqueInfoList = new CompactDictionary<long, ItemInfoWeaponResponsePacket>();
		m_ClothUniqueInfoList = new CompactDictionary<long, ItemInfoClothingResponsePacket>();
		m_ItemKindDic = new CompactDictionary<string, ITEM_KIND>();
		m_EquipItemNoAry = new int[7];
		m_ItemBarList = new List<ItemBarBase>();
		// Init later sets the page to 1 before any bars are filled.
		m_BarPageCtrl.NowPage = 0;
		// Page changes in the bar page control redraw the bars through UpdateBar.
		m_BarPageCtrl.UpdateFunc = delegate
		{
			UpdateBar();
		};
		m_NowSelectItemPageList = m_BagItemPageList;
		m_ScrollBarPanel.BarClickFunc = delegate(GameObject bar)
		{
			PushItemBar(bar);
		};
		// Called before CreateBar has produced any bars, so only the buttons and page controls are
		// focusable here; UpdateBarTask re-registers the full list once bars exist.
		SetFocus();
		m_bagSortFilterSettings = new ItemSortFilterWindow.SortFilterSettings();
		m_garageSortFilterSettings = new ItemSortFilterWindow.SortFilterSettings();
		m_useNewFilterSort = SortFilterUtil.IsEnableUseNewFilterSort(GameConstants.USE_NEW_SORT_FILTER_STSTALL_SELL);
	}

	/// <summary>
	/// Must run before Start fills m_ItemKindDic, because both read the same text-table entries and
	/// Init relies on the two matching.
	/// </summary>
	private void SetText()
	{
		StreetStallManager instance = StreetStallManager.inst;
		m_TitleLabel.text = instance.m_TextDict[16];
		if (m_CategoryNameLabel != null)
		{
			m_CategoryNameLabel.text = instance.m_TextDict[17];
		}
		m_BackButtonLabel.text = instance.m_TextDict[133];
		m_BagButtonLabel.text = instance.GetText(StreetStallManager.TEXT_KEY.SB_NAME_BAG);
		m_BagButtonNameLabel.text = instance.GetText(StreetStallManager.TEXT_KEY.SB_BAG_BUTTON_NAME);
		ITEM_KIND_NAME[0] = instance.m_TextDict[20];
		ITEM_KIND_NAME[1] = instance.m_TextDict[21];
		ITEM_KIND_NAME[2] = instance.m_TextDict[23];
		ITEM_KIND_NAME[3] = instance.m_TextDict[24];
		ITEM_KIND_NAME[4] = instance.m_TextDict[25];
		ITEM_KIND_NAME[5] = instance.m_TextDict[26];
		ITEM_KIND_NAME[6] = instance.m_TextDict[27];
		ITEM_KIND_NAME[7] = StringTable.GetStringTable(StringTable.TableData.None_4684);
	}

	private void Start()
	{
		SetText();
		CreateBar();
		CommonApiBase.AddDeleteUIObject(base.gameObject);
		StreetStallManager instance = StreetStallManager.inst;
		// Keys are added in a different order from ITEM_KIND_NAME; the list below follows the
		// dictionary's key enumeration, not the enum order.
		m_ItemKindDic.Add(instance.m_TextDict[20], ITEM_KIND.ALL);
		m_ItemKindDic.Add(instance.m_TextDict[21], ITEM_KIND.USE);
		m_ItemKindDic.Add(instance.m_TextDict[23], ITEM_KIND.WEAPON);
		m_ItemKindDic.Add(instance.m_TextDict[24], ITEM_KIND.ARMOR);
		m_ItemKindDic.Add(instance.m_TextDict[26], ITEM_KIND.AVATAR_WEAPON);
		m_ItemKindDic.Add(instance.m_TextDict[27], ITEM_KIND.AVATAR_ARMOR);
		m_ItemKindDic.Add(instance.m_TextDict[25], ITEM_KIND.COLLECTION);
		// The sort-filter entry exists only when the new sort filter is enabled; choosing it opens
		// the dialog instead of switching category.
		if (m_useNewFilterSort)
		{
			m_ItemKindDic.Add(StringTable.GetStringTable(StringTable.TableData.None_4684), ITEM_KIND.SORT_FILTER);
		}
		List<string> list = new List<string>();
		foreach (string key in m_ItemKindDic.Keys)
		{
			list.Add(key);
		}
		if (m_PullDownListButton != null)
		{
			m_PullDownListButton.Init(list, delegate(string name)
			{
				if (m_ItemKindDic[name] == ITEM_KIND.SORT_FILTER)
				{
					SortFilterClick();
				}
				else
				{
					ChangeCategory((int)m_ItemKindDic[name]);
				}
			});
			m_PullDownListButton.PermitSameSelect = m_useNewFilterSort;
		}
	}

	private void CreateBar()
	{
		m_ItemBarList = new List<ItemBarBase>();
		// Creates ten bars, each pushed to z = -1, and keeps the list the panel returns.
		m_ScrollBarPanel.CreateAndSetBar<ItemBarBase>(delegate(ItemBarBase bar, int idx)
		{
			bar.transform.SetLocalPosZ(-1f);
		}, delegate(List<ItemBarBase> barList)
		{
			m_ItemBarList = barList;
		}, 10, ItemBarBase.ResPath);
	}

	public void UpdateBar()
	{
		// The coroutine never yields before its end, so StartCoroutine runs the whole redraw at
		// once.
		StartCoroutine(UpdateBarTask());
	}

	private IEnumerator UpdateBarTask()
	{
		// Page index for the current page; with m_NowSelect it picks the page to show.
		int idx = m_BarPageCtrl.NowPageAsIdx;
		List<List<List<InventoryListResponsePacket.Bag>>> nowSelectWarehouse = null;
		if (m_BagKind == BAG_KIND.BAG)
		{
			nowSelectWarehouse = m_BagItemPageList;
		}
		else
		{
			nowSelectWarehouse = m_WareItemPageList;
		}
		// Fills all ten bars. Slots past the page's item count are hidden; for example a 5-item
		// last page shows bars 0 to 4 and hides 5 to 9.
		for (int i = 0; i < 10; i++)
		{
			if (i < nowSelectWarehouse[m_NowSelect][idx].Count)
			{
				InventoryListResponsePacket.Bag item = nowSelectWarehouse[m_NowSelect][idx][i];
				m_ItemBarList[i].gameObject.SetActive(true);
				m_ItemBarList[i].NormalMode();
				m_ItemBarList[i].SetItem(item);
				ItemElement itemElement = GlobalResources.instance.itemData.find(item.itemNo);
				// Weapon or clothing unique info is built on first sight of an itemUniqueNo and
				// reused from the cache afterwards.
				if (itemElement.isEquipUniqueInfo)
				{
					if (itemElement.isWeapon)
					{
						if (!m_WeaponUniqueInfoList.ContainsKey(item.itemUniqueNo))
						{
							m_WeaponUniqueInfoList.Add(item.itemUniqueNo, CommonUtil.GetDisguiseWeaponUniquePacket(item));
						}
						m_ItemBarList[i].SetWeaponUniqueInfo(nowSelectWarehouse[m_NowSelect][idx][i], m_WeaponUniqueInfoList[item.itemUniqueNo]);
					}
					else
					{
						if (!m_ClothUniqueInfoList.ContainsKey(item.itemUniqueNo))
						{
							m_ClothUniqueInfoList.Add(item.itemUniqueNo, CommonUtil.GetDisguiseClothUniquePacket(item));
						}
						m_ItemBarList[i].SetClothUniqueInfo(nowSelectWarehouse[m_NowSelect][idx][i], m_ClothUniqueInfoList[item.itemUniqueNo]);
					}
				}
				// The E mark flags items in the equip list; PushItemBar uses it to refuse the sale
				// and show an alert.
				if (CommonUtil.CheckEquip(m_EQListPacket, item.itemUniqueNo))
				{
					m_ItemBarList[i].Emark.enabled = true;
				}
				else
				{
					m_ItemBarList[i].Emark.enabled = false;
				}
				m_ItemBarList[i].Rmark.enabled = false;
			}
			else
			{
				m_ItemBarList[i].gameObject.SetActive(false);
			}
		}
		// When the page is empty, bar 0 is turned back on in no-item mode so the list always shows
		// one bar.
		if (!m_ItemBarList[0].gameObject.activeSelf)
		{
			CommonUtilBase.SetActiveRecursively(m_ItemBarList[0].gameObject, true);
			m_ItemBarList[0].NoItemMode();
		}
		m_ScrollBarPanel.ScrollReset();
		m_FocusCom.SetParts(GetFocusObjList(), false);
		yield break;
	}

	public IEnumerator Init()
	{
		// Resets the comparison item and selection so each opening starts on the bag, category
		// ALL, with empty unique-info caches.
		StreetStallManager.inst.m_CompareItem = 0;
		m_NowSelect = 0;
		m_BarPageCtrl.NowPage = 1;
		m_BarPageCtrl.MaxPage = 1;
		m_BagKind = BAG_KIND.BAG;
		m_ClothUniqueInfoList.Clear();
		m_WeaponUniqueInfoList.Clear();
		m_NowSelectItemPageList = m_BagItemPageList;
		StreetStallManager.inst.m_isSelectGarage = false;
		m_BagButtonLabel.text = StreetStallManager.inst.GetText(StreetStallManager.TEXT_KEY.SB_NAME_BAG);
		// Gives each of the eight categories an outer list; GetBagItem clears and rebuilds these
		// with a seeded first page.
		for (int i = 0; i < 8; i++)
		{
			m_BagItemPageList.Add(new List<List<InventoryListResponsePacket.Bag>>());
			m_WareItemPageList.Add(new List<List<InventoryListResponsePacket.Bag>>());
		}
		if (m_useNewFilterSort)
		{
			m_bagSortFilterSettings = SortFilterUtil.LoadItemSortFilterSettings(SortFilterUtil.ItemSortFilterUI.Bag);
			m_garageSortFilterSettings = SortFilterUtil.LoadItemSortFilterSettings(SortFilterUtil.ItemSortFilterUI.GarageDrawer);
		}
		// The back key stays off and a connect dialog is shown until all three requests have
		// finished.
		m_isBackKey = false;
		CommonUtilBase.CreateConnectDialog();
		yield return StartCoroutine(GetBagItem());
		CommonUtilBase.DeleteConnectDialog();
		m_isBackKey = true;
		UpdateBar();
		if (m_PullDownListButton != null)
		{
			// Highlights the pulldown entry for the current category by its text.
			m_PullDownListButton.SelectBar(ITEM_KIND_NAME[m_NowSelect]);
		}
		yield break;
	}

	private IEnumerator GetBagItem()
	{
		InventoryListResponsePacket.Bag[] itemBag = null;
		InventoryListResponsePacket.Bag[] garItem = null;
		// Requests run in sequence: bag inventory, garage, then equip list. After each one the
		// coroutine stops if StreetStallManager.inst is gone.
		yield return (CommonApi.GetInventoryItemListStart(delegate(InventoryListResponsePacket obj)
		{
			itemBag = obj.inBag;
		}));
		if (StreetStallManager.inst == null)
		{
			yield break;
		}
		yield return (CommonApi.ListupGarageStart(delegate(InventoryListResponsePacket.Bag[] bags, int count)
		{
			garItem = bags;
		}));
		if (StreetStallManager.inst == null)
		{
			yield break;
		}
		m_BagItemPageList.Clear();
		m_WareItemPageList.Clear();
		// Every category gets one empty page up front, because CreateList always reads the last
		// page of a category and would fail on an empty list.
		for (int j = 0; j < 8; j++)
		{
			m_BagItemPageList.Add(new List<List<InventoryListResponsePacket.Bag>>());
			m_BagItemPageList[j].Add(new List<InventoryListResponsePacket.Bag>());
			m_WareItemPageList.Add(new List<List<InventoryListResponsePacket.Bag>>());
			m_WareItemPageList[j].Add(new List<InventoryListResponsePacket.Bag>());
		}
		m_bagItemList.Clear();
		m_garageItemList.Clear();
		// Bag is a value type (it is used as Bag?), so index and itemElement are written into the
		// array element first and the list then stores a copy with both set. With three bag items,
		// indexes run 1, 2, 3.
		if (m_useNewFilterSort)
		{
			int k = 1;
			for (int itemNo = 0; itemNo < itemBag.Length; itemNo++)
			{
				itemBag[itemNo].index = k;
				itemBag[itemNo].itemElement = GlobalResources.instance.itemData.find(itemBag[itemNo].itemNo);
				k++;
				m_bagItemList.Add(itemBag[itemNo]);
			}
			k = 1;
			for (int itemNo = 0; itemNo < garItem.Length; itemNo++)
			{
				garItem[itemNo].index = k;
				garItem[itemNo].itemElement = GlobalResources.instance.itemData.find(garItem[itemNo].itemNo);
				k++;
				m_garageItemList.Add(garItem[itemNo]);
			}
		}
		// In the sort-filter view both containers are rebuilt through their own filter settings,
		// and the pulldown label shows the active filter's text.
		if (m_useNewFilterSort && m_NowSelect == 7)
		{
			CreateFilterList(BAG_KIND.BAG);
			CreateFilterList(BAG_KIND.GARAGE);
			ItemSortFilterWindow.SortFilterSettings settings = (m_BagKind == BAG_KIND.BAG) ? m_bagSortFilterSettings : m_garageSortFilterSettings;
			m_PullDownListButton.ButtonLabel.text = SortFilterUtil.GetCategoryLabelText(settings);
		}
		else
		{
			CreateList(itemBag, m_BagItemPageList);
			CreateList(garItem, m_WareItemPageList);
		}
		yield return (NetManager.inst.ExchangePacket(delegate(EquipListResponsePacket obj)
		{
			m_EQListPacket = obj;
		}, new EquipListRequestPacket()));
		if (StreetStallManager.inst == null)
		{
			yield break;
		}
		m_BarPageCtrl.NowPage = 1;
		// MaxPage is at least 1 thanks to the seeded first page.
		m_BarPageCtrl.MaxPage = m_NowSelectItemPageList[m_NowSelect].Count;
		yield break;
	}

	/// <summary>
	/// Appends each allowed item to category 0 and to its kind's category, opening a new page
	/// whenever the last one already holds ten. For example, 25 items give pages of 10, 10 and 5.
	/// Callers must seed every category with one page first.
	/// </summary>
	private void CreateList(InventoryListResponsePacket.Bag[] itemArray, List<List<List<InventoryListResponsePacket.Bag>>> itemPageList)
	{
		foreach (InventoryListResponsePacket.Bag item in itemArray)
		{
			if (CheckEnableListItem(item))
			{
				ItemElement itemElement = GlobalResources.instance.itemData.find(item.itemNo);
				int itemKind = itemElement.itemKind;
				// Item kinds numbered above COLLECTION are shifted down by one before being used
				// as the category index.
				if ((int)ItemElementBase.NewItemKind.COLLECTION < itemKind)
				{
					itemKind--;
				}
				if (itemPageList[0][itemPageList[0].Count - 1].Count == 10)
				{
					itemPageList[0].Add(new List<InventoryListResponsePacket.Bag>());
				}
				if (itemPageList[itemKind][itemPageList[itemKind].Count - 1].Count == 10)
				{
					itemPageList[itemKind].Add(new List<InventoryListResponsePacket.Bag>());
				}
				itemPageList[0][itemPageList[0].Count - 1].Add(item);
				itemPageList[itemKind][itemPageList[itemKind].Count - 1].Add(item);
				// Category 7 is only filled while the sort-filter view is selected, so callers set
				// m_NowSelect to 7 before building it.
				if (m_useNewFilterSort && m_NowSelect == 7)
				{
					if (itemPageList[7][itemPageList[7].Count - 1].Count == 10)
					{
						itemPageList[7].Add(new List<InventoryListResponsePacket.Bag>());
					}
					itemPageList[7][itemPageList[7].Count - 1].Add(item);
				}
			}
		}
	}

	/// <summary>
	/// An item is listed only if it is not locked, has no arousal count above zero, has no monster
	/// type, is tradable per isTradeMaster, and is not the premium ticket item. A null
	/// arousal_count passes.
	/// </summary>
	private bool CheckEnableListItem(InventoryListResponsePacket.Bag item)
	{
		if (item.locked)
		{
			return false;
		}
		int? arousal_count = item.arousal_count;
		if (arousal_count.HasValue && arousal_count > 0)
		{
			return false;
		}
		if (item.monster_type > 0)
		{
			return false;
		}
		ItemElement itemElement = GlobalResources.instance.itemData.find(item.itemNo);
		if (!itemElement.isTradeMaster)
		{
			return false;
		}
		if (StreetStallManager.inst.PremiumTicketItemNo.HasValue)
		{
			int? premiumTicketItemNo = StreetStallManager.inst.PremiumTicketItemNo;
			if (premiumTicketItemNo.HasValue && premiumTicketItemNo.Value == item.itemNo)
			{
				return false;
			}
		}
		// Premium sell types require tradeState 2; all other sell types require tradeState 0 or 1.
		// For example, an item with tradeState 2 appears only in a premium listing.
		bool flag = StreetStallManager.inst.m_SellType == StreetStallManager.SellType.PREMIUM || StreetStallManager.inst.m_SellType == StreetStallManager.SellType.PREMIUM_APPOINT;
		if (flag && item.tradeState != 2)
		{
			return false;
		}
		if (!flag && item.tradeState > 1)
		{
			return false;
		}
		return true;
	}

	/// <summary>
	/// Rebuilds one container only: keeps items passing that container's kind filter, sorts them by
	/// its SortMode, then pages them again through CreateList. The other container's pages are left
	/// as they were.
	/// </summary>
	private void CreateFilterList(BAG_KIND kind)
	{
		List<List<List<InventoryListResponsePacket.Bag>>> itemPageList = null;
		List<InventoryListResponsePacket.Bag> origItemList;
		ItemSortFilterWindow.SortFilterSettings settings = null;
		if (kind == BAG_KIND.BAG)
		{
			itemPageList = m_BagItemPageList;
			origItemList = m_bagItemList;
			settings = m_bagSortFilterSettings;
		}
		else
		{
			itemPageList = m_WareItemPageList;
			origItemList = m_garageItemList;
			settings = m_garageSortFilterSettings;
		}
		List<SortFilterUtil.SortItemInfo> sortItemInfos = new List<SortFilterUtil.SortItemInfo>();
		foreach (InventoryListResponsePacket.Bag bag in origItemList)
		{
			if (settings.isEnableItemKindFilter(bag.itemElement))
			{
				sortItemInfos.Add(new SortFilterUtil.SortItemInfo(bag.index, bag.itemElement, bag));
			}
		}
		SortFilterUtil.ExecItemSort(ref sortItemInfos, settings.SortMode);
		List<InventoryListResponsePacket.Bag> itemList = new List<InventoryListResponsePacket.Bag>();
		foreach (SortFilterUtil.SortItemInfo sortItemData in sortItemInfos)
		{
			// The bag travels through the sort as metaData; entries whose metaData is not a Bag
			// are dropped.
			InventoryListResponsePacket.Bag? bag2 = sortItemData.metaData as InventoryListResponsePacket.Bag?;
			if (bag2 != null)
			{
				itemList.Add(bag2.Value);
			}
		}
		itemPageList.Clear();
		for (int j = 0; j < 8; j++)
		{
			itemPageList.Add(new List<List<InventoryListResponsePacket.Bag>>());
			itemPageList[j].Add(new List<InventoryListResponsePacket.Bag>());
		}
		CreateList(itemList.ToArray(), itemPageList);
	}

	public override void OnChildClick(GameObject component)
	{
		// Buttons are told apart by GameObject name.
		switch (component.name)
		{
		case "BackButton":
			StreetStallManager.inst.ChangeSellTypeSelect();
			break;
		case "BagButton":
			ClickBagButton();
			break;
		}
	}

	public override void OnBackKey()
	{
		if (m_isBackKey)
		{
			StreetStallManager.inst.ChangeSellTypeSelect();
		}
	}

	/// <summary>
	/// Under the new sort filter both containers are rebuilt from the unfiltered lists, so leaving
	/// the sort-filter view restores the plain kind lists. Without it the pages built at fetch time
	/// are reused.
	/// </summary>
	private void ChangeCategory(int kind)
	{
		m_NowSelect = kind;
		if (m_useNewFilterSort)
		{
			m_BagItemPageList.Clear();
			m_WareItemPageList.Clear();
			for (int i = 0; i < 8; i++)
			{
				m_BagItemPageList.Add(new List<List<InventoryListResponsePacket.Bag>>());
				m_BagItemPageList[i].Add(new List<InventoryListResponsePacket.Bag>());
				m_WareItemPageList.Add(new List<List<InventoryListResponsePacket.Bag>>());
				m_WareItemPageList[i].Add(new List<InventoryListResponsePacket.Bag>());
			}
			CreateList(m_bagItemList.ToArray(), m_BagItemPageList);
			CreateList(m_garageItemList.ToArray(), m_WareItemPageList);
		}
		m_BarPageCtrl.NowPage = 1;
		m_BarPageCtrl.MaxPage = m_NowSelectItemPageList[m_NowSelect].Count;
		UpdateBar();
	}

	private void ClickBagButton()
	{
		// Toggles between BAG (0) and GARAGE (1): (0+1)%2 gives 1 and (1+1)%2 gives 0.
		m_BagKind = (BAG_KIND)(((int)(m_BagKind + 1)) % 2);
		ItemSortFilterWindow.SortFilterSettings settings = null;
		if (m_BagKind == BAG_KIND.BAG)
		{
			m_NowSelectItemPageList = m_BagItemPageList;
			m_BagButtonLabel.text = StreetStallManager.inst.GetText(StreetStallManager.TEXT_KEY.SB_NAME_BAG);
			StreetStallManager.inst.m_isSelectGarage = false;
			settings = m_bagSortFilterSettings;
		}
		else if (m_BagKind == BAG_KIND.GARAGE)
		{
			m_NowSelectItemPageList = m_WareItemPageList;
			m_BagButtonLabel.text = StreetStallManager.inst.GetText(StreetStallManager.TEXT_KEY.SB_NAME_GARAGE);
			StreetStallManager.inst.m_isSelectGarage = true;
			settings = m_garageSortFilterSettings;
		}
		// In the sort-filter view the newly chosen container is refiltered with its own settings,
		// and the label is updated to match.
		if (m_useNewFilterSort && m_NowSelect == 7)
		{
			CreateFilterList(m_BagKind);
			m_PullDownListButton.ButtonLabel.text = SortFilterUtil.GetCategoryLabelText(settings);
		}
		m_BarPageCtrl.NowPage = 1;
		m_BarPageCtrl.MaxPage = m_NowSelectItemPageList[m_NowSelect].Count;
		UpdateBar();
	}

	/// <summary>
	/// Hides this window and blocks the back key while the dialog is open. The callback shows the
	/// window again and applies the returned settings to the current container.
	/// </summary>
	public void SortFilterClick()
	{
		ItemSortFilterWindow.SortFilterSettings inputSettings = (m_BagKind == BAG_KIND.BAG) ? m_bagSortFilterSettings : m_garageSortFilterSettings;
		base.gameObject.SetActive(false);
		m_isBackKey = false;
		ItemSortFilterWindow.Create(delegate(ItemSortFilterWindow.SortFilterSettings ret)
		{
			base.gameObject.SetActive(true);
			m_isBackKey = true;
			ChangeSortFilter(ret);
		}, inputSettings, SortFilterUtil.ItemSortFilterUI.None);
	}

	private void ChangeSortFilter(ItemSortFilterWindow.SortFilterSettings settings)
	{
		if (m_BagKind == BAG_KIND.BAG)
		{
			m_bagSortFilterSettings = settings;
		}
		else
		{
			m_garageSortFilterSettings = settings;
		}
		// Set before CreateFilterList so that CreateList also fills category 7.
		m_NowSelect = 7;
		CreateFilterList(m_BagKind);
		m_PullDownListButton.ButtonLabel.text = SortFilterUtil.GetCategoryLabelText(settings);
		m_BarPageCtrl.NowPage = 1;
		m_BarPageCtrl.MaxPage = m_NowSelectItemPageList[m_NowSelect].Count;
		UpdateBar();
	}

	private void PushItemBar(GameObject component)
	{
		ItemBarBase item = component.GetComponent<ItemBarBase>();
		// Equipped items are not passed on; an alert is shown instead.
		if (item.Emark.enabled)
		{
			StartCoroutine(AlartSell());
		}
		else
		{
			if (item.IsNoneBar)
			{
				return;
			}
			// The equipped item to compare against: slot 0 for weapons, slots 2, 3 and 4 for armor
			// sub-kinds 1, 2 and 3, and 0 for any other kind.
			int equipItemNo = 0;
			ItemElement itemElement = GlobalResources.instance.itemData.find(item.ItemInfo.itemNo);
			if (itemElement.itemKind == (byte)ItemElementBase.NewItemKind.WEAPON)
			{
				equipItemNo = m_EquipItemNoAry[0];
			}
			else if (itemElement.itemKind == (byte)ItemElementBase.NewItemKind.ARMOR)
			{
				switch (itemElement.itemsubKind)
				{
				case 1:
					equipItemNo = m_EquipItemNoAry[2];
					break;
				case 2:
					equipItemNo = m_EquipItemNoAry[3];
					break;
				case 3:
					equipItemNo = m_EquipItemNoAry[4];
					break;
				}
			}
			StreetStallManager.inst.m_CompareItem = equipItemNo;
			StreetStallManager.inst.ChangeSellInput(false, item.ItemInfo);
		}
	}

	/// <summary>
	/// Shows a modal OK window, polls each frame until it deactivates itself, then destroys it and
	/// re-enables the back key.
	/// </summary>
	private IEnumerator AlartSell()
	{
		m_isBackKey = false;
		StreetStallManager mane = StreetStallManager.inst;
		GameObject okWindow = CommonApiBase.CreateUi("UI Root (2D)", "ui/PlayerTower/EditTowerMember/OKWindow");
		OKWindow okw = okWindow.AddComponent<OKWindow>();
		okw.SetModal();
		okw.SetText(mane.m_TextDict[28], mane.m_TextDict[29]);
		while (okWindow.activeSelf)
		{
			yield return null;
		}
		UnityEngine.Object.DestroyImmediate(okWindow);
		m_isBackKey = true;
	}

	public void FocusReset()
	{
		m_FocusCom.SetParts(GetFocusObjList(), true);
	}

	private void SetFocus()
	{
		m_FocusCom = UIFocusableComponent.CreateAndSetFocus(GetFocusObjList().ToArray(), UIFocusableComponent.OperationMode.Cursor, base.gameObject);
	}

	/// <summary>
	/// Focus order runs: bag button, pulldown, item bars, page controls, back button.
	/// </summary>
	private List<GameObject> GetFocusObjList()
	{
		List<GameObject> list = new List<GameObject>();
		list.Add(m_BagButtonLabel.transform.parent.gameObject);
		list.AddRange(m_PullDownListButton.GetFocusObjList());
		foreach (ItemBarBase itemBar in m_ItemBarList)
		{
			list.Add(itemBar.gameObject);
		}
		list.AddRange(m_BarPageCtrl.GetFocusObjList());
		list.Add(m_BackButtonLabel.transform.parent.gameObject);
		return list;
	}

	/// <summary>
	/// MAX is 2, the modulus ClickBagButton uses to toggle.
	/// </summary>
	public enum BAG_KIND
	{
		BAG,
		GARAGE,
		MAX
	}

	public enum EQ_SITE
	{
		RIGHT_HAND,
		LEFT_HAND,
		HEAD,
		TOP,
		BOTTOM,
		ACCE1,
		ACCE2,
		MAX
	}

	/// <summary>
	/// Values 0 to 7 index ITEM_KIND_NAME and the first level of the page lists.
	/// </summary>
	public enum ITEM_KIND
	{
		ALL,
		USE,
		WEAPON,
		ARMOR,
		COLLECTION,
		AVATAR_WEAPON,
		AVATAR_ARMOR,
		SORT_FILTER,
		MAX
	}
}
