// Stand-in for the game's servers: the play and end of the rooms of a raid, a challenge dungeon, an evolution dungeon and a
// technical battle (their waiting runs out, their time runs, the fall of their last monster clears them, a challenge
// dungeon's floors lead on to the next, an evolution dungeon tells its coming end) and each room's result: the raid's
// reward, the challenge dungeon's reward boxes, the evolution dungeon's reward garage, the technical battle's result and
// records.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Threading.Tasks;
using Newtonsoft.Json.Linq;

namespace GameServer
{
    public partial class Room
    {
        public DateTime PlayFrom = DateTime.MaxValue;  // when its play begins (its waiting over); MaxValue: a room of no end
        public bool Playing;               // its play began: its time runs
        public bool Finished;              // it ended: cleared, or its time ran out
        public bool Cleared;               // it ended cleared: its last monster fell
        public int PlayedMs;               // how long it was played when it ended
        public int FinishedLeft;           // the seconds of its time left when it ended
        public readonly Dictionary<int, int> Damage = new Dictionary<int, int>();   // character -> the damage it dealt the room's monsters
        public readonly Dictionary<int, int> Kills = new Dictionary<int, int>();    // character -> the room's monsters it defeated
        public readonly HashSet<int> Rewarded = new HashSet<int>();                 // the characters given the room's reward
        public readonly List<int> ClearedFloors = new List<int>();                  // a challenge dungeon's floors cleared
        public readonly List<float[]> FloorPortals = new List<float[]>();           // the portals on to the next floors: x, y, z, floor
        public System.Threading.Timer Clock;                                        // looks at the room's time every second while it plays
    }

    public partial class Character
    {
        // the rooms cleared: (room mode, mission) -> the best score (a time in ms; a technical battle of defeats: how many)
        public readonly Dictionary<(int, int), int> RoomClears = new Dictionary<(int, int), int>();

        // the evolution dungeon's reward garage: the drops gathered in its rooms (REWARD_GARAGE), taken out into the bag
        public readonly List<BagItem> RewardGarage = new List<BagItem>();
    }

    public partial class GameSession
    {
        // the floor of the challenge dungeon's rewards (ChallengeDungeonFloorData.REWARD_FLOOR_NO)
        const int RewardFloor = 999;

        // how far apart the portals to a cleared floor's next floors stand (m, along x)
        const float FloorPortalSpan = 5f;

        // the rooms that end: those of a raid, a challenge or evolution dungeon, a technical battle, a defense battle, a quest
        // map and a PvP room
        static bool Ends(Room room)
        {
            return room.Mode == (int)PvpRoomMode.UserRaid || room.Mode == (int)PvpRoomMode.Challenge
                || room.Mode == (int)PvpRoomMode.EvolutionDungeon || room.Mode == (int)PvpRoomMode.TechnicalBattle
                || room.Mode == (int)PvpRoomMode.Defense || room.Mode == (int)PvpRoomMode.MapQuest || PvpEnds(room);
        }

        // a room made waits WaitSec for its members, then starts by itself unless its maker started it before (PVP_FORCE_START)
        // or nobody stands in it any more
        void RoomWaits(Room room)
        {
            if (!Ends(room)) return;
            room.PlayFrom = RoomNow().AddSeconds(room.WaitSec);
            Task.Delay(room.WaitSec * 1000).ContinueWith(t =>
            {
                if (!room.Playing && RoomMembers(room).Length > 0) RoomStarts(room);
            });
        }

        // the server's clock (set ahead by ClockAhead) that the rooms' time runs on
        DateTime RoomNow()
        {
            return DateTime.UtcNow + m_Server.ClockAhead;
        }

