// Stand-in for the game's servers: the guild's members and lead (the lead handed on, members expelled or leaving, the
// sub-leaders and permissions, the applications answered, the guild ended) and the guild's styles.
using System;
using System.Linq;

namespace GameServer
{
    public partial class GameSession
    {
        // the requests of the guild's members and styles; false for any other
        bool GuildMembers(PacketType type, BinaryInputStream request)
        {
            switch (type)
            {
                case PacketType.PACKET_TYPE_GUILD_CHENGE_MASTER_ASK: GuildMasterAsk(request); return true;
                case PacketType.PACKET_TYPE_GUILD_CHENGE_MASTER_ANS: GuildMasterAnswer(request); return true;
                case PacketType.PACKET_TYPE_GUILD_MEMBER_DEL_KBN: GuildMemberRemove(request); return true;
                case PacketType.PACKET_TYPE_GUILD_MEMBER_ADD_KBN: GuildMemberAdd(request); return true;
                case PacketType.PACKET_TYPE_GUILD_PERMISSION_SET_KBN: GuildPermissionSet(request); return true;
                case PacketType.PACKET_TYPE_GUILD_SET_SUB_LEADER: GuildSubLeaderSet(request); return true;
                case PacketType.PACKET_TYPE_GUILD_APPLICATION_LIST_KBN: GuildApplicationList(request); return true;
                case PacketType.PACKET_TYPE_GUILD_APPLICATION_REFUSE_KBN: GuildApplicationRefuse(request); return true;
                case PacketType.PACKET_TYPE_GUILD_INFO_SET_KBN: GuildInfoSet(request); return true;
                case PacketType.PACKET_TYPE_GUILD_DELETE_KBN: GuildDelete(request); return true;
                case PacketType.PACKET_TYPE_GUILD_STYLE_LIST: GuildStyleList(); return true;
                case PacketType.PACKET_TYPE_GUILD_STYLE_USE: GuildStyleUse(request); return true;
            }
            return false;
        }

        // a system chat line ("syschatlog <kind> <args>", NetManager.DoSystemNotifyChatLog) to the online members of a guild
        // that pass the filter (null: all), the session's own character left out
        void NotifyGuild(Guild guild, string line, Func<GuildMember, bool> to = null)
        {
            GuildMember[] members;
            lock (Guilds.Lock) members = guild != null ? guild.Members.Where(m => to == null || to(m) || m.No == guild.LeaderNo).ToArray() : new GuildMember[0];
            foreach (GuildMember m in members)
            {
                if (Character != null && m.No == Character.No) continue;
                NotifyCharacter(m.No, line);
            }
        }

        // a system chat line to the character, when it plays now
        void NotifyCharacter(int characterNo, string line)
        {
            GameSession s = m_Server.SessionOf(characterNo);
            if (s != null) s.SendCommand("syschatlog", line);
        }

        // whether the session's character leads the guild or is one of its sub-leaders
        bool LeadsGuild(Guild guild)
        {
            GuildMember own = guild != null && Character != null ? guild.Member(Character.No) : null;
            return own != null && (guild.LeaderNo == own.No || own.SubLeader);
        }

        // GuildChangeMasterAskRequest (member): the leader asks a member who plays now to take the lead; the member is told
        // (notify_new_guild_master_ask) and answers with GUILD_CHENGE_MASTER_ANS. GuildChangeMasterAskResponse
        void GuildMasterAsk(BinaryInputStream request)
        {
            int memberNo = request.ReadInt();
            Guild guild = OwnGuild;
            ServerApiResult result = ServerApiResult.GAMEAPIRESULT_OK;
            lock (Guilds.Lock)
            {
                if (guild == null || guild.LeaderNo != Character.No || memberNo == Character.No || guild.Member(memberNo) == null)
                {
                    result = ServerApiResult.GAMEAPIRESULT_INVAILD_PARAMETER;
                }
                else if (m_Server.SessionOf(memberNo) == null)
                {
                    result = ServerApiResult.GAMEAPIRESULT_INVAILD_STATE;
                }
                else
                {
                    guild.MasterAskedNo = memberNo;
                }
            }
            if (result == ServerApiResult.GAMEAPIRESULT_OK) NotifyCharacter(memberNo, "notify_new_guild_master_ask " + Character.Name);
            m_Server.Log("[game] " + m_Name + " GUILD_CHENGE_MASTER_ASK " + memberNo + ": " + result);
            Send(PacketType.PACKET_TYPE_GUILD_CHENGE_MASTER_ASK, so => so.WriteInt((int)result));
        }

