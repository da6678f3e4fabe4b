/*
 * Drives the rank-star, slot, slash-label and arousal icons that sit as children of one UIGrid,
 * for one item. GetRankIcon must run first: it creates the star and slot lists that every other
 * method reads, and it hides all of the grid's children. The SetInfo, SetInfoEx, SetDescription
 * and SetSlotIcon overloads gather rank, slot and race values from different sources and pass them
 * to InternalSetRank and InternalSetSlotIcon. Each of those two ends in InternalLateUpdate, which
 * shows or hides the slash and arousal icons and re-lays out the grid. Because this is a struct,
 * calls made on a copy update that copy's rank, slot and arousal counts, not the original's.
 */
using UnityEngine;

///<Summary>
///アイテムの連結説明をあらゆるリザルトから作るだけだからStructに変更しました
///@ref DispItemBarBase
///</Summary>
public struct ItemBarCommonParts
{
    /// <summary>
    /// Sprite names for a filled, an unlocked empty and a locked slot; InternalSetSlotIcon picks
    /// one for each visible slot.
    /// </summary>
    const string FILL_SLOT_ICON = "Jewel_yellow";
    const string EMPTY_SLOT_ICON = "Jewel_space";
    const string LOCK_SLOT_ICON = "key";

    /// <summary>
    /// Filled in child order by GetRankIcon, so list index N is star or slot N.
    /// </summary>
    System.Collections.Generic.List<UISprite> m_StarIconList;
    System.Collections.Generic.List<UISprite> m_SlotIconList;
    UIGrid m_RankRoot;
    UILabel m_SlashLabel;
    UISprite m_ArosalIcon;

    int m_ItemRank;
    int m_TotalSlot;
    /// <summary>
    /// When above zero, InternalLateUpdate shows an "X_Arosal" icon, creating it if needed.
    /// </summary>
    int m_ArosalCount;

    public int ItemRank { get { return m_ItemRank; } }
    public int TotalSlot { get { return m_TotalSlot; } }

    public void GetRankIcon(UIGrid rankRoot)
    {
        GetRankIcon(rankRoot, null);
    }

    /// <summary>
    /// Each direct child whose name contains "_RankStar" or "_Slot" goes into its list and has its
    /// sprite disabled. If no label was passed, the first other child that has a UILabel becomes
    /// the slash label; a child without one leaves the field null, so the next child is tried. With
    /// a null rankRoot both lists stay empty, and later calls then change no star or slot icons.
    /// </summary>
    public void GetRankIcon(UIGrid rankRoot, UILabel slashLabel)
    {
        m_SlashLabel = slashLabel;
        m_RankRoot = rankRoot;
        m_StarIconList = new System.Collections.Generic.List<UISprite>();
        m_SlotIconList = new System.Collections.Generic.List<UISprite>();
        int childCnt = rankRoot != null ? rankRoot.transform.childCount : 0;
        for (int i = 0; i < childCnt; ++i)
        {
            GameObject childObj = rankRoot.transform.GetChild(i).gameObject;
            if (childObj.name.Contains("_RankStar"))
            {
                var sprite = childObj.GetComponent<UISprite>();
                m_StarIconList.Add(sprite);
                sprite.enabled = false;
            }
            else
            if (childObj.name.Contains("_Slot"))
            {
                var sprite = childObj.GetComponent<UISprite>();
                // This is the same component as sprite, fetched a second time.
                m_SlotIconList.Add(childObj.GetComponent<UISprite>());
                sprite.enabled = false;
            }
            else
            if (m_SlashLabel == null)
            {
                m_SlashLabel = childObj.GetComponent<UILabel>();
            }
            // Every child is deactivated, so nothing shows until a setter turns it back on.
            childObj.SetActive(false);
        }
        // Only the passed-in label needs hiding here; a label found among the children was already
        // deactivated in the loop.
        if (slashLabel != null)
        {
            slashLabel.gameObject.SetActive(false);
            slashLabel.enabled = false;
        }
    }
    /// <summary>
    /// The arousal icon is recolored only once an InternalLateUpdate call has found or created it.
    /// </summary>
    public void ChangeColor(Color color)
    {
        if (m_SlashLabel != null)
        {
            m_SlashLabel.color = color;
        }
        foreach (var item in m_StarIconList)
        {
            item.color = color;
        }
        foreach (var item in m_SlotIconList)
        {
            item.color = color;
        }
        if (m_ArosalIcon != null)
        {
            m_ArosalIcon.color = color;
        }
    }
    void InternalLateUpdate()
    {
        if (m_SlashLabel != null)
        {
            // The slash shows only when the item has both a rank and slots. For example, rank 3
            // with 2 slots shows it; rank 0 hides it.
            bool active = ((m_ItemRank != 0) && (m_TotalSlot != 0));
            m_SlashLabel.gameObject.SetActive(active);
            m_SlashLabel.enabled = active;
        }
        //回復更新
        string name = "X_Arosal";
        // The icon is looked up by name on every pass, so one created earlier is reused rather
        // than duplicated.
        Transform findObj = m_RankRoot != null ? m_RankRoot.transform.Find(name) : null;
        m_ArosalIcon = findObj != null ? findObj.GetComponent<UISprite>() : null;
        if (m_ArosalCount > 0 && m_ArosalIcon == null && m_RankRoot != null)
        {
            m_ArosalIcon = UIUtil.CreateUISprite(AtlasResources.inst.main_atlas1, "RecoveryIcon", m_RankRoot.gameObject, name);
            m_ArosalIcon.depth = 2;
            // A new icon is scaled to the grid's cell size so it matches the other icons.
            m_ArosalIcon.transform.localScale = new Vector3(m_RankRoot.cellWidth, m_RankRoot.cellHeight, 1.0f);
        }
        if (m_ArosalIcon != null)
        {
            m_ArosalIcon.gameObject.SetActive((m_ArosalCount > 0));
            m_ArosalIcon.enabled = m_ArosalCount > 0;
        }
        if (m_RankRoot != null)
        {
            // Reposition runs after the visibility changes above so the grid lays out only the
            // active icons, with sorting enabled.
            m_RankRoot.sorted = true;
            m_RankRoot.Reposition();
        }
    }

