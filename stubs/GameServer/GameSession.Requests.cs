// Stand-in for the game's servers: requests on the jobs' paths answered from the account's and character's state.
using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json.Linq;

namespace GameServer
{
    public partial class GameSession
    {
        // the requests of this file; true when the request was one of them
        bool HandleState(PacketType type, BinaryInputStream request)
        {
            switch (type)
            {
                case PacketType.PACKET_TYPE_MYROOM_BASE_INFO: MyRoomBaseInfo(request); return true;
                case PacketType.PACKET_TYPE_MYROOM_CHECK_ENTER: MyRoomCheckEnter(request); return true;
                case PacketType.PACKET_TYPE_MYROOM_GET_RAYOUT_INFO: MyRoomLayoutInfo(request); return true;
                case PacketType.PACKET_TYPE_MYROOM_HOUSE_GARAGE_GET: MyRoomHouseGarage(); return true;
                case PacketType.PACKET_TYPE_MYROOM_GET_FRIEND: MyRoomFriends(); return true;
                case PacketType.PACKET_TYPE_MYROOM_ADD_FRIEND: MyRoomAllow(type, new[] { request.ReadInt() }, true); return true;
                case PacketType.PACKET_TYPE_MYROOM_ADD_FRIENDS: MyRoomAllow(type, ReadNumbers(request), true); return true;
                case PacketType.PACKET_TYPE_MYROOM_REMOVE_FRIEND: MyRoomAllow(type, new[] { request.ReadInt() }, false); return true;
                case PacketType.PACKET_TYPE_MYROOM_REMOVE_FRIENDS: MyRoomAllow(type, ReadNumbers(request), false); return true;
                case PacketType.PACKET_TYPE_MYROOM_GET_ENABLE_ROOMS: MyRoomEnableRooms(); return true;
                case PacketType.PACKET_TYPE_GUILD_RECRUITMENT_LIST_ORDER: GuildRecruitList(request); return true;
                case PacketType.PACKET_TYPE_GUILD_ROOM_HOUSE_LAYOUT_GET: GuildRoomHouseLayout(); return true;
                case PacketType.PACKET_TYPE_SIEGE_GET_ALLIANCE_INFO: SiegeAllianceInfo(request); return true;
                case PacketType.PACKET_TYPE_SIEGE_MAKE_ALLIANCE: SiegeMakeAlliance(); return true;
                case PacketType.PACKET_TYPE_GARAGE_LIST_KBN: GarageList(request); return true;
                case PacketType.PACKET_TYPE_GARAGE_LIST_BY_PAGE: GarageListByPage(request); return true;
                case PacketType.PACKET_TYPE_GARAGE_MOVE_TOBAG_KBN: GarageMove(request); return true;
                case PacketType.PACKET_TYPE_INSPECTION_NOTIFY: InspectionNotify(); return true;
                case PacketType.PACKET_TYPE_STATUS_CALC_KBN: StatusCalc(request); return true;
                case PacketType.PACKET_TYPE_STATUSAPPLY: StatusApply(request); return true;
                case PacketType.PACKET_TYPE_LERNING_SKILL_LERN_KBN: LerningSkillLern(request); return true;
                case PacketType.PACKET_TYPE_JOB_CHANGE_KBN: JobChange(request); return true;
                case PacketType.PACKET_TYPE_CAN_CHANGE_NAME: CanChangeName(); return true;
                case PacketType.PACKET_TYPE_CHANGE_NAME_BY_ITEM: ChangeNameByItem(request); return true;
                case PacketType.PACKET_TYPE_CHANGE_NAME_GET_HISTORY: ChangeNameHistory(request); return true;
            }
            return false;
        }

        // ---- my room ----

        // MyRoomGetBaseInfoRequestPacket (character): MyRoomGetBaseInfoResponsePacket, that character's room
        void MyRoomBaseInfo(BinaryInputStream request)
        {
            Character c = m_Server.Accounts.FindCharacter(request.ReadInt());
            if (c == null)
            {
                Send(PacketType.PACKET_TYPE_MYROOM_BASE_INFO, so => so.WriteInt((int)ServerApiResult.NotExistCharacter));
                return;
            }
            Send(PacketType.PACKET_TYPE_MYROOM_BASE_INFO, so =>
            {
                so.WriteInt((int)ServerApiResult.GAMEAPIRESULT_OK);
                so.WriteInt(c.MyRoomType);
                so.WriteInt(c.HousingLevel);
                so.WriteInt(c.HousingExp);
                so.WriteInt(c.MyRoomMaxObjects);
                so.WriteBool(c.MyRoomFriendsMayEnter);
                so.WriteInt(m_Server.Settings.NewCharacter.GarageFrames);
            });
        }

