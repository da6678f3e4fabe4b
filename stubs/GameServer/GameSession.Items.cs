// Stand-in for the game's servers: the requests of the item and equipment jobs, answered from the character's bag and equipment.
using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json.Linq;

namespace GameServer
{
    public partial class GameSession
    {
        // the weapon type (uneven reduce) of every item: a plain weapon's, as the client makes one (UnevenType.Weak,
        // ItemDescription.WEP_TYPE_WEAK; any other type the upgrade's bulk choice leaves out as rare)
        const int PlainWeaponType = (int)UnevenType.Weak;

        partial void HandleItems(PacketType type, BinaryInputStream request, ref bool handled)
        {
            if (handled || Character == null)
            {
                return;
            }
            ItemRows.Load(m_Server.ResourceDir);
            handled = true;
            switch (type)
            {
                case PacketType.PACKET_TYPE_INVENTORYLIST_FULL: InventoryFullList(request); break;
                case PacketType.PACKET_TYPE_INVENTORYUSE: InventoryUse(request); break;
                case PacketType.PACKET_TYPE_INVENTORYDUMP: InventoryDump(request); break;
                case PacketType.PACKET_TYPE_INVENTORY_LOCK: InventoryLock(request); break;
                case PacketType.PACKET_TYPE_ITEMINFO: ItemInfo(request); break;
                case PacketType.PACKET_TYPE_ITEM_BUILDUP2: ItemBuildup2(request); break;
                case PacketType.PACKET_TYPE_CREATION_KBN: Creation(request); break;
                case PacketType.PACKET_TYPE_ITEM_EXCHANGE_EXEC: ItemExchange(request); break;
                case PacketType.PACKET_TYPE_ITEM_TYPE_ENHANCES: ItemTypeEnhance(request); break;
                case PacketType.PACKET_TYPE_WEAPON_ELEMENT_STR: WeaponElementStrengthen(request); break;
                case PacketType.PACKET_TYPE_BANK_GET_STATUS: Send(type, so => so.WriteLongLong(m_Account.BankMoney)); break;
                case PacketType.PACKET_TYPE_BANK_DEPOSIT: BankDeposit(request); break;
                case PacketType.PACKET_TYPE_BANK_WITHDRAW: BankWithdraw(request); break;
                case PacketType.PACKET_TYPE_GET_AVATAR_GARAGE_INFO: AvatarGarageInfo(); break;
                case PacketType.PACKET_TYPE_PUT_AVATAR_GARAGE_ITEM: AvatarGarageMove(type, request, true); break;
                case PacketType.PACKET_TYPE_TAKE_OUT_AVATAR_GARAGE_ITEM: AvatarGarageMove(type, request, false); break;
                case PacketType.PACKET_TYPE_MOVE_AVATAR_GARAGE_ITEM_FROM_SHOPBOX: AvatarGarageFromShopBox(); break;
                case PacketType.PACKET_TYPE_GET_RECYCLE_POINT_INFO:
                    Send(type, so => { so.WriteInt((int)ServerApiResult.GAMEAPIRESULT_OK); so.WriteInt(Character.RecyclePoint); });
                    break;
                case PacketType.PACKET_TYPE_EXCHANGE_ITEM_FOR_POINT: RecycleItems(request); break;
                case PacketType.PACKET_TYPE_EXCHANGE_POINT_FOR_ITEM: RecycleShopTrade(request); break;
                case PacketType.PACKET_TYPE_COLLECTBOOK_LIST_SHORT: CollectBookList(request); break;
                case PacketType.PACKET_TYPE_COLLECTBOOK_ANALYZE: CollectBookAnalyze(request); break;
                case PacketType.PACKET_TYPE_COLLECTBOOK_PERMISSION_GET:
                    Send(type, so => { so.WriteInt((int)ServerApiResult.GAMEAPIRESULT_OK); so.WriteByte(Character.CollectBookPermission); });
                    break;
                case PacketType.PACKET_TYPE_COLLECTBOOK_PERMISSION_SET:
                    Character.CollectBookPermission = request.ReadByte();
                    Send(type, so => so.WriteInt((int)ServerApiResult.GAMEAPIRESULT_OK));
                    break;
                case PacketType.PACKET_TYPE_PET_COLLECTION_LISTING: PetCollectionList(); break;
                case PacketType.PACKET_TYPE_PET_GET_EFFECT: PetEffect(request); break;
                case PacketType.PACKET_TYPE_PET_DRAW_SPQCIAL_EVENT: FirstPetGift(request); break;
                case PacketType.PACKET_TYPE_PET_CHANGE_STATE: PetChangeState(request); break;
                case PacketType.PACKET_TYPE_PET_SELL: PetSell(request); break;
                case PacketType.PACKET_TYPE_PET_MIX: PetMix(request); break;
                case PacketType.PACKET_TYPE_EQUIPPUTON: EquipPutOn(request); break;
                case PacketType.PACKET_TYPE_EQUIPTAKEOFF: EquipTakeOff(request); break;
                case PacketType.PACKET_TYPE_EQUIP_SET_LOAD: EquipSetLoad(request); break;
                case PacketType.PACKET_TYPE_EQUIP_SET_SAVE: EquipSetSave(request); break;
                case PacketType.PACKET_TYPE_EQUIP_SET_EQUIP: EquipSetEquip(request); break;
                case PacketType.PACKET_TYPE_EQUIP_BUFF_LIST: EquipBuffList(); break;
                case PacketType.PACKET_TYPE_GET_ENABLE_ITEM_SPECIAL_BUFF_INFO: ItemSpecialBuffInfo(); break;
                case PacketType.PACKET_TYPE_ITEM_STATUSUP_INFO_LIST: Send(type, so => so.WriteShort(0)); break;   // no item status-ups
                case PacketType.PACKET_TYPE_CRYSTALCASE_LIST: CaseList(type, request); break;
                case PacketType.PACKET_TYPE_ELEMENTCASE_LIST: CaseList(type, request); break;
                case PacketType.PACKET_TYPE_CRYSTALCASE_GET_STATUS: CrystalCaseStatus(); break;
                case PacketType.PACKET_TYPE_ELEMENTCASE_GET_STATUS: ElementCaseStatus(); break;
                case PacketType.PACKET_TYPE_MOBBOOKLIST_GET: MobBookList(request); break;
                case PacketType.PACKET_TYPE_PET_FEED_ITEM_UNIQUE: PetFeed(request); break;
                case PacketType.PACKET_TYPE_AROSAL: Arousal(request); break;
                case PacketType.PACKET_TYPE_CRYSTALCASE_CRYSTALLIZE: CrystalCaseCrystallize(request); break;
                case PacketType.PACKET_TYPE_ELEMENTCASE_IN: ElementCaseIn(request); break;
                case PacketType.PACKET_TYPE_ELEMENTCASE_OUT: ElementCaseOut(request); break;
                default: handled = false; break;
            }
        }

        partial void CommandItems(string command, string args, ref bool handled)
        {
            if (handled)
            {
                return;
            }
            handled = true;
            switch (command)
            {
                case "GetCreationBonusL":
                    // the recipes with a bonus timer running: none
                    SendCommand(command, "0");
                    break;
                case "HealAdventurePoint":
                    // (repair item, count, ignore lock): the repair items are used up and the DP filled (DP_RECOVERT)
                    SendCommand(command, ((int)HealAdventurePoint(args)).ToString());
                    break;
                default:
                    handled = false;
                    break;
            }
        }

        ServerApiResult HealAdventurePoint(string args)
        {
            string[] a = args.Split(' ');
            int itemNo = int.Parse(a[0]);
            int count = int.Parse(a[1]);
            bool ignoreLock = a.Length > 2 && a[2] == "1";
            BagItem item;
            lock (Character.Bag)
            {
                item = Character.Bag.Find(b => b.No == itemNo && b.Count >= count && (ignoreLock || !b.Locked));
            }
            if (item == null)
            {
                return ServerApiResult.RESULT_NON_ITEM;
            }
            Character.Take(item, count);
            Character.Dp = DPControler.DP_MAX;
            return ServerApiResult.DP_RECOVERT;
        }

        // ---- the lists of the bag and the equipment (written for the bag's own requests and the login's) ----

        // InventoryListResponsePacket.Read: frames, then each item's unique number, item number, count; the locked ones
        public void WriteInventoryList(BinaryOutputStream so, Character c, int frames)
        {
            BagItem[] bag = BagOf(c);
            WriteGarage(so, frames, bag);
            var locked = new List<int>();
            for (int i = 0; i < bag.Length; i++)
            {
                if (bag[i].Locked) locked.Add(i);
            }
            so.WriteShort(locked.Count);
            foreach (int i in locked)
            {
                so.WriteShort(i);
            }
        }

