// Stand-in for the game's servers: what a character holds (the bag, the equipment worn), kept in memory with the character.
using System;
using System.Collections.Generic;

namespace GameServer
{
    // One item of a bag: its unique number, its item number (ServerResources/dat/Items.json), how many, locked or not,
    // and what was done to a piece of equipment (upgrade count, element).
    public class BagItem
    {
        public long Uid;
        public int No;
        public int Count;
        public bool Locked;
        public int Upgrade;
        public int Exp;                    // the upgrade exp gathered since the item reached its upgrade level
        public int Element;
        public DateTime ElementFrom;       // when a stone gave the element (WEAPON_ELEMENT_STR)
        public int MonsterType;            // the monster race a type enhance gave the equipment (0: none)
        public byte Arousal;               // how often the equipment was awakened (AROSAL)
    }

    // One pet a character keeps: its unique number, its pet number (ServerResources/dat/Pets.json), level and exp (counted
    // from its level's), whether it walks with the character (taken out of the box) and whether it is locked.
    public class Pet
    {
        public long Uid;
        public int No;
        public short Level = 1;
        public int Exp;
        public bool Taken;
        public bool Locked;
    }

    public partial class Account
    {
        // the money in the account's gold warehouse (BANK_*)
        public long BankMoney;

        // the avatars kept in the account's avatar warehouse (AVATAR_GARAGE_*)
        public readonly List<BagItem> AvatarGarage = new List<BagItem>();
    }

    public partial class Character
    {
        // the bag (a new character holds nothing)
        public readonly List<BagItem> Bag = new List<BagItem>();

        // the unique numbers of the items worn, by EquipListResponsePacket.EquipParts and .AvatarParts (0: none)
        public readonly long[] Equip = new long[(int)EquipListResponsePacket.EquipParts.MAX];
        public readonly long[] AvatarEquip = new long[(int)EquipListResponsePacket.AvatarParts.MAX];

        // the equipment sets saved (EQUIP_SET_SAVE): set number -> the 18 unique numbers in the request's order
        public readonly Dictionary<int, long[]> EquipSets = new Dictionary<int, long[]>();

        // the recycle points gathered (GET_RECYCLE_POINT_INFO, EXCHANGE_ITEM_FOR_POINT)
        public int RecyclePoint;

        // the collect book: item number -> analyse rate (%), and who may see it (CollectBookPermissionGetResponse.AccessPermission)
        public readonly Dictionary<int, int> CollectBook = new Dictionary<int, int>();
        public int CollectBookPermission;

        // the pets collected (Pets.json pet numbers; PET_COLLECTION_LISTING) and the first pet given (PET_DRAW_SPQCIAL_EVENT:
        // its pet number, 0 before)
        public readonly List<int> PetCollection = new List<int>();
        public int FirstPet;

        // the pets the character keeps in its pet box (PET_LISTING): the first pet given and those it got since; their exp
        // rises by food (PET_FEED_ITEM_UNIQUE) and synthesis (PET_MIX), they walk with the character or stay in the box, are
        // locked (PET_CHANGE_STATE) or sold (PET_SELL)
        public readonly List<Pet> Pets = new List<Pet>();

        public Pet FindPet(long uid)
        {
            lock (Pets)
            {
                return Pets.Find(p => p.Uid == uid);
            }
        }

        // the adventure points (DP, full at DPControler.DP_MAX): a transport of MainTowerTransport spends its cost_dp, a repair
        // item (HealAdventurePoint) fills them
        public int Dp = DPControler.DP_MAX;

        // the mob book: monster number -> the item it was registered with (MOBBOOKLIST_GET; a new character has none)
        public readonly Dictionary<int, int> MobBook = new Dictionary<int, int>();

        // the rune items crystallized into the crystal case (CRYSTALCASE_CRYSTALLIZE)
        public readonly List<BagItem> CrystalCase = new List<BagItem>();

        // the astra equipment put into the element case (ELEMENTCASE_IN) and not yet given back (ELEMENTCASE_OUT)
        public readonly List<BagItem> ElementCase = new List<BagItem>();

        long m_NextItemUid = 1001;

        // puts count of an item into the bag: on its stack when it stacks and one is held, else as a new item (a piece of
        // equipment at level 1)
        public BagItem Give(int itemNo, int count)
        {
            lock (Bag)
            {
                ItemRow row = ItemRows.Find(itemNo);
                BagItem item = row != null && row.MaxStack > 1 ? Bag.Find(b => b.No == itemNo) : null;
                if (item == null)
                {
                    item = new BagItem { Uid = m_NextItemUid++, No = itemNo, Upgrade = ItemRows.FreshLevel(itemNo) };
                    Bag.Add(item);
                }
                item.Count += count;
                return item;
            }
        }

        public BagItem FindItem(long uid)
        {
            lock (Bag)
            {
                return Bag.Find(b => b.Uid == uid);
            }
        }

        // takes count of an item out of the bag (the item goes when none is left)
        public void Take(BagItem item, int count)
        {
            lock (Bag)
            {
                item.Count -= count;
                if (item.Count <= 0)
                {
                    Bag.Remove(item);
                }
            }
        }

        public bool IsWorn(long uid)
        {
            return System.Array.IndexOf(Equip, uid) >= 0 || System.Array.IndexOf(AvatarEquip, uid) >= 0;
        }
    }
}
