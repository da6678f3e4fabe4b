/*
 * Drives the crystal case screen as a single-instance Unity component. CreateNPC or CreateMainMenu
 * destroys any earlier instance, builds the prefab and sets the mode and the first state. Start
 * then runs the Init coroutine, which checks that the feature is unlocked and loads the
 * crystallized items, the eligible bag and warehouse items, the added-status, character-status and
 * item-status packets. It then creates the three sub-menus once and enters m_initAfterState.
 * ChangeState switches which sub-menu is active; its ReInit states rerun Init without the unlock
 * check. OnDestroy removes the sub-menus, shows the main UI again in main-menu mode and reports
 * m_return to m_Result if one is set.
 */
using System.Collections;
using System.Collections.Generic;
using System;
using UnityEngine;
using UnityEngine.UI;

public class CrystalCaseManager : MonoBehaviour
{
	public static int DISP_MAX = 5;

	/// <summary>
	/// A bag or warehouse item offered for crystallizing. It pairs the item with a 1-based Index
	/// that follows list order. Every item property forwards to the wrapped CrystalCaseItemInfo, so
	/// setting one writes into that shared object.
	/// </summary>
	public class CostItemInfo
	{
		//初期化用
		public CostItemInfo()
		{
			// Creates an empty wrapped object so the forwarding properties never dereference null.
			CrystalCaseItemInfo = new CrystalCaseItemInfo();
			Index = 0;
		}

		public CostItemInfo(int index, ItemElement item, InventoryListResponsePacket.Bag? bag, ItemInfoWeaponResponsePacket wep, ItemInfoClothingResponsePacket cloth)
		{
			CrystalCaseItemInfo = new CrystalCaseItemInfo(item, bag, wep, cloth);
			Index = index;
		}

		//性質上、外部からの操作時は触れて間もないものになるので、
		//各メンバにEmptyチェックは行っていない
		public CrystalCaseItemInfo CrystalCaseItemInfo { get; set; }
		public int Index { get; set; }

		public bool isEmpty { get { return CrystalCaseItemInfo.isEmpty; } }
		public ItemElement ItemElement { get { return CrystalCaseItemInfo.ItemElement; } set { CrystalCaseItemInfo.ItemElement = value; } }
		public InventoryListResponsePacket.Bag? Bag { get { return CrystalCaseItemInfo.Bag; } set { CrystalCaseItemInfo.Bag = value; } }
		public ItemInfoWeaponResponsePacket WeaponInfo { get { return CrystalCaseItemInfo.WeaponInfo; } set { CrystalCaseItemInfo.WeaponInfo = value; } }
		public ItemInfoClothingResponsePacket ClothInfo { get { return CrystalCaseItemInfo.ClothInfo; } set { CrystalCaseItemInfo.ClothInfo = value; } }

		/// <summary>
		/// Throws when Bag has no value, because CrystalCaseItemInfo.ToFullItem reads Bag.Value.
		/// </summary>
		public FullItemInfo ToFullItem()
		{
			return CrystalCaseItemInfo.ToFullItem();
		}
	}

	/// <summary>
	/// An item already stored in the crystal case, with its item number and 1-based list Index.
	/// Like CostItemInfo, its item properties forward to the wrapped CrystalCaseItemInfo.
	/// </summary>
	public class CrystalItemInfo
	{
		//初期化用
		public CrystalItemInfo()
		{
			CrystalCaseItemInfo = new CrystalCaseItemInfo();
			ItemNo = 0;
			Index = 0;
		}

		public CrystalItemInfo(int itemNo, int index, ItemElement item, InventoryListResponsePacket.Bag? bag, ItemInfoWeaponResponsePacket wep, ItemInfoClothingResponsePacket cloth)
		{
			CrystalCaseItemInfo = new CrystalCaseItemInfo(item, bag, wep, cloth);
			ItemNo = itemNo;
			Index = index;
		}

		//性質上、外部からの操作時は触れて間もないものになるので、
		//各メンバにEmptyチェックは行っていない
		public CrystalCaseItemInfo CrystalCaseItemInfo { get; set; }
		public int Index { get; set; }
		public int ItemNo { get; set; }

		/// <summary>
		/// Checks only the two detail packets, unlike CostItemInfo.isEmpty, which checks all four
		/// fields. Entries built by GetCrystallizeItemList start out true here because they pass
		/// null for both packets.
		/// </summary>
		public bool isEmptyItemInfo { get { return (WeaponInfo == null) && (ClothInfo == null); } }
		public ItemElement ItemElement { get { return CrystalCaseItemInfo.ItemElement; } set { CrystalCaseItemInfo.ItemElement = value; } }
		public InventoryListResponsePacket.Bag? Bag { get { return CrystalCaseItemInfo.Bag; } set { CrystalCaseItemInfo.Bag = value; } }
		public ItemInfoWeaponResponsePacket WeaponInfo { get { return CrystalCaseItemInfo.WeaponInfo; } set { CrystalCaseItemInfo.WeaponInfo = value; } }
		public ItemInfoClothingResponsePacket ClothInfo { get { return CrystalCaseItemInfo.ClothInfo; } set { CrystalCaseItemInfo.ClothInfo = value; } }
		/// <summary>
		/// Returns 0 when no Bag is set, so callers must treat 0 as "no unique item".
		/// </summary>
		public long itemUniqueNo { get { return (Bag.HasValue) ? Bag.Value.itemUniqueNo : 0; } }

		public FullItemInfo ToFullItem()
		{
			return CrystalCaseItemInfo.ToFullItem();
		}
	}

	/// <summary>
	/// Holds the master-data element, the inventory record and the optional weapon or clothing
	/// detail packet that the two wrapper classes share.
	/// </summary>
	public class CrystalCaseItemInfo
	{
		//初期化用
		public CrystalCaseItemInfo()
		{
			ItemElement = null;
			Bag = null;
			WeaponInfo = null;
			ClothInfo = null;
		}

