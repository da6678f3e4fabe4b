// Stand-in for the game's servers: the rooms of dungeons, raids and PvP (made, listed, detailed, entered by a field change).
using System;
using System.Collections.Generic;

namespace GameServer
{
    // A room as PVP_MAKE_ROOM made it: a map of its own that its members enter with "mapchange <RoomMapBase + uid>".
    public partial class Room
    {
        public long Uid;
        public int MapNo;
        public int MaxJoin, DurationSec, WaitSec;
        public string Comment, Password, Name;
        public int Rule, RuleOption;
        public int Mode;                   // PvpRoomMode
        public int MissionNo;              // the mode's own number: mission, raid, dungeon
        public int FloorNo;                // a challenge dungeon's floor
        public int LvMin, LvMax;
        public bool InspectionOk;
        public int TeamType;
        public int CampaignId;
        public int OwnerNo;                // the character that made it
        public bool Relief;                // its members ask for rescue (a quest map's SOS, RELIEF_SETTING)
        public readonly List<Character> Members = new List<Character>();
    }

    public partial class GameSession
    {
        // "mapchange <RoomMapBase + room uid>" enters that room's map
        const long RoomMapBase = 2100000000L;

        // PvpMakeRoomRequest: a room of the asked mode on the asked map (0: the map of the mode's own table, UserRaids for a
        // raid, a challenge dungeon's first floor), whose DP its maker pays (challenge and evolution dungeon, technical battle);
        // PvpMakeRoomResponsePacket PACKET_RES_OK, or PACKET_RES_NG when the map is no field of Fields.json (or the DP are short)
        void PvpMakeRoom(BinaryInputStream request)
        {
            var room = new Room();
            room.MapNo = request.ReadInt();
            room.MaxJoin = request.ReadInt();
            room.DurationSec = request.ReadInt();
            room.WaitSec = request.ReadInt();
            room.Comment = request.ReadStdString(true);
            room.Password = request.ReadStdString(false);
            room.Rule = request.ReadInt();
            room.RuleOption = request.ReadInt();
            room.Mode = RoomModeOf(request.ReadByte());
            room.MissionNo = request.ReadInt();
            room.LvMin = request.ReadShort();
            room.LvMax = request.ReadShort();
            room.InspectionOk = request.ReadBool();
            room.TeamType = request.ReadByte();
            request.ReadBool();                        // count mode
            request.ReadBool();                        // party only
            request.ReadShort();                       // reincarnations min
            request.ReadShort();                       // reincarnations max
            room.Name = request.ReadStdString(true);
            request.ReadBool();                        // guild only
            room.CampaignId = request.ReadInt();
            if (room.MapNo == 0 && room.Mode == (int)PvpRoomMode.UserRaid)
            {
                var raid = m_Server.Table("UserRaids").Find(r => (int)r["raid_id"] == room.MissionNo);
                room.MapNo = raid != null ? (int)raid["field_no"] : 0;
                // the raid's room lasts the raid's time (UserRaids limit_time), not the day the reception asks for
                if (raid != null) room.DurationSec = (int)raid["limit_time"];
            }
            int dp = 0;
            if (room.MapNo == 0 && room.Mode == (int)PvpRoomMode.Challenge)
            {
                // the dungeon's first floor (ChallengeDungeon start_floor_no, its ChallengeDungeonFloor row) and the DP it costs
                var dungeon = m_Server.Table("ChallengeDungeon").Find(r => (int)r["dungeon_id"] == room.MissionNo);
                var floor = dungeon == null ? null : m_Server.Table("ChallengeDungeonFloor").Find(r => (int)r["dungeon_id"] == room.MissionNo
                    && (int)r["floor_id"] == (int)dungeon["start_floor_no"]);
                room.MapNo = floor != null ? (int)floor["field_no"] : 0;
                room.FloorNo = floor != null ? (int)floor["floor_id"] : 0;
                dp = dungeon != null ? (int)dungeon["use_dp"] : 0;
            }
            if (room.Mode == (int)PvpRoomMode.TechnicalBattle)
            {
                // the battle's DP (TechnicalBattle cost_dp)
                var battle = m_Server.Table("TechnicalBattle").Find(r => (int)r["id"] == room.MissionNo);
                dp = battle != null ? (int)battle["cost_dp"] : 0;
            }
            if (room.Mode == (int)PvpRoomMode.EvolutionDungeon)
            {
                // the dungeon's DP (EvolutionDungeon use_dp)
                var dungeon = m_Server.Table("EvolutionDungeon").Find(r => (int)r["dungeon_id"] == room.MissionNo);
                dp = dungeon != null ? (int)dungeon["use_dp"] : 0;
            }
            if (room.MapNo == 0 && room.Mode == (int)PvpRoomMode.Defense)
            {
                var mission = m_Server.Table("Defense").Find(r => (int)r["id"] == room.MissionNo);
                room.MapNo = mission != null ? (int)mission["field_no"] : 0;
            }
            if (Character == null || FieldRow(room.MapNo) == null || Character.Dp < dp)
            {
                m_Server.Log("[game] " + m_Name + " room of mode " + room.Mode + " refused: no field " + room.MapNo + " in Fields.json");
                Send(PacketType.PACKET_TYPE_PVP_MAKE_ROOM, so => so.WriteInt((int)MapApiResult.PACKET_RES_NG));
                return;
            }
            room.OwnerNo = Character.No;
            Character.Dp -= dp;
            m_Server.AddRoom(room);
            RoomWaits(room);
            m_Server.Log("[game] " + m_Name + " room " + room.Uid + " (mode " + room.Mode + ", " + room.MissionNo + ") on field " + room.MapNo);
            Send(PacketType.PACKET_TYPE_PVP_MAKE_ROOM, so => so.WriteInt((int)MapApiResult.PACKET_RES_OK));
        }

