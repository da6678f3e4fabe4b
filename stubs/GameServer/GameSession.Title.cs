// Stand-in for the game's servers: the requests of the title, character select, tutorial and job menu jobs (GameSession's hooks).
using System;
using System.Linq;

namespace GameServer
{
    public partial class GameSession
    {
        partial void HandleTitle(PacketType type, BinaryInputStream request, ref bool handled)
        {
            if (handled)
            {
                return;
            }
            handled = true;
            switch (type)
            {
                case PacketType.PACKET_TYPE_CHRDEL: CharacterDelete(request); break;
                case PacketType.PACKET_TYPE_DELETE_CHARACTER_LIST: DeletedCharacterList(); break;
                case PacketType.PACKET_TYPE_DELETE_CHARACTER_RESURRECTION: DeletedCharacterRestore(request); break;
                case PacketType.PACKET_TYPE_EVENT_CHARACTER_RESET: CharacterReset(); break;
                case PacketType.PACKET_TYPE_TUTORIAL_SPECIAL: TutorialSpecial(request); break;
                case PacketType.PACKET_TYPE_FACEBOOK_GAIN: FacebookGain(); break;
                case PacketType.PACKET_TYPE_GOOGLEREVIEW_GAIN: ReviewGain(type, ref m_Account.GoogleReviewRewardGained); break;
                case PacketType.PACKET_TYPE_IOSREVIEW_GAIN: ReviewGain(type, ref m_Account.IosReviewRewardGained); break;
                case PacketType.PACKET_TYPE_LERNING_SKILL_RESET_KBN: LearntSkillReset(); break;
                default: handled = false; break;
            }
        }

        partial void CommandTitle(string command, string args, ref bool handled)
        {
            if (Character == null) return;
            switch (command)
            {
                case "BeginnerJobChange": BeginnerJobChange(args); handled = true; break;
                case "BeginnerStatusReset": BeginnerStatusReset(); handled = true; break;
            }
        }

        // whether the character is of a first job (Features.json jobRank 1) at most at the level up to which it may change
        // again (Consts ReChangeJobMaxLevel, 30 without the row, as the job window)
        bool MayChangeFirstJobAgain(Character c)
        {
            var row = m_Server.Table("Features").Find(r => (int)r["id"] == c.Job);
            return row != null && (int)row["jobRank"] == 1 && c.Level <= ConstNumber(GameConstants.RECHANGE_JOB_MAX_LV, 30);
        }

        // the job menu's change again (BeginnerJobChange job): a first job up to that level takes another first job, its skills
        // reset to the first level of the new job's tree (ResetSkills); "result takeOff" (nothing taken off; INVAILD_PARAMETER:
        // not another first job; INVAILD_STATE: not a first job of that level), then its status with the new job
        void BeginnerJobChange(string args)
        {
            Character c = Character;
            int job = int.Parse(args.Trim());
            var row = m_Server.Table("Features").Find(r => (int)r["id"] == job);
            ServerApiResult result = ServerApiResult.GAMEAPIRESULT_OK;
            if (row == null || (int)row["jobRank"] != 1 || job == c.Job) result = ServerApiResult.GAMEAPIRESULT_INVAILD_PARAMETER;
            else if (!MayChangeFirstJobAgain(c)) result = ServerApiResult.GAMEAPIRESULT_INVAILD_STATE;
            else
            {
                c.Job = (byte)job;
                ResetSkills(c);
            }
            m_Server.Log("[game] " + m_Name + " BeginnerJobChange " + job + ": " + result);
            SendCommand("BeginnerJobChange", (int)result + " 0");
            if (result == ServerApiResult.GAMEAPIRESULT_OK) PushChrStat(c);
        }

        // the job menu's status reset (BeginnerStatusReset): a first job up to that level gets the points it placed back to
        // place again; "result"
        void BeginnerStatusReset()
        {
            Character c = Character;
            ServerApiResult result = ServerApiResult.GAMEAPIRESULT_INVAILD_STATE;
            if (MayChangeFirstJobAgain(c))
            {
                var status = m_Server.Settings.NewCharacter;
                c.StatusPoints += c.Str - status.Str + c.Dex - status.Dex + c.Int - status.Int + c.Vit - status.Vit + c.Men - status.Men;
                c.Str = status.Str;
                c.Dex = status.Dex;
                c.Int = status.Int;
                c.Vit = status.Vit;
                c.Men = status.Men;
                result = ServerApiResult.GAMEAPIRESULT_OK;
            }
            SendCommand("BeginnerStatusReset", ((int)result).ToString());
        }