        // the room's play begins a second from now (when RoomStarts tells its members): its time runs DurationSec on the server's
        // clock, looked at every second; an evolution dungeon tells its coming end EvolutionWarnSec before, then the room ends
        void RoomPlays(Room room)
        {
            lock (room)
            {
                if (room.Playing || !Ends(room)) return;
                room.Playing = true;
                room.PlayFrom = RoomNow().AddSeconds(1);
            }
            m_Server.Log("[game] room " + room.Uid + " plays for " + room.DurationSec + " s");
            bool warned = room.Mode != (int)PvpRoomMode.EvolutionDungeon;
            room.Clock = new System.Threading.Timer(t =>
            {
                double left = (room.PlayFrom.AddSeconds(room.DurationSec) - RoomNow()).TotalSeconds;
                System.Threading.Timer over = null;
                lock (room)
                {
                    if (room.Clock == null || !room.Finished && (left > EvolutionWarnSec || warned) && left > 0) return;
                    warned = true;
                    if (room.Finished || left <= 0) (over, room.Clock) = (room.Clock, null);
                }
                if (over == null) RoomNearsItsEnd(room);
                else
                {
                    over.Dispose();
                    RoomEnds(room, false);
                }
            }, null, 1000, 1000);
        }

        // the seconds of an evolution dungeon's time left when its end is told (EvolutionDungeonController
        // EXIT_WARNING_MESSAGE_DISP_TIME: the client warns of the time left from then on)
        const int EvolutionWarnSec = 300;

        // an evolution dungeon's room that still plays tells its members its coming end (PvpNotifyType_CountDownStart: the
        // client's closing event)
        void RoomNearsItsEnd(Room room)
        {
            if (room.Finished) return;
            m_Server.Log("[game] room " + room.Uid + " ends in " + Math.Min(room.DurationSec, EvolutionWarnSec) + " s");
            foreach (GameSession s in RoomMembers(room))
            {
                s.Push(PacketType.PACKET_TYPE_PVP_NOTIFY, so => so.WriteShort((int)PvpNotifyType.PvpNotifyType_CountDownStart));
            }
        }

        // the seconds until the room's play begins, below 0 since it began (PvpRoomDetailInfo.waitTime_sec: the members count
        // the play's time from it); a room of no end: its waiting as made
        int WaitLeft(Room room)
        {
            return room.PlayFrom == DateTime.MaxValue ? room.WaitSec : (int)Math.Ceiling((room.PlayFrom - RoomNow()).TotalSeconds);
        }

        // the connections of the room's members that stand in its map
        GameSession[] RoomMembers(Room room)
        {
            return Array.FindAll(m_Listener.InWorld(), s => s.Character.RoomUid == room.Uid && s.MobRoom() == room.Uid);
        }

        // the character's blow on a monster of a room counts for its share of the room's fight
        void RoomBlow(Character c, FieldMob mob, int damage)
        {
            Room room = mob.Room != 0 ? m_Server.FindRoom(mob.Room) : null;
            if (room == null) return;
            lock (room) room.Damage[c.No] = (room.Damage.TryGetValue(c.No, out int dealt) ? dealt : 0) + damage;
        }

        // a monster's drop: in an evolution dungeon's room into the character's reward garage (the client shakes its reward
        // box), in a challenge dungeon's into the character's reward box of the floor, elsewhere into the bag
        InventoryType RoomDrop(Character c, FieldMob mob, int item)
        {
            Room room = mob.Room != 0 ? m_Server.FindRoom(mob.Room) : null;
            if (room != null && room.Mode == (int)PvpRoomMode.Challenge)
            {
                BoxDrop(c, room, item);
                return InventoryType.REWARD_GARAGE;
            }
            if (room == null || room.Mode != (int)PvpRoomMode.EvolutionDungeon)
            {
                c.Give(item, 1);
                return InventoryType.BAG;
            }
            lock (c.Bag)
            {
                BagItem kept = c.RewardGarage.Find(b => b.No == item);
                if (kept == null) c.RewardGarage.Add(kept = new BagItem { Uid = c.NewItemUid(), No = item, Upgrade = ItemRows.FreshLevel(item) });
                kept.Count++;
            }
            return InventoryType.REWARD_GARAGE;
        }

