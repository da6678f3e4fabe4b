// Stand-in for the game's servers: the requests and commands of the PvP / WvW, quest & event jobs (GameSession's hooks).
using System;
using System.Collections.Generic;
using System.Linq;

namespace GameServer
{
    public partial class GameSession
    {
        partial void HandlePvpQuests(PacketType type, BinaryInputStream request, ref bool handled)
        {
            if (handled)
            {
                return;
            }
            handled = true;
            switch (type)
            {
                case PacketType.PACKET_TYPE_PVP_RESERVE_ROOM: PvpReserveRoom(request); break;
                case PacketType.PACKET_TYPE_EXTRA_LOGIN_BONUS_GET:
                    // ExtraLoginBonusResponsePacket (message, result) at a login from the title: no extra login bonus is held (its
                    // message would come with NotZero), so none is told
                    Send(type, so =>
                    {
                        so.WriteStdString(string.Empty);
                        so.WriteInt((int)ServerApiResult.GAMEAPIRESULT_OK);
                    });
                    break;
                case PacketType.PACKET_TYPE_PVP_CANCEL_ROOM: PvpCancelRoom(request); break;
                case PacketType.PACKET_TYPE_PVP_TOTAL_RANKING: PvpTotalRanking(request); break;
                case PacketType.PACKET_TYPE_LEAGUE_INIT:
                    // LeagueDataInitRequest: LeagueDataInitResponse, the character takes part in the league
                    Send(type, so => so.WriteInt((int)ServerApiResult.GAMEAPIRESULT_OK));
                    break;
                case PacketType.PACKET_TYPE_LEAGUE_GET_STATUS: LeagueStatus(request); break;
                case PacketType.PACKET_TYPE_LEAGUE_GET_RESULT: LeagueResult(request); break;
                case PacketType.PACKET_TYPE_LEAGUE_PVP_RANKING: LeagueRanking(request); break;
                case PacketType.PACKET_TYPE_LEAGUE_ENTRY_START: LeagueEntry(request); break;
                case PacketType.PACKET_TYPE_LEAGUE_MATCHING_INFO: LeagueMatchingInfo(); break;
                case PacketType.PACKET_TYPE_LEAGUE_ENTRY_CANCEL:
                    // LeagueEntryCancelResponse: the entry is taken back
                    Character.LeagueEntryRule = -1;
                    Send(type, so => so.WriteInt((int)ServerApiResult.NORMAL));
                    break;
                case PacketType.PACKET_TYPE_OFFICIAL_PVP_TEAM_ENTRY:
                    // OfficialPvPTeamEntryRequestPacket (team name, tournament): OffisialPvPMakeTeamResponse; the character
                    // makes its team of the tournament (its own number is the team's), answered with the value OfficialPvMenu's
                    // entry takes for made (InternalServerError; every other value is its refusal)
                    string teamName = request.ReadStdString();
                    Character.OfficialPvTeams[request.ReadInt()] = teamName;
                    Send(type, so => so.WriteInt((int)ServerApiResult.InternalServerError));
                    break;
                case PacketType.PACKET_TYPE_OFFICIAL_PVP_GET_TEAM_INFO: OfficialPvTeamInfo(request); break;
                case PacketType.PACKET_TYPE_SIEGE_REC_APP_ANS:
                    // SiegeRecAppAnsResponse: the answer to the guild's application to an alliance; it applied to none
                    Send(type, so => { so.WriteStdString(""); so.WriteInt(0); });
                    break;
                case PacketType.PACKET_TYPE_SIEGE_GET_APP_LIST:
                    // SiegeGetAppListResponse: the guilds applying to the character's alliance; no other guild applies here
                    Send(type, so => so.WriteByte(0));
                    break;
                case PacketType.PACKET_TYPE_SIEGE_GET_ALLIANCE_GUILD: SiegeAllianceGuilds(request); break;
                case PacketType.PACKET_TYPE_DEFENSE_INIT:
                    // DefenseDataInitRequest: DefenseDataInitResponse, the character takes part in the defense battles
                    Send(type, so => so.WriteInt((int)ServerApiResult.GAMEAPIRESULT_OK));
                    break;
                case PacketType.PACKET_TYPE_DEFENSE_GET_STATUS: DefenseStatus(); break;
                case PacketType.PACKET_TYPE_DEFENSE_STAMINA_RECOVER_ITEM_USE: DefenseStaminaRecover(request); break;
                case PacketType.PACKET_TYPE_DEFENSE_RANKING: DefenseRanking(request); break;
                case PacketType.PACKET_TYPE_DEFENSE_RESULT: DefenseResult(); break;
                case PacketType.PACKET_TYPE_WORLDOVER_INFO_GET:
                    // WorldOverInfoGetResponse: OK, and the character's copy on the WvW world when it has one (its number,
                    // force, field, force changes left)
                    Send(type, so =>
                    {
                        so.WriteInt((int)ServerApiResult.GAMEAPIRESULT_OK);
                        so.WriteBool(Character.WvWForce != 0);
                        if (Character.WvWForce == 0) return;
                        so.WriteInt(Character.No);
                        so.WriteInt(Character.WvWForce);
                        so.WriteInt((Character.WvWCopy ?? Character).FieldNo);
                        so.WriteByte(1);
                    });
                    break;
                case PacketType.PACKET_TYPE_WORLDOVER_COPY2:
                    // WorldOverCopy2Request (the copy's preparation): OK
                    Send(type, so => so.WriteInt((int)ServerApiResult.GAMEAPIRESULT_OK));
                    break;
                case PacketType.PACKET_TYPE_WORLDOVER_COPY: WorldOverCopy(request); break;
                case PacketType.PACKET_TYPE_WORLDOVER_INFO_SET: WorldOverInfoSet(request); break;
                case PacketType.PACKET_TYPE_WVW_GET_RANK_INFO: WvWRankInfo(); break;
                case PacketType.PACKET_TYPE_WVW_REGISTER_RANK_INFO: WvWRegisterRank(request); break;
                case PacketType.PACKET_TYPE_WVW_GET_AREA_INFO:
                    // WvWGetAreaInfoResponse: the WvW world's fields (WvWfield.json) and the force holding each (WvWHolder)
                    var areas = m_Server.Table("WvWfield");
                    Send(type, so =>
                    {
                        so.WriteShort(areas.Count);
                        foreach (var area in areas) { so.WriteInt((int)area["field_no"]); so.WriteInt(WvWHolder((int)area["field_no"])); so.WriteInt(0); }
                    });
                    ShowWvWObjects();
                    break;
                case PacketType.PACKET_TYPE_WVW_OBJECT_MENU_INFO_GET: WvWObjectMenuInfo(); break;
                case PacketType.PACKET_TYPE_WVW_CHARGE: WvWCharge(request); break;
                case PacketType.PACKET_TYPE_WVW_OBJECT_HEAL: WvWObjectHeal(request); break;
                case PacketType.PACKET_TYPE_WVW_OBJECT_ADD_STATUS: WvWObjectAddMhp(request); break;
                case PacketType.PACKET_TYPE_WVW_OBJECT_ADD_STATUS2: WvWObjectAddDefMdef(request); break;
                case PacketType.PACKET_TYPE_WVW_TRANSPORT_FIELD: WvWTransportField(request); break;
                case PacketType.PACKET_TYPE_WVW_GET_INTO_WEAPON: WvWGetIntoWeapon(request); break;
                case PacketType.PACKET_TYPE_WVW_RETURN_LOBBY: WvWReturnLobby(); break;
                case PacketType.PACKET_TYPE_WVW_CREATE_WEAPON: WvWCreateWeapon(request); break;
                case PacketType.PACKET_TYPE_WVW_GET_OUT_WEAPON: WvWGetOutWeapon(); break;
                case PacketType.PACKET_TYPE_WVW_GET_FORCE_INFO: WvWForceInfo(); break;
                case PacketType.PACKET_TYPE_WVW_GET_FIELD_INFO:
                    // WvWGetFieldInfoResponse: the WvW field with no players counted in its forces, and no objects damaged
                    Send(type, so => { so.WriteInt(1); so.WriteInt(WvWFieldNo); so.WriteInt(0); so.WriteInt(0); so.WriteInt(0); });
                    break;
                case PacketType.PACKET_TYPE_QUEST_FINISH: QuestFinish(request); break;
                case PacketType.PACKET_TYPE_QUEST_CLEAR_RESERVE: QuestClearReserve(request); break;
                case PacketType.PACKET_TYPE_QUEST_RANDOM_AUTO_ACCEPT: QuestRandomAutoAccept(request); break;
                case PacketType.PACKET_TYPE_MISSION_TOTAL_RANKING: MissionTotalRanking(request); break;
                case PacketType.PACKET_TYPE_EVERYDAYLOGIN_INFO: EverydayLoginInfo(); break;
                case PacketType.PACKET_TYPE_GET_CAMPAIGN_LIST: CampaignList(request); break;
                case PacketType.PACKET_TYPE_APPLY_CAMPAIGN:
                    // ApplyCampaignRequestPacket (campaign): ApplyCampaignResponsePacket OK once for a campaign of
                    // Campaign.json held now
                    int campaign = request.ReadInt();
                    bool held = m_Server.Table("Campaign").Exists(r => (int)r["id"] == campaign && Held(r, "startDate", "endDate"));
                    bool applies = held && Character.AppliedCampaigns.Add(campaign);
                    Send(type, so => so.WriteInt((int)(applies ? ServerApiResult.GAMEAPIRESULT_OK : ServerApiResult.GAMEAPIRESULT_INVAILD_PARAMETER)));
                    break;
                case PacketType.PACKET_TYPE_VIRTUAL_CURRENCY_LIST: VirtualCurrencyList(request); break;
                case PacketType.PACKET_TYPE_VIRTUAL_CURRENCY_REGISTERED_ADDRESS:
                    // RegisteredAddressVirtualCurrencyResponsePacket: the address the character registered ("" before)
                    Send(type, so => { so.WriteInt((int)ServerApiResult.GAMEAPIRESULT_OK); so.WriteStdString(Character.UnitCampaignAddress, true); });
                    break;
                case PacketType.PACKET_TYPE_VIRTUAL_CURRENCY_ADDRESS:
                    // AddressVirtualCurrencyRequestPacket (address): AddressVirtualCurrencyResponsePacket OK, the address kept for the
                    // character's applications; INVAILD_PARAMETER for none
                    string address = request.ReadStdString(false);
                    if (address.Length > 0) Character.UnitCampaignAddress = address;
                    Send(type, so => so.WriteInt((int)(address.Length > 0 ? ServerApiResult.GAMEAPIRESULT_OK : ServerApiResult.GAMEAPIRESULT_INVAILD_PARAMETER)));
                    break;
                case PacketType.PACKET_TYPE_VIRTUAL_CURRENCY_APPLY: VirtualCurrencyApply(request); break;
                case PacketType.PACKET_TYPE_DEBUGCOMMAND: DebugCommand(request); break;
                default: handled = false; break;
            }
        }