        // InventoryListResponsePacket.ReadV2 in the asked version (up to 5): the whole bag on one page
        public void WriteBagPage(BinaryOutputStream so, Character c, int frames, int version, int page)
        {
            WriteItemPage(so, BagOf(c), frames, version, page);
        }

        // one page (the only one) of a list of items in the layout of the bag's (InventoryListResponsePacket.ReadV2)
        public static void WriteItemPage(BinaryOutputStream so, BagItem[] bag, int frames, int version, int page)
        {
            so.WriteShort(version);
            so.WriteInt(frames);
            so.WriteInt(bag.Length);
            so.WriteInt(page);
            so.WriteInt(1);                            // pages
            so.WriteInt(bag.Length);
            foreach (BagItem item in bag)
            {
                ItemRow row = ItemRows.Find(item.No) ?? new ItemRow();
                so.WriteLongLong(item.Uid);
                so.WriteInt(item.No);
                so.WriteInt(item.Count);
                so.WriteShort(item.Locked ? 1 : 0);
                so.WriteInt(0);                        // released character
                so.WriteByte(PlainWeaponType);         // uneven reduce (weapon type)
                so.WriteByte(item.Arousal);            // arousal count
                so.WriteInt(item.MonsterType);
                so.WriteInt(0);                        // type release character
                so.WriteShort(0);                      // additional status
                so.WriteInt(0);                        // trade state
                if (version >= 3)
                {
                    so.WriteInt(item.Upgrade);
                    so.WriteInt(row.MinAtk);
                    so.WriteInt(row.MaxAtk);
                    so.WriteInt(row.MinMatk);
                    so.WriteInt(row.MaxMatk);
                    so.WriteInt(row.Def);
                    so.WriteInt(row.Mdef);
                    so.WriteInt(0);                    // adjusted exp
                    so.WriteInt(item.Element);
                    so.WriteByte(PlainWeaponType);     // weapon type
                    so.WriteInt(item.Exp);
                    so.WriteInt(0);                    // slot capacity (no slots)
                    so.WriteInt(0);                    // slots used
                }
                if (version >= 4)
                {
                    so.WriteBool(true);                // may be attached to mail
                    so.WriteBool(true);                // may be traded
                }
                if (version >= 5)
                {
                    so.WriteBool(false);               // may be sold on the market
                    so.WriteByte(0);                   // bought with: nothing
                }
            }
        }

        // EquipListResponsePacket: the items worn in each part
        public static void WriteEquipList(BinaryOutputStream so, Character c)
        {
            long[] e = c.Equip;
            long[] a = c.AvatarEquip;
            foreach (var part in new[] { EquipListResponsePacket.EquipParts.RIGHT, EquipListResponsePacket.EquipParts.LEFT, EquipListResponsePacket.EquipParts.HEAD,
                EquipListResponsePacket.EquipParts.TOP, EquipListResponsePacket.EquipParts.UNDER, EquipListResponsePacket.EquipParts.ACCESSARY1, EquipListResponsePacket.EquipParts.ACCESSARY2 })
            {
                so.WriteLongLong(e[(int)part]);
            }
            foreach (var part in new[] { EquipListResponsePacket.AvatarParts.TOP, EquipListResponsePacket.AvatarParts.UNDER, EquipListResponsePacket.AvatarParts.HEAD, EquipListResponsePacket.AvatarParts.RIGHT })
            {
                so.WriteLongLong(a[(int)part]);
            }
            so.WriteLongLong(e[(int)EquipListResponsePacket.EquipParts.JUEL]);
            foreach (var part in new[] { EquipListResponsePacket.AvatarParts.LEFT, EquipListResponsePacket.AvatarParts.ACCESSARY1, EquipListResponsePacket.AvatarParts.ACCESSARY2 })
            {
                so.WriteLongLong(a[(int)part]);
            }
            so.WriteInt(2);                            // accessory slots open (the two every character has)
            so.WriteInt(2);                            // avatar accessory slots open
            so.WriteLongLong(e[(int)EquipListResponsePacket.EquipParts.ACCESSARY3]);
            so.WriteLongLong(e[(int)EquipListResponsePacket.EquipParts.ACCESSARY4]);
            so.WriteLongLong(a[(int)EquipListResponsePacket.AvatarParts.ACCESSARY3]);
            so.WriteLongLong(a[(int)EquipListResponsePacket.AvatarParts.ACCESSARY4]);
        }

        BagItem[] BagOf(Character c)
        {
            lock (c.Bag)
            {
                return c.Bag.ConvertAll(b => new BagItem { Uid = b.Uid, No = b.No, Count = b.Count, Locked = b.Locked, Upgrade = b.Upgrade, Exp = b.Exp, Element = ElementHeld(b), MonsterType = b.MonsterType }).ToArray();
            }
        }

        // InventoryFullListRequestPacket (inventory type, extended): InventoryFullListResponsePacket of the bag
        void InventoryFullList(BinaryInputStream request)
        {
            int inventoryType = request.ReadByte();
            BagItem[] bag = BagOf(Character);
            Send(PacketType.PACKET_TYPE_INVENTORYLIST_FULL, so =>
            {
                so.WriteShort(BagFramesOf(Character));
                so.WriteShort(bag.Length);
                foreach (BagItem item in bag)
                {
                    so.WriteLongLong(item.Uid);
                    so.WriteInt(item.No);
                    so.WriteShort(item.Count);
                    so.WriteByte(item.Upgrade);        // build level
                    so.WriteBool(item.Locked);
                    so.WriteByte(PlainWeaponType);     // uneven reduce (weapon type)
                }
                so.WriteByte(inventoryType);
                so.WriteInt(Character.No);             // owner
                so.WriteInt(Character.MaxWeight);
            });
        }

        // ---- the bag's own requests ----

        // InventoryUseRequestPacket (unique number, forced): InventoryUseResponsePacket; a use item is used up one at a time,
        // a recovery item heals the character by its amounts, the league's recovery item fills its stamina
        void InventoryUse(BinaryInputStream request)
        {
            long uid = request.ReadLongLong();
            BagItem item = Character.FindItem(uid);
            ItemRow row = item != null ? ItemRows.Find(item.No) : null;
            InventoryUseResponsePacket.Result result;
            if (item == null || row == null)
            {
                result = InventoryUseResponsePacket.Result.NG_NON;
            }
            else if (row.Kind != (int)ItemElementBase.NewItemKind.USE)
            {
                result = InventoryUseResponsePacket.Result.KIND;
            }
            else if (row.SubKind == (int)ItemElementBase.NewItemSubKind.USER_RAID_START)
            {
                result = UserRaidStart(item);
            }
            else if (row.SubKind == (int)ItemElementBase.NewItemSubKind.BAG_LIMIT_EXPAND || row.SubKind == (int)ItemElementBase.NewItemSubKind.WEIGHT_LIMIT_EXPAND)
            {
                result = BagExpand(item, row);
            }
            else if (IsCaseTicket(item))
            {
                result = CaseExpand(item);
            }
            else if (row.SubKind == (int)ItemElementBase.NewItemSubKind.LEAGUE_STAMINA_RECOVER)
            {
                result = StaminaRecover(item, ref Character.LeagueStaminaUsed, ref Character.LeagueStaminaItemUses, LeagueStaminaItemUsesMax,
                    InventoryUseResponsePacket.Result.NG_MAX_LEAGUE_ITEM_USE, InventoryUseResponsePacket.Result.NG_MAX_LEAGUE_STAMINA);
            }
            else
            {
                Character.Hp = Math.Min(Character.MaxHp, Character.Hp + row.HpRepair);
                Character.Sp = Math.Min(Character.MaxSp, Character.Sp + row.SpRepair);
                Character.Take(item, 1);
                result = InventoryUseResponsePacket.Result.OK;
            }
            Send(PacketType.PACKET_TYPE_INVENTORYUSE, so => so.WriteByte((int)result));
        }

        // InventoryDumpRequestPacket (unique number, count): InventoryDumpResponsePacket; worn or locked items stay
        void InventoryDump(BinaryInputStream request)
        {
            long uid = request.ReadLongLong();
            int count = request.ReadShort();
            BagItem item = Character.FindItem(uid);
            InventoryDumpResponsePacket.Result result;
            if (item == null)
            {
                result = InventoryDumpResponsePacket.Result.NO_EXIST;
            }
            else if (item.Locked || Character.IsWorn(uid))
            {
                result = InventoryDumpResponsePacket.Result.RESULT_LOCK_EQUIP;
            }
            else if (item.Count < count)
            {
                result = InventoryDumpResponsePacket.Result.DONT_ENOUGH_ITEM;
            }
            else
            {
                Character.Take(item, count);
                result = InventoryDumpResponsePacket.Result.SUCCESS;
            }
            Send(PacketType.PACKET_TYPE_INVENTORYDUMP, so => so.WriteByte((int)result));
        }