        // PvpListRequest (organize, mode, ...): PvpListRoomResponsePacket, the rooms of that mode and the one this character made,
        // each with its mission, whether it may be watched, its team type, name and campaign
        void PvpListRoom(BinaryInputStream request)
        {
            request.ReadByte();                        // organize type
            int mode = RoomModeOf(request.ReadByte());
            Room[] rooms = m_Server.Rooms(r => r.Mode == mode);
            Room mine = Character != null ? Array.Find(rooms, r => r.OwnerNo == Character.No) : null;
            Send(PacketType.PACKET_TYPE_PVP_LIST_ROOM, so =>
            {
                so.WriteLongLong(mine != null ? mine.Uid : 0);
                so.WriteShort(rooms.Length);
                foreach (Room r in rooms)
                {
                    so.WriteLongLong(r.Uid);
                    so.WriteInt((int)r.Uid);           // display no
                    so.WriteInt(r.MapNo);
                    so.WriteInt(r.MaxJoin);
                    so.WriteInt(r.DurationSec);
                    so.WriteInt(r.WaitSec);
                    so.WriteStdString(r.Comment, true);
                    so.WriteInt(r.Members.Count);
                    so.WriteBool(r.Password.Length > 0);
                    so.WriteInt(r.Rule);
                    so.WriteInt(r.RuleOption);
                }
                so.WriteBool(true);                    // mission numbers follow
                foreach (Room r in rooms)
                {
                    so.WriteInt(r.MissionNo);
                }
                foreach (Room r in rooms)
                {
                    so.WriteByte(0);                   // teams: capacity, how many (this server keeps no teams)
                    so.WriteByte(0);
                }
                foreach (Room r in rooms)
                {
                    so.WriteBool(r.InspectionOk);
                }
                foreach (Room r in rooms)
                {
                    so.WriteByte(r.TeamType);
                    so.WriteBool(false);               // seeks allies
                }
                foreach (Room r in rooms)
                {
                    so.WriteStdString(r.Name, true);
                }
                foreach (Room r in rooms)
                {
                    so.WriteInt(r.CampaignId);
                }
            });
        }

        // the room enters: the character joins the room and goes to its map (the room's uid as the field change's room)
        void RoomEntry(long uid)
        {
            Room room = m_Server.FindRoom(uid);
            if (room == null)
            {
                m_Server.Log("[game] " + m_Name + " mapchange refused: no room " + uid);
                SendError(PacketType.PACKET_TYPE_COMMAND, ServerApiResult.GAMEAPIRESULT_INVAILD_PARAMETER);
                return;
            }
            lock (room.Members)
            {
                if (!room.Members.Contains(Character)) room.Members.Add(Character);
            }
            Character.RoomUid = uid;
            float angle;
            float[] position = Entrance(room.MapNo, 0, out angle);
            ChangeField(room.MapNo, position, angle, (int)uid);
        }

