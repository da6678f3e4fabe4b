// Stand-in for the game's servers: the monsters of the fields and rooms (placed, hit, defeated, placed again) and what a defeat gives and counts.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Threading;
using Newtonsoft.Json.Linq;

namespace GameServer
{
    // A monster the server placed on a seat (from FirstMobSeat on) of a field, or of a room's map.
    public class FieldMob
    {
        public int Seat;
        public int FieldNo;
        public long Room;                  // the room whose map it stands in (0: the open field)
        public int MonsterNo;
        public int Level;
        public int Hp, MaxHp;
        public readonly float[] Position = new float[3];
        public float[] From, To;           // the area of its FieldMonsters row, where it stands again after a defeat (null: it does not)
        public int CalledBy;               // the character that called it up (the tutorial's PopMob; 0: the field's own)
        public int WvWObject;              // a WvW weapon: its WvWObjects row (0: none)
        public int Crew;                   // a WvW weapon: the character aboard (0: none)
        public int FortObject;             // a fort's object of the siege: its SiegeObjects row (0: none)
    }

    // The monsters of a world (the home world, the WvW world): those of each field and room, placed when the first character
    // enters it. Every MobMoveSeconds
    // each character is told where the monsters of its field stand (MOVE_POS): the client asks for one it does not know
    // (CHRINFO), and asks again while the model it loads for the first MOBINFO is not there yet.
    public class MobBook
    {
        static readonly ConditionalWeakTable<GameListener, MobBook> s_Books = new ConditionalWeakTable<GameListener, MobBook>();

        // seconds between the moves told, and until a defeated monster leaves the field and stands again
        const int MobMoveSeconds = 2;
        const int MobOutSeconds = 2;
        const int MobBackSeconds = 10;

        readonly object m_Lock = new object();
        readonly List<FieldMob> m_Mobs = new List<FieldMob>();
        readonly HashSet<(int, long)> m_Placed = new HashSet<(int, long)>();
        readonly Random m_Random = new Random();
        Server m_Server;
        GameListener m_Listener;
        Timer m_Timer;

        // the home world's monsters
        public static MobBook Of(Server server)
        {
            return Of(server, server.HomeWorld);
        }

        internal static MobBook Of(Server server, GameListener world)
        {
            return s_Books.GetValue(world, w => new MobBook { m_Server = server, m_Listener = w });
        }

        // the monsters standing in a field (or a room's map)
        public FieldMob[] In(int fieldNo, long room)
        {
            lock (m_Lock)
            {
                return m_Mobs.FindAll(m => m.FieldNo == fieldNo && m.Room == room && m.Hp > 0).ToArray();
            }
        }

        public FieldMob Find(int seat)
        {
            lock (m_Lock)
            {
                return m_Mobs.Find(m => m.Seat == seat);
            }
        }

        // the monsters of a field or room map (its FieldMonsters rows) are placed once, when the first character enters it
        internal void Enter(int fieldNo, long room, IEnumerable<Dictionary<string, JToken>> rows, Action<MobBook> extra)
        {
            lock (m_Lock)
            {
                if (m_Timer == null)
                {
                    m_Timer = new Timer(t => TellMoves(), null, MobMoveSeconds * 1000, MobMoveSeconds * 1000);
                }
                if (!m_Placed.Add((fieldNo, room))) return;
            }
            foreach (var row in rows)
            {
                float[] from = { (float)row["respawn_begin_x"], (float)row["respawn_begin_y"], (float)row["respawn_begin_z"] };
                float[] to = { (float)row["respawn_end_x"], (float)row["respawn_end_y"], (float)row["respawn_end_z"] };
                FieldMob mob = Add(fieldNo, room, (int)row["monster_no"], 0, from, 0, to);
                if (mob != null && room == 0)
                {
                    mob.From = from;
                    mob.To = to;
                }
            }
            if (extra != null) extra(this);
        }

