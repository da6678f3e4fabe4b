// Stand-in for the game's servers: the play of a PvP room (PvpRoomMode.Pvp, League) and its end. Its members are on two sides, red
// and blue (joined in turn to the side with fewer); a blow of a member on a member of the other side while the room is
// played takes the struck character's HP, and the one who brings it to 0 defeats it. The room ends when a side's defeats
// reach the room's kills (its rule option) or when its time (its duration) runs out: the side with more defeats wins.
// The room's detail tells the sides, their defeats and the winner; the players' detail each member's defeats. The HP the
// room's blows took is the room's: a member who leaves it has its full HP again.
using System;
using System.Collections.Generic;
using System.Linq;

namespace GameServer
{
    public partial class Room
    {
        public readonly Dictionary<int, int> Sides = new Dictionary<int, int>();    // a PvP room's character -> its side: 0 red, 1 blue
        public readonly Dictionary<int, int> Deaths = new Dictionary<int, int>();   // a PvP room's character -> how often it was defeated
    }

    public partial class GameSession
    {
        // the team types of the two sides of a PvP room
        static readonly GameConstants.TeamType[] PvpTeams = { GameConstants.TeamType.RED, GameConstants.TeamType.BLUE };

        // a room of which the kills are at least this many has no end by its kills (the creation's "∞")
        const int PvpNoKillEnd = 1000000;

        static bool PvpEnds(Room room)
        {
            return room.Mode == (int)PvpRoomMode.Pvp || room.Mode == (int)PvpRoomMode.League;
        }

        // how the members are told that the room's play begins: a PvP room's as the start of a round (Stop: PvController
        // reads the room again and, with two members or more, plays), the others' as Start
        static PvpNotifyType PvpStartNotify(Room room)
        {
            return PvpEnds(room) ? PvpNotifyType.PvpNotifyType_Stop : PvpNotifyType.PvpNotifyType_Start;
        }

        // the character's side in the PvP room: given when first asked, the side with fewer members (red on a tie)
        static int PvpSide(Room room, Character c)
        {
            lock (room)
            {
                if (!room.Sides.TryGetValue(c.No, out int side))
                {
                    room.Sides[c.No] = side = room.Sides.Values.Count(s => s == 0) > room.Sides.Values.Count(s => s == 1) ? 1 : 0;
                }
                return side;
            }
        }

        // the team type the character shows (ChrInfo): its side's in the PvP room whose map it stands in, else a player's
        int PvpTeam(Character c)
        {
            Room room = c.RoomUid != 0 ? m_Server.FindRoom(c.RoomUid) : null;
            return room != null && PvpEnds(room) && room.MapNo == c.FieldNo ? (int)PvpTeams[PvpSide(room, c)] : (int)GameConstants.TeamType.Pc;
        }

        // a member's team type in the room's detail
        static int PvpTeamIn(Room room, Character c)
        {
            return PvpEnds(room) ? (int)PvpTeams[PvpSide(room, c)] : (int)GameConstants.TeamType.Pc;
        }

        // the defeats the side's members made, and the defeats they suffered
        static int SideCount(Room room, Dictionary<int, int> counts, int side)
        {
            lock (room) return room.Sides.Where(k => k.Value == side).Sum(k => counts.GetValueOrDefault(k.Key));
        }

        // the winning side of an ended PvP room (the one with more defeats), -1 while it is played or on a draw
        static int PvpWinner(Room room)
        {
            if (!PvpEnds(room) || !room.Finished) return -1;
            int red = SideCount(room, room.Kills, 0), blue = SideCount(room, room.Kills, 1);
            return red > blue ? 0 : blue > red ? 1 : -1;
        }

        // the room's teams in its detail: how many, each one's team type, defeats made and suffered, score (its defeats),
        // leader and guild (none)
        static void WritePvpTeams(Room room, BinaryOutputStream so)
        {
            int teams = PvpEnds(room) ? PvpTeams.Length : 0;
            so.WriteByte(teams);
            for (int i = 0; i < teams; i++)
            {
                so.WriteShort((int)PvpTeams[i]);
                so.WriteShort(SideCount(room, room.Kills, i));
                so.WriteShort(SideCount(room, room.Deaths, i));
                so.WriteShort(SideCount(room, room.Kills, i));
                so.WriteInt(0);
                so.WriteInt(0);
            }
        }

        // one int per team of the room's detail: the teams' scores (their defeats), or their ranking scores (none: -1)
        static void WritePvpTeamInts(Room room, BinaryOutputStream so, bool scores)
        {
            for (int i = 0; PvpEnds(room) && i < PvpTeams.Length; i++)
            {
                so.WriteInt(scores ? SideCount(room, room.Kills, i) : -1);
            }
        }

