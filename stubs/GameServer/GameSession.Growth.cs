// Stand-in for the game's servers: the requests of the character growth jobs (job storage, skill boost, job release,
// reincarnation and its awakening skills).
using System;
using System.IO;
using System.Linq;
using Newtonsoft.Json.Linq;

namespace GameServer
{
    public partial class GameSession
    {
        partial void HandleGrowth(PacketType type, BinaryInputStream request, ref bool handled)
        {
            if (handled || Character == null) return;
            handled = true;
            switch (type)
            {
                case PacketType.PACKET_TYPE_JOB_STRAGE: JobStrage(); break;
                case PacketType.PACKET_TYPE_REINCARNATION_LEARNING_BONUS_SKILL: ReincarnationLearningBonusSkill(); break;
                case PacketType.PACKET_TYPE_BOOST_ALL_SKILL: BoostAllSkill(request); break;
                case PacketType.PACKET_TYPE_CANCEL_SKILLBOOST: CancelSkillBoost(); break;
                case PacketType.PACKET_TYPE_SKILLBOOST_INFO: SkillBoostInfoOfCharacter(); break;
                case PacketType.PACKET_TYPE_REINCARNATION_EXEC: ReincarnationExec(request); break;
                case PacketType.PACKET_TYPE_REINCARNATION_CHANGE_BONUS_SKILL_CHECK: ReincarnationChangeBonusSkillCheck(); break;
                case PacketType.PACKET_TYPE_REINCARNATION_CHANGE_BONUS_SKILL: ReincarnationChangeBonusSkill(request); break;
                case PacketType.PACKET_TYPE_CHANGE_GENDER_BY_ITEM: ChangeGenderByItem(request); break;
                case PacketType.PACKET_TYPE_HAIR_SALON_MODIFY: HairSalonModify(request); break;
                default: handled = false; break;
            }
        }

        partial void CommandGrowth(string command, string args, ref bool handled)
        {
            if (Character == null) return;
            switch (command)
            {
                case "LiberationJob": LiberationJob(args); handled = true; break;
                case "LiberationJob_stone": LiberationJobStone(args); handled = true; break;
                case "QuestClearCheck": QuestClearCheck(args); handled = true; break;
            }
        }

        // JobStrageRespons: the released jobs (job no, job exp, master skill item), then whether their skills are complete
        void JobStrage()
        {
            Character c = Character;
            Send(PacketType.PACKET_TYPE_JOB_STRAGE, so =>
            {
                so.WriteShort(c.ReleasedJobs.Count);
                foreach (int job in c.ReleasedJobs)
                {
                    so.WriteByte(job);
                    so.WriteInt(job == c.Job ? c.JobExp : 0);
                    so.WriteInt(0);                    // no master skill registered
                }
                foreach (int job in c.ReleasedJobs)
                {
                    so.WriteBool(Mastered(c, job));    // all its skills learnt
                }
            });
        }

        // ReinCarnationLearningBonusSkillResponsePacket: a reincarnated character learns the awakening skill of each skill
        // of its job's tree (SkillTreeNodes; the first ReincarnationBonusSkill row of that source skill, as the client's
        // find) it does not hold yet; OK with them, else not OK (the client shows no list)
        void ReincarnationLearningBonusSkill()
        {
            Character c = Character;
            var learnt = new System.Collections.Generic.List<int>();
            if (c.ReincarnationCount > 0)
            {
                foreach (JArray node in DatRows("SkillTreeNodes"))
                {
                    if ((int)node[0] != c.Job) continue;
                    foreach (JArray bonus in DatRows("ReincarnationBonusSkill"))
                    {
                        if ((int)bonus[0] != (int)node[1]) continue;
                        if (!c.ReincarnationBonusSkills.Exists(held => BonusSkillGroupMates(held).Contains((int)bonus[1]) || held == (int)bonus[1])) learnt.Add((int)bonus[1]);
                        break;
                    }
                }
            }
            c.ReincarnationBonusSkills.AddRange(learnt);
            Send(PacketType.PACKET_TYPE_REINCARNATION_LEARNING_BONUS_SKILL, so =>
            {
                so.WriteInt((int)(learnt.Count > 0 ? ServerApiResult.GAMEAPIRESULT_OK : ServerApiResult.GAMEAPIRESULT_INVAILD_STATE));
                so.WriteInt(learnt.Count);
                foreach (int skill in learnt) so.WriteInt(skill);
            });
        }