		public CrystalCaseItemInfo(ItemElement itemElement, InventoryListResponsePacket.Bag? Bag, ItemInfoWeaponResponsePacket WeaponInfo, ItemInfoClothingResponsePacket ClothInfo)
		{
			this.ItemElement = itemElement;
			this.Bag = Bag;
			this.WeaponInfo = WeaponInfo;
			this.ClothInfo = ClothInfo;
		}

		/// <summary>
		/// True only when all four fields are null; a single field set makes it false.
		/// </summary>
		public bool isEmpty { get { return (ItemElement == null) && (Bag == null) && (WeaponInfo == null) && (ClothInfo == null); } }
		public ItemElement ItemElement { get; set; }
		public InventoryListResponsePacket.Bag? Bag { get; set; }
		public ItemInfoWeaponResponsePacket WeaponInfo { get; set; }
		public ItemInfoClothingResponsePacket ClothInfo { get; set; }

		/// <summary>
		/// Precondition: Bag must have a value, or Bag.Value throws. If both packets are set, the
		/// weapon packet wins. If neither is set, only the Bag-derived fields and arousal_count are
		/// filled.
		/// </summary>
		public FullItemInfo ToFullItem()
		{
			FullItemInfo info = new FullItemInfo(Bag.Value);

			info.arousal_count = Bag.Value.arousal_count;

			if (WeaponInfo != null)
			{
				info.build_lv = WeaponInfo.inUpgradeCount;
				info.build_exp = WeaponInfo.Exp;
                info.slot_amount = WeaponInfo.slot_cnt;
                info.slot_capcity = WeaponInfo.slot_cap;
                info.extend_item_noS = WeaponInfo.slot_item_no;
                info.element_item_no = WeaponInfo.element_no;
			}
			else if (ClothInfo != null)
			{
				info.build_lv = ClothInfo.inUpgradeCount;
				info.build_exp = ClothInfo.Exp;
                info.slot_amount = ClothInfo.slot_cnt;
                info.slot_capcity = ClothInfo.slot_cap;
                info.extend_item_noS = ClothInfo.slot_item_no;
                info.element_item_no = ClothInfo.element_no;
			}

			return info;
		}
	}

	/// <summary>
	/// Records which factory created the manager. Init, ReleaseCheck and OnDestroy read it to
	/// choose messages and to decide whether the main UI is hidden and restored.
	/// </summary>
	public enum CreateMode
	{
		CretateNpc = 0,
		CretateMain = 1,
		CretateItemUse = 2,
	};
	private CreateMode m_createMode;

	/// <summary>
	/// The ReInit states rerun Init and then enter their matching plain state. Close and
	/// UseItemClose both destroy the manager and differ only in the value reported through
	/// m_Result.
	/// </summary>
	public enum State
	{
		None = 0,
		NpcMain,
		NpcCrystallizeItemSelect,
		ReInitNpcCrystallizeItemSelect,
		NpcRestoreItemSelect,
		ReInitNpcRestoreItemSelect,

		ReInitNpcMain,

		MainMenuMain,
		ReInitMainMenuMain,
		Close,
		UseItemClose,
	};
	/// <summary>
	/// The state entered when Init finishes. The factories set it, and the ReInit cases overwrite
	/// it before rerunning Init.
	/// </summary>
	private State m_initAfterState;

	/// <summary>
	/// The factories destroy any previous instance before assigning this, so normally only one
	/// manager is live.
	/// </summary>
	public static CrystalCaseManager inst;

	private CrystalCaseSelectMenu m_CrystalCaseSelectMenu;
	private CrystalCaseItemSelectMenu m_CrystalCaseItemSelectMenu;
	private CrystalCaseItemRestoreMenu m_CrystalCaseItemRestoreMenu;

	private int m_npcNo;
	/// <summary>
	/// These three lists are cleared and refilled on every Init. The public properties return
	/// ToArray copies, so callers cannot alter them.
	/// </summary>
	private List<CostItemInfo> m_bagCostItemList = new List<CostItemInfo>();
	private List<CostItemInfo> m_warehouseCostItemList = new List<CostItemInfo>();
	private List<CrystalItemInfo> m_crystalItemList = new List<CrystalItemInfo>();
	/// <summary>
	/// Set from the server callback in GetCrystallizeItemList alongside the list itself.
	/// </summary>
	private int m_crystalItemListCapacity;

	private ChrStatResponsePacket m_chrStatPacket;
	private GetItemStatusInfoListResponse m_itemStatusListPacket;
	private CrystalCaseGetAddStatusResponse m_addStatusPacket;

	/// <summary>
	/// Filled by the callback given to CrystalCaseSelectMenu.Create in Init.
	/// </summary>
	CrystalItemInfo m_selectCrystalItem;
	private System.Action<bool> m_Result;
	/// <summary>
	/// Starts true. Close sets it to false, and OnDestroy passes it to m_Result.
	/// </summary>
	private bool m_return = true;
	private InventoryListResponsePacket.Bag m_costBag;

	public CostItemInfo[] BagCostItemList { get { return m_bagCostItemList.ToArray(); } }
	public CostItemInfo[] WareHouseCostItemList { get { return m_warehouseCostItemList.ToArray(); } }
	public CrystalItemInfo[] CrystalItemList { get { return m_crystalItemList.ToArray(); } }
	public int CrystalItemListCapacity { get { return m_crystalItemListCapacity; } }
	public ChrStatResponsePacket ChrStatPacket { get { return m_chrStatPacket; } }
	public GetItemStatusInfoListResponse ItemStatusListPacket { get { return m_itemStatusListPacket; } }

	public long CostItemUniqueID { get { return m_costBag.itemUniqueNo; } }

	public CrystalItemInfo SelectCrystalItem { get { return m_selectCrystalItem; } }

	/// <summary>
	/// Computed once in Awake and not refreshed by a re-init.
	/// </summary>
	private bool m_useNewFilterSort;
	public bool IsUseNewFilterSort { get { return m_useNewFilterSort; } }