        // a monster of Monsters.json on the next free seat, at a place within from..to (its row's level where level is 0)
        internal FieldMob Add(int fieldNo, long room, int monsterNo, int level, float[] from, int calledBy, float[] to = null, int wvwObject = 0)
        {
            var row = m_Server.Table("Monsters").Find(r => (int)r["monster_no"] == monsterNo);
            if (row == null)
            {
                m_Server.Log("[game] no monster " + monsterNo + " in Monsters.json for field " + fieldNo);
                return null;
            }
            FieldMob mob = new FieldMob { FieldNo = fieldNo, Room = room, MonsterNo = monsterNo, CalledBy = calledBy, WvWObject = wvwObject };
            mob.Level = level > 0 ? level : (int)row["level_no"];
            mob.MaxHp = Math.Max(1, (int)row["status_mhp"]);
            lock (m_Lock)
            {
                for (int seat = GameListener.FirstMobSeat; ; seat++)
                {
                    if (m_Mobs.Find(m => m.Seat == seat) == null)
                    {
                        mob.Seat = seat;
                        break;
                    }
                }
                m_Mobs.Add(mob);
            }
            Stand(mob, from, to ?? from);
            return mob;
        }

        // the monster stands (again) with full HP at a place within from..to, and its field is told
        void Stand(FieldMob mob, float[] from, float[] to)
        {
            lock (m_Lock)
            {
                for (int i = 0; i < 3; i++)
                {
                    mob.Position[i] = from[i] + (float)m_Random.NextDouble() * (to[i] - from[i]);
                }
                mob.Hp = mob.MaxHp;
            }
            m_Server.Log("[game] monster " + mob.MonsterNo + " stands on seat " + mob.Seat + " of field " + mob.FieldNo
                + " at " + mob.Position[0].ToString("0.0", CultureInfo.InvariantCulture) + "," + mob.Position[2].ToString("0.0", CultureInfo.InvariantCulture));
            foreach (GameSession s in SessionsIn(mob.FieldNo, mob.Room))
            {
                s.TellMove(mob);
            }
        }

        // a defeated monster leaves its field a moment later (MOBFIELDOUT); a field's own stands again after a while, the others
        // are gone
        internal void Defeated(FieldMob mob)
        {
            System.Threading.Tasks.Task.Delay(MobOutSeconds * 1000).ContinueWith(t =>
            {
                foreach (GameSession s in SessionsIn(mob.FieldNo, mob.Room))
                {
                    s.TellOut(mob.Seat);
                }
                if (mob.From == null)
                {
                    lock (m_Lock) m_Mobs.Remove(mob);
                    return;
                }
                System.Threading.Tasks.Task.Delay((MobBackSeconds - MobOutSeconds) * 1000).ContinueWith(u => Stand(mob, mob.From, mob.To));
            });
        }

        // the monsters a character called up leave (the tutorial's RemMobAll)
        public void Remove(int calledBy)
        {
            FieldMob[] gone;
            lock (m_Lock)
            {
                gone = m_Mobs.FindAll(m => m.CalledBy == calledBy).ToArray();
                m_Mobs.RemoveAll(m => m.CalledBy == calledBy);
            }
            foreach (FieldMob mob in gone)
            {
                foreach (GameSession s in SessionsIn(mob.FieldNo, mob.Room))
                {
                    s.TellOut(mob.Seat);
                }
            }
        }

        GameSession[] SessionsIn(int fieldNo, long room)
        {
            return Array.FindAll(m_Listener.InWorld(), s => s.Character.FieldNo == fieldNo && s.MobRoom() == room);
        }

        void TellMoves()
        {
            foreach (GameSession s in m_Listener.InWorld())
            {
                foreach (FieldMob mob in In(s.Character.FieldNo, s.MobRoom()))
                {
                    s.TellMove(mob);
                }
                s.TellMoved();
            }
        }
    }

