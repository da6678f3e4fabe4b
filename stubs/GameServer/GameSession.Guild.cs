// Stand-in for the game's servers: the requests and commands of the guild, guild room and my room jobs (GameSession's hooks).
using System;
using System.IO;
using System.Linq;
using Newtonsoft.Json.Linq;

namespace GameServer
{
    public partial class GameSession
    {
        GuildBook Guilds { get { return GuildBook.Of(m_Server); } }

        // the guild of the session's character, or null
        Guild OwnGuild { get { return Character != null ? Guilds.GuildOf(Character.No) : null; } }

        partial void HandleGuild(PacketType type, BinaryInputStream request, ref bool handled)
        {
            if (handled)
            {
                return;
            }
            handled = true;
            switch (type)
            {
                case PacketType.PACKET_TYPE_GUILD_MAKE_KBN: GuildMake(request); break;
                case PacketType.PACKET_TYPE_GUILD_INFO_GET_KBN: GuildInfo(request); break;
                case PacketType.PACKET_TYPE_GUILD_PERMISSION_GET_KBN: GuildPermission(request); break;
                case PacketType.PACKET_TYPE_GET_GUILD_MAIL:
                    // GuildMailResponsePacket: no guild mail is kept
                    Send(type, so =>
                    {
                        so.WriteInt((int)ServerApiResult.GAMEAPIRESULT_OK);
                        so.WriteShort(0);
                    });
                    break;
                case PacketType.PACKET_TYPE_GUILD_APPLICATION_GET_KBN: GuildApplicationGet(request); break;
                case PacketType.PACKET_TYPE_GUILD_APPLICATION_SET_KBN: GuildApplicationSet(request); break;
                case PacketType.PACKET_TYPE_GUILD_LIST_RECRUITMENT_RECOMMENDED: GuildRecruitRecommended(); break;
                case PacketType.PACKET_TYPE_GUILD_RECRUITMENT_GET_KBN: GuildRecruitGet(request); break;
                case PacketType.PACKET_TYPE_GUILD_RECRUITMENT_SET_KBN: GuildRecruitSet(request); break;
                case PacketType.PACKET_TYPE_GUILD_SKILL_LIST: GuildSkillList(); break;
                case PacketType.PACKET_TYPE_GUILD_SKILL_USE: GuildSkillUse(request); break;
                case PacketType.PACKET_TYPE_GUILD_LERNING_KBN: GuildSkillLearn(request); break;
                case PacketType.PACKET_TYPE_GUILD_PAYMENT_LIST_KBN: GuildPaymentList(request); break;
                case PacketType.PACKET_TYPE_GUILD_LEVEL_UP_CHECK: GuildLevelUpCheck(); break;
                case PacketType.PACKET_TYPE_MYROOM_CHANGE_TYPE: MyRoomChangeType(request); break;
                case PacketType.PACKET_TYPE_GUILD_ROOM_FARM_RENTAL_INFO: GuildRoomRentalInfo(); break;
                case PacketType.PACKET_TYPE_GUILD_ROOM_FACILITY_ENABLE_RENTAL: GuildRoomEnableRental(); break;
                case PacketType.PACKET_TYPE_GUILD_ROOM_FACILITY_RENTAL: GuildRoomRental(request); break;
                case PacketType.PACKET_TYPE_GUILD_ROOM_FACILITY_ENTRY: GuildRoomFacilityEntry(request); break;
                case PacketType.PACKET_TYPE_GUILD_ROOM_FARM_PLANT_SEED: GuildRoomPlant(request); break;
                case PacketType.PACKET_TYPE_GUILD_ROOM_FARM_SINGLE_GET: GuildRoomPlotGet(request); break;
                case PacketType.PACKET_TYPE_GUILD_ROOM_FARM_PLANT_HARVEST: GuildRoomHarvest(request); break;
                case PacketType.PACKET_TYPE_GUILD_ROOM_FARM_PLANT_HARVEST_GAIN: GuildRoomHarvestGain(request); break;
                case PacketType.PACKET_TYPE_GUILD_ROOM_FARM_HARVEST_CLEAR: GuildRoomHarvestClear(request); break;
                case PacketType.PACKET_TYPE_MYROOM_GET_TYPE:
                    // MyRoomGetSelectableTypeResponsePacket: the rooms the character may choose: the one it lives in and those
                    // it bought
                    Send(type, so =>
                    {
                        so.WriteInt((int)ServerApiResult.GAMEAPIRESULT_OK);
                        so.WriteInt(Character != null ? 1 + Character.MyRoomsBought.Count : 0);
                        if (Character != null)
                        {
                            so.WriteInt(Character.MyRoomType);
                            Character.MyRoomsBought.ForEach(so.WriteInt);
                        }
                    });
                    break;
                case PacketType.PACKET_TYPE_MYROOM_OPEN:
                    // MyRoomOpenRoomRequestPacket (room type): a room of MyRoomType bought for its cost_money (gold) at its
                    // cost_level of housing; one held or unknown is refused
                    int roomType = request.ReadInt();
                    JToken room = Array.Find(GuildTable("MyRoomType"), r => (int)r[0] == roomType);
                    ServerApiResult bought = room == null || Character == null || roomType == Character.MyRoomType || Character.MyRoomsBought.Contains(roomType)
                        ? ServerApiResult.API_NO_ITEM
                        : Character.HousingLevel < (int)room[5] || Character.Money < (int)room[6] ? ServerApiResult.GAMEAPIRESULT_TOO_LOW_MONEY
                        : ServerApiResult.GAMEAPIRESULT_OK;
                    if (bought == ServerApiResult.GAMEAPIRESULT_OK)
                    {
                        Character.Money -= (int)room[6];
                        Character.MyRoomsBought.Add(roomType);
                    }
                    Send(type, so => so.WriteInt((int)bought));
                    break;
                case PacketType.PACKET_TYPE_MYROOM_CHANGE_FRIEND_OPEN:
                    // MyRoomChangeOpenStatusRequestPacket (open): whether others may enter the room while its owner is away
                    bool open = request.ReadBool();
                    if (Character != null)
                    {
                        Character.MyRoomFriendsMayEnter = open;
                    }
                    Send(type, so => so.WriteInt((int)ServerApiResult.GAMEAPIRESULT_OK));
                    break;
                case PacketType.PACKET_TYPE_MYROOM_REGIST_CAPACITY:
                    // MyRoomRegistCapacityRequestPacket (capacity): the room capacity the publish setting sends with it
                    int capacity = request.ReadInt();
                    if (Character != null)
                    {
                        Character.MyRoomCapacity = capacity;
                    }
                    Send(type, so => so.WriteInt((int)ServerApiResult.GAMEAPIRESULT_OK));
                    break;
                case PacketType.PACKET_TYPE_MYROOM_SELL_FURNITURE:
                    // MyRoomSellFurniureRequestPacket (the furniture's unique number): the piece leaves the garage for its
                    // item's sell price
                    long uid = request.ReadLongLong();
                    BagItem sold = Character != null ? Character.Furniture.Find(f => f.Uid == uid) : null;
                    if (sold != null)
                    {
                        Character.Furniture.Remove(sold);
                        Character.Money += (ItemRows.Find(sold.No) ?? new ItemRow()).SellPrice;
                    }
                    Send(type, so => so.WriteInt((int)(sold != null ? ServerApiResult.GAMEAPIRESULT_OK : ServerApiResult.IllegalRequest)));
                    break;
                case PacketType.PACKET_TYPE_GUILD_ROOM_HOUSE_LEVEL_GET:
                    // GuildRoomHouseLevelGetResponsePacket: the guild's house level (not raised here: the first)
                    Send(type, so => so.WriteInt(1));
                    break;
                case PacketType.PACKET_TYPE_GUILD_ROOM_MATERIAL_INFO: GuildRoomMaterialInfo(); break;
                case PacketType.PACKET_TYPE_GUILD_ROOM_HOUSE_LAYOUT_START:
                    // GuildRoomHouseLayoutStartRequestPacket (start?): the leader starts (or ends) editing the room's layout
                    request.ReadBool();
                    Send(type, so => so.WriteInt((int)(OwnGuild != null && OwnGuild.LeaderNo == Character.No ? ServerApiResult.GAMEAPIRESULT_OK : ServerApiResult.GAMEAPIRESULT_INVAILD_STATE)));
                    break;
                case PacketType.PACKET_TYPE_GUILD_ROOM_HOUSE_GARAGE_GET:
                    // GuildRoomHouseGarageGetResponsePacket: the guild's stored furniture
                    Send(type, so => WriteItems(so, OwnGuild != null ? OwnGuild.Furniture : new System.Collections.Generic.List<BagItem>()));
                    break;
                case PacketType.PACKET_TYPE_GUILD_MESSAGE_LIST: GuildMessageList(request); break;
                case PacketType.PACKET_TYPE_GUILD_MESSAGE_POST: GuildMessagePost(request); break;
                case PacketType.PACKET_TYPE_MYROOM_CHANGE_LAYOUT: MyRoomChangeLayout(request); break;
                case PacketType.PACKET_TYPE_GUILD_ROOM_HOUSE_LAYOUT_CHANGE: GuildRoomHouseLayoutChange(request); break;
                case PacketType.PACKET_TYPE_MYROOM_FINISH_LAYOUT_CHANGE: Send(type, so => so.WriteInt((int)ServerApiResult.GAMEAPIRESULT_OK)); break;
                case PacketType.PACKET_TYPE_ASF_GUILD_BATTLE_GET_SCORE: GuildBattleScore(); break;
                case PacketType.PACKET_TYPE_ASF_GUILD_BATTLE_GET_RESULT: GuildBattleResult(); break;
                case PacketType.PACKET_TYPE_SIEGE_INFO_DETAIL: FortDetail(); break;
                default: handled = GuildMembers(type, request) || GuildGuardians(type, request) || MyRoomWorkshop(type, request) || GuildFarm(type, request) || GuildRoomFacility(type, request) || LimitedEvents(type, request); break;
            }
        }

