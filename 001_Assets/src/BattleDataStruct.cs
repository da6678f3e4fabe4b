/*
 * Plain value types that carry battle results, rankings, raid and league entries, guild room farm
 * and layout data, equipment failures and event ranking results, each with a ToString that builds
 * a readable debug dump of its fields. Most are passive field bags. GuildRoomFacilityInfo derives
 * a farm state from its seed, timer and harvest fields. GuildRoomSectionInfo maps farm kinds onto
 * its per-kind counters and onto slots of its exp and level arrays, clamping levels to at least 1.
 * Because they are structs, copies share only the arrays they hold.
 */
using UnityEngine;

/// <summary>
/// Totals for one finished battle. The reward totals are flat fields, and reward_itemS lists item
/// id and count pairs. ToString prints the first six fields and the items but leaves out
/// addCampaignReward.
/// </summary>
public struct TechnicalBattleResult {
    public struct CampaignReward {
        public int exp;
        public int jexp;
        public int money;
    }
    public struct RewardItem {
        public int id;
        public int cnt;
    }

    public int kill_count;
    public long past_time_ms;
    public int best_score;
    public int reward_exp;
    public int reward_jexp;
    public int reward_money;

    public RewardItem[] reward_itemS;

    public CampaignReward addCampaignReward;

    public override string ToString() {
        string ret = string.Format(
            "kill_count:{0} past_time_ms:{1} best_score:{2}\n"
            + "reward_exp:{3} reward_jexp:{4} reward_money:{5}\n",
            kill_count, past_time_ms, best_score,
            reward_exp, reward_jexp, reward_money);
        // A null item array adds no lines. Items are numbered from 1, so the first entry prints as
        // "reward item1[id:cnt]".
        if (this.reward_itemS != null) {
            int i = 0;
            foreach (var item in this.reward_itemS) {
                ret += string.Format("reward item{0}[{1}:{2}]\n",
                    i+1, item.id, item.cnt);
                ++i;
            }
        }
        return ret;
    }
}

/// <summary>
/// One cleared entry, pairing an id with the best score recorded for it.
/// </summary>
public struct TechnicalBattleClearInfo {
    public int id;
    public int best_score;
    public override string ToString() {
        return string.Format(
            "id:{0} best_score:{1}\n",
            this.id, this.best_score);
    }
}

public struct TechnicalBattleRankingSingle {
    public int character_no;
    public int job_no;
    public int level;
    public string name;
    public int score;

    public override string ToString() {
        return string.Format(
            "character_no:{0} job_no:{1} level:{2} name:{3} score:{4}\n",
            this.character_no, this.job_no, this.level, this.name, this.score);
    }
}

/// <summary>
/// A ranking entry for a group: one score shared by the listed members.
/// </summary>
public struct TechnicalBattleRankingMulti {
    public struct Info {
        public int character_no;
        public int job_no;
        public int level;
        public string name;
    }

    public Info[] memberS;
    public int score;

    public override string ToString() {
        string ret = string.Empty;
        ret += string.Format(
            "score:{0}\n",
            this.score);
        // The counter only groups the output. After every third member a newline is appended, so
        // four members give three on the first line and the fourth alone, with no trailing
        // newline.
        int i = 0;
        foreach (var item in this.memberS) {
            ret += string.Format(
                " [chr:{0} job:{1} lv:{2} name:{3}]",
                item.character_no, item.job_no,
                item.level, item.name);
            ++i;
            if (i % 3 == 0) {
                ret += "\n";
            }
        }
        return ret;
    }
}

public struct TechnicalBattleRankingGuild {
    public int guild_no;
    public string guild_name;
    public int score;

    public override string ToString() {
        return string.Format(
            "guild_no:{0} guild_name:{1} score:{2}\n",
            this.guild_no, this.guild_name, this.score);
    }
}

/// <summary>
/// The score band for one ranking id, from min_score to max_score.
/// </summary>
public struct TechnicalBattleBestRankingInfo {
    public int id;
    public int min_score;
    public int max_score;