        // a monster of a room fell: the fall of the last one standing in its map clears the room (a challenge dungeon: the floor)
        void RoomMobFalls(Character c, FieldMob mob)
        {
            Room room = mob.Room != 0 ? m_Server.FindRoom(mob.Room) : null;
            if (room == null || !Ends(room)) return;
            lock (room) room.Kills[c.No] = (room.Kills.TryGetValue(c.No, out int kills) ? kills : 0) + 1;
            QuestMapEnemyCount(room, false);
            if (room.Finished || Mobs.In(mob.FieldNo, mob.Room).Length > 0) return;
            if (room.Mode == (int)PvpRoomMode.Challenge)
            {
                FloorCleared(room);
                return;
            }
            RoomEnds(room, true);
        }

        // the room ends, cleared or by its time: its members are told (PvpNotifyResponsePacket Finish; a raid's time running out
        // is its failure: Stop); a room cleared counts for its members' clears with its time (a technical battle of defeats
        // with their count; its exp, job exp and money of TechnicalBattle are given), a room of a ranking rule
        // gives its members their PvP points, and the raid is over
        void RoomEnds(Room room, bool cleared)
        {
            int played;
            lock (room)
            {
                if (room.Finished || (!cleared && !room.Playing)) return;
                room.Finished = true;
                room.Cleared = cleared;
                played = room.PlayedMs = room.Playing ? Math.Max(0, (int)(RoomNow() - room.PlayFrom).TotalMilliseconds) : 0;
                room.FinishedLeft = Math.Max(0, room.DurationSec - played / 1000);
            }
            m_Server.Log("[game] room " + room.Uid + (cleared ? " cleared in " + played + " ms" : " ends: its time is up"));
            if (room.Mode == (int)PvpRoomMode.League) LeagueRoomEnds(room);
            var battle = room.Mode == (int)PvpRoomMode.TechnicalBattle ? m_Server.Table("TechnicalBattle").Find(r => (int)r["id"] == room.MissionNo) : null;
            GameSession[] members = RoomMembers(room);
            foreach (GameSession s in members)
            {
                Character c = s.Character;
                if (cleared)
                {
                    int score = battle != null && ScoresDefeats(battle) ? room.Kills.GetValueOrDefault(c.No) : played;
                    lock (c.RoomClears)
                    {
                        var key = (room.Mode, room.MissionNo);
                        if (!c.RoomClears.TryGetValue(key, out int best) || (battle != null && ScoresDefeats(battle) ? score > best : score < best)) c.RoomClears[key] = score;
                    }
                    if (battle != null)
                    {
                        c.Money += (int)battle["money"];
                        if ((int)battle["exp"] != 0 || (int)battle["job_exp"] != 0) s.GainExp(c, (int)battle["exp"], 0, (int)battle["job_exp"]);
                    }
                }
                PvpRankingPoints(room, c);
                s.Push(PacketType.PACKET_TYPE_PVP_NOTIFY, so => so.WriteShort((int)(room.Mode == (int)PvpRoomMode.UserRaid && !cleared
                    ? PvpNotifyType.PvpNotifyType_Stop : PvpNotifyType.PvpNotifyType_Finish)));
            }
            if (room.Mode == (int)PvpRoomMode.UserRaid && m_Server.OpenRaid == room.MissionNo) m_Server.OpenRaid = 0;
        }

        // a technical battle scored by its defeats (TechnicalBattle type Rush, BossRush; the others by their time)
        static bool ScoresDefeats(Dictionary<string, JToken> battle)
        {
            return (int)battle["type"] == 1 || (int)battle["type"] == 2;
        }

        // ---- the challenge dungeon's floors ----

        Dictionary<string, JToken> FloorRow(int dungeon, int floor)
        {
            return m_Server.Table("ChallengeDungeonFloor").Find(r => (int)r["dungeon_id"] == dungeon && (int)r["floor_id"] == floor);
        }