        // EverydayLoginNotifyResponsePacket, unasked at the character's first login of the day on its home world (MOBFIELDIN of
        // a login), which counts the login (in a row, in all): the daily bonus of the day in the row of daily bonuses
        // (LOGIN_BONUS_GET gives it)
        void EverydayLoginNotify(Character c)
        {
            DateTime today = DateTime.Today;
            if (InWvWWorld || c.LastLoginDay == today) return;
            c.LoginDaysInRow = c.LastLoginDay == today.AddDays(-1) ? c.LoginDaysInRow + 1 : 1;
            c.LoginDays++;
            c.LastLoginDay = today;
            int due = DailyBonusOfToday(c);
            Send(PacketType.PACKET_TYPE_EVERYDAYLOGIN_NOTIFY, so => so.WriteInt(due));
        }

        // the place of today's daily bonus in the character's row of daily bonuses (a day missed starts a new row)
        static int DailyBonusOfToday(Character c)
        {
            DateTime today = DateTime.Today;
            return c.LastBonusDay == today ? c.DailyBonusesInRow : c.LastBonusDay == today.AddDays(-1) ? c.DailyBonusesInRow + 1 : 1;
        }

        // EverydayLoginGetInfo: the daily bonuses gained in a row and the logins in a row, the total bonuses gained and the logins
        // in all
        void EverydayLoginInfo()
        {
            Character c = Character;
            Send(PacketType.PACKET_TYPE_EVERYDAYLOGIN_INFO, so =>
            {
                so.WriteInt(c.DailyBonusesInRow);
                so.WriteInt(c.LoginDaysInRow);
                so.WriteInt(c.TotalBonuses);
                so.WriteInt(c.LoginDays);
            });
        }

