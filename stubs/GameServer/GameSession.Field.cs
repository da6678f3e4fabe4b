// Stand-in for the game's servers: the requests and commands of the field & battle jobs (GameSession's hooks).
using System;
using System.Collections.Generic;

namespace GameServer
{
    // A party's recruitment as its leader posted it (PARTY_CHANGE_ACCEPT_ALL_CHANNEL), with the leader's channel and seat then.
    public class PartyRecruit
    {
        public int Amount, MinLv, MaxLv, MinInspection, MaxInspection;
        public int[] Features;
        public string Comment, Password;
        public int Channel, Seat;
    }

    public partial class Character
    {
        public PartyRecruit PartyRecruit;  // the recruitment the character posts (null: none)
        public Character PartyLeader;      // the leader of the character's party (null: in none)
        public readonly List<int> PartyInvites = new List<int>();   // the characters that invited it into their parties (PARTY_INVITE_ASK_KBN)
    }

    public sealed partial class Server
    {
        public int OpenRaid;               // the raid a player opened with its starting item (UserRaids raid_id; 0: none)
    }

    public partial class GameSession
    {
        // a raid's starting item (sub kind USER_RAID_START) used on a field where raids start (Fields userraid_start) opens the
        // raid whose use_chr_item it is and is used up (InventoryUse); elsewhere, or when no raid takes it, it stays
        InventoryUseResponsePacket.Result UserRaidStart(BagItem item)
        {
            var field = FieldRow(Character.FieldNo);
            var raid = m_Server.Table("UserRaids").Find(r => (int)r["use_chr_item"] == item.No);
            if (field == null || !(bool)field["userraid_start"] || raid == null)
            {
                return InventoryUseResponsePacket.Result.NOT_USE_AREA;
            }
            m_Server.OpenRaid = (int)raid["raid_id"];
            Character.Take(item, 1);
            m_Server.Log("[game] " + m_Name + " " + Character.Name + " opens raid " + m_Server.OpenRaid);
            return InventoryUseResponsePacket.Result.OK;
        }