        // MyRoomCheckEnterRequestPacket (the room's character): MyRoomCheckEnterResponsePacket, OK for the character's own room
        // and a room open to it (MyRoomOpenTo); the entry itself is the map change that follows
        void MyRoomCheckEnter(BinaryInputStream request)
        {
            Character owner = m_Server.Accounts.FindCharacter(request.ReadInt());
            ServerApiResult result = owner == null ? ServerApiResult.NotExistCharacter
                : owner == Character || MyRoomOpenTo(owner, Character) ? ServerApiResult.GAMEAPIRESULT_OK
                : ServerApiResult.GAMEAPIRESULT_INVAILD_STATE;
            Send(PacketType.PACKET_TYPE_MYROOM_CHECK_ENTER, so => so.WriteInt((int)result));
        }

        // a room open to a visitor: its owner let the visitor in (a friend still, on the room's allow-list) or opened it to
        // others (the publish setting)
        static bool MyRoomOpenTo(Character owner, Character visitor)
        {
            if (owner.MyRoomFriendsMayEnter)
            {
                return true;
            }
            bool allowed, friend;
            lock (owner.MyRoomAllowed) allowed = visitor != null && owner.MyRoomAllowed.Contains(visitor.No);
            lock (owner.Friends) friend = visitor != null && owner.Friends.Contains(visitor.No);
            return allowed && friend;
        }

        // MyRoomGetFriendRequestPacket: MyRoomGetFriendResponsePacket, the character's friends, each marked whether the room lets
        // it in, with its level, job and where it plays
        void MyRoomFriends()
        {
            Character[] friends = Character != null ? Character.FriendList(m_Server) : new Character[0];
            Send(PacketType.PACKET_TYPE_MYROOM_GET_FRIEND, so =>
            {
                so.WriteInt((int)ServerApiResult.GAMEAPIRESULT_OK);
                so.WriteInt(friends.Length);
                foreach (Character c in friends)
                {
                    bool allowed;
                    lock (Character.MyRoomAllowed) allowed = Character.MyRoomAllowed.Contains(c.No);
                    WriteMyRoomFriend(so, c, allowed);
                }
            });
        }

        // MyRoomAddFriend(s)RequestPacket / MyRoomRemoveFriend(s)RequestPacket (characters): the friends go on (or off) the
        // room's allow-list, which holds those still friends (as MyRoomFriends marks them: one who ended the friendship leaves
        // it); one who is no friend is refused (IllegalRequest), and more than the housing level lets in (MyRoomLevelUpTable
        // friend_count) PERMISSION_LIMIT_OVER, the list kept as it was
        void MyRoomAllow(PacketType type, int[] nos, bool allow)
        {
            ServerApiResult result = ServerApiResult.GAMEAPIRESULT_OK;
            if (Character == null)
            {
                result = ServerApiResult.GAMEAPIRESULT_INVAILD_STATE;
            }
            else
            {
                lock (Character.MyRoomAllowed)
                {
                    var list = new List<int>(Character.MyRoomAllowed);
                    lock (Character.Friends) list.RemoveAll(no => !Character.Friends.Contains(no));
                    foreach (int no in nos)
                    {
                        bool friend;
                        lock (Character.Friends) friend = Character.Friends.Contains(no);
                        if (allow && !friend)
                        {
                            result = ServerApiResult.IllegalRequest;
                        }
                        else if (allow && !list.Contains(no))
                        {
                            list.Add(no);
                        }
                        else if (!allow)
                        {
                            list.Remove(no);
                        }
                    }
                    JToken level = Array.Find(GuildTable("MyRoomLevelUpTable"), r => (int)r[0] == Character.HousingLevel);
                    if (result == ServerApiResult.GAMEAPIRESULT_OK && allow && list.Count > (level != null ? (int)level[3] : 0))
                    {
                        result = ServerApiResult.PERMISSION_LIMIT_OVER;
                    }
                    if (result == ServerApiResult.GAMEAPIRESULT_OK)
                    {
                        Character.MyRoomAllowed.Clear();
                        Character.MyRoomAllowed.AddRange(list);
                    }
                }
            }
            m_Server.Log("[game] " + m_Name + " " + type + " " + string.Join(",", nos) + ": " + result);
            Send(type, so => so.WriteInt((int)result));
        }