        // LoginBonusGetResponsePacket, daily then total bonus (given?, sent to the mail box?, gained in a row / in all, logins in a
        // row / in all): once a day the character gains the daily bonus, the item of Consts EverydayLoginBonusItem<day of the
        // row of seven>, and a total bonus, whose day of LoginBonuss.json (counted again after its last day) gives its item
        // (of the second cycle after the first) where it has a row; both go into the bag (on the home world: the copy on the WvW
        // world gains none). The rows' shop coins are the paid shop's, which this server does not hold.
        void LoginBonusGet()
        {
            Character c = Character;
            bool daily = c != null && !InWvWWorld && c.LastBonusDay != DateTime.Today, total = false;
            if (daily)
            {
                c.DailyBonusesInRow = DailyBonusOfToday(c);
                int day = (c.DailyBonusesInRow - 1) % 7 + 1;
                var item = m_Server.Table("Consts").Find(r => (string)r["const_name"] == "EverydayLoginBonusItem" + day);
                if (item != null) c.Give(int.Parse((string)item["value0"]), 1);
                c.TotalBonuses++;
                var rows = m_Server.Table("LoginBonuss");
                int finalDay = rows.Count > 0 ? rows.Max(r => (int)r["day"]) : 360;
                var row = rows.Find(r => (int)r["day"] == (c.TotalBonuses - 1) % finalDay + 1);
                string cycle = c.TotalBonuses > finalDay ? "_2nd" : string.Empty;
                total = row != null;
                if (total && (int)row["item_no" + cycle] != 0) c.Give((int)row["item_no" + cycle], (int)row["item_num" + cycle]);
                c.LastBonusDay = DateTime.Today;       // the day's bonus counted as given once it is in the bag
                m_Server.Log("[game] " + m_Name + " login bonus of " + c.Name + ": daily " + c.DailyBonusesInRow + " in a row, total " + c.TotalBonuses + (total ? " (a total bonus)" : string.Empty));
            }
            Send(PacketType.PACKET_TYPE_LOGIN_BONUS_GET, so =>
            {
                so.WriteBool(daily);
                so.WriteBool(false);
                so.WriteInt(c != null ? c.DailyBonusesInRow : 0);
                so.WriteInt(c != null ? c.LoginDaysInRow : 0);
                so.WriteBool(total);
                so.WriteBool(false);
                so.WriteInt(c != null ? c.TotalBonuses : 0);
                so.WriteInt(c != null ? c.LoginDays : 0);
            });
        }