        // ReinCarnationChangeCheckBonusSkillResponsePacket: OK when the character holds an awakening skill of a group with
        // another skill to change to
        void ReincarnationChangeBonusSkillCheck()
        {
            bool changeable = Character.ReincarnationBonusSkills.Exists(skill => BonusSkillGroupMates(skill).Count > 0);
            Send(PacketType.PACKET_TYPE_REINCARNATION_CHANGE_BONUS_SKILL_CHECK, so =>
                so.WriteInt((int)(changeable ? ServerApiResult.GAMEAPIRESULT_OK : ServerApiResult.GAMEAPIRESULT_INVAILD_STATE)));
        }

        // ReinCarnationChangeBonusSkillRequestPacket (item, held awakening skill, the one of its group to take instead): the
        // change item of the bag is used up; ReinCarnationChangeBonusSkillResponsePacket (result)
        void ReincarnationChangeBonusSkill(BinaryInputStream request)
        {
            Character c = Character;
            BagItem ticket = c.FindItem(request.ReadLongLong());
            int from = request.ReadInt();
            int to = request.ReadInt();
            int index = c.ReincarnationBonusSkills.IndexOf(from);
            bool ok = ticket != null && index >= 0 && BonusSkillGroupMates(from).Contains(to) && !c.ReincarnationBonusSkills.Contains(to);
            if (ok)
            {
                c.Take(ticket, 1);
                c.ReincarnationBonusSkills[index] = to;
            }
            Send(PacketType.PACKET_TYPE_REINCARNATION_CHANGE_BONUS_SKILL, so =>
                so.WriteInt((int)(ok ? ServerApiResult.GAMEAPIRESULT_OK : ServerApiResult.GAMEAPIRESULT_INVAILD_PARAMETER)));
        }

        // the other awakening skills of the group of this one (ReincarnationBonusSkill; group 0: none)
        System.Collections.Generic.List<int> BonusSkillGroupMates(int bonusSkill)
        {
            var mates = new System.Collections.Generic.List<int>();
            int group = 0;
            foreach (JArray row in DatRows("ReincarnationBonusSkill"))
            {
                if ((int)row[1] == bonusSkill) group = (int)row[2];
            }
            foreach (JArray row in DatRows("ReincarnationBonusSkill"))
            {
                if (group != 0 && (int)row[2] == group && (int)row[1] != bonusSkill) mates.Add((int)row[1]);
            }
            return mates;
        }

        // BoostAllSkillRequestPacket (SkillBoostTable id): the boost of that row starts if the character holds its job
        // exp and is not cooling down; BoostAllSkillResponsePacket (result, job exp left)
        void BoostAllSkill(BinaryInputStream request)
        {
            Character c = Character;
            int table = request.ReadByte();
            JArray row = DatRow("SkillBoostTable", table);
            ServerApiResult result = ServerApiResult.GAMEAPIRESULT_OK;
            if (row == null) result = ServerApiResult.GAMEAPIRESULT_INVAILD_PARAMETER;
            else if (DateTime.UtcNow < c.SkillBoostCoolUntil) result = ServerApiResult.SKILLBOOST_IS_COOLTIME_NOW;
            else if (c.JobExp < (int)row[3]) result = ServerApiResult.NOT_ENOUGH_JOBEXP;
            if (result == ServerApiResult.GAMEAPIRESULT_OK)
            {
                c.JobExp -= (int)row[3];
                c.SkillBoostTable = table;
                c.SkillBoostUntil = DateTime.UtcNow.AddSeconds((int)row[1]);
                c.SkillBoostCoolUntil = c.SkillBoostUntil.AddSeconds((int)row[2]);
            }
            Send(PacketType.PACKET_TYPE_BOOST_ALL_SKILL, so =>
            {
                so.WriteInt((int)result);
                so.WriteInt(c.JobExp);
            });
        }