        // MyRoomGetEnableRoomsRequestPacket: MyRoomGetEnableRoomsResponsePacket, the rooms the character may visit: those of its
        // friends and guild members open to it (MyRoomOpenTo)
        void MyRoomEnableRooms()
        {
            var owners = new List<Character>();
            if (Character != null)
            {
                owners.AddRange(Character.FriendList(m_Server));
                Guild guild = OwnGuild;
                if (guild != null)
                {
                    lock (guild.Members)
                    {
                        foreach (GuildMember member in guild.Members)
                        {
                            Character c = m_Server.Accounts.FindCharacter(member.No);
                            if (c != null && c != Character && !owners.Contains(c)) owners.Add(c);
                        }
                    }
                }
            }
            Character[] open = owners.Where(c => MyRoomOpenTo(c, Character)).ToArray();
            Send(PacketType.PACKET_TYPE_MYROOM_GET_ENABLE_ROOMS, so =>
            {
                so.WriteInt((int)ServerApiResult.GAMEAPIRESULT_OK);
                so.WriteInt(open.Length);
                foreach (Character c in open) WriteMyRoomFriend(so, c, true);
            });
        }

        // a character as MyRoomFriendInfo reads it: number, name, level, job, the flag, whether it plays and on which channel
        void WriteMyRoomFriend(BinaryOutputStream so, Character c, bool flag)
        {
            GameSession session = m_Server.SessionOf(c.No);
            so.WriteInt(c.No);
            so.WriteStdString(c.Name);
            so.WriteInt(c.Level);
            so.WriteInt(c.Job);
            so.WriteBool(flag);
            so.WriteBool(session != null);
            so.WriteInt(session != null ? session.m_Channel : 0);
        }

        // a count, then that many numbers
        static int[] ReadNumbers(BinaryInputStream request)
        {
            int[] nos = new int[request.ReadInt()];
            for (int i = 0; i < nos.Length; i++) nos[i] = request.ReadInt();
            return nos;
        }

        // MyRoomGetLayoutInfoRequestPacket (the room's character): MyRoomGetLayoutInfoResponsePacket, the furniture placed in
        // the room (the room's map asks it on entry)
        void MyRoomLayoutInfo(BinaryInputStream request)
        {
            Character owner = m_Server.Accounts.FindCharacter(request.ReadInt());
            Send(PacketType.PACKET_TYPE_MYROOM_GET_RAYOUT_INFO, so =>
            {
                so.WriteInt((int)(owner != null ? ServerApiResult.GAMEAPIRESULT_OK : ServerApiResult.NotExistCharacter));
                WriteMyRoomLayout(so, owner);
            });
        }

        // MyRoomGetHouseGarageRequestPacket: MyRoomGetHouseGarageResponsePacket, the furniture garage (the character's furniture)
        void MyRoomHouseGarage()
        {
            Send(PacketType.PACKET_TYPE_MYROOM_HOUSE_GARAGE_GET,
                so => WriteGarage(so, m_Server.Settings.NewCharacter.GarageFrames, Character != null ? Character.Furniture : new List<BagItem>()));
        }

        // ---- guild ----

        // GuildRecruitListRequestOrder (from, level check): GuildRecruitListRespons, the guilds recruiting (GuildBook), from the
        // asked one on, RecruitPage at a time; with the level check only those whose level range holds the character
        void GuildRecruitList(BinaryInputStream request)
        {
            int from = request.ReadInt();
            bool levelCheck = request.ReadBool();
            var guilds = new List<Guild>(GuildBook.Of(m_Server).Recruiting());
            if (levelCheck && Character != null)
            {
                guilds.RemoveAll(g => Character.Level < g.RecruitMinLevel || Character.Level > g.RecruitMaxLevel);
            }
            List<Guild> page = guilds.GetRange(Math.Min(from, guilds.Count), Math.Max(0, Math.Min(RecruitPage, guilds.Count - from)));
            Send(PacketType.PACKET_TYPE_GUILD_RECRUITMENT_LIST_ORDER, so =>
            {
                so.WriteByte(page.Count);
                foreach (Guild g in page)
                {
                    WriteRecruitingGuild(so, g);
                }
                so.WriteBool(from + page.Count < guilds.Count);   // more to come
                foreach (Guild g in page)
                {
                    so.WriteInt(g.LeaderNo);
                    so.WriteInt(0);                    // policy
                }
            });
        }

        // the recruiting guilds one GUILD_RECRUITMENT_LIST_ORDER answer lists
        const int RecruitPage = 20;

