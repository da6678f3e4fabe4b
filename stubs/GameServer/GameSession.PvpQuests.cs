// Stand-in for the game's servers: the requests and commands of the PvP / WvW, quest & event jobs (GameSession's hooks).
using System;
using System.Collections.Generic;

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
                case PacketType.PACKET_TYPE_PVP_CANCEL_ROOM: PvpCancelRoom(request); break;
                case PacketType.PACKET_TYPE_PVP_TOTAL_RANKING:
                    // PvpTotalRankingRequest (course, tournament, job, last week): PvpTotalRankingResponsePacket; this server
                    // keeps no battle results, so nobody is ranked
                    Send(type, so => so.WriteShort(0));
                    break;
                case PacketType.PACKET_TYPE_LEAGUE_INIT:
                    // LeagueDataInitRequest: LeagueDataInitResponse, the character takes part in the league
                    Send(type, so => so.WriteInt((int)ServerApiResult.GAMEAPIRESULT_OK));
                    break;
                case PacketType.PACKET_TYPE_LEAGUE_GET_STATUS: LeagueStatus(); break;
                case PacketType.PACKET_TYPE_LEAGUE_GET_RESULT:
                    // LeagueResultGetRequest: LeagueResultGetResponse; this server holds no league battles, so the character
                    // has played none: free and team death matches, then the rank matches in all and this season
                    Send(type, so =>
                    {
                        so.WriteInt(0); so.WriteShort(0); so.WriteInt(0); so.WriteInt(0); so.WriteInt(0);
                        for (int i = 0; i < 8; i++) so.WriteInt(0);
                    });
                    break;
                case PacketType.PACKET_TYPE_LEAGUE_PVP_RANKING:
                    // LeaguePvRankingRequest: LeaguePvRankingResponse; nobody has league points here
                    Send(type, so => so.WriteShort(0));
                    break;
                case PacketType.PACKET_TYPE_LEAGUE_ENTRY_START:
                    // LeagueEntryRequest (entry rule): LeagueEntryResponse OK and the seconds a match is looked for
                    Character.LeagueEntryRule = request.ReadInt();
                    Character.LeagueEntryUntil = DateTime.UtcNow.AddSeconds(LeagueMatchSeconds);
                    Send(type, so => { so.WriteInt((int)ServerApiResult.GAMEAPIRESULT_OK); so.WriteInt(LeagueMatchSeconds); });
                    break;
                case PacketType.PACKET_TYPE_LEAGUE_MATCHING_INFO:
                    // LeagueMatchingInfoResponse: still looking (no other player entered), the seconds left; then the time is up
                    Send(type, so =>
                    {
                        int left = (int)(Character.LeagueEntryUntil - DateTime.UtcNow).TotalSeconds;
                        so.WriteInt((int)(left > 0 ? ServerApiResult.NORMAL : ServerApiResult.LEAGUE_MATCH_TIMELIMIT_OVER_ERROR));
                        so.WriteInt(Math.Max(left, 0));
                    });
                    break;
                case PacketType.PACKET_TYPE_LEAGUE_ENTRY_CANCEL:
                    // LeagueEntryCancelResponse: the entry is taken back
                    Character.LeagueEntryRule = -1;
                    Send(type, so => so.WriteInt((int)ServerApiResult.NORMAL));
                    break;
                case PacketType.PACKET_TYPE_OFFICIAL_PVP_TEAM_ENTRY:
                    // OfficialPvPTeamEntryRequestPacket (team name, tournament): OffisialPvPMakeTeamResponse; the character
                    // makes its team of the tournament (its own number is the team's)
                    string teamName = request.ReadStdString();
                    Character.OfficialPvTeams[request.ReadInt()] = teamName;
                    Send(type, so => so.WriteInt((int)ServerApiResult.GAMEAPIRESULT_OK));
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
                case PacketType.PACKET_TYPE_DEFENSE_GET_STATUS:
                    // DefenseStatusGetResponse of a character that has fought no defense battle: all its join tickets left, no
                    // recovery item used of the one allowed
                    Send(type, so => { so.WriteInt(DefenseStaminaMax); so.WriteInt(DefenseStaminaMax); so.WriteInt(0); so.WriteInt(1); });
                    break;
                case PacketType.PACKET_TYPE_DEFENSE_RANKING:
                    // DefenseRankingResponsePacket: nobody has fought a defense battle here
                    Send(type, so => so.WriteShort(0));
                    break;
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
                        so.WriteInt(WvWFieldNo);
                        so.WriteByte(1);
                    });
                    break;
                case PacketType.PACKET_TYPE_WORLDOVER_COPY2:
                    // WorldOverCopy2Request (the copy's preparation): OK
                    Send(type, so => so.WriteInt((int)ServerApiResult.GAMEAPIRESULT_OK));
                    break;
                case PacketType.PACKET_TYPE_WORLDOVER_COPY:
                    // WorldOverCopyRequest (items taken, money sent): the character is copied to the WvW world, into the
                    // first force while it chose none
                    for (int items = request.ReadByteAsInt(); items > 0; items--) request.ReadLongLong();
                    request.ReadInt();
                    if (Character.WvWForce == 0) Character.WvWForce = 1;
                    Send(type, so => so.WriteInt((int)ServerApiResult.GAMEAPIRESULT_OK));
                    break;
                case PacketType.PACKET_TYPE_WORLDOVER_INFO_SET:
                    // WorldOverInfoSetRequest (force, field; 0: unchanged): OK for the character's copy
                    int force = request.ReadInt();
                    if (force != 0 && Character.WvWForce != 0) Character.WvWForce = force;
                    Send(type, so => so.WriteInt((int)(Character.WvWForce != 0 ? ServerApiResult.GAMEAPIRESULT_OK : ServerApiResult.GAMEAPIRESULT_FAIL)));
                    break;
                default: handled = false; break;
            }
        }

        // the field of the WvW world (Fields.json) the copy enters
        const int WvWFieldNo = 30;

        // the join tickets (stamina) of a defense battle
        const int DefenseStaminaMax = 3;

        // SiegeGetAllianceGuildRequest (alliance): SiegeGetAllianceGuildResponse; an alliance is its making guild's number
        // here and holds that guild alone (with its name from the guilds of this server), joined when it was made
        void SiegeAllianceGuilds(BinaryInputStream request)
        {
            int alliance = request.ReadInt();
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
        // team and this season's (team 0: none); only teams the character made are held here
        void OfficialPvTeamInfo(BinaryInputStream request)
        {
            int tournament = request.ReadInt();
            int teamNo = request.ReadInt();
            string name = null;
            bool has = (teamNo == 0 || teamNo == Character.No) && Character.OfficialPvTeams.TryGetValue(tournament, out name);
            Send(PacketType.PACKET_TYPE_OFFICIAL_PVP_GET_TEAM_INFO, so =>
            {
                for (int season = 0; season < 2; season++)
                {
                    bool now = has && season == 1;
                    so.WriteInt(now ? Character.No : 0);
                    so.WriteStdString(now ? name : "");
                    so.WriteInt(now ? Character.No : 0);    // leader
                    so.WriteStdString(now ? Character.Name : "");
                    so.WriteInt(0);                    // score
                    so.WriteInt(0);                    // final score
                    so.WriteInt(now ? 1 : 0);          // members
                    so.WriteInt(0);                    // recruiting
                }
            });
        }

        // the seconds a league entry waits for a match; the stamina of LeagueUtil.GetStaminaMax without a Consts row
        const int LeagueMatchSeconds = 180;
        const int LeagueStaminaMax = 5;

        // LeagueStatusGetRequest: LeagueStatusGetResponse of a character that has played no league battle: full stamina,
        // the first rank, no points, no rewards received, not ranked
        void LeagueStatus()
        {
            Send(PacketType.PACKET_TYPE_LEAGUE_GET_STATUS, so =>
            {
                so.WriteInt(LeagueStaminaMax);
                so.WriteInt(0);                        // seconds to the next stamina
                so.WriteInt(0);                        // month point
                so.WriteInt(1);                        // rank
                so.WriteInt(0);                        // week point
                so.WriteShort(0);                      // point rewards received
                so.WriteInt(0);                        // rank point
                so.WriteInt(0);                        // total ranking
                so.WriteInt(0);                        // job ranking
                so.WriteInt(0);                        // exchange tickets used
            });
        }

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
        // it leaves the room, and the room is no longer its maker's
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
                if (room.OwnerNo == Character.No) room.OwnerNo = 0;
                Character.RoomUid = 0;
            }
            Send(PacketType.PACKET_TYPE_PVP_CANCEL_ROOM, so => so.WriteInt((int)(mine ? ServerApiResult.GAMEAPIRESULT_OK : ServerApiResult.GAMEAPIRESULT_INVAILD_PARAMETER)));
        }
    }

    public partial class Character
    {
        // the league entry waiting for a match (-1: none) and until when it waits
        public int LeagueEntryRule = -1;
        public DateTime LeagueEntryUntil;

        // the official PvP teams the character made: tournament number -> team name
        public readonly Dictionary<int, string> OfficialPvTeams = new Dictionary<int, string>();

        // the force of the character's copy on the WvW world (0: not copied; 1 red, 2 blue, 3 green)
        public int WvWForce;
    }
}
