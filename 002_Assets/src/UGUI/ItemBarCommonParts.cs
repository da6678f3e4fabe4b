/*
 * Drives the rank stars, socket slot icons, separator text and arousal marker shown under one grid
 * layout of an item bar. GetRankIcon must run first: it sorts the grid's children into star and
 * slot image lists by name, hides them and keeps the root, so ChangeColor, Reset or any setter
 * called earlier meets null lists. The SetInfo, SetInfoEx, SetDescription and SetSlotIcon
 * overloads reduce different item records to a rank, slot capacity, unlocked count, slot contents
 * and race type, and pass them to InternalSetRank and/or InternalSetSlotIcon. Both end in
 * InternalLateUpdate, which shows the separator only when rank and slot total are nonzero, and
 * creates or toggles the arousal icon. As a struct, its counters change only in the copy a call is
 * made on.
 */
using System.Collections.Generic;
using UnityEngine;

namespace UGUI
{
    public struct ItemBarCommonParts
    {
        static readonly string STAR_ICON = "StarIcon";

        /// <summary>
        /// Sprite for a slot holding an item, and the first sprite every slot gets in GetRankIcon.
        /// EMPTY marks an unlocked slot with nothing in it, and LOCK marks a slot at or past the
        /// unlocked count.
        /// </summary>
        static readonly string FILL_SLOT_ICON = "Jewel_yellow";
        static readonly string EMPTY_SLOT_ICON = "Jewel_space";
        static readonly string LOCK_SLOT_ICON = "key";

        /// <summary>
        /// Star images in the grid's child order, so index j is the j-th star InternalSetRank can
        /// show.
        /// </summary>
        private List<AtlasImage> starIconList;

        /// <summary>
        /// Slot images in child order; with a race type, the entry right after the capacity slots
        /// carries the race icon.
        /// </summary>
        private List<AtlasImage> slotIconList;

        private UnityEngine.UI.GridLayoutGroup rankRoot;
        private UnityEngine.UI.Text slashText;
        /// <summary>
        /// Result of the latest lookup for the X_Arosal child, refreshed on every
        /// InternalLateUpdate.
        /// </summary>
        private AtlasImage arosalIcon;

        public int ItemRank
        {
            get
            {
                return this.itemRank;
            }
        }

        public int TotalSlot
        {
            get
            {
                return this.totalSlot;
            }
        }

        private int itemRank;
        /// <summary>
        /// Slot capacity, plus one when a race type is set.
        /// </summary>
        private int totalSlot;

        /// <summary>
        /// Any value above zero shows the arousal icon; zero or less hides it.
        /// </summary>
        private int arosalCount;

        /// <summary>
        /// With no separator passed, the first unmatched child that has a Text component becomes
        /// the separator.
        /// </summary>
        public void GetRankIcon(UnityEngine.UI.GridLayoutGroup rankRoot)
        {
            this.GetRankIcon(rankRoot, null);
        }

        public void GetRankIcon(UnityEngine.UI.GridLayoutGroup rankRoot, UnityEngine.UI.Text slashText)
        {
            this.slashText = slashText;
            this.rankRoot = rankRoot;
            // New lists on every call, so calling again on another grid drops the earlier icons.
            this.starIconList = new List<AtlasImage>();
            this.slotIconList = new List<AtlasImage>();

            var childCnt = 0;
            if (this.rankRoot)
            {
                childCnt = this.rankRoot.transform.childCount;
            }

            // Stars are tested first, then slots. GetComponent may return null for a leftover
            // child, and the separator search then moves on to the next one.
            for (var i = 0; i < childCnt; ++i)
            {
                var obj = this.rankRoot.transform.GetChild(i).gameObject;
                if (obj.name.Contains("_RankStar"))
                {
                    var atlasImg = obj.GetComponent<AtlasImage>();
                    this.starIconList.Add(atlasImg);
                    AtlasResources.inst.SetMainSpriteAtlas(atlasImg, STAR_ICON);
                    atlasImg.enabled = false;
                }
                else if (obj.name.Contains("_Slot"))
                {
                    var atlasImg = obj.GetComponent<AtlasImage>();
                    this.slotIconList.Add(atlasImg);
                    AtlasResources.inst.SetMainSpriteAtlas(atlasImg, FILL_SLOT_ICON);
                    atlasImg.enabled = false;
                }
                else if (this.slashText == null)
                {
                    this.slashText = obj.GetComponent<UnityEngine.UI.Text>();
                }

                // Every child starts hidden, whatever its kind, until a setter turns the right
                // ones on.
                obj.SetActive(false);
            }

            // A separator found among the children is already hidden, because its object was
            // deactivated above.
            if (null != slashText)
            {
                slashText.gameObject.SetActive(false);
                slashText.enabled = false;
            }
        }