        // GuildChangeMasterAnsRequest (1: yes): the member asked takes the lead or declines it; the guild is told of a new leader,
        // the leader of a refusal. GuildChangeMasterAnsResponse; a member not asked gets INVAILD_STATE
        void GuildMasterAnswer(BinaryInputStream request)
        {
            bool yes = request.ReadInt() == 1;
            Guild guild = OwnGuild;
            int leaderNo = 0;
            ServerApiResult result = ServerApiResult.GAMEAPIRESULT_OK;
            lock (Guilds.Lock)
            {
                if (guild == null || guild.MasterAskedNo != Character.No)
                {
                    result = ServerApiResult.GAMEAPIRESULT_INVAILD_STATE;
                }
                else
                {
                    guild.MasterAskedNo = 0;
                    leaderNo = guild.LeaderNo;
                    if (yes)
                    {
                        GuildMember member = guild.Member(Character.No);
                        guild.LeaderNo = member.No;
                        member.SubLeader = false;
                        member.MayScout = member.MayUseGarage = true;     // the leader may all, as at the guild's founding
                    }
                }
            }
            if (result == ServerApiResult.GAMEAPIRESULT_OK)
            {
                if (yes) NotifyGuild(guild, "notify_guild_info_master_change " + Character.Name);
                else NotifyCharacter(leaderNo, "notify_new_guild_master_ans_no " + Character.Name);
            }
            m_Server.Log("[game] " + m_Name + " GUILD_CHENGE_MASTER_ANS " + (yes ? "yes" : "no") + ": " + result);
            Send(PacketType.PACKET_TYPE_GUILD_CHENGE_MASTER_ANS, so => so.WriteInt((int)result));
        }

        // GuildMemberRemoveRequest (guild, member, reason): a member leaves the own guild (the leader cannot), or the leader or a
        // sub-leader expels a member other than the leader, who is told (notify_character_removed_guild).
        // GuildMemberRemoveRespons
        void GuildMemberRemove(BinaryInputStream request)
        {
            request.ReadInt();                         // guild (0: the own)
            int memberNo = request.ReadInt();
            request.ReadStdString(true);               // the reason
            Guild guild = OwnGuild;
            ServerApiResult result = ServerApiResult.GAMEAPIRESULT_OK;
            lock (Guilds.Lock)
            {
                GuildMember member = guild != null ? guild.Member(memberNo) : null;
                if (member == null || memberNo == guild.LeaderNo)
                {
                    result = ServerApiResult.GAMEAPIRESULT_INVAILD_PARAMETER;
                }
                else if (memberNo != Character.No && !LeadsGuild(guild))
                {
                    result = ServerApiResult.GAMEAPIRESULT_INVAILD_STATE;
                }
                else
                {
                    guild.Members.Remove(member);
                }
            }
            if (result == ServerApiResult.GAMEAPIRESULT_OK)
            {
                if (memberNo != Character.No) NotifyCharacter(memberNo, "notify_character_removed_guild " + guild.Name);
                NotifyGuild(guild, "notify_guild_remove " + (m_Server.Accounts.FindCharacter(memberNo) ?? new Character()).Name);
            }
            m_Server.Log("[game] " + m_Name + " GUILD_MEMBER_DEL " + memberNo + ": " + result);
            Send(PacketType.PACKET_TYPE_GUILD_MEMBER_DEL_KBN, so => so.WriteInt((int)result));
        }

        // GuildMemberAddRequest (guild, character): the leader or a member who may scout takes a character that applied to the
        // own guild in (its application answered yes); a full guild (its members' skill, GuildManager.DefaultMemberMax)
        // gets ERROR_GUILD_FULL. GuildMemberAddRespons
        void GuildMemberAdd(BinaryInputStream request)
        {
            request.ReadInt();                         // guild (0: the own)
            int characterNo = request.ReadInt();
            Guild guild = OwnGuild;
            Character applicant = m_Server.Accounts.FindCharacter(characterNo);
            ServerApiResult result = ServerApiResult.GAMEAPIRESULT_OK;
            lock (Guilds.Lock)
            {
                GuildMember own = guild != null ? guild.Member(Character.No) : null;
                if (own == null || (guild.LeaderNo != own.No && !own.MayScout))
                {
                    result = ServerApiResult.GAMEAPIRESULT_INVAILD_STATE;
                }
                else if (applicant == null || Guilds.ApplicationOf(characterNo) != guild.No || Guilds.GuildOf(characterNo) != null)
                {
                    result = ServerApiResult.GAMEAPIRESULT_INVAILD_PARAMETER;
                }
                else if (guild.Members.Count >= GuildMemberMax(guild))
                {
                    result = ServerApiResult.ERROR_GUILD_FULL;
                }
                else
                {
                    guild.Members.Add(new GuildMember { No = applicant.No, Name = applicant.Name, Level = applicant.Level, Job = applicant.Job });
                    Guilds.Answer(characterNo, true);
                }
            }
            if (result == ServerApiResult.GAMEAPIRESULT_OK) NotifyGuild(guild, "notify_guild_add " + applicant.Name);
            m_Server.Log("[game] " + m_Name + " GUILD_MEMBER_ADD " + characterNo + ": " + result);
            Send(PacketType.PACKET_TYPE_GUILD_MEMBER_ADD_KBN, so => so.WriteInt((int)result));
        }