        // DebugCommandRequestPacket (command, arguments): the developer's commands the client sends (CommonApi.CheatChangeMoney,
        // CheatGetItem) change the character and are answered as a command of that name with the result: cheatMoney (money):
        // the character's money becomes it; cheatItem (item, count): the items go into the bag, the count held is told.
        // summonghost (the debug menu's, which waits for no answer) calls up a ghost (Monsters.json "ghost") at random within
        // GhostReach m of the character, in its field. Others and bad arguments are refused.
        void DebugCommand(BinaryInputStream request)
        {
            string command = request.ReadStdString(false);
            string[] args = request.ReadStdString(true).Split(' ');
            int first, second;
            bool valid = int.TryParse(args[0], out first);
            if (command == "cheatMoney" && valid && first >= 0)
            {
                Character.Money = first;
                SendCommand(command, Character.Money.ToString());
            }
            else if ((command == "evalSkillScript" || command == "evalDamagedSkillScript") && valid && args.Length > 4 && Seat != 0)
            {
                EvalSkillScript(args);
            }
            else if (command == "summonghost" && Seat != 0 && m_Server.Table("Monsters").Exists(r => (string)r["monster_name"] == "ghost"))
            {
                var random = new Random();
                float[] at = (float[])Character.Position.Clone();
                at[0] += (float)(random.NextDouble() * 2 - 1) * GhostReach;
                at[2] += (float)(random.NextDouble() * 2 - 1) * GhostReach;
                Mobs.Add(Character.FieldNo, MobRoom(), (int)m_Server.Table("Monsters").Find(r => (string)r["monster_name"] == "ghost")["monster_no"], 0, at, 0);
            }
            else if (command == "cheatItem" && valid && args.Length > 1 && int.TryParse(args[1], out second) && second > 0 && ItemRows.Find(first) != null)
            {
                SendCommand(command, Character.Give(first, second).Count.ToString());
            }
            else
            {
                SendError(PacketType.PACKET_TYPE_DEBUGCOMMAND, ServerApiResult.GAMEAPIRESULT_INVAILD_PARAMETER);
            }
        }

        // evalSkillScript / evalDamagedSkillScript (seat, x y z, script: statements split by ';'), as the client sends it after a
        // craft (NetManager: the recipe's effect): a "forceeffect <effect>" statement plays that Effects.json effect at the place
        // for the character and those beside it (the command forceeffect the client runs); no other statement is run here
        void EvalSkillScript(string[] args)
        {
            string[] place = { args[1], args[2], args[3] };
            foreach (string statement in string.Join(" ", args.Skip(4)).Split(';'))
            {
                string[] words = statement.Trim().Split(' ');
                if (words[0] != "forceeffect" || words.Length < 2 || words[1] == string.Empty)
                {
                    m_Server.Log("[game] " + m_Name + " skill script not run: " + statement);
                    continue;
                }
                string effect = words[1] + " " + string.Join(" ", place);
                SendCommand("forceeffect", effect);
                foreach (GameSession s in Beside()) s.SendCommand("forceeffect", effect);
            }
        }

        // how far from the character summonghost calls up its ghost (m, along x and z)
        const float GhostReach = 5f;

        // a row's period (dates "yyyy/MM/dd") holds today
        static bool Held(Dictionary<string, Newtonsoft.Json.Linq.JToken> row, string start, string end)
        {
            string today = DateTime.Now.ToString("yyyy/MM/dd");
            return string.CompareOrdinal((string)row[start], today) <= 0 && string.CompareOrdinal(today, (string)row[end]) <= 0;
        }

        // GetCampaignListRequestPacket (shop): GetCampaignListResponsePacket, the campaigns of Campaign.json held now for the
        // shop, each with whether the character applied
        void CampaignList(BinaryInputStream request)
        {
            int shop = request.ReadInt();
            var rows = m_Server.Table("Campaign").FindAll(r => (int)r["shopNo"] == shop && Held(r, "startDate", "endDate"));
            Send(PacketType.PACKET_TYPE_GET_CAMPAIGN_LIST, so =>
            {
                so.WriteShort(rows.Count);
                foreach (var r in rows)
                {
                    so.WriteInt((int)r["id"]);
                    so.WriteBool(Character.AppliedCampaigns.Contains((int)r["id"]));
                }
            });
        }

        // GetVirtualCurrencyListRequestPacket (shop): GetVirtualCurrencyListResponsePacket, the unit campaigns of
        // VirtualCurrencyEvent.json held now for the shop, with the character's applications (lots) to each
        void VirtualCurrencyList(BinaryInputStream request)
        {
            int shop = request.ReadInt();
            var rows = m_Server.Table("VirtualCurrencyEvent").FindAll(r => (int)r["shopNo"] == shop && Held(r, "startDate", "endDate"));
            Send(PacketType.PACKET_TYPE_VIRTUAL_CURRENCY_LIST, so =>
            {
                so.WriteInt(rows.Count);
                foreach (var r in rows)
                {
                    int lots;
                    Character.UnitCampaignLots.TryGetValue((int)r["id"], out lots);
                    so.WriteInt((int)r["id"]);
                    so.WriteInt(0); so.WriteInt(lots > 0 ? Character.No : 0); so.WriteInt(lots);   // account, character, applications
                    so.WriteStdString((string)r["startDate"], true);
                    so.WriteStdString((string)r["endDate"], true);
                }
            });
        }

