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
                bool authority = guild != null && (guild.LeaderNo == Character.No || guild.Members.Any(m => m.No == Character.No && m.SubLeader));
                BagItem piece = authority ? guild.Furniture.Find(f => f.Uid == uid) : null;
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
    }
}
