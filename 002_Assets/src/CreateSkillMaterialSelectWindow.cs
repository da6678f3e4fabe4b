/*
 * Runs a window where the player assigns specific inventory items to a creation recipe's weapon
 * and armor materials, then starts the creation on the server. SetInfo puts the flagged
 * (selectable) materials first and builds one bar per material. For each selectable weapon or
 * armor material it stores that material's unused inventory candidates in WeaponItemInfoArrays or
 * ArmorItemInfoArrays, and SortedIndexDict records where each original material landed. SelectExec
 * gives the matching candidate array and the shared SelectItemIdArray to a separate
 * MaterialSelectItemBagWindow, and a choice comes back through MaterialSet. The Yes path checks
 * that every slot is filled, writes the choices into MaterialItemizeList, asks for confirmation
 * and sends the used IDs. Confirmed creation, the No button and the back key each report a
 * WindowResult and destroy both windows.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class CreateSkillMaterialSelectWindow : UiPanelControl
{
	[SerializeField]
	private UILabel TitleLabel;

	[SerializeField]
	private UILabel YesLabel;

	[SerializeField]
	private UILabel NoLabel;

	[SerializeField]
	private UILabel NeedMaterialTextLabel;

	[SerializeField]
	private UIGrid Grid;

	[SerializeField]
	private UIDraggablePanel parentDraggablePanel;

	[SerializeField]
	private UILabel ProductItemLabel;

	[SerializeField]
	private UILabel ProbabilityLabel;

	[SerializeField]
	private UILabel ProductItemTextLabel;

	[SerializeField]
	private UILabel ProbabilityTextLabel;

	[SerializeField]
	private GameObject ProductDetailWindow;

	/// <summary>
	/// One bar per material, appended in the same order as materials, so barList[k] is the bar for
	/// materials[k].
	/// </summary>
	private List<CreateMaterialBar> barList;

	/// <summary>
	/// Chosen unique ID for each selectable material, indexed by its position in materials. Its
	/// length is the flagged count set in SetInfo, and 0 means nothing chosen yet. The same array
	/// is handed to the bag window.
	/// </summary>
	private long[] SelectItemIdArray;

	private GameObject MaterialBarPrefab;

	/// <summary>
	/// The recipe materials reordered: flagged ones first, then the rest, each group keeping its
	/// original relative order.
	/// </summary>
	private CreateItemDetailWindow.MaterialItemize[] materials;

	private ClientRecipesElement m_recipe;

	private ItemElement[] productItems;

	private List<CreateItemDetailWindow.MaterialItemize> MaterialItemizeList;

	/// <summary>
	/// Maps a material's index in MaterialItemizeList to its position in materials.
	/// </summary>
	private CompactDictionary<int, int> SortedIndexDict;

	/// <summary>
	/// One candidate array per selectable weapon material, in the order those materials appear in
	/// materials. GetInfoCount turns a material position into an index here, and
	/// ArmorItemInfoArrays works the same way.
	/// </summary>
	private List<CreateMaterialSelectWindow.WeaponItemInfo[]> WeaponItemInfoArrays;

	private List<CreateMaterialSelectWindow.ArmorItemInfo[]> ArmorItemInfoArrays;

	private bool[] changeItemFlags;

	/// <summary>
	/// True while the creation request is running, so OnBackKey ignores the key.
	/// </summary>
	private bool isBackKey;

	private MaterialSelectItemBagWindow selectBagWindow;

	private System.Action<GameConstants.WindowResult> result;

	private UIFocusableComponent m_FocusCom;

	private readonly string SELECT_METHOD_NAME = "SelectExec";

	private readonly float WINDOW_HALF_SIZE = 200f;

	public CreateSkillMaterialSelectWindow()
	{
	}

	/// <summary>
	/// Instantiates the window prefab, which runs Awake, then stores the result callback and fills
	/// the window through SetInfo. SetInfo relies on the lists and bag window that Awake creates.
	/// </summary>
	public static CreateSkillMaterialSelectWindow Create(System.Action<GameConstants.WindowResult> res, ClientRecipesElement recipeEle, List<CreateItemDetailWindow.MaterialItemize> materialItemize, ItemElement[] productItems, bool[] flags)
	{
		CreateSkillMaterialSelectWindow component = CommonApiBase.CreateUi(GameConstants.UI_ROOT_PATH, "ui/CreateWindow/CreateSkillMaterialSelectWindow").GetComponent<CreateSkillMaterialSelectWindow>();
		component.result = res;
		component.SetInfo(recipeEle, materialItemize, productItems, flags);
		return component;
	}

	/// <summary>
	/// Sets the fixed label texts, loads the bar prefab, creates the empty collections and the
	/// companion bag window, and builds the initial focus list. At that point the focus list has no
	/// bars yet.
	/// </summary>
	protected override void Awake()
	{
		base.Awake();
		TitleLabel.text = StringTable.GetStringTable((StringTable.TableData)2308);
		YesLabel.text = StringTable.GetStringTable((StringTable.TableData)2305);
		NoLabel.text = StringTable.GetStringTable((StringTable.TableData)2306);
		ProductItemTextLabel.text = StringTable.GetStringTable((StringTable.TableData)2320);
		ProbabilityTextLabel.text = StringTable.GetStringTable((StringTable.TableData)2321);
		NeedMaterialTextLabel.text = StringTable.GetStringTable((StringTable.TableData)2298);
		MaterialBarPrefab = (GameObject)Resources.Load("ui/CreateWindow/CreateMaterialBar");
		barList = new List<CreateMaterialBar>();
		WeaponItemInfoArrays = new List<CreateMaterialSelectWindow.WeaponItemInfo[]>();
		ArmorItemInfoArrays = new List<CreateMaterialSelectWindow.ArmorItemInfo[]>();
		MaterialItemizeList = new List<CreateItemDetailWindow.MaterialItemize>();
		SortedIndexDict = new CompactDictionary<int, int>();
		selectBagWindow = MaterialSelectItemBagWindow.Create(this);
		SetFocus();
	}

	/// <summary>
	/// Returns the position of original index in_index after flagged materials are moved ahead of
	/// unflagged ones. A flagged index drops by the number of unflagged entries before it. An
	/// unflagged index rises by the number of flagged entries after it. Example: flags [F,T,F,T]
	/// give 0→2, 1→0, 2→3, 3→1. flags must be at least as long as MaterialItemizeList.
	/// </summary>
	private int GetMaterialDataAfterIndex(int in_index, bool[] flags)
	{
		int num = in_index;
		if (flags[in_index])
		{
			for (int i = 0; i < MaterialItemizeList.Count; i++)
			{
				if (in_index > i && !flags[i])
				{
					num--;
				}
			}
			return num;
		}
		for (int j = in_index; j < MaterialItemizeList.Count; j++)
		{
			if (flags[j])
			{
				num++;
			}
		}
		return num;
	}

	/// <summary>
	/// Splits the materials by flag, keeping for each unflagged one the unique ID of its first
	/// materialInfo. It then builds materials, sizes SelectItemIdArray to the flagged count and
	/// creates the bars. Finally it opens the first material in the bag window.
	/// </summary>
	public void SetInfo(ClientRecipesElement recipe, List<CreateItemDetailWindow.MaterialItemize> materialItemize, ItemElement[] in_productItems, bool[] flags)
	{
		m_recipe = recipe;
		productItems = in_productItems;
		ProductItemLabel.text = string.Empty;
		ProbabilityLabel.text = string.Empty;
		SetProductLabels();
		MaterialItemizeList = materialItemize;
		changeItemFlags = flags;
		List<long> list = new List<long>();
		List<CreateItemDetailWindow.MaterialItemize> list2 = new List<CreateItemDetailWindow.MaterialItemize>();
		List<CreateItemDetailWindow.MaterialItemize> list3 = new List<CreateItemDetailWindow.MaterialItemize>();
		for (int i = 0; i < changeItemFlags.Length; i++)
		{
			if (changeItemFlags[i])
			{
				list2.Add(MaterialItemizeList[i]);
			}
			else
			{
				list3.Add(MaterialItemizeList[i]);
				list.Add(MaterialItemizeList[i].materialInfos[0].uniqueID);
			}
			// SortedIndexDict is filled here, before the bars are built, because
			// MaterialInfoCreate uses it in reverse to find each bar's recipe entry.
			int value = GetMaterialDataAfterIndex(i, changeItemFlags);
			SortedIndexDict.Add(i, value);
		}
		int num = list2.Count;
		list2.AddRange(list3);
		materials = list2.ToArray();
		list2.Clear();
		list3.Clear();
		SelectItemIdArray = new long[num];
		for (int j = 0; j < materials.Length; j++)
		{
			if (j < num)
			{
				CreateMaterialBar(materials[j].materialItemElement, j);
			}
			else
			{
				// Positions from num onward are unflagged, so j - num indexes the ID list
				// collected in the same order.
				CreateNonSelectMaterialBar(materials[j].materialItemElement, materials[j].allNum, list[j - num]);
			}
		}
		Grid.Reposition();
		SelectExec(0);
	}

	/// <summary>
	/// Fills one row per product: name × amount (a single number when min equals max, otherwise a
	/// min～max range), and its probability with a percent sign. It reads createProductInfos at the
	/// same index as productItems.
	/// </summary>
	private void SetProductLabels()
	{
		for (int i = 0; i < productItems.Length; i++)
		{
			int num = Mathf.FloorToInt(ProductItemLabel.relativeSize.y);
			ClientRecipesElement.CreateProductInfo createProductInfo = m_recipe.createProductInfos[i];
			string text = ((createProductInfo.min_num != createProductInfo.max_num) ? (createProductInfo.min_num + "～" + createProductInfo.max_num) : createProductInfo.min_num.ToString());
			ProductItemLabel.text += productItems[i].jpName + "×" + text + "\n";
			ProbabilityLabel.text = ProbabilityLabel.text + createProductInfo.probability + "%\n";
			// Measures how many lines this product's row added to the product label
			// (relativeSize.y floored). If the name wrapped to, say, 3 lines, 2 extra newlines are
			// added to the probability label so the next row's percentage stays level with its
			// name.
			int num2 = Mathf.FloorToInt(ProductItemLabel.relativeSize.y) - num;
			if (num2 >= 2)
			{
				for (int j = 0; j < num2 - 1; j++)
				{
					ProbabilityLabel.text += "\n";
				}
			}
		}
		// Compares the scaled text height against the detail window's scale minus 10. The window's
		// collider is enabled only when the text is taller than that.
		if (ProductItemLabel.relativeSize.y * ProductItemLabel.transform.localScale.y <= ProductDetailWindow.transform.localScale.y - 10f)
		{
			ProductDetailWindow.GetComponent<Collider>().enabled = false;
		}
		else
		{
			ProductDetailWindow.GetComponent<Collider>().enabled = true;
		}
	}

	/// <summary>
	/// Builds a bar for a selectable material. It passes this window's GameObject and the
	/// SelectExec name along with the material's position, then gathers the bar's candidates. If
	/// the prefab instance is null, nothing is added.
	/// </summary>
	private void CreateMaterialBar(ItemElement ele, int index)
	{
		GameObject gameObject = CommonApiBase.CreatePreUI(MaterialBarPrefab, Grid.transform);
		if (!(gameObject == null))
		{
			// UIDragPanelContents ties the bar to the scroll panel, so dragging on a bar drags the
			// panel.
			UIDragPanelContents uIDragPanelContents = gameObject.AddComponent<UIDragPanelContents>();
			uIDragPanelContents.draggablePanel = parentDraggablePanel;
			CreateMaterialBar component = gameObject.GetComponent<CreateMaterialBar>();
			component.SetInfo(base.gameObject, SELECT_METHOD_NAME, StringTable.GetStringTable((StringTable.TableData)2309), ele, index, WINDOW_HALF_SIZE);
			barList.Add(component);
			MaterialInfoCreate(ele, component, index);
		}
	}

	/// <summary>
	/// Builds a bar for a material the player cannot change, with index -1 and its needed and owned
	/// counts. The bar is flagged when the item has an unlock-equip-level character name or is an
	/// enhanced type. Weapon or armor details are added only when inventory info for uniqueID
	/// exists.
	/// </summary>
	private void CreateNonSelectMaterialBar(ItemElement ele, int haveItemNum, long uniqueID)
	{
		GameObject gameObject = CommonApiBase.CreatePreUI(MaterialBarPrefab, Grid.transform);
		if (gameObject == null)
		{
			return;
		}
		UIDragPanelContents uIDragPanelContents = gameObject.AddComponent<UIDragPanelContents>();
		uIDragPanelContents.draggablePanel = parentDraggablePanel;
		CreateMaterialBar component = gameObject.GetComponent<CreateMaterialBar>();
		int materialNeedCount = GetMaterialNeedCount(ele);
		InventoryListResponsePacket.Bag? itemInfo = CreateWindowManager.m_inst.GetItemInfo(uniqueID);
		bool flag = itemInfo.HasValue && (CommonUtil.GetUnlockEquipLvItemCharaName(itemInfo.Value) != string.Empty || CommonUtil.GetItemTypeEnhanced(itemInfo.Value));
		component.SetInfo(base.gameObject, SELECT_METHOD_NAME, ele, -1, materialNeedCount, haveItemNum, WINDOW_HALF_SIZE, flag);
		barList.Add(component);
		if (ele.itemKind == (byte)ItemElementBase.NewItemKind.WEAPON)
		{
			if (itemInfo.HasValue)
			{
				CreateMaterialSelectWindow.WeaponItemInfo weaponItemInfo = new CreateMaterialSelectWindow.WeaponItemInfo();
				weaponItemInfo.bag = itemInfo.Value;
				weaponItemInfo.effect = CreateWindowManager.m_inst.GetWeaponUniqueInfo(uniqueID);
				component.SetWeaponInfo(weaponItemInfo, ele, haveItemNum);
			}
		}
		else if (ele.itemKind == (byte)ItemElementBase.NewItemKind.ARMOR && itemInfo.HasValue)
		{
			CreateMaterialSelectWindow.ArmorItemInfo armorItemInfo = new CreateMaterialSelectWindow.ArmorItemInfo();
			armorItemInfo.bag = itemInfo.Value;
			armorItemInfo.effect = CreateWindowManager.m_inst.GetArmorUniqueInfo(uniqueID);
			component.SetArmorInfo(armorItemInfo, ele, haveItemNum);
		}
	}

	/// <summary>
	/// Collects inventory items of this material's item number and the recipe's item level,
	/// skipping any already used by a MaterialItemize, and appends them as the next weapon or armor
	/// candidate array. Other kinds get no array. The slot's selection is reset to 0.
	/// </summary>
	private void MaterialInfoCreate(ItemElement material, CreateMaterialBar bar, int index)
	{
		// Worn items are offered unless the creation type is SKILL.
		bool isWornShow = CreateWindowManager.m_inst.createType != CreateWindowManager.CreateType.SKILL;
		// Reverse lookup: finds the original index whose sorted position equals index, to read
		// that material's item_level from the recipe.
		int key = SortedIndexDict.FirstOrDefault((KeyValuePair<int, int> x) => x.Value == index).Key;
		InventoryListResponsePacket.Bag[] materialItems = CreateWindowManager.m_inst.GetMaterialItems(material.itemNo, m_recipe.createMaterialInfos[key].item_level, isWornShow, false);
		if (material.itemKind == (byte)ItemElementBase.NewItemKind.WEAPON)
		{
			List<CreateMaterialSelectWindow.WeaponItemInfo> list = new List<CreateMaterialSelectWindow.WeaponItemInfo>();
			InventoryListResponsePacket.Bag[] array = materialItems;
			for (int i = 0; i < array.Length; i++)
			{
				InventoryListResponsePacket.Bag bag = array[i];
				if (!IsUsedMaterialItem(bag.itemUniqueNo))
				{
					CreateMaterialSelectWindow.WeaponItemInfo weaponItemInfo = new CreateMaterialSelectWindow.WeaponItemInfo();
					weaponItemInfo.bag = bag;
					weaponItemInfo.effect = CreateWindowManager.m_inst.GetWeaponUniqueInfo(bag.itemUniqueNo);
					list.Add(weaponItemInfo);
				}
			}
			WeaponItemInfoArrays.Add(list.ToArray());
		}
		else if (material.itemKind == (byte)ItemElementBase.NewItemKind.ARMOR)
		{
			List<CreateMaterialSelectWindow.ArmorItemInfo> list2 = new List<CreateMaterialSelectWindow.ArmorItemInfo>();
			InventoryListResponsePacket.Bag[] array = materialItems;
			for (int i = 0; i < array.Length; i++)
			{
				InventoryListResponsePacket.Bag bag2 = array[i];
				if (!IsUsedMaterialItem(bag2.itemUniqueNo))
				{
					CreateMaterialSelectWindow.ArmorItemInfo armorItemInfo = new CreateMaterialSelectWindow.ArmorItemInfo();
					armorItemInfo.bag = bag2;
					armorItemInfo.effect = CreateWindowManager.m_inst.GetArmorUniqueInfo(bag2.itemUniqueNo);
					list2.Add(armorItemInfo);
				}
			}
			ArmorItemInfoArrays.Add(list2.ToArray());
		}
		SelectItemIdArray[index] = 0L;
	}

	/// <summary>
	/// True if any material entry in MaterialItemizeList reports this unique ID as used.
	/// </summary>
	private bool IsUsedMaterialItem(long itemUniqueNo)
	{
		foreach (CreateItemDetailWindow.MaterialItemize materialItemize in MaterialItemizeList)
		{
			if (materialItemize.IsUsed(itemUniqueNo))
			{
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// Starts the manager's fetch coroutine on this component and forwards its packet to res. The
	/// returned Coroutine can be yielded on.
	/// </summary>
	public Coroutine WeaponUniqueInfoGet(System.Action<ItemInfoWeaponResponsePacket> res, long uniqueID)
	{
		return StartCoroutine(CreateWindowManager.weaponUniqueInfoGet(delegate(ItemInfoWeaponResponsePacket in_res)
		{
			res(in_res);
		}, uniqueID));
	}

	private Coroutine ArmorUniqueInfoGet(System.Action<ItemInfoClothingResponsePacket> res, long uniqueID)
	{
		return StartCoroutine(CreateWindowManager.armorUniqueInfoGet(delegate(ItemInfoClothingResponsePacket in_res)
		{
			res(in_res);
		}, uniqueID));
	}

	/// <summary>
	/// Opens material in_no in the bag window with its candidate array and the shared selection
	/// array. Any non-weapon goes down the armor branch. It then lets every bar recolor for the new
	/// selection and rebuilds the focus list.
	/// </summary>
	public void SelectExec(int in_no)
	{
		ItemElement mat = materials[in_no].materialItemElement;
		if (mat.itemKind == (byte)ItemElementBase.NewItemKind.WEAPON)
		{
			int infoCount = GetInfoCount(in_no, MaterialSelectItemBagWindow.SelectType.Weapon);
			selectBagWindow.SetInfo(WeaponItemInfoArrays[infoCount], in_no, SelectItemIdArray);
		}
		else
		{
			int infoCount2 = GetInfoCount(in_no, MaterialSelectItemBagWindow.SelectType.Armor);
			selectBagWindow.SetInfo(ArmorItemInfoArrays[infoCount2], in_no, SelectItemIdArray);
		}
		foreach (CreateMaterialBar bar in barList)
		{
			bar.BackColorCheck(in_no);
		}
		UpdateFocus();
	}

	/// <summary>
	/// Counts materials before materialIndex that have the same kind as type, which gives the index
	/// of that material's candidate array. Example: kinds [Weapon, Armor, Weapon] and index 2 give
	/// 1, that is WeaponItemInfoArrays[1]. Selectable materials come first, so for them every
	/// earlier entry also has an array.
	/// </summary>
	private int GetInfoCount(int materialIndex, MaterialSelectItemBagWindow.SelectType type)
	{
		int num = 0;
		for (int i = 0; i < materialIndex; i++)
		{
			if (type == MaterialSelectItemBagWindow.SelectType.Weapon)
			{
				if (materials[i].materialItemElement.itemKind == (byte)ItemElementBase.NewItemKind.WEAPON)
				{
					num++;
				}
			}
			else if (materials[i].materialItemElement.itemKind == (byte)ItemElementBase.NewItemKind.ARMOR)
			{
				num++;
			}
		}
		return num;
	}

	/// <summary>
	/// Called with the bag window's choice. It records the ID, shows the chosen item's details on
	/// that material's bar when it is found among the candidates, and reopens the same material to
	/// refresh the bag and bar colors.
	/// </summary>
	public void MaterialSet(int materialIndex, long selectUniqueID, MaterialSelectItemBagWindow.SelectType type)
	{
		SelectItemIdArray[materialIndex] = selectUniqueID;
		CreateMaterialBar createMaterialBar = barList[materialIndex];
		if (type == MaterialSelectItemBagWindow.SelectType.Weapon)
		{
			CreateMaterialSelectWindow.WeaponItemInfo? weaponInfo = GetWeaponInfo(WeaponItemInfoArrays[GetInfoCount(materialIndex, type)], selectUniqueID);
			if (weaponInfo.HasValue)
			{
				createMaterialBar.SetWeaponInfo(weaponInfo.Value, materials[materialIndex].materialItemElement, WeaponItemInfoArrays[0].Length);
			}
		}
		else
		{
			CreateMaterialSelectWindow.ArmorItemInfo? armorInfo = GetArmorInfo(ArmorItemInfoArrays[GetInfoCount(materialIndex, type)], selectUniqueID);
			if (armorInfo.HasValue)
			{
				createMaterialBar.SetArmorInfo(armorInfo.Value, materials[materialIndex].materialItemElement, ArmorItemInfoArrays[0].Length);
			}
		}
		SelectExec(materialIndex);
	}

	/// <summary>
	/// Linear search by unique ID, returning null when no candidate matches. GetArmorInfo below is
	/// the armor version.
	/// </summary>
	private CreateMaterialSelectWindow.WeaponItemInfo? GetWeaponInfo(CreateMaterialSelectWindow.WeaponItemInfo[] array, long uniqueID)
	{
		CreateMaterialSelectWindow.WeaponItemInfo[] array2 = array;
		foreach (CreateMaterialSelectWindow.WeaponItemInfo weaponItemInfo in array2)
		{
			if (weaponItemInfo.bag.itemUniqueNo == uniqueID)
			{
				return weaponItemInfo;
			}
		}
		return null;
	}

	private CreateMaterialSelectWindow.ArmorItemInfo? GetArmorInfo(CreateMaterialSelectWindow.ArmorItemInfo[] array, long uniqueID)
	{
		CreateMaterialSelectWindow.ArmorItemInfo[] array2 = array;
		foreach (CreateMaterialSelectWindow.ArmorItemInfo armorItemInfo in array2)
		{
			if (armorItemInfo.bag.itemUniqueNo == uniqueID)
			{
				return armorItemInfo;
			}
		}
		return null;
	}

	/// <summary>
	/// Need count of the first recipe material with the same item number, or 1 if none matches.
	/// </summary>
	private int GetMaterialNeedCount(ItemElement ele)
	{
		ClientRecipesElement.CreateMaterialInfo[] createMaterialInfos = m_recipe.createMaterialInfos;
		foreach (ClientRecipesElement.CreateMaterialInfo createMaterialInfo in createMaterialInfos)
		{
			if (createMaterialInfo.item_no == ele.itemNo)
			{
				return createMaterialInfo.need_count;
			}
		}
		return 1;
	}

	/// <summary>
	/// Replaces the single materialInfo of each weapon, armor or avatar equipment entry with the
	/// chosen ID at count 1. Only entries whose sorted position is within SelectItemIdArray (the
	/// selectable ones) are changed. Entries with zero or several infos are left alone.
	/// </summary>
	private void SetRecipeMaterialItemize()
	{
		for (int i = 0; i < MaterialItemizeList.Count; i++)
		{
			if ((MaterialItemizeList[i].materialItemElement.itemKind != (byte)ItemElementBase.NewItemKind.WEAPON && MaterialItemizeList[i].materialItemElement.itemKind != (byte)ItemElementBase.NewItemKind.ARMOR && MaterialItemizeList[i].materialItemElement.itemKind != (byte)ItemElementBase.NewItemKind.AVATAR_WEAPON && MaterialItemizeList[i].materialItemElement.itemKind != (byte)ItemElementBase.NewItemKind.AVATAR_ARMOR) || MaterialItemizeList[i].materialInfos.Count <= 0 || MaterialItemizeList[i].materialInfos.Count > 1)
			{
				continue;
			}
			int num = SortedIndexDict[i];
			if (num < SelectItemIdArray.Length)
			{
				for (int j = 0; j < MaterialItemizeList[i].materialInfos.Count; j++)
				{
					MaterialItemizeList[i].materialInfos[j] = new CreateItemDetailWindow.MaterialInfo(1, SelectItemIdArray[num]);
				}
			}
		}
	}

	/// <summary>
	/// Shows or hides every direct child of the window, and their children, with the given flag.
	/// </summary>
	private void WindowOnOff(bool enable)
	{
		for (int i = 0; i < base.transform.childCount; i++)
		{
			GameObject gameObject = base.transform.GetChild(i).gameObject;
			CommonUtilBase.SetActiveRecursively(gameObject, enable);
		}
	}

	/// <summary>
	/// Collects unique IDs per material in list order, stopping once the summed num reaches that
	/// material's need_count. Example: need 3 with nums [2,2,1] adds the first two IDs (0→2→4) and
	/// stops before the third. The recipe's material entries are read at the same index as
	/// MaterialItemizeList.
	/// </summary>
	private long[] UsedMaterialID()
	{
		List<long> list = new List<long>();
		for (int i = 0; i < MaterialItemizeList.Count; i++)
		{
			int num = 0;
			foreach (CreateItemDetailWindow.MaterialInfo materialInfo in MaterialItemizeList[i].materialInfos)
			{
				if (num >= m_recipe.createMaterialInfos[i].need_count)
				{
					break;
				}
				num += materialInfo.num;
				list.Add(materialInfo.uniqueID);
			}
		}
		return list.ToArray();
	}

	/// <summary>
	/// Sends the recipe number and used IDs to the server and waits for the reply. OK posts a chat
	/// message with the created item's name, or a generic text if the item is not found. The two
	/// listed errors share one dialog, and other results show another.
	/// </summary>
	private IEnumerator ItemCreateExec()
	{
		isBackKey = true;
		CreationResponsePacket _result = null;
		long[] usedID = UsedMaterialID();
		yield return CommonApi.CreationStart(delegate(CreationResponsePacket res)
		{
			_result = res;
		}, npc_mode: false, m_recipe.recipe_no, usedID);
		switch (_result.result)
		{
		case ServerApiResult.GAMEAPIRESULT_OK:
		{
			ItemElement itemElement = GlobalResources.instance.itemData.find(_result.item_no);
			if (itemElement != null)
			{
				Chat.AddSystemMessage(string.Format(StringTable.GetStringTable((StringTable.TableData)2317), itemElement.jpName));
			}
			else
			{
				Chat.AddSystemMessage(StringTable.GetStringTable((StringTable.TableData)1176));
			}
			// After a success, materials marked isShortCut == 1 have their unique IDs passed to
			// the shortcut manager for an update.
			List<long> list = new List<long>();
			foreach (CreateItemDetailWindow.MaterialItemize materialItemize in MaterialItemizeList)
			{
				if (materialItemize.materialItemElement.isShortCut != 1)
				{
					continue;
				}
				foreach (CreateItemDetailWindow.MaterialInfo materialInfo in materialItemize.materialInfos)
				{
					list.Add(materialInfo.uniqueID);
				}
			}
			if (list.Count > 0)
			{
				yield return ShortCutManager.m_inst.ItemShortCutUpdate(list.ToArray());
			}
			break;
		}
		case ServerApiResult.ERR_ITEM_CREATE_FAIL:
			yield return GuildManager.CreateOkWindowTask(StringTable.GetStringTable((StringTable.TableData)2302), StringTable.GetStringTable((StringTable.TableData)2319));
			break;
		case ServerApiResult.ITEM_LIST_MEMBER_LEVEL_ERROR:
			yield return GuildManager.CreateOkWindowTask(StringTable.GetStringTable((StringTable.TableData)2302), StringTable.GetStringTable((StringTable.TableData)2319));
			break;
		default:
			yield return GuildManager.CreateOkWindowTask(StringTable.GetStringTable((StringTable.TableData)2302), StringTable.GetStringTable((StringTable.TableData)1176));
			break;
		}
		isBackKey = false;
	}

	public override void OnChildClick(GameObject component)
	{
		StartCoroutine(OnClickTask(component));
	}

	/// <summary>
	/// Handles the Yes and No buttons by name and ignores other children. No reports BackKey and
	/// destroys this window and the bag window, which is a separate object.
	/// </summary>
	private IEnumerator OnClickTask(GameObject component)
	{
		string name = component.name;
		if (name != null)
		{
			if (!(name == "YesButton"))
			{
				if (!(name == "NoButton"))
				{
					yield break;
				}
				result(GameConstants.WindowResult.BackKey);
				Object.Destroy(selectBagWindow.gameObject);
				Object.Destroy(base.gameObject);
				yield break;
			}
			// Any slot still at 0 or below stops the Yes path with a warning, before anything is
			// changed.
			long[] selectItemIdArray = SelectItemIdArray;
			foreach (long num in selectItemIdArray)
			{
				if (num <= 0)
				{
					yield return GuildManager.CreateOkWindowTask(StringTable.GetStringTable((StringTable.TableData)2314), StringTable.GetStringTable((StringTable.TableData)2315));
					yield break;
				}
			}
			// Selections are written into MaterialItemizeList before the confirmation dialog,
			// because UsedMaterialID reads that list.
			SetRecipeMaterialItemize();
			bool yes_no_Flag = false;
			yield return GuildManager.CreateYesNoWindowTask(delegate(bool flag)
			{
				yes_no_Flag = flag;
			}, StringTable.GetStringTable((StringTable.TableData)2304), StringTable.GetStringTable((StringTable.TableData)2313));
			if (yes_no_Flag)
			{
				// If the player declines, the window stays open. After a confirmed creation,
				// Wearing is reported whatever the server result was.
				yield return ItemCreateExec();
				result(GameConstants.WindowResult.Wearing);
				Object.Destroy(selectBagWindow.gameObject);
				Object.Destroy(base.gameObject);
			}
		}
	}

	/// <summary>
	/// Ignored while an overlay window exists or the creation request is running. Otherwise it
	/// behaves like the No button.
	/// </summary>
	public override void OnBackKey()
	{
		if (OverlayUiPanelControl.isExist || isBackKey)
		{
			return;
		}
		result(GameConstants.WindowResult.BackKey);
		Object.Destroy(selectBagWindow.gameObject);
		Object.Destroy(base.gameObject);
	}

	/// <summary>
	/// Rebuilds the cursor order, with this window's objects followed by the bag window's. It runs
	/// on each selection so bars created after Awake become focusable.
	/// </summary>
	private void UpdateFocus()
	{
		List<GameObject> list = new List<GameObject>();
		list.AddRange(GetFocusObjList());
		list.AddRange(selectBagWindow.GetFocusObjList());
		m_FocusCom.SetParts(list, false);
	}

	private void SetFocus()
	{
		List<GameObject> list = new List<GameObject>();
		list.AddRange(GetFocusObjList());
		list.AddRange(selectBagWindow.GetFocusObjList());
		m_FocusCom = UIFocusableComponent.CreateAndSetFocus(list.ToArray(), UIFocusableComponent.OperationMode.Cursor, base.gameObject);
		// The cancel key moves the cursor onto the No button instead of closing.
		m_FocusCom.onCancelKeyAction = delegate
		{
			m_FocusCom.SelectObject(NoLabel.transform.parent.gameObject, isScroll: false);
		};
	}

	/// <summary>
	/// Focus order: product details, each bar in materials order, the Yes button, then the No
	/// button (the parents of their labels).
	/// </summary>
	private List<GameObject> GetFocusObjList()
	{
		List<GameObject> list = new List<GameObject>();
		list.Add(ProductDetailWindow);
		foreach (CreateMaterialBar bar in barList)
		{
			list.Add(bar.gameObject);
		}
		list.Add(YesLabel.transform.parent.gameObject);
		list.Add(NoLabel.transform.parent.gameObject);
		return list;
	}
}