	private CompactDictionary<PullDownCategory, string> m_CatNameDic;
	public CompactDictionary<PullDownCategory, string> CatNameDic { get { return m_CatNameDic; } }

	/// <summary>
	/// Init waits until three seconds past this time before closing the connect dialog. The default
	/// DateTime is far in the past, so it causes no wait.
	/// </summary>
	private DateTime m_expandItemUseTime;
	public DateTime ExpandItemUseTime { get { return m_expandItemUseTime; } set { m_expandItemUseTime = value; } }

	/// <summary>
	/// Text ids passed with the NPC number to npcTextData.GetText in ReleaseCheck: 1 for the locked
	/// message and 2 for the unlocked one.
	/// </summary>
	readonly private byte TEXT_LOCK_UI = 1;
	readonly private byte TEXT_UNLOCK_UI = 2;
	/// <summary>
	/// PlayerPrefs key prefix; the player number is appended so each character gets its own
	/// one-time flag.
	/// </summary>
	readonly private string CRYSTALCASE_OPEN_MSG = "CrystalCaseOpen";

	/// <summary>
	/// Keys for m_CatNameDic, whose localized names are filled in Awake.
	/// </summary>
	public enum PullDownCategory
	{
		ALL = 0,
		WEAPON,
		ARMOR,
		SORT_FILTER,
	}

	/// <summary>
	/// Unity's Destroy is deferred, so the old instance's OnDestroy runs after inst already points
	/// at the new one. Its inst == this test then fails, and the new reference is not cleared. The
	/// fields below are set after Awake has already run but before Start, so Init sees them.
	/// </summary>
	public static CrystalCaseManager CreateNPC(int npcNo)
	{
		if( inst != null )
		{
			GameObject.Destroy(inst.gameObject);
		}

		GameObject go = CommonApi.CreateUi(GameConstants.UI_ROOT_PATH, "ui/CrystalCase/CrystalCaseManager");
		inst = go.GetComponent<CrystalCaseManager>();

		//最初に表示される画面の遷移
		inst.m_createMode = CreateMode.CretateNpc;

		//True時のState
		inst.m_initAfterState = State.NpcMain;

		inst.m_npcNo = npcNo;

		return inst;
	}

	/// <summary>
	/// Same as CreateNPC, but with NPC number 0, which makes ReleaseCheck skip both NPC message
	/// paths.
	/// </summary>
	public static CrystalCaseManager CreateMainMenu()
	{
		if( inst != null )
		{
			GameObject.Destroy( inst.gameObject );
		}

		GameObject go = CommonApi.CreateUi(GameConstants.UI_ROOT_PATH, "ui/CrystalCase/CrystalCaseManager");
		inst = go.GetComponent<CrystalCaseManager>();

		//最初に表示される画面の遷移
		inst.m_createMode = CreateMode.CretateMain;

		//True時のState
		inst.m_initAfterState = State.MainMenuMain;

		//必要なのかはわからないけど、Init呼び出し時点でまだNPCNoに0が入っているので、明示的に0に
		inst.m_npcNo = 0;

		return inst;
	}

	/// <summary>
	/// Runs during instantiation, before the factory sets the mode. Because of that it only
	/// prepares state that is the same in every mode.
	/// </summary>
	void Awake()
	{
		m_useNewFilterSort = SortFilterUtil.IsEnableUseNewFilterSort(GameConstants.USE_NEW_SORT_FILTER_CRYSTAL_CASE);

		m_CatNameDic = new CompactDictionary<PullDownCategory, string>();
		m_CatNameDic.Add(PullDownCategory.ALL, StringTable.GetStringTable(StringTable.TableData.UISORT_CAT_NAME_ALL));
		m_CatNameDic.Add(PullDownCategory.WEAPON, StringTable.GetStringTable(StringTable.TableData.UISORT_CAT_NAME_WEAPON));
		m_CatNameDic.Add(PullDownCategory.ARMOR, StringTable.GetStringTable(StringTable.TableData.UISORT_CAT_NAME_ARMOR));
		m_CatNameDic.Add(PullDownCategory.SORT_FILTER, StringTable.GetStringTable(StringTable.TableData.UISORT_CAT_NAME_FILTER));

		m_expandItemUseTime = new DateTime();
	}

	/// <summary>
	/// The only Init call that passes true, so the unlock check and the first-open message happen
	/// only on first entry.
	/// </summary>
	void Start()
	{
		StartCoroutine(Init(
				()=>
				{
					inst.ChangeState( m_initAfterState );
				},
			true));
	}

	/// <summary>
	/// Destroys the sub-menus, which Init created separately from this object.
	/// </summary>
	void OnDestroy()
	{
		if( inst == this )
		{
			inst = null;
		}

		if( m_CrystalCaseSelectMenu != null )
		{
			GameObject.Destroy( m_CrystalCaseSelectMenu.gameObject );
		}

		if( m_CrystalCaseItemSelectMenu != null )
		{
			GameObject.Destroy( m_CrystalCaseItemSelectMenu.gameObject );
		}

		if( m_CrystalCaseItemRestoreMenu != null )
		{
			GameObject.Destroy( m_CrystalCaseItemRestoreMenu.gameObject );
		}

		// Undoes the hiding of the main UI that Init does in main-menu mode.
		if(m_createMode == CreateMode.CretateMain)
		{
			UIManager.MainUIVisible = true;
		}

		// Reports true unless the Close state set m_return to false.
		if( m_Result != null )
		{
			m_Result( m_return );
		}
	}