    public override string ToString() {
        return string.Format("id:{0} min_score:{1} max_score:{2}\n", this.id, this.min_score, this.max_score);
    }
}

/// <summary>
/// Raid rewards: flat exp, jexp and money gains, a reward_rank, and items whose id, unique_id, num
/// and send_bag fields are printed one line each.
/// </summary>
public struct UserRaidRewardInfo {
    public int add_exp;
    public int add_jexp;
    public int add_money;

    public int reward_rank;

    public UserRaidItemInfo[] item_infoS;

    public override string ToString() {
        string ret = string.Format(
            "add_exp:{0} add_jexp:{1} add_money:{2} reward_rank:{3}\n",
            this.add_exp, this.add_jexp, this.add_money, this.reward_rank);
        // A null item list leaves only the summary line, which already ends in a newline.
        if (this.item_infoS != null) {
            int i = 0;
            foreach (var item in this.item_infoS) {
                ret += string.Format(
                    "reward item{0}[{1}({2})x{3} send_bag:{4}]\n",
                    i+1, item.id, item.unique_id, item.num,
                    item.send_bag);
                ++i;
            }
        }
        return ret;
    }
}


/// <summary>
/// Entry conditions for a league, with the current and maximum join counts.
/// </summary>
public struct LeagueEntryInfo {
    public int entry_rule;
    public int rank;
    public int cur_join_num;
    public int max_join_num;

    public override string ToString() {
        string ret = string.Format(
            "entry_rule:{0} rank:{1} join_num:{2} max_join_num:{3}",
            this.entry_rule, this.rank, this.cur_join_num, this.max_join_num);
        return ret;
    }
}

public struct LeagueGvEntryReadyChrInfo {
    public int character_no;
    public string name;
    public int level;
    public int job_no;

    public override string ToString() {
        string ret = string.Format(
                         "character_no{0} name:{1} level:{2} job_no:{3}",
                         this.character_no, this.name, this.level, this.job_no);
        return ret;
    }
}

/// <summary>
/// One farm plot in the guild room. The state property turns the raw server fields into a
/// GuildFarmManager.State value.
/// </summary>
public struct GuildRoomFacilityInfo {
    public int farm_kind;
    public int farm_index;
    public int seed_item_id;
    public int bonus_value;
    public bool harvest_flg;
    public int time_left;

    public int state
    {
        get
        {
            // Idle is the default for kinds other than tree and mine, and Empty is the default for
            // those two. Either default is replaced below once a seed is planted or a harvest is
            // flagged.
            int state = (int)GuildFarmManager.State.Idle;
            if (this.farm_kind == (int)GuildRoomFarmKind.kTree
                || this.farm_kind == (int)GuildRoomFarmKind.kMine)
            {
                state = (int)GuildFarmManager.State.Empty;
            }
            // Harvestable wins whenever harvest_flg is set, or a seed is planted and its timer has
            // run out. With seed_item_id 12 and time_left 0 the plot is Harvestable. With
            // time_left 30 it falls to the next branch and is Growing.
            if (this.harvest_flg || (this.seed_item_id > 0 && this.time_left <= 0)) {
                state = (int)GuildFarmManager.State.Harvestable;
            }
            else if (this.seed_item_id > 0) {
                state = (int)GuildFarmManager.State.Growing;
            }
            return state;
        }
    }

    public override string ToString() {
        string ret = string.Format(
            "farm_kind{0} farm_index:{1} seed_item_id:{2} bonus_value:{3} harvest_flg:{4} time_left:{5}",
            this.farm_kind, this.farm_index, this.seed_item_id, this.bonus_value, this.harvest_flg, this.time_left);
        return ret;
    }
}
/// <summary>
/// A rented facility slot, with its type, time left and exp.
/// </summary>
public struct GuildRoomRentalInfo {
    public int index;
    public int facility_type;
    public int left_time;
    public int exp;

    public override string ToString() {
        string ret = string.Format(
            "index{0} facility_type{1} left_time{2} exp{3}",
            this.index, this.facility_type, this.left_time, this.exp);
        return ret;
    }
}