        // ItemLockRequest (unique number, lock): ItemLockResponse
        void InventoryLock(BinaryInputStream request)
        {
            long uid = request.ReadLongLong();
            bool locked = request.ReadByte() == 1;
            BagItem item = Character.FindItem(uid);
            if (item != null)
            {
                item.Locked = locked;
            }
            Send(PacketType.PACKET_TYPE_INVENTORY_LOCK, so => so.WriteInt((int)(item != null ? ServerApiResult.GAMEAPIRESULT_OK : ServerApiResult.GAMEAPIRESULT_NO_SUCH_ITEMSTACK)));
        }

        // ItemInfoRequestPacket (unique number): the weapon's or the armour's values (ItemInfoWeapon/ClothingResponsePacket)
        void ItemInfo(BinaryInputStream request)
        {
            long uid = request.ReadLongLong();
            BagItem item = Character.FindItem(uid);
            lock (Character.CrystalCase) item = item ?? Character.CrystalCase.Find(b => b.Uid == uid);
            lock (Character.ElementCase) item = item ?? Character.ElementCase.Find(b => b.Uid == uid);
            ItemRow row = item != null ? ItemRows.Find(item.No) : null;
            if (row == null)
            {
                SendError(PacketType.PACKET_TYPE_ITEMINFO, ServerApiResult.GAMEAPIRESULT_NO_SUCH_ITEMSTACK);
                return;
            }
            WriteItemInfo(uid, item, row);
        }

        // ItemInfoWeaponResponsePacket of a weapon, ItemInfoClothingResponsePacket of any other item
        void WriteItemInfo(long uid, BagItem item, ItemRow row)
        {
            if (row.Kind == (int)ItemElementBase.NewItemKind.WEAPON || row.Kind == (int)ItemElementBase.NewItemKind.AVATAR_WEAPON)
            {
                Send(PacketType.PACKET_TYPE_ITEMINFO_WEAPON, so =>
                {
                    so.WriteLongLong(uid);
                    so.WriteInt(item.Upgrade);
                    so.WriteInt(row.MinAtk);
                    so.WriteInt(row.MaxAtk);
                    so.WriteInt(row.MinMatk);
                    so.WriteInt(row.MaxMatk);
                    so.WriteInt(0);                    // adjusted exp
                    so.WriteInt(ElementHeld(item));
                    so.WriteByte(0);                   // slot items
                    so.WriteInt(0);                    // slot capacity
                    so.WriteInt(0);                    // slots used
                    so.WriteByte(PlainWeaponType);     // weapon type
                    so.WriteInt(item.Exp);
                });
                return;
            }
            Send(PacketType.PACKET_TYPE_ITEMINFO_CLOTHING, so =>
            {
                so.WriteLongLong(uid);
                so.WriteInt(item.Upgrade);
                so.WriteInt(row.Def);
                so.WriteInt(row.Mdef);
                so.WriteInt(0);                        // adjusted exp
                so.WriteInt(ElementHeld(item));
                so.WriteByte(0);                       // slot items
                so.WriteInt(0);                        // slot capacity
                so.WriteInt(0);                        // slots used
                so.WriteInt(item.Exp);
            });
        }

        // ---- crafting and evolution ----

        // CreatinRequest (recipe, the items to use, mode, bonus items, ignore lock, rewrite items): CreationResponsePacket; the
        // recipe's materials (Recipes.json) come out of the bag, the items named first (an evolution names its equipment
        // first), with its cost, and its product goes in; an evolved item starts at level 1 and one more for each level save
        // item (Consts EvolutionLevelSaveItemNo) among the bonus items, which are used up, as the result window counts it
        void Creation(BinaryInputStream request)
        {
            int recipeNo = request.ReadInt();
            int n = request.ReadByte();
            var uids = new List<long>();
            for (int i = 0; i < n; i++) uids.Add(request.ReadLongLong());
            bool evolution = request.ReadByte() == (int)CreatinRequest.CreationMode.Evolution;
            var saves = new List<KeyValuePair<BagItem, int>>();
            for (int i = request.ReadByte(); i > 0; i--)
            {
                BagItem bonus = Character.FindItem(request.ReadLongLong());
                int amount = request.ReadShort();
                if (evolution && bonus != null && bonus.No == ConstInt(GameConstants.EVOLUTIONLEVEL_SAVE_ITEM, 0)) saves.Add(new KeyValuePair<BagItem, int>(bonus, amount));
            }

            RecipeRow recipe = ItemRows.Recipe(recipeNo);
            ServerApiResult result = recipe != null ? ServerApiResult.GAMEAPIRESULT_OK : ServerApiResult.GAMEAPIRESULT_INVAILD_PARAMETER;
            var taken = new List<KeyValuePair<BagItem, int>>();
            for (int i = 0; i < 5 && result == ServerApiResult.GAMEAPIRESULT_OK; i++)
            {
                int need = recipe.MaterialCounts[i];
                if (recipe.MaterialNos[i] == 0 || need == 0) continue;
                List<BagItem> held;
                lock (Character.Bag)
                {
                    held = Character.Bag.FindAll(b => b.No == recipe.MaterialNos[i] && !b.Locked && !taken.Exists(t => t.Key == b));
                }
                held.Sort((a, b) => (uids.Contains(a.Uid) ? 0 : 1).CompareTo(uids.Contains(b.Uid) ? 0 : 1));
                foreach (BagItem item in held)
                {
                    if (need == 0) break;
                    int take = Math.Min(need, item.Count);
                    taken.Add(new KeyValuePair<BagItem, int>(item, take));
                    need -= take;
                }
                if (need > 0) result = ServerApiResult.RESULT_NON_MATERIALS;
            }
            if (result == ServerApiResult.GAMEAPIRESULT_OK && Character.Money < recipe.Cost)
            {
                result = ServerApiResult.API_ERROR_LACK_MONEY;
            }
            BagItem product = null;
            if (result == ServerApiResult.GAMEAPIRESULT_OK)
            {
                Character.Money -= recipe.Cost;
                foreach (var t in taken.Concat(saves)) Character.Take(t.Key, t.Value);
                product = Character.Give(recipe.ProductNo, recipe.ProductCount);
                if (evolution) product.Upgrade = 1 + saves.Sum(t => t.Value);
            }
            Send(PacketType.PACKET_TYPE_CREATION_KBN, so =>
            {
                so.WriteInt((int)result);
                so.WriteInt(recipeNo);
                so.WriteInt(product != null ? product.No : 0);
                so.WriteShort(product != null ? recipe.ProductCount : 0);
                so.WriteBool(false);                   // made into the warehouse
            });
        }

        // ItemExchangeExecRequestPacket (lineup): ItemExchangeExecResponsePacket; the lineup's cost items (ItemExchangeLineup.json)
        // go out of the bag and its item comes in
        void ItemExchange(BinaryInputStream request)
        {
            int[] lineup = ItemRows.ExchangeLineup(request.ReadInt());
            ServerApiResult result = lineup != null ? ServerApiResult.GAMEAPIRESULT_OK : ServerApiResult.GAMEAPIRESULT_INVAILD_PARAMETER;
            if (lineup != null)
            {
                BagItem cost;
                lock (Character.Bag)
                {
                    cost = Character.Bag.Find(b => b.No == lineup[1] && !b.Locked && b.Count >= lineup[2]);
                }
                if (cost == null)
                {
                    result = ServerApiResult.RESULT_NON_MATERIALS;
                }
                else
                {
                    Character.Take(cost, lineup[2]);
                    Character.Give(lineup[0], 1);
                }
            }
            Send(PacketType.PACKET_TYPE_ITEM_EXCHANGE_EXEC, so => so.WriteInt((int)result));
        }