    public sealed partial class Server
    {
        // the home world's listener (GamePort)
        internal GameListener HomeWorld { get { return m_Game; } }
    }

    public partial class Character
    {
        // the exp held towards the next level (CHRSTAT; the next level takes ExpToNextLevel)
        public int Exp;

        // the monsters defeated for each quest taken (its mob1..mob3), read by QUEST_ACCEPT_LIST
        public readonly Dictionary<int, int[]> QuestDefeats = new Dictionary<int, int[]>();

        // the achievements (Acheivements.json) cleared, in the order cleared, each with whether its reward was gained; and the
        // counts towards those that count (kills)
        public readonly List<KeyValuePair<int, bool>> Achievements = new List<KeyValuePair<int, bool>>();
        public readonly Dictionary<int, long> AchieveCounts = new Dictionary<int, long>();

        // the exp from one level to the next: 100 for each level held
        public int ExpToNextLevel { get { return Level * 100; } }

        public bool HasAchieved(int no)
        {
            lock (Achievements) return Achievements.Exists(a => a.Key == no);
        }
    }

    public partial class GameSession
    {
        // the monsters of this connection's world
        MobBook Mobs { get { return MobBook.Of(m_Server, m_Listener); } }

        // the room whose map the character stands in (the room its field change named, MOBFIELDIN), or 0 in an open field
        long m_MobRoom;

        internal long MobRoom()
        {
            return m_MobRoom;
        }

        partial void HandleMonsters(PacketType type, BinaryInputStream request, ref bool handled)
        {
            if (handled)
            {
                return;
            }
            handled = true;
            switch (type)
            {
                case PacketType.PACKET_TYPE_HITATTACK: HitAttack(request); break;
                case PacketType.PACKET_TYPE_CASTSPELL:
                case PacketType.PACKET_TYPE_CASTSPELL_WEAPON_KBN:
                case PacketType.PACKET_TYPE_INVOKESKILL:
                case PacketType.PACKET_TYPE_INVOKESKILL_WITH_DIRECTION: TellSkill(type, request); break;
                case PacketType.PACKET_TYPE_ACHIEVE_STATUS_LIST: AchieveStatusList(); break;
                case PacketType.PACKET_TYPE_ACHIEVE_GAIN_ALL: AchieveGainAll(request); break;
                case PacketType.PACKET_TYPE_ACHIEVE_GAIN: AchieveGain(request); break;
                default: handled = false; break;
            }
        }

        // the character entered its field (MOBFIELDIN): the field's monsters are placed if nobody was there yet (those of its
        // FieldMonsters rows; a room's map: those of its table; a WvW field: its installed weapons too), and reaching the field
        // counts for the achievements
        void EnterField(Character c, int roomNo)
        {
            Room room = roomNo != 0 ? m_Server.FindRoom(roomNo) : null;
            long roomUid = m_MobRoom = room != null && room.MapNo == c.FieldNo ? room.Uid : 0;
            List<int> fields = new List<int> { c.FieldNo };
            Action<MobBook> extra = null;
            if (room != null && room.Mode == (int)PvpRoomMode.Challenge)
            {
                // a challenge floor: the monsters of the fields its ChallengeDungeonFloor row names
                var floor = m_Server.Table("ChallengeDungeonFloor").Find(r => (int)r["dungeon_id"] == room.MissionNo && (int)r["floor_id"] == room.FloorNo);
                if (floor != null) fields = new[] { "mob_field_no1", "mob_field_no2", "mob_field_no3", "mob_field_no4" }.Select(k => (int)floor[k]).Where(f => f != 0).ToList();
            }
            if (room != null && room.Mode == (int)PvpRoomMode.UserRaid)
            {
                // a raid: its bosses (UserRaids mob_no, mob_no2, mob_no3) where its reward comes
                var raid = m_Server.Table("UserRaids").Find(r => (int)r["raid_id"] == room.MissionNo);
                if (raid != null) extra = book =>
                {
                    foreach (string k in new[] { "mob_no", "mob_no2", "mob_no3" })
                    {
                        if ((int)raid[k] != 0) book.Add(c.FieldNo, roomUid, (int)raid[k], 0, new[] { (float)raid["reward_x"], (float)raid["reward_y"], (float)raid["reward_z"] }, 0);
                    }
                };
            }
            if (InWvWWorld) extra = PlaceWvWWeapons;
            if (extra == null) extra = PlaceFortObjects;
            var rows = m_Server.Table("FieldMonsters").FindAll(r => fields.Contains((int)r["field_no"]));
            Mobs.Enter(c.FieldNo, roomUid, rows, extra);
            Achieve(c, AchieveType.MapArrival, c.FieldNo);
        }