        // a challenge floor is cleared: its reward box waits on the reward floor, and the portals to its next floors
        // (ChallengeDungeonFloor dest_floor1..3) come up for the members on it ("SetPortalFloorIdNear", at the dungeon's portal
        // place, ChallengeDungeon portal_x/y/z, FloorPortalSpan apart); a floor that leads to the reward floor, or nowhere, is
        // the dungeon's last: the dungeon is cleared
        void FloorCleared(Room room)
        {
            var floor = FloorRow(room.MissionNo, room.FloorNo);
            var dungeon = m_Server.Table("ChallengeDungeon").Find(r => (int)r["dungeon_id"] == room.MissionNo);
            int[] next = floor == null ? new int[0] : new[] { "dest_floor1", "dest_floor2", "dest_floor3" }.Select(k => (int)floor[k]).Where(f => f != 0).ToArray();
            var portals = new List<float[]>();
            lock (room)
            {
                if (room.ClearedFloors.Contains(room.FloorNo)) return;
                room.ClearedFloors.Add(room.FloorNo);
                room.FloorPortals.Clear();
                for (int i = 0; i < next.Length && dungeon != null; i++)
                {
                    portals.Add(new[] { (float)dungeon["portal_x"] + FloorPortalSpan * i, (float)dungeon["portal_y"], (float)dungeon["portal_z"], next[i] });
                }
                room.FloorPortals.AddRange(portals);
            }
            m_Server.Log("[game] room " + room.Uid + " clears floor " + room.FloorNo + " of challenge dungeon " + room.MissionNo + "; on to " + string.Join(", ", next));
            foreach (GameSession s in RoomMembers(room))
            {
                foreach (float[] p in portals)
                {
                    s.SendCommand("SetPortalFloorIdNear", string.Format(CultureInfo.InvariantCulture, "{0} {1} {2} {3} {4}", p[0], p[1], p[2], PortalReach, (int)p[3]));
                }
            }
            if (next.Length == 0 || next.Contains(RewardFloor)) RoomEnds(room, true);
        }

        // PortalTouchRequestPacket at a portal a cleared floor of the character's challenge room put up (FloorCleared): the room
        // goes on to that floor (the room's map becomes the floor's field) and takes the character there; false for any other
        // portal
        bool FloorPortalTouch(float x, float z)
        {
            Room room = Character != null && Seat != 0 ? m_Server.FindRoom(Character.RoomUid) : null;
            if (room == null || room.Mode != (int)PvpRoomMode.Challenge || room.MapNo != Character.FieldNo) return false;
            float[] portal;
            lock (room) portal = room.FloorPortals.Find(p => Math.Abs(p[0] - x) < PortalReach && Math.Abs(p[2] - z) < PortalReach);
            var floor = portal != null ? FloorRow(room.MissionNo, (int)portal[3]) : null;
            if (floor == null || FieldRow((int)floor["field_no"]) == null) return false;
            lock (room)
            {
                room.FloorNo = (int)portal[3];
                room.MapNo = (int)floor["field_no"];
                room.FloorPortals.Clear();
            }
            float angle;
            float[] position = Entrance(room.MapNo, 0, out angle);
            ChangeField(room.MapNo, position, angle, (int)room.Uid);
            return true;
        }

        // ChallengeItemListRequest (floor, 0: all): ChallengeItemListResponse, the character's reward boxes of the floors its
        // challenge room cleared (floor, state, its items)
        void ChallengeBoxList(BinaryInputStream request)
        {
            int floorNo = request.ReadInt();
            Room room = Character != null ? m_Server.FindRoom(Character.RoomUid) : null;
            int[] floors;
            if (room == null || room.Mode != (int)PvpRoomMode.Challenge) floors = new int[0];
            else lock (room) floors = room.ClearedFloors.Where(f => floorNo == 0 || f == floorNo).ToArray();
            Send(PacketType.PACKET_TYPE_CHALLENGEITEM_LIST_v2, so =>
            {
                so.WriteShort(floors.Length);
                foreach (int f in floors)
                {
                    ChallengeBox box = Box(room, Character.No, f);
                    (int, int)[] items;
                    lock (room) items = box.Items.ToArray();
                    so.WriteInt(f);
                    so.WriteShort(0);                  // unknown stack count
                    so.WriteByte(box.State);
                    so.WriteShort(items.Length);
                    foreach (var (item, count) in items)
                    {
                        so.WriteInt(item);
                        so.WriteShort(count);
                        so.WriteInt(0);                // build level
                        so.WriteByte(PlainWeaponType);  // uneven reduce (weapon type)
                        so.WriteByte(0);               // slot capacity
                        so.WriteByte(0);               // slots
                    }
                }
            });
        }