        // CancelSkillBoostResponsePacket: a running boost ends and its cool time starts
        void CancelSkillBoost()
        {
            Character c = Character;
            bool running = DateTime.UtcNow < c.SkillBoostUntil;
            if (running)
            {
                JArray row = DatRow("SkillBoostTable", c.SkillBoostTable);
                c.SkillBoostUntil = DateTime.UtcNow;
                c.SkillBoostCoolUntil = c.SkillBoostUntil.AddSeconds(row != null ? (int)row[2] : 0);
            }
            Send(PacketType.PACKET_TYPE_CANCEL_SKILLBOOST, so =>
                so.WriteInt((int)(running ? ServerApiResult.GAMEAPIRESULT_OK : ServerApiResult.GAMEAPIRESULT_INVAILD_STATE)));
        }

        // SkillBoostInfoResponsePacket: the character's boost (running, cooling down or none) and its times
        void SkillBoostInfoOfCharacter()
        {
            Character c = Character;
            DateTime now = DateTime.UtcNow;
            JArray row = DatRow("SkillBoostTable", c.SkillBoostTable);
            SKILLBOOST_STATE state = now < c.SkillBoostUntil ? SKILLBOOST_STATE.VALID
                : now < c.SkillBoostCoolUntil ? SKILLBOOST_STATE.COOL_TIME : SKILLBOOST_STATE.NONE;
            Send(PacketType.PACKET_TYPE_SKILLBOOST_INFO, so =>
            {
                so.WriteByte((int)state);
                so.WriteInt(row != null ? (int)row[1] : 0);                                   // effect time
                so.WriteInt(row != null ? (int)row[2] : 0);                                   // cool time
                so.WriteInt(state == SKILLBOOST_STATE.VALID ? (int)(c.SkillBoostUntil - now).TotalSeconds : 0);
                so.WriteInt(state == SKILLBOOST_STATE.COOL_TIME ? (int)(c.SkillBoostCoolUntil - now).TotalSeconds : 0);
                so.WriteShort(0);                      // boosted skills
            });
        }

        // LiberationJob <job>: the second job change of the character's first job is released for the job exp it costs
        // (Consts SecondJobChangeNeedJEXP, else 100000, as the client reads it) at the level it needs (SecondJobChangeLevel, 50);
        // a job after the own one with a SecondFeatureSettings row (the second job unlock menu's, the third job's) is unlocked
        // for its items
        void LiberationJob(string args)
        {
            Character c = Character;
            int job = int.Parse(args.Trim());
            if (job != c.Job && UnlockJob(c, job))
            {
                return;
            }
            int needExp = ConstInt(GameConstants.SECOND_JOBCHANGE_NEED_JEXP, 100000);
            int needLevel = ConstInt(GameConstants.SECOND_JOBCHANGE_LEVEL, 50);
            ServerApiResult result = ServerApiResult.GAMEAPIRESULT_OK;
            if (job != c.Job || c.ReleasedJobs.Contains(job)) result = ServerApiResult.GAMEAPIRESULT_INVAILD_PARAMETER;
            else if (c.Level < needLevel) result = ServerApiResult.GAMEAPIRESULT_INVAILD_STATE;
            else if (c.JobExp < needExp) result = ServerApiResult.NOT_ENOUGH_JOBEXP;
            if (result == ServerApiResult.GAMEAPIRESULT_OK)
            {
                c.JobExp -= needExp;
                c.ReleasedJobs.Add(job);
            }
            SendCommand("LiberationJob", ((int)result).ToString());
        }