        partial void HandleField(PacketType type, BinaryInputStream request, ref bool handled)
        {
            if (handled)
            {
                return;
            }
            handled = true;
            switch (type)
            {
                case PacketType.PACKET_TYPE_PARTY_CHANGE_ACCEPT_ALL_CHANNEL: PartyChangeAccept(request); break;
                case PacketType.PARTY_LIST_ACCEPT: PartyListAccept(false); break;
                case PacketType.PACKET_TYPE_PARTY_LIST_ACCEPT_ALL_CHANNEL: PartyListAccept(true); break;
                case PacketType.PACKET_TYPE_PARTY_TAKEUP_ALL_CHANNEL: PartyTakeup(request); break;
                case PacketType.PACKET_TYPE_PARTY_INFO_FROM_PARTY_NO_KBN: PartyInfoFromPartyNo(request); break;
                case PacketType.PACKET_TYPE_PARTY_INVITE_ASK_KBN: PartyInviteAsk(request); break;
                case PacketType.PACKET_TYPE_PARTY_INVITE_ANSWER_KBN: PartyInviteAnswer(request); break;
                case PacketType.PARTY_LEAVE: PartyLeave(); break;
                case PacketType.PACKET_TYPE_USER_RAID_START_UID:
                    // UserRaidStartUIDRequestPacket: UserRaidStartUIDResponsePacket, the raid a player started (with a raid's
                    // starting item) that the character may join: RAID_UID_NONE while none is open
                    int openRaid = m_Server.OpenRaid;
                    Send(type, so =>
                    {
                        so.WriteInt((int)(openRaid != 0 ? ServerApiResult.GAMEAPIRESULT_OK : ServerApiResult.RAID_UID_NONE));
                        so.WriteInt(openRaid);
                    });
                    break;
                case PacketType.PACKET_TYPE_CHALLENG_CLEARINFO: ClearList(type, PvpRoomMode.Challenge); break;
                case PacketType.PACKET_TYPE_TECHNICAL_BATTLE_CLEAR_LIST: ClearList(type, PvpRoomMode.TechnicalBattle); break;
                case PacketType.PACKET_TYPE_TECHNICAL_BATTLE_BEST_RANKING_LIST: TechBattleBests(request); break;
                case PacketType.PACKET_TYPE_TECHNICAL_BATTLE_RANKING: TechBattleRanking(request); break;
                case PacketType.PACKET_TYPE_DUNGEON_CLEAR_LIST: ClearList(type, PvpRoomMode.EvolutionDungeon); break;
                case PacketType.PACKET_TYPE_USER_RAID_REWARD: UserRaidReward(request); break;
                case PacketType.PACKET_TYPE_TECHNICAL_BATTLE_RESULT: TechBattleResult(); break;
                case PacketType.PACKET_TYPE_CHALLENGEITEM_LIST_v2: ChallengeBoxList(request); break;
                case PacketType.PACKET_TYPE_CHALLENGEITEM_PAY: ChallengeBoxPay(request); break;
                case PacketType.PACKET_TYPE_CHALLENGEITEM_GAIN: ChallengeBoxGain(request); break;
                case PacketType.PACKET_TYPE_CHALLENGEITEM_EXPERT: ChallengeBoxJudge(request); break;
                case PacketType.PACKET_TYPE_RELIEF_SETTING: ReliefSetting(request); break;
                case PacketType.PACKET_TYPE_RELIFE_LIST: ReliefList(); break;
                case PacketType.PACKET_TYPE_PUSH_NOTIFICATION_MODE:
                    // PushNotificationModeRequestPacket (whose push notices the account takes: Config.NotifyConfig.PushNoticeType):
                    // kept for the account; PushNotificationModeResponsePacket (no body)
                    m_Account.PushNotificationMode = request.ReadShort();
                    m_Server.Log("[game] " + m_Name + " push notices of " + m_Account.GarnorexId + ": mode " + m_Account.PushNotificationMode);
                    Send(type, so => { });
                    break;
                default:
                    handled = false;
                    break;
            }
        }

        // the room's play begins (its waiting is over) at the room's next turn, a second later: PvpNotifyResponsePacket Start
        // to its members (after the answer that ended the waiting, which the client takes first)
        void RoomStarts(Room room)
        {
            RoomPlays(room);
            System.Threading.Tasks.Task.Delay(1000).ContinueWith(t =>
            {
                foreach (GameSession s in m_Listener.InWorld())
                {
                    bool member;
                    lock (room.Members) member = room.Members.Contains(s.Character);
                    if (member) s.Push(PacketType.PACKET_TYPE_PVP_NOTIFY, so => so.WriteShort((int)PvpStartNotify(room)));
                }
                QuestMapEnemyCount(room, true);
            });
        }

        // ReliefSetingsRequestPacket (room, relief): the room's members ask for rescue (or no longer); ReliefSetingsResponsePacket
        // OK, INVAILD_PARAMETER when there is no such room
        void ReliefSetting(BinaryInputStream request)
        {
            Room room = m_Server.FindRoom(request.ReadLongLong());
            if (room != null)
            {
                room.Relief = request.ReadBool();
            }
            Send(PacketType.PACKET_TYPE_RELIEF_SETTING, so => so.WriteInt((int)(room != null ? ServerApiResult.GAMEAPIRESULT_OK : ServerApiResult.GAMEAPIRESULT_INVAILD_PARAMETER)));
        }