        /// <summary>
        /// The arousal icon is tinted only if an earlier InternalLateUpdate found or created it;
        /// one created later keeps its default color.
        /// </summary>
        public void ChangeColor(Color color)
        {
            if (null != this.slashText)
            {
                this.slashText.color = color;
            }

            foreach (var v in this.starIconList)
            {
                v.color = color;
            }

            foreach (var v in this.slotIconList)
            {
                v.color = color;
            }

            if (this.arosalIcon != null)
            {
                this.arosalIcon.color = color;
            }
        }

        private void InternalLateUpdate()
        {
            if (null != this.slashText)
            {
                // Example: rank 3 with no slots and no race gives totalSlot 0, so the separator
                // stays hidden.
                bool isActive = itemRank != 0 && totalSlot != 0;
                this.slashText.gameObject.SetActive(isActive);
                this.slashText.enabled = isActive;
            }

            var name = "X_Arosal";
            // Looked up by name on each call, so an icon created earlier is reused rather than
            // duplicated.
            var trans = rankRoot != null ? rankRoot.transform.Find(name) : null;
            this.arosalIcon = trans != null ? trans.GetComponent<AtlasImage>() : null;
            if (arosalCount > 0 && arosalIcon == null && rankRoot != null)
            {
                this.arosalIcon = CreateAtlasImage(AtlasResources.inst.main_atlas1, "RecoveryIcon", this.rankRoot.gameObject, name);
                AtlasResources.inst.SetMainSpriteAtlas(this.arosalIcon, "RecoveryIcon");
            }
            if (this.arosalIcon != null)
            {
                arosalIcon.gameObject.SetActive(arosalCount > 0);
                arosalIcon.enabled = arosalCount > 0;
            }
        }

        /// <summary>
        /// Builds a hidden child named objName on the UI layer under parent. Passing false to
        /// SetParent keeps its local position, rotation and scale, and the caller decides when to
        /// enable it.
        /// </summary>
        AtlasImage CreateAtlasImage(UIAtlas atlas, string spriteName, GameObject parent, string objName)
        {
            AtlasImage image = null;
            var obj = new GameObject(objName);
            obj.layer = AvabelLayerMask.inst.UI;
            image = obj.AddComponent<AtlasImage>();
            AtlasResources.inst.SetMainSpriteAtlas(image, spriteName);
            image.gameObject.name = objName;
            image.enabled = false;
            image.transform.SetParent(parent.transform, false);
            return image;
        }

        private void InternalSetRank(int rank)
        {
            this.itemRank = rank;
            // The rank splits into an icon tier and a remainder: starCnt = rank - LankDispMax *
            // iconIndex. For example, if LankDispMax is 5 and CalcRankIconIndex gives 1 for rank
            // 7, two stars using LankIconName[1] appear.
            var iconIndex = ItemData.CalcRankIconIndex(rank);
            var starCnt = this.itemRank - (ItemData.LankDispMax * iconIndex);
            // Stars at or past starCnt are hidden, so a count of zero or less hides all of them.
            for (var j = 0; j < this.starIconList.Count; ++j)
            {
                if (j < starCnt)
                {
                    this.starIconList[j].gameObject.SetActive(true);
                    this.starIconList[j].enabled = true;
                    this.starIconList[j].spriteName = ItemData.LankIconName[iconIndex];
                }
                else
                {
                    this.starIconList[j].gameObject.SetActive(false);
                    this.starIconList[j].enabled = false;
                }
            }

            // The separator and arousal icon depend on itemRank, so they are refreshed here.
            this.InternalLateUpdate();
        }

        public void SetSlotIcon(ItemDescription.ItemDescInfo dec)
        {
            // Only slots change; rank and arousal keep their earlier values.
            this.InternalSetSlotIcon(dec.slotCap, dec.slotCnt, dec.slotInfo.ToArray(), dec.raceType);
        }

        public void SetSlotIcon(ItemInfoClothingResponsePacket data, int raceType, int slotCap)
        {
            this.InternalSetSlotIcon(slotCap, data.slot_cnt, data.slot_item_no, raceType);
        }