    void InternalSetRank(int rank)
    {
        m_ItemRank = rank;
        // The rank is split into a tier index and a star count within that tier. For example, if
        // LankDispMax were 5 and the index for rank 7 were 1, rankCnt would be 7 - 5 = 2, and the
        // first two stars would show that tier's sprite.
        int currentIdx = ItemData.CalcRankIconIndex(rank);
        int rankCnt = m_ItemRank - ItemData.LankDispMax * currentIdx;
        for (int starIdx = 0; starIdx < m_StarIconList.Count; starIdx++)
        {
            if (starIdx < rankCnt)
            {
                m_StarIconList[starIdx].gameObject.SetActive(true);
                m_StarIconList[starIdx].enabled = true;
                m_StarIconList[starIdx].spriteName = ItemData.LankIconName[currentIdx];
            }
            else
            {
                m_StarIconList[starIdx].gameObject.SetActive(false);
                m_StarIconList[starIdx].enabled = false;
            }
        }
        InternalLateUpdate();
    }

    public void SetSlotIcon(ItemDescription.ItemDescInfo dec)
    {
        InternalSetSlotIcon(dec.slotCap, dec.slotCnt, dec.slotInfo.ToArray(), dec.raceType);
    }
    public void SetSlotIcon(ItemInfoClothingResponsePacket data, int raceType, int slotCap)
    {
        InternalSetSlotIcon(slotCap, data.slot_cnt, data.slot_item_no, raceType);
    }