        // the members a guild takes: Consts GuildDefaultMaxMember (10 without the row) and its members' skill (GuildSkills kind 2)
        int GuildMemberMax(Guild guild)
        {
            var row = m_Server.Table("Consts").Find(r => (string)r["const_name"] == "GuildDefaultMaxMember");
            int max = row != null ? int.Parse((string)row["value0"]) : 10;
            byte level = Ability(guild, 2);
            var skill = m_Server.Table("GuildSkills").Find(r => (int)r["effect_kind"] == 2 && (int)r["effect_level"] == level);
            return max + (skill != null ? (int)skill["effect_value"] : 0);
        }

        // GuildPermissionSetRequest (member, scout, garage): the leader or a sub-leader sets what a member may do; the member
        // is told when its scouting changes (notify_character_changed_guild_permission). GuildPermissionSetRespons
        void GuildPermissionSet(BinaryInputStream request)
        {
            int memberNo = request.ReadInt();
            bool scout = request.ReadBool();
            bool garage = request.ReadBool();
            Guild guild = OwnGuild;
            bool changed = false;
            ServerApiResult result = ServerApiResult.GAMEAPIRESULT_OK;
            lock (Guilds.Lock)
            {
                GuildMember member = guild != null ? guild.Member(memberNo) : null;
                if (member == null)
                {
                    result = ServerApiResult.GAMEAPIRESULT_INVAILD_PARAMETER;
                }
                else if (!LeadsGuild(guild))
                {
                    result = ServerApiResult.GAMEAPIRESULT_INVAILD_STATE;
                }
                else
                {
                    changed = member.MayScout != scout;
                    member.MayScout = scout;
                    member.MayUseGarage = garage;
                }
            }
            if (changed && memberNo != Character.No) NotifyCharacter(memberNo, "notify_character_changed_guild_permission");
            Send(PacketType.PACKET_TYPE_GUILD_PERMISSION_SET_KBN, so => so.WriteInt((int)result));
        }

        // GuildSetSubLeaderRequest (member, 1: appoint / 0: dismiss): the leader appoints a member sub-leader (at most Consts
        // GuildSubMasterMax, 2 without the row) or dismisses one; the guild is told. GuildSetSubLeaderResponse
        void GuildSubLeaderSet(BinaryInputStream request)
        {
            int memberNo = request.ReadInt();
            bool appoint = request.ReadInt() == 1;
            Guild guild = OwnGuild;
            var row = m_Server.Table("Consts").Find(r => (string)r["const_name"] == "GuildSubMasterMax");
            int max = row != null ? int.Parse((string)row["value0"]) : 2;
            ServerApiResult result = ServerApiResult.GAMEAPIRESULT_OK;
            string name = string.Empty;
            lock (Guilds.Lock)
            {
                GuildMember member = guild != null ? guild.Member(memberNo) : null;
                if (member == null || memberNo == guild.LeaderNo)
                {
                    result = ServerApiResult.GAMEAPIRESULT_INVAILD_PARAMETER;
                }
                else if (guild.LeaderNo != Character.No || (appoint && !member.SubLeader && guild.Members.Count(m => m.SubLeader) >= max))
                {
                    result = ServerApiResult.GAMEAPIRESULT_INVAILD_STATE;
                }
                else
                {
                    member.SubLeader = appoint;
                    name = member.Name;
                }
            }
            if (result == ServerApiResult.GAMEAPIRESULT_OK) NotifyGuild(guild, (appoint ? "notify_guild_sub_master_enable " : "notify_guild_sub_master_disable ") + name);
            m_Server.Log("[game] " + m_Name + " GUILD_SET_SUB_LEADER " + memberNo + " " + appoint + ": " + result);
            Send(PacketType.PACKET_TYPE_GUILD_SET_SUB_LEADER, so => so.WriteInt((int)result));
        }