/// <summary>
/// Per-kind section counts for the four farm kinds, plus exp and level arrays indexed by slot. The
/// named accessors read slots 1 to 4, and GetLevel uses the farm_kind value itself as the index.
/// </summary>
public struct GuildRoomSectionInfo {
    public int section_count_field;
    public int section_count_fish;
    public int section_count_tree;
    public int section_count_mine;

    /// <summary>
    /// Arrays are references, so a copy of this struct shares them, and the exp_ and level_ setters
    /// on a copy change the same array the original sees.
    /// </summary>
    public int[] exp;
    public int[] level;

    /// <summary>
    /// Each exp getter returns 0 when the array is null or too short for its slot. Each setter then
    /// does nothing, so a write to a missing slot is silently dropped.
    /// </summary>
    public int exp_field {
        get { return (exp!=null && exp.Length>=2)?exp[1]:0; }
        set { if (exp!=null && exp.Length>=2) { exp[1] = value; }}
    }
    public int exp_fish {
        get { return (exp!=null && exp.Length>=3)?exp[2]:0; }
        set { if (exp!=null && exp.Length>=3) { exp[2] = value; }}
    }
    public int exp_tree {
        get { return (exp!=null && exp.Length>=4)?exp[3]:0; }
        set { if (exp!=null && exp.Length>=4) { exp[3] = value; }}
    }
    public int exp_mine {
        get { return (exp!=null && exp.Length>=5)?exp[4]:0; }
        set { if (exp!=null && exp.Length>=5) { exp[4] = value; }}
    }

    /// <summary>
    /// Level getters fall back to 1 for a missing slot and raise any stored value below 1 up to 1.
    /// For level {0,0,3}, level_field gives 1 (stored 0), level_fish gives 3, and level_tree gives
    /// 1 because the array has only three slots.
    /// </summary>
    public int level_field {
        get
        {
            int lv = (level != null && level.Length >= 2) ? level[1] : 1;
            if (lv < 1) { lv = 1; }
            return lv;
        }
        set { if (level!=null && level.Length>=2) { level[1] = value; }}
    }
    public int level_fish {
        get
        {
            int lv = (level != null && level.Length >= 3) ? level[2] : 1;
            if (lv < 1) { lv = 1; }
            return lv;
        }
        set { if (level!=null && level.Length>=3) { level[2] = value; }}
    }
    public int level_tree {
        get
        {
            int lv = (level != null && level.Length >= 4) ? level[3] : 1;
            if (lv < 1) { lv = 1; }
            return lv;
        }
        set { if (level!=null && level.Length>=4) { level[3] = value; }}
    }
    public int level_mine {
        get
        {
            int lv = (level != null && level.Length >= 5) ? level[4] : 1;
            if (lv < 1) { lv = 1; }
            return lv;
        }
        set { if (level!=null && level.Length>=5) { level[4] = value; }}
    }

    /// <summary>
    /// Maps a farm kind onto its section counter. Any value that matches none of the four kinds
    /// returns 0.
    /// </summary>
    public int GetSectionCount(int farm_kind)
    {
        switch (farm_kind)
        {
            case (int)GuildRoomFarmKind.kField: // Field
                return this.section_count_field;
            case (int)GuildRoomFarmKind.kFish: // Fish
                return this.section_count_fish;
            case (int)GuildRoomFarmKind.kTree: // Tree
                return this.section_count_tree;
            case (int)GuildRoomFarmKind.kMine: // Mine
                return this.section_count_mine;
        }
        return 0;
    }
    /// <summary>
    /// Unknown farm kinds fall through the switch, and no counter changes.
    /// </summary>
    public void SetSectionCount(int section_count, int farm_kind)
    {
        switch (farm_kind)
        {
            case (int)GuildRoomFarmKind.kField:// Field
                this.section_count_field = section_count;
                break;
            case (int)GuildRoomFarmKind.kFish:// Fish
                this.section_count_fish = section_count;
                break;
            case (int)GuildRoomFarmKind.kTree:// Tree
                this.section_count_tree = section_count;
                break;
            case (int)GuildRoomFarmKind.kMine: // Mine
                this.section_count_mine = section_count;
                break;
        }
    }