	/// <summary>
	/// Order matters here. The unlock check runs first, and on failure it enters Close and stops.
	/// The crystal list is fetched before OpenMessageCheck because that check reads
	/// CrystalItemList.Length. The connect dialog is removed while that message shows and then
	/// reopened. The sub-menus are created only when missing, so re-inits reuse them. dst runs
	/// last, so ChangeState always finds the menus built.
	/// </summary>
	private IEnumerator Init(Action dst, bool release_check)
	{
		//Mainだったらメインメニューを消す。他はNPC王冠だったり、ないこともあるので
		if( m_createMode == CreateMode.CretateMain)
		{
			UIManager.MainUIVisible = false;
		}

		//解放チェック
		if(release_check)
		{
			bool release = false;

			yield return ReleaseCheck((bool ret) =>
				{
					release = ret;    
				}
			);

			if(false == release)
			{
				ChangeState(State.Close);
				yield break;
			}
		}

		//通信スタート
		CommonUtilBase.CreateConnectDialog();

		//精霊結晶瓶リスト更新
		yield return GetCrystallizeItemList();

		//メッセージ確認
		if(release_check)
		{
			CommonUtilBase.DeleteConnectDialog();
			yield return OpenMessageCheck();
			CommonUtilBase.CreateConnectDialog();
		}

		//使用アイテムリスト個別Get
		yield return GetCostItemList();

		//使用アイテムリスト(倉庫)Get
		yield return GetCostItemListInWareHouse();

		//バフ計算取得
		yield return CommonApi.CrystalCaseGetAddStatusStart(
				(CrystalCaseGetAddStatusResponse obj) =>
				{
					m_addStatusPacket = obj;
				}
			);

		//キャラステータス取得
		yield return NetManager.inst.ExchangePacket<ChrStatResponsePacket>(
			(ChrStatResponsePacket obj) =>
			{
				m_chrStatPacket = obj;
			}
			, new ChrStatRequestPacket());

		//装備品ステータス取得
		yield return NetManager.inst.ExchangePacket<GetItemStatusInfoListResponse>(
			( GetItemStatusInfoListResponse obj ) =>
			{
				m_itemStatusListPacket = obj;
			}
			, new GetItemStatusListRequest());

		//通信待ち
		TimeSpan waitTime = m_expandItemUseTime.AddSeconds(3) - DateTime.Now;
		if(waitTime.TotalSeconds > 0)
		{
			float waitSec = Mathf.Min(3f, (float) waitTime.TotalSeconds);
			yield return new WaitForSeconds(waitSec);
		}

		//通信終了
		CommonUtilBase.DeleteConnectDialog();

		//精霊の結晶瓶
		if( m_CrystalCaseSelectMenu == null )
		{
			m_CrystalCaseSelectMenu = CrystalCaseSelectMenu.Create(
				(CrystalItemInfo obj) =>
				{
					m_selectCrystalItem = obj;
				}
			);
		}

		//精霊の結晶瓶にするアイテム選択
		if( m_CrystalCaseItemSelectMenu == null )
		{
			m_CrystalCaseItemSelectMenu = CrystalCaseItemSelectMenu.Create();
		}

		//結晶瓶から復元するアイテム選択
		if( m_CrystalCaseItemRestoreMenu == null )
		{
			m_CrystalCaseItemRestoreMenu = CrystalCaseItemRestoreMenu.Create();
		}

		//Action任せるよ
		dst();
	}

	/// <summary>
	/// Keeps an inventory item only when it is unlocked, has master data, is a rune item, is not
	/// equipped and is within the equip-level limit. Index counts only kept items. Example: [locked
	/// rune, rune A, non-rune, rune B] gives A index 1 and B index 2.
	/// </summary>
	IEnumerator GetCostItemList()
	{
		//クリア
		m_bagCostItemList.Clear();

		//そうび中
		EquipListResponsePacket eqListPacket = null;

		//インベントリのリストを取得
		InventoryListResponsePacket.Bag[] bagItemList = null;
		yield return CommonApi.GetInventoryItemListStart(
			(InventoryListResponsePacket list) =>
			{
				bagItemList = list.inBag;
			}
		);

		yield return CommonUtil.GetEquipList(
				(EquipListResponsePacket list) =>
				{
					eqListPacket = list;
				}
			);

		int index = 1;
		foreach(var bag in bagItemList)
		{
			if( bag.locked == true )
			{
				continue;
			}

			ItemElement itemElement = GlobalResources.instance.itemData.find(bag.itemNo);

			//Rune装備品以外だったら取り除く
			if(itemElement == null || itemElement.isRune == false)
			{
				continue;
			}

			//装備されてたら取り除く
			bool isEquip = (Array.FindIndex(
				eqListPacket.inEquipItemList, 
				(obj) => obj == bag.itemUniqueNo) >= 0) ? true : false;
			if(isEquip == true)
			{
				continue;
			}

			//装備Lvが制限値を超えていたら取り除く
			if(itemElement.equipLv > CrystalCaseUtil.GetCrystalCaseLimitEquipLv())
			{
				continue;
			}

			m_bagCostItemList.Add(new CostItemInfo(index, itemElement, bag, null, null));
			++index;
		}
	}

	/// <summary>
	/// Applies the same filters as GetCostItemList except the equipped check, which this method
	/// does not apply. Index numbering restarts at 1 for this list.
	/// </summary>
	IEnumerator GetCostItemListInWareHouse()
	{
		//倉庫から
		m_warehouseCostItemList.Clear();
		InventoryListResponsePacket.Bag[] warehouseList = null;
		yield return CommonApi.ListupGarageStart(
				(InventoryListResponsePacket.Bag[] list, int num) =>
				{
					warehouseList = list;
				}
			);

		int index = 1;
		foreach(var bag in warehouseList)
		{
			if(bag.locked == true)
			{
				continue;
			}

			ItemElement itemElement = GlobalResources.instance.itemData.find(bag.itemNo);

			//Rune装備品以外だったら取り除く
			if(itemElement == null || itemElement.isRune == false)
			{
				continue;
			}

			//装備Lvが制限値を超えていたら取り除く
			if(itemElement.equipLv > CrystalCaseUtil.GetCrystalCaseLimitEquipLv())
			{
				continue;
			}

			m_warehouseCostItemList.Add(new CostItemInfo(index, itemElement, bag, null, null));
			++index;
		}
	}

