// Stand-in for the game's servers: the requests and commands of the guild, guild room and my room jobs (GameSession's hooks).
using System;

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
                case PacketType.PACKET_TYPE_GUILD_MESSAGE_LIST: GuildMessageList(request); break;
                case PacketType.PACKET_TYPE_GUILD_MESSAGE_POST: GuildMessagePost(request); break;
                default: handled = false; break;
            }
        }

        partial void CommandGuild(string command, string args, ref bool handled)
        {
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
            request.ReadBool();                        // abilities (none learnt: not written)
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
                            bool online = Character != null && m.No == Character.No;     // the others' sessions are not looked up
                            so.WriteBool(online);
                            so.WriteByte(online ? m_Channel : 0);
                        }
                    }
                    so.WriteBool(false);               // no abilities
                    foreach (GuildMember m in members)
                    {
                        so.WriteByte(m.SubLeader ? 1 : 0);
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
                    so.WriteLongLong(0);               // inspection index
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
            Send(PacketType.PACKET_TYPE_GUILD_APPLICATION_GET_KBN, so =>
            {
                so.WriteBool(guildNo != 0);
                so.WriteInt(guildNo);
                so.WriteByte(-1);                      // no answer from the guild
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
    }
}