        // ItemTypeEnhancesRequest (item, type enhance): ItemTypeEnhancesResponse; the cost items of the row
        // (ItemTypeEnhances.json) go out of the bag and the item takes its monster race
        void ItemTypeEnhance(BinaryInputStream request)
        {
            BagItem item = Character.FindItem(request.ReadLongLong());
            int[] row = ItemRows.TypeEnhance(request.ReadInt());
            ServerApiResult result = item != null && row != null ? ServerApiResult.GAMEAPIRESULT_OK : ServerApiResult.GAMEAPIRESULT_INVAILD_PARAMETER;
            var costs = new List<KeyValuePair<BagItem, int>>();
            for (int i = 1; i < 7 && result == ServerApiResult.GAMEAPIRESULT_OK; i += 2)
            {
                if (row[i] == 0 || row[i + 1] == 0) continue;
                BagItem cost;
                lock (Character.Bag)
                {
                    cost = Character.Bag.Find(b => b.No == row[i] && !b.Locked && b.Count >= row[i + 1]);
                }
                if (cost == null) result = ServerApiResult.RESULT_NON_MATERIALS;
                else costs.Add(new KeyValuePair<BagItem, int>(cost, row[i + 1]));
            }
            if (result == ServerApiResult.GAMEAPIRESULT_OK)
            {
                foreach (var c in costs) Character.Take(c.Key, c.Value);
                item.MonsterType = row[0];
            }
            Send(PacketType.PACKET_TYPE_ITEM_TYPE_ENHANCES, so => so.WriteInt((int)result));
        }

        // WeaponElementStrRequest (equipment, the stone's item number): WeaponElementStrResponse; one stone is used up and the
        // equipment's element becomes the stone's (its element item number, element_no, is the stone's) for the stone's time from
        // now on, when the stone's element is of a level above the element the equipment holds (INVAILD_PARAMETER otherwise)
        void WeaponElementStrengthen(BinaryInputStream request)
        {
            BagItem item = Character.FindItem(request.ReadLongLong());
            int stoneNo = request.ReadInt();
            BagItem stone;
            lock (Character.Bag)
            {
                stone = Character.Bag.Find(b => b.No == stoneNo && !b.Locked);
            }
            ServerApiResult result = ServerApiResult.GAMEAPIRESULT_OK;
            if (item == null || stone == null)
            {
                result = ServerApiResult.RESULT_NON_MATERIALS;
            }
            else if ((int)ElementOf(stoneNo) / 10 <= (int)ElementOf(ElementHeld(item)) / 10)
            {
                result = ServerApiResult.GAMEAPIRESULT_INVAILD_PARAMETER;
            }
            else
            {
                Character.Take(stone, 1);
                item.Element = stoneNo;
                item.ElementFrom = RoomNow();
            }
            Send(PacketType.PACKET_TYPE_WEAPON_ELEMENT_STR, so => so.WriteInt((int)result));
        }

        // EquipBuffListResponsePacket: the bag's equipment whose element a stone raised above level 1, a timed upgrade
        // (ItemDescription.CheckAttUpgrade), while its BuffEx row's effect_time runs: the stone's BuffEx row (Items general_value1),
        // the seconds it lasts and those gone, the stone, its end and now (unix seconds: their difference is the time left) and the
        // equipment
        void EquipBuffList()
        {
            DateTime now = RoomNow();
            var buffs = new List<(Dictionary<string, JToken> Buff, BagItem Item, int Used)>();
            lock (Character.Bag)
            {
                foreach (BagItem item in Character.Bag)
                {
                    var buff = ElementBuff(item.Element);
                    int used = (int)(now - item.ElementFrom).TotalSeconds;
                    if (buff != null && (int)buff["effect_value"] / 10 > 0 && used < (int)buff["effect_time"]) buffs.Add((buff, item, used));
                }
            }
            long unixNow = new DateTimeOffset(now).ToUnixTimeSeconds();
            Send(PacketType.PACKET_TYPE_EQUIP_BUFF_LIST, so =>
            {
                so.WriteByte(buffs.Count);
                foreach (var b in buffs)
                {
                    so.WriteInt((int)b.Buff["id"]);
                    so.WriteInt((int)b.Buff["effect_time"]);
                    so.WriteInt(b.Used);
                    so.WriteInt(b.Item.Element);
                    so.WriteInt((int)(unixNow + (int)b.Buff["effect_time"] - b.Used));
                    so.WriteInt((int)unixNow);
                    so.WriteInt(b.Item.No);
                    so.WriteLongLong(b.Item.Uid);
                }
            });
        }

        // the element item an item holds now: a stone's while its BuffEx row's effect_time runs from ElementFrom, then its own
        // again (none), as the client reads the element after the time
        int ElementHeld(BagItem item)
        {
            var buff = ElementBuff(item.Element);
            return buff != null && (RoomNow() - item.ElementFrom).TotalSeconds >= (int)buff["effect_time"] ? 0 : item.Element;
        }

        // the element an element item gives (the effect value of its ElementBuff, as CommonUtil.GetElemntType reads an
        // equipment's element_no); no item (0) or no row: Unattributed1
        ElementType ElementOf(int itemNo)
        {
            var buff = ElementBuff(itemNo);
            return buff != null ? (ElementType)(byte)(int)buff["effect_value"] : ElementType.Unattributed1;
        }

        // an element item's BuffEx row (the first of its general_value1); none for no item (0) or no row
        Dictionary<string, JToken> ElementBuff(int itemNo)
        {
            var item = itemNo != 0 ? m_Server.Table("Items").Find(r => (int)r["item_no"] == itemNo) : null;
            return item != null ? m_Server.Table("BuffEx").Find(r => (int)r["id"] == (int)item["general_value1"]) : null;
        }

        // RecycleExchageItemForPointRequestPacket (how many, each: unique number, count): RecycleExchageItemForPointResponsePacket;
        // the bag's items that give points (Items recycle_point), not worn nor locked, go for their points
        void RecycleItems(BinaryInputStream request)
        {
            int n = request.ReadByte();
            var taken = new List<KeyValuePair<BagItem, int>>();
            ServerApiResult result = n > 0 ? ServerApiResult.GAMEAPIRESULT_OK : ServerApiResult.GAMEAPIRESULT_INVAILD_PARAMETER;
            for (int i = 0; i < n; i++)
            {
                BagItem item = Character.FindItem(request.ReadLongLong());
                int count = request.ReadByte();
                ItemRow row = item != null ? ItemRows.Find(item.No) : null;
                if (row == null || row.RecyclePoint <= 0 || item.Locked || Character.IsWorn(item.Uid) || count <= 0 || count > item.Count)
                    result = ServerApiResult.GAMEAPIRESULT_INVAILD_PARAMETER;
                else taken.Add(new KeyValuePair<BagItem, int>(item, count));
            }
            if (result == ServerApiResult.GAMEAPIRESULT_OK)
            {
                foreach (var t in taken)
                {
                    Character.RecyclePoint += ItemRows.Find(t.Key.No).RecyclePoint * t.Value;
                    Character.Take(t.Key, t.Value);
                }
            }
            Send(PacketType.PACKET_TYPE_EXCHANGE_ITEM_FOR_POINT, so => so.WriteInt((int)result));
        }

        // RecycleExchagePointForItemRequestPacket (product, count): RecycleExchagePointForItemResponsePacket; the product
        // (RecycleShop.json) comes into the bag for its points
        void RecycleShopTrade(BinaryInputStream request)
        {
            int[] product = ItemRows.RecycleProduct(request.ReadInt());
            int count = request.ReadByte();
            ServerApiResult result = ServerApiResult.GAMEAPIRESULT_OK;
            if (product == null || count <= 0) result = ServerApiResult.GAMEAPIRESULT_INVAILD_PARAMETER;
            else if (Character.RecyclePoint < product[1] * count) result = ServerApiResult.RECYCLE_POINT_SHORT;
            else
            {
                Character.RecyclePoint -= product[1] * count;
                Character.Give(product[0], count);
            }
            Send(PacketType.PACKET_TYPE_EXCHANGE_POINT_FOR_ITEM, so => so.WriteInt((int)result));
        }

        // ---- the collect book ----

        // CollectBookDisplayListShortRequest (character, start, limit): CollectBookDisplayListShortResponse, the items of the
        // character's collect book and their analyse rates (another character's book: empty)
        void CollectBookList(BinaryInputStream request)
        {
            int charaNo = request.ReadInt();
            var book = new List<KeyValuePair<int, int>>();
            if (charaNo == Character.No)
            {
                lock (Character.CollectBook) book.AddRange(Character.CollectBook);
            }
            Send(PacketType.PACKET_TYPE_COLLECTBOOK_LIST_SHORT, so =>
            {
                so.WriteShort(book.Count);
                foreach (var entry in book)
                {
                    so.WriteLongLong(entry.Key);
                    so.WriteByte(entry.Value);
                }
            });
        }