        // LerningSkillResetRequest (the job menu's skill reset): ResetSkills; LerningSkillResetResponsePacket (result)
        void LearntSkillReset()
        {
            Character c = Character;
            if (c != null)
            {
                ResetSkills(c);
            }
            Send(PacketType.PACKET_TYPE_LERNING_SKILL_RESET_KBN, so => so.WriteInt((int)(c != null ? ServerApiResult.GAMEAPIRESULT_OK : ServerApiResult.GAMEAPIRESULT_INVAILD_STATE)));
        }

        // the character forgets the skills it learnt and holds again the first level of its job's tree, as the job change gave it
        // (the skill menu levels those up; it learns no first level)
        void ResetSkills(Character c)
        {
            c.LearntSkills.Clear();
            GiveJobSkills(c);
        }

        // CharaDelRequest (character number): the account's character leaves the list; CharaDelResponse (PacketResult)
        void CharacterDelete(BinaryInputStream request)
        {
            int no = request.ReadInt();
            Character c = m_Server.Accounts.FindCharacter(m_Account, no);
            if (c != null)
            {
                lock (m_Account.Characters)
                {
                    m_Account.Characters.Remove(c);
                    m_Account.DeletedCharacters.Add(c);
                }
                m_Server.Log("[game] " + m_Name + " CHRDEL \"" + c.Name + "\" no " + no);
            }
            Send(PacketType.PACKET_TYPE_CHRDEL, so => so.WriteByte((int)(c != null ? PacketResult.PACKET_RES_OK : PacketResult.PACKET_RES_NG)));
        }

        // EventCharacterResetRequest: the character's level, status and skills go back to a new character's (its job, items
        // and money stay); EventCharacterResetResponse (result), then its new status (CHRSTAT)
        void CharacterReset()
        {
            Character c = Character;
            if (c != null)
            {
                var status = m_Server.Settings.NewCharacter;
                c.Level = status.Level;
                c.Hp = c.MaxHp = status.MaxHp;
                c.Sp = c.MaxSp = status.MaxSp;
                c.Str = status.Str;
                c.Dex = status.Dex;
                c.Int = status.Int;
                c.Vit = status.Vit;
                c.Men = status.Men;
                c.StatusPoints = status.StatusPoints;
                c.LearntSkills.Clear();
            }
            Send(PacketType.PACKET_TYPE_EVENT_CHARACTER_RESET, so => so.WriteInt((int)(c != null ? ServerApiResult.ERR_NONE : ServerApiResult.GAMEAPIRESULT_INVAILD_STATE)));
            if (c != null) PushChrStat(c);
        }

        // TutorialSpecialRequest (command, arguments) of the tutorial NPC: "GetItem <item> <count>" puts the items into the
        // character's bag; "PopMob <monster> <level> <x> <y> <z>" calls up the monster there (from the character) and
        // "RemMobAll" sends those it called up away (GameSession.Monsters.cs); TutorialSpecialResponsePacket (result)
        void TutorialSpecial(BinaryInputStream request)
        {
            string command = request.ReadStdString(false);
            string[] args = request.ReadStdString(true).Split(' ');
            ServerApiResult result = ServerApiResult.GAMEAPIRESULT_OK;
            if (Character == null)
            {
                result = ServerApiResult.GAMEAPIRESULT_INVAILD_STATE;
            }
            else if (command == "GetItem")
            {
                Character.Give(int.Parse(args[0]), int.Parse(args[1]));
            }
            else if (command == "PopMob")
            {
                PopMob(args);
            }
            else if (command == "RemMobAll")
            {
                RemoveMobs();
            }
            else
            {
                result = ServerApiResult.GAMEAPIRESULT_INVAILD_PARAMETER;
            }
            m_Server.Log("[game] " + m_Name + " TUTORIAL_SPECIAL " + command + " " + string.Join(" ", args) + ": " + result);
            Send(PacketType.PACKET_TYPE_TUTORIAL_SPECIAL, so => so.WriteInt((int)result));
        }