        // the character leaves the room it was in: it is no longer among the room's members, and a room its last member left goes
        void LeaveRoom()
        {
            Room room = m_Server.FindRoom(Character.RoomUid);
            Character.RoomUid = 0;
            if (room == null)
            {
                return;
            }
            bool empty;
            lock (room.Members)
            {
                if (!room.Members.Remove(Character)) return;
                empty = room.Members.Count == 0;
            }
            PvpLeaves(room, Character);
            if (empty)
            {
                m_Server.Log("[game] " + m_Name + " room " + room.Uid + " goes: its last member left");
                m_Server.RemoveRoom(room.Uid);
            }
        }

        // PvpForceStartRequest (room uid, 0 = the room the character is in): the room's waiting ends, it starts now;
        // PvpForceStartResponsePacket OK, INVAILD_PARAMETER when there is no such room
        void PvpForceStart(BinaryInputStream request)
        {
            long uid = request.ReadLongLong();
            Room room = m_Server.FindRoom(uid != 0 ? uid : Character != null ? Character.RoomUid : 0);
            if (room != null)
            {
                room.WaitSec = 0;
            }
            Send(PacketType.PACKET_TYPE_PVP_FORCE_START, so => so.WriteInt((int)(room != null ? ServerApiResult.GAMEAPIRESULT_OK : ServerApiResult.GAMEAPIRESULT_INVAILD_PARAMETER)));
            if (room != null) RoomStarts(room);
        }

        // PvpRoomDetailRequest (room uid, 0 = the room the character is in): PvpRoomDetailResponsePacket, "no room" (false)
        // unless the room is there (in its map for 0)
        void PvpRoomDetail(BinaryInputStream request)
        {
            long uid = request.ReadLongLong();
            Room room = null;
            if (uid != 0)
            {
                room = m_Server.FindRoom(uid);
            }
            else if (Character != null && Character.RoomUid != 0)
            {
                room = m_Server.FindRoom(Character.RoomUid);
                if (room != null && room.MapNo != Character.FieldNo) room = null;
            }
            if (room == null)
            {
                Send(PacketType.PACKET_TYPE_PVP_GET_ROOM_DETAIL, so => so.WriteBool(false));
                return;
            }
            Character[] members;
            lock (room.Members)
            {
                members = room.Members.ToArray();
            }
            Send(PacketType.PACKET_TYPE_PVP_GET_ROOM_DETAIL, so =>
            {
                so.WriteBool(true);
                so.WriteLongLong(room.Uid);
                so.WriteInt((int)room.Uid);            // display no
                so.WriteInt(room.MapNo);
                so.WriteInt(room.MaxJoin);
                so.WriteInt(room.DurationSec);
                so.WriteInt(WaitLeft(room));
                so.WriteStdString(room.Comment, false);
                so.WriteStdString(room.Password, false);
                so.WriteInt(room.Rule);
                so.WriteInt(room.RuleOption);
                so.WriteBool(room.Finished);
                so.WriteInt(PvpWinner(room));          // winning team (-1: none yet, or a draw)
                WritePvpTeams(room, so);               // teams
                so.WriteByte(members.Length);
                foreach (Character m in members)
                {
                    so.WriteInt(m.No);
                    so.WriteShort(PvpTeamIn(room, m));
                    so.WriteInt(m.Level);
                    so.WriteInt(m.Job);
                    so.WriteStdString(m.Name, false);
                }
                so.WriteBool(true);                    // a mission's room
                so.WriteInt(room.MissionNo);
                if (room.Finished) so.WriteInt(room.PlayedMs);   // its time when it finished
                so.WriteShort(room.LvMin);
                so.WriteShort(room.LvMax);
                so.WriteInt(room.MissionNo);           // the mode's master row (defense, ...)
                WritePvpTeamInts(room, so, true);      // the teams' scores
                so.WriteBool(room.InspectionOk);
                so.WriteByte(room.Mode);
                so.WriteByte(room.TeamType);
                so.WriteLongLong(0);                   // team 1, team 2 and room search numbers
                so.WriteLongLong(0);
                so.WriteLongLong(0);
                so.WriteInt(room.FloorNo);             // floor
                so.WriteInt(room.Mode == (int)PvpRoomMode.UserRaid ? room.MissionNo : 0);
                so.WriteInt(0);                        // field it was provided from
                so.WriteInt(room.Finished ? room.FinishedLeft : -1);   // the seconds left when it finished
                so.WriteBool(false);                   // league: next game
                so.WriteBool(false);                   // league: leaving
                WritePvpTeamInts(room, so, false);     // the teams' ranking scores
                so.WriteInt(0);                        // reincarnations min
                so.WriteInt(8);                        // reincarnations max
                so.WriteStdString(room.Name, false);
            });
        }
    }
}