        // ---- the results ----

        // UserRaidRewardRequestPacket (the raid): UserRaidRewardResponsePacket, the reward of that raid for the character, once:
        // of the UserRaids row's total exp, job exp and money the share of the bosses' HP the character took, the rank by that
        // share in percent (rank1..3_min..max: S, A, B; else C) and its items (rankN_item x rankN_num) into the bag;
        // RAID_RESULT_WAIT while the character's raid is not cleared, RAID_RESULT_END once the reward was given
        void UserRaidReward(BinaryInputStream request)
        {
            int raidNo = request.ReadInt();
            Character c = Character;
            Room room = c != null ? m_Server.FindRoom(c.RoomUid) : null;
            var raid = m_Server.Table("UserRaids").Find(r => (int)r["raid_id"] == raidNo);
            ServerApiResult result = ServerApiResult.RAID_RESULT_WAIT;
            int share = 0, rank = 4;
            if (raid != null && room != null && room.Mode == (int)PvpRoomMode.UserRaid && room.MissionNo == raidNo && room.Cleared)
            {
                int hp = 0;
                foreach (string k in new[] { "mob_no", "mob_no2", "mob_no3" })
                {
                    var boss = m_Server.Table("Monsters").Find(r => (int)r["monster_no"] == (int)raid[k]);
                    if (boss != null) hp += (int)boss["status_mhp"];
                }
                lock (room)
                {
                    result = room.Rewarded.Add(c.No) ? ServerApiResult.GAMEAPIRESULT_OK : ServerApiResult.RAID_RESULT_END;
                    share = hp > 0 ? Math.Min(100, room.Damage.GetValueOrDefault(c.No) * 100 / hp) : 0;
                }
                for (int r = 3; r >= 1; r--)
                {
                    if (share >= (int)raid["rank" + r + "_min"] && share <= (int)raid["rank" + r + "_max"]) rank = r;
                }
            }
            if (result != ServerApiResult.GAMEAPIRESULT_OK)
            {
                Send(PacketType.PACKET_TYPE_USER_RAID_REWARD, so =>
                {
                    so.WriteInt((int)result);
                    so.WriteBool(false);
                });
                return;
            }
            int exp = (int)raid["total_exp"] * share / 100, jobExp = (int)raid["total_jexp"] * share / 100, money = (int)raid["total_money"] * share / 100;
            int itemNo = (int)raid["rank" + rank + "_item"], itemCount = (int)raid["rank" + rank + "_num"];
            BagItem given = itemNo != 0 && itemCount > 0 ? c.Give(itemNo, itemCount) : null;
            c.Money += money;
            m_Server.Log("[game] " + m_Name + " " + c.Name + " gets the reward of raid " + raidNo + ": share " + share + "%, rank " + rank + ", " + exp + " exp, " + money + " G");
            Send(PacketType.PACKET_TYPE_USER_RAID_REWARD, so =>
            {
                so.WriteInt((int)result);
                so.WriteBool(true);
                so.WriteInt(exp);
                so.WriteInt(jobExp);
                so.WriteInt(money);
                so.WriteInt(rank);
                so.WriteShort(given != null ? 1 : 0);
                if (given == null) return;
                so.WriteInt(itemNo);
                so.WriteLongLong(given.Uid);
                so.WriteInt(itemCount);
                so.WriteBool(true);                    // into the bag
            });
            if (exp != 0 || jobExp != 0) GainExp(c, exp, 0, jobExp);
        }

