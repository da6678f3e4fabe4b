// Stand-in for the game's servers: the guild room's housing facility (the guild's stored furniture sold by its leader or a
// sub-leader for the sale_gp of its Furnitures row, paid into the guild's points).
using System;
using System.Linq;

namespace GameServer
{
    public partial class GameSession
    {
        // the requests of the guild room's housing; false for any other
        bool GuildRoomFacility(PacketType type, BinaryInputStream request)
        {
            switch (type)
            {
                case PacketType.PACKET_TYPE_GUILD_ROOM_FURNITURE_SEL: GuildRoomFurnitureSell(request); return true;
                case PacketType.PACKET_TYPE_GUILD_ROOM_HOUSE_SLOT_INFO: GuildRoomHouseSlotInfo(); return true;
                case PacketType.PACKET_TYPE_GUILD_ROOM_HOUSE_SLOT_LOCK: GuildRoomHouseSlotLock(request); return true;
                case PacketType.PACKET_TYPE_GUILD_ROOM_HOUSE_CREATE_CATEGORY_GET: GuildRoomHouseCategories(); return true;
                case PacketType.PACKET_TYPE_GUILD_ROOM_HOUSE_CREATE: GuildRoomHouseCreate(request); return true;
                case PacketType.PACKET_TYPE_GUILD_ROOM_HOUSE_TIME_ITEM: GuildRoomHouseTimeItem(request); return true;
            }
            return false;
        }

        // GuildRoomFirnitureSelRequestPacket (the stored piece): the leader or a sub-leader of the own guild sells a piece of the
        // guild's furniture garage; the guild gets the sale_gp of its served Furnitures row. GuildRoomFurnitureSelResponsePacket
        void GuildRoomFurnitureSell(BinaryInputStream request)
        {
            long uid = request.ReadLongLong();
            Guild guild = OwnGuild;
            ServerApiResult result = ServerApiResult.GAMEAPIRESULT_INVAILD_PARAMETER;
            lock (Guilds.Lock)
            {
                BagItem piece = LeadsGuild(guild) ? guild.Furniture.Find(f => f.Uid == uid) : null;
                Newtonsoft.Json.Linq.JToken row = piece != null ? Array.Find(GuildTable("Furnitures"), r => (int)r[0] == piece.No) : null;
                if (row != null)
                {
                    if (--piece.Count <= 0) guild.Furniture.Remove(piece);
                    guild.Points += (int)row[7];
                    result = ServerApiResult.GAMEAPIRESULT_OK;
                }
            }
            m_Server.Log("[game] " + m_Name + " GUILD_ROOM_FURNITURE_SEL " + uid + ": " + result);
            Send(PacketType.PACKET_TYPE_GUILD_ROOM_FURNITURE_SEL, so => so.WriteInt((int)result));
        }
    
        // the own guild's production slot of the index, made from its GuildRoomHouseSlot row (open by default) when first asked;
        // null when there is no such row or it is not open; called under Guilds.Lock
        GuildHouseSlot HouseSlot(Guild guild, int index)
        {
            GuildHouseSlot slot;
            if (guild == null) return null;
            if (!guild.HouseSlots.TryGetValue(index, out slot))
            {
                Newtonsoft.Json.Linq.JToken row = Array.Find(GuildTable("GuildRoomHouseSlot"), r => (int)r[0] == index && (int)r[1] != 0);
                if (row == null) return null;
                guild.HouseSlots[index] = slot = new GuildHouseSlot();
            }
            return slot;
        }

        // GuildRoomHouseSlotInfoRequestPacket: GuildRoomHouseSlotInfoResponsePacket, the own guild's open slots (state, index,
        // the recipe crafting there, the seconds left)
        void GuildRoomHouseSlotInfo()
        {
            Guild guild = OwnGuild;
            var infos = new System.Collections.Generic.List<int[]>();
            lock (Guilds.Lock)
            {
                foreach (Newtonsoft.Json.Linq.JToken row in GuildTable("GuildRoomHouseSlot"))
                {
                    GuildHouseSlot slot = HouseSlot(guild, (int)row[0]);
                    if (slot == null) continue;
                    int left = (int)Math.Max(0, slot.FinishAt - DateTimeOffset.UtcNow.ToUnixTimeSeconds());
                    infos.Add(new[] { slot.Recipe != 0 ? 2 : 1, (int)row[0], slot.Recipe, left });
                }
            }
            Send(PacketType.PACKET_TYPE_GUILD_ROOM_HOUSE_SLOT_INFO, so =>
            {
                so.WriteInt(infos.Count);
                foreach (int[] i in infos)
                {
                    foreach (int v in i) so.WriteInt(v);
                }
            });
        }