        public void SetSlotIcon(ItemInfoWeaponResponsePacket data, int raceType, int slotCap)
        {
            this.InternalSetSlotIcon(slotCap, data.slot_cnt, data.slot_item_no, raceType);
        }

        public void SetSlotIcon(CommonUtilBase.WeaponUniqueInfos weapon)
        {
            // When the item number is found, slot_cap from master data wins over the packet's
            // value.
            var item = GlobalResources.instance.itemData.find(weapon.BagItem.itemNo);
            int slotCap = item != null ? item.slot_cap : weapon.wepPacket.slot_cap;
            this.InternalSetSlotIcon(slotCap, weapon.wepPacket.slot_cnt, weapon.wepPacket.slot_item_no, weapon.BagItem.monster_type);
        }

        public void SetSlotIcon(CommonUtilBase.ClothUniqueInfos cloth)
        {
            var item = GlobalResources.instance.itemData.find(cloth.BagItem.itemNo);
            int slotCap = item != null ? item.slot_cap : cloth.clothPacket.slot_cap;
            this.InternalSetSlotIcon(slotCap, cloth.clothPacket.slot_cnt, cloth.clothPacket.slot_item_no, cloth.BagItem.monster_type);
        }

        public void SetSlotIcon(int slotCap, int slotCnt)
        {
            // A zero-filled array shows every unlocked slot as empty. slotCnt must not be
            // negative.
            this.InternalSetSlotIcon(slotCap, slotCnt, new int[slotCnt]);
        }

        /// <summary>
        /// slotInfo needs at least min(slotCap, slotCnt) entries, because only unlocked slots below
        /// the capacity read it. With a race type, slotIconList needs slotCap + 1 entries, and
        /// raceType must index RaceIconPash.
        /// </summary>
        private void InternalSetSlotIcon(int slotCap, int slotCnt=0, int[] slotInfo=null, int raceType=0)
        {
            this.totalSlot = slotCap;
            if (raceType != 0)
            {
                this.totalSlot += 1;
            }

            // Example: slotCap 3, slotCnt 2, slotInfo {5, 0} and raceType 2 give totalSlot 4. Slot
            // 0 is filled, slot 1 empty, slot 2 locked, slot 3 shows the race icon, and the rest
            // are hidden.
            for (int j = 0; j < this.slotIconList.Count; ++j)
            {
                if (j < slotCap)
                {
                    this.slotIconList[j].gameObject.SetActive(true);
                    this.slotIconList[j].enabled = true;
                    if (slotInfo != null)
                    {
                        // The lock test comes first, so slotInfo is never indexed at or past
                        // slotCnt.
                        this.slotIconList[j].spriteName =
                            j >= slotCnt ? LOCK_SLOT_ICON : (slotInfo[j] != 0 ? FILL_SLOT_ICON : EMPTY_SLOT_ICON);
                    }
                    else
                    {
                        this.slotIconList[j].spriteName =
                            j >= slotCnt ? LOCK_SLOT_ICON : EMPTY_SLOT_ICON;
                    }
                    
                }
                else
                {
                    this.slotIconList[j].gameObject.SetActive(false);
                    this.slotIconList[j].enabled = false;
                }
            }

            if(this.totalSlot != 0 && raceType != 0)
            {
                // Here totalSlot - 1 equals slotCap: the first slot past the capacity ones, which
                // the loop just hid.
                this.slotIconList[this.totalSlot-1].gameObject.SetActive(true);
                this.slotIconList[this.totalSlot-1].enabled = true;
                this.slotIconList[this.totalSlot-1].spriteName = DispItemBarBase.RaceIconPash[raceType];
            }

            this.InternalLateUpdate();
        }

        public void Reset()
        {
            // Arousal is cleared before the rank call, so its InternalLateUpdate hides the arousal
            // icon. Capacity 0 with rank 0 then hides every slot and the separator.
            this.arosalCount = 0;
            this.InternalSetRank(0);
            this.InternalSetSlotIcon(0);
        }

        public void SetInfoEx(FullItemInfo info, int raceType = 0)
        {
            // Set first, so the InternalLateUpdate run by the next two calls already sees it.
            this.arosalCount = info.arousal_count ?? 0;
            var item = GlobalResources.instance.itemData.find(info.item_no);
            // Only items flagged as unique equipment get their level as rank; others get rank 0.
            this.InternalSetRank(item != null && item.isEquipUniqueInfo ? item.itemLv : 0);
            int slotCap = info.slot_capcity;
            // A master slot_cap of 0 overrides the record's capacity, so no regular slots are
            // drawn.
            if (item != null && item.slot_cap == 0) { slotCap = 0; }
            this.InternalSetSlotIcon(slotCap, info.slot_amount, info.extend_item_noS, raceType);
        }