        // the character's guild (GuildBook), or null
        Guild CharacterGuild()
        {
            return Character != null ? GuildBook.Of(m_Server).GuildOf(Character.No) : null;
        }

        // GuildRoomHouseLayoutGetRequestPacket: GuildRoomHouseLayoutGetResponsePacket, the houses placed in the guild's room (the
        // guild room's map asks it on entry)
        void GuildRoomHouseLayout()
        {
            Send(PacketType.PACKET_TYPE_GUILD_ROOM_HOUSE_LAYOUT_GET, so => WriteGuildRoomLayout(so, CharacterGuild()));
        }

        // command "GuildRoomOpen": the character's guild opens its guild room (GUILD_NOT_BELONGING without a guild,
        // GUILD_IS_ALREADY_SET_SAME_GUILD_CASTLE when it is open already)
        void GuildRoomOpen(string command)
        {
            ServerApiResult result = ServerApiResult.GAMEAPIRESULT_OK;
            Guild guild = CharacterGuild();
            if (guild == null)
            {
                result = ServerApiResult.GUILD_NOT_BELONGING;
            }
            else if (!m_Server.OpenGuildRoom(guild.No))
            {
                result = ServerApiResult.GUILD_IS_ALREADY_SET_SAME_GUILD_CASTLE;
            }
            SendCommand(command, ((int)result).ToString());
        }

        // command "GuildRoomOpenCheck": 1 when the character's guild has opened its guild room, else 0
        void GuildRoomOpenCheck(string command)
        {
            Guild guild = CharacterGuild();
            bool open = guild != null && m_Server.IsGuildRoomOpen(guild.No);
            SendCommand(command, open ? "1" : "0");
        }

        // SiegeGetAllianceInfoRequest (alliance, 0 = the character's guild's): SiegeGetAllianceInfoResponse; an alliance is its
        // making guild's number here; none: all 0
        void SiegeAllianceInfo(BinaryInputStream request)
        {
            int alliance = request.ReadInt();
            Guild own = CharacterGuild();
            if (alliance == 0 && own != null)
            {
                alliance = own.No;
            }
            bool exists = alliance != 0 && m_Server.HasAlliance(alliance);
            Guild maker = exists ? GuildBook.Of(m_Server).Find(alliance) : null;
            Send(PacketType.PACKET_TYPE_SIEGE_GET_ALLIANCE_INFO, so =>
            {
                so.WriteInt(exists ? alliance : 0);
                so.WriteInt(exists ? alliance : 0);    // the guild that made it
                so.WriteStdString(maker != null ? maker.Name : string.Empty, false);
                so.WriteInt(0);                        // recruiting
                so.WriteInt(exists ? 1 : 0);           // guilds in it
                so.WriteInt(0);                        // deleted
            });
        }

        // SiegeMakeAllianceRequest: the character's guild makes an alliance (SiegeMakeAllianceResponse OK; GUILD_NOT_BELONGING
        // without a guild)
        void SiegeMakeAlliance()
        {
            ServerApiResult result = ServerApiResult.GUILD_NOT_BELONGING;
            Guild guild = CharacterGuild();
            if (guild != null)
            {
                m_Server.AddAlliance(guild.No);
                result = ServerApiResult.GAMEAPIRESULT_OK;
            }
            Send(PacketType.PACKET_TYPE_SIEGE_MAKE_ALLIANCE, so => so.WriteInt((int)result));
        }

        // ---- garages ----

        // GarageListRequest (garage): GarageListResponsePacket, the warehouse's items (the character's Garage); the other
        // garages of this list (sub bag, cases ...) hold nothing here
        void GarageList(BinaryInputStream request)
        {
            var type = (InventoryType)request.ReadByte();
            BagItem[] items = GarageOf(type);
            Send(PacketType.PACKET_TYPE_GARAGE_LIST_KBN, so => WriteGarage(so, m_Server.Settings.NewCharacter.GarageFrames, items));
        }

        // a garage as InventoryListResponsePacket.Read reads it, up to its locked items: its frames, then each item's unique
        // number, item number and count
        static void WriteGarage(BinaryOutputStream so, int frames, ICollection<BagItem> items)
        {
            so.WriteInt(frames);
            WriteItems(so, items);
        }

        // the items of a garage's list after its frames (count, then unique number, item, count each); the guild room's
        // furniture garage lists its pieces alike
        static void WriteItems(BinaryOutputStream so, ICollection<BagItem> items)
        {
            so.WriteInt(items.Count);
            foreach (BagItem item in items)
            {
                so.WriteLongLong(item.Uid);
                so.WriteInt(item.No);
                so.WriteInt(item.Count);
            }
        }