        // CollectBookAnalyzeRequest (item): CollectBookAnalyzeResponse (result, the rate gained); an item of the bag that has a
        // CollectBookItems row, not worn, is analysed: it is used up and its book entry is complete (100 %)
        void CollectBookAnalyze(BinaryInputStream request)
        {
            BagItem item = Character.FindItem(request.ReadLongLong());
            bool inBook = item != null && ItemRows.InCollectBook(item.No);
            int gained = 0;
            if (inBook && !item.Locked && !Character.IsWorn(item.Uid))
            {
                lock (Character.CollectBook)
                {
                    int before;
                    Character.CollectBook.TryGetValue(item.No, out before);
                    gained = 100 - before;
                    Character.CollectBook[item.No] = 100;
                }
                Character.Take(item, 1);
            }
            else inBook = false;
            Send(PacketType.PACKET_TYPE_COLLECTBOOK_ANALYZE, so =>
            {
                so.WriteInt((int)(inBook ? ServerApiResult.GAMEAPIRESULT_OK : ServerApiResult.GAMEAPIRESULT_INVAILD_PARAMETER));
                so.WriteByte(gained);
            });
        }

        // MobBookListGetRequest (from, ascending, how many): MobBookListGetResponse, the monsters of the character's mob book
        // and the item each was registered with, by monster number, from the asked one on; the next one's place while more are left
        void MobBookList(BinaryInputStream request)
        {
            int from = Math.Max(0, request.ReadInt());
            bool ascending = request.ReadBool();
            int limit = request.ReadInt();
            List<KeyValuePair<int, int>> book;
            lock (Character.MobBook) book = Character.MobBook.ToList();
            book.Sort((a, b) => ascending ? a.Key.CompareTo(b.Key) : b.Key.CompareTo(a.Key));
            var page = book.Skip(from).Take(Math.Max(0, limit)).ToList();
            bool more = from + page.Count < book.Count;
            Send(PacketType.PACKET_TYPE_MOBBOOKLIST_GET, so =>
            {
                so.WriteInt((int)ServerApiResult.GAMEAPIRESULT_OK);
                so.WriteBool(more);
                so.WriteShort(page.Count);
                foreach (var entry in page)
                {
                    so.WriteInt(entry.Key);
                    so.WriteInt(entry.Value);
                }
                if (more) so.WriteInt(from + page.Count);
            });
        }

        // ---- pets ----

        // PetCollectionListingResponse: the pets the character collected
        void PetCollectionList()
        {
            int[] pets;
            lock (Character.PetCollection) pets = Character.PetCollection.ToArray();
            Send(PacketType.PACKET_TYPE_PET_COLLECTION_LISTING, so =>
            {
                so.WriteShort(pets.Length);
                foreach (int pet in pets) so.WriteInt(pet);
            });
        }

        // PetDrawSpecialEventRequest (pet number): PetDrawSpecialEventResponse; the first pet, once: a pet of Pets.json is the
        // character's (in its box, level 1) and in its collection
        void FirstPetGift(BinaryInputStream request)
        {
            int petNo = request.ReadInt();
            bool given = Character.FirstPet == 0 && ItemRows.Pet(petNo) != null;
            if (given)
            {
                Character.FirstPet = petNo;
                lock (Character.Pets) Character.Pets.Add(new Pet { Uid = Character.Pets.Count == 0 ? 1 : Character.Pets.Max(p => p.Uid) + 1, No = petNo });
                lock (Character.PetCollection)
                {
                    if (!Character.PetCollection.Contains(petNo)) Character.PetCollection.Add(petNo);
                }
            }
            Send(PacketType.PACKET_TYPE_PET_DRAW_SPQCIAL_EVENT, so => so.WriteInt((int)(given ? ServerApiResult.GAMEAPIRESULT_OK : ServerApiResult.GAMEAPIRESULT_INVAILD_PARAMETER)));
        }

        // PetChangeStateRequest (pet, lock -1/0/1, taking mode -1/0/1) of the pet box: the character's pet is locked or not,
        // walks with the character (the one pet taken out) or stays in the box; PetChangeStateResponse (result)
        void PetChangeState(BinaryInputStream request)
        {
            Pet pet = Character.FindPet(request.ReadLongLong());
            int locked = (sbyte)request.ReadByte();
            int taking = (sbyte)request.ReadByte();
            if (pet != null && locked >= 0) pet.Locked = locked == 1;
            if (pet != null && taking >= 0)
            {
                lock (Character.Pets) foreach (Pet other in Character.Pets) other.Taken = false;
                pet.Taken = taking == 1;
            }
            Send(PacketType.PACKET_TYPE_PET_CHANGE_STATE, so => so.WriteInt((int)(pet != null ? ServerApiResult.GAMEAPIRESULT_OK : ServerApiResult.GAMEAPIRESULT_INVAILD_PARAMETER)));
        }

        // PetSellRequest (pets): the pets of the box (not locked, not walking) go for their Pets.json sell_price, paid to the
        // character; PetSellResponse (result, the price paid); INVAILD_PARAMETER and nothing sold when one cannot go
        void PetSell(BinaryInputStream request)
        {
            int count = request.ReadByte();
            var pets = new List<Pet>();
            for (int i = 0; i < count; i++) pets.Add(Character.FindPet(request.ReadLongLong()));
            bool ok = count > 0 && pets.All(p => p != null && !p.Locked && !p.Taken) && pets.Distinct().Count() == count;
            int price = ok ? pets.Sum(p => (int)DatRow("Pets", p.No)[9]) : 0;
            if (ok)
            {
                lock (Character.Pets) foreach (Pet pet in pets) Character.Pets.Remove(pet);
                Character.Money += price;
            }
            Send(PacketType.PACKET_TYPE_PET_SELL, so =>
            {
                so.WriteInt((int)(ok ? ServerApiResult.GAMEAPIRESULT_OK : ServerApiResult.GAMEAPIRESULT_INVAILD_PARAMETER));
                so.WriteInt(price);
            });
            if (ok) Send(PacketType.PACKET_TYPE_CHRSTAT, so => WriteChrStat(so, Character, new short[5]));   // the money it holds now
        }

        // the exp a pet gathered up to its level (PetLevels.json total_exp of its exp table)
        int PetLevelExp(Pet pet)
        {
            JArray row = DatRow("Pets", pet.No);
            return DatRows("PetLevels").Cast<JArray>().Where(r => (int)r[0] == pet.Level && (int)r[3] == (int)row[7]).Select(r => (int)r[1]).FirstOrDefault();
        }

        // a pet's exp rises by exp: the levels of its exp table (PetLevels.json total_exp, up to its max_lv of Pets.json) it
        // reaches, its exp counting from its level's
        void RaisePet(Pet pet, int exp)
        {
            JArray row = DatRow("Pets", pet.No);
            Func<int, int?> total = level => DatRows("PetLevels").Cast<JArray>().Where(r => (int)r[0] == level && (int)r[3] == (int)row[7]).Select(r => (int?)(int)r[1]).FirstOrDefault();
            int gathered = (total(pet.Level) ?? 0) + pet.Exp + exp;
            while (pet.Level < (int)row[6] && total(pet.Level + 1) <= gathered)
            {
                pet.Level++;
            }
            pet.Exp = gathered - (total(pet.Level) ?? 0);
        }

        // PetMixRequest (pet, material pets, calculation only): the materials (the box's, not locked, not walking) give the pet
        // their Pets.json material_exp and a third of the exp they gathered (their level's total_exp and their exp), as the
        // material bar shows it (MaterialPetBar), for their sell prices in gold; PetMixResponse: the calculation (OK, the level
        // after, the exp, the cost), or the synthesis (PET_MIX_SUCCEEDED: the materials gone, the pet raised, the gold paid, the
        // status with the money left; TOO_LOW_MONEY short of it); INVAILD_PARAMETER for pets not the character's
        void PetMix(BinaryInputStream request)
        {
            Pet pet = Character.FindPet(request.ReadLongLong());
            int count = request.ReadByte();
            var materials = new List<Pet>();
            for (int i = 0; i < count; i++) materials.Add(Character.FindPet(request.ReadLongLong()));
            bool calc = request.ReadBool();
            bool ok = pet != null && materials.All(m => m != null && m != pet && !m.Locked && !m.Taken) && materials.Distinct().Count() == count;
            int exp = ok ? materials.Sum(m => (int)DatRow("Pets", m.No)[8] + (PetLevelExp(m) + m.Exp) / 3) : 0;
            int cost = ok ? materials.Sum(m => (int)DatRow("Pets", m.No)[9]) : 0;
            ServerApiResult result = !ok || (!calc && count == 0) ? ServerApiResult.GAMEAPIRESULT_INVAILD_PARAMETER
                : calc ? ServerApiResult.GAMEAPIRESULT_OK
                : Character.Money < cost ? ServerApiResult.GAMEAPIRESULT_TOO_LOW_MONEY : ServerApiResult.PET_MIX_SUCCEEDED;
            short after = 0;
            if (ok)
            {
                Pet raised = calc ? new Pet { No = pet.No, Level = pet.Level, Exp = pet.Exp } : pet;
                if (!calc && result == ServerApiResult.PET_MIX_SUCCEEDED)
                {
                    lock (Character.Pets) foreach (Pet m in materials) Character.Pets.Remove(m);
                    Character.Money -= cost;
                }
                if (calc || result == ServerApiResult.PET_MIX_SUCCEEDED) RaisePet(raised, exp);
                after = raised.Level;
            }
            Send(PacketType.PACKET_TYPE_PET_MIX, so =>
            {
                so.WriteInt((int)result);
                so.WriteBool(false);                   // no great success
                so.WriteShort(after);
                so.WriteInt(exp);
                so.WriteInt(cost);
            });
            if (result == ServerApiResult.PET_MIX_SUCCEEDED) Send(PacketType.PACKET_TYPE_CHRSTAT, so => WriteChrStat(so, Character, new short[5]));
        }

