/*
 * Runs the three-step avatar recycle flow: choose a base avatar, choose material avatars, then
 * confirm. Start first gathers the player's unlocked avatars from the warehouse and the bag,
 * leaving out bag avatars that are equipped, and then opens the base selection screen. The Change
 * methods switch which of the three child screens is active and copy the current choice from that
 * screen into this manager. The confirmation step opens only once the choice matches the recipe in
 * the recycle data. DoRecycle sends the choice to the server and reports the outcome in an OK
 * window whose button closes the UI.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class AvatarRecycle2Manager : WindowManager
{
    public enum ListBoxFilter
    {
        eALL_ONLY = 0,
        eWAREHOUSE,
        eBAG
    }

    /// <summary>
    /// One candidate item. id keys the recycle data, and GetItems sets it to 0. item_uid is the
    /// server's unique number for the instance, item_no is the item type looked up in the item
    /// data, and filter records where the item came from.
    /// </summary>
    public class MaterialItemInfo
    {
        public int id;
        public long item_uid;
        public int item_no;
        public ListBoxFilter filter;

        public MaterialItemInfo()
        {
            id = 0;
            item_uid = 0;
            item_no = 0;
            filter = ListBoxFilter.eALL_ONLY;
        }

        public MaterialItemInfo(int id, long item_uid, int item_no, ListBoxFilter filter)
        {
            this.id = id;
            this.item_uid = item_uid;
            this.item_no = item_no;
            this.filter = filter;
        }
    };

    [SerializeField] private AvatarRecycle2BaseAvatarSelect m_base_avatar_select;
    [SerializeField] private AvatarRecycle2MaterialAvatarSelect m_material_avatar_select;
    [SerializeField] private AvatarRecycle2MaterialAvatarConfirmation m_material_avatar_confirmation;

    private MaterialItemInfo m_select_base_item = null;
    /// <summary>
    /// GetItems appends to this list, and Start runs GetItems once.
    /// </summary>
    private List<MaterialItemInfo> m_possessed_items = new List<MaterialItemInfo>();
    private MaterialItemInfo[] m_select_material_items = new MaterialItemInfo[0];

    #region Property
    public AvatarRecycle2BaseAvatarSelect base_avatar_select
    {
        get
        {
            return m_base_avatar_select;
        }
    }

    public AvatarRecycle2MaterialAvatarSelect material_avatar_select
    {
        get
        {
            return m_material_avatar_select;
        }
    }

    public MaterialItemInfo[] possessed_items
    {
        get
        {
            // ToArray builds a new array on each call, so callers can reorder it without touching
            // the list, but the MaterialItemInfo objects are shared.
            return m_possessed_items.ToArray();
        }
    }

    public MaterialItemInfo select_base_item
    {
        get
        {
            return m_select_base_item;
        }
        set
        {
            m_select_base_item = value;
        }
    }

    public MaterialItemInfo[] select_material_items
    {
        get
        {
            return m_select_material_items;
        }
        set
        {
            m_select_material_items = value;
        }
    }
    #endregion

    #region MonoBehaviour
    private IEnumerator Start()
    {
        // The base selection screen opens only after both item lists have been read, so it starts
        // with the full list.
        yield return GetItems();
        m_base_avatar_select.gameObject.SetActive(true);
    }

    private IEnumerator GetItems()
    {
        CommonUtilBase.CreateConnectDialog();

        // 装備中防具リストを取得
        EquipListResponsePacket equip_items = new EquipListResponsePacket();
        // Equipped avatars are fetched first because the bag pass below reads equip_items to
        // exclude them.
        yield return NetManager.inst.ExchangePacket(delegate (EquipListResponsePacket dst)
        {
            equip_items = dst;
        }, new EquipListRequestPacket());

        // 倉庫所持アイテムリストを取得
        yield return CommonApi.ListupGarageStart(
            (InventoryListResponsePacket.Bag[] obj, int num) =>
            {
                foreach (var bag in obj)
                {
                    // Locked items and non-avatar items are skipped. Warehouse items are not
                    // checked against the equip list.
                    if (bag.locked) { continue; }

                    ItemElement item = GlobalResources.instance.itemData.find(bag.itemNo);
                    if (item.isAvatar == false) { continue; }

                    MaterialItemInfo info = new MaterialItemInfo(0, bag.itemUniqueNo, bag.itemNo, ListBoxFilter.eWAREHOUSE);
                    m_possessed_items.Add(info);
                }
            }
        );

        // カバン所持アイテムリストを取得
        yield return CommonApi.GetInventoryItemListStart(
            (InventoryListResponsePacket obj) =>
            {
                foreach (var bag in obj.inBag)
                {
                    if (bag.locked) { continue; }

                    ItemElement item = GlobalResources.instance.itemData.find(bag.itemNo);
                    if (item.isAvatar == false) { continue; }

                    bool can_use = true;
                    // A linear scan of the equipped unique numbers; a match drops the bag item.
                    foreach (long item_unique_no in equip_items.avatarItemList)
                    {
                        if (item_unique_no == bag.itemUniqueNo)
                        {
                            can_use = false;
                        }
                    }
                    if (can_use == false) { continue; }

                    MaterialItemInfo info = new MaterialItemInfo(0, bag.itemUniqueNo, bag.itemNo, ListBoxFilter.eBAG);
                    m_possessed_items.Add(info);
                }
            }
        );

        CommonUtilBase.DeleteConnectDialog();
    }
    #endregion

    public void ChangeBaseAvatarSelect()
    {
        m_base_avatar_select.gameObject.SetActive(true);
        m_base_avatar_select.Init();

        m_material_avatar_select.gameObject.SetActive(false);
        m_material_avatar_confirmation.gameObject.SetActive(false);

        // The base item is read back after Init, so the stored value reflects the screen's state
        // after it is reset.
        m_select_base_item = m_base_avatar_select.GetBaseItem();
    }

    public void ChangeMaterialAvatarSelect()
    {
        m_select_base_item = m_base_avatar_select.GetBaseItem();
        // With no base chosen, the call returns and the base screen stays open.
        if (m_select_base_item == null) { return; }

        m_material_avatar_select.gameObject.SetActive(true);
        // The material screen is set up with the base item's id, the same key used to find the
        // recipe in the recycle data.
        m_material_avatar_select.Init(m_select_base_item.id);

        m_base_avatar_select.gameObject.SetActive(false);
        m_material_avatar_confirmation.gameObject.SetActive(false);

        m_select_material_items = m_material_avatar_select.GetMaterialItems();
    }

    public void ChangeMaterialAvatarConfirmation()
    {
        m_select_material_items = m_material_avatar_select.GetMaterialItems();
        // Any failed check below returns before any screen is switched, so the material screen
        // stays open.
        if (m_select_base_item == null || m_select_material_items == null) { return; }

        AvatarRecycle2Element element = GlobalResources.instance.avatarRecycle2Data.find(m_select_base_item.id);
        // The recipe for the base item's id must name this base item number, and the material
        // count must equal cost_amount. For example, cost_amount 3 with two materials chosen
        // returns here.
        if (m_select_base_item.item_no != element.base_item ||
            m_select_material_items.Length != element.cost_amount)
        {
            return;
        }

        // Every material must be non-null and must have the recipe's kind and sub-kind; one
        // failure stops the switch.
        foreach (var item in m_select_material_items)
        {
            if (item == null) { return; }
            ItemElement material_item = GlobalResources.instance.itemData.find(item.item_no);
            if (material_item.itemKind != element.material_category || material_item.itemsubKind != element.material_sub_category)
            {
                return;
            }
        }

        m_material_avatar_confirmation.gameObject.SetActive(true);
        m_material_avatar_confirmation.Init(m_select_base_item, m_select_material_items);

        m_base_avatar_select.gameObject.SetActive(false);
        m_material_avatar_select.gameObject.SetActive(false);
    }

    public void DoRecycle()
    {
        // This relies on the base and material choices already stored by
        // ChangeMaterialAvatarConfirmation.
        StartCoroutine(RecycleTask());
    }

    private IEnumerator RecycleTask()
    {
        CommonUtilBase.CreateConnectDialog();
        // The recipe is looked up before the request so the created item's name can be shown on
        // success.
        AvatarRecycle2Element element = GlobalResources.instance.avatarRecycle2Data.find(m_select_base_item.id);

        // The unique numbers are sent in the same order as the selected materials.
        long[] material_item_uids = new long[m_select_material_items.Length];
        for (int i = 0; i < m_select_material_items.Length; ++i)
        {
            material_item_uids[i] = m_select_material_items[i].item_uid;
        }

        string message = string.Empty;
        CreationResponsePacket response = null;
        yield return CommonApi.RecycleSecondStart(
            (CreationResponsePacket dst) =>
            {
                response = dst;
            },
            m_select_base_item.id, m_select_base_item.item_uid, material_item_uids
        );

        // response is set by the callback during RecycleSecondStart and is read only after that
        // coroutine finishes.
        switch (response.result)
        {
            case ServerApiResult.RECYCLE_SUCCESS:
                ItemElement create_item = GlobalResources.instance.itemData.find(element.create_item);
                // On success, the message includes the name of the item the recipe creates.
                message = string.Format(StringTable.GetStringTable(StringTable.TableData.AVATAR_RECYCLE_2_WARNING_COMPLETE), create_item.jpName);
                break;
            case ServerApiResult.DURING_FRIEND_EXCHANGE:
                message = StringTable.GetStringTable(StringTable.TableData.WARNING_FRIEND_EXCHANGE);
                break;
            default:
                message = StringTable.GetStringTable(StringTable.TableData.WARN_AVATAR_RECYCLE_SOMETHING_WRONG);
                break;
        }
        // The connect dialog is removed before the result window opens.
        CommonUtilBase.DeleteConnectDialog();

        // The OK window's button closes the whole recycle UI, whatever the result.
        ShowOKWindow(m_material_avatar_confirmation.gameObject, StringTable.GetStringTable(StringTable.TableData.AVATAR_RECYCLE_2_TITLE),
                     message, () =>
                                {
                                    CloseUI();
                                }
        );
    }
}