        // ReliefListRequestPacket: ReliefListResponsePacket, the rooms asking for rescue that are not full (room, quest, maker,
        // members, wanted, field, the field on screen, entrance: the room's map for both, entrance 0); REFIEF_MOVE_MAP then
        // takes the rescuer into the room
        void ReliefList()
        {
            Room[] rooms = m_Server.Rooms(r => r.Relief && r.Members.Count < r.MaxJoin);
            Send(PacketType.PACKET_TYPE_RELIFE_LIST, so =>
            {
                so.WriteInt(rooms.Length);
                foreach (Room r in rooms)
                {
                    so.WriteLongLong(r.Uid);
                    so.WriteInt(r.MissionNo);
                    so.WriteInt(r.OwnerNo);
                    so.WriteInt(r.Members.Count);
                    so.WriteInt(r.MaxJoin);
                    so.WriteInt(r.MapNo);
                    so.WriteInt(r.MapNo);
                    so.WriteInt(0);
                }
            });
        }

        // PartyChangeAcceptAllChannelRequest (recruiting?, amount, levels, inspection, jobs, comment, password): the character
        // posts (or takes back) its party's recruitment; nothing is answered
        void PartyChangeAccept(BinaryInputStream request)
        {
            bool enable = request.ReadBool();
            var recruit = new PartyRecruit();
            recruit.Amount = request.ReadByte();
            recruit.MinLv = request.ReadShort();
            recruit.MaxLv = request.ReadShort();
            recruit.MinInspection = request.ReadInt();
            recruit.MaxInspection = request.ReadInt();
            recruit.Features = new int[request.ReadByte()];
            for (int i = 0; i < recruit.Features.Length; i++)
            {
                recruit.Features[i] = request.ReadInt();
            }
            recruit.Comment = request.ReadStdString(false);
            recruit.Password = request.ReadStdString(false);
            recruit.Channel = m_Channel;
            recruit.Seat = Seat;
            if (Character != null)
            {
                Character.PartyRecruit = enable ? recruit : null;
            }
        }

        // PartyListAcceptRequest / PartyListAcceptAllChannelRequest: PartyListAcceptResponse / PartyListAcceptAllChannelResponse,
        // the recruitments the characters posted (on this channel, or on every channel with their channels); a party's number is
        // its leader's character number
        void PartyListAccept(bool allChannels)
        {
            List<Character> posting = new List<Character>(Array.FindAll(m_Server.Accounts.AllCharacters(),
                c => c.PartyRecruit != null && (allChannels || c.PartyRecruit.Channel == m_Channel)));
            Send(allChannels ? PacketType.PACKET_TYPE_PARTY_LIST_ACCEPT_ALL_CHANNEL : PacketType.PARTY_LIST_ACCEPT, so =>
            {
                so.WriteByte(posting.Count);
                foreach (Character c in posting)
                {
                    PartyRecruit r = c.PartyRecruit;
                    so.WriteByte(r.Seat & 0xFF);
                    so.WriteByte(r.Amount);
                    so.WriteShort(r.MinLv);
                    so.WriteShort(r.MaxLv);
                    so.WriteInt(r.MinInspection);
                    so.WriteInt(r.MaxInspection);
                    so.WriteByte(r.Features.Length);
                    foreach (int f in r.Features)
                    {
                        so.WriteInt(f);
                    }
                    so.WriteStdString(r.Comment, false);
                    so.WriteStdString(r.Password, false);
                }
                so.WriteBool(true);                    // the leaders follow
                foreach (Character c in posting)
                {
                    so.WriteInt(c.No);
                    so.WriteStdString(c.Name, false);
                }
                foreach (Character c in posting)
                {
                    so.WriteByte(c.PartyRecruit.Seat >> 8);
                }
                if (allChannels)
                {
                    foreach (Character c in posting)
                    {
                        so.WriteInt(c.PartyRecruit.Channel);
                    }
                }
                foreach (Character c in posting)
                {
                    so.WriteLongLong(c.No);            // party number
                }
            });
        }

