// Stand-in for the game's servers: the result of a defense battle's room (its attackers are the FieldMonsters of the
// defense's field; the room ends as the other rooms do, when its time is up or its last attacker falls) and the defense
// battles' ranking of the teams' scores.
using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json.Linq;

namespace GameServer
{
    // a defense battle played to its end: its team (the room's members, the first its leader) and the team's score
    public class DefensePlay
    {
        public int DefenseId, DataNo, Score;
        public Character Leader;
        public int[] Members;
    }

    public sealed partial class Server
    {
        // the defense battles played to their end, in the order they ended
        public readonly List<DefensePlay> DefensePlays = new List<DefensePlay>();
    }

    public partial class GameSession
    {
        // the base score an attacker defeated by the room's team counts for
        const int DefenseDefeatScore = 100;

        // the mission type of defeating the attackers (DefenseMissionElement.MissionType.DEFEAT_MOB)
        const int DefeatMission = 2;

        // DefenseResultRequestPacket: DefenseResultResponsePacket, the result of the character's defense room that ended: the
        // base score (the attackers its team defeated), the defense's missions (DefenseMission; a mission of defeating the
        // attackers is cleared when the last one fell, and counts for its score), the team's score (base and cleared missions),
        // the best rank (DefenseReward) that score reaches and that rank's exp, job exp and items, given to the character once
        // (the items into the bag); INVAILD_PARAMETER outside an ended defense room
        void DefenseResult()
        {
            Character c = Character;
            Room room = c != null ? m_Server.FindRoom(c.RoomUid) : null;
            if (room == null || room.Mode != (int)PvpRoomMode.Defense || !room.Finished)
            {
                Send(PacketType.PACKET_TYPE_DEFENSE_RESULT, so => so.WriteInt((int)ServerApiResult.GAMEAPIRESULT_INVAILD_PARAMETER));
                return;
            }
            int baseScore;
            bool first;
            lock (room)
            {
                baseScore = room.Kills.Values.Sum() * DefenseDefeatScore;
                first = room.Rewarded.Add(c.No);
            }
            var missions = m_Server.Table("DefenseMission").FindAll(r => (int)r["defense_id"] == room.MissionNo)
                .Select(r => ((int)r["id"], (int)r["score"], (int)r["mission_type"] == DefeatMission && room.Cleared)).ToList();
            int score = baseScore + missions.Where(m => m.Item3).Sum(m => m.Item2);
            var reward = m_Server.Table("DefenseReward").Where(r => (int)r["defense_id"] == room.MissionNo && score >= (int)r["score"])
                .OrderBy(r => (int)r["rank"]).FirstOrDefault();
            var items = new List<(int, int)>();
            for (int i = 1; reward != null && i <= 4; i++)
            {
                if ((int)reward["item" + i] != 0 && (int)reward["item_num" + i] > 0) items.Add(((int)reward["item" + i], (int)reward["item_num" + i]));
            }
            int exp = reward != null ? (int)reward["exp"] : 0, jobExp = reward != null ? (int)reward["jexp"] : 0;
            if (first)
            {
                foreach (var (item, count) in items) c.Give(item, count);
                c.DefenseStaminaSpent = Math.Min(DefenseStaminaMax, c.DefenseStaminaSpent + 1);   // the battle's join ticket
                DefenseRecord(room, score);
                m_Server.Log("[game] " + m_Name + " " + c.Name + " gets the result of defense " + room.MissionNo + ": score " + score + ", rank " + (reward != null ? (int)reward["rank"] : 0));
            }
            Send(PacketType.PACKET_TYPE_DEFENSE_RESULT, so =>
            {
                so.WriteInt((int)ServerApiResult.GAMEAPIRESULT_OK);
                so.WriteInt(score);
                so.WriteInt(baseScore);
                so.WriteByte(reward != null ? (int)reward["rank"] : 0);
                so.WriteInt(exp);
                so.WriteInt(jobExp);
                so.WriteShort(items.Count);
                foreach (var (item, count) in items)
                {
                    so.WriteInt(item);
                    so.WriteInt(count);
                }
                so.WriteShort(missions.Count);
                foreach (var (id, missionScore, clear) in missions)
                {
                    so.WriteInt(id);
                    so.WriteInt(clear ? missionScore : 0);
                    so.WriteBool(clear);
                }
                so.WriteShort(items.Count);
                foreach (var item in items)
                {
                    so.WriteBool(true);                // into the bag
                    so.WriteBool(false);
                    so.WriteBool(false);
                }
            });
            if (first && (exp != 0 || jobExp != 0)) GainExp(c, exp, 0, jobExp);
        }

        // the room's team score counts for the defense's ranking, once for the room
        void DefenseRecord(Room room, int score)
        {
            Character[] members;
            lock (room.Members) members = room.Members.ToArray();
            lock (m_Server.DefensePlays)
            {
                if (members.Length == 0 || m_Server.DefensePlays.Any(p => p.DataNo == (int)room.Uid)) return;
                m_Server.DefensePlays.Add(new DefensePlay { DefenseId = room.MissionNo, DataNo = (int)room.Uid, Score = score,
                    Leader = members[0], Members = members.Select(m => m.No).ToArray() });
            }
        }

        // DefenseRankingRequestPacket (defense, last week?): DefenseRankingResponsePacket, the teams that played the defense by
        // their score (their leader, score, rank), then the character's own best team and its score if it played (last week's:
        // none kept)
        void DefenseRanking(BinaryInputStream request)
        {
            int defenseId = request.ReadInt();
            bool lastWeek = request.ReadBool();
            DefensePlay[] plays;
            lock (m_Server.DefensePlays) plays = m_Server.DefensePlays.Where(p => p.DefenseId == defenseId && !lastWeek).OrderByDescending(p => p.Score).ToArray();
            int mine = Array.FindIndex(plays, p => p.Members.Contains(Character.No));
            Send(PacketType.PACKET_TYPE_DEFENSE_RANKING, so =>
            {
                so.WriteShort(plays.Length);
                for (int i = 0; i < plays.Length; i++) DefenseRankRow(so, plays[i], i + 1);
                if (mine < 0) return;
                so.WriteBool(true);
                DefenseRankRow(so, plays[mine], mine + 1);
                so.WriteInt(plays[mine].Score);
            });
        }

        static void DefenseRankRow(BinaryOutputStream so, DefensePlay play, int rank)
        {
            so.WriteInt(play.Leader.No);
            so.WriteByte(play.Leader.Job);
            so.WriteShort(play.Leader.Level);
            so.WriteStdString(play.Leader.Name, false);
            so.WriteInt(play.Score);
            so.WriteInt(rank);
            so.WriteInt(play.DataNo);
        }
    }
}
