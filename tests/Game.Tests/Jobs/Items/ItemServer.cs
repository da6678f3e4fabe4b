using System.Collections.Generic;
using Game.Tests.Support;

namespace Game.Tests.Jobs.Items
{
    // The answers of the item jobs' common requests (bag, equipment, buffs), written in the order the game's response
    // classes read them. The bag holds the items of ServerResources/dat/Items.json the test puts in it.
    public static class ItemServer
    {
        public struct Item
        {
            public long uid;
            public int no;
            public int count;
            public bool locked;
            public Item(long uid, int no, int count, bool locked = false)
            {
                this.uid = uid; this.no = no; this.count = count; this.locked = locked;
            }
        }

        public static List<Item> Bag = new List<Item>();
        public static int Capacity = 100;
        public static List<Item> Garage = new List<Item>();
        public static int GarageCapacity = 50;

        // closes what a test left open: the windows the game registered for deletion, then the job's manager
        public static void Leave()
        {
            CommonApiBase.AllDeleteUIObject();
            FieldWorld.Leave();
        }

        // answers the bag by page (the whole list the login reads, and the equipment list, the server stand-in answers
        // itself: nothing worn), the full list, garage and case lists, unique item info and the buff lists; first it
        // forgets the answers earlier tests left in the shared world (e.g. an equipment list wearing other items)
        public static void AnswerBag(params Item[] items)
        {
            FieldWorld.Server.ClearAnswers();
            Bag = new List<Item>(items);
            Garage = new List<Item>();
            GameServer.Server server = FieldWorld.Server;
            server.Answer(PacketType.PACKET_TYPE_INVENTRYLIST_BY_PAGE, PacketType.PACKET_TYPE_INVENTRYLIST_BY_PAGE, (rq, so) => WritePage(so, Bag, Capacity));
            server.Answer(PacketType.PACKET_TYPE_INVENTORYLIST_FULL, PacketType.PACKET_TYPE_INVENTORYLIST_FULL, (rq, so) => {
                so.WriteShort(Capacity);
                so.WriteShort(Bag.Count);
                foreach (Item item in Bag)
                {
                    so.WriteLongLong(item.uid);
                    so.WriteInt(item.no);
                    so.WriteShort(item.count);
                    so.WriteByte(0);               // build level
                    so.WriteBool(item.locked);
                    so.WriteByte(0);               // uneven reduce
                }
                so.WriteByte(rq.ReadByte());       // inventory type
                so.WriteInt(0);                    // owner
                so.WriteInt(1000);                 // weight limit
            });
            // the crystal and element cases hold nothing
            server.Answer(PacketType.PACKET_TYPE_CRYSTALCASE_LIST, PacketType.PACKET_TYPE_CRYSTALCASE_LIST, (rq, so) => { so.WriteInt(10); so.WriteInt(0); });
            server.Answer(PacketType.PACKET_TYPE_ELEMENTCASE_LIST, PacketType.PACKET_TYPE_ELEMENTCASE_LIST, (rq, so) => { so.WriteInt(10); so.WriteInt(0); });
            server.Answer(PacketType.PACKET_TYPE_EQUIP_BUFF_LIST, PacketType.PACKET_TYPE_EQUIP_BUFF_LIST, (rq, so) => so.WriteByte(0));
            server.Answer(PacketType.PACKET_TYPE_GET_ENABLE_ITEM_SPECIAL_BUFF_INFO, PacketType.PACKET_TYPE_GET_ENABLE_ITEM_SPECIAL_BUFF_INFO, (rq, so) => {
                so.WriteInt((int)ServerApiResult.GAMEAPIRESULT_OK);
                so.WriteInt(0);
            });
            server.Answer(PacketType.PACKET_TYPE_GARAGE_LIST_BY_PAGE, PacketType.PACKET_TYPE_GARAGE_LIST_BY_PAGE, (rq, so) => WritePage(so, Garage, GarageCapacity));
            // every unique item is a weapon here: its upgrade count, attack values, element, no slots
            server.Answer(PacketType.PACKET_TYPE_ITEMINFO, PacketType.PACKET_TYPE_ITEMINFO_WEAPON, (rq, so) => {
                so.WriteLongLong(rq.ReadLongLong());
                for (int i = 0; i < 6; i++) so.WriteInt(0);    // upgrade count, min/max atk, min/max matk, adjusted exp
                so.WriteInt(0);                    // element
                so.WriteByte(0);                   // slot items
                so.WriteInt(0);                    // slot capacity
                so.WriteInt(0);                    // slot count
                so.WriteByte(0);                   // weapon type
            });
            server.Answer(PacketType.PACKET_TYPE_EQUIP_SET_LOAD, PacketType.PACKET_TYPE_EQUIP_SET_LOAD, (rq, so) => {
                for (int i = 0; i < 18; i++) so.WriteLongLong(0);
            });
            server.Answer(PacketType.PACKET_TYPE_ITEM_STATUSUP_INFO_LIST, PacketType.PACKET_TYPE_ITEM_STATUSUP_INFO_LIST, (rq, so) => so.WriteShort(0));
        }

        // one page (the only one) of a bag or garage list as InventoryListResponsePacket.ReadV2 reads it, version 4
        static void WritePage(BinaryOutputStream so, List<Item> items, int capacity)
        {
            so.WriteShort(4);
            so.WriteInt(capacity);
            so.WriteInt(items.Count);
            so.WriteInt(0);                        // page
            so.WriteInt(1);                        // pages
            so.WriteInt(items.Count);
            foreach (Item item in items)
            {
                so.WriteLongLong(item.uid);
                so.WriteInt(item.no);
                so.WriteInt(item.count);
                so.WriteShort(item.locked ? 1 : 0);
                so.WriteInt(0);                    // released character
                so.WriteByte(0);                   // uneven reduce
                so.WriteByte(0);                   // arousal count
                so.WriteInt(0);                    // monster type
                so.WriteInt(0);                    // type release character
                so.WriteShort(0);                  // additional status
                so.WriteInt(0);                    // trade state
                for (int i = 0; i < 9; i++) so.WriteInt(0);    // upgrade count, attack/defence values, adjusted exp, element
                so.WriteByte(0);                   // weapon type
                for (int i = 0; i < 3; i++) so.WriteInt(0);    // exp, slot capacity (no slots), slot count
                so.WriteBool(true);                // mail attach
                so.WriteBool(true);                // trade
            }
        }
    }
}