        // PartyTakeupAllChannelRequest (the party's seat, password, kind, its leader): PartyTakeupAllChannelResponse 0 when the
        // character joins the party its leader recruits for (with the recruitment's password), else JOIN_PARTY_IS_NOTING
        void PartyTakeup(BinaryInputStream request)
        {
            request.ReadByte();                        // seat (low byte)
            string password = request.ReadStdString(false);
            request.ReadInt();                         // party kind
            int leaderNo = request.ReadInt();
            Character leader = m_Server.Accounts.FindCharacter(leaderNo);
            if (Character == null || leader == null || leader.PartyRecruit == null || leader == Character || leader.PartyRecruit.Password != password)
            {
                Send(PacketType.PACKET_TYPE_PARTY_TAKEUP_ALL_CHANNEL, so => so.WriteInt((int)ServerApiResult.GAMEAPIRESULT_JOIN_PARTY_IS_NOTING));
                return;
            }
            leader.PartyLeader = leader;
            Character.PartyLeader = leader;
            NotifyParty(leader, Character, "notify_party_join " + Character.Name);
            m_Server.Log("[game] " + m_Name + " " + Character.Name + " joins the party of " + leader.Name);
            Send(PacketType.PACKET_TYPE_PARTY_TAKEUP_ALL_CHANNEL, so => so.WriteInt(0));
        }

        // the members of the party this character leads: it and those who joined it
        Character[] PartyMembers(Character leader)
        {
            return Array.FindAll(m_Server.Accounts.AllCharacters(), c => c == leader || c.PartyLeader == leader);
        }

        // a system chat line (NetManager.DoSystemNotifyChatLog: notify_party_join / notify_party_leave and the member's name) to
        // the members of the party that leader leads who play now, the one who joins or leaves left out
        void NotifyParty(Character leader, Character except, string line)
        {
            foreach (Character c in PartyMembers(leader))
            {
                if (c != except) NotifyCharacter(c.No, line);
            }
        }

        // PartyLeaveRequest (no body): the character leaves its party and its recruitment goes (PartyManager.PartySecede forgets
        // both, then reads its party again, PARTY_INFO); the others stay a party, the next of them leading when the leader left,
        // and are told (notify_party_leave); a lone member's leave ends the party. Nothing is answered: the client sends it and
        // waits for no answer
        void PartyLeave()
        {
            Character leaving = Character;
            if (leaving == null) return;
            Character leader = leaving.PartyLeader;
            leaving.PartyRecruit = null;
            leaving.PartyLeader = null;
            if (leader == null) return;
            Character[] others = Array.FindAll(PartyMembers(leader), c => c != leaving);
            if (leader == leaving)
            {
                foreach (Character c in others) c.PartyLeader = others[0];
            }
            if (others.Length > 0) NotifyParty(others[0].PartyLeader, null, "notify_party_leave " + leaving.Name);
            m_Server.Log("[game] " + m_Name + " " + leaving.Name + " leaves the party of " + leader.Name + (others.Length > 0 ? "" : ": the party ends"));
        }

        // PartyGetInfoFromPartyNoRequest (party: its leader's number): PartyInfoFromPartyNoResponse, the members of the party
        // that leader recruits for, leads or, in none, invites to (number, name, exp, job), then their levels; _DATA_NOT_FOUND for
        // no such party
        void PartyInfoFromPartyNo(BinaryInputStream request)
        {
            Character leader = m_Server.Accounts.FindCharacter((int)request.ReadLongLong());
            Character[] members = leader != null && (leader.PartyRecruit != null || leader.PartyLeader == leader
                || leader.PartyLeader == null && Array.Exists(m_Server.Accounts.AllCharacters(), c => c.PartyInvites.Contains(leader.No))) ? PartyMembers(leader) : null;
            Send(PacketType.PACKET_TYPE_PARTY_INFO_FROM_PARTY_NO_KBN, so =>
            {
                so.WriteInt((int)(members != null ? ServerApiResult.GAMEAPIRESULT_OK : ServerApiResult._DATA_NOT_FOUND));
                if (members == null) return;
                so.WriteInt(members.Length);
                foreach (Character m in members)
                {
                    so.WriteInt(m.No);
                    so.WriteStdString(m.Name, false);
                    so.WriteLongLong(0);               // exp
                    so.WriteInt(m.Job);
                }
                foreach (Character m in members)
                {
                    so.WriteInt(m.Level);
                }
            });
        }

