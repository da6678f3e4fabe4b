/*
 * Runs one instance of the crafting window: Awake hides the main UI, opens the category window and
 * starts parallel requests for the bag and warehouse inventories. Start waits for both lists,
 * looks up each item's master data and caches the weapon or armor unique packets by unique number.
 * It then fetches the equipped list and builds per-slot equip data from bag items. LoadEndFlag is
 * false while this runs and true once the caches are filled, and the counting and material queries
 * read those caches. Delete restores the main UI and destroys both windows.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using System;


/// <summary>
/// 作成ウィンドウ管理クラス.
/// [必要素材合成　カード装着画面　製造中一覧]
/// </summary>
public class CreateWindowManager : MonoBehaviour
{
	/// <summary>
	/// Mode chosen by the CreateWindowManagerCreate overloads, which store it in a static field
	/// before the prefab is instantiated.
	/// </summary>
	public enum CreateType
	{
		NPC,
		SKILL,
		Evolution,
	}

	CreateCategoryWindow CategoryWindow;

	/// <summary>
	/// Null means the server reply has not arrived yet; Start and Init poll for both arrays to
	/// become non-null.
	/// </summary>
	InventoryListResponsePacket.Bag[] BagItems; //持ち物
	InventoryListResponsePacket.Bag[] WarehouseItems; //倉庫
	/// <summary>
	/// Keyed by itemUniqueNo and filled only for weapons and armor, so lookups for other item kinds
	/// find nothing here; Init clears both before refilling.
	/// </summary>
	CompactDictionary<long, ItemInfoWeaponResponsePacket> WeaponUniqueInfoList; //武器Uniqueデータ
	CompactDictionary<long, ItemInfoClothingResponsePacket> ArmorUniqueInfoList; //防具Uniqueデータ
	EquipListResponsePacket EquipInfo = null;
	/// <summary>
	/// False while Start or Init is loading, true once both inventories and the unique caches are
	/// filled.
	/// </summary>
	public bool LoadEndFlag = false;

	/// <summary>
	/// One entry per equip slot, with the same length and order as EquipInfo.inEquipItemList.
	/// </summary>
	EquipElementData[] m_equipElementData = null;
	static int eventNo;
	public static int EventNo
	{
		get { return CreateWindowManager.eventNo; }
		set { CreateWindowManager.eventNo = value; }
	}

	public static int Shop_no = 0;

	public static CreateWindowManager m_inst;
	void Awake()
	{
		// A newer instance overwrites this, so m_inst always refers to the most recently awakened
		// manager.
		m_inst = this;

		UIManager.MainUIVisible = false;

		// Both requests run at once; their callbacks fill BagItems and WarehouseItems, which Start
		// then waits on.
		StartCoroutine(GetItemBag());
		StartCoroutine(GetWarehouse());

		WeaponUniqueInfoList = new CompactDictionary<long, ItemInfoWeaponResponsePacket>();
		ArmorUniqueInfoList = new CompactDictionary<long, ItemInfoClothingResponsePacket>();
		// Delete destroys this window together with the manager.
		CategoryWindow = CommonApi.CreateUi("UI Root (2D)", "ui/CreateWindow/CreateCategoryWindow").GetComponent<CreateCategoryWindow>();
	}


	IEnumerator Start()
	{
		// The dialog stays up until loading finishes and is removed just before the end of Start.
		CommonUtil.CreateConnectDialog();
		LoadEndFlag = false;

		// Checked once per frame until both replies are in.
		while (BagItems == null || WarehouseItems == null)
			yield return null;

		for (int i = 0; i < BagItems.Length; i++)
		{
			var item = GlobalResources.instance.itemData.find(BagItems[i].itemNo);
			// Bag is a value type (GetItemInfo returns Bag?), so writing through the index stores
			// itemElement in the array element itself.
			BagItems[i].itemElement = item;

			if (item.itemKind == (int)ItemElementBase.NewItemKind.WEAPON)
				GetWeaponUniqueInfo(BagItems[i]);
			else if (item.itemKind == (int)ItemElementBase.NewItemKind.ARMOR)
				GetArmorUniqueInfo(BagItems[i]);
		}
		for (int i = 0; i < WarehouseItems.Length; i++)
		{
			var item = GlobalResources.instance.itemData.find(WarehouseItems[i].itemNo);
			WarehouseItems[i].itemElement = item;
			if (item.itemKind == (int)ItemElementBase.NewItemKind.WEAPON)
				GetWeaponUniqueInfo(WarehouseItems[i]);
			else if (item.itemKind == (int)ItemElementBase.NewItemKind.ARMOR)
				GetArmorUniqueInfo(WarehouseItems[i]);
		}

		//装備情報
		yield return NetManager.inst.ExchangePacket<EquipListResponsePacket>((res) =>
		{
			EquipInfo = res;
		}, new EquipListRequestPacket());
		// This runs after the exchange coroutine has ended; EquipInfo is read on the assumption
		// that its callback has set it.
		m_equipElementData = new EquipElementData[EquipInfo.inEquipItemList.Length];
		for (int i = 0; i < m_equipElementData.Length; i++)
		{
			// A value above zero is the unique number of the item in that slot. Only bag items are
			// searched, so for example slot value 1234 is filled only when a bag entry has
			// itemUniqueNo 1234.
			if (EquipInfo.inEquipItemList[i] > 0)
			{
				foreach (var item in BagItems)
				{
					if (EquipInfo.inEquipItemList[i] == item.itemUniqueNo)
					{
						m_equipElementData[i].itemInfo = new ItemInfo(item.itemUniqueNo, item.itemNo, item.itemCount);
						m_equipElementData[i].equipElement = item.itemElement;
						m_equipElementData[i].uniqueID = item.itemUniqueNo;
						if (m_equipElementData[i].equipElement.itemKind == (int)ItemElementBase.NewItemKind.WEAPON)
						{
							// Relies on the cache filled by the loops above for the same unique
							// number.
							m_equipElementData[i].itemInfo.weoinResPacket = WeaponUniqueInfoList[item.itemUniqueNo];
						}
						else if (m_equipElementData[i].equipElement.itemKind == (int)ItemElementBase.NewItemKind.ARMOR)
						{
							m_equipElementData[i].itemInfo.clothResPacket = ArmorUniqueInfoList[item.itemUniqueNo];
						}
					}
				}
			}
			else
			{
				m_equipElementData[i].itemInfo = null;
				m_equipElementData[i].equipElement = null;
				m_equipElementData[i].uniqueID = 0;
			}
		}



		// Player status is refreshed in the background; LoadEndFlag does not wait for it.
		StartCoroutine(GetPlayerStatus());

		LoadEndFlag = true;
		CommonUtil.DeleteConnectDialog();
	}

	/// <summary>
	/// Reloads the inventories, then waits for the player status to refresh.
	/// </summary>
	public IEnumerator InitExec()
	{
		yield return Init();
		yield return GetPlayerStatus();
	}

	/// <summary>
	/// Rebuilds the lists and unique caches only; EquipInfo, m_equipElementData and each item's
	/// itemElement are left untouched.
	/// </summary>
	IEnumerator Init()
	{
		LoadEndFlag = false;

		BagItems = null;
		WarehouseItems = null;
		// Cleared first so the same unique numbers can be added again on reload.
		WeaponUniqueInfoList.Clear();
		ArmorUniqueInfoList.Clear();

		StartCoroutine(GetItemBag());
		StartCoroutine(GetWarehouse());

		while (BagItems == null || WarehouseItems == null)
			yield return null;

		foreach (var item in BagItems)
		{
			var data = GlobalResources.instance.itemData.find(item.itemNo);
			if (data.itemKind == (int)ItemElementBase.NewItemKind.WEAPON)
				GetWeaponUniqueInfo(item);
			else if (data.itemKind == (int)ItemElementBase.NewItemKind.ARMOR)
				GetArmorUniqueInfo(item);
		}
		foreach (var item in WarehouseItems)
		{
			var data = GlobalResources.instance.itemData.find(item.itemNo);
			if (data.itemKind == (int)ItemElementBase.NewItemKind.WEAPON)
				GetWeaponUniqueInfo(item);
			else if (data.itemKind == (int)ItemElementBase.NewItemKind.ARMOR)
				GetArmorUniqueInfo(item);
		}

		LoadEndFlag = true;
	}

	IEnumerator GetItemBag()
	{
		yield return CommonApi.GetInventoryItemListStart(delegate (InventoryListResponsePacket obj)
		{
			BagItems = obj.inBag;
		});
	}

	IEnumerator GetWarehouse()
	{
		yield return CommonApi.ListupGarageStart(delegate (InventoryListResponsePacket.Bag[] arg1, int arg2)
		{
			WarehouseItems = arg1;
		});
	}

	//武器Uniqueデータ取得
	public void GetWeaponUniqueInfo(InventoryListResponsePacket.Bag item)
	{
		// item is a by-value copy, so any change made through ref stays in this method apart from
		// the key read on the next line.
		ItemInfoWeaponResponsePacket result = CommonUtil.GetDisguiseWeaponUniquePacket(ref item);
		WeaponUniqueInfoList.Add(item.itemUniqueNo, result);
	}

	/// <summary>
	/// Sends the request, then yields each frame until a weapon packet whose inUniqueNo matches
	/// arrives. It unsubscribes before passing that packet to the callback.
	/// </summary>
	public static IEnumerator weaponUniqueInfoGet(System.Action<ItemInfoWeaponResponsePacket> res, long uniqueID)
	{
		var weaponResPacket = (ItemInfoWeaponResponsePacket)null;

		NetManager.inst.SendPacket(new ItemInfoRequestPacket(uniqueID));
		var handler = new PacketRecieveHandler((packetType, packet) =>
		{
			if (packet is ItemInfoWeaponResponsePacket && ((ItemInfoWeaponResponsePacket)packet).inUniqueNo == uniqueID)
			{
				weaponResPacket = (ItemInfoWeaponResponsePacket)packet;
			};
		});

		NetManager.inst.packetRecieveEvent += handler;

		while (weaponResPacket == null) { yield return null; }

		NetManager.inst.packetRecieveEvent -= handler;
		res(weaponResPacket);
	}

	void GetArmorUniqueInfo(InventoryListResponsePacket.Bag bag)
	{
		ItemInfoClothingResponsePacket result = CommonUtil.GetDisguiseClothUniquePacket(ref bag);
		ArmorUniqueInfoList.Add(bag.itemUniqueNo, result);
	}

	/// <summary>
	/// Same wait-and-match pattern as weaponUniqueInfoGet, but it accepts clothing packets.
	/// </summary>
	public static IEnumerator armorUniqueInfoGet(System.Action<ItemInfoClothingResponsePacket> res, long uniqueID)
	{
		var clothingResPacket = (ItemInfoClothingResponsePacket)null;

		NetManager.inst.SendPacket(new ItemInfoRequestPacket(uniqueID));
		var handler = new PacketRecieveHandler((packetType, packet) =>
		{
			if (packet is ItemInfoClothingResponsePacket && ((ItemInfoClothingResponsePacket)packet).inUniqueNo == uniqueID)
			{
				clothingResPacket = (ItemInfoClothingResponsePacket)packet;
			};
		});

		NetManager.inst.packetRecieveEvent += handler;

		while (clothingResPacket == null) { yield return null; }

		NetManager.inst.packetRecieveEvent -= handler;
		res(clothingResPacket);
	}
	/// <summary>
	/// Static and therefore shared by every instance; the createType property reads and writes this
	/// field.
	/// </summary>
	private static CreateType m_createType;
	public CreateType createType
	{
		get { return m_createType; }
		set { m_createType = value; }
	}
	/// <summary>
	/// Resets Shop_no to 0 but leaves EventNo at whatever an earlier call set.
	/// </summary>
	public static GameObject CreateWindowManagerCreate(CreateType in_createType)
	{
		m_createType = in_createType;
		Shop_no = 0;
		return Instantiate(Resources.Load("ui/CreateWindow/CreateWindowManager")) as GameObject;
	}
	public static GameObject CreateWindowManagerCreate(int shop_no)
	{
		m_createType = CreateType.NPC;
		Shop_no = shop_no;
		return Instantiate(Resources.Load("ui/CreateWindow/CreateWindowManager")) as GameObject;
	}

	/// <summary>
	/// 製造の専門スキル
	/// </summary>
	/// <param name="shop_no">Shop no.</param>
	/// <param name="event_no">Event no.</param>
	public static GameObject CreateWindowManagerCreate(int shop_no, int event_no)
	{
		m_createType = CreateType.NPC;
		Shop_no = shop_no;
		EventNo = event_no;
		return Instantiate(Resources.Load("ui/CreateWindow/CreateWindowManager")) as GameObject;
	}

	public InventoryListResponsePacket.Bag[] GetBagItems()
	{
		return BagItems;
	}
	public InventoryListResponsePacket.Bag[] GetWarehouseItems()
	{
		return WarehouseItems;
	}

	/// <summary>
	/// Searches the bag first, then the warehouse, and returns the first entry with a matching
	/// unique number or null. Both arrays must already be loaded.
	/// </summary>
	public InventoryListResponsePacket.Bag? GetItemInfo(long uniqueID)
	{
		foreach (var item in BagItems)
		{
			if (item.itemUniqueNo == uniqueID)
				return item;
		}

		foreach (var item in WarehouseItems)
		{
			if (item.itemUniqueNo == uniqueID)
				return item;
		}

		return null;
	}

	public EquipElementData[] GetEquipElementData()
	{
		return m_equipElementData;
	}

	public ItemInfoWeaponResponsePacket GetWeaponUniqueInfo(long uniqueID)
	{
		return WeaponUniqueInfoList[uniqueID];
	}

	public ItemInfoClothingResponsePacket GetArmorUniqueInfo(long uniqueID)
	{
		return ArmorUniqueInfoList[uniqueID];
	}

	
	/// <summary>
	/// Write-only from outside; only Delete reads it.
	/// </summary>
	private bool _isCreateItem = false;
	public bool isCreateItem
	{
		set
		{
			_isCreateItem = value;
		}
	}
	public void Delete()
	{
		if (_isCreateItem)
		{
			// Runs only after isCreateItem has been set to true; it schedules a quest progress
			// check with no delay.
			SceneManager.questProgressManager.ReservationQuestProgressCheck(0f);
		}
		// Undoes the hiding done in Awake.
		UIManager.MainUIVisible = true;

		Destroy(CategoryWindow.gameObject);
		Destroy(this.gameObject);
	}
	void OnDestroy()
	{
	}

	public IEnumerator GetPlayerStatus()
	{
		yield return NetManager.inst.ExchangePacket<ChrStatResponsePacket>((res) =>
		{
			PlayerController.inst.playerStatus.UpdateStatus(res);
		}, new ChrStatRequestPacket());
	}


	/// <summary>
	/// 装備中ではない所持アイテムの数を取得
	/// </summary>
	/// <param name="itemNo"></param>
	/// <returns></returns>
	public int GetPossessionNum(int itemNo)
	{
		int res = 0;
		if (BagItems != null)
		{
			for (int i = 0; i < BagItems.Length; i++)
			{
				if (BagItems[i].itemNo == itemNo && BagItems[i].locked == false && (IsEquip(BagItems[i].itemUniqueNo) == false))
				{
					res += BagItems[i].itemCount;
				}
			}
		}
		if (WarehouseItems != null)
		{
			for (int i = 0; i < WarehouseItems.Length; i++)
			{
				if (WarehouseItems[i].itemNo == itemNo && WarehouseItems[i].locked == false && (IsEquip(WarehouseItems[i].itemUniqueNo) == false))
				{
					res += WarehouseItems[i].itemCount;
				}
			}
		}
		return res;
	}


	/// <summary>
	/// 所持金と素材から、もう一度作成できるかどうか
	/// </summary>
	/// <param name="CheckRecipe"></param>
	/// <returns></returns>
	public bool CheckOnMoreCreate(ClientRecipesElement CheckRecipe)
	{
		// The money comes from the local player's controller and not from the cached status.
		int money = SceneManager.fieldPlayerManager.GetMyPlayer().GetComponent<PlayerController>().playerStatus.money;
		if (money < CheckRecipe.create_cost)
		{
			return false;
		}
		for (int i = 0; i < CheckRecipe.createMaterialInfos.Length; i++)
		{
			// For example, a material with need_count 5 and 4 usable items makes the recipe fail.
			if (CheckRecipe.createMaterialInfos[i].need_count > GetPossessionNum(CheckRecipe.createMaterialInfos[i].item_no))
			{
				return false;
			}
		}
		return true;
	}


	/// <summary>
	/// ロック付き・倉庫含めて、指定アイテムを全て取得
	/// </summary>
	/// <returns></returns>
	public InventoryListResponsePacket.Bag[] GetMaterialItemsAll(int in_itemNo, byte in_minLevel, bool garageInclude)
	{
		List<InventoryListResponsePacket.Bag> returnList = new List<InventoryListResponsePacket.Bag>();

		//倉庫に含めるかどうか
		if (garageInclude && WarehouseItems != null)
		{
			foreach (var item in WarehouseItems)
			{
				//選択アイテムと同じものに限定
				if (item.itemNo == in_itemNo)
				{
					//最低レベルが設定されているかどうか
					if(in_minLevel <= 0 || IsSatisfiesMinimumLevel(in_itemNo, item.itemUniqueNo, in_minLevel))
					{
						returnList.Add(item);
					}
				}

			}
		}

		//所持アイテム
		if (BagItems != null)
		{
			foreach (var item in BagItems)
			{
				//選択アイテム同じものに限定
				if (item.itemNo == in_itemNo)
				{
					//最低レベルが設定されているかどうか
					if (in_minLevel <= 0 || IsSatisfiesMinimumLevel(in_itemNo, item.itemUniqueNo, in_minLevel))
					{
						returnList.Add(item);
					}
				}
			}
		}

		return returnList.ToArray();
	}


	/// <summary>
	/// 装備中・ロック付き・倉庫含めて、指定アイテムを取得
	/// </summary>
	/// <returns></returns>
	public InventoryListResponsePacket.Bag[] GetMaterialItems(int in_itemNo, byte in_minLevel, bool garageInclude, bool equipInclude = false)
	{
		List<InventoryListResponsePacket.Bag> returnList = new List<InventoryListResponsePacket.Bag>();

		//所持アイテム
		if (BagItems != null)
		{
			foreach (var item in BagItems)
			{
				//選択アイテム同じものに限定
				if (item.itemNo == in_itemNo)
				{
					//ロック付きではない
					if (item.locked == false)
					{
						//装備中かどうか
						if (equipInclude || IsEquip(item.itemUniqueNo) == false)
						{
							//最低レベルが設定されているかどうか
							if (in_minLevel <= 0 || IsSatisfiesMinimumLevel(in_itemNo, item.itemUniqueNo, in_minLevel))
							{
								returnList.Add(item);
							}
						}
					}
				}
			}
		}

		//倉庫に含めるかどうか
		if (garageInclude && WarehouseItems != null)
		{
			//倉庫
			foreach (var item in WarehouseItems)
			{

				//選択アイテムと同じものに限定
				if (item.itemNo == in_itemNo)
				{
					//ロック付きではない
					if (item.locked == false)
					{
						//最低レベルが設定されているかどうか
						if (in_minLevel <= 0 || IsSatisfiesMinimumLevel(in_itemNo, item.itemUniqueNo, in_minLevel))
						{
							returnList.Add(item);
						}
					}
				}

			}

		}
		return returnList.ToArray();
	}

	/// <summary>
	/// Weapons and armor pass when their cached inUpgradeCount is at least minLevel; for example,
	/// count 3 with minLevel 4 fails. A null cached packet also fails, and every other kind passes.
	/// </summary>
	private bool IsSatisfiesMinimumLevel(int itemNo, long item_uid,byte minLevel)
	{
		ItemElement ITEM = GlobalResources.instance.itemData.find(itemNo);
		switch ((ItemElementBase.NewItemKind)ITEM.itemKind)
		{
			case ItemElementBase.NewItemKind.WEAPON:
				ItemInfoWeaponResponsePacket discWeaponPacket = WeaponUniqueInfoList[item_uid];
				if (discWeaponPacket == null || discWeaponPacket.inUpgradeCount < minLevel)
				{
					return false;
				}
				break;
			case ItemElementBase.NewItemKind.ARMOR:
				ItemInfoClothingResponsePacket discClothPacket = ArmorUniqueInfoList[item_uid];
				if (discClothPacket == null || discClothPacket.inUpgradeCount < minLevel)
				{
					return false;
				}
				break;
			default:
				//武器と防具以外は通る
				break;
		}

		return true;        //チェック後OK
	}



	//　装備しているかどうか
	public bool IsEquip(long uniqueID)
	{
		// With no equip list yet, every item counts as equipped, which excludes them all from
		// counts and unequipped material lists. Both the equipped items and the equipped costumes
		// are checked.
		if (EquipInfo == null)
		{
			return true;
		}
		//装備中のアイテム
		foreach (var item in EquipInfo.inEquipItemList)
		{
			//一致したら装備中
			if (uniqueID == item)
			{
				return true;
			}
		}
		//装備中のコスチューム
		foreach (var item in EquipInfo.avatarItemList)
		{
			//一致したら装備中
			if (uniqueID == item)
			{
				return true;
			}
		}
		return false;
	}
}
