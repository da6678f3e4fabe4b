// Stand-in for the game's servers: the guild room farm's growth shortening (an hourglass of the Consts row
// GuildRoomFarmShorteningItem, held in the bag or the warehouse, brings a growing section's harvest its general_value1
// minutes closer).
using System;

namespace GameServer
{
    public partial class GameSession
    {
        // the requests of the guild room farm's shortening; false for any other
        bool GuildFarm(PacketType type, BinaryInputStream request)
        {
            switch (type)
            {
                case PacketType.PACKET_TYPE_GUILD_ROOM_FARM_TIME_ITEM: GuildRoomFarmTimeItem(request); return true;
            }
            return false;
        }

        // GuildRoomFarmTimeItemRequestPacket (facility, kind, index, the hourglass's item): one hourglass is used on a growing
        // section of the own guild's facility, whose harvest comes its minutes closer (ALREADY_ENDED when it has grown).
        // GuildRoomFarmTimeItemResponsePacket
        void GuildRoomFarmTimeItem(BinaryInputStream request)
        {
            int facility = request.ReadInt();
            int kind = request.ReadInt();
            int index = request.ReadInt();
            long uid = request.ReadLongLong();
            ServerApiResult result = ServerApiResult.GAMEAPIRESULT_INVAILD_PARAMETER;
            int hourglass = ConstItem("GuildRoomFarmShorteningItem");
            int minutes = HeldHourglassMinutes(uid, hourglass);
            lock (Guilds.Lock)
            {
                GuildRoomFrame frame;
                GuildRoomPlot plot = Plot(facility, kind, index, out frame);
                if (plot != null && plot.Seed != 0 && plot.Ready <= DateTimeOffset.UtcNow.ToUnixTimeSeconds())
                {
                    result = ServerApiResult.ALREADY_ENDED;
                }
                else if (plot != null && plot.Seed != 0 && minutes > 0 && TakeItems(hourglass, 1))
                {
                    plot.Ready -= minutes * 60;
                    result = ServerApiResult.GAMEAPIRESULT_OK;
                }
            }
            m_Server.Log("[game] " + m_Name + " GUILD_ROOM_FARM_TIME_ITEM " + facility + "/" + kind + "/" + index + ": " + result);
            Send(PacketType.PACKET_TYPE_GUILD_ROOM_FARM_TIME_ITEM, so => so.WriteInt((int)result));
        }
    }
}