    /// <summary>
    /// Only indexes 0 to 4 are read from the level array, each clamped to at least 1. Any farm_kind
    /// outside that range returns 1 without touching the array.
    /// </summary>
    public int GetLevel(int farm_kind) {
        if (0 <= farm_kind && farm_kind < 5) {
            int lv = level[farm_kind];
            if (lv < 1) { lv = 1; }
            return lv;
        }
        return 1;
    }

    public override string ToString() {
        string ret = string.Format(
            "field{0} fish:{1} tree:{2} mine:{3}",
            this.section_count_field, this.section_count_fish, this.section_count_tree, this.section_count_mine);
        // The raw per-slot dump is written only when exp and level have the same length, so the
        // two values on each line belong to the same slot.
        if (this.exp.Length == this.level.Length) {
            for (int i = 0; i < this.exp.Length; ++i) {
                ret += string.Format(
                    " exp[{0}]:{1} level:{2}",
                    i, this.exp[i], this.level[i]);
            }
        }
        // The named accessors are printed too, so the dump also shows their clamped levels and 0
        // fallbacks.
        ret += string.Format(
            "field.exp:{0} level:{1}, fish.exp:{2} level:{3}, tree.exp:{4} level:{5}, mine.exp:{6} level:{7}",
            this.exp_field, this.level_field,
            this.exp_fish, this.level_fish,
            this.exp_tree, this.level_tree,
            this.exp_mine, this.level_mine
        );
        return ret;
    }
}

public struct GuildRoomMaterialInfo {
    public int item_id;
    public int item_count;

    public override string ToString() {
        string ret = string.Format(
            "item_id{0} item_count:{1}",
            this.item_id, this.item_count);
        return ret;
    }
}

/// <summary>
/// One production slot in the guild house, with its recipe and time left.
/// </summary>
public struct GuildRoomHouseSlotInfo {
    public GuildRoomHouseSloteState state;
    public int slot_index;
    public int recipe_no;
    public int left_time;

    public override string ToString() {
        // The state argument comes fourth in the list but is printed first through its {3}
        // placeholder.
        string ret = string.Format(
            "state:{3} slot_index{0} recipe_no:{1} left_time:{2}",
            this.slot_index, this.recipe_no, this.left_time, this.state);
        return ret;
    }
}


/// <summary>
/// One harvested item, tagged with the index of the harvest it came from.
/// </summary>
public struct GuildRoomHarvestInfo {
    public int harvest_index;
    public int item_id;
    public int item_count;

    public override string ToString() {
        string ret = string.Format(
            "harvest_index{0} item_id:{1} item_count:{2}",
            this.harvest_index, this.item_id, this.item_count);
        return ret;
    }
}

/// <summary>
/// Placement of one furniture item. It holds a world position and direction, an optional parent
/// item id and attach point for items mounted on another item, and two extra integer positions.
/// </summary>
public struct GuildRoomLayoutInfo {
    public long item_unique_id;
    public int item_no;
    public Vector3 position;
    public int direction;
    public long parent_item_id;
    public int attach_point;
    public int client_position_1;
    public int client_position_2;

    public override string ToString() {
        string ret = string.Format(
            "item_unique_id{0} item_no:{1} position:{2}, direction:{3}, parent_item_id:{4}, attach_point:{5} client_position_1:{6} client_position_2:{7}",
            this.item_unique_id, this.item_no, this.position, this.direction, this.parent_item_id, this.attach_point, this.client_position_1, this.client_position_2);
        return ret;
    }
}

/// <summary>
/// One past reincarnation, pairing its count with a feature number.
/// </summary>
public struct ReincarnationHistoryInfo {
    public int reincarnation_count;
    public int feature_no;
    public override string ToString() {
        string ret = "";
        ret = string.Format(
            "reincarnation_count:{0} feature_no:{1}",
            this.reincarnation_count, this.feature_no);
        return ret;
    }
}