        // ---- the guild battle (an ASF guild battle: a limited event on a field) ----

        // the session of AsfGuildBattleTimeTable.json running on a field by the server's clock (Japan time, as the siege's):
        // the time left, or null when none runs
        TimeSpan? GuildBattleLeft(int fieldNo)
        {
            return EventLeft(m_Server, "AsfGuildBattleTimeTable", fieldNo);
        }

        // MOBFIELDIN's etcAttrFlags: 0x4 (an ASF guild battle) while a session runs on the field, with the flags of the other
        // limited events (GameSession.Events.cs)
        int FieldEventFlags(int fieldNo)
        {
            return (GuildBattleLeft(fieldNo) != null ? 0x4 : 0) | LimitedEventFlags(fieldNo);
        }

        // the teams of the guild battle, best first: each guild of the server leads its own (an alliance is its making guild
        // here), scored by the cores its members destroyed (Guild.CoreKills)
        Guild[] GuildBattleTeams()
        {
            return Guilds.All().OrderByDescending(g => g.CoreKills).ThenBy(g => g.No).ToArray();
        }

        // a team's rank: 1 + the teams with more cores
        static int GuildBattleRank(Guild[] teams, Guild team)
        {
            return team != null ? 1 + teams.Count(t => t.CoreKills > team.CoreKills) : 0;
        }

        // AsfGuildBattleGetScoreResponsePacket: the seconds left of the field's session and before its start (0: running), the
        // rank and the cores of the character's team (0 without a guild)
        void GuildBattleScore()
        {
            TimeSpan left = (Character != null ? GuildBattleLeft(Character.FieldNo) : null) ?? TimeSpan.Zero;
            Guild own = OwnGuild;
            int rank = GuildBattleRank(GuildBattleTeams(), own);
            Send(PacketType.PACKET_TYPE_ASF_GUILD_BATTLE_GET_SCORE, so =>
            {
                so.WriteInt((int)left.TotalSeconds);
                so.WriteInt(0);
                so.WriteInt(rank);
                so.WriteInt(own != null ? own.CoreKills : 0);
            });
        }

        // AsfGuildBattleGetResultResponsePacket: the teams ranked (rank, leading guild, cores, its guilds with their cores), then
        // the character's team (leading guild, rank, cores, name; none without a guild)
        void GuildBattleResult()
        {
            Guild[] teams = GuildBattleTeams();
            Guild own = OwnGuild;
            Send(PacketType.PACKET_TYPE_ASF_GUILD_BATTLE_GET_RESULT, so =>
            {
                so.WriteInt(teams.Length);
                foreach (Guild team in teams)
                {
                    so.WriteInt(GuildBattleRank(teams, team));
                    so.WriteInt(team.No);
                    so.WriteStdString(team.Name);
                    so.WriteInt(team.CoreKills);
                    so.WriteInt(1);
                    so.WriteInt(team.No);
                    so.WriteStdString(team.Name);
                    so.WriteInt(team.CoreKills);
                }
                so.WriteInt(own != null ? own.No : 0);
                so.WriteInt(GuildBattleRank(teams, own));
                so.WriteInt(own != null ? own.CoreKills : 0);
                so.WriteStdString(own != null ? own.Name : "");
            });
        }

        partial void CommandGuild(string command, string args, ref bool handled)
        {
            if (command == "GuildLevelUp") { GuildLevelUp(command); handled = true; }
            if (command == "GainFortRewardList") { GainFortReward(command); handled = true; }
            if (command == "GuildStyleCancel") { GuildStyleCancel(command, args); handled = true; }
            if (command == "GuildRoomTakeFurniture") { GuildRoomTakeFurniture(args); handled = true; }
        }

        // ---- a held fort (the siege) ----

        // the box of a fort for its holders: item, count (three potions), for the siege it was won in (one defence)
        static readonly int[][] FortBox = { new[] { 1001, 3 } };

        // the fort (SiegeForts.json) whose field the character stands in, or 0; holder: whether the character's guild's alliance
        // holds it (Server.FortHolders: an alliance is its making guild here)
        int FortHere(out bool holder)
        {
            holder = false;
            if (Character == null) return 0;
            var fort = m_Server.Table("SiegeForts").Find(r => Enumerable.Range(1, 5).Any(i => (int)r["fort_field_no" + i] == Character.FieldNo));
            if (fort == null) return 0;
            int no = (int)fort["fort_no"], alliance;
            Guild own = OwnGuild;
            lock (m_Server.FortHolders) holder = own != null && m_Server.FortHolders.TryGetValue(no, out alliance) && alliance == own.No;
            return no;
        }

        // FortInfoDetailRequest (the arms merchant's box in a fort): FortInfoDetailResponse, the fort the character stands in
        // (none off a fort's field), its holder, one defence while held and whether its box is there for the character (a holder
        // who has not emptied it)
        void FortDetail()
        {
            bool holder;
            int fort = FortHere(out holder);
            Guild owner = fort != 0 ? FortHolder(fort) : null;
            bool box = holder && !Character.FortBoxesTaken.Contains(fort);
            Send(PacketType.PACKET_TYPE_SIEGE_INFO_DETAIL, so =>
            {
                so.WriteBool(fort != 0);
                if (fort == 0) return;
                so.WriteInt(fort); so.WriteShort(1); so.WriteBool(false); so.WriteLongLong(0);
                so.WriteInt(owner != null ? owner.No : 0); so.WriteInt(owner != null ? owner.No : 0);
                so.WriteStdString(owner != null ? owner.Name : "");
                so.WriteInt(owner != null ? 1 : 0);    // continuous defences
                so.WriteInt(0);                        // economic value
                so.WriteBool(box);
                so.WriteInt(0);                        // the battle's time left
            });
        }

        // command "GainFortRewardList" (to the garage 0/1): "<result> <item,count;...>": a holder in its fort takes the fort's
        // box into the bag, once; INVAILD_STATE for anyone else or a box already taken
        void GainFortReward(string command)
        {
            bool holder;
            int fort = FortHere(out holder);
            if (!holder || Character.FortBoxesTaken.Contains(fort))
            {
                SendCommand(command, (int)ServerApiResult.GAMEAPIRESULT_INVAILD_STATE + " ");
                return;
            }
            Character.FortBoxesTaken.Add(fort);
            foreach (int[] item in FortBox) Character.Give(item[0], item[1]);
            SendCommand(command, (int)ServerApiResult.GAMEAPIRESULT_OK + " " + string.Join(";", FortBox.Select(i => i[0] + "," + i[1])));
        }

        // GuildCreateRequest (name, cost): GuildCreateRespons. A character in a guild, a name taken or money short of the
        // cost is refused; else the guild is made with the character as its leader and the cost is paid
        void GuildMake(BinaryInputStream request)
        {
            string name = request.ReadStdString(false);
            int cost = request.ReadInt();
            ServerApiResult result;
            lock (Guilds.Lock)
            {
                if (Character == null || OwnGuild != null)
                {
                    result = ServerApiResult.GAMEAPIRESULT_ALREADY_IN_PARTY_OR_GUILD;
                }
                else if (name.Length == 0 || Guilds.FindByName(name) != null)
                {
                    result = ServerApiResult.ErrorGuildCreateGuildNameDeny;
                }
                else if (Character.Money < cost)
                {
                    result = ServerApiResult.GAMEAPIRESULT_TOO_LOW_MONEY;
                }
                else
                {
                    Character.Money -= cost;
                    GuildMember leader = Guilds.Found(name, Character.No, Character.Name).Member(Character.No);
                    leader.Level = Character.Level;
                    leader.Job = Character.Job;
                    result = ServerApiResult.GAMEAPIRESULT_OK;
                }
            }
            m_Server.Log("[game] " + m_Name + " GUILD_MAKE \"" + name + "\": " + result);
            Send(PacketType.PACKET_TYPE_GUILD_MAKE_KBN, so => so.WriteInt((int)result));
        }