        // ApplyVirtualCurrencyRequestPacket (campaign, item, lots): ApplyVirtualCurrencyResponsePacket; for a unit campaign of
        // VirtualCurrencyEvent.json held now, lots times its itemAmount of its applyItemNo go out of the bag and the lots are the
        // character's applications; ERROR_EXPIRED for a campaign not held, ERROR_NO_CONTINUE without an address registered,
        // ERROR_ITEM_NOHAVE for items short of it
        void VirtualCurrencyApply(BinaryInputStream request)
        {
            int campaign = request.ReadInt();
            BagItem item = Character.FindItem(request.ReadLongLong());
            int lots = request.ReadInt();
            var row = m_Server.Table("VirtualCurrencyEvent").Find(r => (int)r["id"] == campaign && Held(r, "startDate", "endDate"));
            int need = row != null ? lots * (int)row["itemAmount"] : 0;
            ServerApiResult result = row == null ? ServerApiResult.ERROR_EXPIRED
                : Character.UnitCampaignAddress.Length == 0 ? ServerApiResult.ERROR_NO_CONTINUE
                : lots <= 0 || item == null || item.No != (int)row["applyItemNo"] || item.Count < need ? ServerApiResult.ERROR_ITEM_NOHAVE
                : ServerApiResult.GAMEAPIRESULT_OK;
            if (result == ServerApiResult.GAMEAPIRESULT_OK)
            {
                Character.Take(item, need);
                int had;
                Character.UnitCampaignLots.TryGetValue(campaign, out had);
                Character.UnitCampaignLots[campaign] = had + lots;
            }
            Send(PacketType.PACKET_TYPE_VIRTUAL_CURRENCY_APPLY, so => so.WriteInt((int)result));
        }

        partial void CommandPvpQuests(string command, string args, ref bool handled)
        {
            if (handled)
            {
                return;
            }
            handled = true;
            switch (command)
            {
                case "QuestOrderAccept":
                case "QuestOrderStop":
                    // quest, cache update: the character takes the quest (Quests.json) it has not taken or cleared, or
                    // gives it up; the result alone
                    int quest = int.Parse(args.Split(' ')[0]);
                    bool known = m_Server.Table("Quests").Find(r => (int)r["quest_id"] == quest) != null;
                    bool ok = command == "QuestOrderAccept"
                        ? known && !Character.AcceptedQuests.Contains(quest) && !Character.ClearedQuests.Contains(quest)
                        : Character.AcceptedQuests.Contains(quest);
                    if (ok && command == "QuestOrderAccept") Character.AcceptedQuests.Add(quest);
                    if (ok) lock (Character.QuestDefeats) Character.QuestDefeats.Remove(quest);
                    if (ok && command == "QuestOrderStop") Character.AcceptedQuests.Remove(quest);
                    SendCommand(command, ((int)(ok ? ServerApiResult.GAMEAPIRESULT_OK : ServerApiResult.GAMEAPIRESULT_INVAILD_PARAMETER)).ToString());
                    break;
                case "GetPvpScore":
                case "GetGuildPvpScore":
                    // the character's PvP points (or its guild's GvG points, which this server does not keep: none), its own
                    // row of the ranking
                    SendCommand(command, (command == "GetPvpScore" ? Character.PvpPoints : 0).ToString());
                    break;
                default:
                    handled = false;
                    break;
            }
        }

        // PvpTotalRankingRequest (course, tournament, job, last week): PvpTotalRankingResponsePacket, this week's PvP ranking
        // (PvpTotalRankingCorse.Person; Feature: of the job's line) of the characters that have PvP points, the most first; the other
        // courses (guilds, official PvP) and last week's rank nobody (this server keeps this week's points alone)
        void PvpTotalRanking(BinaryInputStream request)
        {
            var course = (PvpTotalRankingCorse)request.ReadByte();
            request.ReadInt();                         // tournament
            int job = request.ReadInt();
            bool last = request.ReadBool();
            Character[] ranked = last || (course != PvpTotalRankingCorse.Person && course != PvpTotalRankingCorse.Feature) ? new Character[0]
                : Ranked(c => c.PvpPoints > 0, c => c.PvpPoints, course == PvpTotalRankingCorse.Feature ? job : 0);
            Send(PacketType.PACKET_TYPE_PVP_TOTAL_RANKING, so =>
            {
                so.WriteShort(ranked.Length);
                foreach (Character c in ranked)
                {
                    so.WriteInt(c.No);
                    so.WriteInt(c.PvpPoints);
                    so.WriteByte(c.Job);
                    so.WriteShort(c.Level);
                    so.WriteStdString(c.Name, false);
                }
            });
        }

        // the characters of a ranking: those taking part, the most points first (of one job's line; 0: of all jobs)
        Character[] Ranked(Func<Character, bool> part, Func<Character, int> points, int job)
        {
            var features = m_Server.Table("Features");
            int line = FirstJob(features, job);
            return m_Server.Accounts.AllCharacters().Where(c => part(c) && (job == 0 || FirstJob(features, c.Job) == line)).OrderByDescending(points).ToArray();
        }

        // the first job of a job's line, which the ranking's 「{0}系」 names: its Features row's formerJobId up to the job of
        // jobRank 1, as the client's GetBaseJob (the novice, jobRank 0, is its own)
        static int FirstJob(List<Dictionary<string, Newtonsoft.Json.Linq.JToken>> features, int job)
        {
            var row = features.Find(r => (int)r["id"] == job);
            while (row != null && (int)row["jobRank"] > 1)
            {
                int former = (int)row["formerJobId"];
                row = features.Find(r => (int)r["id"] == former);
            }
            return row != null ? (int)row["id"] : job;
        }