/// <summary>
/// Result of a defense battle. It holds the score and base score, a rank byte, exp rewards, items
/// with the destinations they were sent to, and per-mission results.
/// </summary>
public struct DefenseResult {
    /// <summary>
    /// DebuggerDisplay only changes how a Mission appears in the debugger. It has no effect at run
    /// time.
    /// </summary>
    [System.Diagnostics.DebuggerDisplay("Id = {id}, Score = {score}, Clear = {clear}")]
    public struct Mission {
        public int    id;
        public int    score;
        public bool   clear;
    }

    [System.Diagnostics.DebuggerDisplay("Id = {id}, Count = {cnt}, SendToBag = {sendBag}, SendToGarage = {sendGarage}, SendToMail = {sendMail}")]
    public struct RewardItem {
        public int id;
        public int cnt;
        public bool sendBag;
        public bool sendGarage;
        public bool sendMail;
    }

    public int    score;
    public int    baseScore;
    public byte   rank;
    public int    reward_exp;
    public int    reward_jexp;
    public RewardItem[] reward_itemS;
    public Mission[] missionS;

    public override string ToString() {
        // The rank byte is cast to DefenseRewardElement.Rank, so the dump shows the enum name for
        // a defined value and the plain number otherwise.
        string ret = string.Format(
            "score:{0} baseScore:{1} rank:{2} reward_exp:{3} reward_jexp:{4}\n",
            this.score, this.baseScore, (DefenseRewardElement.Rank) this.rank, this.reward_exp, this.reward_jexp);
        // Each list prints on a single space-separated line. The item line gets a closing newline,
        // while the mission line ends without one.
        if (this.reward_itemS != null) {
            int i = 0;
            foreach (var item in this.reward_itemS) {
                ret += string.Format(
                    "item{0}[{1}:{2}:{3}:{4}:{5}] ", // cnt:3 SendBag:true SendGarage:true SendMail:true
                    i+1, item.id, item.cnt, item.sendBag, item.sendGarage, item.sendMail);
                ++i;
            }
            ret += "\n";
        }
        if (this.missionS != null) {
            int i = 0;
            foreach (var item in this.missionS) {
                ret += string.Format(
                    "mission{0}[{1}:{2}:{3}] ", // score:0 clear:true
                    i+1, item.id, item.score, item.clear);
                ++i;
            }
        }
        return ret;
    }
}

/// <summary>
/// A defense ranking row, with the first character's details attached.
/// </summary>
public struct DefenseRanking {
    public struct CharaInfo {
        public int character_no;
        public int job_no;
        public int level;
        public string name;
    }

    public CharaInfo firstCharaInfo;
    public int       score;
    public int       rankingRank;
    public int       dataNo;

    public override string ToString() {
        string ret = string.Empty;
        // The format places dataNo, argument 6, right after rankingRank, ahead of the character
        // fields 2 to 5.
        ret += string.Format(
            "score:{0} rankingRank:{1} dataNo:{6} [chr:{2} job:{3} lv:{4} name:{5}]",
            score, this.rankingRank, this.firstCharaInfo.character_no,
            this.firstCharaInfo.job_no, firstCharaInfo.level, this.firstCharaInfo.name, this.dataNo);
        return ret;
    }
}

/// <summary>
/// Describes why one equipment slot could not be equipped: which slot it was, whether the failure
/// concerns the appearance layer or the real equipment, and the reason code.
/// </summary>
public struct EquipSetEquipFailInfo {
    /// <summary>
    /// No members have the values 2 or 3, so an EquipIndex holding either value prints as a bare
    /// number in ToString.
    /// </summary>
    public enum EquipIndex {
        Index_Top = 0,         // 0:上着
        Index_Bottoms = 1,     // 1:下着

        Index_Caps = 4,        // 4:帽子

