/*
 * Runs a multi-step equipment arousal flow as a singleton Unity component. Init loads the bag, the
 * warehouse, the player's money and the equip list, then builds the target, material, stone and
 * orb selection windows. ChangeWindowType acts as the state machine: each window's result callback
 * writes into the shared m_ArousalData and moves to the next or the previous state. Candidate
 * lists are filtered from the bag and warehouse snapshots taken in Init, so Init must finish
 * before any selection state runs. After confirmation, ArousalTask sends the request, shows the
 * outcome and closes the flow.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class EquipArousalManager : MonoBehaviour
{
	/// <summary>
	/// States handled by ChangeWindowType. None only hides the four selection windows, and
	/// ArousalResutl immediately forwards to Close.
	/// </summary>
	public enum WindowType
	{
		None = 0,
		ArousalSelect = 1,
		MaterialSelect = 2,
		StoneSelect = 3,
		OptionSelect = 4,
		BoostItemSelect = 5,
		Confirmation = 6,
		FinalConfirmation = 7,
		ArousalResutl = 8,
		Close = 9
	}

	/// <summary>
	/// Selections for one arousal run: the target item with its weapon or clothing packet, one cost
	/// equipment, and lists of stones, orbs and special items. Each selection callback in Init
	/// overwrites its own field.
	/// </summary>
	public class ArousalItemData
	{
		public InventoryListResponsePacket.Bag? TargetItem;

		public ItemInfoWeaponResponsePacket TargetItemWepPacket;

		public ItemInfoClothingResponsePacket TargetItemClothPacket;

		public InventoryListResponsePacket.Bag? CostItem;

		public ItemInfoWeaponResponsePacket CostItemWepPacket;

		public ItemInfoClothingResponsePacket CostItemClothPacket;

		public List<InventoryListResponsePacket.Bag?> StoneItem = new List<InventoryListResponsePacket.Bag?>();

		public List<InventoryListResponsePacket.Bag?> OrbItem = new List<InventoryListResponsePacket.Bag?>();

		public List<InventoryListResponsePacket.Bag?> SpecialItem = new List<InventoryListResponsePacket.Bag?>();

		/// <summary>
		/// Turns each selected stone into an AmountStackInfo with amount 1, keyed by the item's
		/// unique number. Entries are read through .Value, so every entry must hold a value here.
		/// </summary>
		public List<AmountStackInfo> StoneItemStack
		{
			get
			{
				List<AmountStackInfo> list = new List<AmountStackInfo>();
				foreach (InventoryListResponsePacket.Bag? stoneItem in StoneItem)
				{
					InventoryListResponsePacket.Bag? bag = stoneItem;
					list.Add(new AmountStackInfo(bag.Value.itemUniqueNo, 1));
				}
				return list;
			}
		}

		/// <summary>
		/// Same conversion as StoneItemStack, applied to the selected orbs.
		/// </summary>
		public List<AmountStackInfo> OrbItemStack
		{
			get
			{
				List<AmountStackInfo> list = new List<AmountStackInfo>();
				foreach (InventoryListResponsePacket.Bag? orbItem in OrbItem)
				{
					InventoryListResponsePacket.Bag? bag = orbItem;
					list.Add(new AmountStackInfo(bag.Value.itemUniqueNo, 1));
				}
				return list;
			}
		}

		/// <summary>
		/// Same conversion, applied to the boost items chosen in BoostItemSelect.
		/// </summary>
		public List<AmountStackInfo> SpecialItemStack
		{
			get
			{
				List<AmountStackInfo> list = new List<AmountStackInfo>();
				foreach (InventoryListResponsePacket.Bag? item in SpecialItem)
				{
					InventoryListResponsePacket.Bag? bag = item;
					list.Add(new AmountStackInfo(bag.Value.itemUniqueNo, 1));
				}
				return list;
			}
		}

		/// <summary>
		/// Builds one bullet line per distinct item name from the cost item, stones and orbs, and
		/// appends "xN" when a name occurs more than once. Null entries are skipped and special
		/// items are not listed. Example: cost item A, stones B and B, orb C gives the lines "・A",
		/// "・Bx2" and "・C". Items that share a jpName are merged into one count.
		/// </summary>
		public string GetInfoText()
		{
			CompactDictionary<string, int> compactDictionary = new CompactDictionary<string, int>();
			string text = string.Empty;
			if (CostItem.HasValue)
			{
				ItemElement itemElement = GlobalResources.instance.itemData.find(CostItem.Value.itemNo);
				compactDictionary.Add(itemElement.jpName, 1);
			}
			foreach (InventoryListResponsePacket.Bag? stoneItem in StoneItem)
			{
				InventoryListResponsePacket.Bag? current = stoneItem;
				if (current.HasValue)
				{
					ItemElement itemElement2 = GlobalResources.instance.itemData.find(current.Value.itemNo);
					if (compactDictionary.ContainsKey(itemElement2.jpName))
					{
						compactDictionary[itemElement2.jpName]++;
					}
					else
					{
						compactDictionary.Add(itemElement2.jpName, 1);
					}
				}
			}
			foreach (InventoryListResponsePacket.Bag? orbItem in OrbItem)
			{
				InventoryListResponsePacket.Bag? current2 = orbItem;
				if (current2.HasValue)
				{
					ItemElement itemElement3 = GlobalResources.instance.itemData.find(current2.Value.itemNo);
					if (compactDictionary.ContainsKey(itemElement3.jpName))
					{
						compactDictionary[itemElement3.jpName]++;
					}
					else
					{
						compactDictionary.Add(itemElement3.jpName, 1);
					}
				}
			}
			foreach (KeyValuePair<string, int> enumerable in compactDictionary.GetEnumerable())
			{
				text = text + "・" + enumerable.Key;
				if (enumerable.Value > 1)
				{
					text = text + "x" + enumerable.Value + "\n";
				}
				else
				{
					text += "\n";
				}
			}
			return text;
		}
	}

	public const int AROUSAL_RELEASE_ITEM_RANK_MIN = 6;

	/// <summary>
	/// Stone level thresholds, filled in Init from the constant table or the built-in defaults, and
	/// always sorted in descending order.
	/// </summary>
	public List<int> STONE_LEVEL_LIST;

	/// <summary>
	/// Set by Create and cleared in the Close state, so at most one manager is tracked at a time.
	/// </summary>
	public static EquipArousalManager m_Instance;

	private EquipArousalSelectMenu m_ArousalSelectMenu;

	private EquipArousalMaterialSelectInfo m_MaterialSelectInfo;

	private EquipArousalMaterialSelectInfo m_StoneSelectInfo;

	private EquipArousalMaterialSelectInfo m_OrbSelectInfo;

	private ItemSelectWindow m_BoostItemSelectWindow;

	/// <summary>
	/// Bag snapshot taken once in Init. Every material filter reads this array, and FindBagItem
	/// searches it.
	/// </summary>
	private InventoryListResponsePacket.Bag[] m_BagItemList;

	/// <summary>
	/// Warehouse snapshot from Init. The material filters scan it after the bag, so warehouse items
	/// follow bag items in every candidate list.
	/// </summary>
	private InventoryListResponsePacket.Bag[] m_WarehouseItems;

	private int m_MyMoney;

	private EquipListResponsePacket m_EqListPacket;

	/// <summary>
	/// Read from the AROUSAL_MAX_COUNT constant in Init, or 5 when that constant is missing.
	/// </summary>
	private int m_ArousalMAXCount;

	public ArousalItemData m_ArousalData;

	private ItemEvolutionGroupDefList m_evoGrpList;

	public int arousalMaxCount => m_ArousalMAXCount;

	public EquipListResponsePacket EquipList => m_EqListPacket;

	/// <summary>
	/// Built on first access and then reused. GetMaterialEquip relies on it for the same-group
	/// check.
	/// </summary>
	public ItemEvolutionGroupDefList EvolutionGroupDefList
	{
		get
		{
			if (m_evoGrpList == null)
			{
				m_evoGrpList = ItemEvolutionGroupDefList.Create(GlobalResources.instance);
			}
			return m_evoGrpList;
		}
	}

	/// <summary>
	/// Destroys any existing manager's GameObject before creating a new one from the prefab, so two
	/// flows never run side by side. Unity then calls Start on the new instance.
	/// </summary>
	public static EquipArousalManager Create()
	{
		if (m_Instance != null)
		{
			UnityEngine.Object.Destroy(m_Instance.gameObject);
		}
		GameObject gameObject = CommonApiBase.CreateUi("UI Root (2D)", "ui/EquipArousalMenu/EquipArousalManager");
		m_Instance = gameObject.GetComponent<EquipArousalManager>();
		return m_Instance;
	}

	/// <summary>
	/// The first state change waits until Init has finished loading data and wiring the windows.
	/// </summary>
	private void Start()
	{
		StartCoroutine(Init(delegate
		{
			m_Instance.ChangeWindowType(WindowType.ArousalSelect);
		}));
	}

	/// <summary>
	/// Runs the four server requests in sequence behind a connect dialog, so each callback has
	/// stored its data before the next request starts. It then creates the windows and wires their
	/// callbacks, and calls dst last so every window exists before any state change.
	/// </summary>
	private IEnumerator Init(Action dst)
	{
		m_ArousalData = new ArousalItemData();
		CommonUtilBase.CreateConnectDialog();
		yield return CommonApi.GetInventoryItemListStart(delegate(InventoryListResponsePacket list)
		{
			m_BagItemList = list.inBag;
		});
		yield return CommonApi.ListupGarageStart(delegate(InventoryListResponsePacket.Bag[] arg1, int arg2)
		{
			m_WarehouseItems = arg1;
		});
		yield return NetManager.inst.ExchangePacket(delegate(ChrStatResponsePacket obj)
		{
			m_MyMoney = obj.inHaveMoney;
		}, new ChrStatRequestPacket());
		yield return CommonApi.GetEquipInfoListStart(delegate(EquipListResponsePacket obj)
		{
			m_EqListPacket = obj;
		});
		CommonUtilBase.DeleteConnectDialog();
		m_ArousalSelectMenu = EquipArousalSelectMenu.Create();
		m_ArousalSelectMenu.transform.parent = base.transform;
		// A null item means the user cancelled, which closes the flow. Otherwise the target is
		// stored and the material window is primed with it and the player's money.
		// m_MaterialSelectInfo is assigned further down in Init, which works because this callback
		// only fires after Init completes.
		m_ArousalSelectMenu.m_Results = delegate(InventoryListResponsePacket.Bag? item, ItemInfoWeaponResponsePacket wep, ItemInfoClothingResponsePacket cloth)
		{
			if (!item.HasValue)
			{
				ChangeWindowType(WindowType.Close);
			}
			else
			{
				m_ArousalData.TargetItem = item;
				m_ArousalData.TargetItemWepPacket = wep;
				m_ArousalData.TargetItemClothPacket = cloth;
				m_MaterialSelectInfo.SetArousalItem(m_ArousalData.TargetItem, m_ArousalData.TargetItemWepPacket, m_ArousalData.TargetItemClothPacket, m_MyMoney);
				ChangeWindowType(WindowType.MaterialSelect);
			}
		};
		m_MaterialSelectInfo = EquipArousalMaterialSelectInfo.Create(EquipArousalMaterialSelectInfo.WindowMode.MaterialEquip);
		m_MaterialSelectInfo.transform.parent = base.transform;
		// A null list means back to target selection. Only the first entry becomes the cost item.
		m_MaterialSelectInfo.m_Result = delegate(List<InventoryListResponsePacket.Bag?> item, bool is100Button)
		{
			if (item == null)
			{
				ChangeWindowType(WindowType.ArousalSelect);
			}
			else
			{
				m_ArousalData.CostItem = item[0];
				m_StoneSelectInfo.SetArousalItem(m_ArousalData.TargetItem, m_ArousalData.TargetItemWepPacket, m_ArousalData.TargetItemClothPacket, m_MyMoney);
				ChangeWindowType(WindowType.StoneSelect);
			}
		};
		m_StoneSelectInfo = EquipArousalMaterialSelectInfo.Create(EquipArousalMaterialSelectInfo.WindowMode.MaterialStone);
		m_StoneSelectInfo.transform.parent = base.transform;
		// A null list goes back to material selection. Otherwise the whole stone list is stored
		// and the orb window is primed.
		m_StoneSelectInfo.m_Result = delegate(List<InventoryListResponsePacket.Bag?> item, bool is100Button)
		{
			if (item == null)
			{
				ChangeWindowType(WindowType.MaterialSelect);
			}
			else
			{
				m_ArousalData.StoneItem = item;
				m_OrbSelectInfo.SetArousalItem(m_ArousalData.TargetItem, m_ArousalData.TargetItemWepPacket, m_ArousalData.TargetItemClothPacket, m_MyMoney);
				ChangeWindowType(WindowType.OptionSelect);
			}
		};
		m_OrbSelectInfo = EquipArousalMaterialSelectInfo.Create(EquipArousalMaterialSelectInfo.WindowMode.MaterialOrb);
		m_OrbSelectInfo.transform.parent = base.transform;
		// is100Button decides whether a boost item is picked before confirmation. A null list goes
		// back to stone selection.
		m_OrbSelectInfo.m_Result = delegate(List<InventoryListResponsePacket.Bag?> item, bool is100Button)
		{
			if (item == null)
			{
				ChangeWindowType(WindowType.StoneSelect);
			}
			else
			{
				m_ArousalData.OrbItem = item;
				if (is100Button)
				{
					ChangeWindowType(WindowType.BoostItemSelect);
				}
				else
				{
					ChangeWindowType(WindowType.Confirmation);
				}
			}
		};
		// int.Parse throws when the first value is not numeric; only a missing constant falls back
		// to 5.
		ConstElement constElement = GlobalResources.instance.constData.Find(GameConstants.AROUSAL_MAX_COUNT);
		m_ArousalMAXCount = ((constElement == null) ? 5 : int.Parse(constElement.value[0]));
		ConstElement constElement2 = GlobalResources.instance.constData.Find(GameConstants.AROUSAL_STONE_LEVEL_TABLE);
		if (constElement2 != null)
		{
			STONE_LEVEL_LIST = new List<int>();
			// Empty pieces are dropped and unparsable ones are skipped. Example: "100,,abc,180"
			// yields [100, 180], which the sort below turns into [180, 100].
			string[] array = constElement2.value[0].Split(new string[1]
			{
				","
			}, StringSplitOptions.RemoveEmptyEntries);
			foreach (string s in array)
			{
				int result;
				if (int.TryParse(s, out result))
				{
					STONE_LEVEL_LIST.Add(result);
				}
			}
		}
		else
		{
			STONE_LEVEL_LIST = new List<int>
			{
				180,
				160,
				140,
				120,
				100,
				90,
				80,
				70,
				60,
				50,
				40,
				30,
				20
			};
		}
		// The comparer b - a orders the list from largest to smallest.
		STONE_LEVEL_LIST.Sort((int a, int b) => b - a);
		dst();
	}

	/// <summary>
	/// Linear search of the bag snapshot only; warehouse items are not searched. Returns null when
	/// no unique number matches.
	/// </summary>
	public InventoryListResponsePacket.Bag? FindBagItem(long uid)
	{
		InventoryListResponsePacket.Bag[] bagItemList = m_BagItemList;
		foreach (InventoryListResponsePacket.Bag bag in bagItemList)
		{
			if (bag.itemUniqueNo == uid)
			{
				return bag;
			}
		}
		return null;
	}

	/// <summary>
	/// Scans the bag and then the warehouse. Each item that passes the static checks in
	/// IsMaterialEquip is then checked one at a time for a maxed upgrade count, and only maxed
	/// items are added. The connect dialog stays up until every check is done, and dst receives the
	/// full list at the end. arousalTargetItem must hold a value.
	/// </summary>
	private IEnumerator GetMaterialEquip(Action<List<InventoryListResponsePacket.Bag>> dst, InventoryListResponsePacket.Bag? arousalTargetItem)
	{
		CommonUtilBase.CreateConnectDialog();
		ItemEvolutionGroupDefList groupList = EvolutionGroupDefList;
		ItemElement targetItemEle = GlobalResources.instance.itemData.find(arousalTargetItem.Value.itemNo);
		List<InventoryListResponsePacket.Bag> list = new List<InventoryListResponsePacket.Bag>();
		InventoryListResponsePacket.Bag[] array = m_BagItemList;
		InventoryListResponsePacket.Bag[] array2 = array;
		foreach (InventoryListResponsePacket.Bag item in array2)
		{
			ItemElement itemEle = GlobalResources.instance.itemData.find(item.itemNo);
			if (!IsMaterialEquip(item, itemEle, groupList, arousalTargetItem, targetItemEle))
			{
				continue;
			}
			Action<bool> addIfMaxed = delegate(bool res)
			{
				if (res)
				{
					list.Add(item);
				}
			};
			yield return IsMaterialEquip_Lv(addIfMaxed, item, itemEle);
		}
		InventoryListResponsePacket.Bag[] array3 = m_WarehouseItems;
		InventoryListResponsePacket.Bag[] array4 = array3;
		foreach (InventoryListResponsePacket.Bag item2 in array4)
		{
			ItemElement itemEle2 = GlobalResources.instance.itemData.find(item2.itemNo);
			if (!IsMaterialEquip(item2, itemEle2, groupList, arousalTargetItem, targetItemEle))
			{
				continue;
			}
			Action<bool> addIfMaxed2 = delegate(bool res)
			{
				if (res)
				{
					list.Add(item2);
				}
			};
			yield return IsMaterialEquip_Lv(addIfMaxed2, item2, itemEle2);
		}
		CommonUtilBase.DeleteConnectDialog();
		dst(list);
	}

	/// <summary>
	/// Accepts only weapons or armor whose item level is at least 6 plus the target's arousal count
	/// (0 when unset). Example: a target with arousal_count 2 needs item level 8 or more. It also
	/// rejects the target itself, locked items and items outside the target's evolution group.
	/// targetItem.Value is read, so a target must be set.
	/// </summary>
	private bool IsMaterialEquip(InventoryListResponsePacket.Bag item, ItemElement itemEle, ItemEvolutionGroupDefList groupList, InventoryListResponsePacket.Bag? targetItem, ItemElement targetItemEle)
	{
		if (itemEle == null)
		{
			return false;
		}
		if (!itemEle.isArmor && !itemEle.isWeapon)
		{
			return false;
		}
		int num = ((targetItem.HasValue && targetItem.Value.arousal_count.HasValue) ? targetItem.Value.arousal_count.Value : 0);
		int num3 = 6 + num;
		if (itemEle.itemLv < num3)
		{
			return false;
		}
		if (item.itemUniqueNo == targetItem.Value.itemUniqueNo)
		{
			return false;
		}
		if (item.locked)
		{
			return false;
		}
		if (!ItemEvolutionGroupDefList.IsSameGroup(targetItem.Value.itemNo, item.itemNo, groupList))
		{
			return false;
		}
		return true;
	}

	/// <summary>
	/// Weapons fetch weapon info; every other kind fetches clothing info. The result is true when
	/// the upgrade count has reached upgMaxLv. Example: with upgMaxLv 10, a count of 10 passes and
	/// 9 fails.
	/// </summary>
	private IEnumerator IsMaterialEquip_Lv(Action<bool> res, InventoryListResponsePacket.Bag item, ItemElement itemEle)
	{
		int itemLv = 0;
		if (itemEle.itemKind == (byte)ItemElementBase.NewItemKind.WEAPON)
		{
			yield return CommonUtil.GetWeaponUniqueInfo(item, delegate(CommonUtilBase.WeaponUniqueInfos arg1)
			{
				itemLv = arg1.wepPacket.inUpgradeCount;
			});
		}
		else
		{
			yield return CommonUtil.GetClothUniqueInfo(item, delegate(CommonUtilBase.ClothUniqueInfos arg1)
			{
				itemLv = arg1.clothPacket.inUpgradeCount;
			});
		}
		if (itemLv < itemEle.upgMaxLv)
		{
			res(false);
		}
		else
		{
			res(true);
		}
	}

	/// <summary>
	/// Contains no yield before calling dst, so StartCoroutine runs the whole scan and the callback
	/// in the same frame.
	/// </summary>
	private IEnumerator GetMaterialStone(Action<List<InventoryListResponsePacket.Bag>> dst, InventoryListResponsePacket.Bag? arousalTargetItem)
	{
		ItemElement targetItemEle = GlobalResources.instance.itemData.find(arousalTargetItem.Value.itemNo);
		List<InventoryListResponsePacket.Bag> list = new List<InventoryListResponsePacket.Bag>();
		InventoryListResponsePacket.Bag[] array = m_BagItemList;
		InventoryListResponsePacket.Bag[] array2 = array;
		foreach (InventoryListResponsePacket.Bag bag in array2)
		{
			if (IsMaterialStone(bag, targetItemEle.equipLv))
			{
				list.Add(bag);
			}
		}
		InventoryListResponsePacket.Bag[] array3 = m_WarehouseItems;
		InventoryListResponsePacket.Bag[] array4 = array3;
		foreach (InventoryListResponsePacket.Bag bag2 in array4)
		{
			if (IsMaterialStone(bag2, targetItemEle.equipLv))
			{
				list.Add(bag2);
			}
		}
		dst(list);
		yield break;
	}

	/// <summary>
	/// Accepts unlocked items of sub-kind 41 whose generalValue1 is at least the target's equipLv.
	/// Items missing from item data are rejected.
	/// </summary>
	private bool IsMaterialStone(InventoryListResponsePacket.Bag item, int equiupLv)
	{
		ItemElement itemElement = GlobalResources.instance.itemData.find(item.itemNo);
		if (itemElement == null)
		{
			return false;
		}
		if (itemElement.itemsubKind != 41)
		{
			return false;
		}
		if (item.locked)
		{
			return false;
		}
		if (itemElement.generalValue1 < equiupLv)
		{
			return false;
		}
		return true;
	}

	/// <summary>
	/// Runs synchronously like GetMaterialStone, scanning the bag and then the warehouse.
	/// </summary>
	private IEnumerator GetMaterialOrb(Action<List<InventoryListResponsePacket.Bag>> dst, InventoryListResponsePacket.Bag? arousalTargetItem)
	{
		ItemElement targetItemEle = GlobalResources.instance.itemData.find(arousalTargetItem.Value.itemNo);
		List<InventoryListResponsePacket.Bag> list = new List<InventoryListResponsePacket.Bag>();
		InventoryListResponsePacket.Bag[] array = m_BagItemList;
		InventoryListResponsePacket.Bag[] array2 = array;
		foreach (InventoryListResponsePacket.Bag bag in array2)
		{
			if (IsMaterialOrb(bag, targetItemEle.itemLv, arousalTargetItem))
			{
				list.Add(bag);
			}
		}
		InventoryListResponsePacket.Bag[] array3 = m_WarehouseItems;
		InventoryListResponsePacket.Bag[] array4 = array3;
		foreach (InventoryListResponsePacket.Bag bag2 in array4)
		{
			if (IsMaterialOrb(bag2, targetItemEle.itemLv, arousalTargetItem))
			{
				list.Add(bag2);
			}
		}
		dst(list);
		yield break;
	}

	/// <summary>
	/// Accepts unlocked items that have an arousal definition with a rank of at least 6 plus the
	/// target's arousal count. Example: a target with no arousal count needs rank 6 or more.
	/// </summary>
	private bool IsMaterialOrb(InventoryListResponsePacket.Bag item, int itemLv, InventoryListResponsePacket.Bag? targetItem)
	{
		ItemElement itemElement = GlobalResources.instance.itemData.find(item.itemNo);
		if (itemElement == null)
		{
			return false;
		}
		ItemArousalsElement itemArousalsElement = GlobalResources.instance.itemArousalData.FindFromItem(itemElement.itemNo);
		if (itemArousalsElement == null)
		{
			return false;
		}
		if (item.locked)
		{
			return false;
		}
		int num = ((targetItem.HasValue && targetItem.Value.arousal_count.HasValue) ? targetItem.Value.arousal_count.Value : 0);
		int num3 = 6 + num;
		if (itemArousalsElement.rank < num3)
		{
			return false;
		}
		return true;
	}

	/// <summary>
	/// Runs synchronously. It is used both to decide whether the boost button is shown and to fill
	/// the boost item list.
	/// </summary>
	private IEnumerator GetMaterialSpecialItem(Action<List<InventoryListResponsePacket.Bag>> dst, InventoryListResponsePacket.Bag? arousalTargetItem)
	{
		ItemElement targetItemEle = GlobalResources.instance.itemData.find(arousalTargetItem.Value.itemNo);
		List<InventoryListResponsePacket.Bag> list = new List<InventoryListResponsePacket.Bag>();
		InventoryListResponsePacket.Bag[] array = m_BagItemList;
		InventoryListResponsePacket.Bag[] array2 = array;
		foreach (InventoryListResponsePacket.Bag bag in array2)
		{
			if (IsMaterialSpecialItem(bag, targetItemEle.itemLv))
			{
				list.Add(bag);
			}
		}
		InventoryListResponsePacket.Bag[] array3 = m_WarehouseItems;
		InventoryListResponsePacket.Bag[] array4 = array3;
		foreach (InventoryListResponsePacket.Bag bag2 in array4)
		{
			if (IsMaterialSpecialItem(bag2, targetItemEle.itemLv))
			{
				list.Add(bag2);
			}
		}
		dst(list);
		yield break;
	}

	/// <summary>
	/// Accepts unlocked items of sub-kind 60 whose generalValue1 is at least the target's itemLv.
	/// </summary>
	private bool IsMaterialSpecialItem(InventoryListResponsePacket.Bag item, int itemLv)
	{
		ItemElement itemElement = GlobalResources.instance.itemData.find(item.itemNo);
		if (itemElement == null)
		{
			return false;
		}
		if (itemElement.itemsubKind != 60)
		{
			return false;
		}
		if (item.locked)
		{
			return false;
		}
		if (itemElement.generalValue1 < itemLv)
		{
			return false;
		}
		return true;
	}

	/// <summary>
	/// Returns (null, null) for a missing item. Weapons get a weapon packet, and armor gets a
	/// clothing packet unless its sub-kind is 4 or 42. Any other kind leaves both packets null.
	/// Completes within the frame it starts.
	/// </summary>
	public IEnumerator GetItemInfo(Action<ItemInfoWeaponResponsePacket, ItemInfoClothingResponsePacket> dst, InventoryListResponsePacket.Bag? item)
	{
		if (!item.HasValue)
		{
			dst(null, null);
			yield break;
		}
		ItemInfoWeaponResponsePacket wep = null;
		ItemInfoClothingResponsePacket cloth = null;
		ItemElement iemEle = GlobalResources.instance.itemData.find(item.Value.itemNo);
		if (iemEle.itemKind == (byte)ItemElementBase.NewItemKind.WEAPON)
		{
			wep = CommonUtil.GetDisguiseWeaponUniquePacket(item.Value);
		}
		else if (iemEle.itemKind == (byte)ItemElementBase.NewItemKind.ARMOR && iemEle.itemsubKind != 4 && iemEle.itemsubKind != 42)
		{
			cloth = CommonUtil.GetDisguiseClothUniquePacket(item.Value);
		}
		dst(wep, cloth);
	}

	/// <summary>
	/// Captures the unique numbers and stacks before the request, so TargetItem and CostItem must
	/// both hold values. On success it re-reads the bag to replace TargetItem with its updated
	/// entry and fetches display packets for the result window. The outcome window is awaited
	/// either way, then an avatar refresh starts without waiting, and the flow moves to
	/// ArousalResutl, which closes the manager.
	/// </summary>
	private IEnumerator ArousalTask()
	{
		long targetUID = m_ArousalData.TargetItem.Value.itemUniqueNo;
		long costUID = m_ArousalData.CostItem.Value.itemUniqueNo;
		AmountStackInfo[] orbs = m_ArousalData.OrbItemStack.ToArray();
		AmountStackInfo[] stones = m_ArousalData.StoneItemStack.ToArray();
		AmountStackInfo[] spcs = m_ArousalData.SpecialItemStack.ToArray();
		bool okFlg = false;
		yield return CommonApi.BuildArosalStart(delegate(ServerApiResult result, bool ok)
		{
			okFlg = ok;
		}, targetUID, costUID, orbs, stones, spcs);
		// The refresh only searches inBag, so a target kept in the warehouse keeps its pre-arousal
		// data in the result window.
		if (okFlg)
		{
			yield return CommonApi.GetInventoryItemListStart(delegate(InventoryListResponsePacket arg1)
			{
				for (int j = 0; j < arg1.inBag.Length; j++)
				{
					if (arg1.inBag[j].itemUniqueNo == m_ArousalData.TargetItem.Value.itemUniqueNo)
					{
						m_ArousalData.TargetItem = arg1.inBag[j];
						break;
					}
				}
			});
			ItemInfoWeaponResponsePacket wep = null;
			ItemInfoClothingResponsePacket cloth = null;
			yield return GetItemInfo(delegate(ItemInfoWeaponResponsePacket wepPacket, ItemInfoClothingResponsePacket clothPacket)
			{
				wep = wepPacket;
				cloth = clothPacket;
			}, m_ArousalData.TargetItem);
			OKWindowWithItemBar okWin = OKWindowWithItemBar.Create();
			okWin.SetMsg(StringTable.GetStringTable(StringTable.TableData.ItemArousalMenu_ArousalResult_title), StringTable.GetStringTable(StringTable.TableData.ItemArousalMenu_ArousalResult_message), string.Empty);
			okWin.SetItemInfo(m_ArousalData.TargetItem.Value);
			okWin.SetButtonText(StringTable.GetStringTable(StringTable.TableData.CommonMenu_Okico_btn));
			if (wep != null)
			{
				okWin.DispItemBar.SetWeaponUniInfo(m_ArousalData.TargetItem.Value, wep);
			}
			else if (cloth != null)
			{
				okWin.DispItemBar.SetClothUniInfo(m_ArousalData.TargetItem.Value, cloth);
			}
			// Unity's overloaded null check turns true once the window is destroyed, which ends
			// the wait when the user dismisses it.
			while (okWin != null && okWin.gameObject != null)
			{
				yield return null;
			}
		}
		else
		{
			OkWindowExec okWin2 = OkWindowExec.Create(delegate
			{
			}, StringTable.GetStringTable(StringTable.TableData.ItemEvolutionMenu_Yesno_title), StringTable.GetStringTable(StringTable.TableData.ItemArousalMenu_Yesno_message_ng));
			while (okWin2 != null && okWin2.gameObject != null)
			{
				yield return null;
			}
		}
		CommonUtilBase.StartCoroutine(CommonApi.UpdatePlayerAvater(delegate
		{
		}));
		ChangeWindowType(WindowType.ArousalResutl);
	}

	/// <summary>
	/// Level gate run before target selection. The release level comes from the
	/// "EquipArousalReleaseLebel" constant, or 55 when that constant is missing or empty. A player
	/// below that level with no reincarnations is blocked: for example, level 50 with 0
	/// reincarnations is blocked, while level 50 with 1 reincarnation passes. When blocked, the
	/// message is shown and awaited, the flow closes and dst is never called.
	/// </summary>
	private IEnumerator CheckPlayer(Action dst)
	{
		ChrStatResponsePacket chrStatPacket = null;
		yield return NetManager.inst.ExchangePacket(delegate(ChrStatResponsePacket obj)
		{
			chrStatPacket = obj;
		}, new ChrStatRequestPacket());
		ConstElement constElement = GlobalResources.instance.constData.Find("EquipArousalReleaseLebel");
		int releaseLv = ((constElement == null || string.IsNullOrEmpty(constElement.value[0])) ? 55 : int.Parse(constElement.value[0]));
		if (chrStatPacket.inBaseLv < releaseLv && chrStatPacket.inReincarnationCount <= 0)
		{
			OkWindowExec okWin = OkWindowExec.Create(delegate
			{
			}, StringTable.GetStringTable(StringTable.TableData.ItemArousalMenu_Yesno_title_ng), string.Format(StringTable.GetStringTable(StringTable.TableData.ItemArousalMenu_Yesno_message_ng2), releaseLv));
			while (okWin != null && okWin.gameObject != null)
			{
				yield return null;
			}
			ChangeWindowType(WindowType.Close);
			yield break;
		}
		dst();
	}

	/// <summary>
	/// Each selection state hides the other windows, then starts a coroutine that fills the
	/// window's list and shows it when the data is ready. Confirmation states hide all four windows
	/// and open dialogs instead.
	/// </summary>
	public void ChangeWindowType(WindowType type)
	{
		switch (type)
		{
		case WindowType.None:
			m_ArousalSelectMenu.gameObject.SetActive(false);
			m_MaterialSelectInfo.gameObject.SetActive(false);
			m_StoneSelectInfo.gameObject.SetActive(false);
			m_OrbSelectInfo.gameObject.SetActive(false);
			break;
		case WindowType.ArousalSelect:
			m_ArousalSelectMenu.gameObject.SetActive(false);
			m_MaterialSelectInfo.gameObject.SetActive(false);
			m_StoneSelectInfo.gameObject.SetActive(false);
			m_OrbSelectInfo.gameObject.SetActive(false);
			// The target menu appears only if CheckPlayer lets the player through.
			StartCoroutine(CheckPlayer(delegate
			{
				m_ArousalSelectMenu.gameObject.SetActive(true);
				m_MaterialSelectInfo.gameObject.SetActive(false);
				m_StoneSelectInfo.gameObject.SetActive(false);
				m_OrbSelectInfo.gameObject.SetActive(false);
			}));
			break;
		case WindowType.MaterialSelect:
			m_ArousalSelectMenu.gameObject.SetActive(false);
			m_StoneSelectInfo.gameObject.SetActive(false);
			m_OrbSelectInfo.gameObject.SetActive(false);
			// m_MaterialSelectInfo keeps its current visibility until every upgrade check in
			// GetMaterialEquip has finished.
			StartCoroutine(GetMaterialEquip(delegate(List<InventoryListResponsePacket.Bag> dst)
			{
				m_MaterialSelectInfo.SetDispItems(dst);
				m_MaterialSelectInfo.gameObject.SetActive(true);
				m_MaterialSelectInfo.ScrollReset();
			}, m_ArousalData.TargetItem));
			break;
		case WindowType.StoneSelect:
			m_ArousalSelectMenu.gameObject.SetActive(false);
			m_MaterialSelectInfo.gameObject.SetActive(false);
			m_OrbSelectInfo.gameObject.SetActive(false);
			StartCoroutine(GetMaterialStone(delegate(List<InventoryListResponsePacket.Bag> dst)
			{
				m_StoneSelectInfo.SetDispItems(dst);
				m_StoneSelectInfo.gameObject.SetActive(true);
				m_StoneSelectInfo.ScrollReset();
			}, m_ArousalData.TargetItem));
			break;
		case WindowType.OptionSelect:
			m_ArousalSelectMenu.gameObject.SetActive(false);
			m_MaterialSelectInfo.gameObject.SetActive(false);
			m_StoneSelectInfo.gameObject.SetActive(false);
			// Special items are gathered first only to decide whether the boost button is shown.
			// The orb list is then gathered and displayed.
			StartCoroutine(GetMaterialSpecialItem(delegate(List<InventoryListResponsePacket.Bag> spcItem)
			{
				StartCoroutine(GetMaterialOrb(delegate(List<InventoryListResponsePacket.Bag> dst)
				{
					m_OrbSelectInfo.SetDispItems(dst);
					m_OrbSelectInfo.gameObject.SetActive(true);
					m_OrbSelectInfo.ScrollReset();
					m_OrbSelectInfo.ShowSpecialItemButton(spcItem.Count > 0);
				}, m_ArousalData.TargetItem));
			}, m_ArousalData.TargetItem));
			break;
		case WindowType.BoostItemSelect:
			m_ArousalSelectMenu.gameObject.SetActive(false);
			m_MaterialSelectInfo.gameObject.SetActive(false);
			m_StoneSelectInfo.gameObject.SetActive(false);
			m_OrbSelectInfo.gameObject.SetActive(false);
			StartCoroutine(GetMaterialSpecialItem(delegate(List<InventoryListResponsePacket.Bag> dst)
			{
				// Hides the whole manager while the boost window is open, and clears earlier boost
				// picks so the run holds at most one special item after a selection. Any earlier
				// boost window is destroyed, so a fresh one is created each time.
				base.gameObject.SetActive(false);
				m_ArousalData.SpecialItem.Clear();
				if (m_BoostItemSelectWindow != null)
				{
					UnityEngine.Object.Destroy(m_BoostItemSelectWindow.gameObject);
					m_BoostItemSelectWindow = null;
				}
				if (m_BoostItemSelectWindow == null)
				{
					m_BoostItemSelectWindow = ItemSelectWindow.Create(delegate(bool res, InventoryListResponsePacket.Bag item)
					{
						// Reactivates the manager first. Confirming adds the chosen item and moves
						// to confirmation, and cancelling returns to orb selection.
						base.gameObject.SetActive(true);
						if (res)
						{
							m_ArousalData.SpecialItem.Add(item);
							ChangeWindowType(WindowType.Confirmation);
						}
						else
						{
							ChangeWindowType(WindowType.OptionSelect);
						}
						m_BoostItemSelectWindow.gameObject.SetActive(false);
					}, dst, EquipList, StringTable.GetStringTable(StringTable.TableData.ItemArousalMenu_Boostselect_title), StringTable.GetStringTable(StringTable.TableData.CommonMenu_Listico_btn), StringTable.GetStringTable(StringTable.TableData.ItemArousalMenu_Boostselect_foot_message));
				}
				else
				{
					m_BoostItemSelectWindow.gameObject.SetActive(true);
				}
			}, m_ArousalData.TargetItem));
			break;
		case WindowType.Confirmation:
			m_ArousalSelectMenu.gameObject.SetActive(false);
			m_MaterialSelectInfo.gameObject.SetActive(false);
			m_StoneSelectInfo.gameObject.SetActive(false);
			m_OrbSelectInfo.gameObject.SetActive(false);
			StartCoroutine(ArousalItemConfirmationDialog());
			break;
		case WindowType.FinalConfirmation:
			m_ArousalSelectMenu.gameObject.SetActive(false);
			m_MaterialSelectInfo.gameObject.SetActive(false);
			m_StoneSelectInfo.gameObject.SetActive(false);
			m_OrbSelectInfo.gameObject.SetActive(false);
			StartCoroutine(FinalConfirmationDialog());
			break;
		case WindowType.ArousalResutl:
			ChangeWindowType(WindowType.Close);
			break;
		case WindowType.Close:
			// Clears the singleton before destroying the object, then opens the upgrade selection
			// menu in its place.
			m_Instance = null;
			UnityEngine.Object.Destroy(base.gameObject);
			CommonApiBase.CreateUi(GameConstants.UI_ROOT_PATH, "ui/EquipEvolutionMenu/UpgradeUISelectMenu", false);
			break;
		}
	}

	/// <summary>
	/// Waits one frame, then asks for extra confirmation when the cost item has already been
	/// aroused (arousal_count above 0). Answering no closes the whole flow rather than returning to
	/// a selection step. Cost items with no arousal count go straight to final confirmation.
	/// </summary>
	private IEnumerator ArousalItemConfirmationDialog()
	{
		yield return null;
		InventoryListResponsePacket.Bag value = m_ArousalData.CostItem.Value;
		if (value.arousal_count.HasValue)
		{
			InventoryListResponsePacket.Bag value2 = m_ArousalData.CostItem.Value;
			byte? arousalCount = value2.arousal_count;
			if (arousalCount.HasValue && arousalCount.GetValueOrDefault() > 0)
			{
				YesNoExec okWin = YesNoExec.Create(delegate(bool res)
				{
					if (res)
					{
						ChangeWindowType(WindowType.FinalConfirmation);
					}
					else
					{
						ChangeWindowType(WindowType.Close);
					}
				}, StringTable.GetStringTable(StringTable.TableData.ItemArousalMenu_Yesno_title), StringTable.GetStringTable(StringTable.TableData.ItemArousalMenu_Yesno_foot_message));
				okWin.SetButtonText(StringTable.GetStringTable(StringTable.TableData.ItemArousalMenu_Yesno_title_ng), StringTable.GetStringTable(StringTable.TableData.ItemArousalMenu_Yesno_btn));
				yield break;
			}
		}
		ChangeWindowType(WindowType.FinalConfirmation);
	}

	/// <summary>
	/// The second message line changes when at least one boost item was chosen. Yes starts
	/// ArousalTask and no closes the flow.
	/// </summary>
	private IEnumerator FinalConfirmationDialog()
	{
		yield return null;
		string message_text2 = StringTable.GetStringTable(StringTable.TableData.ItemArousalMenu_Confirmation_msg4_2);
		if (m_ArousalData.SpecialItemStack.Count >= 1)
		{
			message_text2 = StringTable.GetStringTable(StringTable.TableData.ItemArousalMenu_Confirmation_infomsg2);
		}
		YesNoWindowWithMultiMessage.Create(delegate(bool result)
		{
			if (result)
			{
				StartCoroutine(ArousalTask());
			}
			else
			{
				ChangeWindowType(WindowType.Close);
			}
		}, "ui/EquipArousalMenu/EquipArousalFinalConfirmationDialog", GameSystemBase.UIRoot.gameObject, StringTable.GetStringTable(StringTable.TableData.ItemArousalMenu_Confirmation_message), new string[2]
		{
			StringTable.GetStringTable(StringTable.TableData.ItemArousalMenu_Confirmation_msg4),
			message_text2
		}, StringTable.GetStringTable(StringTable.TableData.ItemArousalMenu_Yesno_title_ng), StringTable.GetStringTable(StringTable.TableData.ItemArousalMenu_Yesno_btn2));
	}
}