        // MissionTotalRankingRequest (mission): MissionTotalRankingResponsePacket, the solo ranking of the characters that
        // cleared the mission, the fastest first: clear time, job, level, number, name
        void MissionTotalRanking(BinaryInputStream request)
        {
            int mission = request.ReadInt();
            Character[] ranked = m_Server.Accounts.AllCharacters().Where(c => c.MissionClearMs.ContainsKey(mission))
                .OrderBy(c => c.MissionClearMs[mission]).ToArray();
            Send(PacketType.PACKET_TYPE_MISSION_TOTAL_RANKING, so =>
            {
                so.WriteByte(1);                       // solo ranking
                so.WriteShort(ranked.Length);
                foreach (Character c in ranked)
                {
                    so.WriteInt(c.MissionClearMs[mission]);
                    so.WriteByte(c.Job);
                    so.WriteShort(c.Level);
                    so.WriteInt(c.No);
                    so.WriteStdString(c.Name, false);
                }
            });
        }

        // QuestRandomAutoAcceptRequest (trigger quest, cache update): QuestRandomAutoAcceptResponse; the quests the Consts
        // rows QuestRandomAutoAccept (trigger, next ..., count) give for a trigger the character cleared are taken (those it
        // has not taken or cleared yet), none otherwise
        void QuestRandomAutoAccept(BinaryInputStream request)
        {
            int trigger = request.ReadInt();
            var accepted = new List<int>();
            if (Character.ClearedQuests.Contains(trigger))
            {
                foreach (var row in m_Server.Table("Consts"))
                {
                    int next;
                    if ((string)row["const_name"] == "QuestRandomAutoAccept" && (string)row["value0"] == trigger.ToString()
                        && int.TryParse((string)row["value1"], out next)
                        && !Character.AcceptedQuests.Contains(next) && !Character.ClearedQuests.Contains(next))
                    {
                        Character.AcceptedQuests.Add(next);
                        accepted.Add(next);
                    }
                }
            }
            Send(PacketType.PACKET_TYPE_QUEST_RANDOM_AUTO_ACCEPT, so =>
            {
                so.WriteInt((int)ServerApiResult.GAMEAPIRESULT_OK);
                so.WriteInt(accepted.Count);
                foreach (int quest in accepted) so.WriteInt(quest);
            });
        }

        // QuestFinishRequest (quest, items handed in, open item, campaign): QuestFinishResponse; a quest the character
        // took and did (its monsters defeated, its achievements cleared) is cleared and its least rewards (Quests.json
        // reward_min_exp / jexp / money) given; no item is handed out
        void QuestFinish(BinaryInputStream request)
        {
            int quest = request.ReadInt();
            var row = m_Server.Table("Quests").Find(r => (int)r["quest_id"] == quest);
            bool ok = row != null && Character.AcceptedQuests.Contains(quest) && QuestDone(row) && Character.AcceptedQuests.Remove(quest);
            if (ok)
            {
                Character.ClearedQuests.Add(quest);
                Character.Money += (int)row["reward_min_money"];
            }
            Send(PacketType.PACKET_TYPE_QUEST_FINISH, so =>
            {
                so.WriteInt((int)(ok ? ServerApiResult.GAMEAPIRESULT_OK : ServerApiResult.GAMEAPIRESULT_INVAILD_PARAMETER));
                so.WriteBool(ok);
                if (!ok) return;
                so.WriteInt((int)row["reward_min_exp"]);
                so.WriteInt((int)row["reward_min_jexp"]);
                so.WriteInt((int)row["reward_min_money"]);
                for (int i = 0; i < 3; i++) so.WriteBool(false);          // reward items got
                for (int i = 0; i < 3; i++) so.WriteLongLong(0);          // their unique numbers
                for (int i = 0; i < 3; i++) so.WriteBool(false);          // sent to the bag
                so.WriteInt(0); so.WriteInt(0); so.WriteInt(0);           // campaign's extra exp, job exp, money
            });
            if (ok) GainExp(Character, (int)row["reward_min_exp"], 0, (int)row["reward_min_jexp"]);
        }

        // a quest's task is done: the monsters of a defeat quest (mob1..mob3 x num) defeated, the achievements of an
        // achievement quest (its mob1..mob3 ids) cleared, the quest map of a special defeat quest cleared
        bool QuestDone(System.Collections.Generic.Dictionary<string, Newtonsoft.Json.Linq.JToken> row)
        {
            int kind = (int)row["quest_kind"];
            int[] defeats;
            lock (Character.QuestDefeats) if (!Character.QuestDefeats.TryGetValue((int)row["quest_id"], out defeats)) defeats = new int[3];
            for (int i = 0; i < 3; i++)
            {
                int target = (int)row["mob" + (i + 1) + "_id"];
                if (target == 0) continue;
                if ((kind == (int)QuestElement.QUEST_KIND.DEFEAT || kind == (int)QuestElement.QUEST_KIND.DEF_COL) && defeats[i] < (int)row["mob" + (i + 1) + "_num"]) return false;
                if (kind == (int)QuestElement.QUEST_KIND.ACHIEVE && !Character.HasAchieved(target)) return false;
            }
            return QuestMapDone(Character, kind, (int)row["quest_id"]);
        }

        // the field of the WvW world (Fields.json) the copy enters
        const int WvWFieldNo = 30;