        // GuildApplicationListRequest (guild): GuildApplicationListRespons, the characters waiting for the own guild's answer
        // (number, name, level, job, job level), for the leader or a member who may scout
        void GuildApplicationList(BinaryInputStream request)
        {
            request.ReadInt();                         // guild (0: the own)
            Guild guild = OwnGuild;
            GuildMember own = guild != null ? guild.Member(Character.No) : null;
            Character[] applicants = own != null && (guild.LeaderNo == own.No || own.MayScout)
                ? Guilds.ApplicantsOf(guild.No).Select(no => m_Server.Accounts.FindCharacter(no)).Where(c => c != null).ToArray() : new Character[0];
            Send(PacketType.PACKET_TYPE_GUILD_APPLICATION_LIST_KBN, so =>
            {
                so.WriteByte(applicants.Length);
                foreach (Character c in applicants)
                {
                    so.WriteInt(c.No);
                    so.WriteStdString(c.Name, false);
                    so.WriteShort(c.Level);
                    so.WriteByte(c.Job);
                    so.WriteShort(1);                  // job level
                }
            });
        }

        // GuildApplicationRefuseRequest (guild, character): the leader or a member who may scout refuses an application to the
        // own guild; the applicant reads the answer at its next look (GUILD_APPLICATION_GET). GuildApplicationRefuseRespons
        void GuildApplicationRefuse(BinaryInputStream request)
        {
            request.ReadInt();                         // guild (0: the own)
            int characterNo = request.ReadInt();
            Guild guild = OwnGuild;
            GuildMember own = guild != null ? guild.Member(Character.No) : null;
            ServerApiResult result = ServerApiResult.GAMEAPIRESULT_OK;
            if (own == null || (guild.LeaderNo != own.No && !own.MayScout))
            {
                result = ServerApiResult.GAMEAPIRESULT_INVAILD_STATE;
            }
            else if (Array.IndexOf(Guilds.ApplicantsOf(guild.No), characterNo) < 0)
            {
                result = ServerApiResult.GAMEAPIRESULT_INVAILD_PARAMETER;
            }
            else
            {
                Guilds.Answer(characterNo, false);
            }
            m_Server.Log("[game] " + m_Name + " GUILD_APPLICATION_REFUSE " + characterNo + ": " + result);
            Send(PacketType.PACKET_TYPE_GUILD_APPLICATION_REFUSE_KBN, so => so.WriteInt((int)result));
        }

        // GuildInfoSetRequest (guild, leader, name, message): the leader or a sub-leader changes the own guild's message (the
        // parts sent empty stay); the guild is told. GuildInfoSetRespons
        void GuildInfoSet(BinaryInputStream request)
        {
            request.ReadInt();                         // guild (0: the own)
            request.ReadInt();                         // leader (the lead is handed on by GUILD_CHENGE_MASTER_ASK)
            request.ReadStdString(false);              // name (not changed here)
            string message = request.ReadStdString(true);
            Guild guild = OwnGuild;
            ServerApiResult result = LeadsGuild(guild) ? ServerApiResult.GAMEAPIRESULT_OK : ServerApiResult.GAMEAPIRESULT_INVAILD_STATE;
            if (result == ServerApiResult.GAMEAPIRESULT_OK && message.Length > 0)
            {
                lock (Guilds.Lock) guild.Message = message;
                NotifyGuild(guild, "notify_guild_info_change");
            }
            Send(PacketType.PACKET_TYPE_GUILD_INFO_SET_KBN, so => so.WriteInt((int)result));
        }

        // GuildDeleteRequest (guild): the leader ends the own guild when it is the only member. GuildDeleteRespons
        void GuildDelete(BinaryInputStream request)
        {
            request.ReadInt();                         // guild (0: the own)
            Guild guild = OwnGuild;
            ServerApiResult result;
            lock (Guilds.Lock)
            {
                result = guild == null || guild.LeaderNo != Character.No ? ServerApiResult.GAMEAPIRESULT_INVAILD_STATE
                    : guild.Members.Count > 1 ? ServerApiResult.GAMEAPIRESULT_INVAILD_PARAMETER : ServerApiResult.GAMEAPIRESULT_OK;
            }
            if (result == ServerApiResult.GAMEAPIRESULT_OK) Guilds.Remove(guild);
            m_Server.Log("[game] " + m_Name + " GUILD_DELETE: " + result);
            Send(PacketType.PACKET_TYPE_GUILD_DELETE_KBN, so => so.WriteInt((int)result));
        }

        // ---- the guild's styles (GuildStyle rows) ----