	/// <summary>
	/// When the callback yields no list, the method returns with the list left empty. Items with no
	/// master data are skipped without taking an index. Detail packets stay null here;
	/// GetItemUniqueInfo or GetItemUniqueInfoNotServer can supply them.
	/// </summary>
	IEnumerator GetCrystallizeItemList()
	{
		//クリア
		m_crystalItemList.Clear();

		InventoryListResponsePacket.Bag[] itemList = null;
		yield return CommonApi.ListupCrystalCaseStart(
				(InventoryListResponsePacket.Bag[] list, int cap) =>
				{
					itemList = list;
					m_crystalItemListCapacity = cap;
				}
			);

		if(itemList == null)
		{
			yield break;
		}

		//クリスタルアイテム用
		int index = 1;
		foreach(var item in itemList)
		{
			ItemElement ele = GlobalResources.instance.itemData.find(item.itemNo);
			if(ele == null)
			{
				continue;
			}

			m_crystalItemList.Add(new CrystalItemInfo(item.itemNo, index, ele, item, null, null));
			++index;
		}
	}

    /// <summary>
    /// Looks up the element from bag.itemNo when none is given. It then asks the server for weapon
    /// details, or for details of armor that is not a jewel. enable reports whether the kind is
    /// supported and is true even if the packet comes back null. dst is always called, with enable
    /// false and both packets null for other kinds.
    /// </summary>
    public IEnumerator GetItemUniqueInfo(
        Action<bool, ItemInfoWeaponResponsePacket, ItemInfoClothingResponsePacket> dst, 
        InventoryListResponsePacket.Bag bag, ItemElement ele = null)
	{
		bool enable = false;
		ItemInfoWeaponResponsePacket wep = null;
		ItemInfoClothingResponsePacket cloth = null;

		if(ele == null)
		{
			ele = GlobalResources.instance.itemData.find(bag.itemNo);
		}

		if(ele != null)
		{
			if(ele.isWeapon)
			{
				enable = true;

				//武器
				yield return CommonUtil.GetWeaponUniqueInfo(bag.itemUniqueNo,
					(long uniID, ItemInfoWeaponResponsePacket wepPacket) =>
					{
						wep = wepPacket;
					}
				);
			}
			else if(ele.isArmor && ele.isJewel == false)
			{
				enable = true;

				//プロテクター
				yield return CommonUtil.GetClothUniqueInfo(bag.itemUniqueNo,
					(long uniID, ItemInfoClothingResponsePacket clothPacket) =>
					{
						cloth = clothPacket;
					}
				);
			}
		}

		dst(enable, wep, cloth);
	}

	/// <summary>
	/// Same classification as GetItemUniqueInfo, but the packets are built locally from the bag
	/// with no server round trip. The bag is passed by ref to the weapon helper, so any change it
	/// makes lands on this method's own copy of the struct, not on the caller's.
	/// </summary>
	public void GetItemUniqueInfoNotServer(
        Action<bool, ItemInfoWeaponResponsePacket, ItemInfoClothingResponsePacket> dst,
		InventoryListResponsePacket.Bag bag, ItemElement ele = null)

	{
		bool enable = false;
		ItemInfoWeaponResponsePacket wep = null;
		ItemInfoClothingResponsePacket cloth = null;

		if(ele == null)
		{
			ele = GlobalResources.instance.itemData.find(bag.itemNo);
		}

		if(ele != null)
		{
			if(ele.isWeapon)
			{
				enable = true;
				wep = CommonUtil.GetDisguiseWeaponUniquePacket(ref bag);
			}
			else if(ele.isArmor && ele.isJewel == false)
			{
				enable = true;
				cloth = CommonUtil.GetDisguiseClothUniquePacket(bag);
			}
		}

		dst(enable, wep, cloth);
	}

	/// <summary>
	/// ret turns false only when CrystalCaseEnableCheck fails. The message shown then depends on
	/// the mode. Each wait loop yields until the window object is destroyed. When the feature is
	/// unlocked, only NPC mode with an NPC number above 0 shows a message. dst gets the result
	/// after any window closes.
	/// </summary>
	public IEnumerator ReleaseCheck(Action<bool> dst)
	{
		bool ret = true;
		// The null-conditional makes npcName null when no NPC matches, such as number 0 in
		// main-menu mode.
		string npcName = GlobalResources.instance.npcData.find(m_npcNo)?.name;

		if(false == CrystalCaseUtil.CrystalCaseEnableCheck())
		{

			ret = false;

			if(m_createMode == CreateMode.CretateNpc && m_npcNo > 0)
			{
				//Mainメニュー以外でのリリース条件未達
				UGUI.PagedMessageWindow message = UGUI.PagedMessageWindow.Create(null, 0f);
				message.SetMessageInfo(GlobalResources.instance.npcTextData.GetText(m_npcNo, TEXT_LOCK_UI), npcName);
				while(message){ yield return null; }
			}
			else if(m_createMode == CreateMode.CretateMain)
			{
				//対象NPCなしでのリリース条件未達.釜
				OkWindowExec okw_item = OkWindowExec.Create( (res) =>
				{
				}, StringTable.GetStringTable( StringTable.TableData.CRYSTALCASE_RELEASE_LOCK_TITLE ), string.Format( StringTable.GetStringTable( StringTable.TableData.CRYSTALCASE_RELEASE_LV_MSG ), CrystalCaseUtil.GetCrystalCaseReleaseLv() ));

				while( okw_item ){ yield return null; }
			}
			else if(m_createMode == CreateMode.CretateItemUse)
			{
				//クリスタルアイテム使用時.釜
				string msg = string.Empty;
				msg += StringTable.GetStringTable(StringTable.TableData.CRYSTALCASE_ITEMUSE_LOCK_MSG);
				msg += "\n\n";
				msg += string.Format( StringTable.GetStringTable( StringTable.TableData.CRYSTALCASE_RELEASE_LV_MSG ), CrystalCaseUtil.GetCrystalCaseReleaseLv());

				var win = OkWindowExec.Create( ( res ) =>
				{
				}, StringTable.GetStringTable( StringTable.TableData.COMMON_CONFIRM ), msg);

				while( win ){ yield return null; }
			}
		}
		else if(m_createMode == CreateMode.CretateNpc && m_npcNo > 0)
		{
			//Mainメニュー以外でのリリース条件突破
			UGUI.PagedMessageWindow message = UGUI.PagedMessageWindow.Create(null, 0f);
			message.SetMessageInfo(GlobalResources.instance.npcTextData.GetText(m_npcNo, TEXT_UNLOCK_UI), npcName);
			while(message){ yield return null; }
		}

		dst(ret);
	}