        // FacebookGainRequest (after the Facebook page, from the title): the account's Facebook reward, once; FacebookGainResponse
        // (FacebookGainSuccess, or FacebookGainAlready when the account has it)
        void FacebookGain()
        {
            ServerApiResult result;
            lock (m_Account)
            {
                result = m_Account.FacebookRewardGained ? ServerApiResult.FacebookGainAlready : ServerApiResult.FacebookGainSuccess;
                m_Account.FacebookRewardGained = true;
            }
            m_Server.Log("[game] " + m_Name + " FACEBOOK_GAIN: " + result);
            Send(PacketType.PACKET_TYPE_FACEBOOK_GAIN, so => so.WriteInt((int)result));
        }

        // GoogleReviewGainRequest / IosReviewGainRequest (after the store review): the account's review reward, once; the
        // response (OK, or ALREADY_GAIN_REVIEW_REWARD when the account has it)
        void ReviewGain(PacketType type, ref bool gained)
        {
            ServerApiResult result;
            lock (m_Account)
            {
                result = gained ? ServerApiResult.ALREADY_GAIN_REVIEW_REWARD : ServerApiResult.GAMEAPIRESULT_OK;
                gained = true;
            }
            m_Server.Log("[game] " + m_Name + " " + type + ": " + result);
            Send(type, so => so.WriteInt((int)result));
        }

        // DeleteChrListRequest: DeleteChrListResponse, the account's deleted characters with their looks (nothing worn)
        void DeletedCharacterList()
        {
            Character[] deleted;
            lock (m_Account.Characters)
            {
                deleted = m_Account.DeletedCharacters.ToArray();
            }
            int max = m_Server.Settings.MaxCharacters;
            Send(PacketType.PACKET_TYPE_DELETE_CHARACTER_LIST, so =>
            {
                so.WriteByte(max);
                so.WriteByte(Math.Max(0, max - m_Server.Accounts.CharactersOf(m_Account).Length));
                so.WriteByte(deleted.Length);
                foreach (Character c in deleted)
                {
                    so.WriteInt(c.No);
                    so.WriteStdString(c.Name, false);
                    so.WriteShort(c.Level);
                    so.WriteByte(c.Job);
                    so.WriteInt(c.ReincarnationCount);
                    so.WriteInt(c.Gender);
                    so.WriteInt(c.Face);
                    so.WriteInt(c.HairStyle);
                    so.WriteInt(0);                    // tops
                    so.WriteInt(0);                    // bottoms
                    so.WriteInt(c.SkinColor);
                    so.WriteInt(c.HairColor);
                    for (int i = 0; i < 13; i++)
                    {
                        so.WriteInt(0);                // weapons, head and the avatar's parts: nothing worn
                    }
                }
            });
        }

        // DeleteChrResurrectionRequest (character number, the restoration item's unique number): the deleted character
        // comes back to the list for one restoration item of the bag while the list has room; DeleteChrResurrectionResponse
        void DeletedCharacterRestore(BinaryInputStream request)
        {
            int no = request.ReadInt();
            long uid = request.ReadLongLong();
            ServerApiResult result = ServerApiResult.GAMEAPIRESULT_FAIL;
            BagItem item = Character != null ? Character.FindItem(uid) : null;
            ItemRow row = item != null ? ItemRows.Find(item.No) : null;
            if (row != null && row.SubKind == (int)ItemElementBase.NewItemSubKind.RESTORATION_DELETED_CHARACTER)
            {
                lock (m_Account.Characters)
                {
                    Character c = m_Account.DeletedCharacters.Find(d => d.No == no);
                    if (c != null && m_Account.Characters.Count < m_Server.Settings.MaxCharacters)
                    {
                        m_Account.DeletedCharacters.Remove(c);
                        m_Account.Characters.Add(c);
                        Character.Take(item, 1);
                        result = ServerApiResult.GAMEAPIRESULT_OK;
                    }
                }
            }
            Send(PacketType.PACKET_TYPE_DELETE_CHARACTER_RESURRECTION, so => so.WriteInt((int)result));
        }
    }
}