        // PetGetStatusEffectRequest (pet, pet number, level): PetGetStatusEffectResponse, the status the pet adds by its
        // Pets.json script ("upHp 120*ST_PET_LV;upStr 5*ST_PET_RANK", as the shop's lineup reads it); the character keeps
        // no pets, so a pet of the box (a unique number) has none
        void PetEffect(BinaryInputStream request)
        {
            request.ReadLongLong();
            KeyValuePair<string, int>? pet = ItemRows.Pet(request.ReadInt());
            int level = request.ReadShort();
            var add = new Dictionary<string, int>();
            if (pet != null)
            {
                foreach (string line in pet.Value.Key.Split(';'))
                {
                    string[] split = line.Split(' ');
                    if (split.Length <= 1) continue;
                    string expression = split[1].Replace("ST_PET_LV", level.ToString()).Replace("ST_PET_RANK", pet.Value.Value.ToString());
                    int value = Convert.ToInt32(new System.Data.DataTable().Compute(expression, null));
                    int sum;
                    add.TryGetValue(split[0], out sum);
                    add[split[0]] = sum + value;
                }
            }
            Func<string, int> of = key => { int v; return add.TryGetValue(key, out v) ? v : 0; };
            Send(PacketType.PACKET_TYPE_PET_GET_EFFECT, so =>
            {
                so.WriteBool(pet != null);
                if (pet == null) return;
                so.WriteInt(of("upHp"));
                so.WriteInt(of("upSp"));
                foreach (string key in new[] { "upStr", "upVit", "upInt", "upMen", "upDex" }) so.WriteShort(of(key));
            });
        }

        // ---- the gold warehouse ----

        // BankDepositRequest (money): BankDepositResponse; the character pays the money, the warehouse keeps it less the
        // commission (5 %, as the deposit window says without a Consts row); at least 100 G
        void BankDeposit(BinaryInputStream request)
        {
            int money = request.ReadInt();
            ServerApiResult result = ServerApiResult.GAMEAPIRESULT_OK;
            if (money < 100)
            {
                result = ServerApiResult.BANK_DEPOSIT_MIN_MONEY;
            }
            else if (Character.Money < money)
            {
                result = ServerApiResult.API_ERROR_LACK_MONEY;
            }
            else
            {
                Character.Money -= money;
                m_Account.BankMoney += money - money * 5 / 100;
            }
            Send(PacketType.PACKET_TYPE_BANK_DEPOSIT, so => so.WriteInt((int)result));
        }

        // BankWithdrawRequest (money): BankWithdrawResponse; the money goes from the warehouse to the character
        void BankWithdraw(BinaryInputStream request)
        {
            int money = request.ReadInt();
            bool kept = money > 0 && m_Account.BankMoney >= money;
            if (kept)
            {
                m_Account.BankMoney -= money;
                Character.Money += money;
            }
            Send(PacketType.PACKET_TYPE_BANK_WITHDRAW, so => so.WriteInt((int)(kept ? ServerApiResult.GAMEAPIRESULT_OK : ServerApiResult.API_ERROR_LACK_MONEY)));
        }

        // ---- the avatar warehouse ----

        // AvatarGarageGetInfoResponsePacket: its capacity (20) and the avatars kept
        void AvatarGarageInfo()
        {
            BagItem[] kept;
            lock (m_Account.AvatarGarage)
            {
                kept = m_Account.AvatarGarage.ToArray();
            }
            Send(PacketType.PACKET_TYPE_GET_AVATAR_GARAGE_INFO, so => WriteGarage(so, 20, kept));
        }

        // AvatarGaragePut/TakeOutItemRequestPacket (inventory, the items and counts): the items move between the bag and the
        // avatar warehouse (the item warehouse is not kept here: moving from it is refused)
        void AvatarGarageMove(PacketType type, BinaryInputStream request, bool put)
        {
            var inventory = (InventoryType)request.ReadInt();
            int n = request.ReadInt();
            ServerApiResult result = inventory == InventoryType.BAG ? ServerApiResult.GAMEAPIRESULT_OK : ServerApiResult.GAMEAPIRESULT_INVAILD_PARAMETER;
            for (int i = 0; i < n; i++)
            {
                long uid = request.ReadLongLong();
                request.ReadInt();                     // count (avatars do not stack)
                if (result != ServerApiResult.GAMEAPIRESULT_OK) continue;
                lock (Character.Bag)
                lock (m_Account.AvatarGarage)
                {
                    List<BagItem> from = put ? Character.Bag : m_Account.AvatarGarage;
                    BagItem item = from.Find(b => b.Uid == uid);
                    if (item == null || (put && (item.Locked || Character.IsWorn(uid))))
                    {
                        result = ServerApiResult.GAMEAPIRESULT_NO_SUCH_ITEMSTACK;
                        continue;
                    }
                    from.Remove(item);
                    (put ? m_Account.AvatarGarage : Character.Bag).Add(item);
                }
            }
            Send(type, so => so.WriteInt((int)result));
        }

        // AvatarGarageMoveFromShopResponsePacket: the shop box holds nothing bought, so nothing moves
        void AvatarGarageFromShopBox()
        {
            Send(PacketType.PACKET_TYPE_MOVE_AVATAR_GARAGE_ITEM_FROM_SHOPBOX, so =>
            {
                so.WriteInt((int)ServerApiResult.GAMEAPIRESULT_OK);
                so.WriteInt(0);
                so.WriteInt(0);
            });
        }

        // ---- equipment ----

        // ItemBuildup2Request (item, materials and their counts): ItemBuildup2Respons; the materials' upgrade exp is added to
        // the item (its level rises by the levels of ItemLevels.json, up to its maximum) and costs as much money (1 G a point);
        // the item gains it as the client counts it (EQUpgradeItemSelectWindow.CalculateExpAndCost): half as much again from
        // one of the same item, a quarter from one of its kind, and a piece of equipment adds a third of the exp it gathered
        void ItemBuildup2(BinaryInputStream request)
        {
            long uid = request.ReadLongLong();
            int n = request.ReadByte();
            long[] materialUids = new long[n];
            int[] counts = new int[n];
            for (int i = 0; i < n; i++) materialUids[i] = request.ReadLongLong();
            for (int i = 0; i < n; i++) counts[i] = request.ReadShort();

            BagItem item = Character.FindItem(uid);
            ItemRow row = item != null ? ItemRows.Find(item.No) : null;
            var materials = new List<BagItem>();
            int exp = 0, gain = 0;
            ServerApiResult result = row != null ? ServerApiResult.GAMEAPIRESULT_OK : ServerApiResult.GAMEAPIRESULT_NO_SUCH_ITEMSTACK;
            for (int i = 0; i < n && result == ServerApiResult.GAMEAPIRESULT_OK; i++)
            {
                BagItem material = Character.FindItem(materialUids[i]);
                ItemRow materialRow = material != null ? ItemRows.Find(material.No) : null;
                if (materialRow == null || material == item || material.Count < counts[i] || material.Locked || Character.IsWorn(material.Uid))
                {
                    result = ServerApiResult.GAMEAPIRESULT_NO_SUCH_ITEMSTACK;
                    break;
                }
                materials.Add(material);
                int plus = materialRow.UpgradeExp * counts[i];
                exp += plus;
                if (material.No == item.No) plus = (int)Math.Floor(plus * 1.5f);
                else if (materialRow.Kind == row.Kind && materialRow.SubKind == row.SubKind) plus = (int)Math.Floor(plus * 1.25f);
                if (materialRow.Kind == (int)ItemElementBase.NewItemKind.WEAPON || materialRow.Kind == (int)ItemElementBase.NewItemKind.ARMOR)
                {
                    plus += (int)Math.Floor((material.Exp + (ItemRows.LevelExp(material.Upgrade) ?? 0)) / 3f);
                }
                gain += plus;
            }
            if (result == ServerApiResult.GAMEAPIRESULT_OK && Character.Money < exp)
            {
                result = ServerApiResult.API_ERROR_LACK_MONEY;
            }
            if (result == ServerApiResult.GAMEAPIRESULT_OK)
            {
                Character.Money -= exp;
                for (int i = 0; i < materials.Count; i++) Character.Take(materials[i], counts[i]);
                int gathered = (ItemRows.LevelExp(item.Upgrade) ?? 0) + item.Exp + gain;
                while (item.Upgrade < row.UpgradeMaxLevel && ItemRows.LevelExp(item.Upgrade + 1) <= gathered)
                {
                    item.Upgrade++;
                }
                item.Exp = gathered - (ItemRows.LevelExp(item.Upgrade) ?? 0);
            }
            Send(PacketType.PACKET_TYPE_ITEM_BUILDUP2, so =>
            {
                so.WriteInt((int)result);
                so.WriteInt(item != null ? item.Upgrade : 0);
                so.WriteByte((int)ItemBuildup2Respons.SUCCESS_CODE.SUCCESS_CODE_NOMAL);
            });
        }