        // WorldOverCopyRequest (items taken, crystals bought): WorldOverCopyResponse; the character is copied to the WvW world
        // (into the first force while it chose none) with the items of its bag taken and the crystals, which cost
        // WvWExchangeCrystalRate money each (Consts.json) up to WvWSendMoneyLimit crystals; refused (FAIL) for more crystals
        // than that or than the character's money pays
        void WorldOverCopy(BinaryInputStream request)
        {
            long[] items = new long[request.ReadByteAsInt()];
            for (int i = 0; i < items.Length; i++) items[i] = request.ReadLongLong();
            int crystals = request.ReadInt();
            int cost = (int)(crystals * ConstNumber("WvWExchangeCrystalRate", 1f));
            bool ok = crystals >= 0 && crystals <= ConstNumber("WvWSendMoneyLimit", 0f) && cost <= Character.Money;
            if (ok)
            {
                Character.Money -= cost;
                if (Character.WvWForce == 0) Character.WvWForce = 1;
                float angle;
                float[] position = Entrance(WvWFieldNo, 0, out angle);
                Character.WvWCopy = Character.CopyToWvW(items, crystals, WvWFieldNo, position, angle);
            }
            Send(PacketType.PACKET_TYPE_WORLDOVER_COPY, so => so.WriteInt((int)(ok ? ServerApiResult.GAMEAPIRESULT_OK : ServerApiResult.GAMEAPIRESULT_FAIL)));
        }

        // the first value of a Consts.json row as a number (fallback without the row)
        float ConstNumber(string name, float fallback)
        {
            var row = m_Server.Table("Consts").Find(r => (string)r["const_name"] == name);
            return row != null ? float.Parse((string)row["value0"], System.Globalization.CultureInfo.InvariantCulture) : fallback;
        }

        // the join tickets (stamina) of a defense battle
        const int DefenseStaminaMax = 3;

        // SiegeGetAllianceGuildRequest (alliance, 0 = the character's): SiegeGetAllianceGuildResponse; an alliance is its
        // making guild's number here and holds that guild alone (with its name from the guilds of this server), joined
        // when it was made
        void SiegeAllianceGuilds(BinaryInputStream request)
        {
            int alliance = request.ReadInt();
            Guild own = GuildBook.Of(m_Server).GuildOf(Character.No);
            if (alliance == 0 && own != null) alliance = own.No;
            Guild guild = m_Server.HasAlliance(alliance) ? GuildBook.Of(m_Server).Find(alliance) : null;
            Send(PacketType.PACKET_TYPE_SIEGE_GET_ALLIANCE_GUILD, so =>
            {
                so.WriteByte(guild != null ? 1 : 0);
                if (guild == null) return;
                so.WriteInt(guild.No);
                so.WriteStdString(guild.Name);
                so.WriteLongLong(guild.Created);
            });
        }

        // OPvPGetTeamInfoRequest (tournament, team; 0: the character's): OffisialPvPGetTeaminfoResponse, the last season's
        // team and this season's (team 0: none); a team is its leader's number (OfficialPvLeader, OfficialPvMembers)
        void OfficialPvTeamInfo(BinaryInputStream request)
        {
            int tournament = request.ReadInt();
            int teamNo = request.ReadInt();
            Character leader = teamNo == 0 ? OfficialPvLeader(Character, tournament) : m_Server.Accounts.FindCharacter(teamNo);
            string name = null;
            bool has = leader != null && leader.OfficialPvTeams.TryGetValue(tournament, out name);
            Send(PacketType.PACKET_TYPE_OFFICIAL_PVP_GET_TEAM_INFO, so =>
            {
                for (int season = 0; season < 2; season++)
                {
                    bool now = has && season == 1;
                    so.WriteInt(now ? leader.No : 0);
                    so.WriteStdString(now ? name : "");
                    so.WriteInt(now ? leader.No : 0);    // leader
                    so.WriteStdString(now ? leader.Name : "");
                    so.WriteInt(0);                    // score
                    so.WriteInt(0);                    // final score
                    so.WriteInt(now ? OfficialPvMembers(leader, tournament).Length : 0);          // members
                    so.WriteInt(now && leader.OfficialPvRecruiting.Contains(tournament) ? 1 : 0);    // recruiting
                }
            });
        }

        // the seconds a league entry waits for a match; the stamina of LeagueUtil.GetStaminaMax and the recovery items of
        // LeagueUtil.GetUseTicketMax without a Consts row
        const int LeagueMatchSeconds = 180;
        const int LeagueStaminaMax = 5;
        const int LeagueStaminaItemUsesMax = 5;

        // PvpReserveRequest (room uid): PvpReserveResponsePacket, OK when the room is there with a free place (the
        // character enters it with "mapchange"), else the room is gone or full
        void PvpReserveRoom(BinaryInputStream request)
        {
            Room room = m_Server.FindRoom(request.ReadLongLong());
            ServerApiResult result = room == null ? ServerApiResult.GAMEAPIRESULT_INVAILD_PARAMETER
                : room.Members.Count >= room.MaxJoin ? ServerApiResult.GAMEAPIRESULT_FAIL : ServerApiResult.GAMEAPIRESULT_OK;
            if (result == ServerApiResult.GAMEAPIRESULT_OK) Character.RoomUid = room.Uid;
            Send(PacketType.PACKET_TYPE_PVP_RESERVE_ROOM, so => so.WriteInt((int)result));
        }