        // GuildStyleListRequest: GuildStyleListResponse, the styles the own guild uses (each with its time left in ms, and
        // whether it may be cancelled: yes), then their experience (none raised here)
        void GuildStyleList()
        {
            Guild guild = OwnGuild;
            long now = DateTimeOffset.UtcNow.ToUnixTimeSeconds();
            int[][] styles;
            lock (Guilds.Lock)
            {
                styles = guild != null ? guild.Styles.Where(s => s.Value > now).Select(s => new[] { s.Key, (int)(s.Value - now) }).ToArray() : new int[0][];
            }
            Send(PacketType.PACKET_TYPE_GUILD_STYLE_LIST, so =>
            {
                so.WriteInt((int)ServerApiResult.GAMEAPIRESULT_OK);
                so.WriteShort(styles.Length);
                foreach (int[] s in styles)
                {
                    so.WriteInt(s[0]);
                    so.WriteLongLong(s[1] * 1000L);
                    so.WriteBool(true);
                }
                so.WriteShort(0);
            });
        }

        // GuildStyleUseRequest (style, days): the leader or a sub-leader puts a style of GuildStyle to use for its days (within the
        // row's), paid from the guild's points as the style window reckons it (the row's base cost a day less a day's share of a
        // 70-day rate, then 1.2 / 1.4 times for a second / third style in use: Consts GuildStyleSecondChoiceRate /
        // GuildStyleThirdChoiceRate); a guild uses one style at level 2, two at 3, three above. GuildStyleUseResponse
        void GuildStyleUse(BinaryInputStream request)
        {
            int styleNo = request.ReadInt();
            int days = request.ReadInt();
            Guild guild = OwnGuild;
            var row = m_Server.Table("GuildStyle").Find(r => (int)r["style_no"] == styleNo);
            long now = DateTimeOffset.UtcNow.ToUnixTimeSeconds();
            ServerApiResult result = ServerApiResult.GAMEAPIRESULT_OK;
            lock (Guilds.Lock)
            {
                int inUse = guild != null ? guild.Styles.Count(s => s.Value > now) : 0;
                if (row == null || days < (int)row["min_day"] || days > (int)row["max_day"] || (guild != null && guild.Styles.ContainsKey(styleNo) && guild.Styles[styleNo] > now))
                {
                    result = ServerApiResult.GAMEAPIRESULT_INVAILD_PARAMETER;
                }
                else if (!LeadsGuild(guild) || guild.Level < 2 || inUse >= Math.Min(guild.Level - 1, 3))
                {
                    result = ServerApiResult.GAMEAPIRESULT_INVAILD_STATE;
                }
                else
                {
                    int cost = (int)row["base_cost"];
                    if (days > 1) cost = cost * days - (int)Math.Floor(cost * days * (days / 70f));
                    if (inUse > 0) cost = (int)Math.Floor(cost * StyleRate(inUse == 1 ? "GuildStyleSecondChoiceRate" : "GuildStyleThirdChoiceRate", inUse == 1 ? 1.2f : 1.4f));
                    if (guild.Points < cost)
                    {
                        result = ServerApiResult.GAMEAPIRESULT_TOO_LOW_MONEY;
                    }
                    else
                    {
                        guild.Points -= cost;
                        guild.Styles[styleNo] = now + days * 86400L;
                    }
                }
            }
            m_Server.Log("[game] " + m_Name + " GUILD_STYLE_USE " + styleNo + " for " + days + " days: " + result);
            Send(PacketType.PACKET_TYPE_GUILD_STYLE_USE, so => so.WriteInt((int)result));
        }

        float StyleRate(string name, float rate)
        {
            var row = m_Server.Table("Consts").Find(r => (string)r["const_name"] == name);
            return row != null ? float.Parse((string)row["value0"], System.Globalization.CultureInfo.InvariantCulture) : rate;
        }

        // command "GuildStyleCancel <style>": "<result>"; the leader or a sub-leader stops a style the own guild uses (what was
        // paid is not given back)
        void GuildStyleCancel(string command, string args)
        {
            int styleNo;
            Guild guild = OwnGuild;
            ServerApiResult result = ServerApiResult.GAMEAPIRESULT_INVAILD_PARAMETER;
            lock (Guilds.Lock)
            {
                if (!LeadsGuild(guild)) result = ServerApiResult.GAMEAPIRESULT_INVAILD_STATE;
                else if (int.TryParse(args.Trim(), out styleNo) && guild.Styles.Remove(styleNo)) result = ServerApiResult.GAMEAPIRESULT_OK;
            }
            SendCommand(command, ((int)result).ToString());
        }
    }
}
