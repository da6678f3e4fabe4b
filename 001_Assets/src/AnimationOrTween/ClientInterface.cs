/// <summary>
/// Declares only enums and plain structs with public fields and no methods, so nothing here runs,
/// holds shared state or needs a call order. Most types sit in the global namespace. SportDefine is
/// a static class that only groups nested types, and the last four enums live in the
/// AnimationOrTween namespace. Every struct is a value type, so assignment copies its fields, but
/// string and array fields still refer to the same object after a copy. Many enums give explicit
/// numbers with gaps, so casting an arbitrary int can yield a value with no name.
/// </summary>
internal enum PacketWarFieldPlayerKbn
{
    WARFIELD_PLAYER_KBN_PLAYER = 2,
    WARFIELD_PLAYER_KBN_WOB = 3,
}
internal enum PacketWarfieldStatus
{
    WARFIELD_STATUS_INVALID = 0,
    /// <summary>
    /// The named statuses step by 16 (0, 16, 32, 48), so a cast from any other integer, such as 8,
    /// gives a value with no name.
    /// </summary>
    WARFIELD_STATUS_SETUP = 16,
    WARFIELD_STATUS_FIGHT = 32,
    WARFIELD_STATUS_PREPARATION = 48,
}
internal enum PacketWinnerResult
{
    /// <summary>
    /// WINNER_NONE is 0, so a default PacketWinnerResult reads as no winner.
    /// </summary>
    WINNER_NONE = 0,
    WINNER_TEAM_A = 1,
    WINNER_TEAM_B = 2,
}
public struct PartyAcceptInfo
{
    public SeatNo seatNo;
    public int amount;
    public int minLv;
    public int maxLv;
    public int minInspection;
    public int maxInspection;
    public int featureFilterNum;
    /// <summary>
    /// featureNo is an array reference, so a copy of a PartyAcceptInfo shares the same array, and
    /// in a fresh struct it is null rather than empty.
    /// </summary>
    public int[] featureNo;
    public string comment;
    public string password;
    public int leader_no;
    public string leader_name;
    public int channel_no;
    public long party_no;
}
public struct PartyMemberInfo
{
    public string name;
    public int jobNo;
    public int lv;
    public int playerNo;
    public SeatNo seatNo;
    public float hpRate;
    public float mpRate;
    public bool logined;
    public int login_channel;
    /// <summary>
    /// autohunt_flag is a byte, not a bool, so it can hold any value from 0 to 255.
    /// </summary>
    public byte autohunt_flag;
}
/// <summary>
/// Each of the three password result enums names only 1, so the default value 0 matches no member.
/// </summary>
internal enum PasswordChangeResult
{
    PASSWORDCHANGE_UNMATCH = 1,
}
internal enum PasswordQuestionResult
{
    PASSWORDQUESTION_UNMATCH = 1,
}
internal enum PasswordViewResult
{
    PASSWORDVIEW_UNMATCH = 1,
}
internal enum PayItemPurchasedResult
{
    /// <summary>
    /// NONE is 0, so an unset result reads as NONE, which is distinct from both OK (1) and NG (2).
    /// </summary>
    PAYITEMPURCHASED_NONE = 0,
    PAYITEMPURCHASED_OK = 1,
    PAYITEMPURCHASED_NG = 2,
}
/// <summary>
/// Members start at 1, so the default 0 carries no name.
/// </summary>
internal enum PcketHitStatus
{
    HITSTATUS_DEAD = 1,
    HITSTATUS_KNOCKBACK = 2,
    HITSTATUS_KNOCKDOWN = 3,
}
public struct PetCollectionData
{
    public int pet_no;
}
public struct PetData
{
    public long pet_uid;
    public int pet_no;
    public bool lock_flg;
    public int taking_mode;
    public int taking_character_no;
    public int st_lv;
    public int st_exp;