        // TechnicalBattleResultRequestPacket: TechnicalBattleResultResponsePacket, the character's battle that just ended (its
        // room): the monsters it defeated, the time played (ms), its best score, and the battle's exp, job exp and money when
        // it was cleared; INVAILD_PARAMETER outside an ended battle
        void TechBattleResult()
        {
            Character c = Character;
            Room room = c != null ? m_Server.FindRoom(c.RoomUid) : null;
            var battle = room != null && room.Mode == (int)PvpRoomMode.TechnicalBattle && room.Finished
                ? m_Server.Table("TechnicalBattle").Find(r => (int)r["id"] == room.MissionNo) : null;
            if (battle == null)
            {
                Send(PacketType.PACKET_TYPE_TECHNICAL_BATTLE_RESULT, so => so.WriteInt((int)ServerApiResult.GAMEAPIRESULT_INVAILD_PARAMETER));
                return;
            }
            int kills, best;
            bool cleared = room.Cleared;
            lock (c.RoomClears) c.RoomClears.TryGetValue((room.Mode, room.MissionNo), out best);
            lock (room) kills = room.Kills.GetValueOrDefault(c.No);
            Send(PacketType.PACKET_TYPE_TECHNICAL_BATTLE_RESULT, so =>
            {
                so.WriteInt((int)ServerApiResult.GAMEAPIRESULT_OK);
                so.WriteInt(kills);
                so.WriteLongLong(room.PlayedMs);
                so.WriteInt(best);
                so.WriteInt(cleared ? (int)battle["exp"] : 0);
                so.WriteInt(cleared ? (int)battle["job_exp"] : 0);
                so.WriteInt(cleared ? (int)battle["money"] : 0);
                so.WriteShort(0);                      // no items
            });
        }

        // ClearList requests (challenge dungeon, evolution dungeon, technical battle): the missions of that mode the character
        // cleared with its best score each (ChallengeDungeonClearListResponsePacket, DungeonClearListResponsePacket,
        // TechnicalBattleClearListResponsePacket)
        void ClearList(PacketType type, PvpRoomMode mode)
        {
            KeyValuePair<(int, int), int>[] clears;
            lock (Character.RoomClears) clears = Character.RoomClears.Where(k => k.Key.Item1 == (int)mode).ToArray();
            Send(type, so =>
            {
                so.WriteShort(clears.Length);
                foreach (var k in clears)
                {
                    so.WriteInt(k.Key.Item2);
                    so.WriteInt(k.Value);
                }
            });
        }

        // TechnicalBattleRankingRequestPacket (battle, last week?): TechnicalBattleRankingResponsePacket of the battle's course
        // (TechnicalBattle course); a solo battle's lists every character with its best kept, best first (the most defeats, else
        // the shortest time: ScoresDefeats); the other courses' and last week's: none kept
        void TechBattleRanking(BinaryInputStream request)
        {
            int id = request.ReadInt();
            bool lastWeek = request.ReadBool();
            var battle = m_Server.Table("TechnicalBattle").Find(r => (int)r["id"] == id);
            int course = battle != null ? (int)battle["course"] : (int)TechnicalBattleElement.Course.Single;
            var ranks = new List<(int Score, Character Character)>();
            if (battle != null && course == (int)TechnicalBattleElement.Course.Single && !lastWeek)
            {
                foreach (Character c in m_Server.Accounts.AllCharacters())
                {
                    lock (c.RoomClears)
                    {
                        if (c.RoomClears.TryGetValue(((int)PvpRoomMode.TechnicalBattle, id), out int best)) ranks.Add((best, c));
                    }
                }
                ranks.Sort((x, y) => ScoresDefeats(battle) ? y.Score.CompareTo(x.Score) : x.Score.CompareTo(y.Score));
            }
            Send(PacketType.PACKET_TYPE_TECHNICAL_BATTLE_RANKING, so =>
            {
                so.WriteByte(course);
                so.WriteShort(ranks.Count);
                foreach (var (score, c) in ranks)
                {
                    so.WriteInt(score);
                    so.WriteInt(c.No);
                    so.WriteByte(c.Job);
                    so.WriteShort(c.Level);
                    so.WriteStdString(c.Name, false);
                }
            });
        }

