// Stand-in for the game's servers: the limited events on a field besides the ASF guild battle (GameSession.Guild.cs): the Nico
// live team event (NicoTeamEventTimeTable.json, its teams NicoTeamEventTeams.json) and the 2015-09 event, a battle of every
// player for itself (Event201509TimeTable.json), each flagged in the field's MOBFIELDIN while a session runs there by the
// server's clock (Japan time, as the siege's) and scored from what the server keeps.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;

namespace GameServer
{
    public partial class Character
    {
        public bool Event201509Entered;        // it stood in the 2015-09 event's field during a session (EV201509_GET_DETAIL)
        public int Event201509Kills;           // the players it defeated there (EV201509_GET_DETAIL / RESULT)
    }

    public sealed partial class Server
    {
        // the Nico team event's scores: team type (NicoTeamEventTeams.json) -> points
        public readonly Dictionary<int, int> NicoTeamScores = new Dictionary<int, int>();

        // the time tables whose session was on at the last look of the events' watch (started when an event's field asks for its
        // event's detail)
        internal readonly HashSet<string> EventsOn = new HashSet<string>();
        internal Timer EventWatch;
    }

    public partial class GameSession
    {
        const string NicoTeamTimeTable = "NicoTeamEventTimeTable", Event201509TimeTable = "Event201509TimeTable";

        // the session of a time table (field_no, game_period, game_start_time, game_end_time) running on the field by the server's
        // clock: the time left, or null when none runs
        static TimeSpan? EventLeft(Server server, string table, int fieldNo)
        {
            DateTime now = (DateTimeOffset.UtcNow + server.ClockAhead).UtcDateTime.AddHours(9);
            foreach (var row in server.Table(table))
            {
                DateTime day = DateTime.ParseExact((string)row["game_period"], "yyyyMMdd", null);
                TimeSpan start = TimeSpan.Parse((string)row["game_start_time"]), end = TimeSpan.Parse((string)row["game_end_time"]);
                if ((int)row["field_no"] == fieldNo && day == now.Date && start <= now.TimeOfDay && now.TimeOfDay < end)
                {
                    return end - now.TimeOfDay;
                }
            }
            return null;
        }

        // MOBFIELDIN's etcAttrFlags of these events: 0x1 the Nico team event, 0x2 the 2015-09 event
        int LimitedEventFlags(int fieldNo)
        {
            return (EventLeft(m_Server, NicoTeamTimeTable, fieldNo) != null ? 0x1 : 0) | (EventLeft(m_Server, Event201509TimeTable, fieldNo) != null ? 0x2 : 0);
        }

        // the requests of these events; false for another request
        bool LimitedEvents(PacketType type, BinaryInputStream request)
        {
            switch (type)
            {
                case PacketType.PACKET_TYPE_NICOTEAM_GET_DETAIL: NicoTeamDetail(); return true;
                case PacketType.PACKET_TYPE_NICOTEAM_GET_SCORE: NicoTeamScore(this, m_Server, Character != null ? Character.FieldNo : 0); return true;
                case PacketType.PACKET_TYPE_EV201509_GET_DETAIL: Event201509Score(); return true;
                case PacketType.PACKET_TYPE_EV201509_GET_RESULT: Event201509Result(); return true;
                case PacketType.PACKET_TYPE_EV201509_GET_REWARD_ICON:
                    // Event201509GetRewardIconResponse (character): the reward icon the character won in the event; the server
                    // gives no rewards: none
                    request.ReadInt();
                    Send(type, so => so.WriteInt(0));
                    return true;
            }
            return false;
        }

        // ---- the Nico team event ----

        static int NicoTeamScoreOf(Server server, int team)
        {
            lock (server.NicoTeamScores) return server.NicoTeamScores.TryGetValue(team, out int score) ? score : 0;
        }

        // NicoTeamGetTeamDetailResponse: the seconds left of the field's session, the teams (type, name, colour, score, icons),
        // the seconds before its start (0: running)
        void NicoTeamDetail()
        {
            TimeSpan left = (Character != null ? EventLeft(m_Server, NicoTeamTimeTable, Character.FieldNo) : null) ?? TimeSpan.Zero;
            var teams = m_Server.Table("NicoTeamEventTeams");
            Send(PacketType.PACKET_TYPE_NICOTEAM_GET_DETAIL, so =>
            {
                so.WriteInt((int)left.TotalSeconds);
                so.WriteShort(teams.Count);
                foreach (var team in teams)
                {
                    string color = (string)team["color"];
                    so.WriteShort((int)team["team_type"]);
                    so.WriteStdString((string)team["name"]);
                    for (int i = 0; i < 8; i += 2) so.WriteByte(Convert.ToInt32(color.Substring(i, 2), 16));
                    so.WriteInt(NicoTeamScoreOf(m_Server, (int)team["team_type"]));
                    so.WriteStdString((string)team["view_icon"]);
                    so.WriteStdString((string)team["player_icon"]);
                }
                so.WriteInt(0);
            });
            WatchEvents(m_Server, m_Listener);
        }