        // GuildInfoGetRequest (guild, members?, logins?, abilities?): GuildInfoGetRespons of that guild (0: the character's
        // own); a character in no guild gets "not in a guild"
        void GuildInfo(BinaryInputStream request)
        {
            int guildNo = request.ReadInt();
            bool withMembers = request.ReadBool();
            bool withLogins = request.ReadBool();
            bool withAbilities = request.ReadBool();
            Guild guild = guildNo == 0 ? OwnGuild : Guilds.Find(guildNo);
            Send(PacketType.PACKET_TYPE_GUILD_INFO_GET_KBN, so =>
            {
                if (guild == null)
                {
                    so.WriteBool(false);               // in a guild
                    so.WriteInt(0);
                    so.WriteStdString(string.Empty, false);
                    so.WriteShort(0);
                    so.WriteInt(0);
                    so.WriteInt(0);
                    so.WriteStdString(string.Empty, true);
                    so.WriteByte(0);
                    return;
                }
                lock (Guilds.Lock)
                {
                    GuildMember[] members = withMembers ? guild.Members.ToArray() : new GuildMember[0];
                    so.WriteBool(true);
                    so.WriteInt(guild.No);
                    so.WriteStdString(guild.Name, false);
                    so.WriteShort(guild.Level);
                    so.WriteInt(guild.Exp);
                    so.WriteInt(guild.LeaderNo);
                    so.WriteStdString(guild.Message, true);
                    so.WriteByte(members.Length);
                    foreach (GuildMember m in members)
                    {
                        so.WriteInt(m.No);
                        so.WriteStdString(m.Name, false);
                        so.WriteShort(m.Level);
                        so.WriteByte(m.Job);
                        so.WriteShort(1);              // job level
                        so.WriteBool(m.MayScout);
                        so.WriteByte(m.MayUseGarage ? 1 : 0);
                    }
                    so.WriteBool(withLogins);
                    if (withLogins)
                    {
                        foreach (GuildMember m in members)
                        {
                            GameSession s = m_Server.SessionOf(m.No);      // online while its session lasts
                            so.WriteBool(s != null);
                            so.WriteByte(s != null ? s.m_Channel : 0);
                        }
                    }
                    so.WriteBool(withAbilities);
                    if (withAbilities)
                    {
                        // garage, members, power, guard, DEX, INT, MEN, MHP, MSP (the kinds 1-9 of GuildSkills)
                        for (int kind = 1; kind <= 9; kind++)
                        {
                            so.WriteByte(Ability(guild, kind));
                        }
                    }
                    foreach (GuildMember m in members)
                    {
                        so.WriteByte(m.SubLeader ? 1 : 0);
                    }
                    if (withAbilities)
                    {
                        so.WriteByte(Ability(guild, 18));   // facility
                        so.WriteByte(Ability(guild, 19));   // guardian
                    }
                    foreach (GuildMember m in members)
                    {
                        so.WriteLongLong(0);           // last login
                    }
                    foreach (GuildMember m in members)
                    {
                        so.WriteInt(0);                // payment
                    }
                    so.WriteLongLong(guild.Points);
                    foreach (GuildMember m in members)
                    {
                        so.WriteLongLong(0);           // payment (new)
                    }
                    // 戦闘力: its members' added up (a long, as a character's is an int; a member's record alone has none)
                    so.WriteLongLong(guild.Members.Select(m => m_Server.Accounts.FindCharacter(m.No)).Where(c => c != null).Sum(c => (long)Power(c, new short[5])));
                    so.WriteLongLong(guild.Created);
                }
            });
        }

        // GuildPermissionGetRequest (character): GuildPermissionGetRespons, the guild and what the member may do
        void GuildPermission(BinaryInputStream request)
        {
            int characterNo = request.ReadInt();
            Guild guild = Guilds.GuildOf(characterNo);
            GuildMember member = guild != null ? guild.Member(characterNo) : null;
            Send(PacketType.PACKET_TYPE_GUILD_PERMISSION_GET_KBN, so =>
            {
                so.WriteInt(guild != null ? guild.No : 0);
                so.WriteBool(member != null && member.MayScout);
                so.WriteBool(member != null && member.MayUseGarage);
            });
        }

        // GuildApplicationGetRequest (character): GuildApplicationGetRespons, the guild the character applied to (no answer yet)
        void GuildApplicationGet(BinaryInputStream request)
        {
            request.ReadInt();                         // character (0: the session's)
            int guildNo = Character != null ? Guilds.ApplicationOf(Character.No) : 0;
            bool? answer = Character != null ? Guilds.AnswerOf(Character.No) : null;
            Send(PacketType.PACKET_TYPE_GUILD_APPLICATION_GET_KBN, so =>
            {
                so.WriteBool(guildNo != 0 && answer == null);
                so.WriteInt(guildNo);
                so.WriteByte(answer == null ? -1 : answer.Value ? 1 : 0);   // the guild's answer (-1: none yet)
            });
        }

        // GuildApplicationSetRequest (character, apply?, guild, last result): GuildApplicationSetRespons; the application
        // is kept (or withdrawn); a guild that does not recruit or a character in a guild is refused
        void GuildApplicationSet(BinaryInputStream request)
        {
            request.ReadInt();                         // character (0: the session's)
            bool apply = request.ReadBool();
            int guildNo = request.ReadInt();
            request.ReadByte();                        // last result
            ServerApiResult result = ServerApiResult.GAMEAPIRESULT_OK;
            if (Character == null || (apply && OwnGuild != null))
            {
                result = ServerApiResult.GAMEAPIRESULT_ALREADY_IN_PARTY_OR_GUILD;
            }
            else if (apply && (Guilds.Find(guildNo) == null || Guilds.Find(guildNo).RecruitAmount == 0))
            {
                result = ServerApiResult.GAMEAPIRESULT_INVAILD_PARAMETER;
            }
            else
            {
                Guilds.Apply(Character.No, apply ? guildNo : 0);
                if (apply) NotifyGuild(Guilds.Find(guildNo), "notify_guild_application " + Character.Name, m => m.MayScout);
            }
            Send(PacketType.PACKET_TYPE_GUILD_APPLICATION_SET_KBN, so => so.WriteInt((int)result));
        }

        // GuildMessageListRequest (from, rows): GuildMessageListResponse, the guild's board newest first
        void GuildMessageList(BinaryInputStream request)
        {
            int from = request.ReadInt();
            int rows = request.ReadInt();
            Guild guild = OwnGuild;
            GuildBoardMessage[] page;
            bool more;
            lock (Guilds.Lock)
            {
                var board = guild != null ? guild.Board : new System.Collections.Generic.List<GuildBoardMessage>();
                int start = Math.Min(Math.Max(from, 0), board.Count);
                int count = Math.Min(Math.Max(rows, 0), board.Count - start);
                page = board.GetRange(board.Count - start - count, count).ToArray();
                Array.Reverse(page);
                more = start + count < board.Count;
            }
            Send(PacketType.PACKET_TYPE_GUILD_MESSAGE_LIST, so =>
            {
                so.WriteShort(page.Length);
                foreach (GuildBoardMessage m in page)
                {
                    so.WriteInt(m.CharacterNo);
                    so.WriteStdString(m.Name, false);
                    so.WriteStdString(m.Text, false);
                }
                foreach (GuildBoardMessage m in page)
                {
                    so.WriteLongLong(m.Posted);
                }
                so.WriteBool(more);
            });
        }

        // GuildMessagePostRequest (text): GuildMessagePostResponse; the text goes on the guild's board
        void GuildMessagePost(BinaryInputStream request)
        {
            string text = request.ReadStdString(true);
            Guild guild = OwnGuild;
            if (guild != null)
            {
                lock (Guilds.Lock)
                {
                    guild.Board.Add(new GuildBoardMessage { CharacterNo = Character.No, Name = Character.Name, Text = text, Posted = DateTimeOffset.UtcNow.ToUnixTimeMilliseconds() });
                }
            }
            Send(PacketType.PACKET_TYPE_GUILD_MESSAGE_POST, so => so.WriteInt((int)(guild != null ? ServerApiResult.GAMEAPIRESULT_OK : ServerApiResult.GUILD_NOT_BELONGING)));
        }

        // a recruiting guild as both recruitment lists write it (number, name, level, recruits wanted, level range, message)
        static void WriteRecruitingGuild(BinaryOutputStream so, Guild g)
        {
            so.WriteInt(g.No);
            so.WriteStdString(g.Name, false);
            so.WriteShort(g.Level);
            so.WriteByte(g.RecruitAmount);
            so.WriteShort(g.RecruitMinLevel);
            so.WriteShort(g.RecruitMaxLevel);
            so.WriteStdString(g.RecruitMessage, true);
        }

        // GuildRecruitListRecommended: GuildRecruitListRecommendedRespons, the guilds that recruit (the character's own left out)
        void GuildRecruitRecommended()
        {
            Guild own = OwnGuild;
            Guild[] guilds = Array.FindAll(Guilds.Recruiting(), g => g != own);
            Send(PacketType.PACKET_TYPE_GUILD_LIST_RECRUITMENT_RECOMMENDED, so =>
            {
                so.WriteByte(guilds.Length);
                foreach (Guild g in guilds)
                {
                    WriteRecruitingGuild(so, g);
                    so.WriteInt(g.LeaderNo);
                    so.WriteInt(g.RecruitPolicy);
                }
            });
        }