        // LiberationJob_stone <job>: a job after the character's own whose SecondFeatureSettings row lets the unlock item
        // release it (stoneUnlockOk) is released for one unlock item of the bag (Consts SecondJobChangeUnlockItemNo: its first
        // value while no such job is released, its second after, as the unlock menu looks for it); "result" (INVAILD_PARAMETER:
        // no such job, or released already; TOO_LOW_AMOUNT: no unlock item held)
        void LiberationJobStone(string args)
        {
            Character c = Character;
            int job = int.Parse(args.Trim());
            var unlock = UnlockRow(c, job);
            int unlocked = c.ReleasedJobs.Count(j => m_Server.Table("SecondFeatureSettings").Exists(r => (int)r["jobId"] == j));
            var consts = m_Server.Table("Consts").Find(r => (string)r["const_name"] == GameConstants.SECOND_JOBCHANGE_UNLOCK_ITEM_NO);
            int no;
            int.TryParse(consts != null ? (string)consts[unlocked == 0 ? "value0" : "value1"] : null, out no);
            BagItem stone = c.Bag.Find(b => b.No == no && !c.IsWorn(b.Uid) && !b.Locked);
            ServerApiResult result = ServerApiResult.GAMEAPIRESULT_OK;
            if (unlock == null || (int)unlock["stoneUnlockOk"] == 0 || c.ReleasedJobs.Contains(job)) result = ServerApiResult.GAMEAPIRESULT_INVAILD_PARAMETER;
            else if (stone == null) result = ServerApiResult.GAMEAPIRESULT_TOO_LOW_AMOUNT;
            if (result == ServerApiResult.GAMEAPIRESULT_OK)
            {
                c.Take(stone, 1);
                c.ReleasedJobs.Add(job);
            }
            m_Server.Log("[game] " + m_Name + " LiberationJob_stone " + job + " of " + c.Name + " (item " + no + "): " + result);
            SendCommand("LiberationJob_stone", ((int)result).ToString());
        }

        // a job after the character's own (Features formerJobId / formerJobId2) with a SecondFeatureSettings row, unlocked
        // (LiberationJob): at the row's unlock level, with the jobs it names mastered (needMasterJob1/2), the character gives its
        // unlock items (bag, then warehouse) and may take that job; "result" (OK; TOO_LOW_LV; INVAILD_STATE: a job to master
        // first is not; TOO_LOW_AMOUNT: too few items; INVAILD_PARAMETER: released already). False for a job of no such row.
        bool UnlockJob(Character c, int job)
        {
            var unlock = UnlockRow(c, job);
            if (unlock == null)
            {
                return false;
            }
            ServerApiResult result = ServerApiResult.GAMEAPIRESULT_OK;
            var held = new System.Collections.Generic.List<BagItem>(c.Bag.FindAll(b => !c.IsWorn(b.Uid) && !b.Locked));
            held.AddRange(c.Garage.FindAll(b => !b.Locked));
            for (int i = 1; i <= 5; i++)
            {
                int no = (int)unlock["unlockItem" + i];
                if (no != 0 && held.FindAll(b => b.No == no).Sum(b => b.Count) < (int)unlock["unlockItemCount" + i]) result = ServerApiResult.GAMEAPIRESULT_TOO_LOW_AMOUNT;
            }
            if (c.ReleasedJobs.Contains(job)) result = ServerApiResult.GAMEAPIRESULT_INVAILD_PARAMETER;
            else if (c.Level < (int)unlock["unlockLevel"]) result = ServerApiResult.GAMEAPIRESULT_TOO_LOW_LV;
            else if (!Mastered(c, (int)unlock["needMasterJob1"]) || !Mastered(c, (int)unlock["needMasterJob2"])) result = ServerApiResult.GAMEAPIRESULT_INVAILD_STATE;
            if (result == ServerApiResult.GAMEAPIRESULT_OK)
            {
                for (int i = 1; i <= 5; i++)
                {
                    int no = (int)unlock["unlockItem" + i];
                    int left = (int)unlock["unlockItemCount" + i];
                    foreach (BagItem item in held.FindAll(b => b.No == no))
                    {
                        if (left <= 0 || no == 0) break;
                        int taken = Math.Min(left, item.Count);
                        left -= taken;
                        if (c.Bag.Contains(item)) c.Take(item, taken);
                        else if ((item.Count -= taken) <= 0) c.Garage.Remove(item);
                    }
                }
                c.ReleasedJobs.Add(job);
            }
            m_Server.Log("[game] " + m_Name + " LiberationJob " + job + " of " + c.Name + " (unlock): " + result);
            SendCommand("LiberationJob", ((int)result).ToString());
            return true;
        }