    public void SetSlotIcon(ItemInfoWeaponResponsePacket data, int raceType, int slotCap)
    {
        InternalSetSlotIcon(slotCap, data.slot_cnt, data.slot_item_no, raceType);
    }
    public void SetSlotIcon(CommonUtilBase.WeaponUniqueInfos weapon)
    {
        ItemElement ele = GlobalResources.instance.itemData.find(weapon.BagItem.itemNo);
        // The master-data capacity is used only when it is 0, which forces no slots; otherwise the
        // packet's capacity is kept.
        int slotCap = (ele != null && ele.slot_cap == 0) ? ele.slot_cap : weapon.wepPacket.slot_cap;
        InternalSetSlotIcon(slotCap, weapon.wepPacket.slot_cnt, weapon.wepPacket.slot_item_no, weapon.BagItem.monster_type);
    }
    public void SetSlotIcon(CommonUtilBase.ClothUniqueInfos cloth)
    {
        ItemElement ele = GlobalResources.instance.itemData.find(cloth.BagItem.itemNo);
        int slotCap = (ele != null && ele.slot_cap == 0) ? ele.slot_cap : cloth.clothPacket.slot_cap;
        InternalSetSlotIcon(slotCap, cloth.clothPacket.slot_cnt, cloth.clothPacket.slot_item_no, cloth.BagItem.monster_type);
    }
    /// <summary>
    /// The zero-filled array makes the first slotCnt slots show as empty and the remaining ones up
    /// to slotCap as locked.
    /// </summary>
    public void SetSlotIcon(int slotCap, int slotCnt = 0)
    {
        InternalSetSlotIcon(slotCap, slotCnt, new int[slotCnt], 0);
    }