        // EquipPutOnRequestPacket (unique number, point, skip notify): EquipPutOnResponsePacket; the part follows from the
        // item's kind as the bag reads it (ItemBagUIManager.EquipPartsCheck), an accessory takes the point asked or the first free;
        // FAILED for no equipment, equipment above the character's level (its equip_lv) or of other jobs
        void EquipPutOn(BinaryInputStream request)
        {
            long uid = request.ReadLongLong();
            int point = request.ReadInt();
            BagItem item = Character.FindItem(uid);
            ItemRow row = item != null ? ItemRows.Find(item.No) : null;
            int part = row != null && row.EquipLv <= Character.Level && row.Jobs.Contains(Character.Job) ? EquipPart(row, point) : -1;
            if (part < 0)
            {
                Send(PacketType.PACKET_TYPE_EQUIPPUTON, so =>
                {
                    so.WriteByte((int)EquipPutOnResponsePacket.Result.FAILED);
                    so.WriteLongLong(uid);
                });
                return;
            }
            bool avatar = row.Kind == (int)ItemElementBase.NewItemKind.AVATAR_WEAPON || row.Kind == (int)ItemElementBase.NewItemKind.AVATAR_ARMOR || IsLook(row);
            (avatar ? Character.AvatarEquip : Character.Equip)[part] = uid;
            Send(PacketType.PACKET_TYPE_EQUIPPUTON, so =>
            {
                so.WriteByte((int)EquipPutOnResponsePacket.Result.SUCCESS);
                so.WriteLongLong(uid);
            });
            PushChrStat(Character);                    // its status with it (CHRSTAT): the 戦闘力 it gives
        }

        // the part as the equipment window sorts the item (EquipSetPartsController.GetEquipParts), the points of the request
        // for a second weapon or an accessory; -1 for no equipment
        int EquipPart(ItemRow row, int point)
        {
            var p = (EquipPutOnRequestPacket.EquipPoint)point;
            bool avatar = row.Kind == (int)ItemElementBase.NewItemKind.AVATAR_WEAPON || row.Kind == (int)ItemElementBase.NewItemKind.AVATAR_ARMOR || IsLook(row);
            if (IsLook(row) && LookPart(row) >= 0) return LookPart(row);
            if (row.Kind == (int)ItemElementBase.NewItemKind.WEAPON || row.Kind == (int)ItemElementBase.NewItemKind.AVATAR_WEAPON)
            {
                if (avatar) return (int)(p == EquipPutOnRequestPacket.EquipPoint.WEAPON_SUB ? EquipListResponsePacket.AvatarParts.LEFT : EquipListResponsePacket.AvatarParts.RIGHT);
                return (int)(p == EquipPutOnRequestPacket.EquipPoint.WEAPON_SUB ? EquipListResponsePacket.EquipParts.LEFT : EquipListResponsePacket.EquipParts.RIGHT);
            }
            if (row.Kind != (int)ItemElementBase.NewItemKind.ARMOR && !avatar)
            {
                return -1;
            }
            switch ((ItemElementBase.NewItemSubKind)row.SubKind)
            {
                case ItemElementBase.NewItemSubKind.HEAD: return avatar ? (int)EquipListResponsePacket.AvatarParts.HEAD : (int)EquipListResponsePacket.EquipParts.HEAD;
                case ItemElementBase.NewItemSubKind.FUKUPPER: return avatar ? (int)EquipListResponsePacket.AvatarParts.TOP : (int)EquipListResponsePacket.EquipParts.TOP;
                case ItemElementBase.NewItemSubKind.FUKUUNDER: return avatar ? (int)EquipListResponsePacket.AvatarParts.UNDER : (int)EquipListResponsePacket.EquipParts.UNDER;
                case ItemElementBase.NewItemSubKind.MAGIC_STONE: return (int)EquipListResponsePacket.EquipParts.JUEL;
                case ItemElementBase.NewItemSubKind.SUB: return (int)EquipListResponsePacket.EquipParts.LEFT;
            }
            switch (p)
            {
                case EquipPutOnRequestPacket.EquipPoint.ACCESSARY_TWO: return avatar ? (int)EquipListResponsePacket.AvatarParts.ACCESSARY2 : (int)EquipListResponsePacket.EquipParts.ACCESSARY2;
                case EquipPutOnRequestPacket.EquipPoint.ACCESSARY_THREE: return avatar ? (int)EquipListResponsePacket.AvatarParts.ACCESSARY3 : (int)EquipListResponsePacket.EquipParts.ACCESSARY3;
                case EquipPutOnRequestPacket.EquipPoint.ACCESSARY_FOUR: return avatar ? (int)EquipListResponsePacket.AvatarParts.ACCESSARY4 : (int)EquipListResponsePacket.EquipParts.ACCESSARY4;
                default: return avatar ? (int)EquipListResponsePacket.AvatarParts.ACCESSARY1 : (int)EquipListResponsePacket.EquipParts.ACCESSARY1;
            }
        }

        // EquipTakeOffRequestPacket (unique number): EquipTakeOffResponsePacket, then the status without it (CHRSTAT)
        void EquipTakeOff(BinaryInputStream request)
        {
            long uid = request.ReadLongLong();
            bool worn = Character.IsWorn(uid);
            Array.ForEach(new[] { Character.Equip, Character.AvatarEquip }, parts =>
            {
                int i = Array.IndexOf(parts, uid);
                if (i >= 0) parts[i] = 0;
            });
            Send(PacketType.PACKET_TYPE_EQUIPTAKEOFF, so =>
            {
                so.WriteByte((int)(worn ? EquipTakeOffResponsePacket.Result.SUCCESS : EquipTakeOffResponsePacket.Result.FAILED));
                so.WriteLongLong(uid);
            });
            if (worn) PushChrStat(Character);          // the 戦闘力 without it
        }

        // EquipSetLoadRequest (set): EquipSetLoadResponse, the set as it was saved (every part empty before)
        void EquipSetLoad(BinaryInputStream request)
        {
            int setNo = request.ReadInt();
            long[] set;
            lock (Character.EquipSets)
            {
                set = Character.EquipSets.TryGetValue(setNo, out set) ? (long[])set.Clone() : new long[18];
            }
            Send(PacketType.PACKET_TYPE_EQUIP_SET_LOAD, so =>
            {
                foreach (long uid in set) so.WriteLongLong(uid);
            });
        }

        // EquipSetSaveRequest (set, 18 unique numbers): EquipSetSaveResponse; the set is kept
        void EquipSetSave(BinaryInputStream request)
        {
            int setNo = request.ReadInt();
            long[] set = new long[18];
            for (int i = 0; i < set.Length; i++) set[i] = request.ReadLongLong();
            lock (Character.EquipSets)
            {
                Character.EquipSets[setNo] = set;
            }
            Send(PacketType.PACKET_TYPE_EQUIP_SET_SAVE, so => so.WriteInt((int)ServerApiResult.GAMEAPIRESULT_OK));
        }

        // EnableItemSpecialBuffResponsePacket: no item's special buff is running
        void ItemSpecialBuffInfo()
        {
            Send(PacketType.PACKET_TYPE_GET_ENABLE_ITEM_SPECIAL_BUFF_INFO, so =>
            {
                so.WriteInt((int)ServerApiResult.GAMEAPIRESULT_OK);
                so.WriteInt(0);
            });
        }

