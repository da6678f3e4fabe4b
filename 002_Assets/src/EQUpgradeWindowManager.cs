/*
 * Runs the equipment upgrade screen: it loads the character's money, equipment and the four item
 * containers, builds per-container lists of items that can still be upgraded, and switches between
 * the upgrade windows it creates. Awake sets up the shared lists, text and cost settings. Start
 * then creates the windows and waits on GetItemInfo, which fills the containers and the weapon and
 * clothing detail dictionaries. The exp, cost and filter helpers read those dictionaries, so they
 * are only valid once GetItemInfo has finished. Other windows reach the manager through the static
 * inst.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;

public class EQUpgradeWindowManager : MonoBehaviour
{
	/// <summary>
	/// Slot 0 of inventoryInfoList, matching ITEMLIST_TYPE.BAG; the four container properties are
	/// views onto lists that Awake creates once and GetItemInfo clears and refills.
	/// </summary>
	public List<InventoryListResponsePacket.Bag> bagList
	{
		get
		{
			return this.inventoryInfoList[0];
		}
	}

	public List<InventoryListResponsePacket.Bag> warehouseList
	{
		get
		{
			return this.inventoryInfoList[1];
		}
	}

	private List<InventoryListResponsePacket.Bag> crystalcaseList
	{
		get
		{
			return this.inventoryInfoList[2];
		}
	}

	private List<InventoryListResponsePacket.Bag> elementcaseList
	{
		get
		{
			return this.inventoryInfoList[3];
		}
	}

	/// <summary>
	/// Casts the enum straight to a list index, so BAG through ELEMENTCASE (0 to 3) are the valid
	/// values; MAX (4) has no list behind it.
	/// </summary>
	public List<InventoryListResponsePacket.Bag> GetInventoryInfo(EQUpgradeWindowManager.ITEMLIST_TYPE selectType)
	{
		return this.inventoryInfoList[(int)selectType];
	}

	/// <summary>
	/// Returns a new list so that the RemoveAll filter below never changes the cached per-container
	/// lists. isLockOnly only takes effect for BAG and GARAGE and is ignored for the two cases.
	/// Because RegistPossibleUpgradeList adds every locked entry to both lists, the lock list is
	/// always a subset of the full list.
	/// </summary>
	public List<UpgradeItemContainer> GetPossibleUpgradeList(bool isLockOnly, UpgradeFilteringSetting setting, EQUpgradeWindowManager.ITEMLIST_TYPE selectType)
	{
		List<UpgradeItemContainer> list = new List<UpgradeItemContainer>();
		bool useLockList = isLockOnly && (selectType == EQUpgradeWindowManager.ITEMLIST_TYPE.BAG || selectType == EQUpgradeWindowManager.ITEMLIST_TYPE.GARAGE);
		list.AddRange(useLockList ? this.possibleUpgradeLockList[(int)selectType] : this.possibleUpgradeList[(int)selectType]);
		list.RemoveAll((UpgradeItemContainer check) => !setting.CheckEnableFiltering(check.itemElement));
		return list;
	}

	/// <summary>
	/// The item chosen for upgrading. The exp, cost and display helpers all read its itemElement,
	/// itemUniqueNo and arousal_count, so it has to be set before they are called.
	/// </summary>
	public InventoryListResponsePacket.Bag upgradeTargetItem { get; set; }

	/// <summary>
	/// When true, SetUpgradeItemInfoDispBar shows a fixed "crysta" icon for the target instead of
	/// the item's own icon.
	/// </summary>
	public bool isTargetInCase { get; set; }

	public bool isDetCheck
	{
		get
		{
			return this.m_isDetCheck;
		}
		set
		{
			this.m_isDetCheck = value;
		}
	}

	public bool isCntCheck
	{
		get
		{
			return this.m_isCntCheck;
		}
		set
		{
			this.m_isCntCheck = value;
		}
	}

	public bool isEQItemCheck
	{
		get
		{
			return this.m_isEQItemCheck;
		}
		set
		{
			this.m_isEQItemCheck = value;
		}
	}

	public bool isRareItemCheck
	{
		get
		{
			return this.m_isRareItemCheck;
		}
		set
		{
			this.m_isRareItemCheck = value;
		}
	}

	/// <summary>
	/// Set by BulkUpgradeWindow and cleared by ChangeItemSelectWindow. ChangeUpgradeCheckWindow
	/// reads it to decide whether to show a confirmation dialog first.
	/// </summary>
	public bool isBulkUpgrade
	{
		get
		{
			return this.m_isBulkUpgrade;
		}
		set
		{
			this.m_isBulkUpgrade = value;
		}
	}

	public bool IsUseNewFilterSort
	{
		get
		{
			return this.m_useNewFilterSort;
		}
	}

	public EQUpgradeItemSelectWindow ItemSelectWindow
	{
		get
		{
			return this.m_ItemSelectWindow;
		}
	}

	/// <summary>
	/// The money value from the ChrStat response received during GetItemInfo; it stays 0 until that
	/// reply arrives.
	/// </summary>
	public int HaveMoney
	{
		get
		{
			return this.m_MyMoney;
		}
	}

	/// <summary>
	/// Adds one entry per TEXT_KEY name (90 keys, ordinals 0 to 89), so every index has an entry
	/// before the numbered assignments below replace it. Each number is a TEXT_KEY ordinal, which
	/// is what GetText casts the enum to. Every ordinal from 0 to 89 is assigned below, so the
	/// order of the assignments has no effect, only their indexes.
	/// </summary>
	private void LoadText()
	{
		this.m_TextDict = new CompactDictionary<int, string>();
		for (int i = 0; i < Enum.GetNames(typeof(EQUpgradeWindowManager.TEXT_KEY)).Length; i++)
		{
			string value = "aa";
			this.m_TextDict.Add(i, value);
		}
		this.m_TextDict[0] = StringTable.GetStringTable(StringTable.TableData.UPG_TITLE);
		this.m_TextDict[1] = StringTable.GetStringTable(StringTable.TableData.EQUIP_TARGET);
		this.m_TextDict[2] = StringTable.GetStringTable(StringTable.TableData.WEAPON);
		this.m_TextDict[3] = StringTable.GetStringTable(StringTable.TableData.HEAD);
		this.m_TextDict[4] = StringTable.GetStringTable(StringTable.TableData.TOPS);
		this.m_TextDict[5] = StringTable.GetStringTable(StringTable.TableData.BOTTOMS);
		this.m_TextDict[6] = StringTable.GetStringTable(StringTable.TableData.EQUIP_NONE);
		this.m_TextDict[7] = StringTable.GetStringTable(StringTable.TableData.IS_NOT_DET_CHECK);
		this.m_TextDict[8] = StringTable.GetStringTable(StringTable.TableData.IS_NOT_CNT_CHECK);
		this.m_TextDict[9] = StringTable.GetStringTable(StringTable.TableData.IS_EQUIP_CHECK);
		this.m_TextDict[10] = StringTable.GetStringTable(StringTable.TableData.IS_EQUIP_CHECK_DESC);
		this.m_TextDict[14] = StringTable.GetStringTable(StringTable.TableData.CLOSE);
		this.m_TextDict[16] = StringTable.GetStringTable(StringTable.TableData.YES);
		this.m_TextDict[15] = StringTable.GetStringTable(StringTable.TableData.OK);
		this.m_TextDict[17] = StringTable.GetStringTable(StringTable.TableData.CANCEL);
		this.m_TextDict[11] = StringTable.GetStringTable(StringTable.TableData.UPGRADE_SELECT_OTHER);
		this.m_TextDict[12] = StringTable.GetStringTable(StringTable.TableData.DESC_UPG_UPGRADABLE);
		this.m_TextDict[13] = StringTable.GetStringTable(StringTable.TableData.DESC_UPG_CANT_UPGRADE);
		this.m_TextDict[23] = StringTable.GetStringTable(StringTable.TableData.SELECT);
		this.m_TextDict[18] = StringTable.GetStringTable(StringTable.TableData.ITEM_LIST_DESC);
		this.m_TextDict[19] = StringTable.GetStringTable(StringTable.TableData.ITEM_LIST_DESC);
		this.m_TextDict[20] = StringTable.GetStringTable(StringTable.TableData.NO_HAVING);
		this.m_TextDict[21] = StringTable.GetStringTable(StringTable.TableData.UPG_CONF_MSG);
		this.m_TextDict[31] = StringTable.GetStringTable(StringTable.TableData.ALL);
		this.m_TextDict[32] = StringTable.GetStringTable(StringTable.TableData.MATERIAL_SELECT);
		this.m_TextDict[33] = StringTable.GetStringTable(StringTable.TableData.MATERIAL_USE);
		this.m_TextDict[34] = StringTable.GetStringTable(StringTable.TableData.MATERIAL_EQUIP_MSG);
		this.m_TextDict[35] = StringTable.GetStringTable(StringTable.TableData.MATERIAL_NOT_USE);
		this.m_TextDict[37] = StringTable.GetStringTable(StringTable.TableData.COMMON_MONEY);
		this.m_TextDict[38] = StringTable.GetStringTable(StringTable.TableData.USE_MATERIAL_SELECT_NUM);
		this.m_TextDict[39] = StringTable.GetStringTable(StringTable.TableData.USE_MATERIAL);
		this.m_TextDict[28] = StringTable.GetStringTable(StringTable.TableData.FILTER_TITLE_CAT);
		this.m_TextDict[24] = StringTable.GetStringTable(StringTable.TableData.FILTER_KIND_USE);
		this.m_TextDict[25] = StringTable.GetStringTable(StringTable.TableData.FILTER_KIND_WEAPON);
		this.m_TextDict[26] = StringTable.GetStringTable(StringTable.TableData.FILTER_KIND_ARMOR);
		this.m_TextDict[27] = StringTable.GetStringTable(StringTable.TableData.FILTER_KIND_COLLECT);
		this.m_TextDict[29] = StringTable.GetStringTable(StringTable.TableData.FILTER_KIND_AVA_WEAPON);
		this.m_TextDict[30] = StringTable.GetStringTable(StringTable.TableData.FILTER_KIND_AVA_ARMOR);
		this.m_TextDict[40] = StringTable.GetStringTable(StringTable.TableData.MATERIAL);
		this.m_TextDict[43] = StringTable.GetStringTable(StringTable.TableData.ITEM_GARAGE);
		this.m_TextDict[45] = StringTable.GetStringTable(StringTable.TableData.USE_KIND_QUEST);
		this.m_TextDict[44] = StringTable.GetStringTable(StringTable.TableData.ITEM_BAG);
		this.m_TextDict[45] = StringTable.GetStringTable(StringTable.TableData.USE_KIND_QUEST);
		this.m_TextDict[41] = StringTable.GetStringTable(StringTable.TableData.FILTERING_CONDITION_2654);
		this.m_TextDict[22] = StringTable.GetStringTable(StringTable.TableData.UPG_COST);
		this.m_TextDict[42] = StringTable.GetStringTable(StringTable.TableData.WIDTH);
		this.m_TextDict[46] = StringTable.GetStringTable(StringTable.TableData.HEIGHT);
		this.m_TextDict[36] = StringTable.GetStringTable(StringTable.TableData.NO_HAVING);
		this.m_TextDict[47] = StringTable.GetStringTable(StringTable.TableData.CNT_TITLE);
		this.m_TextDict[49] = StringTable.GetStringTable(StringTable.TableData.MATERIAL_SELECT);
		this.m_TextDict[50] = StringTable.GetStringTable(StringTable.TableData.CNT_SELECT);
		this.m_TextDict[51] = StringTable.GetStringTable(StringTable.TableData.SELECT_CANCEL);
		this.m_TextDict[48] = StringTable.GetStringTable(StringTable.TableData.DELETE);
		this.m_TextDict[52] = StringTable.GetStringTable(StringTable.TableData.UPGRADE_CONFIRMATION);
		this.m_TextDict[53] = StringTable.GetStringTable(StringTable.TableData.UPG_EQUIPMENT);
		this.m_TextDict[54] = StringTable.GetStringTable(StringTable.TableData.UPG_MATERIAL);
		this.m_TextDict[55] = StringTable.GetStringTable(StringTable.TableData.UPG_COST);
		this.m_TextDict[56] = StringTable.GetStringTable(StringTable.TableData.UPG_SUCCCES_PROB);
		this.m_TextDict[57] = StringTable.GetStringTable(StringTable.TableData.UPG_CONF_MSG);
		this.m_TextDict[58] = StringTable.GetStringTable(StringTable.TableData.UPGRADE);
		this.m_TextDict[59] = StringTable.GetStringTable(StringTable.TableData.UPG_CANCEL);
		this.m_TextDict[60] = StringTable.GetStringTable(StringTable.TableData.UPG_RESULT_TITLE);
		this.m_TextDict[61] = StringTable.GetStringTable(StringTable.TableData.UPG_RESULT_MSG);
		this.m_TextDict[62] = StringTable.GetStringTable(StringTable.TableData.UPG_FAIL_TITLE);
		this.m_TextDict[63] = StringTable.GetStringTable(StringTable.TableData.UPG_FAIL_MSG);
		this.m_TextDict[64] = StringTable.GetStringTable(StringTable.TableData.UPG_FAIL_ITEM_NONE);
		this.m_TextDict[65] = StringTable.GetStringTable(StringTable.TableData.UPG_FAIL_MONEY_LOW);
		this.m_TextDict[66] = StringTable.GetStringTable(StringTable.TableData.NO_HAVING);
		this.m_TextDict[67] = StringTable.GetStringTable(StringTable.TableData.FIELD);
		this.m_TextDict[68] = StringTable.GetStringTable(StringTable.TableData.TOWN);
		this.m_TextDict[73] = StringTable.GetStringTable(StringTable.TableData.EQ_DETAIL_TITLE_KIND);
		this.m_TextDict[74] = StringTable.GetStringTable(StringTable.TableData.EQ_DETAIL_KIND_WEAPON);
		this.m_TextDict[72] = StringTable.GetStringTable(StringTable.TableData.EQ_DETAIL_KIND_ARMOR);
		this.m_TextDict[79] = StringTable.GetStringTable(StringTable.TableData.USE_KIND_EQUIP);
		this.m_TextDict[80] = StringTable.GetStringTable(StringTable.TableData.USE_KIND_CONSUME);
		this.m_TextDict[81] = StringTable.GetStringTable(StringTable.TableData.USE_KIND_ORDERS);
		this.m_TextDict[71] = StringTable.GetStringTable(StringTable.TableData.COLLECT_KIND_COOKING);
		this.m_TextDict[70] = StringTable.GetStringTable(StringTable.TableData.COLLECT_KIND_MATERIAL);
		this.m_TextDict[69] = StringTable.GetStringTable(StringTable.TableData.COLLECT_KIND_PERSONALITY);
		this.m_TextDict[84] = StringTable.GetStringTable(StringTable.TableData.EQUIP_DETAIL_SEX_MAN);
		this.m_TextDict[85] = StringTable.GetStringTable(StringTable.TableData.EQUIP_DETAIL_SEX_WOMAN);
		this.m_TextDict[87] = StringTable.GetStringTable(StringTable.TableData.EQUIP_DETAIL_MATERIAL_LIMIT);
		this.m_TextDict[86] = StringTable.GetStringTable(StringTable.TableData.EQUIP_DETAIL_WEITHT);
		this.m_TextDict[75] = StringTable.GetStringTable(StringTable.TableData.EQ_APPEARANCE_ITEM_DETAIL_TITLE_HEAD);
		this.m_TextDict[76] = StringTable.GetStringTable(StringTable.TableData.EQ_APPEARANCE_ITEM_DETAIL_TITLE_TOPS);
		this.m_TextDict[77] = StringTable.GetStringTable(StringTable.TableData.EQ_APPEARANCE_ITEM_DETAIL_TITLE_BOTTOMS);
		this.m_TextDict[78] = StringTable.GetStringTable(StringTable.TableData.EQ_APPEARANCE_ITEM_DETAIL_TITLE_ACCSESSORIES);
		this.m_TextDict[82] = StringTable.GetStringTable(StringTable.TableData.EQUIP_DETAIL_WEAPON_AVATER);
		this.m_TextDict[83] = StringTable.GetStringTable(StringTable.TableData.EQUIP_DETAIL_ARMOR_AVATER);
		this.m_TextDict[88] = StringTable.GetStringTable(StringTable.TableData.CONST_ASTRA_MATERIAL_COUNT);
		this.m_TextDict[89] = StringTable.GetStringTable(StringTable.TableData.CONST_ASTRA_PURCHASE_UPGRADE_COST);
	}

	/// <summary>
	/// Looks up by the enum's ordinal; it depends on LoadText having run, which Awake does first.
	/// </summary>
	public string GetText(EQUpgradeWindowManager.TEXT_KEY key)
	{
		return this.m_TextDict[(int)key];
	}

	/// <summary>
	/// Maps each sort kind to its localized label. The sort UI passes these labels back to
	/// GetSortKind, so the labels have to be distinct for the reverse lookup to work.
	/// </summary>
	private void CreateSortNameDic()
	{
		this.sortNameDic = new Dictionary<SortFilterUtil.UpgradeSortKind, string>();
		this.sortNameDic.Add(SortFilterUtil.UpgradeSortKind.OLDER, StringTable.GetStringTable(StringTable.TableData.SORT_MODE_OLD));
		this.sortNameDic.Add(SortFilterUtil.UpgradeSortKind.CATEGORY, StringTable.GetStringTable(StringTable.TableData.SORT_MODE_CAT));
		this.sortNameDic.Add(SortFilterUtil.UpgradeSortKind.RANK_ASC, StringTable.GetStringTable(StringTable.TableData.SORT_MODE_RANK_ASC));
		this.sortNameDic.Add(SortFilterUtil.UpgradeSortKind.RANK_DESC, StringTable.GetStringTable(StringTable.TableData.SORT_MODE_RANK_DESC));
		this.sortNameDic.Add(SortFilterUtil.UpgradeSortKind.LEVEL_ASC, StringTable.GetStringTable(StringTable.TableData.SORT_MODE_LEVEL_ASC));
		this.sortNameDic.Add(SortFilterUtil.UpgradeSortKind.LEVEL_DESC, StringTable.GetStringTable(StringTable.TableData.SORT_MODE_LEVEL_DESC));
		this.sortNameDic.Add(SortFilterUtil.UpgradeSortKind.SETTING, StringTable.GetStringTable(StringTable.TableData.SORT_MODE_SETTING));
	}

	/// <summary>
	/// Reverse lookup by display string. A label that matches no entry, including null, falls back
	/// to OLDER.
	/// </summary>
	public SortFilterUtil.UpgradeSortKind GetSortKind(string sortName)
	{
		foreach (KeyValuePair<SortFilterUtil.UpgradeSortKind, string> keyValuePair in this.sortNameDic)
		{
			if (keyValuePair.Value == sortName)
			{
				return keyValuePair.Key;
			}
		}
		return SortFilterUtil.UpgradeSortKind.OLDER;
	}

	/// <summary>
	/// Returns the labels in the dictionary's enumeration order; the sort menu presumably uses this
	/// order.
	/// </summary>
	public List<string> GetSortNameList()
	{
		List<string> list = new List<string>();
		foreach (KeyValuePair<SortFilterUtil.UpgradeSortKind, string> keyValuePair in this.sortNameDic)
		{
			list.Add(keyValuePair.Value);
		}
		return list;
	}

	/// <summary>
	/// Loads text before publishing inst so other windows can call GetText at once. The
	/// per-container lists are created here once, one for each of the four ITEMLIST_TYPE values
	/// before MAX, and GetItemInfo later only clears and refills them.
	/// </summary>
	private void Awake()
	{
		this.LoadText();
		EQUpgradeWindowManager.inst = this;
		UIManager.MainUIVisible = false;
		this.m_EquipPacket = null;
		this.m_EQWeaponInfo = null;
		this.m_LeftEQWeaponInfo = null;
		this.m_LeftEQClothInfo = null;
		this.m_EQClothInfoList = new List<ItemInfoClothingResponsePacket>();
		// Three null slots (indexes 0 to 2), which ArmorInfoGet fills by clothing sub-kind 1, 2
		// and 3.
		for (int i = 2; i < 5; i++)
		{
			this.m_EQClothInfoList.Add(null);
		}
		this.m_EquipUpgradeItemInfo = new List<InventoryListResponsePacket.Bag>();
		this.m_WeaponUniqueDict = new CompactDictionary<long, ItemInfoWeaponResponsePacket>();
		this.m_ClothUniqueDict = new CompactDictionary<long, ItemInfoClothingResponsePacket>();
		this.m_EquipAllItemList = new List<InventoryListResponsePacket.Bag>();
		this.possibleUpgradeList = new List<List<UpgradeItemContainer>>();
		this.inventoryInfoList = new List<List<InventoryListResponsePacket.Bag>>();
		this.possibleUpgradeLockList = new List<List<UpgradeItemContainer>>();
		for (int j = 0; j < 4; j++)
		{
			this.possibleUpgradeList.Add(new List<UpgradeItemContainer>());
			this.inventoryInfoList.Add(new List<InventoryListResponsePacket.Bag>());
			this.possibleUpgradeLockList.Add(new List<UpgradeItemContainer>());
		}
		// The campaign constant is read as an integer and divided by 100. For example, a stored 80
		// gives 0.8 and a stored 150 gives 1.5. Without the constant, PriceCalc charges the exp
		// total unchanged.
		ConstElement constElement = GlobalResources.instance.constData.Find(GameConstants.EQUIP_UPGRADE_CAMPAIGN_VAL);
		if (constElement != null)
		{
			int num = int.Parse(constElement.value[0]);
			this.m_CampaignVal = num / 100f;
		}
		else
		{
			this.m_CampaignVal = 1f;
		}
		constElement = GlobalResources.instance.constData.Find("BuildupCostAstraMagnification");
		if (constElement != null)
		{
			// Parsed with the invariant culture, so a comma in the constant is read as a thousands
			// separator and never as a decimal mark. On a parse failure TryParse writes 0 into the
			// field, replacing its 1f default.
			float.TryParse(constElement.value[0], NumberStyles.Float | NumberStyles.AllowThousands, CultureInfo.InvariantCulture, out this.m_astra_magnification);
		}
		this.m_useNewFilterSort = SortFilterUtil.IsEnableUseNewFilterSort(GameConstants.USE_NEW_SORT_FILTER_EQ_UPG_ITEM_SELECT);
		this.CreateSortNameDic();
	}

	/// <summary>
	/// The windows must exist before the data load, and the select window is only initialised after
	/// GetItemInfo completes, because it reads the filled lists. The connect dialog covers the
	/// whole wait.
	/// </summary>
	private System.Collections.IEnumerator Start()
	{
		this.CreateWindow();
		CommonUtilBase.CreateConnectDialog();
		yield return this.GetItemInfo();
		CommonUtilBase.DeleteConnectDialog();
		base.StartCoroutine(this.m_SelectWindow.Init(false, false));
		this.m_NowOpenWindow = this.m_SelectWindow.gameObject;
		yield break;
	}

	/// <summary>
	/// Instantiates all five sub-windows up front and hides every one except the select window, so
	/// the Change* methods only toggle visibility and never create anything.
	/// </summary>
	private void CreateWindow()
	{
		this.m_SelectWindow = EQUpgradeSelectWindow.Create();
		this.m_SelectWindow.manager = this;
		this.m_ItemSelectWindow = CommonApiBase.CreateUi("UI Root (2D)", "ui/EquipUpgrade/EQUpgradeItemSelectWindow").GetComponent<EQUpgradeItemSelectWindow>();
		this.m_ItemSelectWindow.gameObject.SetActive(false);
		this.m_CountWindow = CommonApiBase.CreateUi("UI Root (2D)", "ui/EquipUpgrade/EQUpgradeCountWindow").GetComponent<EQUpgradeCountWindow>();
		this.m_CountWindow.gameObject.SetActive(false);
		this.m_CountOnlyWindow = CommonApiBase.CreateUi("UI Root (2D)", "ui/EquipUpgrade/EQUpgradeCountOnlyWindow").GetComponent<EQUpgradeCountOnlyWindow>();
		this.m_CountOnlyWindow.gameObject.SetActive(false);
		this.m_CheckWindow = CommonApiBase.CreateUi("UI Root (2D)", "ui/EquipUpgrade/EQUpgradeCheckWindow").GetComponent<EQUpgradeCheckWindow>();
		this.m_CheckWindow.gameObject.SetActive(false);
		this.m_ResultWindow = CommonApiBase.CreateUi("UI Root (2D)", "ui/EquipUpgrade/EQUpgradeResultWindow").GetComponent<EQUpgradeResultWindow>();
		this.m_ResultWindow.gameObject.SetActive(false);
	}

	/// <summary>
	/// Sends every request before waiting on any of them: each ExchangePacket or Listup call
	/// returns a coroutine that is already running, and the loop below yields on each in turn, so
	/// the requests run in parallel. The loop only finishes after all of them are done, and only
	/// then are m_EquipPacket and the bag lists safe to read.
	/// </summary>
	public IEnumerator GetItemInfo()
	{
		this.m_EQWeaponInfo = null;
		this.m_LeftEQWeaponInfo = null;
		this.m_LeftEQClothInfo = null;
		this.m_EquipUpgradeItemInfo.Clear();
		this.m_WeaponUniqueDict.Clear();
		this.m_ClothUniqueDict.Clear();
		List<Coroutine> coroutineList = new List<Coroutine>();
		coroutineList.Add(NetManager.inst.ExchangePacket<ChrStatResponsePacket>(delegate(ChrStatResponsePacket obj)
		{
			this.m_MyMoney = obj.inHaveMoney;
		}, new ChrStatRequestPacket()));
		coroutineList.Add(NetManager.inst.ExchangePacket<EquipListResponsePacket>(delegate(EquipListResponsePacket obj)
		{
			this.m_EquipPacket = obj;
		}, new EquipListRequestPacket()));
		// The containers are cleared before the Listup callbacks append to them, so reloading
		// after an upgrade does not duplicate entries.
		for (int i = 0; i < 4; i++)
		{
			this.inventoryInfoList[i].Clear();
		}
		coroutineList.Add(CommonApi.ListupBagStart(delegate(InventoryListResponsePacket.Bag[] arg1, int arg2)
		{
			this.bagList.AddRange(arg1);
		}));
		coroutineList.Add(CommonApi.ListupGarageStart(delegate(InventoryListResponsePacket.Bag[] arg1, int arg2)
		{
			this.warehouseList.AddRange(arg1);
		}));
		coroutineList.Add(CommonApi.ListupCrystalCaseStart(delegate(InventoryListResponsePacket.Bag[] arg1, int arg2)
		{
			this.crystalcaseList.AddRange(arg1);
		}));
		coroutineList.Add(CommonApi.ListupElementCaseStart(delegate(InventoryListResponsePacket.Bag[] arg1, int arg2)
		{
			this.elementcaseList.AddRange(arg1);
		}));
		int i2 = 0;
		while (i2 < coroutineList.Count)
		{
			yield return coroutineList[i2];
			i2++;
		}
		coroutineList.Clear();
		// Builds one entry for each of the first five equip slots, so inEquipItemList needs at
		// least five elements. A slot whose item is not in the bag gets a default Bag, which keeps
		// the slot positions fixed. This list must be complete before the ArmorInfoGet calls
		// below, because they scan it to fill the equipped clothing slots.
		for (int j = 0; j < 5; j++)
		{
			InventoryListResponsePacket.Bag bag = default(InventoryListResponsePacket.Bag);
			for (int k = 0; k < this.bagList.Count; k++)
			{
				if (this.bagList[k].itemUniqueNo == this.m_EquipPacket.inEquipItemList[j])
				{
					bag = this.bagList[k];
					break;
				}
			}
			this.m_EquipUpgradeItemInfo.Add(bag);
		}
		this.m_EquipAllItemList.Clear();
		// Collects bag items that match any equip or avatar slot. BulkUpgradeWindow later excludes
		// these items from the materials.
		for (int l = 0; l < this.bagList.Count; l++)
		{
			for (int m = 0; m < this.m_EquipPacket.inEquipItemList.Length; m++)
			{
				if (this.bagList[l].itemUniqueNo == this.m_EquipPacket.inEquipItemList[m])
				{
					this.m_EquipAllItemList.Add(this.bagList[l]);
				}
			}
			for (int n = 0; n < this.m_EquipPacket.avatarItemList.Length; n++)
			{
				if (this.bagList[l].itemUniqueNo == this.m_EquipPacket.avatarItemList[n])
				{
					this.m_EquipAllItemList.Add(this.bagList[l]);
				}
			}
			ItemElement itemElement = GlobalResources.instance.itemData.find(this.bagList[l].itemNo);
			if (itemElement != null)
			{
				// Bag is a value type, so the item is copied, changed and written back. The index
				// is 1-based, so the first bag item gets 1.
				InventoryListResponsePacket.Bag bag2 = this.bagList[l];
				bag2.itemElement = itemElement;
				bag2.index = l + 1;
				this.bagList[l] = bag2;
				if (itemElement.itemKind == (byte)ItemElementBase.NewItemKind.WEAPON)
				{
					// Bag items get their weapon or clothing details locally from the bag data
					// through CommonUtil, with no server request.
					this.WeaponInfoGet(ref bag2);
				}
				else if (itemElement.itemKind == (byte)ItemElementBase.NewItemKind.ARMOR)
				{
					this.ArmorInfoGet(ref bag2);
				}
			}
		}
		// With garageIdx at 1, the garage (list 1) takes the same local path as the bag. The
		// crystal case (2) and element case (3) request details from the server per item, and
		// those coroutines are collected and awaited below.
		int garageIdx = 1;
		for (int num = 1; num < 4; num++)
		{
			for (int num2 = 0; num2 < this.inventoryInfoList[num].Count; num2++)
			{
				ItemElement itemElement2 = GlobalResources.instance.itemData.find(this.inventoryInfoList[num][num2].itemNo);
				InventoryListResponsePacket.Bag bag3 = this.inventoryInfoList[num][num2];
				bag3.itemElement = itemElement2;
				bag3.index = num2 + 1;
				this.inventoryInfoList[num][num2] = bag3;
				if (itemElement2.itemKind == (byte)ItemElementBase.NewItemKind.WEAPON)
				{
					if (garageIdx >= num)
					{
						this.WeaponInfoGet(ref bag3);
					}
					else
					{
						coroutineList.Add(base.StartCoroutine(this.WeaponInfoGet(this.inventoryInfoList[num][num2].itemUniqueNo)));
					}
				}
				else if (itemElement2.itemKind == (byte)ItemElementBase.NewItemKind.ARMOR)
				{
					if (garageIdx >= num)
					{
						this.ArmorInfoGet(ref bag3);
					}
					else
					{
						coroutineList.Add(base.StartCoroutine(this.ArmorInfoGet(this.inventoryInfoList[num][num2].itemUniqueNo)));
					}
				}
			}
		}
		int i3 = 0;
		while (i3 < coroutineList.Count)
		{
			yield return coroutineList[i3];
			i3++;
		}
		coroutineList.Clear();
		// Rebuilt only after every detail request has finished, because RegistPossibleUpgradeList
		// looks up each item in the weapon and clothing dictionaries.
		for (int i4 = 0; i4 < 4; i4++)
		{
			this.possibleUpgradeList[i4].Clear();
			this.possibleUpgradeLockList[i4].Clear();
			this.RegistPossibleUpgradeList(this.inventoryInfoList[i4], (EQUpgradeWindowManager.ITEMLIST_TYPE)i4);
		}
		yield break;
	}

	/// <summary>
	/// Only items with detail data and a maximum upgrade level above 2 are considered.
	/// GetItemUniqueInfo calls its callback straight away, so isRegist and upgradeMax are set
	/// before the check below. Items with neither weapon nor clothing info, such as accessories,
	/// are never registered.
	/// </summary>
	private void RegistPossibleUpgradeList(List<InventoryListResponsePacket.Bag> registInfoList, EQUpgradeWindowManager.ITEMLIST_TYPE registType)
	{
		for (int i = 0; i < registInfoList.Count; i++)
		{
			if (registInfoList[i].itemElement != null && registInfoList[i].itemElement.isEquipUniqueInfo && registInfoList[i].itemElement.upgMaxLv > 2)
			{
				bool isRegist = true;
				UpgradeItemContainer container = new UpgradeItemContainer();
				container.itemInfo = registInfoList[i];
				bool upgradeMax = false;
				this.GetItemUniqueInfo(delegate(ItemInfoWeaponResponsePacket weapon, ItemInfoClothingResponsePacket cloth)
				{
					if (weapon != null)
					{
						container.weaponUniqueInfo = weapon;
						// An item is capped when its upgrade count equals upgMaxLv. An astra item
						// at that level is only capped once its stocked exp reaches 100 percent,
						// so a max-level astra item at 60 percent stays in the list.
						upgradeMax = (weapon.inUpgradeCount == container.itemElement.upgMaxLv);
						if (upgradeMax && container.itemElement.isAstra)
						{
							byte arousal_count = (container.itemInfo.arousal_count == null) ? (byte)0 : container.itemInfo.arousal_count.Value;
							upgradeMax = (EQUpgradeWindowManager.GetExpRatio(weapon.inUpgradeCount, weapon.Exp, container.itemInfo.itemElement, arousal_count) >= 100);
						}
					}
					else if (cloth != null)
					{
						container.clothUniqueInfo = cloth;
						upgradeMax = (cloth.inUpgradeCount == container.itemElement.upgMaxLv);
						if (upgradeMax && container.itemElement.isAstra)
						{
							byte arousal_count2 = (container.itemInfo.arousal_count == null) ? (byte)0 : container.itemInfo.arousal_count.Value;
							upgradeMax = (EQUpgradeWindowManager.GetExpRatio(cloth.inUpgradeCount, cloth.Exp, container.itemInfo.itemElement, arousal_count2) >= 100);
						}
					}
					else
					{
						isRegist = false;
					}
				}, registInfoList[i].itemUniqueNo, registInfoList[i].itemElement);
				if (isRegist && !upgradeMax)
				{
					this.possibleUpgradeList[(int)registType].Add(container);
					// Locked items go into both lists, which is why the lock-only view can be
					// served without filtering again.
					if (registInfoList[i].locked)
					{
						this.possibleUpgradeLockList[(int)registType].Add(container);
					}
				}
			}
		}
	}

	/// <summary>
	/// Sends the detail request, then listens on the shared receive event and checks once per frame
	/// until a weapon reply with the same unique number arrives. The handler is removed afterwards
	/// so later replies are ignored.
	/// </summary>
	private IEnumerator WeaponInfoGet(long UniqueNo)
	{
		ItemInfoWeaponResponsePacket weaponRes = null;
		NetManager.inst.SendPacket(new ItemInfoRequestPacket(UniqueNo), true);
		PacketRecieveHandler handler = delegate(PacketType packetType, ResponsePacket packet)
		{
			if (packet is ItemInfoWeaponResponsePacket && ((ItemInfoWeaponResponsePacket)packet).inUniqueNo == UniqueNo)
			{
				weaponRes = (ItemInfoWeaponResponsePacket)packet;
			}
		};
		NetManager.inst.packetRecieveEvent += handler;
		while (weaponRes == null)
		{
			yield return null;
		}
		NetManager.inst.packetRecieveEvent -= handler;
		this.m_WeaponUniqueDict.Add(UniqueNo, weaponRes);
		// Equip slot 0 holds the main weapon info and slot 1 the left-hand weapon info. Any other
		// item is only stored in the dictionary.
		if (UniqueNo == this.m_EquipPacket.inEquipItemList[0])
		{
			this.m_EQWeaponInfo = weaponRes;
		}
		else if (UniqueNo == this.m_EquipPacket.inEquipItemList[1])
		{
			this.m_LeftEQWeaponInfo = weaponRes;
		}
		yield break;
	}

	/// <summary>
	/// The synchronous version for bag and garage items; it stores the same dictionary entry and
	/// sets the same slot fields as the coroutine version.
	/// </summary>
	private void WeaponInfoGet(ref InventoryListResponsePacket.Bag bagInfo)
	{
		ItemInfoWeaponResponsePacket disguiseWeaponUniquePacket = CommonUtil.GetDisguiseWeaponUniquePacket(ref bagInfo);
		this.m_WeaponUniqueDict.Add(bagInfo.itemUniqueNo, disguiseWeaponUniquePacket);
		if (bagInfo.itemUniqueNo == this.m_EquipPacket.inEquipItemList[0])
		{
			this.m_EQWeaponInfo = disguiseWeaponUniquePacket;
		}
		else if (bagInfo.itemUniqueNo == this.m_EquipPacket.inEquipItemList[1])
		{
			this.m_LeftEQWeaponInfo = disguiseWeaponUniquePacket;
		}
	}

	/// <summary>
	/// Works the same way as the weapon coroutine but waits for a clothing reply. It then checks
	/// whether the item is one of the five equipped items and routes the packet by sub-kind.
	/// </summary>
	private IEnumerator ArmorInfoGet(long UniqueNo)
	{
		ItemInfoClothingResponsePacket clothRes = null;
		NetManager.inst.SendPacket(new ItemInfoRequestPacket(UniqueNo), true);
		PacketRecieveHandler handler = delegate(PacketType packetType, ResponsePacket packet)
		{
			if (packet is ItemInfoClothingResponsePacket && ((ItemInfoClothingResponsePacket)packet).inUniqueNo == UniqueNo)
			{
				clothRes = (ItemInfoClothingResponsePacket)packet;
			}
		};
		NetManager.inst.packetRecieveEvent += handler;
		while (clothRes == null)
		{
			yield return null;
		}
		NetManager.inst.packetRecieveEvent -= handler;
		this.m_ClothUniqueDict.Add(UniqueNo, clothRes);
		foreach (InventoryListResponsePacket.Bag item in this.m_EquipUpgradeItemInfo)
		{
			if (item.itemUniqueNo == UniqueNo)
			{
				ItemElement itemElement = GlobalResources.instance.itemData.find(item.itemNo);
				// Sub-kinds 1, 2 and 3 fill m_EQClothInfoList indexes 0, 1 and 2, and sub-kind 52
				// fills m_LeftEQClothInfo. An equipped item of any other sub-kind only gets its
				// dictionary entry.
				int itemsubKind = itemElement.itemsubKind;
				if (itemsubKind != 1)
				{
					if (itemsubKind != 2)
					{
						if (itemsubKind != 3)
						{
							if (itemsubKind == 52)
							{
								this.m_LeftEQClothInfo = clothRes;
							}
						}
						else
						{
							this.m_EQClothInfoList[2] = clothRes;
						}
					}
					else
					{
						this.m_EQClothInfoList[1] = clothRes;
					}
				}
				else
				{
					this.m_EQClothInfoList[0] = clothRes;
				}
			}
		}
		yield break;
	}

	/// <summary>
	/// The synchronous version for bag and garage items, with the same sub-kind routing as the
	/// coroutine version.
	/// </summary>
	private void ArmorInfoGet(ref InventoryListResponsePacket.Bag bagInfo)
	{
		ItemInfoClothingResponsePacket disguiseClothUniquePacket = CommonUtil.GetDisguiseClothUniquePacket(ref bagInfo);
		this.m_ClothUniqueDict.Add(bagInfo.itemUniqueNo, disguiseClothUniquePacket);
		foreach (InventoryListResponsePacket.Bag item in this.m_EquipUpgradeItemInfo)
		{
			if (item.itemUniqueNo == bagInfo.itemUniqueNo)
			{
				ItemElement itemElement = GlobalResources.instance.itemData.find(item.itemNo);
				int itemsubKind = itemElement.itemsubKind;
				if (itemsubKind != 1)
				{
					if (itemsubKind != 2)
					{
						if (itemsubKind != 3)
						{
							if (itemsubKind == 52)
							{
								this.m_LeftEQClothInfo = disguiseClothUniquePacket;
							}
						}
						else
						{
							this.m_EQClothInfoList[2] = disguiseClothUniquePacket;
						}
					}
					else
					{
						this.m_EQClothInfoList[1] = disguiseClothUniquePacket;
					}
				}
				else
				{
					this.m_EQClothInfoList[0] = disguiseClothUniquePacket;
				}
			}
		}
	}

	/// <summary>
	/// Opens the upgrade menu before tearing down, then destroys all six windows and this object.
	/// inst is cleared so no window keeps calling into a destroyed manager.
	/// </summary>
	public void AllClose()
	{
		CommonApiBase.CreateUi(GameConstants.UI_ROOT_PATH, "ui/EquipEvolutionMenu/UpgradeUISelectMenu", false);
		UnityEngine.Object.Destroy(this.m_SelectWindow.gameObject);
		UnityEngine.Object.Destroy(this.m_ItemSelectWindow.gameObject);
		UnityEngine.Object.Destroy(this.m_CountWindow.gameObject);
		UnityEngine.Object.Destroy(this.m_CheckWindow.gameObject);
		UnityEngine.Object.Destroy(this.m_ResultWindow.gameObject);
		UnityEngine.Object.Destroy(this.m_CountOnlyWindow.gameObject);
		EQUpgradeWindowManager.inst = null;
		UnityEngine.Object.Destroy(base.gameObject);
	}

	/// <summary>
	/// In bulk mode the current window is hidden, and the check window is only shown from the OK
	/// dialog's click action. Until that click, no upgrade window is visible and m_NowOpenWindow
	/// still points at the hidden one.
	/// </summary>
	public void ChangeUpgradeCheckWindow(int price, int exp)
	{
		this.m_NowOpenWindow.gameObject.SetActive(false);
		if (this.isBulkUpgrade)
		{
			OKWindowWithFrame okwindowWithFrame = OKWindowWithFrame.Create(false);
			okwindowWithFrame.SetModal();
			okwindowWithFrame.SetMsg(StringTable.GetStringTable(StringTable.TableData.WARNING), StringTable.GetStringTable(StringTable.TableData.BULK_UPG_CONFIRM), StringTable.GetStringTable(StringTable.TableData.BULK_UPG_DESC));
			okwindowWithFrame.ClickAction = (Action)Delegate.Combine(okwindowWithFrame.ClickAction, new Action(delegate()
			{
				this.m_CheckWindow.gameObject.SetActive(true);
				this.m_CheckWindow.Init(price, exp);
				this.m_NowOpenWindow = this.m_CheckWindow.gameObject;
			}));
			return;
		}
		this.m_CheckWindow.gameObject.SetActive(true);
		this.m_CheckWindow.Init(price, exp);
		this.m_NowOpenWindow = this.m_CheckWindow.gameObject;
	}

	/// <summary>
	/// Each Change* method follows the same order: hide m_NowOpenWindow, show and initialise the
	/// new window, then record it as m_NowOpenWindow, so there is only one visible window to hide
	/// next time.
	/// </summary>
	public void ChangeUpgradeSelectWindow(bool isAftarUpgrade, bool isBackWnd)
	{
		this.m_NowOpenWindow.gameObject.SetActive(false);
		this.m_SelectWindow.gameObject.SetActive(true);
		base.StartCoroutine(this.m_SelectWindow.Init(isAftarUpgrade, isBackWnd));
		this.m_NowOpenWindow = this.m_SelectWindow.gameObject;
	}

	public void ChangeUpgradeSuccessWindow(bool isGreatSuccess)
	{
		this.m_NowOpenWindow.gameObject.SetActive(false);
		this.m_ResultWindow.gameObject.SetActive(true);
		base.StartCoroutine(this.m_ResultWindow.Init(isGreatSuccess));
		this.m_NowOpenWindow = this.m_ResultWindow.gameObject;
	}

	/// <summary>
	/// The check against the select window happens before m_NowOpenWindow is reassigned. When
	/// coming from the select window the item window is fully initialised; from any other window it
	/// only refreshes, so the current selection is kept.
	/// </summary>
	public void ChangeItemSelectWindow(bool isInit)
	{
		this.m_isBulkUpgrade = false;
		this.m_NowOpenWindow.gameObject.SetActive(false);
		this.m_ItemSelectWindow.gameObject.SetActive(true);
		if (isInit)
		{
			if (this.m_NowOpenWindow != this.m_SelectWindow.gameObject)
			{
				EQUpgradeWindowManager.inst.ItemSelectWindow.WindowUpdate();
			}
			else
			{
				this.m_ItemSelectWindow.Init();
			}
		}
		this.m_NowOpenWindow = this.m_ItemSelectWindow.gameObject;
	}

	/// <summary>
	/// Selects materials automatically, then sends them through the item window's normal decide
	/// path. It starts from the exp the target still needs to reach its maximum.
	/// </summary>
	public IEnumerator BulkUpgradeWindow()
	{
		this.m_isBulkUpgrade = true;
		this.m_ItemSelectWindow.Init();
		List<long> equips = new List<long>();
		foreach (InventoryListResponsePacket.Bag bag in this.m_EquipAllItemList)
		{
			equips.Add(bag.itemUniqueNo);
		}
		int itemNo = this.upgradeTargetItem.itemNo;
		byte arousal_count;
		if (this.upgradeTargetItem.arousal_count != null)
		{
			arousal_count = this.upgradeTargetItem.arousal_count.Value;
		}
		else
		{
			arousal_count = 0;
		}
		int num = this.CalcExpToMax(itemNo, arousal_count, this.upgradeTargetItem.upgrade_count);
		foreach (InventoryListResponsePacket.Bag bag2 in this.bagList)
		{
			ItemElement itemElement = GlobalResources.instance.itemData.find(bag2.itemNo);
			if (itemElement != null)
			{
				// A material must be a weapon or armor that is not equipped or on the avatar, has
				// a nonzero isSale, is unlocked, has never been upgraded, passes the rarity check
				// and is not the target itself.
				if ((itemElement.itemKind == (byte)ItemElementBase.NewItemKind.WEAPON || itemElement.itemKind == (byte)ItemElementBase.NewItemKind.ARMOR) && !equips.Contains(bag2.itemUniqueNo) && itemElement.isSale != 0 && !bag2.locked && !this.IsUpgradeItemCheck(bag2, itemElement) && !this.IsRareItemCheck(bag2, itemElement) && this.upgradeTargetItem.itemUniqueNo != bag2.itemUniqueNo)
				{
					int num2 = this.CalcurateUpgradeExp(bag2);
					// Remaining need is checked before subtracting, so the last pick may
					// overshoot. For example, if 100 exp is needed and two items give 60 each,
					// both are taken and the need drops to -20; the next candidate then stops the
					// loop. If CalcExpToMax returned -1, the first candidate stops the loop at
					// once and nothing is picked.
					if (num <= 0)
					{
						break;
					}
					num -= num2;
					this.ItemSelectWindow.MaterialList.Add(bag2);
				}
			}
		}
		// With no materials found, only an information dialog is shown; the exp and cost
		// calculation and the decide step are skipped.
		if (this.ItemSelectWindow.MaterialList.Count <= 0)
		{
			OkWindowExec.Create(delegate(bool res)
			{
			}, StringTable.GetStringTable(StringTable.TableData.UPG_ITEM_NONE), StringTable.GetStringTable(StringTable.TableData.UPG_ITEM_NONE_DESC));
		}
		else
		{
			this.ItemSelectWindow.CalculateExpAndCost();
			yield return this.ItemSelectWindow.ExcecDecide();
		}
		yield break;
	}

	/// <summary>
	/// The bar and MaxCnt are assigned before Init so that Init can read them.
	/// </summary>
	public void ChangeCountWindow(EQUpgradeItemBar bar, int maxCount, EQUpgradeCountWindow.WINDOW_MODE mode)
	{
		this.m_NowOpenWindow.gameObject.SetActive(false);
		this.m_NowOpenWindow = this.m_CountWindow.gameObject;
		this.m_NowOpenWindow.gameObject.SetActive(true);
		this.m_CountWindow.ItemBar = bar;
		this.m_CountWindow.MaxCnt = maxCount;
		this.m_CountWindow.Init(mode);
	}

	public void ChangeCountOnlyWindow(EQUpgradeItemBar bar, int maxCount, EQUpgradeCountOnlyWindow.WINDOW_MODE mode)
	{
		this.m_NowOpenWindow.gameObject.SetActive(false);
		this.m_NowOpenWindow = this.m_CountOnlyWindow.gameObject;
		this.m_NowOpenWindow.gameObject.SetActive(true);
		this.m_CountOnlyWindow.ItemBar = bar;
		this.m_CountOnlyWindow.MaxCnt = maxCount;
		this.m_CountOnlyWindow.Init(mode);
	}

	/// <summary>
	/// Rounds down. For example, a total of 1234 exp at a campaign value of 0.8 gives floor(987.2)
	/// = 987.
	/// </summary>
	public int PriceCalc(int totalEXP)
	{
		int result = 0;
		result = Mathf.FloorToInt(totalEXP * this.m_CampaignVal);
		return result;
	}

	/// <summary>
	/// Fills the target's display bar. The current exp and upgrade count come from the target's
	/// weapon or clothing info and stay 0 when it has neither. dst receives the value returned by
	/// SetUpgradeExp together with the current exp.
	/// </summary>
	public void SetUpgradeItemInfoDispBar(EQUpgradeDispItemBar bar, int upGradeExp, Action<int, int> dst)
	{
		ItemElement itemElement = this.upgradeTargetItem.itemElement;
		bar.SetItemInfo(this.upgradeTargetItem.itemElement, new InventoryListResponsePacket.Bag?(this.upgradeTargetItem), false);
		if (this.isTargetInCase)
		{
			bar.SetIcon("crysta");
		}
		else
		{
			bar.SetItemIcon(itemElement);
		}
		int num = 0;
		int num2 = 0;
		ItemInfoWeaponResponsePacket weaponInfo = null;
		ItemInfoClothingResponsePacket clothInfo = null;
		this.GetupgradeTargetUniqueInfo(delegate(ItemInfoWeaponResponsePacket weapon, ItemInfoClothingResponsePacket cloth)
		{
			weaponInfo = weapon;
			clothInfo = cloth;
		});
		if (weaponInfo != null)
		{
			bar.SetWeaponUniInfo(this.upgradeTargetItem, weaponInfo);
			num = weaponInfo.Exp;
			num2 = weaponInfo.inUpgradeCount;
		}
		else if (clothInfo != null)
		{
			bar.SetClothUniInfo(this.upgradeTargetItem, clothInfo);
			num = clothInfo.Exp;
			num2 = clothInfo.inUpgradeCount;
		}
		byte arousal_count;
		if (this.upgradeTargetItem.arousal_count != null)
		{
			arousal_count = this.upgradeTargetItem.arousal_count.Value;
		}
		else
		{
			arousal_count = 0;
		}
		int expRatio = EQUpgradeWindowManager.GetExpRatio(num2, num, itemElement, arousal_count);
		bar.SetExp(num2, expRatio);
		int num3 = bar.SetUpgradeExp(num2, num, upGradeExp, itemElement.itemNo, arousal_count);
		if (dst != null)
		{
			dst(num3, num);
		}
	}

	/// <summary>
	/// Gives the percent of the way from the current level to the next. For example, levels with
	/// cumulative exp 1000 and 1600 give a span of 600; two arousals scale it by 1.2 squared to
	/// 864, so 432 exp gives 50. If either level row is missing the result is 0. For astra items at
	/// or above upgMaxLv, the stock-exp table's percent replaces the level-based value.
	/// </summary>
	public static int GetExpRatio(int upgradeCnt, int exp, ItemElement item, int arousalCount)
	{
		int result = 0;
		ItemLevelElement itemLevelElement = GlobalResources.instance.itemLevelData.find(upgradeCnt);
		ItemLevelElement itemLevelElement2 = GlobalResources.instance.itemLevelData.find(upgradeCnt + 1);
		if (itemLevelElement != null && itemLevelElement2 != null)
		{
			int num = itemLevelElement2.exp - itemLevelElement.exp;
			if (arousalCount > 0)
			{
				num = (int)(num * Mathf.Pow(1.2f, arousalCount));
			}
			result = Mathf.FloorToInt(exp / (float)num * 100f);
		}
		if (item != null && upgradeCnt >= item.upgMaxLv && item.isAstra)
		{
			result = GlobalResources.instance.itemAstraStockExpData.GetStockExpPercent(item.itemLv, exp);
		}
		return result;
	}

	/// <summary>
	/// Does nothing when dst is null; otherwise passes the upgrade target to GetItemUniqueInfo.
	/// </summary>
	public void GetupgradeTargetUniqueInfo(Action<ItemInfoWeaponResponsePacket, ItemInfoClothingResponsePacket> dst)
	{
		if (dst == null)
		{
			return;
		}
		this.GetItemUniqueInfo(dst, this.upgradeTargetItem.itemUniqueNo, this.upgradeTargetItem.itemElement);
	}

	/// <summary>
	/// Calls dst immediately with whichever info applies. Weapons read the weapon dictionary, and
	/// non-accessory armor reads the clothing dictionary. Anything else, including accessories,
	/// gets two nulls, which callers use to mean that no detail data exists.
	/// </summary>
	public void GetItemUniqueInfo(Action<ItemInfoWeaponResponsePacket, ItemInfoClothingResponsePacket> dst, long uniqueID, ItemElement item)
	{
		if (dst == null)
		{
			return;
		}
		if (item.isWeapon)
		{
			dst(this.m_WeaponUniqueDict[uniqueID], null);
			return;
		}
		if (item.isArmor && !item.isAccessory)
		{
			dst(null, this.m_ClothUniqueDict[uniqueID]);
			return;
		}
		dst(null, null);
	}

	/// <summary>
	/// True when the item already has upgrade progress: either it is at level 1 with some exp, or
	/// above level 1. A fresh level-1 item with 0 exp returns false, as does any item that is
	/// neither a weapon nor armor.
	/// </summary>
	public bool IsUpgradeItemCheck(InventoryListResponsePacket.Bag item, ItemElement itemElement)
	{
		if (itemElement.itemKind == (byte)ItemElementBase.NewItemKind.WEAPON)
		{
			ItemInfoWeaponResponsePacket itemInfoWeaponResponsePacket = this.m_WeaponUniqueDict[item.itemUniqueNo];
			if (itemInfoWeaponResponsePacket.Exp > 0 && itemInfoWeaponResponsePacket.inUpgradeCount == 1)
			{
				return true;
			}
			if (itemInfoWeaponResponsePacket.inUpgradeCount > 1)
			{
				return true;
			}
		}
		else if (itemElement.itemKind == (byte)ItemElementBase.NewItemKind.ARMOR)
		{
			ItemInfoClothingResponsePacket itemInfoClothingResponsePacket = this.m_ClothUniqueDict[item.itemUniqueNo];
			if (itemInfoClothingResponsePacket.Exp > 0 && itemInfoClothingResponsePacket.inUpgradeCount == 1)
			{
				return true;
			}
			if (itemInfoClothingResponsePacket.inUpgradeCount > 1)
			{
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// Flags items that should not be used up as materials. These are rarity 3 or higher (enhance
	/// stones excepted), any arousal, a monster_type above 0, or, for weapons and armor, an element
	/// or any filled slot. Weapons are also flagged when uneven_reduce is anything other than 1.
	/// </summary>
	public bool IsRareItemCheck(InventoryListResponsePacket.Bag item, ItemElement itemElement)
	{
		if ((itemElement.rare >= 3 && !itemElement.isEnhanceStoneItem) || (item.arousal_count != null && item.arousal_count.Value > 0) || item.monster_type > 0)
		{
			return true;
		}
		if (itemElement.itemKind == (byte)ItemElementBase.NewItemKind.WEAPON)
		{
			if (item.uneven_reduce != 1)
			{
				return true;
			}
			ItemInfoWeaponResponsePacket itemInfoWeaponResponsePacket = this.m_WeaponUniqueDict[item.itemUniqueNo];
			if (itemInfoWeaponResponsePacket.element_no > 0)
			{
				return true;
			}
			bool flag = false;
			for (int i = 0; i < itemInfoWeaponResponsePacket.slot_item_no.Length; i++)
			{
				if (itemInfoWeaponResponsePacket.slot_item_no[i] > 0)
				{
					flag = true;
					break;
				}
			}
			if (flag)
			{
				return true;
			}
		}
		else if (itemElement.itemKind == (byte)ItemElementBase.NewItemKind.ARMOR)
		{
			ItemInfoClothingResponsePacket itemInfoClothingResponsePacket = this.m_ClothUniqueDict[item.itemUniqueNo];
			if (itemInfoClothingResponsePacket.element_no > 0)
			{
				return true;
			}
			bool flag2 = false;
			for (int j = 0; j < itemInfoClothingResponsePacket.slot_item_no.Length; j++)
			{
				if (itemInfoClothingResponsePacket.slot_item_no[j] > 0)
				{
					flag2 = true;
					break;
				}
			}
			if (flag2)
			{
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// The current exp and level come from the upgrade target's detail info, not from itemNo. The
	/// result starts at minus the current exp and adds each level span, scaled by 1.2 to the power
	/// of arousal_count and truncated, until the level passes upgMaxLv. For example, at level 1
	/// with 50 exp, upgMaxLv 3 and cumulative exps 0, 100 and 300: -50 + 100 + 200 = 250. If there
	/// is no next level row, it returns -1.
	/// </summary>
	public int CalcExpToMax(int itemNo, byte arousal_count, int baseLv)
	{
		int num = 0;
		int num2 = 0;
		ItemInfoWeaponResponsePacket weaponInfo = null;
		ItemInfoClothingResponsePacket clothInfo = null;
		EQUpgradeWindowManager.inst.GetupgradeTargetUniqueInfo(delegate(ItemInfoWeaponResponsePacket weapon, ItemInfoClothingResponsePacket cloth)
		{
			weaponInfo = weapon;
			clothInfo = cloth;
		});
		if (weaponInfo != null)
		{
			num = weaponInfo.Exp;
			num2 = weaponInfo.inUpgradeCount;
		}
		else if (clothInfo != null)
		{
			num = clothInfo.Exp;
			num2 = clothInfo.inUpgradeCount;
		}
		ItemElement itemElement = GlobalResources.instance.itemData.find(itemNo);
		int num3 = -num;
		int num4 = num2 + 1;
		ItemLevelElement itemLevelElement = GlobalResources.instance.itemLevelData.find(num2);
		ItemLevelElement itemLevelElement2 = GlobalResources.instance.itemLevelData.find(num4);
		if (itemLevelElement2 == null)
		{
			return -1;
		}
		// The multiplier is applied per span and truncated each time, so the result can differ
		// slightly from scaling the total once.
		float num5 = (arousal_count > 0) ? Mathf.Pow(1.2f, arousal_count) : 1f;
		for (;;)
		{
			int num6 = (int)((itemLevelElement2.exp - itemLevelElement.exp) * num5);
			num3 += num6;
			num4++;
			itemLevelElement = itemLevelElement2;
			itemLevelElement2 = GlobalResources.instance.itemLevelData.find(num4);
			if (itemLevelElement2 == null || itemElement.upgMaxLv < num4)
			{
				break;
			}
		}
		// For astra items the stock exp is added on top. When baseLv already equals upgMaxLv, the
		// level sum is replaced by the stock maximum minus the current exp.
		if (itemElement.isAstra)
		{
			ItemAstraStockExpElement itemAstraStockExpElement = GlobalResources.instance.itemAstraStockExpData.Find(itemElement.itemLv);
			if (itemElement.upgMaxLv == baseLv)
			{
				num3 = itemAstraStockExpElement.exp_max - num;
			}
			else
			{
				num3 += itemAstraStockExpElement.exp_max;
			}
			return num3;
		}
		return num3;
	}

	/// <summary>
	/// Starts from the material's upgExp, boosted by 1.5 for the same item number or by 1.25 for
	/// the same kind and sub-kind, floored. Weapons and armor also pass on a third of their
	/// cumulative level exp plus current exp. For example, upgExp 40 with the same kind gives 50; a
	/// weapon material at cumulative 100 with 20 exp adds floor(120 / 3) = 40, for 90 in total.
	/// </summary>
	public int CalcurateUpgradeExp(InventoryListResponsePacket.Bag item)
	{
		ItemElement itemElement = GlobalResources.instance.itemData.find(item.itemNo);
		int num = 0;
		num = itemElement.upgExp;
		ItemElement itemElement2 = this.upgradeTargetItem.itemElement;
		if (item.itemNo == this.upgradeTargetItem.itemNo)
		{
			num = Mathf.FloorToInt(num * 1.5f);
		}
		else if (itemElement.itemKind == itemElement2.itemKind && itemElement.itemsubKind == itemElement2.itemsubKind)
		{
			num = Mathf.FloorToInt(num * 1.25f);
		}
		if (itemElement.itemKind == (byte)ItemElementBase.NewItemKind.WEAPON)
		{
			int exp = GlobalResources.instance.itemLevelData.find(this.m_WeaponUniqueDict[item.itemUniqueNo].inUpgradeCount).exp;
			num += Mathf.FloorToInt((this.m_WeaponUniqueDict[item.itemUniqueNo].Exp + (float)exp) / 3f);
		}
		else if (itemElement.itemKind == (byte)ItemElementBase.NewItemKind.ARMOR)
		{
			int exp2 = GlobalResources.instance.itemLevelData.find(this.m_ClothUniqueDict[item.itemUniqueNo].inUpgradeCount).exp;
			num += Mathf.FloorToInt((this.m_ClothUniqueDict[item.itemUniqueNo].Exp + (float)exp2) / 3f);
		}
		return num;
	}

	/// <summary>
	/// Set in Awake and cleared in AllClose; the windows and CalcExpToMax reach the manager through
	/// it.
	/// </summary>
	public static EQUpgradeWindowManager inst;

	public EquipListResponsePacket m_EquipPacket;

	/// <summary>
	/// Five entries, one for each of the first five equip slots, in slot order; an empty slot holds
	/// a default Bag.
	/// </summary>
	public List<InventoryListResponsePacket.Bag> m_EquipUpgradeItemInfo;

	public List<InventoryListResponsePacket.Bag> m_EquipAllItemList;

	public ItemInfoWeaponResponsePacket m_EQWeaponInfo;

	public ItemInfoWeaponResponsePacket m_LeftEQWeaponInfo;

	public ItemInfoClothingResponsePacket m_LeftEQClothInfo;

	/// <summary>
	/// Indexes 0, 1 and 2 hold the equipped clothing of sub-kinds 1, 2 and 3, or null when that
	/// slot is not found.
	/// </summary>
	public List<ItemInfoClothingResponsePacket> m_EQClothInfoList;

	/// <summary>
	/// Keyed by item unique number and filled for every weapon GetItemInfo sees. The exp and rarity
	/// helpers expect the entry to be present for any weapon they are given.
	/// </summary>
	public CompactDictionary<long, ItemInfoWeaponResponsePacket> m_WeaponUniqueDict;

	public CompactDictionary<long, ItemInfoClothingResponsePacket> m_ClothUniqueDict;

	public EquipSite m_NowSelect;

	private bool m_isDetCheck;

	private bool m_isCntCheck;

	private bool m_isEQItemCheck;

	private bool m_isRareItemCheck;

	private bool m_isBulkUpgrade;

	/// <summary>
	/// Indexed by ITEMLIST_TYPE; every outer list holds four inner lists created in Awake.
	/// </summary>
	private List<List<InventoryListResponsePacket.Bag>> inventoryInfoList;

	private List<List<UpgradeItemContainer>> possibleUpgradeList;

	private List<List<UpgradeItemContainer>> possibleUpgradeLockList;

	private Dictionary<SortFilterUtil.UpgradeSortKind, string> sortNameDic;

	/// <summary>
	/// The window currently shown. Each Change* method hides it before switching, so it must never
	/// be left pointing at a destroyed object.
	/// </summary>
	private GameObject m_NowOpenWindow;

	private EQUpgradeSelectWindow m_SelectWindow;

	private EQUpgradeItemSelectWindow m_ItemSelectWindow;

	private EQUpgradeCountWindow m_CountWindow;

	private EQUpgradeCountOnlyWindow m_CountOnlyWindow;

	private EQUpgradeCheckWindow m_CheckWindow;

	private EQUpgradeResultWindow m_ResultWindow;

	private int m_MyMoney;

	/// <summary>
	/// Multiplier applied to exp totals in PriceCalc; 1 when no campaign constant is defined.
	/// </summary>
	private float m_CampaignVal;

	private float m_astra_magnification = 1f;

	private bool m_useNewFilterSort;

	public CompactDictionary<int, string> m_TextDict;

	/// <summary>
	/// MAX equals the number of containers (4) and matches the loop bounds used in Awake and
	/// GetItemInfo.
	/// </summary>
	public enum ITEMLIST_TYPE
	{
		BAG,
		GARAGE,
		CRYSTALCASE,
		ELEMENTCASE,
		MAX
	}

	/// <summary>
	/// Ordinals are the keys of m_TextDict; LoadText assigns text by these numbers, so inserting or
	/// reordering names shifts which text each key returns.
	/// </summary>
	public enum TEXT_KEY
	{
		SELECT_TITLE,
		SELECT_RIGHT_TITLE,
		SEL_WEAPON,
		SEL_HEAD,
		SEL_TOPS,
		SEL_BOTTOMS,
		SEL_EQ_NONE,
		SEL_CHK_NON_DET,
		SEL_CHK_CNT,
		SEL_CHK_EQ_ITEM,
		SEL_CHK_EQ_ITEM_DESC,
		SEL_UP_CONF_TITLE,
		SEL_UP_ERR_MSG_MAX,
		SEL_UP_ERR_MSG_CANNOT,
		CLOSE,
		OK,
		BACK,
		CANCEL,
		MAT_RIGHT_TITLE_BAG,
		MAT_RIGHT_TITLE_WAREHOUSE,
		MAT_LEFT_TITLE,
		MAT_MSG,
		MAT_COST_NAME,
		MAT_OK,
		MAT_CAT_USE,
		MAT_CAT_WEAPON,
		MAT_CAT_ARMOR,
		MAT_CAT_COLLECT,
		MAT_CAT_ALL,
		MAT_CAT_AVA_WEAPON,
		MAT_CAT_AVA_ARMOR,
		MAT_ITEM_NONE,
		MAT_SELECT,
		MAT_USE,
		MAT_EQUIP_MSG,
		MAT_NOT_USE,
		MATD_TITLE,
		MAT_MAT_MAX,
		MAT_BAR_MSG_1,
		MAT_BAR_MSG_2,
		MAT_EXP_NAME,
		MAT_CAT_NAME,
		MAT_MSG2,
		MAT_BAG_NAME_1,
		MAT_BAG_NAME_2,
		MAT_BAG,
		MAT_HAVE_MONEY,
		CNT_TITLE,
		CNT_COUNT,
		CNT_SELECT,
		CNT_CANCEL,
		CNT_DELETE,
		CONF_TITLE,
		CONF_UPG_EQ,
		CONF_UPG_ITEM,
		CONF_UPG_COST,
		CONF_UPG_PROB,
		CONF_MSG,
		CONF_UPGRADE,
		CONF_CANCEL,
		SUCCESS_TITLE,
		SUCCESS_MSG,
		FAIL_TITLE,
		FAIL_MSG,
		FAIL_ITEM_NONE,
		FAIL_MONEY_LOW,
		BS_TITLE,
		BS_ITEM_BACK,
		BS_WAREHOUSE,
		ITD_EQ_CAN_SEX,
		ITD_EQ_CAN_LV,
		ITD_EQ_CAN_JOB,
		ITD_KIND,
		ITD_WEAPON,
		ITD_ARMOR,
		ITD_HEAD,
		ITD_TOPS,
		ITD_BOTTOMS,
		ITD_ACCESSARY,
		ITD_USE,
		ITD_COLLECT,
		ITD_QUEST,
		ITD_AVATAR_WEAPON,
		ITD_AVATAR_ARMOR,
		ITD_MAN,
		ITD_WOMAN,
		ITD_MAX_STACK,
		ITD_WEIGHT,
		ITD_EXP,
		ITD_MAX_LV
	}
}