        // the tutorial's PopMob (monster, level, x y z from the character): the character calls up a monster in its field
        void PopMob(string[] args)
        {
            Character c = Character;
            float[] at = new float[3];
            for (int i = 0; i < 3; i++)
            {
                at[i] = c.Position[i] + float.Parse(args[2 + i], CultureInfo.InvariantCulture);
            }
            Mobs.Add(c.FieldNo, MobRoom(), int.Parse(args[0]), int.Parse(args[1]), at, c.No);
        }

        // the tutorial's RemMobAll: the monsters the character called up leave
        void RemoveMobs()
        {
            Mobs.Remove(Character.No);
        }

        // MovePosResponsePacket: where a monster of the character's field stands
        internal void TellMove(FieldMob mob)
        {
            Send(PacketType.PACKET_TYPE_MOVE_POS, so =>
            {
                so.WriteByte(mob.Seat & 0xFF);
                so.WriteJavaFloat(mob.Position[0]);
                so.WriteJavaFloat(mob.Position[1]);
                so.WriteJavaFloat(mob.Position[2]);
                so.WriteByte(mob.Seat >> 8);
            });
        }

        // MobfieldOutResponse: the one on that seat left the field
        internal void TellOut(int seat)
        {
            Send(PacketType.PACKET_TYPE_MOBFIELDOUT, so =>
            {
                so.WriteByte(seat & 0xFF);
                so.WriteByte(seat >> 8);
            });
        }

        // ChrInfoRequestPacket for a monster's seat: MobInfoResponsePacket (its Monsters.json number, speeds, the monsters'
        // team, HP left in percent, level); ERROR for a seat with no monster of the character's field
        void MobInfo(int seat)
        {
            FieldMob mob = Mobs.Find(seat);
            if (mob == null || Character == null || mob.FieldNo != Character.FieldNo || mob.Room != MobRoom() || mob.Hp <= 0)
            {
                SendError(PacketType.PACKET_TYPE_CHRINFO, ServerApiResult.GAMEAPIRESULT_INVAILD_PARAMETER);
                return;
            }
            Send(PacketType.PACKET_TYPE_MOBINFO, so =>
            {
                so.WriteByte(seat & 0xFF);
                so.WriteInt(mob.MonsterNo);
                so.WriteJavaFloat(1f);                 // move speed
                so.WriteJavaFloat(1f);                 // attack speed
                so.WriteJavaFloat(1f);                 // cast speed
                so.WriteByte((int)GameConstants.TeamType.Mob);
                so.WriteByte(HpPercent(mob.Hp, mob.MaxHp));
                so.WriteShort(mob.Level);
                so.WriteByte(seat >> 8);
                so.WriteInt(mob.WvWObject);            // WvW object (a weapon's WvWObjects row; 0: none)
            });
        }

        static int HpPercent(int hp, int max)
        {
            return hp <= 0 ? 0 : Math.Max(1, hp * 100 / max);
        }