        // GuildRecruitGetRequest (guild, 0: the own): GuildRecruitGetRespons, what the guild asks of applicants
        void GuildRecruitGet(BinaryInputStream request)
        {
            int guildNo = request.ReadInt();
            Guild guild = guildNo == 0 ? OwnGuild : Guilds.Find(guildNo);
            Send(PacketType.PACKET_TYPE_GUILD_RECRUITMENT_GET_KBN, so =>
            {
                so.WriteByte(0);
                so.WriteByte(guild != null ? guild.RecruitAmount : 0);
                so.WriteShort(guild != null ? guild.RecruitMinLevel : (short)0);
                so.WriteShort(guild != null ? guild.RecruitMaxLevel : (short)0);
                so.WriteStdString(guild != null ? guild.RecruitMessage : string.Empty, true);
                so.WriteInt(guild != null ? guild.RecruitPolicy : 0);
            });
        }

        // GuildRecruitSetRequest (guild, amount, levels, words, policy): GuildRecruitSetRespons; the leader (or a member who may
        // scout) sets the own guild's recruiting (amount 0 ends it)
        void GuildRecruitSet(BinaryInputStream request)
        {
            request.ReadInt();                         // guild (0: the own)
            byte amount = request.ReadByte();
            short min = request.ReadShort();
            short max = request.ReadShort();
            string message = request.ReadStdString(true);
            int policy = request.ReadInt();
            Guild guild = OwnGuild;
            GuildMember member = guild != null ? guild.Member(Character.No) : null;
            ServerApiResult result = ServerApiResult.GAMEAPIRESULT_OK;
            if (guild == null)
            {
                result = ServerApiResult.GUILD_NOT_BELONGING;
            }
            else if (guild.LeaderNo != Character.No && !member.MayScout)
            {
                result = ServerApiResult.GAMEAPIRESULT_INVAILD_STATE;
            }
            else
            {
                lock (Guilds.Lock)
                {
                    guild.RecruitAmount = amount;
                    guild.RecruitMinLevel = min;
                    guild.RecruitMaxLevel = max;
                    guild.RecruitMessage = message;
                    guild.RecruitPolicy = policy;
                }
            }
            Send(PacketType.PACKET_TYPE_GUILD_RECRUITMENT_SET_KBN, so => so.WriteInt((int)result));
        }

        static byte Ability(Guild guild, int kind)
        {
            byte level;
            return guild.Abilities.TryGetValue(kind, out level) ? level : (byte)0;
        }

        // GuildSkillListRequest: GuildSkillListResponse, the skills the own guild learnt, then those in use (the index of each in
        // the list and its time left, ms)
        void GuildSkillList()
        {
            Guild guild = OwnGuild;
            int[] skills;
            long now = DateTimeOffset.UtcNow.ToUnixTimeMilliseconds();
            int[][] inUse;
            lock (Guilds.Lock)
            {
                skills = guild != null ? guild.Skills.ToArray() : new int[0];
                inUse = guild != null ? guild.SkillsInUse.Where(u => u.Value > now && Array.IndexOf(skills, u.Key) >= 0)
                    .Select(u => new[] { Array.IndexOf(skills, u.Key), (int)(u.Value - now) }).ToArray() : new int[0][];
            }
            Send(PacketType.PACKET_TYPE_GUILD_SKILL_LIST, so =>
            {
                so.WriteShort(skills.Length);
                foreach (int no in skills)
                {
                    so.WriteInt(no);
                }
                so.WriteShort(inUse.Length);
                foreach (int[] u in inUse)
                {
                    so.WriteShort(u[0]);
                    so.WriteInt(u[1]);
                }
            });
        }

        // GuildSkillUseRequest (skill): the leader or a sub-leader uses an active skill (type 1) the own guild learnt and does
        // not use now, with at least its row's members playing, for its use cost in contribution points; it works for its
        // effect time. GuildSkillUseResponse
        void GuildSkillUse(BinaryInputStream request)
        {
            int skillNo = request.ReadInt();
            Guild guild = OwnGuild;
            JToken row = GuildSkillRow(skillNo);
            long now = DateTimeOffset.UtcNow.ToUnixTimeMilliseconds();
            ServerApiResult result = ServerApiResult.GAMEAPIRESULT_OK;
            lock (Guilds.Lock)
            {
                long until;
                int online = guild != null ? guild.Members.Count(m => m_Server.SessionOf(m.No) != null) : 0;
                if (guild == null || row == null || (int)row[8] != 1 || !guild.Skills.Contains(skillNo) || (guild.SkillsInUse.TryGetValue(skillNo, out until) && until > now))
                {
                    result = ServerApiResult.GAMEAPIRESULT_INVAILD_PARAMETER;
                }
                else if (!LeadsGuild(guild) || online < (int)row[10])
                {
                    result = ServerApiResult.GAMEAPIRESULT_INVAILD_STATE;
                }
                else if (guild.Points < (int)row[9])
                {
                    result = ServerApiResult.GAMEAPIRESULT_TOO_LOW_MONEY;
                }
                else
                {
                    guild.Points -= (int)row[9];
                    guild.SkillsInUse[skillNo] = now + (int)row[11] * 1000L;
                }
            }
            m_Server.Log("[game] " + m_Name + " GUILD_SKILL_USE " + skillNo + ": " + result);
            Send(PacketType.PACKET_TYPE_GUILD_SKILL_USE, so => so.WriteInt((int)result));
        }

        // GuildPaymentListRequest (0, count, count x (unique no, count)): GuildPaymentListRespons. The items leave the bag and
        // the guild's points grow by their payment value
        void GuildPaymentList(BinaryInputStream request)
        {
            request.ReadInt();
            int n = request.ReadInt();
            Guild guild = OwnGuild;
            ServerApiResult result = guild != null ? ServerApiResult.GAMEAPIRESULT_OK : ServerApiResult.GUILD_NOT_BELONGING;
            for (int i = 0; i < n; i++)
            {
                BagItem item = Character.FindItem(request.ReadLongLong());
                int count = request.ReadShort();
                ItemRow row = item != null ? ItemRows.Find(item.No) : null;
                if (guild == null || row == null || row.PaymentValue <= 0 || item.Count < count) { result = guild == null ? result : ServerApiResult.GAMEAPIRESULT_INVAILD_PARAMETER; continue; }
                Character.Take(item, count);
                lock (Guilds.Lock) guild.Points += (long)row.PaymentValue * count;
            }
            m_Server.Log("[game] " + m_Name + " GUILD_PAYMENT_LIST " + n + ": " + result);
            Send(PacketType.PACKET_TYPE_GUILD_PAYMENT_LIST_KBN, so => so.WriteInt((int)result));
        }

        // LerningGuildSkillRequest (0, skill): LerningGuildSkillRespons. The leader or a sub-leader learns a skill of the
        // served GuildSkills table for its cost in contribution points; a passive skill raises the guild's ability of its kind
        void GuildSkillLearn(BinaryInputStream request)
        {
            request.ReadInt();
            int skillNo = request.ReadInt();
            Guild guild = OwnGuild;
            JToken row = GuildSkillRow(skillNo);
            ServerApiResult result = ServerApiResult.GAMEAPIRESULT_OK;
            lock (Guilds.Lock)
            {
                GuildMember member = guild != null ? guild.Member(Character.No) : null;
                if (guild == null)
                {
                    result = ServerApiResult.GUILD_NOT_BELONGING;
                }
                else if (row == null || guild.Skills.Contains(skillNo))
                {
                    result = ServerApiResult.GAMEAPIRESULT_INVAILD_PARAMETER;
                }
                else if (guild.LeaderNo != Character.No && !member.SubLeader)
                {
                    result = ServerApiResult.GAMEAPIRESULT_INVAILD_STATE;
                }
                else if (guild.Points < (int)row[2])
                {
                    result = ServerApiResult.GAMEAPIRESULT_TOO_LOW_MONEY;
                }
                else
                {
                    guild.Points -= (int)row[2];
                    guild.Skills.Add(skillNo);
                    if ((int)row[8] == 2)
                    {
                        guild.Abilities[(int)row[3]] = (byte)(int)row[4];
                    }
                }
            }
            m_Server.Log("[game] " + m_Name + " GUILD_LERNING " + skillNo + ": " + result);
            Send(PacketType.PACKET_TYPE_GUILD_LERNING_KBN, so => so.WriteInt((int)result));
        }

        // the row of a guild skill in the served GuildSkills table (skill no, name, cost, kind, level, value, words, icon, type ...),
        // or null
        JToken GuildSkillRow(int skillNo)
        {
            foreach (JToken row in GuildTable("GuildSkills"))
            {
                if ((int)row[0] == skillNo)
                {
                    return row;
                }
            }
            return null;
        }

        // the rows of the served master-data table ServerResources/dat/<name>.json (none without the file)
        JToken[] GuildTable(string name)
        {
            string file = m_Server.ResourceDir != null ? Path.Combine(m_Server.ResourceDir, "dat", name + ".json") : null;
            if (file == null || !File.Exists(file))
            {
                return new JToken[0];
            }
            JToken rows = JObject.Parse(File.ReadAllText(file))["rows"];
            return rows != null ? new System.Collections.Generic.List<JToken>(rows).ToArray() : new JToken[0];
        }

