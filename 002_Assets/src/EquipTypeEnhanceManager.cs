/*
 * Runs the equipment type-enhancement screen as a single live instance. It loads bag, garage,
 * money and equipped-item data from the server, wraps each equip slot in an EquipItemInfo, and
 * switches among three menu panels. Init must finish before ChangeState is used, because it fills
 * the lists and creates the menus that the states touch. The item-select and type-select menus
 * report their choices through callbacks that set m_selectParts and m_selectTypeEnhanceEle.
 * SelectEquipItem and the cost helpers read those fields, and the menus reach them through inst.
 * ReInit repeats the whole load before returning to item selection.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class EquipTypeEnhanceManager : MonoBehaviour
{
    /// <summary>
    /// Set by Create and cleared in OnDestroy only while it still points at the object being
    /// destroyed.
    /// </summary>
    public static EquipTypeEnhanceManager inst;

    /// <summary>
    /// Divisor for the money cost: an item whose master cost is 1500 costs 750 to enhance, and
    /// integer division drops remainders, so 1501 also gives 750.
    /// </summary>
    private readonly int COST_DIVISION_INDEX = 2;

    public enum State
    {
        None,
        EquipItemSelect,
        EnhanceTypeSelect,
        Confirm,
        ReInit,
        Close,
    }

    /// <summary>
    /// Snapshot of one equip slot: the bag entry plus whichever detail packet fits the item kind.
    /// All three null means the slot holds nothing that can be enhanced.
    /// </summary>
    public class EquipItemInfo
    {
        public EquipItemInfo()
        {
            this.Bag = null;
            this.WeaponInfo = null;
            this.ClothInfo = null;
            this.EquipParts = 0;
        }

        /// <summary>
        /// Leaves EquipParts at its default value; Init sets it afterwards from the slot index.
        /// </summary>
        public EquipItemInfo(InventoryListResponsePacket.Bag? Bag, ItemInfoWeaponResponsePacket WeaponInfo, ItemInfoClothingResponsePacket ClothInfo)
        {
            this.Bag = Bag;
            this.WeaponInfo = WeaponInfo;
            this.ClothInfo = ClothInfo;
        }

        public bool isEmpty
        {
            get
            {
                return !Bag.HasValue && WeaponInfo == null && ClothInfo == null;
            }
        }

        /// <summary>
        /// isEmpty is checked first so Bag.Value is read only when something is present. Objects
        /// built by GetEquipItemInfo have a null Bag only when both packets are null too. Only
        /// items whose monster_type is 0 count as enhanceable.
        /// </summary>
        public bool isTypeEnhanceEnable
        {
            get
            {
                return !isEmpty && Bag.Value.monster_type == 0;
            }
        }

        public InventoryListResponsePacket.Bag? Bag { get; set; }

        public ItemInfoWeaponResponsePacket WeaponInfo { get; set; }

        public ItemInfoClothingResponsePacket ClothInfo { get; set; }

        public EquipListResponsePacket.EquipParts EquipParts { get; set; }
    }

    private EquipTypeEnhanceItemSelectMenu m_EnhanceItemSelectMenu;
    private EquipTypeEnhanceTypeSelectMenu m_EnhanceTypeSelectMenu;
    private EquipTypeEnhanceConfirmMenu m_EquipTypeEnhanceConfirmMenu;

    private EquipListResponsePacket m_EqListPacket;
    private InventoryListResponsePacket.Bag[] m_BagItemList;
    private InventoryListResponsePacket.Bag[] m_GarageItemList;
    private int m_MyMoney;
    private EquipItemInfo[] m_equipItemList;
    private EquipListResponsePacket.EquipParts m_selectParts;
    private ItemTypeEnhanceElement m_selectTypeEnhanceEle;

    public EquipItemInfo[] EquipItemList { get { return m_equipItemList; } }

    /// <summary>
    /// Relies on m_equipItemList being indexed by EquipParts value, as Init arranges. It is valid
    /// only after Init has run and after the item menu has reported a slot.
    /// </summary>
    public EquipItemInfo SelectEquipItem { get { return m_equipItemList[(int)m_selectParts]; } }

    public int MyMoney { get { return m_MyMoney; } }

    public ItemTypeEnhanceElement SelectTypeEnhanceEle { get { return m_selectTypeEnhanceEle; } }

    /// <summary>
    /// Any previous manager is destroyed before the prefab is instantiated, so only the newest one
    /// is reachable through inst.
    /// </summary>
    public static EquipTypeEnhanceManager Create()
    {
        if (inst != null)
        {
            Destroy(inst.gameObject);
        }

        GameObject manager = CommonApiBase.CreateUi(GameConstants.UI_ROOT_PATH, "ui/EquipTypeEnhanceMenu/EquipTypeEnhanceManager");
        inst = manager.GetComponent<EquipTypeEnhanceManager>();
        return inst;
    }

    void Start()
    {
        // Item selection opens only after the data load and menu creation in Init are done.
        StartCoroutine(Init(() =>
        {
            inst.ChangeState(State.EquipItemSelect);
        }));
    }

    void OnDestroy()
    {
        // Destroy is deferred, so when Create replaces the manager, this runs after inst already
        // names the new one; the check keeps that reference intact.
        if (inst == this)
        {
            inst = null;
        }
        // The three menus are destroyed with the manager, so the Close state also tears them down.
        Destroy(m_EnhanceItemSelectMenu.gameObject);
        Destroy(m_EnhanceTypeSelectMenu.gameObject);
        Destroy(m_EquipTypeEnhanceConfirmMenu.gameObject);
    }

    private IEnumerator Init(Action dst)
    {
        // The connect dialog stays up through every request until the per-slot lookups end. The
        // bag list is loaded first because GetEquipItemInfo searches m_BagItemList.
        CommonUtilBase.CreateConnectDialog();
        yield return CommonApi.GetInventoryItemListStart((list) => { m_BagItemList = list.inBag; });
        yield return CommonApi.ListupGarageStart((arg1, arg2) => { m_GarageItemList = arg1; });
        yield return NetManager.inst.ExchangePacket<ChrStatResponsePacket>((obj) => { m_MyMoney = obj.inHaveMoney; }, new ChrStatRequestPacket());

        yield return CommonUtil.GetEquipList((list) => { m_EqListPacket = list; });
        // One entry per server equip slot; slot index i becomes EquipParts value i.
        m_equipItemList = new EquipItemInfo[m_EqListPacket.inEquipItemList.Length];
        for (int i = 0; i < m_equipItemList.Length; i++)
        {
            // The nested coroutine calls back before the loop advances, so the captured i still
            // names the current slot.
            yield return GetEquipItemInfo((obj) => {
                obj.EquipParts = (EquipListResponsePacket.EquipParts)i;
                m_equipItemList[i] = obj;
            }, m_EqListPacket.inEquipItemList[i]);
        }
        CommonUtilBase.DeleteConnectDialog();

        // Menus are created only once; on ReInit the existing ones are kept and only the data is
        // reloaded.
        if (m_EnhanceItemSelectMenu == null)
        {
            m_EnhanceItemSelectMenu = EquipTypeEnhanceItemSelectMenu.Create((obj) => { m_selectParts = obj; });
        }


        if (m_EnhanceTypeSelectMenu == null)
        {
            m_EnhanceTypeSelectMenu = EquipTypeEnhanceTypeSelectMenu.Create((obj) => { m_selectTypeEnhanceEle = obj; });
        }

        if (m_EquipTypeEnhanceConfirmMenu == null)
        {
            m_EquipTypeEnhanceConfirmMenu = EquipTypeEnhanceConfirmMenu.Create();
        }

        // The continuation runs only after all data and all three menus exist.
        dst();
    }

    /// <summary>
    /// Collects every stack from both bag and garage whose item number matches the cost item; an
    /// empty list means none are held. Several stacks of the same item appear separately, and the
    /// caller sums their counts.
    /// </summary>
    public List<InventoryListResponsePacket.Bag> FindItem(TypeEnhanceCostItemInfo cost_item)
    {
        List<InventoryListResponsePacket.Bag> findList = new List<InventoryListResponsePacket.Bag>();

        foreach (var item in m_BagItemList)
        {
            if (item.itemNo == cost_item.id)
            {
                findList.Add(item);
            }
        }
        foreach (var item in m_GarageItemList)
        {
            if (item.itemNo == cost_item.id)
            {
                findList.Add(item);
            }
        }
        return findList;
    }

    public string GetCostMoneyString()
    {
        string ret_str = string.Empty;
        int cost_money = GetCostMoney();
        // Uses the [FFFFFF] tag when MyMoney covers the cost and [FF0000] otherwise, followed by
        // the amount and G; a cost of 750 with 500 held gives [FF0000]750G.
        ret_str = string.Format("{0}{1}G",isEnableCostMoney() ? "[FFFFFF]" : "[FF0000]", cost_money);
        return ret_str;
    }

    public bool isEnableCostMoney()
    {
        return MyMoney >= GetCostMoney();
    }

    /// <summary>
    /// Reads the selected slot's Bag.Value, so a slot must have been chosen and must hold an item.
    /// An item missing from master data costs 0.
    /// </summary>
    private int GetCostMoney()
    {
        ItemElement itemEle = GlobalResources.instance.itemData.find(SelectEquipItem.Bag.Value.itemNo);
        int cost = 0;
        if (itemEle != null)
        {
            cost = itemEle.cost / COST_DIVISION_INDEX;

        }
        return cost;
    }

    /// <summary>
    /// Builds the material lines for up to three cost entries and reports whether every listed
    /// entry is covered. Entries with num 0 or less, or whose id is not in master data, are skipped
    /// and do not affect the result, so an element with no valid entries returns true with empty
    /// text. A null element returns false with both texts cleared.
    /// </summary>
    public bool GetCostItemString(ItemTypeEnhanceElement typeEnhanceEle, ref string desc_text, ref string count_text)
    {
        bool flg = true;
        if (typeEnhanceEle != null)
        {
            var cost_list = new TypeEnhanceCostItemInfo[] { typeEnhanceEle.cost_item1, typeEnhanceEle.cost_item2, typeEnhanceEle.cost_item3 };
            string desc_string = string.Empty;
            string count_string = string.Empty;
            bool is_first = true;
            foreach (var cost_data in cost_list)
            {
                if (cost_data.num > 0)
                {
                    var itemEle = GlobalResources.instance.itemData.find(cost_data.id);
                    if (itemEle != null)
                    {
                        List<InventoryListResponsePacket.Bag> findList = FindItem(cost_data);
                        string colorString = string.Empty;
                        int find_count = 0;
                        // Example: needing 3 while holding stacks of 2 and 2 gives find_count 4,
                        // so the line uses the [FFFFFF] tag and the flag stays true.
                        for (int i = 0; i < findList.Count; ++i)
                        {
                            find_count += findList[i].itemCount;
                        }
                        colorString = find_count < cost_data.num ? "[FF0000]" : "[FFFFFF]";
                        // Lines after the first get a newline so the desc and count texts line up
                        // row by row; desc shows name x required, and count shows the held total.
                        desc_string += string.Format("{0}{1}{2}x{3}", is_first ? string.Empty : "\n", colorString, itemEle.jpName, cost_data.num);
                        count_string += string.Format("{0}{1}{2}", is_first ? string.Empty : "\n", colorString, find_count);
                        is_first = false;
                        // Once one entry falls short, the result stays false for the remaining
                        // entries.
                        if (flg)
                        {
                            flg = (find_count >= cost_data.num);
                        }
                    }
                }
            }
            count_text = count_string;
            desc_text = desc_string;
        }
        else
        {
            flg = false;
            count_text = string.Empty;
            desc_text = string.Empty;
        }
        return flg;
    }

    /// <summary>
    /// Searches only the bag, not the garage, and returns null when no entry has that unique
    /// number.
    /// </summary>
    public InventoryListResponsePacket.Bag? FindBagItemUnqNo(long uid)
    {
        int idx = Array.FindIndex(m_BagItemList, (obj) => obj.itemUniqueNo == uid);
        if (idx >= 0)
        {
            return m_BagItemList[idx];
        }
        else
        {
            return null;
        }
    }

    /// <summary>
    /// Maps an equipped unique number to an EquipItemInfo and calls dst once on each path. A number
    /// not found in the bag yields an empty info. Weapons get the weapon detail packet, and armor
    /// that is neither accessory nor jewel gets the clothing packet. Anything else becomes an empty
    /// info, so that slot cannot be enhanced.
    /// </summary>
    private IEnumerator GetEquipItemInfo(Action<EquipItemInfo> dst,long uid)
    {
        InventoryListResponsePacket.Bag? bag = FindBagItemUnqNo(uid);
        if (!bag.HasValue)
        {
            dst(new EquipItemInfo());
            yield break;
        }

        ItemInfoWeaponResponsePacket weaponinfo = null;
        ItemInfoClothingResponsePacket clothinfo = null;

        ItemElement item = GlobalResources.instance.itemData.find(bag.Value.itemNo);
        if (item.isWeapon)
        {
            weaponinfo = CommonUtil.GetDisguiseWeaponUniquePacket(bag.Value);
        }
        else if (item.isArmor && !item.isAccessory && !item.isJewel)
        {
            clothinfo = CommonUtil.GetDisguiseClothUniquePacket(bag.Value);
        }
        else
        {
            //　装備品ではないアイテムなどの場合
            bag = null;
            weaponinfo = null;
            clothinfo = null;
        }

        dst(new EquipItemInfo(bag, weaponinfo, clothinfo));


    }

    /// <summary>
    /// Each visible state shows exactly one menu and starts that menu's InitInfo on this manager.
    /// Every branch touches the menus, so this must be called only after Init has created them.
    /// </summary>
    public void ChangeState(State state)
    {
        switch(state)
        {
            case State.None:
                m_EnhanceItemSelectMenu.gameObject.SetActive(false);
                m_EnhanceTypeSelectMenu.gameObject.SetActive(false);
                m_EquipTypeEnhanceConfirmMenu.gameObject.SetActive(false);
                break;
            case State.EquipItemSelect:
                m_EnhanceItemSelectMenu.gameObject.SetActive(true);
                m_EnhanceTypeSelectMenu.gameObject.SetActive(false);
                m_EquipTypeEnhanceConfirmMenu.gameObject.SetActive(false);
                StartCoroutine(m_EnhanceItemSelectMenu.InitInfo());
                break;
            case State.EnhanceTypeSelect:
                m_EnhanceItemSelectMenu.gameObject.SetActive(false);
                m_EnhanceTypeSelectMenu.gameObject.SetActive(true);
                m_EquipTypeEnhanceConfirmMenu.gameObject.SetActive(false);
                StartCoroutine(m_EnhanceTypeSelectMenu.InitInfo());
                break;
            case State.Confirm:
                m_EnhanceItemSelectMenu.gameObject.SetActive(false);
                m_EnhanceTypeSelectMenu.gameObject.SetActive(false);
                m_EquipTypeEnhanceConfirmMenu.gameObject.SetActive(true);
                StartCoroutine(m_EquipTypeEnhanceConfirmMenu.InitInfo());
                break;
            // Hides every menu, reloads all server data through Init, and then returns to item
            // selection.
            case State.ReInit:
                m_EnhanceItemSelectMenu.gameObject.SetActive(false);
                m_EnhanceTypeSelectMenu.gameObject.SetActive(false);
                m_EquipTypeEnhanceConfirmMenu.gameObject.SetActive(false);
                StartCoroutine(Init(() =>
                {
                    inst.ChangeState(State.EquipItemSelect);
                }));
                break;
            // Destroying the manager also destroys the three menus through OnDestroy, and the
            // upgrade select menu is then opened in its place.
            case State.Close:
                Destroy(this.gameObject);
                CommonApiBase.CreateUi(GameConstants.UI_ROOT_PATH, "ui/EquipEvolutionMenu/UpgradeUISelectMenu", false);
                break;
            default:
                break;
        }
    }

}