        public void SetInfoEx(InventoryListResponsePacket.Bag? info, int slotCap, int slotCnt, int[] slotInfo)
        {
            this.arosalCount = info.Value.arousal_count ?? 0;
            var item = GlobalResources.instance.itemData.find(info.Value.itemNo);
            this.InternalSetRank(item != null && item.isEquipUniqueInfo ? item.itemLv : 0);
            int raceType = 0;
            // The bag's monster_type serves as the race type and adds the race slot when nonzero.
            if (info != null) { raceType = info.Value.monster_type; }
            if (item != null && item.slot_cap == 0) { slotCap = 0; }
            this.InternalSetSlotIcon(slotCap, slotCnt, slotInfo, raceType);
        }

        public void SetInfoEx(InventoryListResponsePacket.Bag info)
        {
            // Zero capacity and no contents mean no regular slots, though a nonzero monster_type
            // still puts its race icon in slot 0.
            this.SetInfoEx((InventoryListResponsePacket.Bag?)info, 0, 0, null);
        }

        public void SetInfoEx(CommonUtilBase.WeaponUniqueInfos weapon)
        {
            // Unlike SetSlotIcon for the same record, the capacity comes from the packet and is
            // only zeroed when master slot_cap is 0.
            this.SetInfoEx(weapon.BagItem, weapon.wepPacket.slot_cap, weapon.wepPacket.slot_cnt, weapon.wepPacket.slot_item_no);
        }

        public void SetInfoEx(CommonUtilBase.ClothUniqueInfos cloth)
        {
            this.SetInfoEx(cloth.BagItem, cloth.clothPacket.slot_cap, cloth.clothPacket.slot_cnt, cloth.clothPacket.slot_item_no);
        }

        public void SetInfoEx(EquipEvolutionMenu.EvolutionRecipeInfo info)
        {
            this.SetInfoEx(info.item, info.slotCap, info.slotCnt, info.slotList.ToArray());
        }

        public void SetInfoEx(EquipLvUnlimitWindow.LvUnlimitInitInfo info)
        {
            this.SetInfoEx(info.bag, info.slotCap, info.slotCnt, info.slotInfo);
        }

        public void SetInfoEx(QuestUtilInfo.FinishItemMultiSlotInfo.BagUniqueInfo info)
        {
            this.SetInfoEx(info.BagItem, info.SlotCap, info.SlotCnt, info.SlotItemNo);
        }

        public void SetDescription(ItemDescription.ItemDescInfo dec)
        {
            this.arosalCount = dec.arosalCount ?? 0;
            // Rank is taken as given, without the master-data lookup of SetInfoEx.
            this.InternalSetRank(dec.itemRank);
            // A null slot list shows unlocked slots as empty.
            this.InternalSetSlotIcon(dec.slotCap, dec.slotCnt, dec.slotInfo == null ? null : dec.slotInfo.ToArray(), dec.raceType);
        }

        public void SetInfo(ItemElement m_Element, bool enable_pet_special=false)
        {
            // Clears arousal and slots; the pet branch below may then replace the rank.
            this.arosalCount = 0;
            this.InternalSetRank(m_Element.isEquipUniqueInfo ? m_Element.itemLv : 0);
            this.InternalSetSlotIcon(0);
            if (enable_pet_special && m_Element.isPet)
            {
                // generalValue1 is used as the pet key; if no pet is found, the item rank stays.
                var petData = GlobalResources.instance.petsData.find(m_Element.generalValue1);
                if (petData != null)
                {
                    this.InternalSetRank(petData.rank);
                }
            }
        }

        public void SetInfo(ItemElement m_Element, int slotCap, int slotCnt)
        {
            // SetInfo first clears the slots. They are then redrawn with zero contents: the first
            // slotCnt show empty and the rest show locked.
            this.SetInfo(m_Element);
            this.InternalSetSlotIcon(slotCap, slotCnt, new int[slotCnt]);
        }

        public void SetInfo(ItemElement m_Element, int total_slot)
        {
            this.SetInfo(m_Element);
            // slotCnt defaults to 0 here, so every slot below total_slot shows the lock sprite.
            this.InternalSetSlotIcon(total_slot);
        }
    }
}
