// Stand-in for the game's servers: the requests and commands of the PvP / WvW, quest & event jobs (GameSession's hooks).
using System;
using System.Collections.Generic;

namespace GameServer
{
    public partial class GameSession
    {
        partial void HandlePvpQuests(PacketType type, BinaryInputStream request, ref bool handled)
        {
            if (handled)
            {
                return;
            }
            handled = true;
            switch (type)
            {
                case PacketType.PACKET_TYPE_PVP_RESERVE_ROOM: PvpReserveRoom(request); break;
                case PacketType.PACKET_TYPE_PVP_CANCEL_ROOM: PvpCancelRoom(request); break;
                default: handled = false; break;
            }
        }

        // PvpReserveRequest (room uid): PvpReserveResponsePacket, OK when the room is there with a free place (the
        // character enters it with "mapchange"), else the room is gone or full
        void PvpReserveRoom(BinaryInputStream request)
        {
            Room room = m_Server.FindRoom(request.ReadLongLong());
            ServerApiResult result = room == null ? ServerApiResult.GAMEAPIRESULT_INVAILD_PARAMETER
                : room.Members.Count >= room.MaxJoin ? ServerApiResult.GAMEAPIRESULT_FAIL : ServerApiResult.GAMEAPIRESULT_OK;
            if (result == ServerApiResult.GAMEAPIRESULT_OK) Character.RoomUid = room.Uid;
            Send(PacketType.PACKET_TYPE_PVP_RESERVE_ROOM, so => so.WriteInt((int)result));
        }

        // PvpReserveCancelRequest (room uid): PvpCancelResponsePacket, OK when the character had reserved or made the room:
        // it leaves the room, and the room is no longer its maker's
        void PvpCancelRoom(BinaryInputStream request)
        {
            Room room = m_Server.FindRoom(request.ReadLongLong());
            bool mine = room != null && (room.OwnerNo == Character.No || Character.RoomUid == room.Uid);
            if (mine)
            {
                lock (room.Members)
                {
                    room.Members.Remove(Character);
                }
                if (room.OwnerNo == Character.No) room.OwnerNo = 0;
                Character.RoomUid = 0;
            }
            Send(PacketType.PACKET_TYPE_PVP_CANCEL_ROOM, so => so.WriteInt((int)(mine ? ServerApiResult.GAMEAPIRESULT_OK : ServerApiResult.GAMEAPIRESULT_INVAILD_PARAMETER)));
        }
    }
}