        // GarageListByPageRequest (garage, page, version): GarageListByPageResponsePacket, the garage's items on one page
        void GarageListByPage(BinaryInputStream request)
        {
            var type = (InventoryType)request.ReadByte();
            int page = request.ReadInt();
            int version = request.ReadShort();
            BagItem[] items = GarageOf(type);
            Send(PacketType.PACKET_TYPE_GARAGE_LIST_BY_PAGE, so => WriteItemPage(so, items, m_Server.Settings.NewCharacter.GarageFrames, version, page));
        }

        // a copy of the items of a garage of the character
        BagItem[] GarageOf(InventoryType type)
        {
            if (Character != null && type == InventoryType.REWARD_GARAGE) lock (Character.Bag) return Character.RewardGarage.ToArray();
            if (Character == null || type != InventoryType.GARAGE)
            {
                return new BagItem[0];
            }
            lock (Character.Bag)
            {
                return Character.Garage.ToArray();
            }
        }

        // GarageMovetoBagRequest (item, amount: taken out to the bag if above 0, put in from the bag if below, garage, bag):
        // the items move between the character's bag and its warehouse (the reward garage's: RewardGarageMove, and with the
        // bag named as the garage, RewardGarageTake); GarageMovetoBagRespons OK,
        // SERVERAPIRESULT_WAREHOUSE_EXCHANGE_FAIL (no such item, too many, worn, or not the warehouse),
        // SERVERAPIRESULT_UNIQUE_RESPONSE (the warehouse is full)
        void GarageMove(BinaryInputStream request)
        {
            long uid = request.ReadLongLong();
            int amount = request.ReadInt();
            var type = (InventoryType)request.ReadByte();
            var toType = (InventoryType)request.ReadByte();
            if (type == InventoryType.REWARD_GARAGE)
            {
                RewardGarageMove(uid, amount);
                return;
            }
            if (type == InventoryType.BAG)
            {
                RewardGarageTake(uid, amount, toType);
                return;
            }
            Character c = Character;
            ServerApiResult result = ServerApiResult.SERVERAPIRESULT_WAREHOUSE_EXCHANGE_FAIL;
            if (c != null && type == InventoryType.GARAGE && amount != 0)
            {
                lock (c.Bag)
                {
                    List<BagItem> from = amount > 0 ? c.Garage : c.Bag;
                    List<BagItem> to = amount > 0 ? c.Bag : c.Garage;
                    int count = Math.Abs(amount);
                    BagItem item = from.Find(b => b.Uid == uid);
                    if (item == null || item.Count < count || c.IsWorn(uid))
                    {
                        result = ServerApiResult.SERVERAPIRESULT_WAREHOUSE_EXCHANGE_FAIL;
                    }
                    else if (to == c.Garage && c.Garage.Count >= m_Server.Settings.NewCharacter.GarageFrames && c.Garage.Find(b => b.No == item.No) == null)
                    {
                        result = ServerApiResult.SERVERAPIRESULT_UNIQUE_RESPONSE;
                    }
                    else
                    {
                        ItemRow row = ItemRows.Find(item.No);
                        BagItem stack = row != null && row.MaxStack > 1 ? to.Find(b => b.No == item.No) : null;
                        if (count == item.Count && stack == null)
                        {
                            from.Remove(item);
                            to.Add(item);
                        }
                        else
                        {
                            item.Count -= count;
                            if (item.Count == 0) from.Remove(item);
                            if (stack == null)
                            {
                                stack = new BagItem { Uid = c.NewItemUid(), No = item.No, Upgrade = item.Upgrade };
                                to.Add(stack);
                            }
                            stack.Count += count;
                        }
                        result = ServerApiResult.GAMEAPIRESULT_OK;
                    }
                }
            }
            m_Server.Log("[game] " + m_Name + " warehouse move of item " + uid + " x" + amount + ": " + result);
            Send(PacketType.PACKET_TYPE_GARAGE_MOVE_TOBAG_KBN, so => so.WriteInt((int)result));
        }

        // InspectionNotifyRequestPacket: InspectionNotifyResponsePacket, the character's 戦闘力 last told this way and the one it
        // has now, which is told from then on
        void InspectionNotify()
        {
            Character c = Character;
            int told = 0, now = 0;
            if (c != null)
            {
                now = Inspection(c, new short[5]);
                told = c.InspectionTold;
                c.InspectionTold = now;
            }
            Send(PacketType.PACKET_TYPE_INSPECTION_NOTIFY, so =>
            {
                so.WriteInt(told);
                so.WriteInt(now);
            });
        }

