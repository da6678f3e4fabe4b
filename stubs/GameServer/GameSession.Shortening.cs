// Stand-in for the game's servers: the crafting's shortening by hourglasses (家具の砂時計, the Consts rows
// GuildRoomHouseShorteningItem and MyRoomShorteningItem) held in the bag or the warehouse: each brings the guild housing's
// crafting slot or the my room workshop's piece its general_value1 minutes closer to done.
using System;

namespace GameServer
{
    public partial class GameSession
    {
        // the general_value1 (minutes) of the served Items row of an item, 0 without its row
        int ShorteningMinutes(int itemNo)
        {
            Newtonsoft.Json.Linq.JToken row = Array.Find(GuildTable("Items"), r => (int)r[0] == itemNo);
            return row != null ? (int)row[41] : 0;
        }

        // the minutes of the hourglass of that item number when the item (uid) held in the bag or the warehouse is one, else 0
        int HeldHourglassMinutes(long uid, int hourglass)
        {
            BagItem item = Character != null ? Character.FindItem(uid) : null;
            if (item == null && Character != null)
            {
                lock (Character.Garage) item = Character.Garage.Find(b => b.Uid == uid);
            }
            return item != null && item.No == hourglass ? ShorteningMinutes(hourglass) : 0;
        }

        // GuildRoomHouseTimeItemRequestPacket (slot, the hourglass's item): a member of the guild uses one hourglass on a slot of
        // its housing crafting a piece (ALREADY_ENDED when it is done; SHORTENING_NOT_ENOUGH when the item is not an hourglass
        // held). GuildRoomHouseTimeItemResponsePacket
        void GuildRoomHouseTimeItem(BinaryInputStream request)
        {
            int index = request.ReadInt();
            long uid = request.ReadLongLong();
            ServerApiResult result = ServerApiResult.GAMEAPIRESULT_INVAILD_PARAMETER;
            int hourglass = ConstItem("GuildRoomHouseShorteningItem");
            int minutes = HeldHourglassMinutes(uid, hourglass);
            Guild guild = OwnGuild;
            lock (Guilds.Lock)
            {
                GuildHouseSlot slot = HouseSlot(guild, index);
                if (slot == null || slot.Recipe == 0) { }
                else if (slot.FinishAt <= DateTimeOffset.UtcNow.ToUnixTimeSeconds())
                {
                    result = ServerApiResult.ALREADY_ENDED;
                }
                else if (minutes <= 0 || !TakeItems(hourglass, 1))
                {
                    result = ServerApiResult.SHORTENING_NOT_ENOUGH;
                }
                else
                {
                    slot.FinishAt -= minutes * 60;
                    result = ServerApiResult.GAMEAPIRESULT_OK;
                }
            }
            m_Server.Log("[game] " + m_Name + " GUILD_ROOM_HOUSE_TIME_ITEM " + index + ": " + result);
            Send(PacketType.PACKET_TYPE_GUILD_ROOM_HOUSE_TIME_ITEM, so => so.WriteInt((int)result));
        }

        // MyRoomFurnitureBuildShorteningRequestPacket (slot, the hourglass's item number, count): that many hourglasses are used on
        // the workshop's piece being made in the slot (ALREADY_ENDED when it is done; SHORTENING_NOT_ENOUGH when fewer are held).
        // MyRoomFurnitureBuildShorteningResponsePacket
        void MyRoomReduceTime(BinaryInputStream request)
        {
            int index = request.ReadInt();
            long itemNo = request.ReadLongLong();
            int amount = request.ReadInt();
            ServerApiResult result = ServerApiResult.IllegalRequest;
            int hourglass = ConstItem("MyRoomShorteningItem");
            int minutes = ShorteningMinutes(hourglass);
            WorkshopSlot made = Character.Workshop.Find(w => w.Slot == index);
            Newtonsoft.Json.Linq.JToken recipe = made != null ? RecipeRow(made.Recipe) : null;
            if (recipe == null || itemNo != hourglass || amount < 1) { }
            else if (made.Started + (long)((float)recipe[14] * 3600) <= DateTimeOffset.UtcNow.ToUnixTimeSeconds())
            {
                result = ServerApiResult.ALREADY_ENDED;
            }
            else if (minutes <= 0 || !TakeItems(hourglass, amount))
            {
                result = ServerApiResult.SHORTENING_NOT_ENOUGH;
            }
            else
            {
                made.Started -= amount * minutes * 60;
                result = ServerApiResult.GAMEAPIRESULT_OK;
            }
            m_Server.Log("[game] " + m_Name + " MYROOM_REDUCE_TIME " + index + " " + itemNo + " x" + amount + ": " + result);
            Send(PacketType.PACKET_TYPE_MYROOM_REDUCE_TIME, so => so.WriteInt((int)result));
        }
    }
}