        // HitAttackRequestPacket (hit area, seat, distance, skill, where, seat high byte, angle, part): the character's blow on
        // a monster of its field; its damage (the character's STR x 2 and level, less the monster's physical defence; at
        // least 1) is taken from the monster's HP and HitSkillResponsePacket tells the field. At 0 HP
        // the monster is defeated by the character: exp (EXP), the drop (MOBDROP_ITEM), the counts of quests and achievements;
        // short of it the monster strikes back.
        void HitAttack(BinaryInputStream request)
        {
            request.ReadInt();                         // hit area
            int seat = request.ReadByteAsInt();
            request.ReadJavaFloat();                   // distance from the blow's centre (0..1)
            request.ReadInt();                         // skill
            for (int i = 0; i < 3; i++) request.ReadJavaFloat();
            seat |= request.ReadByteAsInt() << 8;
            Character c = Character;
            FieldMob mob = Mobs.Find(seat);
            if (mob == null && PvpHit(seat)) return;
            if (c == null || Seat == 0 || mob == null || mob.FieldNo != c.FieldNo || mob.Room != MobRoom())
            {
                return;
            }
            var row = m_Server.Table("Monsters").Find(r => (int)r["monster_no"] == mob.MonsterNo);
            if (mob.FortObject != 0) { HitFortObject(c, mob, row); return; }
            int damage = Math.Max(1, c.Str * 2 + c.Level - (int)row["protector_phydef"]);
            int hp;
            lock (mob)
            {
                if (mob.Hp <= 0) return;
                mob.Hp = Math.Max(0, mob.Hp - damage);
                hp = mob.Hp;
            }
            m_Server.Log("[game] " + m_Name + " " + c.Name + " hits monster " + mob.MonsterNo + " on seat " + seat + ": " + damage + " damage, HP " + hp + "/" + mob.MaxHp);
            RoomBlow(c, mob, damage);
            TellHit(c.FieldNo, mob.Room, Seat, seat, damage, HpPercent(hp, mob.MaxHp));
            if (hp == 0)
            {
                Defeat(c, mob, row);
            }
            else if (mob.WvWObject == 0)
            {
                StrikeBack(c, mob, row);
            }
        }

        // CastSpellRequestPacket, InvokeSkillRequestPacket and their forms aboard a weapon (skill, target, where, target chosen;
        // the invoke with direction: its direction): the same packet, with this character's seat, to the other characters of the
        // field in its room, whose clients show the cast or the skill (CastSpellResponsePacket, InvokeSkillResponsePacket, ...);
        // nothing to the caster (an INVOKESKILL of its own seat adds an interrupt skill)
        void TellSkill(PacketType type, BinaryInputStream request)
        {
            int skill = request.ReadInt();
            float[] at = new float[9];
            for (int i = 0; i < 6; i++) at[i] = request.ReadJavaFloat();
            bool chosen = request.ReadBool();
            bool direction = type == PacketType.PACKET_TYPE_INVOKESKILL_WITH_DIRECTION;
            for (int i = 6; direction && i < 9; i++) at[i] = request.ReadJavaFloat();
            bool invoke = type == PacketType.PACKET_TYPE_INVOKESKILL || type == PacketType.PACKET_TYPE_INVOKESKILL_WITH_DIRECTION;
            Character c = Character;
            int seat = Seat;
            if (c == null || seat == 0)
            {
                return;
            }
            foreach (GameSession s in m_Listener.InField(c.FieldNo, this))
            {
                if (s.MobRoom() != MobRoom()) continue;
                s.Send(type, so =>
                {
                    so.WriteByte(seat & 0xFF);
                    so.WriteInt(skill);
                    for (int i = 0; i < 6; i++) so.WriteJavaFloat(at[i]);
                    if (invoke) so.WriteBool(false);   // no adjusted speed or range
                    so.WriteByte(seat >> 8);
                    so.WriteBool(chosen);
                    for (int i = 6; direction && i < 9; i++) so.WriteJavaFloat(at[i]);
                });
            }
        }