        // the character's 戦闘力 with points added to DEX, STR, INT, MEN, VIT: the sum of the values it fights with (BattleValues,
        // its worn equipment's with them). The one of its status as it is is kept (Character.Inspection), which ranks it on the
        // inspection board; the first kept is the one told (INSPECTION_NOTIFY)
        int Inspection(Character c, short[] add)
        {
            int inspection = Power(c, add);
            if (add.All(a => a == 0))
            {
                if (c.Inspection == 0) c.InspectionTold = inspection;
                c.Inspection = inspection;
            }
            return inspection;
        }

        // ---- status ----

        // ChrStatCalcRequestPacket (points added to DEX, STR, INT, MEN, VIT; WvW): ChrStatCalcResponsePacket, OK and the status
        // with them (FAILED and the status as it is when the character has not the points)
        void StatusCalc(BinaryInputStream request)
        {
            short[] add = ReadStatusPoints(request);
            request.ReadBool();                        // WvW
            Character c = Character;
            if (c == null || Seat == 0)
            {
                SendError(PacketType.PACKET_TYPE_STATUS_CALC_KBN, ServerApiResult.GAMEAPIRESULT_INVAILD_STATE);
                return;
            }
            bool ok = CanAddStatus(c, add);
            if (!ok) add = new short[5];
            Send(PacketType.PACKET_TYPE_STATUS_CALC_KBN, so =>
            {
                so.WriteByte((int)(ok ? StatusApplyResponsepPacket.Result.OK : StatusApplyResponsepPacket.Result.FAILED));
                WriteChrStat(so, c, add);
            });
        }

        // StatusApplyRequestPacket (points added to DEX, STR, INT, MEN, VIT): the character's status takes them (a point of VIT
        // adds HpPerVit to its HP, one of MEN SpPerMen to its SP); StatusApplyResponsepPacket OK, or FAILED when it has not the points
        void StatusApply(BinaryInputStream request)
        {
            short[] add = ReadStatusPoints(request);
            Character c = Character;
            bool ok = c != null && CanAddStatus(c, add);
            if (ok)
            {
                c.Dex += add[0];
                c.Str += add[1];
                c.Int += add[2];
                c.Men += add[3];
                c.Vit += add[4];
                c.StatusPoints -= add[0] + add[1] + add[2] + add[3] + add[4];
                c.MaxHp += HpPerVit * add[4];
                c.Hp += HpPerVit * add[4];
                c.MaxSp += SpPerMen * add[3];
                c.Sp += SpPerMen * add[3];
            }
            Send(PacketType.PACKET_TYPE_STATUSAPPLY, so => so.WriteByte((int)(ok ? StatusApplyResponsepPacket.Result.OK : StatusApplyResponsepPacket.Result.FAILED)));
        }

        // the HP a point of VIT adds, the SP a point of MEN adds
        const int HpPerVit = 10;
        const int SpPerMen = 5;

        // the character's 戦闘力 with points added to DEX, STR, INT, MEN, VIT: the sum of the values it fights with, nothing kept
        static int Power(Character c, short[] add)
        {
            return BattleValues(c, add).Sum(v => v);
        }

        // the values the character fights with, with points added to DEX, STR, INT, MEN, VIT: attack and magic attack (lowest,
        // highest), defence and magic defence (added, rate), hit, in the order of ChrStatResponsePacket. A point of STR, INT,
        // VIT, MEN, DEX adds one to the attack, magic attack, defence, magic defence, hit, over what the equipment worn gives
        // (Items.json min_atk/max_atk, min_matk/max_matk, def, mdef, hit); no rates
        static short[] BattleValues(Character c, short[] add)
        {
            int[] v = { c.Str + add[1], c.Str + add[1], c.Int + add[2], c.Int + add[2], c.Vit + add[4], 0, c.Men + add[3], 0, c.Dex + add[0] };
            foreach (long uid in c.Equip)
            {
                BagItem item = uid != 0 ? c.FindItem(uid) : null;
                ItemRow row = item != null ? ItemRows.Find(item.No) : null;
                if (row == null) continue;
                v[0] += row.MinAtk; v[1] += row.MaxAtk; v[2] += row.MinMatk; v[3] += row.MaxMatk;
                v[4] += row.Def; v[6] += row.Mdef; v[8] += row.Hit;
            }
            return Array.ConvertAll(v, x => (short)x);
        }

