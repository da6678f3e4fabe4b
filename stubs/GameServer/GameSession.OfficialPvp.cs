// Stand-in for the game's servers: the official PvP teams past the entry (members, recruiting, applications).
using System;
using System.Collections.Generic;

namespace GameServer
{
    public partial class GameSession
    {
        partial void HandleOfficialPvp(PacketType type, BinaryInputStream request, ref bool handled)
        {
            if (handled)
            {
                return;
            }
            handled = true;
            switch (type)
            {
                case PacketType.PACKET_TYPE_OFFICIAL_PVP_TEAM_MEMBER: OfficialPvTeamMembers(request); break;
                case PacketType.PACKET_TYPE_OFFICIAL_PVP_RECRUIT_ON_OFF: OfficialPvRecruitOnOff(request); break;
                case PacketType.PACKET_TYPE_OFFICIAL_GET_CALL_FOR_JOB_LIST: OfficialPvRecruitingTeams(request); break;
                case PacketType.PACKET_TYPE_OFFICIAL_PVP_GET_FRIEND_TEAM_INFO: OfficialPvFriendTeams(request); break;
                case PacketType.PACKET_TYPE_OFFICIAL_PVP_APPLICATION: OfficialPvApply(request); break;
                case PacketType.PACKET_TYPE_OFFICIAL_PVP_GET_APP_LIST: OfficialPvApplicants(request); break;
                default: handled = false; break;
            }
        }

        // OPvPTeamMemberRequest (tournament, team; -1: the character's): OPvPTeamMemberInfoResponse, the team's members (number,
        // name, job, level); a team is its leader's number, and holds its leader alone
        void OfficialPvTeamMembers(BinaryInputStream request)
        {
            int tournament = request.ReadInt();
            int teamNo = request.ReadInt();
            Character leader = teamNo == -1 ? Character : m_Server.Accounts.FindCharacter(teamNo);
            bool has = leader != null && leader.OfficialPvTeams.ContainsKey(tournament);
            Send(PacketType.PACKET_TYPE_OFFICIAL_PVP_TEAM_MEMBER, so =>
            {
                so.WriteByte(has ? 1 : 0);
                if (!has) return;
                so.WriteInt(leader.No);
                so.WriteStdString(leader.Name);
                so.WriteInt(leader.Job);
                so.WriteInt(leader.Level);
            });
        }

        // OPvPGetCallForJobRequest (tournament): OPvPGetCallForJobListResponse, the other characters' teams of the tournament
        // that recruit members (team = the leader's number, its name, the leader's name, its members)
        void OfficialPvRecruitingTeams(BinaryInputStream request)
        {
            int tournament = request.ReadInt();
            Character[] leaders = Array.FindAll(m_Server.Accounts.AllCharacters(),
                c => c != Character && c.OfficialPvRecruiting.Contains(tournament) && c.OfficialPvTeams.ContainsKey(tournament));
            Send(PacketType.PACKET_TYPE_OFFICIAL_GET_CALL_FOR_JOB_LIST, so =>
            {
                so.WriteByte((byte)leaders.Length);
                foreach (Character leader in leaders)
                {
                    so.WriteInt(leader.No);
                    so.WriteStdString(leader.OfficialPvTeams[tournament]);
                    so.WriteStdString(leader.Name);
                    so.WriteInt(1);
                }
            });
        }

        // OPvPFriendTeamInfoRequest (tournament): OPvPFriendTeamInfoResponse, the teams the character's friends made in the
        // tournament, as OPvPGetTeamInfo tells a team
        void OfficialPvFriendTeams(BinaryInputStream request)
        {
            int tournament = request.ReadInt();
            List<Character> leaders = new List<Character>();
            lock (Character.Friends)
            {
                foreach (int no in Character.Friends)
                {
                    Character friend = m_Server.Accounts.FindCharacter(no);
                    if (friend != null && friend.OfficialPvTeams.ContainsKey(tournament)) leaders.Add(friend);
                }
            }
            Send(PacketType.PACKET_TYPE_OFFICIAL_PVP_GET_FRIEND_TEAM_INFO, so =>
            {
                so.WriteByte((byte)leaders.Count);
                foreach (Character leader in leaders)
                {
                    so.WriteInt(leader.No);
                    so.WriteStdString(leader.OfficialPvTeams[tournament]);
                    so.WriteInt(leader.No);
                    so.WriteStdString(leader.Name);
                    so.WriteInt(0);
                    so.WriteInt(0);
                    so.WriteInt(1);
                    so.WriteInt(leader.OfficialPvRecruiting.Contains(tournament) ? 1 : 0);
                }
            });
        }

        // OfficialPvPRecruitOnOffRequestPacket (tournament): OffisialPvPRecuitFlgOnOffResponse; the leader of the tournament's
        // team starts recruiting members, or stops it when it recruits (OPvPGetTeamInfo tells which); without a team it fails
        void OfficialPvRecruitOnOff(BinaryInputStream request)
        {
            int tournament = request.ReadInt();
            bool has = Character.OfficialPvTeams.ContainsKey(tournament);
            if (has && !Character.OfficialPvRecruiting.Remove(tournament)) Character.OfficialPvRecruiting.Add(tournament);
            Send(PacketType.PACKET_TYPE_OFFICIAL_PVP_RECRUIT_ON_OFF, so =>
                so.WriteInt((int)(has ? ServerApiResult.GAMEAPIRESULT_OK : ServerApiResult.GAMEAPIRESULT_FAIL)));
        }

        // OPvPAppRequest (team, tournament): OPvPAppResponse; the character applies to the team (its leader's number) of the
        // tournament, OK while that team recruits, else it fails
        void OfficialPvApply(BinaryInputStream request)
        {
            int teamNo = request.ReadInt();
            int tournament = request.ReadInt();
            Character leader = m_Server.Accounts.FindCharacter(teamNo);
            bool open = leader != null && leader != Character && leader.OfficialPvRecruiting.Contains(tournament);
            if (open)
            {
                lock (leader.OfficialPvApplicants)
                {
                    leader.OfficialPvApplicants.Add(new KeyValuePair<int, int>(tournament, Character.No));
                }
            }
            Send(PacketType.PACKET_TYPE_OFFICIAL_PVP_APPLICATION, so =>
                so.WriteInt((int)(open ? ServerApiResult.GAMEAPIRESULT_OK : ServerApiResult.GAMEAPIRESULT_FAIL)));
        }

        // OPvPGetAppListRequest (tournament): OPvPappListResponse, the characters who applied to the character's team
        void OfficialPvApplicants(BinaryInputStream request)
        {
            int tournament = request.ReadInt();
            List<int> applicants;
            lock (Character.OfficialPvApplicants)
            {
                applicants = Character.OfficialPvApplicants.FindAll(a => a.Key == tournament).ConvertAll(a => a.Value);
            }
            Send(PacketType.PACKET_TYPE_OFFICIAL_PVP_GET_APP_LIST, so =>
            {
                so.WriteByte((byte)applicants.Count);
                foreach (int no in applicants) so.WriteInt(no);
            });
        }
    }

    public partial class Character
    {
        // the tournaments whose team (OfficialPvTeams) the character recruits members for
        public readonly HashSet<int> OfficialPvRecruiting = new HashSet<int>();

        // the applications to the character's teams: (tournament, applying character)
        public readonly List<KeyValuePair<int, int>> OfficialPvApplicants = new List<KeyValuePair<int, int>>();
    }
}