        // GuildRoomHouseSlotLockRequestPacket (slot, start?): the leader or a sub-leader holds an empty slot while choosing what
        // to craft there (or lets it go); another holding it refuses. GuildRoomHouseSlotLockResponsePacket
        void GuildRoomHouseSlotLock(BinaryInputStream request)
        {
            int index = request.ReadInt();
            bool start = request.ReadBool();
            Guild guild = OwnGuild;
            ServerApiResult result = ServerApiResult.GAMEAPIRESULT_INVAILD_STATE;
            lock (Guilds.Lock)
            {
                GuildHouseSlot slot = LeadsGuild(guild) ? HouseSlot(guild, index) : null;
                if (slot != null && slot.Recipe == 0 && (slot.LockedBy == 0 || slot.LockedBy == Character.No))
                {
                    slot.LockedBy = start ? Character.No : 0;
                    result = ServerApiResult.GAMEAPIRESULT_OK;
                }
            }
            Send(PacketType.PACKET_TYPE_GUILD_ROOM_HOUSE_SLOT_LOCK, so => so.WriteInt((int)result));
        }

        // GuildRoomHouseCreateCategoryGetRequestPacket: GuildRoomHouseCreateCategoryGetResponsePacket, the categories of
        // GuildRoomHouseCategory the guild's housing level reaches (the first, as GUILD_ROOM_HOUSE_LEVEL_GET answers)
        void GuildRoomHouseCategories()
        {
            int[] categories = GuildTable("GuildRoomHouseCategory").Where(r => (int)r[2] <= 1).Select(r => (int)r[0]).ToArray();
            Send(PacketType.PACKET_TYPE_GUILD_ROOM_HOUSE_CREATE_CATEGORY_GET, so =>
            {
                so.WriteInt(categories.Length);
                foreach (int c in categories) so.WriteInt(c);
            });
        }

        // GuildRoomHouseCreateRequestPacket (slot, category, GP, key item, key from the bag?): the leader or a sub-leader starts
        // crafting in the slot held: the recipe of the category whose GP range takes the GP given; the guild pays the GP and the
        // category's stone and wood (Consts StoneItemID / WoodItemID), the slot is busy for the recipe's create_time (minutes). GuildRoomHouseCreateResponsePacket
        void GuildRoomHouseCreate(BinaryInputStream request)
        {
            int index = request.ReadInt();
            int category = request.ReadInt();
            int gp = request.ReadInt();
            request.ReadInt();
            request.ReadBool();
            Guild guild = OwnGuild;
            ServerApiResult result = ServerApiResult.GAMEAPIRESULT_INVAILD_PARAMETER;
            lock (Guilds.Lock)
            {
                GuildHouseSlot slot = LeadsGuild(guild) ? HouseSlot(guild, index) : null;
                Newtonsoft.Json.Linq.JToken kind = Array.Find(GuildTable("GuildRoomHouseCategory"), r => (int)r[0] == category);
                Newtonsoft.Json.Linq.JToken recipe = Array.Find(GuildTable("GuildRoomHouseRecipe"), r => (int)r[1] == category && (int)r[3] <= gp && gp <= (int)r[4]);
                int stone = ConstItem("StoneItemID"), wood = ConstItem("WoodItemID");
                int stoneHeld, woodHeld;
                guild.Materials.TryGetValue(stone, out stoneHeld);
                guild.Materials.TryGetValue(wood, out woodHeld);
                if (slot != null && slot.Recipe == 0 && kind != null && recipe != null && guild.Points >= gp
                    && stoneHeld >= (int)kind[6] && woodHeld >= (int)kind[5])
                {
                    guild.Points -= gp;
                    guild.Materials[stone] = stoneHeld - (int)kind[6];
                    guild.Materials[wood] = woodHeld - (int)kind[5];
                    slot.Recipe = (int)recipe[0];
                    slot.FinishAt = DateTimeOffset.UtcNow.ToUnixTimeSeconds() + (long)((float)recipe[6] * 60);
                    slot.LockedBy = 0;
                    result = ServerApiResult.GAMEAPIRESULT_OK;
                }
            }
            m_Server.Log("[game] " + m_Name + " GUILD_ROOM_HOUSE_CREATE " + index + " " + category + " " + gp + ": " + result);
            Send(PacketType.PACKET_TYPE_GUILD_ROOM_HOUSE_CREATE, so => so.WriteInt((int)result));
        }

        // the command GuildRoomTakeFurniture (slot): the leader or a sub-leader takes the piece crafted in the slot when its time
        // is over into the guild's furniture garage; the slot is empty again
        void GuildRoomTakeFurniture(string args)
        {
            int index;
            if (!int.TryParse((args ?? string.Empty).Trim(), out index)) return;
            Guild guild = OwnGuild;
            lock (Guilds.Lock)
            {
                GuildHouseSlot slot = LeadsGuild(guild) ? HouseSlot(guild, index) : null;
                Newtonsoft.Json.Linq.JToken recipe = slot != null ? Array.Find(GuildTable("GuildRoomHouseRecipe"), r => (int)r[0] == slot.Recipe) : null;
                if (recipe == null || slot.FinishAt > DateTimeOffset.UtcNow.ToUnixTimeSeconds()) return;
                guild.Furniture.Add(new BagItem { Uid = Character.NewItemUid(), No = (int)recipe[5], Count = 1 });
                slot.Recipe = 0;
                slot.FinishAt = 0;
            }
        }
    }

    // a production slot of a guild's housing: the GuildRoomHouseRecipe crafting there (0: empty), when it is done (unix time,
    // s), the member holding it while choosing (0: none)
    public class GuildHouseSlot
    {
        public int Recipe;
        public long FinishAt;
        public int LockedBy;
    }
}