        // GuildRoomRentalInfoRequestPacket: GuildRoomRentalInfoResponsePacket, the own guild room's opened sections (the free
        // ones of GuildRoomRentalSection are open from the start) with what is rented there, then the next section it may open
        void GuildRoomRentalInfo()
        {
            Guild guild = OwnGuild;
            GuildRoomFrame[] frames = new GuildRoomFrame[0];
            int next = 0;
            if (guild != null)
            {
                JToken[] sections = GuildTable("GuildRoomRentalSection");
                lock (Guilds.Lock)
                {
                    foreach (JToken section in sections)
                    {
                        int id = (int)section[0];
                        if ((int)section[1] == 0 && guild.Frames.Find(f => f.Section == id) == null)
                        {
                            guild.Frames.Add(new GuildRoomFrame { Section = id });
                        }
                        else if (next == 0 && guild.Frames.Find(f => f.Section == id) == null)
                        {
                            next = id;
                        }
                    }
                    frames = guild.Frames.ToArray();
                }
            }
            long now = DateTimeOffset.UtcNow.ToUnixTimeSeconds();
            Send(PacketType.PACKET_TYPE_GUILD_ROOM_FARM_RENTAL_INFO, so =>
            {
                so.WriteInt(frames.Length);
                foreach (GuildRoomFrame f in frames)
                {
                    so.WriteInt(f.Section);
                    so.WriteInt(f.Facility);
                    so.WriteInt((int)Math.Max(0, f.RentedUntil - now));
                    so.WriteInt(f.Exp);
                }
                so.WriteInt(next != 0 ? 1 : 0);
                if (next != 0)
                {
                    so.WriteInt(next);
                }
            });
        }
    
        // GuildRoomFacilityEnableRentalRequestPacket: GuildRoomFacilityEnableRentalResponsePacket, the facilities of the served
        // GuildRoomFacility table with the experience the own guild gathered in each (none kept: 0)
        void GuildRoomEnableRental()
        {
            JToken[] facilities = GuildTable("GuildRoomFacility");
            Send(PacketType.PACKET_TYPE_GUILD_ROOM_FACILITY_ENABLE_RENTAL, so =>
            {
                so.WriteInt(facilities.Length);
                foreach (JToken f in facilities)
                {
                    so.WriteInt((int)f[0]);
                    so.WriteInt(0);
                }
            });
        }

        // GuildRoomFacilityRentalRequestPacket (frame, facility, days, new): the leader or a sub-leader rents a facility of the
        // served GuildRoomFacility table into an open frame of the guild room (new) or extends the rental there, for the guild's
        // GP the client reckons (CommonApi.CalculateGuildFacilityRentalGP, its 70 days); GuildRoomFacilityRentalResponsePacket
        // with CONFIRM_BEFORE_ASSIGNMENT when rented
        void GuildRoomRental(BinaryInputStream request)
        {
            int section = request.ReadInt();
            int facility = request.ReadInt();
            int days = request.ReadInt();
            bool setUp = request.ReadBool();
            Guild guild = OwnGuild;
            JToken row = Array.Find(GuildTable("GuildRoomFacility"), r => (int)r[0] == facility);
            ServerApiResult result = ServerApiResult.CONFIRM_BEFORE_ASSIGNMENT;
            lock (Guilds.Lock)
            {
                GuildRoomFrame frame = guild != null ? guild.Frames.Find(f => f.Section == section) : null;
                long now = DateTimeOffset.UtcNow.ToUnixTimeSeconds();
                int gp = row != null ? (int)row[7] * days - (int)((int)row[7] * days * (days / 70.0f)) : 0;
                if (frame == null || row == null || days < (int)row[5] || days > (int)row[6] || (!setUp && frame.Facility != facility))
                {
                    result = ServerApiResult.GAMEAPIRESULT_INVAILD_PARAMETER;
                }
                else if (guild.LeaderNo != Character.No && !guild.Member(Character.No).SubLeader)
                {
                    result = ServerApiResult.GAMEAPIRESULT_INVAILD_STATE;
                }
                else if (guild.Points < gp)
                {
                    result = ServerApiResult.GAMEAPIRESULT_TOO_LOW_MONEY;
                }
                else
                {
                    guild.Points -= gp;
                    frame.RentedUntil = (setUp || frame.RentedUntil < now ? now : frame.RentedUntil) + days * 86400L;
                    frame.Facility = facility;
                }
            }
            m_Server.Log("[game] " + m_Name + " GUILD_ROOM_FACILITY_RENTAL " + facility + " in " + section + " for " + days + " days: " + result);
            Send(PacketType.PACKET_TYPE_GUILD_ROOM_FACILITY_RENTAL, so => so.WriteInt((int)result));
        }

        // GuildRoomFacilityEntryRequestPacket (frame, fix): the facility rented in that frame of the own guild room has a room
        // on the facility's map (GuildRoomFacility field_no), made at the first entry, which the client enters with
        // "mapchange <RoomMapBase + uid>"; GuildRoomFacilityEntryResponsePacket with the room, what grows there and one
        // section of each kind (field, fish, tree, mine) at level 1 without experience
        void GuildRoomFacilityEntry(BinaryInputStream request)
        {
            int section = request.ReadInt();
            request.ReadBool();
            Guild guild = OwnGuild;
            ServerApiResult result = ServerApiResult.GAMEAPIRESULT_INVAILD_PARAMETER;
            long uid = 0;
            GuildRoomPlot[] plots = new GuildRoomPlot[0];
            lock (Guilds.Lock)
            {
                GuildRoomFrame frame = guild != null ? guild.Frames.Find(f => f.Section == section) : null;
                JToken row = frame != null ? Array.Find(GuildTable("GuildRoomFacility"), r => (int)r[0] == frame.Facility) : null;
                if (row != null && frame.RentedUntil > DateTimeOffset.UtcNow.ToUnixTimeSeconds())
                {
                    if (m_Server.FindRoom(frame.RoomUid) == null)
                    {
                        var room = new Room { MapNo = (int)row[3], Mode = (int)PvpRoomMode.Standard, MissionNo = frame.Facility, OwnerNo = guild.LeaderNo,
                            Comment = string.Empty, Password = string.Empty, Name = (string)row[1] };
                        m_Server.AddRoom(room);
                        frame.RoomUid = room.Uid;
                    }
                    uid = frame.RoomUid;
                    plots = frame.Plots.ToArray();
                    result = ServerApiResult.GAMEAPIRESULT_OK;
                }
            }
            m_Server.Log("[game] " + m_Name + " GUILD_ROOM_FACILITY_ENTRY " + section + ": " + result + " room " + uid);
            Send(PacketType.PACKET_TYPE_GUILD_ROOM_FACILITY_ENTRY, so =>
            {
                so.WriteInt((int)result);
                so.WriteLongLong(uid);
                so.WriteInt(plots.Length);
                foreach (GuildRoomPlot p in plots)
                {
                    WritePlot(so, p);
                }
                for (int kind = 1; kind <= 4; kind++)
                {
                    so.WriteInt(uid != 0 ? 1 : 0);
                }
                for (int kind = 1; kind <= 4; kind++)
                {
                    so.WriteInt(0);                    // exp
                    so.WriteInt(1);                    // level
                }
            });
        }

        // GuildRoomFarmPlantSeedPacket (facility, kind, index, seed, its bag item): a seed of the served GuildRoomSeedItemTable of
        // that kind, held in the bag, is planted in an empty section (index below the one section of each kind) of the own
        // guild's rented facility and grows for its harvest time; the seed is used (bag item 0: the seed is bought for its
        // row's cost in gold). GuildRoomFarmPlantSeedResponsePacket
        void GuildRoomPlant(BinaryInputStream request)
        {
            int facility = request.ReadInt();
            int kind = request.ReadInt();
            int index = request.ReadInt();
            int seed = request.ReadInt();
            long uid = request.ReadLongLong();
            Guild guild = OwnGuild;
            JToken row = Array.Find(GuildTable("GuildRoomSeedItemTable"), r => (int)r[0] == seed && (int)r[1] == kind);
            BagItem item = Character != null ? Character.FindItem(uid) : null;
            ServerApiResult result = ServerApiResult.GAMEAPIRESULT_INVAILD_PARAMETER;
            lock (Guilds.Lock)
            {
                GuildRoomFrame frame = guild != null ? guild.Frames.Find(f => f.Facility == facility) : null;
                if (frame != null && row != null && (item != null && item.No == seed || uid == 0 && Character.Money >= (int)row[4]) && index == 0
                    && frame.Plots.Find(p => p.Kind == kind && p.Index == index) == null)
                {
                    string[] time = GrowTime(row).Split(':');
                    if (item != null) Character.Take(item, 1); else Character.Money -= (int)row[4];
                    frame.Plots.Add(new GuildRoomPlot { Kind = kind, Index = index, Seed = seed,
                        Ready = DateTimeOffset.UtcNow.ToUnixTimeSeconds() + int.Parse(time[0]) * 3600 + int.Parse(time[1]) * 60 });
                    result = ServerApiResult.GAMEAPIRESULT_OK;
                }
            }
            m_Server.Log("[game] " + m_Name + " GUILD_ROOM_FARM_PLANT_SEED " + seed + " in " + facility + "/" + kind + "/" + index + ": " + result);
            Send(PacketType.PACKET_TYPE_GUILD_ROOM_FARM_PLANT_SEED, so => so.WriteInt((int)result));
        }