        // DEX, STR, INT, MEN, VIT as the status requests write them
        static short[] ReadStatusPoints(BinaryInputStream request)
        {
            var add = new short[5];
            for (int i = 0; i < 5; i++)
            {
                add[i] = request.ReadShort();
            }
            return add;
        }

        static bool CanAddStatus(Character c, short[] add)
        {
            int sum = 0;
            foreach (short a in add)
            {
                if (a < 0) return false;
                sum += a;
            }
            return sum <= c.StatusPoints;
        }

        // ---- skills, job, name ----

        // LerningSkillLernRequest (skill item): the character learns it for the job exp it costs (its costPoint;
        // LerningSkillLernResponsePacket OK) when SkillItems.json has it, the character's level reaches its limitLv and its
        // preconditions are learnt; else INVAILD_PARAMETER (no such skill, or learnt already), INVAILD_STATE or NOT_ENOUGH_JOBEXP
        void LerningSkillLern(BinaryInputStream request)
        {
            int skill = request.ReadInt();
            Character c = Character;
            var row = m_Server.Table("SkillItems").Find(r => (int)r["skill_item_no"] == skill);
            ServerApiResult result = ServerApiResult.GAMEAPIRESULT_OK;
            if (c == null || row == null || c.LearntSkills.Contains(skill))
            {
                result = ServerApiResult.GAMEAPIRESULT_INVAILD_PARAMETER;
            }
            else if (c.Level < (int)row["limitLv"] || !Learnt(c, row, "precondition1") || !Learnt(c, row, "precondition2") || !Learnt(c, row, "precondition3"))
            {
                result = ServerApiResult.GAMEAPIRESULT_INVAILD_STATE;
            }
            else if (c.JobExp < (int)row["costPoint"])
            {
                result = ServerApiResult.NOT_ENOUGH_JOBEXP;
            }
            else
            {
                c.JobExp -= (int)row["costPoint"];
                c.LearntSkills.Add(skill);
            }
            m_Server.Log("[game] " + m_Name + " learning skill " + skill + ": " + result);
            Send(PacketType.PACKET_TYPE_LERNING_SKILL_LERN_KBN, so => so.WriteInt((int)result));
        }

        static bool Learnt(Character c, Dictionary<string, JToken> row, string precondition)
        {
            int needed = (int)row[precondition];
            return needed == 0 || c.LearntSkills.Contains(needed);
        }

        // JobChangeRequest (job): the character takes the job of Features.json that follows its own (formerJobId or
        // formerJobId2) at the level the job's rank needs (consts FirstJobChangeLevel, SecondJobChangeLevel,
        // ThirdJobChangeLevel; without a row 5 and 50, as the job window) and the first level of its tree's skills;
        // JobChangeRespons OK with nothing taken off, then its status with the new job (INVAILD_PARAMETER: no such job after
        // the own one; INVAILD_STATE: the level is too low)
        void JobChange(BinaryInputStream request)
        {
            int job = request.ReadInt();
            Character c = Character;
            var row = m_Server.Table("Features").Find(r => (int)r["id"] == job);
            ServerApiResult result = ServerApiResult.GAMEAPIRESULT_OK;
            if (c == null || row == null || ((int)row["formerJobId"] != c.Job && (int)row["formerJobId2"] != c.Job))
            {
                result = ServerApiResult.GAMEAPIRESULT_INVAILD_PARAMETER;
            }
            else
            {
                int rank = (int)row["jobRank"];
                string levelConst = rank <= 1 ? "FirstJobChangeLevel" : rank == 2 ? "SecondJobChangeLevel" : "ThirdJobChangeLevel";
                if (c.Level < ConstNumber(levelConst, rank <= 1 ? 5 : 50))
                {
                    result = ServerApiResult.GAMEAPIRESULT_INVAILD_STATE;
                }
                else
                {
                    c.Job = (byte)job;
                    GiveJobSkills(c);
                }
            }
            m_Server.Log("[game] " + m_Name + " job change to " + job + ": " + result);
            Send(PacketType.PACKET_TYPE_JOB_CHANGE_KBN, so =>
            {
                so.WriteInt((int)result);
                so.WriteInt(0);                        // equipment taken off
            });
            if (result == ServerApiResult.GAMEAPIRESULT_OK) PushChrStat(c);
        }

        // the first value of a row of Consts.json as a number (fallback without the row)
        int ConstNumber(string name, int fallback)
        {
            var row = m_Server.Table("Consts").Find(r => (string)r["const_name"] == name);
            int value;
            return row != null && int.TryParse((string)row["value0"], out value) ? value : fallback;
        }