        // HitSkillResponsePacket to the characters of the field in the monster's room: the blow (from, to, damage) and the HP
        // left in percent
        void TellHit(int fieldNo, long room, int from, int to, int damage, int hpPercent)
        {
            foreach (GameSession s in m_Listener.InField(fieldNo, null))
            {
                if (s.MobRoom() != room) continue;
                s.Send(PacketType.PACKET_TYPE_HITSKILL, so =>
                {
                    so.WriteShort(from);
                    so.WriteShort(to);
                    so.WriteInt(damage);
                    so.WriteByte(hpPercent);
                    so.WriteBool(false);               // critical
                    so.WriteBool(true);                // the damage is shown
                    so.WriteByte(0);                   // attack element
                    so.WriteByte(0);                   // defence element
                });
            }
        }

        // a monster the character hit and that lives strikes back, once for each blow it took: its damage (the row's STR and
        // weapon attack, less the character's defence; at least 1) is taken from the character's HP and HitSkillResponsePacket
        // tells the field, with the HP left in percent. At 0 HP the character is dead (the client offers the return to the home
        // point; MOBFIELD_DEADRETURN revives it)
        void StrikeBack(Character c, FieldMob mob, Dictionary<string, JToken> row)
        {
            int attack = (int)row["status_str"] + new Random().Next((int)row["weapon_min_atk"], (int)row["weapon_max_atk"] + 1);
            int damage = Math.Max(1, attack - BattleValues(c, new short[5])[4]);
            int hp;
            lock (c)
            {
                if (c.Hp <= 0) return;
                c.Hp = Math.Max(0, c.Hp - damage);
                hp = c.Hp;
            }
            m_Server.Log("[game] monster " + mob.MonsterNo + " on seat " + mob.Seat + " hits " + m_Name + " " + c.Name + ": " + damage + " damage, HP " + hp + "/" + c.MaxHp
                + (hp == 0 ? ", dead" : ""));
            TellHit(c.FieldNo, mob.Room, mob.Seat, Seat, damage, HpPercent(hp, c.MaxHp));
        }

        // the character defeated the monster: its exp (Monsters status_exp), its drop (MonsterDrops: the row's item, at its rate
        // in percent) into the bag, a count for the quests taken that ask for it and for the achievements that count defeats;
        // the tutorial's monster gives the tutorial's title (Consts TutorialClearAchieveNo, 1015 without the row)
        void Defeat(Character c, FieldMob mob, Dictionary<string, JToken> row)
        {
            m_Server.Log("[game] " + m_Name + " " + c.Name + " defeats monster " + mob.MonsterNo + " on seat " + mob.Seat);
            Mobs.Defeated(mob);
            GainExp(c, (int)row["status_exp"], mob.Seat);
            foreach (var drop in m_Server.Table("MonsterDrops").FindAll(r => (int)r["monster_no"] == mob.MonsterNo))
            {
                if (new Random().Next(100) >= (int)drop["rate"]) continue;
                int item = (int)drop["item_no"];
                InventoryType into = RoomDrop(c, mob, item);
                m_Server.Log("[game] " + m_Name + " " + c.Name + " gets item " + item + " dropped by monster " + mob.MonsterNo);
                Send(PacketType.PACKET_TYPE_MOBDROP_ITEM, so =>
                {
                    so.WriteInt(item);
                    so.WriteByte((int)into);
                });
            }
            foreach (int quest in c.AcceptedQuests.ToArray())
            {
                var q = m_Server.Table("Quests").Find(r => (int)r["quest_id"] == quest);
                int kind = q != null ? (int)q["quest_kind"] : 0;
                if ((kind != (int)QuestElement.QUEST_KIND.DEFEAT && kind != (int)QuestElement.QUEST_KIND.DEF_COL)
                    || ((int)q["defeat_field_no"] != 0 && (int)q["defeat_field_no"] != mob.FieldNo))
                {
                    continue;
                }
                int[] counts;
                lock (c.QuestDefeats)
                {
                    if (!c.QuestDefeats.TryGetValue(quest, out counts)) c.QuestDefeats[quest] = counts = new int[3];
                }
                for (int i = 0; i < 3; i++)
                {
                    if ((int)q["mob" + (i + 1) + "_id"] == mob.MonsterNo && counts[i] < (int)q["mob" + (i + 1) + "_num"]) { counts[i]++; SendCommand("syschatlog", "notify_que_def " + quest + " " + string.Join(" ", counts)); }
                }
            }
            Achieve(c, AchieveType.OverallSubjugate, mob.MonsterNo);
            if (mob.CalledBy == c.No)
            {
                var title = m_Server.Table("Consts").Find(r => (string)r["const_name"] == "TutorialClearAchieveNo");
                Clear(c, title != null ? int.Parse((string)title["value0"]) : 1015);
            }
            RoomMobFalls(c, mob);
        }