        // HitAttackRequestPacket at a character's seat: in the PvP room the attacker plays in, a blow on a member of the other
        // side standing in its map takes the attacker's STR x 2 and level, less the struck one's defence (at least 1), from its
        // HP and HitSkillResponsePacket tells the room; at 0 HP it is defeated by the attacker, and the room ends when the
        // attacker's side reached the room's kills. False when the seat is no character's.
        bool PvpHit(int seat)
        {
            Character c = Character;
            GameSession target = m_Listener.FindBySeat(seat);
            if (c == null || target == null || target == this || target.Character == null) return false;
            Room room = c.RoomUid != 0 ? m_Server.FindRoom(c.RoomUid) : null;
            Character t = target.Character;
            if (room == null || !PvpEnds(room) || !room.Playing || room.Finished || t.RoomUid != room.Uid || t.FieldNo != c.FieldNo
                || PvpSide(room, t) == PvpSide(room, c))
            {
                return true;
            }
            int damage = Math.Max(1, c.Str * 2 + c.Level - BattleValues(t, new short[5])[4]);
            int hp;
            lock (t)
            {
                if (t.Hp <= 0) return true;
                t.Hp = Math.Max(0, t.Hp - damage);
                hp = t.Hp;
            }
            m_Server.Log("[game] " + m_Name + " " + c.Name + " hits " + t.Name + " in room " + room.Uid + ": " + damage + " damage, HP " + hp + "/" + t.MaxHp);
            TellHit(c.FieldNo, MobRoom(), Seat, seat, damage, HpPercent(hp, t.MaxHp));
            if (hp > 0) return true;
            int side = PvpSide(room, c), kills;
            lock (room)
            {
                room.Kills[c.No] = room.Kills.GetValueOrDefault(c.No) + 1;
                room.Deaths[t.No] = room.Deaths.GetValueOrDefault(t.No) + 1;
            }
            kills = SideCount(room, room.Kills, side);
            m_Server.Log("[game] " + c.Name + " defeats " + t.Name + " in room " + room.Uid + ": its side has " + kills + " of " + room.RuleOption + " kills");
            if (room.RuleOption > 0 && room.RuleOption < PvpNoKillEnd && kills >= room.RuleOption)
            {
                RoomEnds(room, true);                  // the room's kills reached: it ends before its time
            }
            return true;
        }

        // a member of an ended room of a ranking rule (FieldVsRule DeathmatchRanking, GvGRanking) gains the points its result
        // shows (PvResult.GetScore: 10 a defeat, 30, 40 or 50 more for 10, 20 or 30 defeats and more, twice that on the winning
        // side) in its PvP points, which the PvP ranking lists
        static void PvpRankingPoints(Room room, Character c)
        {
            if (!PvpEnds(room) || !((FieldVsRule)room.Rule).IsRankingRule()) return;
            int kills, tens;
            lock (room) tens = (kills = room.Kills.GetValueOrDefault(c.No)) / 10;
            int points = (tens == 0 ? 0 : tens == 1 ? 30 : tens == 2 ? 40 : 50) + kills * 10;
            c.PvpPoints += PvpWinner(room) == PvpSide(room, c) ? points * 2 : points;
        }

        // a member leaves the PvP room: its HP is full again, defeated or not
        static void PvpLeaves(Room room, Character c)
        {
            if (PvpEnds(room)) c.Hp = c.MaxHp;
        }

        // PvpRoomPlayerDetailRequest (room uid, 0 = the character's room): PvpRoomPlayerDetailResponsePacket, the room's
        // members: character, team type, level, job, name, the defeats made and suffered, score (the defeats made)
        void PvpRoomPlayerDetail(BinaryInputStream request)
        {
            long uid = request.ReadLongLong();
            Room room = m_Server.FindRoom(uid != 0 ? uid : Character != null ? Character.RoomUid : 0);
            Character[] members = new Character[0];
            if (room != null)
            {
                lock (room.Members) members = room.Members.ToArray();
            }
            Send(PacketType.PACKET_TYPE_PVP_GET_ROOM_PLAYER_DETAIL, so =>
            {
                so.WriteByte(members.Length);
                foreach (Character m in members)
                {
                    int kills, deaths;
                    lock (room)
                    {
                        kills = room.Kills.GetValueOrDefault(m.No);
                        deaths = room.Deaths.GetValueOrDefault(m.No);
                    }
                    so.WriteInt(m.No);
                    so.WriteShort(PvpTeamIn(room, m));
                    so.WriteShort(m.Level);
                    so.WriteShort(m.Job);
                    so.WriteStdString(m.Name, false);
                    so.WriteShort(kills);
                    so.WriteShort(deaths);
                    so.WriteInt(kills);
                    so.WriteInt(0);
                }
                if (room != null && room.Mode == (int)PvpRoomMode.League) WriteLeagueGains(room, members, so);
            });
        }
    }
}