        // TechnicalBattleBestRankingListRequest (course, last week?): TechnicalBattleBestRankingListResponsePacket, the course's
        // battles someone cleared with the lowest and highest best score of all characters (last week's: none kept)
        void TechBattleBests(BinaryInputStream request)
        {
            int course = request.ReadByte();
            bool lastWeek = request.ReadBool();
            var bests = new List<(int, int, int)>();
            foreach (var battle in m_Server.Table("TechnicalBattle").FindAll(r => (int)r["course"] == course && !lastWeek))
            {
                var key = ((int)PvpRoomMode.TechnicalBattle, (int)battle["id"]);
                var scores = new List<int>();
                foreach (Character c in m_Server.Accounts.AllCharacters())
                {
                    lock (c.RoomClears)
                    {
                        if (c.RoomClears.TryGetValue(key, out int best)) scores.Add(best);
                    }
                }
                if (scores.Count > 0) bests.Add((key.Item2, scores.Min(), scores.Max()));
            }
            Send(PacketType.PACKET_TYPE_TECHNICAL_BATTLE_BEST_RANKING_LIST, so =>
            {
                so.WriteShort(bests.Count);
                foreach (var (id, min, max) in bests)
                {
                    so.WriteInt(id);
                    so.WriteInt(min);
                    so.WriteInt(max);
                }
            });
        }

        // GarageMovetoBagRequest from the reward garage (item, amount): that many of the item go into the bag; the answer is
        // INVENTORY_MOVE (the item moved; the reward window counts only that one as taken), INVAILD_PARAMETER for an item not kept
        void RewardGarageMove(long uid, int amount)
        {
            Character c = Character;
            ServerApiResult result = ServerApiResult.GAMEAPIRESULT_INVAILD_PARAMETER;
            BagItem item;
            lock (c.Bag)
            {
                item = c.RewardGarage.Find(b => b.Uid == uid);
                if (item != null && amount > 0 && amount <= item.Count)
                {
                    item.Count -= amount;
                    if (item.Count == 0) c.RewardGarage.Remove(item);
                    result = ServerApiResult.INVENTORY_MOVE;
                }
            }
            if (result == ServerApiResult.INVENTORY_MOVE) c.Give(item.No, amount);
            Send(PacketType.PACKET_TYPE_GARAGE_MOVE_TOBAG_KBN, so => so.WriteInt((int)result));
        }

        // GarageMovetoBagRequest of one reward of the reward garage (its count window: item, amount, the bag, into the bag or the
        // warehouse): that many of the item go there; the answer is OK, ITEM_COUNTOVER when the warehouse has no frame for it,
        // INVAILD_PARAMETER for an item not kept
        void RewardGarageTake(long uid, int amount, InventoryType to)
        {
            Character c = Character;
            ServerApiResult result = ServerApiResult.GAMEAPIRESULT_INVAILD_PARAMETER;
            BagItem item;
            lock (c.Bag)
            {
                item = c.RewardGarage.Find(b => b.Uid == uid);
                BagItem kept = item != null ? c.Garage.Find(b => b.No == item.No) : null;
                if (item == null || amount <= 0 || amount > item.Count || (to != InventoryType.BAG && to != InventoryType.GARAGE))
                {
                    result = ServerApiResult.GAMEAPIRESULT_INVAILD_PARAMETER;
                }
                else if (to == InventoryType.GARAGE && kept == null && c.Garage.Count >= m_Server.Settings.NewCharacter.GarageFrames)
                {
                    result = ServerApiResult.ITEM_COUNTOVER;
                }
                else
                {
                    item.Count -= amount;
                    if (item.Count == 0) c.RewardGarage.Remove(item);
                    if (to == InventoryType.GARAGE)
                    {
                        if (kept == null) c.Garage.Add(kept = new BagItem { Uid = c.NewItemUid(), No = item.No, Upgrade = item.Upgrade });
                        kept.Count += amount;
                    }
                    result = ServerApiResult.GAMEAPIRESULT_OK;
                }
            }
            if (result == ServerApiResult.GAMEAPIRESULT_OK && to == InventoryType.BAG) c.Give(item.No, amount);
            m_Server.Log("[game] " + m_Name + " reward garage move of item " + uid + " x" + amount + " to " + to + ": " + Told(result));
            Send(PacketType.PACKET_TYPE_GARAGE_MOVE_TOBAG_KBN, so => so.WriteInt((int)result));
        }
    }
}