        // the SecondFeatureSettings row of a job after the character's own (Features formerJobId / formerJobId2); null for another
        System.Collections.Generic.Dictionary<string, JToken> UnlockRow(Character c, int job)
        {
            var unlock = m_Server.Table("SecondFeatureSettings").Find(r => (int)r["jobId"] == job);
            var row = m_Server.Table("Features").Find(r => (int)r["id"] == job);
            return unlock != null && row != null && ((int)row["formerJobId"] == c.Job || (int)row["formerJobId2"] == c.Job) ? unlock : null;
        }

        // the character takes up its job: it holds the first level of each skill of the job's tree (SkillTreeNodes), which the skill
        // menu lists as learnt and levels up (the detail window offers no learning of a first level)
        void GiveJobSkills(Character c)
        {
            foreach (JArray node in DatRows("SkillTreeNodes"))
            {
                if ((int)node[0] == c.Job && !c.LearntSkills.Contains((int)node[1])) c.LearntSkills.Add((int)node[1]);
            }
        }

        // whether the character mastered a job (0: none asked): the job is its own or one it holds (ReleasedJobs), it has a tree
        // (SkillTreeNodes) and every skill of it is learnt
        bool Mastered(Character c, int job)
        {
            if (job == 0) return true;
            if (job != c.Job && !c.ReleasedJobs.Contains(job)) return false;
            bool tree = false;
            foreach (JArray node in DatRows("SkillTreeNodes"))
            {
                if ((int)node[0] != job) continue;
                if (!c.LearntSkills.Contains((int)node[1])) return false;
                tree = true;
            }
            return tree;
        }

        // ReinCarnationExecRequestPacket (cost items used): the character reincarnates when it meets the trigger of its
        // reincarnation count (ReincarnationTrigger: lowest level) and holds the money and the medals (Consts
        // ReincarnationCostItemNo) of its level's cost (ReincarnationLevelCost); it starts again at level 1 of its job, no exp held.
        // ReinCarnationExecResponsePacket (result), then its new status (CHRSTAT)
        void ReincarnationExec(BinaryInputStream request)
        {
            Character c = Character;
            request.ReadShort();                       // cost items used
            JArray trigger = DatRow("ReincarnationTrigger", c.ReincarnationCount);
            JArray cost = trigger != null ? DatRow("ReincarnationLevelCost", Math.Max(c.Level, (int)trigger[1])) : null;
            BagItem medal = null;
            lock (c.Bag) medal = c.Bag.Find(b => b.No == ConstInt(GameConstants.REINCARNATION_COST_ITEM_NO, 0) && !b.Locked);
            ServerApiResult result = ServerApiResult.SUCCESS_REINCARNATION;
            if (trigger == null || cost == null || c.Level < (int)trigger[1]) result = ServerApiResult.GAMEAPIRESULT_INVAILD_STATE;
            else if (c.Money < (int)cost[1]) result = ServerApiResult.GAMEAPIRESULT_TOO_LOW_MONEY;
            else if ((int)cost[2] > 0 && (medal == null || medal.Count < (int)cost[2])) result = ServerApiResult.GAMEAPIRESULT_INVAILD_STATE;
            if (result == ServerApiResult.SUCCESS_REINCARNATION)
            {
                if ((int)cost[2] > 0) c.Take(medal, (int)cost[2]);
                c.Money -= (int)cost[1];
                c.ReincarnationCount++;
                c.Level = m_Server.Settings.NewCharacter.Level;
                c.Exp = 0;
            }
            m_Server.Log("[game] " + m_Name + " REINCARNATION_EXEC " + c.Name + ": " + result);
            Send(PacketType.PACKET_TYPE_REINCARNATION_EXEC, so => so.WriteInt((int)result));
            if (result == ServerApiResult.SUCCESS_REINCARNATION) PushChrStat(c);
        }