        // CanChangeNameRequest: CanChangeNameResponse OK, or NAME_CHANGE_REST_COOL_TIME and the seconds left while the waiting
        // time after the last change runs
        void CanChangeName()
        {
            Character c = Character;
            int rest = c != null ? NameChangeRest(c) : 0;
            Send(PacketType.PACKET_TYPE_CAN_CHANGE_NAME, so =>
            {
                so.WriteInt((int)(c == null ? ServerApiResult.GAMEAPIRESULT_INVAILD_STATE
                    : rest > 0 ? ServerApiResult.NAME_CHANGE_REST_COOL_TIME : ServerApiResult.GAMEAPIRESULT_OK));
                so.WriteInt(rest);                     // seconds to wait
            });
        }

        // ChangeNameByItemRequest (name-change item, name): the character takes the name for one name-change item of its bag,
        // and the next change waits the interval (Consts CharacterNameChangeInterval, else 30 days, as the client reads it);
        // ChangeNameByItemResponse (result, seconds to wait). NAME_CHANGE_NOT_CHANGED_ITEM without the item or a name,
        // NAME_CHANGE_REST_COOL_TIME while the waiting time runs, OLD_AND_NEW_NAMES_ARE_SAME, NAME_CHANGE_NAME_USED when another
        // character has it
        void ChangeNameByItem(BinaryInputStream request)
        {
            Character c = Character;
            BagItem ticket = c != null ? c.FindItem(request.ReadLongLong()) : null;
            string name = request.ReadStdString(true);
            int rest = c != null ? NameChangeRest(c) : 0;
            string old = c != null ? c.Name : null;
            ServerApiResult result = ticket == null || string.IsNullOrWhiteSpace(name) ? ServerApiResult.NAME_CHANGE_NOT_CHANGED_ITEM
                : rest > 0 ? ServerApiResult.NAME_CHANGE_REST_COOL_TIME
                : name == c.Name ? ServerApiResult.OLD_AND_NEW_NAMES_ARE_SAME
                : m_Server.Accounts.Rename(c, name) ? ServerApiResult.GAMEAPIRESULT_OK
                : ServerApiResult.NAME_CHANGE_NAME_USED;
            if (result == ServerApiResult.GAMEAPIRESULT_OK)
            {
                c.Take(ticket, 1);
                c.NextNameChange = DateTime.UtcNow.AddSeconds(ConstNumber("CharacterNameChangeInterval", 30 * 24 * 60 * 60));
                rest = NameChangeRest(c);
            }
            m_Server.Log("[game] " + m_Name + " name change to \"" + name + "\": " + result);
            if (result == ServerApiResult.GAMEAPIRESULT_OK)
            {
                lock (c.NameChanges) c.NameChanges.Add(new NameChange { Time = DateTimeOffset.UtcNow.ToUnixTimeSeconds(), OldName = old, NewName = name });
            }
            Send(PacketType.PACKET_TYPE_CHANGE_NAME_BY_ITEM, so =>
            {
                so.WriteInt((int)result);
                so.WriteInt(rest);                     // seconds to wait before the next change
            });
        }

        // ChangeNameGetHistoryRequest (character): ChangeNameGetHistoryResponse, that character's name changes (when, the old and
        // the new name); none for a character this server does not keep
        void ChangeNameHistory(BinaryInputStream request)
        {
            Character c = m_Server.Accounts.FindCharacter(request.ReadInt());
            NameChange[] changes = new NameChange[0];
            if (c != null)
            {
                lock (c.NameChanges) changes = c.NameChanges.ToArray();
            }
            Send(PacketType.PACKET_TYPE_CHANGE_NAME_GET_HISTORY, so =>
            {
                so.WriteInt(changes.Length);
                foreach (NameChange change in changes)
                {
                    so.WriteInt((int)change.Time);
                    so.WriteStdString(change.OldName, true);
                    so.WriteStdString(change.NewName, true);
                }
            });
        }

        // the seconds left before the character may change its name again (0: it may)
        static int NameChangeRest(Character c)
        {
            return (int)Math.Max(0, Math.Ceiling((c.NextNameChange - DateTime.UtcNow).TotalSeconds));
        }

        // ---- pets ----

        // command "GetPetAmount": "<pets in the pet box> <its size>"
        void GetPetAmount(string command)
        {
            SendCommand(command, (Character != null ? Character.Pets.Count : 0) + " " + m_Server.Settings.NewCharacter.PetBoxFrames);
        }
    }
}