        // the crystal / element case's list (InventoryListResponsePacket.Read): its capacity, the items crystallized into the
        // crystal case or put into the element case
        void CaseList(PacketType type, BinaryInputStream request)
        {
            List<BagItem> kept = type == PacketType.PACKET_TYPE_CRYSTALCASE_LIST ? Character.CrystalCase : Character.ElementCase;
            BagItem[] items;
            lock (kept) items = kept.ToArray();
            Send(type, so => WriteGarage(so, CasePlacesOf(Character, type == PacketType.PACKET_TYPE_CRYSTALCASE_LIST), items));
        }

        // BuildArosalRequest (the equipment, the material equipment, then the orbs, stones and special items: unique number and
        // count each): BuildArosalResponse (result, success); the materials go out of the bag and the equipment is awakened
        // once more (INVAILD_PARAMETER when an item is missing or the equipment is its own material)
        void Arousal(BinaryInputStream request)
        {
            BagItem target = Character.FindItem(request.ReadLongLong());
            BagItem cost = Character.FindItem(request.ReadLongLong());
            var used = new List<KeyValuePair<BagItem, int>>();
            for (int list = 0; list < 3; list++)
            {
                int count = request.ReadByte();
                for (int i = 0; i < count; i++)
                {
                    used.Add(new KeyValuePair<BagItem, int>(Character.FindItem(request.ReadLongLong()), request.ReadShort()));
                }
            }
            bool ok = target != null && cost != null && cost != target && used.All(u => u.Key != null && u.Key.Count >= u.Value);
            if (ok)
            {
                Character.Take(cost, cost.Count);
                foreach (var u in used) Character.Take(u.Key, u.Value);
                target.Arousal++;
            }
            Send(PacketType.PACKET_TYPE_AROSAL, so =>
            {
                so.WriteInt((int)(ok ? ServerApiResult.GAMEAPIRESULT_OK : ServerApiResult.GAMEAPIRESULT_INVAILD_PARAMETER));
                so.WriteBool(ok);
            });
        }

        // PetFeedRequest (pet, then each food's unique number and count): PetFeedResponse; the foods of PetFoodItems.json for
        // the character's pet go out of the bag and their exp to the pet (RaisePet); INVAILD_PARAMETER for another pet or item
        void PetFeed(BinaryInputStream request)
        {
            Pet pet = Character.FindPet(request.ReadLongLong());
            int count = request.ReadShort();
            var foods = new List<KeyValuePair<BagItem, int>>();
            for (int i = 0; i < count; i++)
            {
                foods.Add(new KeyValuePair<BagItem, int>(Character.FindItem(request.ReadLongLong()), request.ReadShort()));
            }
            Func<BagItem, int> exp = item => item == null ? 0 : DatTable.Rows(System.IO.File.ReadAllText(System.IO.Path.Combine(m_Server.ResourceDir, "dat", "PetFoodItems.json")))
                .Where(r => (int)r["item_id"] == item.No && (int)r["pet_id"] == pet.No).Select(r => (int)r["exp"]).FirstOrDefault();
            bool ok = pet != null && foods.Count > 0 && foods.All(f => exp(f.Key) > 0 && f.Key.Count >= f.Value);
            if (ok)
            {
                int gained = 0;
                foreach (var food in foods)
                {
                    gained += exp(food.Key) * food.Value;
                    Character.Take(food.Key, food.Value);
                }
                RaisePet(pet, gained);
            }
            Send(PacketType.PACKET_TYPE_PET_FEED_ITEM_UNIQUE, so => so.WriteInt((int)(ok ? ServerApiResult.GAMEAPIRESULT_OK : ServerApiResult.GAMEAPIRESULT_INVAILD_PARAMETER)));
        }

        // CrystalCaseGetAddStatusResponse: the 13 values the crystal case adds (the items kept add none here)
        void CrystalCaseStatus()
        {
            Send(PacketType.PACKET_TYPE_CRYSTALCASE_GET_STATUS, so =>
            {
                for (int i = 0; i < 13; i++) so.WriteInt(0);
            });
        }

        // ElementCaseGetAddStatusResponse: the resistances to fire, water, wind, earth, light, dark the element case adds, then
        // those of its soul gems (the items of Items.json give none: no row says a resistance)
        void ElementCaseStatus()
        {
            Send(PacketType.PACKET_TYPE_ELEMENTCASE_GET_STATUS, so =>
            {
                for (int i = 0; i < 12; i++) so.WriteJavaFloat(0f);
            });
        }

        // CrystalCaseCrystallizeRequest (unique number, amount, inventory, cost item): a rune item of the bag not worn goes
        // into the crystal case while it has room (CRYSTALCASE_ITEM_OVER when full, CRYSTALCASE_ERROR_ITEM otherwise)
        void CrystalCaseCrystallize(BinaryInputStream request)
        {
            BagItem item = Character.FindItem(request.ReadLongLong());
            ItemRow row = item != null ? ItemRows.Find(item.No) : null;
            ServerApiResult result = ServerApiResult.SERVER_API_RESULT_CRYSTALCASE_ERROR_ITEM;
            lock (Character.CrystalCase)
            {
                if (Character.CrystalCase.Count >= CasePlacesOf(Character, true))
                {
                    result = ServerApiResult.SERVER_API_RESULT_CRYSTALCASE_ITEM_OVER;
                }
                else if (row != null && row.IsRune && !Character.IsWorn(item.Uid))
                {
                    lock (Character.Bag) Character.Bag.Remove(item);
                    Character.CrystalCase.Add(item);
                    result = ServerApiResult.GAMEAPIRESULT_OK;
                }
            }
            Send(PacketType.PACKET_TYPE_CRYSTALCASE_CRYSTALLIZE, so => so.WriteInt((int)result));
        }

        // ElementCaseInRequest (unique number, amount, bag or warehouse): an astra equipment not worn goes out of the bag or
        // the warehouse into the element case while it has room (ElementCaseMax when full, INVAILD_PARAMETER otherwise)
        void ElementCaseIn(BinaryInputStream request)
        {
            long uid = request.ReadLongLong();
            request.ReadInt();
            List<BagItem> from = (InventoryType)request.ReadByte() == InventoryType.GARAGE ? Character.Garage : Character.Bag;
            ServerApiResult result = ServerApiResult.GAMEAPIRESULT_INVAILD_PARAMETER;
            lock (Character.Bag)
            {
                BagItem item = from.Find(b => b.Uid == uid);
                ItemRow row = item != null ? ItemRows.Find(item.No) : null;
                lock (Character.ElementCase)
                {
                    if (Character.ElementCase.Count >= CasePlacesOf(Character, false))
                    {
                        result = ServerApiResult.ElementCaseMax;
                    }
                    else if (row != null && row.IsAstra && !Character.IsWorn(uid))
                    {
                        from.Remove(item);
                        Character.ElementCase.Add(item);
                        result = ServerApiResult.GAMEAPIRESULT_OK;
                    }
                }
            }
            m_Server.Log("[game] " + m_Name + " element case in of item " + uid + ": " + (result == ServerApiResult.GAMEAPIRESULT_OK ? "kept" : result.ToString()));
            Send(PacketType.PACKET_TYPE_ELEMENTCASE_IN, so => so.WriteInt((int)result));
        }

        // ElementCaseOutRequest (unique number, amount, bag or warehouse): the item of the element case goes back; the answer is
        // OK (ERR_CRYSTAL_LOCK, the one result the restore window's success branch checks, is the OK value), INVAILD_PARAMETER for an item not kept
        void ElementCaseOut(BinaryInputStream request)
        {
            long uid = request.ReadLongLong();
            request.ReadInt();
            List<BagItem> to = (InventoryType)request.ReadByte() == InventoryType.GARAGE ? Character.Garage : Character.Bag;
            ServerApiResult result = ServerApiResult.GAMEAPIRESULT_INVAILD_PARAMETER;
            lock (Character.Bag)
            {
                lock (Character.ElementCase)
                {
                    BagItem item = Character.ElementCase.Find(b => b.Uid == uid);
                    if (item != null)
                    {
                        Character.ElementCase.Remove(item);
                        to.Add(item);
                        result = ServerApiResult.GAMEAPIRESULT_OK;
                    }
                }
            }
            m_Server.Log("[game] " + m_Name + " element case out of item " + uid + ": " + (result == ServerApiResult.GAMEAPIRESULT_OK ? "given back" : result.ToString()));
            Send(PacketType.PACKET_TYPE_ELEMENTCASE_OUT, so => so.WriteInt((int)result));
        }
    }
}