        // the highest level of a character of its reincarnation count: the level_limit of its ReincarnationBonus row (180 without
        // the row), as the client's ReincarnationUtilBase reads it
        int LevelLimit(Character c)
        {
            var row = m_Server.Table("ReincarnationBonus").Find(r => (int)r["reincarnation_count"] == c.ReincarnationCount);
            return row != null ? (int)row["level_limit"] : 180;
        }

        // the character's status told unasked (ChrStatResponsePacket, which the client takes as its own status at once), as after
        // a change of its level the client does not ask for
        void PushChrStat(Character c)
        {
            Send(PacketType.PACKET_TYPE_CHRSTAT, so => WriteChrStat(so, c, new short[5]));
        }

        // QuestClearCheck <quest>: 16 when the quest is cleared by the character ("no quest" (0) counts as cleared)
        void QuestClearCheck(string args)
        {
            int quest = int.Parse(args.Split(' ')[0]);
            SendCommand("QuestClearCheck", (quest == 0 || Character.ClearedQuests.Contains(quest) ? (int)ServerApiResult.GAMEAPIRESULT_OK : (int)ServerApiResult.GAMEAPIRESULT_INVAILD_STATE).ToString());
        }

        // ChrGenderChangeRequestPacket (the item of the bag, used up): the character takes the other gender and the first hair
        // style of it (Hairtypes' sex column), keeping its face; ChrGenderChangeResponse (result, gender, face, hair style)
        void ChangeGenderByItem(BinaryInputStream request)
        {
            Character c = Character;
            BagItem ticket = c.FindItem(request.ReadLongLong());
            int gender = c.Gender == 0 ? 1 : 0;
            JArray hair = null;
            foreach (JArray row in DatRows("Hairtypes"))
            {
                if (ticket != null && (int)row[3] == gender) { hair = row; break; }
            }
            if (hair != null)
            {
                c.Take(ticket, 1);
                c.Gender = (byte)gender;
                c.HairStyle = (byte)(int)hair[0];
            }
            m_Server.Log("[game] " + m_Name + " CHANGE_GENDER_BY_ITEM " + c.Name + ": " + (hair != null ? "gender " + c.Gender + " hair " + c.HairStyle : "no such item or no hair style of that gender"));
            Send(PacketType.PACKET_TYPE_CHANGE_GENDER_BY_ITEM, so =>
            {
                so.WriteInt((int)(hair != null ? ServerApiResult.GAMEAPIRESULT_OK : ServerApiResult.GAMEAPIRESULT_INVAILD_STATE));
                so.WriteByte(c.Gender);
                so.WriteByte(c.Face);
                so.WriteShort(c.HairStyle);
            });
        }