    void InternalSetSlotIcon(int slotCap, int slotCnt = 0, int[] slotInfo = null, int raceType = 0)
    {
        // A nonzero raceType adds one extra slot after the capacity to hold the race icon.
        m_TotalSlot = slotCap;
        if (raceType != 0)
        {
            m_TotalSlot += 1;
        }
        for (int slotIdx = 0; slotIdx < m_SlotIconList.Count; slotIdx++)
        {
            // Slots below slotCnt are unlocked, and an unlocked slot is filled when its slotInfo
            // entry is nonzero. For example, slotCap 3, slotCnt 2 and slotInfo {5, 0} give filled,
            // empty, locked, and hide every slot from index 3 on. slotInfo needs an entry for each
            // unlocked visible slot.
            if (slotIdx < slotCap)
            {
                m_SlotIconList[slotIdx].gameObject.SetActive(true);
                m_SlotIconList[slotIdx].enabled = true;
                if (slotInfo != null)
                {
                    m_SlotIconList[slotIdx].spriteName = slotIdx >= slotCnt ? LOCK_SLOT_ICON : 
                        ((slotInfo[slotIdx] != 0) ? FILL_SLOT_ICON : EMPTY_SLOT_ICON);
                }
                else
                {
                    // 暫定的にアンロック済みは穴アリのアイコンを流す
                    m_SlotIconList[slotIdx].spriteName = slotIdx >= slotCnt ? LOCK_SLOT_ICON : EMPTY_SLOT_ICON;
                }                   
            }
            else
            {
                m_SlotIconList[slotIdx].gameObject.SetActive(false);
                m_SlotIconList[slotIdx].enabled = false;
            }
        }

        // The race icon goes at index slotCap, the slot the loop just hid. For example, slotCap 0
        // with a race gives TotalSlot 1 and the icon at index 0. The slot list must hold more than
        // slotCap entries.
        if (m_TotalSlot != 0 && raceType != 0)
        {
            m_SlotIconList[m_TotalSlot - 1].gameObject.SetActive(true);
            m_SlotIconList[m_TotalSlot - 1].enabled = true;
            m_SlotIconList[m_TotalSlot - 1].spriteName = DispItemBarBase.RaceIconPash[raceType];
        }
        InternalLateUpdate();
    }
    /// <summary>
    /// Clears arousal, stars and slots; the layout pass this triggers also hides the slash and
    /// arousal icons.
    /// </summary>
    public void Reset()
    {
        m_ArosalCount = 0;
        InternalSetRank(0);
        InternalSetSlotIcon(0, 0, null, 0);
    }
    public void SetInfoEx(FullItemInfo info, int raceType = 0)
    {
        // A null arousal count counts as none.
        m_ArosalCount = info.arousal_count ?? 0;
        ItemElement ele = GlobalResources.instance.itemData.find(info.item_no);
        // Only items whose master entry has isEquipUniqueInfo show a rank; an unknown item shows
        // none.
        InternalSetRank(ele != null && ele.isEquipUniqueInfo ? ele.itemLv : 0);
        //slotアイコン
        int slotCap = info.slot_capcity;
        // A master slot_cap of 0 overrides the capacity reported in info.
        if (ele != null && ele.slot_cap == 0)
        {
            slotCap = 0;
        }
        InternalSetSlotIcon(slotCap, info.slot_amount, info.extend_item_noS, raceType);
    }
    public void SetInfoEx(InventoryListResponsePacket.Bag? info, int slotCap, int slotCnt, int[] slotInfo)
    {
        m_ArosalCount = info.Value.arousal_count ?? 0;
        ItemElement ele = GlobalResources.instance.itemData.find(info.Value.itemNo);
        InternalSetRank(ele != null && ele.isEquipUniqueInfo ? ele.itemLv : 0);
        // The bag's monster_type supplies the race icon.
        int raceType = 0;
        if (info != null)
        {
            raceType = info.Value.monster_type;
        }
        //slotアイコン
        if (ele != null && ele.slot_cap == 0)
        {
            slotCap = 0;
        }
        InternalSetSlotIcon(slotCap, slotCnt, slotInfo, raceType);
    }
    public void SetInfoEx(InventoryListResponsePacket.Bag info)
    {
        // With capacity 0 and no slot data, only the rank and the race slot (when monster_type is
        // nonzero) appear.
        SetInfoEx(info, 0, 0, null);
    }
    public void SetInfoEx(CommonUtilBase.WeaponUniqueInfos weapon)
    {
        SetInfoEx(weapon.BagItem, weapon.wepPacket.slot_cap, weapon.wepPacket.slot_cnt, weapon.wepPacket.slot_item_no);
    }
    public void SetInfoEx(CommonUtilBase.ClothUniqueInfos cloth)
    {
        SetInfoEx(cloth.BagItem, cloth.clothPacket.slot_cap, cloth.clothPacket.slot_cnt, cloth.clothPacket.slot_item_no);
    }
    public void SetInfoEx(EquipEvolutionMenu.EvolutionRecipeInfo info)
    {
        SetInfoEx(info.item, info.slotCap, info.slotCnt, info.slotList.ToArray());
    }
    public void SetInfoEx(EquipLvUnlimitWindow.LvUnlimitInitInfo info)
    {
        SetInfoEx(info.bag, info.slotCap, info.slotCnt, info.slotInfo);
    }
    public void SetInfoEx(QuestUtilInfo.FinishItemMultiSlotInfo.BagUniqueInfo info)
    {
        SetInfoEx(info.BagItem, info.SlotCap, info.SlotCnt, info.SlotItemNo);
    }
    public void SetDescription(ItemDescription.ItemDescInfo dec)
    {
        // The rank is taken straight from the description rather than from master data, and a null
        // slotInfo shows unlocked slots as empty.
        this.m_ArosalCount = dec.arosalCount ?? 0;
        InternalSetRank(dec.itemRank);
        InternalSetSlotIcon(dec.slotCap, dec.slotCnt, (dec.slotInfo!=null)? dec.slotInfo.ToArray():null, dec.raceType);
    }
    public void SetInfo(
            ItemElement m_Element
            , bool enable_pet_special = false
    )
    {
        m_ArosalCount = 0;
        // Slots are cleared here; the two overloads below redraw them afterwards.
        InternalSetRank(m_Element.isEquipUniqueInfo ? m_Element.itemLv : 0);
        InternalSetSlotIcon(0, 0, null, 0);
        // For a pet, the rank is replaced by the rank of the pet entry found by generalValue1, so
        // InternalSetRank and its layout pass run twice.
        if (enable_pet_special && m_Element.isPet)
        {
            PetsElement petEle = GlobalResources.instance.petsData.find(m_Element.generalValue1);
            if (petEle != null)
            {
                InternalSetRank(petEle.rank);
            }
        }
    }
    public void SetInfo(ItemElement m_Element, int slotCap, int slotCnt)
    {
        SetInfo(m_Element, false);
        // The zero-filled array shows unlocked slots as empty and the rest up to slotCap as
        // locked.
        InternalSetSlotIcon(slotCap, slotCnt, new int[slotCnt], 0);
    }
    public void SetInfo(ItemElement m_Element, int total_slot)
    {
        SetInfo(m_Element, false);
        // With slotCnt 0, every one of the total_slot slots shows as locked.
        InternalSetSlotIcon(total_slot, 0, null, 0);
    }
}