	public IEnumerator OpenMessageCheck()
	{
		// -1 is the default meaning "flag never written" for this player.
		int open_msg = PlayerPrefs.GetInt(CRYSTALCASE_OPEN_MSG + PlayerController.inst.fieldPlayer.playerNo, -1);
		if(open_msg == -1)
		{
			//一回きり
			PlayerPrefs.SetInt( CRYSTALCASE_OPEN_MSG + PlayerController.inst.fieldPlayer.playerNo, 1);

			if(CrystalItemList.Length <= 0)
			{
				OkWindowExec okw =OkWindowExec.CreateLabelScrollMenu( ( res ) =>
				{
				}, StringTable.GetStringTable( StringTable.TableData.CRYSTALCASE_OPEN_TITLE ), "\n" + StringTable.GetStringTable( StringTable.TableData.CRYSTALCASE_OPEN_MSG ) + "\n\n");

				while( okw ){ yield return null; }
			}
		}
	}

	/// <summary>
	/// Needs m_addStatusPacket, which Init loads. The HP, MP, attack, magic attack and defense
	/// block is always written. The five base stats are appended only when positive. A trailing
	/// blank line is added only when none of them was. Example: add_str 5 and the rest 0 gives one
	/// extra line, the STR label followed by "+5".
	/// </summary>
	public string GetTotalAddStatusString()
	{
		string ret;
		const string key = "+";

		//スキル用ステータス
		ret = string.Format(
			"\n{0}\n" +
			StringTable.GetStringTable(StringTable.TableData.UISTATUS_HP) + key + "{1}\n" +
			StringTable.GetStringTable(StringTable.TableData.UISTATUS_MP) + key + "{2}\n" +
			StringTable.GetStringTable(StringTable.TableData.UISTATUS_ATTACK) + key + "{3}~" + key + "{4}\n" +
			StringTable.GetStringTable(StringTable.TableData.UISTATUS_MEATK) + key + "{5}~" + key + "{6}\n" +
			StringTable.GetStringTable(StringTable.TableData.UISTATUS_DEF) + key + "{7}\n" +
			StringTable.GetStringTable(StringTable.TableData.UISTATUS_DEF_M) + key + "{8}\n",
			StringTable.GetStringTable(StringTable.TableData.CRYSTALCASE_TOTAL_ADD_STATUS),
			m_addStatusPacket.add_mhp,
			m_addStatusPacket.add_msp,

			m_addStatusPacket.add_min_atk, 
			m_addStatusPacket.add_max_atk,

			m_addStatusPacket.add_min_matk,
			m_addStatusPacket.add_max_matk,

			m_addStatusPacket.add_def,
			m_addStatusPacket.add_mdef
		);
		bool add_all_ok = true;

		//基礎能力値
		if(m_addStatusPacket.add_str > 0)
		{
			ret += string.Format(
				StringTable.GetStringTable(StringTable.TableData.UISTATUS_STR) + key + "{0}\n",
				m_addStatusPacket.add_str);
			add_all_ok = false;
		}

		if(m_addStatusPacket.add_vit > 0)
		{
			ret += string.Format(
				StringTable.GetStringTable(StringTable.TableData.UISTATUS_VIT) + key + "{0}\n",
				m_addStatusPacket.add_vit);
			add_all_ok = false;
		}

		if(m_addStatusPacket.add_int > 0)
		{
			ret += string.Format(
				StringTable.GetStringTable(StringTable.TableData.UISTATUS_INT) + key + "{0}\n",
				m_addStatusPacket.add_int);
			add_all_ok = false;
		}

		if(m_addStatusPacket.add_men > 0)
		{
			ret += string.Format(
				StringTable.GetStringTable(StringTable.TableData.UISTATUS_H_MEN) + key + "{0}\n",
				m_addStatusPacket.add_men);
			add_all_ok = false;
		}

		if(m_addStatusPacket.add_dex > 0)
		{
			ret += string.Format(
				StringTable.GetStringTable(StringTable.TableData.UISTATUS_DEX) + key + "{0}\n",
				m_addStatusPacket.add_dex);
			add_all_ok = false;
		}

		if(add_all_ok)
		{
			ret += "\n";
		}

		return ret;
	}