        // HairSalonModifyRequest (u8 1, hair colour, skin colour, i16 face, bool makeup stone, i16 hair style; 0, for the face
        // -1, keeps that look): the character takes the new looks when it holds the money of the changed ones (the prices of
        // HairSalonTypeList, HairSalonColorList, HairSalonFaceList, HairSalonSkinColorList), or with the makeup stone for one
        // stone of its bag (Consts HairSalonMakeupStoneNo) instead; HairSalonModifyResponse: `found` on success (what the salon
        // tests), GAMEAPIRESULT_TOO_LOW_MONEY, TOO_LOW_AMOUNT (no stone), or INVAILD_PARAMETER (a look the salon does not offer)
        void HairSalonModify(BinaryInputStream request)
        {
            Character c = Character;
            request.ReadByte();                        // always 1
            int hairColor = request.ReadByte();
            int skinColor = request.ReadByte();
            int face = request.ReadShort();
            bool useStone = request.ReadBool();        // the makeup stone is used instead of the money
            int hairStyle = request.ReadShort();
            int price = 0;
            bool offered = SalonPrice("HairSalonTypeList", hairStyle, 0, ref price) & SalonPrice("HairSalonColorList", hairColor, 0, ref price)
                & SalonPrice("HairSalonFaceList", face, -1, ref price) & SalonPrice("HairSalonSkinColorList", skinColor, 0, ref price);
            int stoneNo = ConstInt(GameConstants.HAIR_SALON_MAKEUP_STONE_NO, 0);
            BagItem stone = useStone ? c.Bag.Find(b => b.No == stoneNo && !c.IsWorn(b.Uid) && !b.Locked) : null;
            ServerApiResult result = !offered ? ServerApiResult.GAMEAPIRESULT_INVAILD_PARAMETER
                : useStone ? (stone == null ? ServerApiResult.GAMEAPIRESULT_TOO_LOW_AMOUNT : ServerApiResult.found)
                : c.Money < price ? ServerApiResult.GAMEAPIRESULT_TOO_LOW_MONEY : ServerApiResult.found;
            if (result == ServerApiResult.found)
            {
                if (useStone) c.Take(stone, 1);
                else c.Money -= price;
                if (hairStyle != 0) c.HairStyle = (byte)hairStyle;
                if (hairColor != 0) c.HairColor = (byte)hairColor;
                if (face != -1) c.Face = (byte)face;
                if (skinColor != 0) c.SkinColor = (byte)skinColor;
            }
            m_Server.Log("[game] " + m_Name + " HAIR_SALON_MODIFY " + c.Name + " hair " + hairStyle + " colour " + hairColor + " face " + face + " skin " + skinColor + ": " + (int)result + (useStone ? " (makeup stone " + stoneNo + ")" : " (" + price + " money)"));
            Send(PacketType.PACKET_TYPE_HAIR_SALON_MODIFY, so => so.WriteInt((int)result));
        }

        // adds the price of a changed look (its row of the salon table; `keep` changes nothing); false: the salon has no such look
        bool SalonPrice(string table, int look, int keep, ref int price)
        {
            if (look == keep) return true;
            JArray row = DatRow(table, look);
            if (row == null) return false;
            price += (int)row[4];
            return true;
        }

        // ---- master data the answers read (ServerResources/dat/<table>.json) ----

        // the rows of a table (none when it has no file)
        JArray DatRows(string table)
        {
            string file = Path.Combine(m_Server.ResourceDir ?? string.Empty, "dat", table + ".json");
            if (!File.Exists(file)) return new JArray();
            return (JArray)JObject.Parse(File.ReadAllText(file))["rows"] ?? new JArray();
        }

        // the row of a table whose first column is key (null: none)
        JArray DatRow(string table, int key)
        {
            foreach (JArray row in DatRows(table))
            {
                if (row[0].Type == JTokenType.Integer && (int)row[0] == key) return row;
            }
            return null;
        }

        // the first value of a Consts row, as an int (else the client's default)
        int ConstInt(string name, int otherwise)
        {
            foreach (JArray row in DatRows("Consts"))
            {
                int value;
                if ((string)row[0] == name && int.TryParse((string)row[1], out value)) return value;
            }
            return otherwise;
        }
    }
}