        // GuildRoomFarmSingleGetRequestPacket (facility, kind, index): GuildRoomFarmSingleGetResponsePacket, what grows in that
        // section of the own guild's facility (an empty section: seed 0), the kind's experience and level (0, 1)
        void GuildRoomPlotGet(BinaryInputStream request)
        {
            int facility = request.ReadInt();
            int kind = request.ReadInt();
            int index = request.ReadInt();
            Guild guild = OwnGuild;
            GuildRoomPlot plot = null;
            lock (Guilds.Lock)
            {
                GuildRoomFrame frame = guild != null ? guild.Frames.Find(f => f.Facility == facility) : null;
                plot = frame != null ? frame.Plots.Find(p => p.Kind == kind && p.Index == index) : null;
            }
            Send(PacketType.PACKET_TYPE_GUILD_ROOM_FARM_SINGLE_GET, so =>
            {
                so.WriteInt((int)ServerApiResult.GAMEAPIRESULT_OK);
                WritePlot(so, plot ?? new GuildRoomPlot { Kind = kind, Index = index });
                so.WriteInt(0);
                so.WriteInt(1);
            });
        }

        // a section's GuildRoomFacilityInfo: kind, index, seed, bonus (none), harvest fixed (no), seconds left to grow
        void WritePlot(BinaryOutputStream so, GuildRoomPlot p)
        {
            so.WriteInt(p.Kind);
            so.WriteInt(p.Index);
            so.WriteInt(p.Seed);
            so.WriteInt(0);
            so.WriteBool(false);
            so.WriteInt((int)Math.Max(0, p.Ready - DateTimeOffset.UtcNow.ToUnixTimeSeconds()));
        }

        // GuildRoomMaterialInfoRequestPacket: GuildRoomMaterialInfoResponsePacket, the materials the guild gathered (item, count)
        void GuildRoomMaterialInfo()
        {
            Guild guild = OwnGuild;
            int[][] materials;
            lock (Guilds.Lock)
            {
                materials = guild != null ? guild.Materials.Select(m => new[] { m.Key, m.Value }).ToArray() : new int[0][];
            }
            Send(PacketType.PACKET_TYPE_GUILD_ROOM_MATERIAL_INFO, so =>
            {
                so.WriteInt(materials.Length);
                foreach (int[] m in materials)
                {
                    so.WriteInt(m[0]);
                    so.WriteInt(m[1]);
                }
            });
        }

        // the section of the own guild's facility (the frame it is rented in, its plot; a mine or grove never harvested stands
        // grown as its row of the served GuildRoomSeedItemTable, the first of its kind); called under Guilds.Lock
        GuildRoomPlot Plot(int facility, int kind, int index, out GuildRoomFrame frame)
        {
            Guild guild = OwnGuild;
            frame = guild != null ? guild.Frames.Find(f => f.Facility == facility) : null;
            if (frame == null || index != 0)
            {
                return null;
            }
            GuildRoomPlot plot = frame.Plots.Find(p => p.Kind == kind && p.Index == index);
            JToken row = Array.Find(GuildTable("GuildRoomSeedItemTable"), r => (int)r[1] == kind);
            if (plot == null && (kind == 3 || kind == 4) && row != null)
            {
                plot = new GuildRoomPlot { Kind = kind, Index = index, Seed = (int)row[0] };
                frame.Plots.Add(plot);
            }
            return plot;
        }

        // the item number of a const of the served Consts table (StoneItemID, WoodItemID), 0 without its row
        int ConstItem(string name)
        {
            JToken row = Array.Find(GuildTable("Consts"), r => (string)r[0] == name);
            return row != null ? int.Parse((string)row[1]) : 0;
        }

        // GuildRoomFarmHarvestRequestPacket (facility, kind, index): a grown section yields (once, until it is cleared): a mine 10
        // stone, a grove 10 wood (Consts StoneItemID / WoodItemID), and the seed's lottery of the served GuildRoomItemTable (its
        // lottery_id_field_fish row: each item at its rate, that many). GuildRoomFarmHarvestResponsePacket with what is there
        // to take (harvest index, item, count)
        void GuildRoomHarvest(BinaryInputStream request)
        {
            int facility = request.ReadInt();
            int kind = request.ReadInt();
            int index = request.ReadInt();
            ServerApiResult result = ServerApiResult.GAMEAPIRESULT_INVAILD_PARAMETER;
            int[][] harvest = new int[0][];
            lock (Guilds.Lock)
            {
                GuildRoomFrame frame;
                GuildRoomPlot plot = Plot(facility, kind, index, out frame);
                if (plot != null && plot.Ready <= DateTimeOffset.UtcNow.ToUnixTimeSeconds())
                {
                    if (plot.Harvest == null)
                    {
                        int item = kind == 4 ? ConstItem("StoneItemID") : kind == 3 ? ConstItem("WoodItemID") : 0;
                        plot.Harvest = new System.Collections.Generic.List<int[]>();
                        if (item != 0)
                        {
                            plot.Harvest.Add(new[] { 1, item, 10 });
                        }
                        JToken seed = Array.Find(GuildTable("GuildRoomSeedItemTable"), r => (int)r[0] == plot.Seed);
                        JToken lottery = seed != null ? Array.Find(GuildTable("GuildRoomItemTable"), r => (int)r[0] == (int)seed[6]) : null;
                        for (int i = 0; lottery != null && i < 5; i++)
                        {
                            if ((int)lottery[2 + i * 3] != 0 && Random.Shared.NextDouble() < (double)lottery[3 + i * 3])
                            {
                                plot.Harvest.Add(new[] { plot.Harvest.Count + 1, (int)lottery[2 + i * 3], (int)lottery[4 + i * 3] });
                            }
                        }
                    }
                    harvest = plot.Harvest.ToArray();
                    result = ServerApiResult.GAMEAPIRESULT_OK;
                }
            }
            m_Server.Log("[game] " + m_Name + " GUILD_ROOM_FARM_PLANT_HARVEST " + facility + "/" + kind + "/" + index + ": " + result + ", " + harvest.Length + " yields");
            Send(PacketType.PACKET_TYPE_GUILD_ROOM_FARM_PLANT_HARVEST, so =>
            {
                so.WriteInt((int)result);
                so.WriteInt(harvest.Length);
                foreach (int[] h in harvest)
                {
                    so.WriteInt(h[0]);
                    so.WriteInt(h[1]);
                    so.WriteInt(h[2]);
                }
                so.WriteInt(0);                        // bonus
            });
        }

        // GuildRoomFarmHarvestGainRequestPacket (facility, kind, index, harvest index, take, into the bag, count): count of a
        // yield is taken (stone and wood into the guild's materials, another item into the bag) or thrown away (not take);
        // GuildRoomFarmHarvestGainResponsePacket
        void GuildRoomHarvestGain(BinaryInputStream request)
        {
            int facility = request.ReadInt();
            int kind = request.ReadInt();
            int index = request.ReadInt();
            int harvestIndex = request.ReadInt();
            bool take = request.ReadBool();
            request.ReadBool();                        // into the bag (else the warehouse: this server puts it into the bag)
            int count = request.ReadInt();
            ServerApiResult result = ServerApiResult.GAMEAPIRESULT_INVAILD_PARAMETER;
            lock (Guilds.Lock)
            {
                GuildRoomFrame frame;
                GuildRoomPlot plot = Plot(facility, kind, index, out frame);
                int[] got = plot != null && plot.Harvest != null ? plot.Harvest.Find(h => h[0] == harvestIndex) : null;
                if (got != null && count > 0 && count <= got[2])
                {
                    if (take && (got[1] == ConstItem("StoneItemID") || got[1] == ConstItem("WoodItemID")))
                    {
                        int held;
                        OwnGuild.Materials.TryGetValue(got[1], out held);
                        OwnGuild.Materials[got[1]] = held + count;
                    }
                    else if (take)
                    {
                        Character.Give(got[1], count);
                    }
                    got[2] -= count;
                    if (got[2] == 0)
                    {
                        plot.Harvest.Remove(got);
                    }
                    result = ServerApiResult.GAMEAPIRESULT_OK;
                }
            }
            m_Server.Log("[game] " + m_Name + " GUILD_ROOM_FARM_PLANT_HARVEST_GAIN " + facility + "/" + kind + "/" + index + " " + (take ? "take " : "throw ") + count + ": " + result);
            Send(PacketType.PACKET_TYPE_GUILD_ROOM_FARM_PLANT_HARVEST_GAIN, so => so.WriteInt((int)result));
        }