        // PvpReserveCancelRequest (room uid): PvpCancelResponsePacket, OK when the character had reserved or made the room:
        // it leaves the room, and a room its maker gives up goes
        void PvpCancelRoom(BinaryInputStream request)
        {
            Room room = m_Server.FindRoom(request.ReadLongLong());
            bool mine = room != null && (room.OwnerNo == Character.No || Character.RoomUid == room.Uid);
            if (mine)
            {
                lock (room.Members)
                {
                    room.Members.Remove(Character);
                }
                if (room.OwnerNo == Character.No) m_Server.RemoveRoom(room.Uid);
                Character.RoomUid = 0;
            }
            Send(PacketType.PACKET_TYPE_PVP_CANCEL_ROOM, so => so.WriteInt((int)(mine ? ServerApiResult.GAMEAPIRESULT_OK : ServerApiResult.GAMEAPIRESULT_INVAILD_PARAMETER)));
        }

        // the guild of the alliance holding a fort (null: none holds it)
        Guild FortHolder(int fort)
        {
            int alliance;
            lock (m_Server.FortHolders) if (!m_Server.FortHolders.TryGetValue(fort, out alliance)) return null;
            return GuildBook.Of(m_Server).Find(alliance);
        }

        // FortInfoListResponse: the forts of SiegeForts.json and the alliance holding each (Server.FortHolders; an alliance is
        // its making guild here); while a session of
        // SiegeTimeTable.json is held by the server's clock (Japan time, as the game reads it), each has its battle on, with
        // the time since the start and the milliseconds left
        void SiegeInfoList()
        {
            DateTime now = (DateTimeOffset.UtcNow + m_Server.ClockAhead).UtcDateTime.AddHours(9);
            TimeSpan past = TimeSpan.Zero, rest = TimeSpan.Zero;
            foreach (var row in DatRows("SiegeTimeTable"))
            {
                DateTime day = DateTime.ParseExact((string)row[0], "yyyyMMdd", null);
                TimeSpan start = TimeSpan.Parse((string)row[1]), end = TimeSpan.Parse((string)row[2]);
                if (day == now.Date && start <= now.TimeOfDay && now.TimeOfDay < end)
                {
                    past = now.TimeOfDay - start;
                    rest = end - now.TimeOfDay;
                }
            }
            var forts = DatRows("SiegeForts");
            Send(PacketType.PACKET_TYPE_SIEGE_INFO_LIST, so =>
            {
                so.WriteShort((short)forts.Count);
                foreach (var fort in forts)
                {
                    Guild holder = FortHolder((int)fort[0]);
                    so.WriteInt((int)fort[0]); so.WriteShort(1); so.WriteBool(rest > TimeSpan.Zero);
                    so.WriteLongLong((long)past.TotalSeconds); so.WriteInt(holder != null ? holder.No : 0); so.WriteInt(holder != null ? holder.No : 0);
                    so.WriteStdString(holder != null ? holder.Name : "");
                }
                foreach (var fort in forts) so.WriteLongLong(0);
                foreach (var fort in forts) so.WriteInt((int)rest.TotalMilliseconds);
            });
        }
    }

    public sealed partial class Server
    {
        // how far the server's clock (GetSrvTime) is ahead of the real one
        public TimeSpan ClockAhead;

        // the forts an alliance holds: fort (SiegeForts.json) -> the alliance (its making guild's number), won in a siege
        public readonly Dictionary<int, int> FortHolders = new Dictionary<int, int>();
    }

    public partial class Character
    {
        // the league entry waiting for a match (-1: none) and until when it waits
        public int LeagueEntryRule = -1;
        public DateTime LeagueEntryUntil;

        // the character's PvP points (the PvP ranking debug page sets them: /setPvPScore)
        public int PvpPoints;

        // the official PvP teams the character made: tournament number -> team name
        public readonly Dictionary<int, string> OfficialPvTeams = new Dictionary<int, string>();

        // the force of the character's copy on the WvW world (0: not copied; 1 red, 2 blue, 3 green)
        public int WvWForce;

        // the quests the character took (QuestOrderAccept) and those it cleared (QUEST_FINISH), read by QUEST_ACCEPT_LIST and
        // QUEST_CLEAR_LIST
        public readonly List<int> AcceptedQuests = new List<int>();
        public readonly List<int> ClearedQuests = new List<int>();

        // the missions the character cleared: mission -> its best clear time in ms (MISSION_TOTAL_RANKING ranks them)
        public readonly Dictionary<int, int> MissionClearMs = new Dictionary<int, int>();

        // the campaigns (Campaign.json) the character applied to
        public readonly HashSet<int> AppliedCampaigns = new HashSet<int>();

        // the unit campaigns' address the character registered, and its applications: campaign (VirtualCurrencyEvent.json) -> lots
        public string UnitCampaignAddress = "";
        public readonly Dictionary<int, int> UnitCampaignLots = new Dictionary<int, int>();


        // the day of the character's last login (EVERYDAYLOGIN_NOTIFY at the first of a day)
        public DateTime LastLoginDay;

        // the logins counted once a day, in a row and in all; the daily bonuses gained in a row, the total bonuses gained and the
        // day of the last (LOGIN_BONUS_GET)
        public int LoginDaysInRow, LoginDays, DailyBonusesInRow, TotalBonuses;
        public DateTime LastBonusDay;
    }
}