        // the character gains exp (and job exp): a level for each ExpToNextLevel reached up to the level limit of its reincarnation
        // count (LevelLimit), where the exp fills what the next level takes and no more; EXP tells the client (over the monster
        // that gave it, if any), then its status (CHRSTAT)
        void GainExp(Character c, int exp, int mobSeat = 0, int jobExp = 0)
        {
            c.Exp += exp;
            c.JobExp += jobExp;
            int limit = LevelLimit(c);
            while (c.Exp >= c.ExpToNextLevel && c.Level < limit)
            {
                c.Exp -= c.ExpToNextLevel;
                c.Level++;
            }
            if (c.Level >= limit) c.Exp = Math.Min(c.Exp, c.ExpToNextLevel);
            Send(PacketType.PACKET_TYPE_EXP, so =>
            {
                so.WriteInt(exp);
                so.WriteByte(c.Exp * 100 / c.ExpToNextLevel);
                so.WriteInt(jobExp);
                so.WriteByte(0);                       // job exp in percent
                so.WriteInt(c.Level);
                so.WriteInt(0);                        // exp, job exp added by bonuses
                so.WriteInt(0);
                so.WriteBool(mobSeat != 0);
                so.WriteByte(mobSeat & 0xFF);
                so.WriteByte(mobSeat >> 8);
            });
            Send(PacketType.PACKET_TYPE_CHRSTAT, so => WriteChrStat(so, c, new short[5]));
        }

        // counts for the achievements of a kind (Acheivements.json): OverallSubjugate (value0 the monster, 0 any; value1 how
        // many) counts a defeat of the monster, MapArrival (value0 the field) is reached in the field
        void Achieve(Character c, AchieveType kind, int what)
        {
            foreach (var row in m_Server.Table("Acheivements").FindAll(r => (int)r["kind"] == (int)kind))
            {
                int no = (int)row["achive_no"];
                int target = int.Parse((string)row["value0"]);
                if (c.HasAchieved(no) || (target != 0 && target != what)) continue;
                if (kind == AchieveType.MapArrival)
                {
                    Clear(c, no, true);
                    continue;
                }
                long count;
                lock (c.AchieveCounts)
                {
                    c.AchieveCounts.TryGetValue(no, out count);
                    c.AchieveCounts[no] = ++count;
                }
                if (count >= long.Parse((string)row["value1"])) Clear(c, no);
            }
        }

        // the achievement is cleared (its reward waits) and the client told (ACHIEVE_NOTIFY); one reached on entering the field
        // (held) is told once the client is logged in to the field (TellArrivals)
        void Clear(Character c, int no, bool held = false)
        {
            lock (c.Achievements)
            {
                if (c.Achievements.Exists(a => a.Key == no)) return;
                c.Achievements.Add(new KeyValuePair<int, bool>(no, false));
            }
            m_Server.Log("[game] " + m_Name + " " + c.Name + " clears achievement " + no);
            if (held) m_Arrivals.Add(no);
            else Send(PacketType.PACKET_TYPE_ACHIEVE_NOTIFY, so => so.WriteInt(no));
        }