        // GuildRoomFarmHarvestClearRequestPacket (facility, kind, index): the harvest of a section ends (what was not taken is
        // lost): a mine or grove grows again for its row's harvest time, a field or fishing spot is empty;
        // GuildRoomFarmHarvestClearResponsePacket
        void GuildRoomHarvestClear(BinaryInputStream request)
        {
            int facility = request.ReadInt();
            int kind = request.ReadInt();
            int index = request.ReadInt();
            ServerApiResult result = ServerApiResult.GAMEAPIRESULT_INVAILD_PARAMETER;
            lock (Guilds.Lock)
            {
                GuildRoomFrame frame;
                GuildRoomPlot plot = Plot(facility, kind, index, out frame);
                JToken row = plot != null ? Array.Find(GuildTable("GuildRoomSeedItemTable"), r => (int)r[0] == plot.Seed) : null;
                if (plot != null && plot.Harvest != null)
                {
                    if (kind == 3 || kind == 4)
                    {
                        string[] time = row != null ? ((string)row[2]).Split(':') : new[] { "0", "0" };
                        plot.Ready = DateTimeOffset.UtcNow.ToUnixTimeSeconds() + int.Parse(time[0]) * 3600 + int.Parse(time[1]) * 60;
                        plot.Harvest = null;
                    }
                    else
                    {
                        frame.Plots.Remove(plot);
                    }
                    result = ServerApiResult.GAMEAPIRESULT_OK;
                }
            }
            Send(PacketType.PACKET_TYPE_GUILD_ROOM_FARM_HARVEST_CLEAR, so => so.WriteInt((int)result));
        }
        // MyRoomChangeLayoutRequestPacket (unique number, change type, direction, parent, placement no, x, y): a piece of the
        // furniture garage is placed in the room (MoveToRoom), moved there (RoomToRoom) or put back (MoveToGarage);
        // MyRoomChangeLayoutResponsePacket
        void MyRoomChangeLayout(BinaryInputStream request)
        {
            long uid = request.ReadLongLong();
            var change = (MyRoomLayoutChangeType)request.ReadInt();
            var piece = new MyRoomPiece { Direction = request.ReadInt(), ParentUid = request.ReadLongLong(), PlacementNo = request.ReadInt(), X = request.ReadInt(), Y = request.ReadInt() };
            bool moved = Character != null && MovePiece(uid, piece, change == MyRoomLayoutChangeType.MoveToGarage, Character.Furniture, Character.MyRoomLayout);
            Send(PacketType.PACKET_TYPE_MYROOM_CHANGE_LAYOUT, so => so.WriteInt((int)(moved ? ServerApiResult.GAMEAPIRESULT_OK : ServerApiResult.IllegalRequest)));
        }

        // moves the piece uid (from the garage or where it stands in the room) back into the garage or to piece's place in
        // the room; false when neither holds it
        static bool MovePiece(long uid, MyRoomPiece piece, bool toGarage, System.Collections.Generic.List<BagItem> garage, System.Collections.Generic.List<MyRoomPiece> layout)
        {
            MyRoomPiece placed = layout.Find(p => p.Item.Uid == uid);
            piece.Item = placed != null ? placed.Item : garage.Find(f => f.Uid == uid);
            if (piece.Item == null) return false;
            garage.Remove(piece.Item);
            layout.Remove(placed);
            if (toGarage)
            {
                garage.Add(piece.Item);
            }
            else
            {
                layout.Add(piece);
            }
            return true;
        }

        // the pieces placed in a character's room, as MyRoomGetLayoutInfoResponsePacket reads them (after its count)
        static void WriteMyRoomLayout(BinaryOutputStream so, Character owner)
        {
            var pieces = owner != null ? owner.MyRoomLayout : new System.Collections.Generic.List<MyRoomPiece>();
            so.WriteInt(pieces.Count);
            foreach (MyRoomPiece p in pieces)
            {
                so.WriteLongLong(p.Item.Uid);
                so.WriteInt(p.Direction);
                so.WriteLongLong(p.ParentUid);
                so.WriteInt(p.PlacementNo);
                so.WriteInt(p.Item.No);
                so.WriteInt(p.X);
                so.WriteInt(p.Y);
            }
        }
        // GuildRoomHouseLayoutChangeRequestPacket (unique number, change type, position, direction, parent, attach point,
        // position 1, 2): a piece of the guild's garage is placed in the guild room (1), moved there (2) or put back (0);
        // the result int
        void GuildRoomHouseLayoutChange(BinaryInputStream request)
        {
            long uid = request.ReadLongLong();
            int change = request.ReadInt();
            request.ReadJavaFloat();
            request.ReadJavaFloat();
            request.ReadJavaFloat();
            var piece = new MyRoomPiece { Direction = request.ReadInt(), ParentUid = request.ReadLongLong(), PlacementNo = request.ReadInt(), X = request.ReadInt(), Y = request.ReadInt() };
            Guild guild = OwnGuild;
            bool moved = guild != null && MovePiece(uid, piece, change == 0, guild.Furniture, guild.RoomLayout);
            Send(PacketType.PACKET_TYPE_GUILD_ROOM_HOUSE_LAYOUT_CHANGE, so => so.WriteInt((int)(moved ? ServerApiResult.GAMEAPIRESULT_OK : ServerApiResult.IllegalRequest)));
        }

        // the pieces placed in a guild's room, as GuildRoomHouseLayoutGetResponsePacket reads them
        static void WriteGuildRoomLayout(BinaryOutputStream so, Guild guild)
        {
            var pieces = guild != null ? guild.RoomLayout : new System.Collections.Generic.List<MyRoomPiece>();
            so.WriteInt(pieces.Count);
            foreach (MyRoomPiece p in pieces)
            {
                so.WriteLongLong(p.Item.Uid);
                so.WriteInt(p.Item.No);
                so.WriteJavaFloat(0f);
                so.WriteJavaFloat(0f);
                so.WriteJavaFloat(0f);
                so.WriteInt(p.Direction);
                so.WriteLongLong(p.ParentUid);
                so.WriteInt(p.PlacementNo);
                so.WriteInt(p.X);
                so.WriteInt(p.Y);
            }
        }

        // the my room's workshop (furniture creation), from the character's state: MyRoomGetCreateInfo / GetDeliveryInfo /
        // DeliveryItem / StartCreate / ReceiveCreateItem of the MyRoomRecipe rows, and the furniture shop (PurchaseFurniture);
        // false for any other request
        bool MyRoomWorkshop(PacketType type, BinaryInputStream request)
        {
            long now = DateTimeOffset.UtcNow.ToUnixTimeSeconds();
            ServerApiResult result = ServerApiResult.IllegalRequest;
            switch (type)
            {
                case PacketType.PACKET_TYPE_MYROOM_GET_CREATE_INFO:
                    // MyRoomGetCreateInfoResponsePacket: the slots in use (slot, recipe, seconds left), then the free slots
                    Send(type, so =>
                    {
                        so.WriteInt((int)ServerApiResult.GAMEAPIRESULT_OK);
                        so.WriteInt(Character.Workshop.Count);
                        foreach (WorkshopSlot made in Character.Workshop)
                        {
                            so.WriteInt(made.Slot);
                            so.WriteInt(made.Recipe);
                            so.WriteInt((int)Math.Max(0, made.Started + (long)((float)RecipeRow(made.Recipe)[14] * 3600) - now));
                        }
                        int[] free = Enumerable.Range(0, WorkshopSlots).Where(i => !Character.Workshop.Any(w => w.Slot == i)).ToArray();
                        so.WriteInt(free.Length);
                        Array.ForEach(free, so.WriteInt);
                    });
                    return true;
                case PacketType.PACKET_TYPE_MYROOM_GET_DELIVERY_INFO:
                    // MyRoomGetDeliveryInfoResponsePacket: the materials delivered to each recipe (one count a material)
                    Send(type, so =>
                    {
                        so.WriteInt((int)ServerApiResult.GAMEAPIRESULT_OK);
                        so.WriteInt(Character.RecipeDeliveries.Count);
                        foreach (var delivered in Character.RecipeDeliveries)
                        {
                            so.WriteInt(delivered.Key);
                            so.WriteInt(delivered.Value.Length);
                            Array.ForEach(delivered.Value, so.WriteInt);
                        }
                    });
                    return true;
                case PacketType.PACKET_TYPE_MYROOM_DELIVERY_ITEM:
                    // MyRoomDeliveryItemRequestPacket (recipe, n, n x (unique number, count)): bag items given to a recipe's
                    // materials; one that is no material of it, or more than held, is refused
                    int recipeNo = request.ReadInt();
                    int n = request.ReadInt();
                    JToken recipe = RecipeRow(recipeNo);
                    result = recipe != null ? ServerApiResult.GAMEAPIRESULT_OK : result;
                    for (int i = 0; i < n; i++)
                    {
                        BagItem item = Character.FindItem(request.ReadLongLong());
                        int count = request.ReadInt();
                        int material = recipe == null || item == null ? -1 : Enumerable.Range(0, 4).FirstOrDefault(m => (int)recipe[5 + m * 2] == item.No, -1);
                        if (material < 0 || item.Count < count) { result = ServerApiResult.IllegalRequest; continue; }
                        Character.Take(item, count);
                        if (!Character.RecipeDeliveries.ContainsKey(recipeNo)) Character.RecipeDeliveries[recipeNo] = new int[4];
                        Character.RecipeDeliveries[recipeNo][material] += count;
                    }
                    Send(type, so => so.WriteInt((int)result));
                    return true;
                case PacketType.PACKET_TYPE_MYROOM_START_CREATE:
                    // MyRoomStartCreateRequestPacket (recipe, slot): a free slot starts the recipe once its materials are
                    // delivered, for its cost in gold; the delivered materials are used up
                    recipeNo = request.ReadInt();
                    int slot = request.ReadInt();
                    recipe = RecipeRow(recipeNo);
                    int[] given;
                    Character.RecipeDeliveries.TryGetValue(recipeNo, out given);
                    if (recipe == null || slot < 0 || slot >= WorkshopSlots || Character.Workshop.Any(w => w.Slot == slot)
                        || Enumerable.Range(0, 4).Any(m => (given != null ? given[m] : 0) < (int)recipe[6 + m * 2]))
                    {
                        result = ServerApiResult.IllegalRequest;
                    }
                    else if (Character.Money < (int)recipe[15])
                    {
                        result = ServerApiResult.GAMEAPIRESULT_TOO_LOW_MONEY;
                    }
                    else
                    {
                        Character.Money -= (int)recipe[15];
                        Character.RecipeDeliveries.Remove(recipeNo);
                        Character.Workshop.Add(new WorkshopSlot { Slot = slot, Recipe = recipeNo, Started = now });
                        result = ServerApiResult.GAMEAPIRESULT_OK;
                    }
                    Send(type, so => so.WriteInt((int)result));
                    return true;
                case PacketType.PACKET_TYPE_MYROOM_RECEIVE_CREATE_ITEM:
                    // MyRoomReceiveCreateItemRequestpacket (slot): a piece whose making time is over goes into the furniture garage
                    slot = request.ReadInt();
                    WorkshopSlot done = Character.Workshop.Find(w => w.Slot == slot);
                    recipe = done != null ? RecipeRow(done.Recipe) : null;
                    if (recipe != null && done.Started + (long)((float)recipe[14] * 3600) <= now)
                    {
                        Character.Workshop.Remove(done);
                        Character.Furniture.Add(new BagItem { Uid = DateTime.UtcNow.Ticks, No = (int)recipe[13], Count = 1 });
                        result = ServerApiResult.GAMEAPIRESULT_OK;
                    }
                    Send(type, so => so.WriteInt((int)result));
                    return true;
                case PacketType.PACKET_TYPE_MYROOM_REDUCE_TIME: MyRoomReduceTime(request); return true;
                case PacketType.PACKET_TYPE_MYROOM_PURCHASE_FURNITURE:
                    // MyRoomPurchaseFurniureRequestPacket (product, count): a MyRoomShopItem product bought for its
                    // purchase_price in gold goes into the furniture garage
                    int product = request.ReadInt();
                    int bought = request.ReadInt();
                    JToken sale = Array.Find(GuildTable("MyRoomShopItem"), r => (int)r[3] == product);
                    result = sale == null || bought < 1 ? ServerApiResult.IllegalRequest
                        : Character.Money < (int)sale[2] * bought ? ServerApiResult.GAMEAPIRESULT_TOO_LOW_MONEY : ServerApiResult.GAMEAPIRESULT_OK;
                    if (result == ServerApiResult.GAMEAPIRESULT_OK)
                    {
                        Character.Money -= (int)sale[2] * bought;
                        for (int i = 0; i < bought; i++)
                        {
                            Character.Furniture.Add(new BagItem { Uid = DateTime.UtcNow.Ticks + i, No = (int)sale[1], Count = 1 });
                        }
                    }
                    Send(type, so => so.WriteInt((int)result));
                    return true;
                default:
                    return false;
            }
        }

