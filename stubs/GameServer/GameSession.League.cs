// Stand-in for the game's servers: the league's matches (entry, pairing, the league room, its result, the record).
// Two characters entered under one rule are paired: a league room (PvpRoomMode.League) is made for them, and each is taken
// into it at its next look at the matching (LEAGUE_MATCHING_INFO). The room is played as a PvP room of two sides (its
// blows, defeats and end: GameSession.PvpRoomEnd.cs); when it ends, a rank match counts for its members' records and rank
// points: the winning side gains, the losing side loses, a draw changes nothing. A rank match uses one stamina of each.
using System;
using System.Collections.Generic;
using System.Linq;

namespace GameServer
{
    public partial class Room
    {
        public int LeagueRule;                                                      // a league room's entry rule (LeagueUtil.EntryRule)
        public readonly Dictionary<int, int> LeaguePoints = new Dictionary<int, int>();   // a league room's character -> the rank points it gained
    }

    public partial class Character
    {
        // the league room of the match its entry found, until the character goes into it (0: none)
        public long LeagueRoomUid;

        // the league: the stamina used (LEAGUE_GET_STATUS tells what is left of LeagueStaminaMax), the rank points, and the rank
        // matches won, lost and drawn (this server holds one season: its record is the record in all)
        public int LeagueStaminaUsed, LeaguePoints, LeagueWins, LeagueLosses, LeagueDraws;

        // the league's stamina recovery items used (of GameSession.LeagueStaminaItemUsesMax)
        public int LeagueStaminaItemUses;
    }

    public partial class GameSession
    {
        // the league's entry rule whose matches count (LeagueUtil.EntryRule.RankMatch; its practice match counts for nothing)
        const int LeagueRankMatch = 4;

        // the league room: the team battle's arena (Fields.json), one character a side, the first defeat decides, the time it
        // waits for its two members and the time it is played
        const int LeagueField = 10007;
        const int LeagueRoomKills = 1;
        const int LeagueRoomWaitSeconds = 10;
        const int LeagueRoomSeconds = 180;

        // the rank points a rank match's winner gains and its loser loses
        const int LeagueWinPoints = 10;
        const int LeagueLosePoints = -5;

        // LeagueEntryRequest (entry rule): LeagueEntryResponse OK and the seconds a match is looked for; a rank match is refused
        // without stamina (GAMEAPIRESULT_LEAGUE_ENTRY_TOO_LOW_STAMINA). Another character of the world waiting under the same
        // rule is its match: the league room is made for the two
        void LeagueEntry(BinaryInputStream request)
        {
            int rule = request.ReadInt();
            Character c = Character;
            if (rule == LeagueRankMatch && c.LeagueStaminaUsed >= LeagueStaminaMax)
            {
                Send(PacketType.PACKET_TYPE_LEAGUE_ENTRY_START, so => { so.WriteInt((int)ServerApiResult.GAMEAPIRESULT_LEAGUE_ENTRY_TOO_LOW_STAMINA); so.WriteInt(0); });
                return;
            }
            c.LeagueEntryRule = rule;
            c.LeagueEntryUntil = DateTime.UtcNow.AddSeconds(LeagueMatchSeconds);
            c.LeagueRoomUid = 0;
            Send(PacketType.PACKET_TYPE_LEAGUE_ENTRY_START, so => { so.WriteInt((int)ServerApiResult.GAMEAPIRESULT_OK); so.WriteInt(LeagueMatchSeconds); });
            Character other = m_Listener.InWorld().Select(s => s.Character).FirstOrDefault(o => o != c && o.LeagueEntryRule == rule
                && o.LeagueEntryUntil > DateTime.UtcNow && o.LeagueRoomUid == 0);
            if (other != null) LeagueMatch(rule, other, c);
        }

        // two entries of one rule meet: their league room is made (it waits for them, then is played), their entries are over,
        // and a rank match takes a stamina of each
        void LeagueMatch(int rule, params Character[] pair)
        {
            var room = new Room
            {
                MapNo = LeagueField, MaxJoin = pair.Length, DurationSec = LeagueRoomSeconds, WaitSec = LeagueRoomWaitSeconds,
                Comment = "", Password = "", Name = "", Rule = (int)FieldVsRule.T_VS, RuleOption = LeagueRoomKills,
                Mode = (int)PvpRoomMode.League, LeagueRule = rule
            };
            m_Server.AddRoom(room);
            foreach (Character c in pair)
            {
                c.LeagueEntryRule = -1;
                c.LeagueRoomUid = room.Uid;
                if (rule == LeagueRankMatch) c.LeagueStaminaUsed++;
            }
            m_Server.Log("[game] " + m_Name + " league match of rule " + rule + ": " + string.Join(" and ", pair.Select(c => c.Name)) + " meet in room " + room.Uid);
            RoomWaits(room);
        }

        // LeagueMatchingInfoRequest: LeagueMatchingInfoResponse; a match found: OK, and the character goes into its league room
        // (the field change follows); still looking: OK (NORMAL) and the seconds left; then the time is up
        // (LEAGUE_MATCH_TIMELIMIT_OVER_ERROR) and the entry is over
        void LeagueMatchingInfo()
        {
            Character c = Character;
            long matched = c.LeagueRoomUid;
            int left = Math.Max((int)(c.LeagueEntryUntil - DateTime.UtcNow).TotalSeconds, 0);
            bool looking = matched != 0 || (c.LeagueEntryRule != -1 && left > 0);
            if (!looking) c.LeagueEntryRule = -1;
            Send(PacketType.PACKET_TYPE_LEAGUE_MATCHING_INFO, so =>
            {
                so.WriteInt((int)(looking ? ServerApiResult.NORMAL : ServerApiResult.LEAGUE_MATCH_TIMELIMIT_OVER_ERROR));
                so.WriteInt(left);
            });
            if (matched == 0) return;
            c.LeagueRoomUid = 0;
            RoomEntry(matched);
        }