        // NicoTeamGetTeamScoreResponse to a session of the field: the seconds left of its session, each team's score, the
        // seconds before its start (0: running)
        static void NicoTeamScore(GameSession to, Server server, int fieldNo)
        {
            TimeSpan left = EventLeft(server, NicoTeamTimeTable, fieldNo) ?? TimeSpan.Zero;
            var teams = server.Table("NicoTeamEventTeams");
            to.Send(PacketType.PACKET_TYPE_NICOTEAM_GET_SCORE, so =>
            {
                so.WriteInt((int)left.TotalSeconds);
                so.WriteShort(teams.Count);
                foreach (var team in teams)
                {
                    so.WriteShort((int)team["team_type"]);
                    so.WriteInt(NicoTeamScoreOf(server, (int)team["team_type"]));
                }
                so.WriteInt(0);
            });
        }

        // ---- the 2015-09 event ----

        // the characters that stood in the event's field, best first (the most players defeated)
        Character[] Event201509Ranking()
        {
            return m_Server.Accounts.AllCharacters().Where(c => c.Event201509Entered).OrderByDescending(c => c.Event201509Kills).ThenBy(c => c.No).ToArray();
        }

        static int Event201509Rank(Character[] ranking, Character c)
        {
            return 1 + ranking.Count(r => r.Event201509Kills > c.Event201509Kills);
        }

        // Event201509GetScoreResponse: the seconds left of the field's session, the character's rank and defeats, the players in
        // the field, the phase (one: the last, 0 as no phases are set) and the seconds to its end, final, not invincible, the
        // seconds before the start (0: running); the character takes part from its first detail during a session
        void Event201509Score()
        {
            Character c = Character;
            TimeSpan? running = c != null ? EventLeft(m_Server, Event201509TimeTable, c.FieldNo) : null;
            if (running != null) c.Event201509Entered = true;
            int left = (int)(running ?? TimeSpan.Zero).TotalSeconds;
            int rank = c != null && c.Event201509Entered ? Event201509Rank(Event201509Ranking(), c) : 0;
            int players = c != null ? m_Listener.InField(c.FieldNo, null).Length : 0;
            Send(PacketType.PACKET_TYPE_EV201509_GET_DETAIL, so =>
            {
                so.WriteInt(left);
                so.WriteInt(rank);
                so.WriteInt(c != null ? c.Event201509Kills : 0);
                so.WriteInt(players);
                so.WriteInt(0);
                so.WriteInt(left);
                so.WriteBool(true);
                so.WriteBool(false);
                so.WriteInt(0);
            });
            WatchEvents(m_Server, m_Listener);
        }

        // Event201509GetResultResponse: the character's rank, defeats, name and level, then the best ten of those who took part
        void Event201509Result()
        {
            Character c = Character;
            Character[] ranking = Event201509Ranking();
            Character[] top = ranking.Take(10).ToArray();
            Send(PacketType.PACKET_TYPE_EV201509_GET_RESULT, so =>
            {
                so.WriteInt(c != null && c.Event201509Entered ? Event201509Rank(ranking, c) : 0);
                so.WriteInt(c != null ? c.Event201509Kills : 0);
                so.WriteStdString(c != null ? c.Name : "");
                so.WriteInt(c != null ? c.Level : 0);
                so.WriteShort(top.Length);
                foreach (Character r in top)
                {
                    so.WriteInt(Event201509Rank(ranking, r));
                    so.WriteInt(r.Event201509Kills);
                    so.WriteStdString(r.Name);
                    so.WriteInt(r.Level);
                }
            });
        }

        // ---- the sessions' start and end ----

        // once an event's field asked for its detail, the server looks at its clock every second: when a session of the events'
        // time tables starts or ends, its field is told (syschatlog notify_sangokusi_start / finish for the Nico team event,
        // notify_ev201509_start / finish for the 2015-09 event), and the Nico team event's field gets the teams' scores every 5
        // seconds while its session runs and once more at its end
        static void WatchEvents(Server server, GameListener world)
        {
            lock (server.EventsOn)
            {
                if (server.EventWatch != null) return;
                foreach (string table in new[] { NicoTeamTimeTable, Event201509TimeTable })
                {
                    foreach (int field in server.Table(table).Select(r => (int)r["field_no"]).Where(f => EventLeft(server, table, f) != null))
                    {
                        server.EventsOn.Add(table + " " + field);
                    }
                }
                int ticks = 0;
                server.EventWatch = new Timer(t =>
                {
                    ticks++;
                    foreach (string table in new[] { NicoTeamTimeTable, Event201509TimeTable })
                    {
                        string notice = table == NicoTeamTimeTable ? "notify_sangokusi_" : "notify_ev201509_";
                        foreach (int field in server.Table(table).Select(r => (int)r["field_no"]).Distinct())
                        {
                            string key = table + " " + field;
                            bool on = EventLeft(server, table, field) != null, was;
                            lock (server.EventsOn)
                            {
                                was = server.EventsOn.Contains(key);
                                if (on) server.EventsOn.Add(key); else server.EventsOn.Remove(key);
                            }
                            foreach (GameSession s in world.InField(field, null))
                            {
                                if (table == NicoTeamTimeTable && (on && ticks % 5 == 0 || was && !on)) NicoTeamScore(s, server, field);
                                if (on != was) s.SendCommand("syschatlog", notice + (on ? "start" : "finish"));
                            }
                            if (on != was) server.Log("[game] the session of " + table + " on field " + field + (on ? " starts" : " is over"));
                        }
                    }
                }, null, 1000, 1000);
            }
        }
    }
}