	/// <summary>
	/// The five base stats are always listed. "+0;-0" prints 3 as "+3" and -2 as "-2", and zero
	/// takes the first section, giving "+0". The rarer bonuses appear only when nonzero. perFormat
	/// multiplies by 100: 0.125 prints as "+12.5%" and -0.05 as "-5%". The trailing blank line is
	/// added only when no rare bonus was listed.
	/// </summary>
	public string GetSoulGemTotalAddStatusString()
	{
		const string perFormat = "+#0.###%;-#0.###%;+0%";

		//精霊の結晶瓶使用時のみ
		string ret = string.Format("\n{0}\n", StringTable.GetStringTable(StringTable.TableData.CRYSTALCASE_SOULGEM_EFFECT));
		bool add_all_ok = true;

		//基礎能力値
		ret += string.Format(StringTable.GetStringTable(StringTable.TableData.UISTATUS_STR) + "{0}\n", 
			m_addStatusPacket.soulgem_add_str.ToString("+0;-0"));

		ret += string.Format(StringTable.GetStringTable(StringTable.TableData.UISTATUS_VIT) + "{0}\n", 
			m_addStatusPacket.soulgem_add_vit.ToString("+0;-0"));

		ret += string.Format(StringTable.GetStringTable(StringTable.TableData.UISTATUS_INT) + "{0}\n", 
			m_addStatusPacket.soulgem_add_int.ToString("+0;-0"));

		ret += string.Format(StringTable.GetStringTable(StringTable.TableData.UISTATUS_H_MEN) + "{0}\n", 
			m_addStatusPacket.soulgem_add_men.ToString("+0;-0"));

		ret += string.Format(StringTable.GetStringTable(StringTable.TableData.UISTATUS_DEX) + "{0}\n", 
			m_addStatusPacket.soulgem_add_dex.ToString("+0;-0"));

		//低頻度のモノ
		if(m_addStatusPacket.soulgem_add_weapon_critical != 0.0f)
		{
			ret += string.Format("{0}{1}\n",
				StringTable.GetStringTable(StringTable.TableData.BUFF_WEAPON_CRITICAL), 
				m_addStatusPacket.soulgem_add_weapon_critical.ToString(perFormat));
			add_all_ok = false;
		}
		if(m_addStatusPacket.soulgem_add_protector_critical != 0.0f)
		{
			ret += string.Format("{0}{1}\n",
				StringTable.GetStringTable(StringTable.TableData.BUFF_PROTECTOR_CRITICAL), 
				m_addStatusPacket.soulgem_add_protector_critical.ToString(perFormat));
			add_all_ok = false;
		}
		if(m_addStatusPacket.soulgem_add_gem_dmg_player_rate != 0.0f)
		{
			ret += string.Format("{0}{1}\n",
				StringTable.GetStringTable(StringTable.TableData.BUFF_GEM_DMG_PLAYER_RATE), 
				m_addStatusPacket.soulgem_add_gem_dmg_player_rate.ToString(perFormat));
			add_all_ok = false;
		}
		if(m_addStatusPacket.soulgem_add_gem_dmg_mob_rate != 0.0f)
		{
			ret += string.Format("{0}{1}\n",
				StringTable.GetStringTable(StringTable.TableData.BUFF_GEM_DMG_MOB_RATE), 
				m_addStatusPacket.soulgem_add_gem_dmg_mob_rate.ToString(perFormat));
			add_all_ok = false;
		}
		if(m_addStatusPacket.soulgem_add_move_speed_rate != 0.0f)
		{
			ret += string.Format("{0}{1}\n",
				StringTable.GetStringTable(StringTable.TableData.BUFF_MOVESPEED_RATE), 
				m_addStatusPacket.soulgem_add_move_speed_rate.ToString(perFormat));
			add_all_ok = false;
		}
		if(m_addStatusPacket.soulgem_add_cool_speed_rate != 0.0f)
		{
			ret += string.Format("{0}{1}\n",
				StringTable.GetStringTable(StringTable.TableData.BUFF_COOLTIME_REDUCE_RATE), 
				m_addStatusPacket.soulgem_add_cool_speed_rate.ToString(perFormat));
			add_all_ok = false;
		}
		if(m_addStatusPacket.soulgem_add_bag_weight_limit != 0)
		{
			ret += string.Format("{0}{1}\n",
				StringTable.GetStringTable(StringTable.TableData.BUFF_BAG_WEIGHT_LIMIT), 
				m_addStatusPacket.soulgem_add_bag_weight_limit.ToString("+0;-0"));
			add_all_ok = false;
		}
		if(m_addStatusPacket.soulgem_add_exp_rate != 0.0f)
		{
			ret += string.Format("{0}{1}\n",
				StringTable.GetStringTable(StringTable.TableData.BUFF_EX_RATE), 
				m_addStatusPacket.soulgem_add_exp_rate.ToString(perFormat));
			add_all_ok = false;
		}
		if(m_addStatusPacket.soulgem_add_jexp_rate != 0.0f)
		{
			ret += string.Format("{0}{1}\n",
				StringTable.GetStringTable(StringTable.TableData.BUFF_J_EX_RATE), 
				m_addStatusPacket.soulgem_add_jexp_rate.ToString(perFormat));
			add_all_ok = false;
		}
		if(m_addStatusPacket.soulgem_add_drop_rate != 0.0f)
		{
			ret += string.Format("{0}{1}\n",
				StringTable.GetStringTable(StringTable.TableData.BUFF_DROP_RATE), 
				m_addStatusPacket.soulgem_add_drop_rate.ToString(perFormat));
			add_all_ok = false;
		}


		if(add_all_ok)
		{
			ret += "\n";
		}

		return ret;
	}

	/// <summary>
	/// isBag picks the bag list or the warehouse list. Works on a copy, so the stored list keeps
	/// its order. It drops kinds the settings filter out and wraps each item with its Index and
	/// element for SortFilterUtil. After sorting it unwraps the items through metaData in the new
	/// order.
	/// </summary>
	public CostItemInfo[] CreateBagCostItemFilterList(ItemSortFilterWindow.SortFilterSettings settings, bool isBag)
	{
		List<CostItemInfo> tmp = new List<CostItemInfo>(
			isBag ? m_bagCostItemList : m_warehouseCostItemList);

		//絞込み
		tmp.RemoveAll(
			(info) => 
			{
				return !(settings.isEnableItemKindFilter(info.ItemElement));
			}
		);

		//共通構造作成
		List<SortFilterUtil.SortItemInfo> tmp_item_info = new List<SortFilterUtil.SortItemInfo>();
		foreach(CostItemInfo info in tmp)
		{
			tmp_item_info.Add(new SortFilterUtil.SortItemInfo(info.Index, info.ItemElement, info));
		}

		//ソート
		SortFilterUtil.ExecItemSort(ref tmp_item_info, settings.SortMode);

		//新リストにキャストしてCopy
		tmp.Clear();
		foreach(SortFilterUtil.SortItemInfo info in tmp_item_info)
		{
			CostItemInfo metaInfo = info.metaData as CostItemInfo;
			if(metaInfo != null)
			{
				tmp.Add(metaInfo);
			}
		}

		//あとは通常のリストの引き渡し
		return tmp.ToArray();
	}