    // taking_mode の値
    public static class TakingMode
    {
        /// <summary>
        /// None equals the default of taking_mode, so a freshly created PetData reads as None.
        /// </summary>
        public const int None = 0;
    }
}
internal enum PitmBuyResult
{
    PITMBUY_LACK = 1,
}
/// <summary>
/// Unknown is 255 rather than 0, so default(ProxyWebSiteCode) is 0 and matches no member. Up to Es,
/// each site uses an odd code with its test site one higher (Jp 1, TestJp 2). After Es (20), 21 is
/// unused and the pattern no longer holds: LANCn 22, TestCn 23, Cn 24.
/// </summary>
public enum ProxyWebSiteCode
{
    Unknown = 255,
    Jp = 1,
    TestJp = 2,
    Eng = 3,
    TestEng = 4,
    Kr = 5,
    TestKr = 6,
    Tw = 7,
    TestTw = 8,
    Thailand = 9,
    TestThailand = 10,
    Fr = 11,
    TestFr = 12,
    De = 13,
    TestDe = 14,
    Pt = 15,
    TestPt = 16,
    Ru = 17,
    TestRu = 18,
    Es = 19,
    TestEs = 20,
    LANCn = 22,
    TestCn = 23,
    Cn = 24,
}
public enum PvpNotifyType
{
    /// <summary>
    /// Members start at 1, so a default PvpNotifyType has no name.
    /// </summary>
    PvpNotifyType_Start = 1,
    PvpNotifyType_Finish = 2,
    PvpNotifyType_Stop = 3,
    PvpNotifyType_LeaderKilled = 4,
    PvpNotifyType_StateChange = 5,
    PvpNotifyType_CountDownStart = 6,
}
public struct PvpRoomInfo
{
    public long room_uid;
    public FieldVsRule rule;
    public int rule_option;
    public int duration_sec;
    public int display_no;
    public int waitTime_sec;
    public int maximum_join;
    public int map_no;
    public string comment;
    public bool has_password;
    public int current_join;
    public int mission_no;
    public int rest_time_sec;
    public int team_amount;
    public int team_capacity;
    public bool inspection_ok;
    /// <summary>
    /// teamType uses PvRuleElement.TeamType, while the player and team infos use
    /// GameConstants.TeamType, and these are separate types.
    /// </summary>
    public PvRuleElement.TeamType teamType;
    public bool find_ally;
    public string roomName;
    public int campaign_id;
}
public enum PvpRoomMode
{
    Pvp = 0,
    Mission = 1,
    EvolutionDungeon = 2,
    MapQuest = 3,
    Officialpvp = 4,
    WorldBossQuest = 5,
    Challenge = 6,
    TechnicalBattle = 7,
    UserRaid = 8,
    Sport = 9,
    League = 10,
    Defense = 12,
    TotalPointRanking = 13,
    GUILD_PVP = 11,
    SpecialDefeatQuest = 14,
    Standard = 15,
    RANKING_PVP = 16,
    TecDefense = 17,
    RewardDrill = 18,
    Drill = 19,
    CharacterDungeon = 20,
}
public struct PvpRoomPalyerInfo
{
    public int character_no;
    public GameConstants.TeamType team_type;
    public int base_lv;
    public int feature_no;
    public string name;
    public int all_kill_count;
    public int all_dead_count;
    public int score;
    public int rankingScore;
    /// <summary>
    /// leagueExtention is a nested struct, so it is copied with its parent and is never null. When
    /// unset, its numbers are 0 and its flags are false.
    /// </summary>
    public PvpRoomPalyerInfoLeagueExtention leagueExtention;
}
public struct PvpRoomPalyerInfoLeagueExtention
{
    public int getBaseLP;
    public int getTotalLP;
    public float personNumBonus;
    public float chanceBonus;
    public int rankBonusLP;
    public int diffRankBonusLP;
    /// <summary>
    /// rankUp and rankDown are separate bools, so nothing in the type stops both from being true.
    /// </summary>
    public bool rankUp;
    public bool rankDown;
}
public enum PvpRoomSerchOrganizeType
{
    None = 0,
    Guild = 1,
    Party = 2,
    OfficialPvP = 3,
    Tournament = 4,
    GuildRoom = 5,
}
public struct PvpRoomTeamInfo
{
    public GameConstants.TeamType team_type;
    public int all_kill_count;
    public int all_dead_count;
    public int score;
    public int leader_character_no;
    public int guild_no;
    public int rankingScore;
}
public struct PvpTotalRanking
{
    public int character_no;
    public int job_no;
    public int level;
    public int pvp_point;
    public string name;
    public int rankingRank;
    public bool league_response;
    public int league_rank;
    public int league_RankingRank;
    public int sort_index;
}
public enum PvpTotalRankingCorse
{
    /// <summary>
    /// Members start at 1, so a default PvpTotalRankingCorse has no name.
    /// </summary>
    Person = 1,
    Guild = 2,
    OPvP = 3,
    OPvPFinal = 4,
    OGvG = 5,
    OGvGFinal = 6,
    Feature = 7,
}
public struct QuestCampaignReward
{
    public int exp;
    public int jexp;
    public int money;
}
public struct QuestClearInfo
{
    public int quest_id;
}
public struct QuestRewardInfo
{
    public int add_exp;
    public int add_jexp;
    public int add_money;
    /// <summary>
    /// The item get, reward unique and send bag fields form three parallel numbered slots rather
    /// than an array, so slot 2 is read from item2_get, reward2_unique and item2_send_bag together.
    /// </summary>
    public bool item1_get;
    public bool item2_get;
    public bool item3_get;
    public long reward1_unique;
    public long reward2_unique;
    public long reward3_unique;
    public bool item1_send_bag;
    public bool item2_send_bag;
    public bool item3_send_bag;
    /// <summary>
    /// addCampaignReward is a nested struct, so in a fresh QuestRewardInfo its exp, jexp and money
    /// are all 0.
    /// </summary>
    public QuestCampaignReward addCampaignReward;
}
public struct QuestWorldAcceptInfo
{
    public int quest_id;
    public int accept_cnt;
}
public struct QuestWorldServerStatusInfo
{
    public int quest_id;
    public bool force_start;
    public int graid_join_num;
}
public struct ServerBufInfo
{
    /// <summary>
    /// Each effect pairs a remaining time with a value, such as speed_restTime with speed_val. The
    /// last pair is hide_restTime with hide_walkRate rather than a _val field.
    /// </summary>
    public float speed_restTime;
    public float speed_val;
    public float attackSpeed_restTime;
    public float attackSpeed_val;
    public float coolSpeed_restTime;
    public float coolSpeed_val;
    public float castSpeed_restTime;
    public float castSpeed_val;
    public float chargeSpeed_restTime;
    public float chargeSpeed_val;
    public float rangeRate_restTime;
    public float rangeRate_val;
    public float collisionRate_restTime;
    public float collisionRate_val;
    public float weaponRate_restTime;
    public float weaponRate_val;
    public float armorRate_restTime;
    public float armorRate_val;
    public float hide_restTime;
    public float hide_walkRate;
}
/// <summary>
/// The first nine fields match SiegeFortSimpleInfo by name and type, but the two structs are
/// unrelated types, so moving data between them means copying field by field.
/// </summary>
public struct SiegeFortDetailInfo
{
    public int owner_allience_no;
    public int owner_guild_no;
    public string owner_guild_name;
    public int fort_no;
    public int channel_no;
    public int entrance_field_no;
    public bool battle_exist;
    /// <summary>
    /// Both TimeSpan fields default to TimeSpan.Zero in a fresh struct.
    /// </summary>
    public System.TimeSpan battle_past_time;
    public System.TimeSpan battle_rest_time;
    public int continiou_deffence_count;
    public bool exist_item;
    public int economic_value;
}
public struct SiegeFortSimpleInfo
{
    public int owner_allience_no;
    public int owner_guild_no;
    public string owner_guild_name;
    public int fort_no;
    public int channel_no;
    public int entrance_field_no;
    public bool battle_exist;
    public System.TimeSpan battle_past_time;
    public System.TimeSpan battle_rest_time;
    /// <summary>
    /// owner_change_time defaults to DateTime.MinValue when the struct is created with default.
    /// </summary>
    public System.DateTime owner_change_time;
}
public struct SkillAdjustStatus
{
    public int skillitem_no;
    public float attackSpeed;
    public float coolSpeed;
    public float castSpeed;
    public float chargeSpeed;
    public float rangeRate;
    public float collisionRate;
}
public struct SkillBoostInfo
{
    public int skill_item_no;
    public int time;
    public bool is_cooldown;
}
public struct SkillCoolTimeReduceExcludeElement
{
    public int skillItemID;
}
/// <summary>
/// The static class has no members of its own and only groups the nested enum and structs under the
/// SportDefine name.
/// </summary>
public static class SportDefine
{
    public enum EntryStateKind
    {
        Unknown = 0,
        EntryAllow = 1,
        EntryDeny = 2,
        EntryCanNot = 3,
        EntryConfirm = 4,
    }
    public struct PlayerWillInfo
    {
        public int PlayerNo;
        public string Name;
        public int JobNo;
        public int Lv;
        public int EntrySportNo;
        /// <summary>
        /// EntryStateKind.Unknown is 0, so a fresh PlayerWillInfo reports Unknown until EntryState
        /// is set.
        /// </summary>
        public SportDefine.EntryStateKind EntryState;
    }
    public struct SportDeadlineInfo
    {
        public int SportNo;
        public int Amount;
        public int Capacity;
    }
    public struct SportTeamInfo
    {
        public int TeamNo;
        public string TeamName;
        public int GuildNo;
        public int EntrySportNo;
        public int LeaderPlayerNo;
        public string LeaderPlayerName;
        public int LeaderPlayerJob;
        public int LeaderPlayerLv;
    }
    public struct TeamMemberInfo
    {
        public int PlayerNo;
        public string Name;
        public int JobNo;
        public int Lv;
        /// <summary>
        /// IsMainMember defaults to false in a fresh struct.
        /// </summary>
        public bool IsMainMember;
    }
}
public struct StringBinary
{
    public int offset;
}
public struct TournamentData
{
    public int round_no;
    public int team1;
    public int team2;
    public int team3;
    public int team4;
    public long start;
    public long finish;
}
public struct TrapInfo
{
    public int trap_uid;
    public GameConstants.TeamType owner_teamType;
    public SeatNo owner_seatId;
    /// <summary>
    /// Vector3 is itself a struct, so position is copied along with the TrapInfo.
    /// </summary>
    public UnityEngine.Vector3 position;
    public float invokeStartTime;
    public int skill_id;
    public bool ownerTargetPostSelected;
}
/// <summary>
/// The directions run from 0 to 3 in the order L, R, U, D, so the default is L.
/// </summary>
public enum UiFocusEdgeDir
{
    L = 0,
    R = 1,
    U = 2,
    D = 3,
}
/// <summary>
/// The values are sparse. 11 to 39 run without gaps, then the numbers jump to 105, and numbers such
/// as 107, 108, 112 and 171 to 176 have no member. Stepping through a numeric range therefore hits
/// unnamed values, and the default 0 is unnamed too.
/// </summary>
public enum UiWindowNameEnum
{
    ShopBoxWindow = 11,
    MyPageStatusEffectWindow = 12,
    NoticeMailMenuWindow = 13,
    StatusMainWindow = 14,
    ProfileWindow = 15,
    SkillMenuWindow = 16,
    EmotionMenuExec = 17,
    DetailChatExec = 18,
    EquipMainWindow = 19,
    AvatarChangeSelectWindow = 20,
    ItemBagWindow = 21,
    CaseSelectMenu = 22,
    LoginBonus = 23,
    FriendMenuExec = 24,
    BlackListMainWindow = 25,
    PartyMenuWindow = 26,
    GuildInfoExec = 27,
    MailMenuWindow = 28,
    AchievementCategoryMenu = 29,
    QuestOrderCategoryMenu_PC = 30,
    ItemSelectWithPreviewWindow = 31,
    PetCollectionMenu = 32,
    MobMenuWindow = 33,
    OptionSelectWindow = 34,
    ChannelSelectWindow = 35,
    HelpBookExec = 36,
    ApplyCheckExec = 37,
    RecommendEquipSet = 38,
    PresetChatEdit = 39,
    PvRoomSearchWindow = 105,
    PvTransferManager = 106,
    RankGetWindow = 109,
    WvWPrepareWindow = 110,
    WvWObjectConsoleWindow = 111,
    WvWBuildWeaponMenu = 113,
    AvatarWarehouseTopMenu = 114,
    EventCollaboGachaWindow = 115,
    PvRoomSearchWindow_Event = 116,
    GuildNpcMenu = 118,
    GuildRoom = 120,
    GuildBoardMenu = 121,
    GuildDedicatedMapMenu = 122,
    QuestOrderCategoryMenu_NPC = 123,
    QueDunTransfer = 124,
    ItemExchangeWindow = 126,
    GoldWarehouseTaskSelectController = 127,
    ShopBuySellSelectWindow_Shop = 128,
    TimeAttackRoomSelectMenu = 129,
    ChallengeDungeonRewardWindow = 130,
    TechBattleRoomSelectMenu = 133,
    PetManageWindow = 135,
    MyRoom = 136,
    MyRoomEnter = 137,
    TransporterNpcMenu = 138,
    BulkPurchaseDialog = 139,
    UserRaidTransfer = 140,
    UserRaidRewardWindow = 141,
    RankingMenuWindow = 142,
    DungeonSelectMenu = 143,
    LeagueMenuWindow = 144,
    RecyclePointTopMenu = 145,
    OfficialPvInSessionWindow = 146,
    SiegeMenuWindow_EntranceRoom = 147,
    SiegeMenuWindow_PreparationRoom = 148,
    MiningWindow_Mine = 150,
    MiningWindow_Tree = 151,
    SecondJobChangeMenu = 152,
    CreateCategoryWindow = 153,
    OccupiedTowerItemBox = 154,
    WarehouseDepositWindow = 156,
    UpgradeUISelectMenu = 157,
    GuildRoomFishing = 158,
    JobChangeWindow = 159,
    ReincarnationWindow = 160,
    GuildRoomField = 161,
    HairSalonMenu = 162,
    ShopBuySellSelectWindow_Weapon = 163,
    InstallationWeaponExec = 164,
    EvolutionBagWindow = 165,
    ShopBuySellSelectWindow_Armor = 166,
    StStallSelectWindow = 167,
    DefenseRoomSelectMenu = 168,
    InspectionRankingBoard = 169,
    ThirdJobChangeMenu = 170,
    AvatarSetPreview = 177,
    CollectBookMenuMain = 178,
    HELPBOOK_DELIVER = 179,
    HELPBOOK_ALCHEMYSHOP = 180,
}
public enum UnevenType
{
    Normal = 0,
    Weak = 1,
    Large = 2,
    Narrow = 3,
}
public struct UserRaidItemInfo
{
    public int id;
    public long unique_id;
    public int num;
    public bool send_bag;
}
/// <summary>
/// Test is 0, so a default VersionType reads as Test.
/// </summary>
public enum VersionType
{
    Test = 0,
    Out = 1,
}
public struct WeaponElementData
{
    public int element;
}
public struct WeaponSlotData
{
    public int slot_no;
}
/// <summary>
/// Members start at 1, so the default 0 carries no name.
/// </summary>
internal enum WobAddResult
{
    WOBADD_LACK = 1,
    WOBADD_OVER = 2,
    WOBADD_NOT = 3,
}
public struct WvWAreaInfo
{
    public int field_no;
    public int force_no;
    public int def_count;
}
public struct WvWForceInfo
{
    public int force_no;
    public int total_score;
    public int today_score;
}
/// <summary>
/// NONE is 0, so a default WvWForceType has no force. RED, BLUE and GREEN take 1 to 3.
/// </summary>
public enum WvWForceType
{
    NONE = 0,
    RED = 1,
    BLUE = 2,
    GREEN = 3,
}
public struct WvwSimpleCopyCharacterInfo
{
    public int player_no;
    public int team_no;
    public int field_no;
    public int count_of_team_no_changeable;
}
namespace AnimationOrTween
{
    /// <summary>
    /// The values are -1, 0 and 1, so the default is Toggle, and Reverse and Forward are numeric
    /// negatives of each other.
    /// </summary>
    public enum Direction
    {
        Reverse = -1,
        Toggle = 0,
        Forward = 1,
    }
    /// <summary>
    /// DisableCondition uses the same -1/0/1 scheme as Direction, so DisableAfterReverse and
    /// DisableAfterForward share int values with Reverse and Forward. The default is DoNotDisable.
    /// </summary>
    public enum DisableCondition
    {
        DisableAfterReverse = -1,
        DoNotDisable = 0,
        DisableAfterForward = 1,
    }
    public enum EnableCondition
    {
        /// <summary>
        /// DoNothing is 0, so a default EnableCondition does nothing.
        /// </summary>
        DoNothing = 0,
        EnableThenPlay = 1,
    }
    /// <summary>
    /// The values run from 0 to 13 without gaps, and the default is OnClick. Hover, Press, Activate
    /// and Select each have a base member plus True and False variants. For Hover and Press the
    /// variants are not adjacent to the base: OnHover is 1, while OnHoverTrue and OnHoverFalse are
    /// 3 and 4.
    /// </summary>
    public enum Trigger
    {
        OnClick = 0,
        OnHover = 1,
        OnPress = 2,
        OnHoverTrue = 3,
        OnHoverFalse = 4,
        OnPressTrue = 5,
        OnPressFalse = 6,
        OnActivate = 7,
        OnActivateTrue = 8,
        OnActivateFalse = 9,
        OnDoubleClick = 10,
        OnSelect = 11,
        OnSelectTrue = 12,
        OnSelectFalse = 13,
    }
}