        // the achievements cleared on entering the field, not told yet: MOBFIELDIN comes before the client loads the field's
        // scene, whose load drops a notice told before it, as does the notice's window while the login is not done
        readonly List<int> m_Arrivals = new List<int>();

        // the client is logged in to the field it loaded (its first request after: CHR_SPECIAL_BONUS, NetManager
        // StartLoginInternal): the achievements reached on entering it are told
        void TellArrivals()
        {
            foreach (int no in m_Arrivals)
            {
                Send(PacketType.PACKET_TYPE_ACHIEVE_NOTIFY, so => so.WriteInt(no));
            }
            m_Arrivals.Clear();
        }

        // AchieveStatusListResponsePacket: the counts towards the achievements that count and are not cleared yet (count, how
        // many it takes)
        void AchieveStatusList()
        {
            Character c = Character;
            var counting = m_Server.Table("Acheivements").FindAll(r => (int)r["kind"] == (int)AchieveType.OverallSubjugate && !c.HasAchieved((int)r["achive_no"]));
            Send(PacketType.PACKET_TYPE_ACHIEVE_STATUS_LIST, so =>
            {
                so.WriteShort(counting.Count);
                foreach (var row in counting)
                {
                    long count;
                    lock (c.AchieveCounts) c.AchieveCounts.TryGetValue((int)row["achive_no"], out count);
                    so.WriteInt((int)row["achive_no"]);
                    so.WriteLongLong(count);
                    so.WriteLongLong(long.Parse((string)row["value1"]));
                }
            });
        }

        // AchieveGainAllRequest (to the garage?): AchieveGainAllResponsePacket; the rewards of the cleared achievements not
        // gained yet (Acheivements.json reward_money, reward_exp, reward_jexp, its items into the bag) are given
        void AchieveGainAll(BinaryInputStream request)
        {
            request.ReadBool();                        // to the garage (the items go into the bag here)
            Character c = Character;
            int money = 0, exp = 0, jobExp = 0;
            var items = new List<(int, int)>();
            lock (c.Achievements)
            {
                for (int i = 0; i < c.Achievements.Count; i++)
                {
                    if (c.Achievements[i].Value) continue;
                    int no = c.Achievements[i].Key;
                    var row = m_Server.Table("Acheivements").Find(r => (int)r["achive_no"] == no);
                    c.Achievements[i] = new KeyValuePair<int, bool>(no, true);
                    if (row == null) continue;
                    money += (int)row["reward_money"];
                    exp += (int)row["reward_exp"];
                    jobExp += (int)row["reward_jexp"];
                    for (int k = 1; k <= 3; k++)
                    {
                        if ((int)row["item_no" + k] != 0) items.Add(((int)row["item_no" + k], (int)row["item_num" + k]));
                    }
                }
            }
            c.Money += money;
            foreach (var (item, count) in items) c.Give(item, count);
            m_Server.Log("[game] " + m_Name + " " + c.Name + " gains the achievements' rewards: " + money + " G, " + exp + " exp, " + items.Count + " items");
            Send(PacketType.PACKET_TYPE_ACHIEVE_GAIN_ALL, so =>
            {
                so.WriteInt((int)ServerApiResult.GAMEAPIRESULT_OK);
                so.WriteByte(items.Count);
                foreach (var (item, count) in items)
                {
                    so.WriteInt(item);
                    so.WriteShort(count);
                }
                so.WriteInt(money);
                so.WriteInt(exp);
                so.WriteInt(jobExp);
                so.WriteInt(0); so.WriteInt(0); so.WriteInt(0);      // shop coins, gacha coins, kp
                so.WriteByte((int)InventoryType.BAG);
                so.WriteInt(0);                        // items that failed
                so.WriteByte(0);                       // stamps
            });
            if (exp != 0 || jobExp != 0) GainExp(c, exp, 0, jobExp);
        }
    }
}