	/// <summary>
	/// Same filter, sort and unwrap pipeline as CreateBagCostItemFilterList, applied to a copy of
	/// the crystal case list.
	/// </summary>
	public CrystalItemInfo[] CreateCrystalItemFilterList(ItemSortFilterWindow.SortFilterSettings settings)
	{
		List<CrystalItemInfo> tmp = new List<CrystalItemInfo>(m_crystalItemList);

		//絞込み
		tmp.RemoveAll(
			(info) => 
			{
				return !(settings.isEnableItemKindFilter(info.ItemElement));
			}
		);

		//共通構造作成
		List<SortFilterUtil.SortItemInfo> tmp_item_info = new List<SortFilterUtil.SortItemInfo>();
		foreach(CrystalItemInfo info in tmp)
		{
			tmp_item_info.Add(new SortFilterUtil.SortItemInfo(info.Index, info.ItemElement, info));
		}

		//ソート
		SortFilterUtil.ExecItemSort(ref tmp_item_info, settings.SortMode);

		//新リストにキャストしてCopy
		tmp.Clear();
		foreach(SortFilterUtil.SortItemInfo info in tmp_item_info)
		{
			CrystalItemInfo metaInfo = info.metaData as CrystalItemInfo;
			if(metaInfo != null)
			{
				tmp.Add(metaInfo);
			}
		}

		//あとは通常のリストの引き渡し
		return tmp.ToArray();
	}

	/// <summary>
	/// Set by the ReInit select states and passed to the next InitInfo call, then reset so a later
	/// plain entry passes false.
	/// </summary>
	bool isReInitCrystal = false;
	bool isReInitRestore = false;

	/// <summary>
	/// Precondition: the three sub-menus exist, which holds once Init has reached dst. Each display
	/// state activates one menu and hides the other two before starting that menu's InitInfo
	/// coroutine.
	/// </summary>
	public void ChangeState( State state )
	{
		switch( state )
		{
			case State.None:
			{
				m_CrystalCaseSelectMenu.gameObject.SetActive( false );
				m_CrystalCaseItemSelectMenu.gameObject.SetActive( false );
				m_CrystalCaseItemRestoreMenu.gameObject.SetActive( false );
			}
			break;

			case State.NpcMain:
			case State.MainMenuMain:
			{
				m_CrystalCaseSelectMenu.gameObject.SetActive( true );
				m_CrystalCaseItemRestoreMenu.gameObject.SetActive( false );
				m_CrystalCaseItemSelectMenu.gameObject.SetActive( false );

				if(state == State.NpcMain)
				{
					StartCoroutine( m_CrystalCaseSelectMenu.InitInfo(CrystalCaseSelectMenu.MenuMode.Npc) );
				}
				else if(state == State.MainMenuMain)
				{
					StartCoroutine( m_CrystalCaseSelectMenu.InitInfo(CrystalCaseSelectMenu.MenuMode.Main) );
				}
			}
			break;

			case State.NpcCrystallizeItemSelect:
			{
				m_CrystalCaseSelectMenu.gameObject.SetActive( false );
				m_CrystalCaseItemRestoreMenu.gameObject.SetActive( false );
				m_CrystalCaseItemSelectMenu.gameObject.SetActive( true );
				StartCoroutine( m_CrystalCaseItemSelectMenu.InitInfo( isReInitCrystal ) );
				isReInitCrystal = false;
			}
			break;

			case State.NpcRestoreItemSelect:
			{
				m_CrystalCaseSelectMenu.gameObject.SetActive(false);
				m_CrystalCaseItemSelectMenu.gameObject.SetActive(false);
				m_CrystalCaseItemRestoreMenu.gameObject.SetActive(true);
				StartCoroutine(m_CrystalCaseItemRestoreMenu.InitInfo(isReInitRestore));
				isReInitRestore = false;
			}
			break;

			//通信待ち前提
			case State.ReInitNpcMain:
			case State.ReInitMainMenuMain:
			{
				m_CrystalCaseSelectMenu.gameObject.SetActive(false);
				m_CrystalCaseItemRestoreMenu.gameObject.SetActive(false);
				m_CrystalCaseItemSelectMenu.gameObject.SetActive(false);

				if(state == State.ReInitNpcMain)
				{
					m_initAfterState = State.NpcMain;
				}
				else if(state == State.ReInitMainMenuMain)
				{
					m_initAfterState = State.MainMenuMain;
				}

				StartCoroutine(Init(
						()=>
						{
							inst.ChangeState( m_initAfterState );
						}
						,false));
			}
			break;

			//通信待ち前提
			case State.ReInitNpcCrystallizeItemSelect:
			case State.ReInitNpcRestoreItemSelect:
			{
				if(state == State.ReInitNpcCrystallizeItemSelect)
				{
					isReInitCrystal = true;
					m_initAfterState = State.NpcCrystallizeItemSelect;
				}
				else if(state == State.ReInitNpcRestoreItemSelect)
				{
					isReInitRestore = true;
					m_initAfterState = State.NpcRestoreItemSelect;
				}

				StartCoroutine(Init(
						()=>
						{
							inst.ChangeState( m_initAfterState );
						}
						,false));
			}
			break;

			// m_return false is what OnDestroy reports through m_Result. Init also uses this state
			// when the unlock check fails.
			case State.Close:
				{
					CommonApi.ActionInspectionNotifyStart();
			
					m_return = false;
					Destroy( gameObject );
				}
				break;

			//使用時はm_returnをtureのままに
			case State.UseItemClose:
				{
					m_return = true;
					Destroy( gameObject );
				}
				break;
		}
	}
}
