// Stand-in for the game's servers: the siege's fight in a fort's field (the fort's objects of SiegeObjects.json placed as
// monsters, the blows on them, the core's fall) and the end of a SiegeTimeTable session.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using Newtonsoft.Json.Linq;

namespace GameServer
{
    public partial class GameSession
    {
        // the fort's objects of the character's field (SiegeObjects.json rows of var_name Core and Gardian on it) stand as their
        // monsters (MobNo) at their places, and stand again a while after a fall; the server starts watching the sessions' end
        void PlaceFortObjects(MobBook book)
        {
            Character c = Character;
            var objects = m_Server.Table("SiegeObjects").FindAll(r => (int)r["fieldNo"] == c.FieldNo
                && ((string)r["var_name"] == SiegeObjectElement.CORE || (string)r["var_name"] == SiegeObjectElement.Gardian));
            if (objects.Count == 0) return;
            foreach (var obj in objects)
            {
                float[] place = { (float)obj["x"], (float)obj["y"], (float)obj["z"] };
                FieldMob mob = book.Add(c.FieldNo, 0, (int)obj["MobNo"], 0, place, 0);
                if (mob == null) continue;
                mob.FortObject = (int)obj["id"];
                mob.From = mob.To = place;
            }
            WatchSieges(m_Server, m_Listener);
        }

        // a blow (HitAttack) on a fort's object: while a session is on, an attacker's blow takes the monster's HP as on any
        // monster (HitSkill to the field); the fort's holders' own blows take nothing. A defender (Gardian) strikes back and falls
        // as a monster does (its exp); the core strikes nothing back, and its fall gives the fort to the attacker's alliance (its
        // making guild here): the fort's fields are told (notify_fort_owner_change: fort, alliance, its name), whose clients show
        // who broke the core and put their players out to the reception; the core stands again for its new holders
        void HitFortObject(Character c, FieldMob mob, Dictionary<string, JToken> row)
        {
            bool holder;
            int fort = FortHere(out holder);
            Guild own = OwnGuild;
            if (fort == 0 || holder || own == null || SiegeTimeLeft(m_Server) <= TimeSpan.Zero)
            {
                return;
            }
            var obj = m_Server.Table("SiegeObjects").Find(r => (int)r["id"] == mob.FortObject);
            int damage = Math.Max(1, c.Str * 2 + c.Level - (int)row["protector_phydef"]);
            int hp;
            lock (mob)
            {
                if (mob.Hp <= 0) return;
                mob.Hp = Math.Max(0, mob.Hp - damage);
                hp = mob.Hp;
            }
            m_Server.Log("[game] " + m_Name + " " + c.Name + " hits the fort's " + obj["var_name"] + " on seat " + mob.Seat + ": " + damage + " damage, HP " + hp + "/" + mob.MaxHp);
            TellHit(c.FieldNo, mob.Room, Seat, mob.Seat, damage, HpPercent(hp, mob.MaxHp));
            if ((string)obj["var_name"] != SiegeObjectElement.CORE)
            {
                if (hp == 0) Defeat(c, mob, row);
                else StrikeBack(c, mob, row);
                return;
            }
            if (hp > 0) return;
            Mobs.Defeated(mob);
            lock (m_Server.FortHolders) m_Server.FortHolders[fort] = own.No;
            m_Server.Log("[game] " + m_Name + " " + c.Name + " breaks the core of fort " + fort + ": it goes to the alliance of " + own.Name);
            TellFortFields(m_Server, m_Listener, fort, "notify_fort_owner_change " + fort + " " + own.No + " " + own.Name);
        }

        // the time left of the SiegeTimeTable.json session the server's clock (Japan time, as the game reads it) is in, or zero
        static TimeSpan SiegeTimeLeft(Server server)
        {
            DateTime now = (DateTimeOffset.UtcNow + server.ClockAhead).UtcDateTime.AddHours(9);
            foreach (var row in server.Table("SiegeTimeTable"))
            {
                DateTime day = DateTime.ParseExact((string)row["game_period"], "yyyyMMdd", null);
                TimeSpan start = TimeSpan.Parse((string)row["game_start_time"]), end = TimeSpan.Parse((string)row["game_end_time"]);
                if (day == now.Date && start <= now.TimeOfDay && now.TimeOfDay < end) return end - now.TimeOfDay;
            }
            return TimeSpan.Zero;
        }

        // once a fort's field was entered, the server looks at its clock every second: when a session it was in is over, the
        // fields of each fort are told that its holder kept it (notify_siege_finish: fort, alliance, its name), whose clients
        // show it and put their players out to the reception
        static void WatchSieges(Server server, GameListener world)
        {
            lock (server.FortHolders)
            {
                if (server.SiegeWatch != null) return;
                server.SiegeWatch = new Timer(t =>
                {
                    bool on = SiegeTimeLeft(server) > TimeSpan.Zero, was = server.SiegeOn;
                    server.SiegeOn = on;
                    if (!was || on) return;
                    foreach (var fort in server.Table("SiegeForts"))
                    {
                        int no = (int)fort["fort_no"], alliance;
                        lock (server.FortHolders) server.FortHolders.TryGetValue(no, out alliance);
                        Guild holder = alliance != 0 ? GuildBook.Of(server).Find(alliance) : null;
                        server.Log("[game] the siege's session is over: fort " + no + " stays with " + (holder != null ? holder.Name : "nobody"));
                        TellFortFields(server, world, no, "notify_siege_finish " + no + " " + alliance + " " + (holder != null ? holder.Name : ""));
                    }
                }, null, 1000, 1000);
            }
        }

        // the characters in a fort's fields (SiegeForts.json fort_field_no1..5) get a system notice (command syschatlog)
        static void TellFortFields(Server server, GameListener world, int fort, string notice)
        {
            var row = server.Table("SiegeForts").Find(r => (int)r["fort_no"] == fort);
            foreach (int field in Enumerable.Range(1, 5).Select(i => (int)row["fort_field_no" + i]).Where(f => f != 0))
            {
                foreach (GameSession s in world.InField(field, null)) s.SendCommand("syschatlog", notice);
            }
        }
    }

    public sealed partial class Server
    {
        // whether a siege session was on at the last look of the watch (started at the first entry of a fort's field)
        internal bool SiegeOn;
        internal Timer SiegeWatch;
    }
}