        // the workshop's slots (GuildRoomHouseSlot has no rows for a my room: one)
        const int WorkshopSlots = 1;

        // the MyRoomRecipe row of a recipe: id, category, housing level, key item, its count, 4 x (material, count), the
        // piece made, hours, cost, exp
        JToken RecipeRow(int recipeNo)
        {
            return Array.Find(GuildTable("MyRoomRecipe"), r => (int)r[0] == recipeNo);
        }

        // the time a row of the served GuildRoomSeedItemTable takes to grow ("h:mm"): a fishing spot's bait waits for the fish_time
        // of its lottery_id_field_fish row of GuildRoomItemTable, as the client reads it; the other kinds grow for their harvest_time
        string GrowTime(JToken seed)
        {
            JToken lottery = (int)seed[1] == 2 ? Array.Find(GuildTable("GuildRoomItemTable"), r => (int)r[0] == (int)seed[6]) : null;
            return lottery != null ? (string)lottery[17] : (string)seed[2];
        }

        // the GuildRankUp row of the step from the guild's level to the next (guild lv, members needed, skills to have learnt
        // "no;no", guild points the step costs, the check's wording, the skills it releases, the result's wording), or null
        JToken GuildRankUpRow(Guild guild)
        {
            return guild != null ? Array.Find(GuildTable("GuildRankUp"), r => (int)r[0] == guild.Level) : null;
        }

        // the skills of a GuildRankUp row's list ("1801;1901")
        static int[] GuildRankUpSkills(JToken row)
        {
            return ((string)row[2]).Split(new[] { ';' }, StringSplitOptions.RemoveEmptyEntries).Select(int.Parse).ToArray();
        }

        // whether the guild meets the row's conditions: its members, its skills learnt and the points the step costs
        static bool GuildRankUpMet(Guild guild, JToken row)
        {
            return guild.Members.Count >= (int)row[1] && GuildRankUpSkills(row).All(guild.Skills.Contains) && guild.Points >= long.Parse((string)row[3]);
        }

        // GuildLevelUpCheckRequest: GuildLevelUpCheckResponse, the conditions of the own guild's next level (its GuildRankUp
        // row): the skills to learn, then the members, each with the check's wording; OK when they are met, a guild at its
        // last level (no row) gets none
        void GuildLevelUpCheck()
        {
            Guild guild = OwnGuild;
            ServerApiResult result;
            int[] skills;
            int members;
            string title;
            int learnt;
            lock (Guilds.Lock)
            {
                JToken row = GuildRankUpRow(guild);
                result = row == null ? ServerApiResult.GUILD_LV_MAX : GuildRankUpMet(guild, row) ? ServerApiResult.GAMEAPIRESULT_OK : ServerApiResult.GAMEAPIRESULT_NOT_CLEAR_GUILD_LVUP;
                skills = row != null ? GuildRankUpSkills(row) : new int[0];
                members = row != null ? (int)row[1] : 0;
                title = row != null ? (string)row[4] : string.Empty;
                learnt = row != null ? skills.Count(guild.Skills.Contains) : 0;
            }
            Send(PacketType.PACKET_TYPE_GUILD_LEVEL_UP_CHECK, so =>
            {
                so.WriteInt((int)result);
                so.WriteByte(title.Length > 0 ? 2 : 0);
                if (title.Length == 0)
                {
                    return;
                }
                so.WriteByte((int)GuildLevelUpCondType.SKILL_LEARN);
                so.WriteInt(skills.Length);
                foreach (int no in skills)
                {
                    so.WriteInt(no);
                }
                so.WriteByte(learnt);
                so.WriteStdString(title, false);
                so.WriteByte((int)GuildLevelUpCondType.MEMBER);
                so.WriteShort(members);
                so.WriteStdString(title, false);
            });
        }

        // command "GuildLevelUp": the leader or a sub-leader raises the own guild a level once the GuildRankUp row's conditions
        // are met, paying the row's points (GUILD_LV_MAX at the last level)
        void GuildLevelUp(string command)
        {
            Guild guild = OwnGuild;
            ServerApiResult result;
            lock (Guilds.Lock)
            {
                JToken row = GuildRankUpRow(guild);
                GuildMember member = guild != null ? guild.Member(Character.No) : null;
                if (guild == null)
                {
                    result = ServerApiResult.GUILD_NOT_BELONGING;
                }
                else if (row == null)
                {
                    result = ServerApiResult.GUILD_LV_MAX;
                }
                else if (guild.LeaderNo != Character.No && !member.SubLeader)
                {
                    result = ServerApiResult.GAMEAPIRESULT_INVAILD_STATE;
                }
                else if (!GuildRankUpMet(guild, row))
                {
                    result = ServerApiResult.GAMEAPIRESULT_NOT_CLEAR_GUILD_LVUP;
                }
                else
                {
                    guild.Points -= long.Parse((string)row[3]);
                    guild.Level++;
                    result = ServerApiResult.GAMEAPIRESULT_OK;
                }
            }
            m_Server.Log("[game] " + m_Name + " GuildLevelUp: " + result);
            SendCommand(command, ((int)result).ToString());
        }

        // MyRoomChangeTypeRequestPacket (room type): MyRoomChangeTypeResponsePacket. The character moves into a room it holds
        // beside the one it lives in (MYROOM_OPEN), which it keeps; one it does not hold is refused
        void MyRoomChangeType(BinaryInputStream request)
        {
            int roomType = request.ReadInt();
            ServerApiResult result = Character != null && Character.MyRoomsBought.Remove(roomType) ? ServerApiResult.GAMEAPIRESULT_OK : ServerApiResult.API_NO_ITEM;
            if (result == ServerApiResult.GAMEAPIRESULT_OK)
            {
                Character.MyRoomsBought.Add(Character.MyRoomType);
                Character.MyRoomType = roomType;
            }
            m_Server.Log("[game] " + m_Name + " MYROOM_CHANGE_TYPE " + roomType + ": " + result);
            Send(PacketType.PACKET_TYPE_MYROOM_CHANGE_TYPE, so => so.WriteInt((int)result));
        }
    }
}