        // a league room ends: each member's side won, lost or drew; a rank match counts for the record and moves the rank points
        void LeagueRoomEnds(Room room)
        {
            int winner = PvpWinner(room);
            Character[] members;
            lock (room.Members) members = room.Members.ToArray();
            foreach (Character c in members)
            {
                if (room.LeagueRule != LeagueRankMatch) break;
                int side = PvpSide(room, c);
                int points = winner < 0 ? 0 : winner == side ? LeagueWinPoints : LeagueLosePoints;
                lock (room) room.LeaguePoints[c.No] = points;
                c.LeaguePoints += points;
                if (winner < 0) c.LeagueDraws++;
                else if (winner == side) c.LeagueWins++;
                else c.LeagueLosses++;
                m_Server.Log("[game] league room " + room.Uid + ": " + c.Name + (winner < 0 ? " draws" : winner == side ? " wins" : " loses") + ", " + points + " rank points");
            }
        }

        // the league part of a league room's players' detail (PvpRoomPlayerDetailResponsePacket): each member's rank points gained
        // (base and total: no bonus is given), the bonuses' rates (x1), the rank bonuses (none), rank up / down (the rank stays)
        static void WriteLeagueGains(Room room, Character[] members, BinaryOutputStream so)
        {
            so.WriteByte(members.Length);
            foreach (Character m in members)
            {
                int points;
                lock (room) points = room.LeaguePoints.GetValueOrDefault(m.No);
                so.WriteInt(points);
                so.WriteInt(points);
                so.WriteJavaFloat(1f);
                so.WriteJavaFloat(1f);
                so.WriteInt(0);
                so.WriteInt(0);
                so.WriteBool(false);
                so.WriteBool(false);
            }
        }

        // the character a league request asks about (LeagueStatusGetRequest, LeagueResultGetRequest): -1 the own one; a number of
        // no character: a character that has played no league match
        Character LeagueCharacter(BinaryInputStream request)
        {
            int no = request.ReadInt();
            return (no == -1 ? Character : m_Server.Accounts.FindCharacter(no)) ?? new Character();
        }

        // LeagueStatusGetRequest (character): LeagueStatusGetResponse, the character's stamina left, its rank (the first: this server
        // moves no ranks) and rank points, its places in the league ranking and its job's (0: not ranked); no monthly or weekly
        // points, no rewards received
        void LeagueStatus(BinaryInputStream request)
        {
            Character c = LeagueCharacter(request);
            Send(PacketType.PACKET_TYPE_LEAGUE_GET_STATUS, so =>
            {
                so.WriteInt(LeagueStaminaMax - c.LeagueStaminaUsed);
                so.WriteInt(0);                        // seconds to the next stamina
                so.WriteInt(0);                        // month point
                so.WriteInt(1);                        // rank
                so.WriteInt(0);                        // week point
                so.WriteShort(0);                      // point rewards received
                so.WriteInt(c.LeaguePoints);           // rank point
                so.WriteInt(Array.IndexOf(LeagueRanked(0), c) + 1);        // total ranking
                so.WriteInt(Array.IndexOf(LeagueRanked(c.Job), c) + 1);    // job ranking
                so.WriteInt(c.LeagueStaminaItemUses);  // exchange tickets used: the recovery items
            });
        }

        // the characters of the league ranking: those that played a rank match, the most rank points first (of one job's line; 0: of all)
        Character[] LeagueRanked(int job)
        {
            return Ranked(c => c.LeagueWins + c.LeagueLosses + c.LeagueDraws > 0, c => c.LeaguePoints, job);
        }

        // LeaguePvRankingRequest (type, last season, job): LeaguePvRankingResponse, the league ranking (LeagueUtil.RankingType.Job:
        // of the job's line), each one's rank points and rank (the first); last season's ranks nobody (this server holds one season)
        void LeagueRanking(BinaryInputStream request)
        {
            int type = request.ReadInt();
            bool last = request.ReadBool();
            int job = request.ReadInt();
            Character[] ranked = last ? new Character[0] : LeagueRanked(type == (int)LeagueUtil.RankingType.Job ? job : 0);
            Send(PacketType.PACKET_TYPE_LEAGUE_PVP_RANKING, so =>
            {
                so.WriteShort(ranked.Length);
                foreach (Character c in ranked)
                {
                    so.WriteInt(c.LeaguePoints);
                    so.WriteInt(c.No);
                    so.WriteByte(c.Job);
                    so.WriteShort(c.Level);
                    so.WriteStdString(c.Name, false);
                    so.WriteInt(1);                    // rank
                }
            });
        }

        // LeagueResultGetRequest (character): LeagueResultGetResponse, no free or team death matches (the menu enters none), then
        // the rank matches played, won, lost and drawn, in all and this season alike
        void LeagueResult(BinaryInputStream request)
        {
            Character c = LeagueCharacter(request);
            Send(PacketType.PACKET_TYPE_LEAGUE_GET_RESULT, so =>
            {
                so.WriteInt(0); so.WriteShort(0); so.WriteInt(0); so.WriteInt(0); so.WriteInt(0);
                for (int i = 0; i < 2; i++)
                {
                    so.WriteInt(c.LeagueWins + c.LeagueLosses + c.LeagueDraws);
                    so.WriteInt(c.LeagueWins);
                    so.WriteInt(c.LeagueLosses);
                    so.WriteInt(c.LeagueDraws);
                }
            });
        }
    }
}