        // PartyInviteAskRequest (character, message): the invitation is kept for that character, whose client, when it plays, is
        // told (PartyInvitePromptRespons: the inviter, the message, the party's number: its leader's, the inviter's own when in
        // none); the answer is the inviter's PartyInviteAskRespons (PartyInviteAnswer); no such character is answered at once
        void PartyInviteAsk(BinaryInputStream request)
        {
            int target = request.ReadInt();
            string message = request.ReadStdString(false);
            Character asked = m_Server.Accounts.FindCharacter(target);
            if (asked == null || Character == null)
            {
                Send(PacketType.PACKET_TYPE_PARTY_INVITE_ASK_KBN, so =>
                {
                    so.WriteInt((int)ServerApiResult.GAMEAPIRESULT_INVAILD_PARAMETER);
                    so.WriteInt(0);                    // not accepted
                    so.WriteInt(target);
                });
                return;
            }
            lock (asked.PartyInvites)
            {
                if (!asked.PartyInvites.Contains(Character.No)) asked.PartyInvites.Add(Character.No);
            }
            Character inviter = Character, leader = Character.PartyLeader ?? Character;
            GameSession session = m_Server.SessionOf(asked.No);
            if (session != null)
            {
                session.Push(PacketType.PACKET_TYPE_PARTY_INVITE_PROMPT_KBN, so =>
                {
                    so.WriteInt(inviter.No);
                    so.WriteStdString(inviter.Name, false);
                    so.WriteStdString(message, false);
                    so.WriteLongLong(leader.No);       // party number
                });
            }
            m_Server.Log("[game] " + inviter.Name + " invites " + asked.Name + " into the party of " + leader.Name);
        }

        // PartyInviteAnswerRequest (the character that invited, yes?): the invitation goes, a yes makes the character a member of
        // the inviter's party (the inviter its leader when in none), and the inviter's client, when it plays, is told
        // (PartyInviteAskRespons: FREIND_LIST_ADD_SUCCESS, the answer, the one who answered); PartyInviteAnswerRespons OK,
        // INVAILD_PARAMETER for no such invitation
        void PartyInviteAnswer(BinaryInputStream request)
        {
            int inviterNo = request.ReadInt();
            bool yes = request.ReadBool();
            Character answering = Character, inviter = null;
            if (answering != null)
            {
                lock (answering.PartyInvites) if (answering.PartyInvites.Remove(inviterNo)) inviter = m_Server.Accounts.FindCharacter(inviterNo);
            }
            if (inviter != null)
            {
                if (yes)
                {
                    Character leader = inviter.PartyLeader ?? inviter;
                    leader.PartyLeader = leader;
                    answering.PartyLeader = leader;
                    NotifyParty(leader, answering, "notify_party_join " + answering.Name);
                }
                GameSession session = m_Server.SessionOf(inviter.No);
                if (session != null)
                {
                    session.Push(PacketType.PACKET_TYPE_PARTY_INVITE_ASK_KBN, so =>
                    {
                        so.WriteInt((int)ServerApiResult.FREIND_LIST_ADD_SUCCESS);
                        so.WriteInt(yes ? 1 : 0);
                        so.WriteInt(answering.No);
                    });
                }
                m_Server.Log("[game] " + answering.Name + (yes ? " joins " : " declines ") + "the party " + inviter.Name + " invited it into");
            }
            Send(PacketType.PACKET_TYPE_PARTY_INVITE_ANSWER_KBN, so => so.WriteInt((int)(inviter != null ? ServerApiResult.GAMEAPIRESULT_OK : ServerApiResult.GAMEAPIRESULT_INVAILD_PARAMETER)));
        }
    }
}