        Index_Accessory1 = 5,  // 5:アクセサリ1
        Index_Accessory2 = 6,  // 6:アクセサリ2

        Index_Weapon1 = 7,     // 7:魔器(タイプ1)
        Index_Weapon2 = 8,     // 8:魔器(タイプ2)

        Index_Accessory3 = 9,  // 9:アクセサリ3
        Index_Accessory4 = 10, // 10:アクセサリ4
    }
    public enum EquipNgReason {
        NgReason_Invalid = 0,     // 無効値
        NgReason_Level = 1,       // 1:レベルが足りない
        NgReason_Job = 2,         // 2:職が違う
        NgReason_ReleaseCharaNo  = 3, // 3:キャラ別装備制限(種別 : release_chara_no)
        NgReason_SexType = 4,     // 4:キャラ別装備制限(種別 : sex_type)
        NgReason_ItemSubType = 5, // 5:ストーン装備数制限(種別 : sleepstone_type)
        NgReason_DualEquip = 6,   // 6:二刀流装備条件
    }

    public EquipIndex eqIndex;
    public bool isAvatar;    // 見た目か装備か？
    public EquipNgReason ngReason;

    public override string ToString() {
        string ret = string.Empty;
        // The label in parentheses reads "Avatar" or "Equip" from isAvatar, and the raw boolean is
        // printed again after it.
        ret += string.Format(
            "eqIndex({0}):{1} isAvatar:{2} ngReason:{3}", isAvatar ? "Avatar" : "Equip", eqIndex,
            isAvatar, ngReason);
        return ret;
    }
}

//イベントランキング用
public struct TotalPointRankingEventResult {
    /// <summary>
    /// One point reward item, together with the storage destinations it was sent to.
    /// </summary>
    public struct PointRewardItem {
        public int id;
        public int cnt;
        public bool sendBag;
        public bool sendGarage;
        public bool sendMail;
    }
    /// <summary>
    /// damageRate and the three point counters are always printed. The reward id, shop coin and
    /// items are printed only when isPointRewardGet is set.
    /// </summary>
    public float damageRate;
    public int rankingPoint;
    public int addRankingPoint;
    public int totalRankingPoint;
    public bool isPointRewardGet;
    public int  pointRewardID;
    public int  pointRewardShopCoin;
    public PointRewardItem[] pointRewardItemS;

    public override string ToString() {
        string ret = string.Format(
                         "damageRate:{0} rankingPoint:{1} addRankingPoint:{2} totalRankingPoint:{3}\n",
                         this.damageRate, this.rankingPoint, this.addRankingPoint, this.totalRankingPoint);
        if (this.isPointRewardGet) {
            ret += string.Format(
                "pointRewardID:{0} pointRewardShopCoin:{1}\n",
                this.pointRewardID, this.pointRewardShopCoin);

            // A null item array leaves the reward line as the last output, and no extra newline is
            // added.
            if (this.pointRewardItemS != null) {
                int i = 0;
                foreach (var item in this.pointRewardItemS) {
                    ret += string.Format(
                        "item{0}[{1}:{2}:{3}:{4}:{5}] ", // cnt:3 SendBag:true SendGarage:true SendMail:true
                        i+1, item.id, item.cnt, item.sendBag, item.sendGarage, item.sendMail);
                    ++i;
                }
                ret += "\n";
            }
        }
        return ret;
    }
}

//イベントランキング用
public struct TotalPointRankingEventRanking {
    /// <summary>
    /// One row of the event ranking, holding the account, the character and their point total and
    /// rank.
    /// </summary>
    public int accountNo;
    public int characterNo;
    public string characterName;

    public int rankingPoint;
    public int rankingRank;

    public override string ToString() {
        string ret = string.Empty;
        // Points and rank come first. The account number, character number and character name
        // follow in that order.
        ret += string.Format(
            "rankingPoint:{0} rankingRank:{1} accountNo:{2} characterNo:{3} characterNo:{4}",
            rankingPoint, rankingRank,
            this.accountNo, this.characterNo, this.characterName);
        return ret;
    }
}
