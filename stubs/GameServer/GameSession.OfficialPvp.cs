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
                case PacketType.PACKET_TYPE_OFFICIAL_PVP_ANS_APP_RES: OfficialPvAnswerApplicant(request); break;
                case PacketType.PACKET_TYPE_OFFICIAL_PVP_SECESSION: OfficialPvLeave(request); break;
                case PacketType.PACKET_TYPE_OFFICIAL_PVP_FORCED_SECESSION: OfficialPvDismiss(request); break;
                default: handled = false; break;
            }
        }

        // the leader of the character's team of the tournament: itself when it made one, the leader of the team it joined, or null
        Character OfficialPvLeader(Character c, int tournament)
        {
            int leaderNo;
            if (c.OfficialPvTeams.ContainsKey(tournament)) return c;
            return c.OfficialPvTeamOf.TryGetValue(tournament, out leaderNo) ? m_Server.Accounts.FindCharacter(leaderNo) : null;
        }

        // the members of a leader's team of the tournament: the leader, then those who joined it
        Character[] OfficialPvMembers(Character leader, int tournament)
        {
            Character[] members = Array.FindAll(m_Server.Accounts.AllCharacters(),
                c => c == leader || c.OfficialPvTeamOf.TryGetValue(tournament, out int leaderNo) && leaderNo == leader.No);
            Array.Sort(members, (a, b) => (a != leader).CompareTo(b != leader));
            return members;
        }

        // OPvPTeamMemberRequest (tournament, team; -1: the character's): OPvPTeamMemberInfoResponse, the team's members (number,
        // name, job, level); a team is its leader's number
        void OfficialPvTeamMembers(BinaryInputStream request)
        {
            int tournament = request.ReadInt();
            int teamNo = request.ReadInt();
            Character leader = teamNo == -1 ? OfficialPvLeader(Character, tournament) : m_Server.Accounts.FindCharacter(teamNo);
            Character[] members = leader != null && leader.OfficialPvTeams.ContainsKey(tournament) ? OfficialPvMembers(leader, tournament) : new Character[0];
            Send(PacketType.PACKET_TYPE_OFFICIAL_PVP_TEAM_MEMBER, so =>
            {
                so.WriteByte((byte)members.Length);
                foreach (Character c in members)
                {
                    so.WriteInt(c.No);
                    so.WriteStdString(c.Name);
                    so.WriteInt(c.Job);
                    so.WriteInt(c.Level);
                }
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
                    so.WriteInt(OfficialPvMembers(leader, tournament).Length);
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
                    so.WriteInt(OfficialPvMembers(leader, tournament).Length);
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
        // tournament: OK while that team recruits (an application made before stands once), OPvP_over_member when it holds the
        // rule's team_max_num (OfficialPvRules.json) already, else it fails
        void OfficialPvApply(BinaryInputStream request)
        {
            int teamNo = request.ReadInt();
            int tournament = request.ReadInt();
            Character leader = m_Server.Accounts.FindCharacter(teamNo);
            bool open = leader != null && leader != Character && leader.OfficialPvRecruiting.Contains(tournament);
            var held = m_Server.Table("OfficialPv").Find(r => (int)r["tournament_no"] == tournament);
            var rule = held != null ? m_Server.Table("OfficialPvRules").Find(r => (int)r["rule_no"] == (int)held["qualifying_rule_no"]) : null;
            bool full = open && rule != null && OfficialPvMembers(leader, tournament).Length >= (int)rule["team_max_num"];
            if (open && !full)
            {
                lock (leader.OfficialPvApplicants)
                {
                    var application = new KeyValuePair<int, int>(tournament, Character.No);
                    if (!leader.OfficialPvApplicants.Contains(application)) leader.OfficialPvApplicants.Add(application);
                }
            }
            Send(PacketType.PACKET_TYPE_OFFICIAL_PVP_APPLICATION, so => so.WriteInt((int)(full ? ServerApiResult.OPvP_over_member
                : open ? ServerApiResult.GAMEAPIRESULT_OK : ServerApiResult.GAMEAPIRESULT_FAIL)));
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

        // OPvPAnsAppResultSendRequest (applicant, answer 1 yes / -1 no, tournament): OPvPAppResSendResponse; the leader answers an
        // application to its team: taken, the applicant leaves its own team (a leader alone) and joins; OK, or a failure when
        // no such application is held
        void OfficialPvAnswerApplicant(BinaryInputStream request)
        {
            int applicantNo = request.ReadInt();
            int answer = request.ReadInt();
            int tournament = request.ReadInt();
            int removed;
            lock (Character.OfficialPvApplicants)
            {
                removed = Character.OfficialPvApplicants.RemoveAll(a => a.Key == tournament && a.Value == applicantNo);
            }
            Character applicant = m_Server.Accounts.FindCharacter(applicantNo);
            bool taken = removed > 0 && applicant != null && answer == 1 && Character.OfficialPvTeams.ContainsKey(tournament);
            if (taken)
            {
                applicant.OfficialPvTeams.Remove(tournament);
                applicant.OfficialPvRecruiting.Remove(tournament);
                applicant.OfficialPvTeamOf[tournament] = Character.No;
            }
            Send(PacketType.PACKET_TYPE_OFFICIAL_PVP_ANS_APP_RES, so =>
                so.WriteInt((int)(removed > 0 ? ServerApiResult.GAMEAPIRESULT_OK : ServerApiResult.GAMEAPIRESULT_FAIL)));
        }

        // OPvPSecessionRequest (team name, tournament): OPvPSecessionResponse; a member leaves the team it joined (OK), a
        // character that joined none fails
        void OfficialPvLeave(BinaryInputStream request)
        {
            request.ReadStdString();
            bool left = Character.OfficialPvTeamOf.Remove(request.ReadInt());
            Send(PacketType.PACKET_TYPE_OFFICIAL_PVP_SECESSION, so =>
                so.WriteInt((int)(left ? ServerApiResult.GAMEAPIRESULT_OK : ServerApiResult.GAMEAPIRESULT_FAIL)));
        }

        // OPvPForcedSecessionRequest (team name, member, its name, tournament): OPvPForcedSecessionResponse; the leader takes a
        // member out of its team (OK); one not in the team fails
        void OfficialPvDismiss(BinaryInputStream request)
        {
            request.ReadStdString();
            Character member = m_Server.Accounts.FindCharacter(request.ReadInt());
            request.ReadStdString();
            int tournament = request.ReadInt();
            int leaderNo;
            bool dismissed = member != null && member.OfficialPvTeamOf.TryGetValue(tournament, out leaderNo) && leaderNo == Character.No
                && member.OfficialPvTeamOf.Remove(tournament);
            Send(PacketType.PACKET_TYPE_OFFICIAL_PVP_FORCED_SECESSION, so =>
                so.WriteInt((int)(dismissed ? ServerApiResult.GAMEAPIRESULT_OK : ServerApiResult.GAMEAPIRESULT_FAIL)));
        }
    }

    public partial class Character
    {
        // the tournaments whose team (OfficialPvTeams) the character recruits members for
        public readonly HashSet<int> OfficialPvRecruiting = new HashSet<int>();

        // the teams the character joined: tournament -> the team's leader
        public readonly Dictionary<int, int> OfficialPvTeamOf = new Dictionary<int, int>();

        // the applications to the character's teams: (tournament, applying character)
        public readonly List<KeyValuePair<int, int>> OfficialPvApplicants = new List<KeyValuePair<int, int>>();
    }
}
