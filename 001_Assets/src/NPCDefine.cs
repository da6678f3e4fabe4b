/*
 * Defines byte-backed codes for NPC object kinds and NPC roles, and an int-backed code for NPC
 * text kinds; the types share no state and declare no methods.
 */
using System;

/// <summary>
/// NPCオブジェクト種別.
/// </summary>
public enum NPCObjectType : byte
{
    /// <summary>
    /// No member is 0, so a default NPCObjectType holds an unnamed value.
    /// </summary>
    Human = 1,
    Object = 2,
}

/// <summary>
/// NPC種別.
/// </summary>
public enum NPCType : byte
{
    /// <summary>
    /// Each value must fit in a byte, 0 to 255, and declaration order differs from numeric order,
    /// so the next free value cannot be read from the last line; 0 through 83 and 255 are each used
    /// exactly once.
    /// </summary>
    Shop = 1,
    Dungeon = 2,
    Blacksmith = 3,
    Guild = 4,
    Warehouse = 5,
    StreetStall = 6,
    PvP = 7,
    JobChange = 8,
    Tutorial = 9,
    GuildBoard = 10,
    RankingBoard = 11,
    Transporter = 12,
    Production = 13,
    TimeAttack = 14,
    PvTransporter = 15,
    Rewardbox = 16,
    Quest = 17,
    SecondJobChange = 18,
    OfficialPv = 19,
    ReviveObject = 20,
    OccupiedTowerItemBox = 21,
    SiegeReception = 22,
    SiegePreparation = 23,
    GuildDedicatedMap = 24,
    WeaponShop = 25,
    ArmorShop = 26,
    HairSalon = 27,
    ChalleDunRewardbox = 28,
    QueDunTransporter = 29,
    TechBattle = 30,
    PetCustodian = 31,
    WvWConsoleObject = 32,
    WvW = 33,
    WvWDestroyObject = 34,
    UserRaidReception = 35,
    UserRaidRewardbox = 36,
    Reset = 37,
    CrystalCase = 38,
    ExPvEntry = 39,
    ExGvEntry = 40,
    ExPvTransfer = 41,
    ExPvWatching = 42,
    ExPvReturn = 43,
    GuildRoom = 44,
    Advertising = 45,
    GuildRoomField = 46,
    GuildRoomFishingSpot = 47,
    GuildRoomMine = 48,
    GuildRoomTree = 49,
    TutorialExit = 50,
    GuildGuardianManagement = 51,
    EventPvP = 52,
    EventCollaboGacha = 53,
    MyRoom = 54,
    MyRoomEnter = 55,
    LaunchBrowser = 56,
    Reincarnation = 57,
    WvWRankGet = 58,
    ItemExchange = 59,
    ModelRoom = 61,
    AvatarWarehouse = 62,
    League = 63,
    WebView = 64,
    Recycle = 65,
    WvWBuildWeaponConsole = 66,
    InstallationWeapon = 67,
    GoldWarehouse = 68,
    CodeManager = 69,
    RescueBoard = 70,
    Defense = 71,
    Campaign = 72,
    UnitCampaign = 73,
    InspectionRankingBoard = 74,
    ThirdJobChange = 75,
    SyvoDexSend = 79,
    AvatarSetPreview = 80,
    /// <summary>
    /// 255 is the largest value a byte can hold.
    /// </summary>
    AsbAccountNpc = 255,
    /// <summary>
    /// Deliverer is 0, so it is also default(NPCType).
    /// </summary>
    Deliverer = 0,
    AlchemyShop = 60,
    NPC_GP_Changer = 76,
    QuestMapExit = 77,
    GUILD_BUILDING = 78,
    UPGRADE_ITEM_BAG = 81,
    SERIALCODE_SHOP = 82,
    PLAYER_STATION = 83,
}

/// <summary>
/// NPCテキスト種別.
/// </summary>
public enum NpcTextType
{
    Normal = 1,
    Rundom = 2,
    CountUp = 3,
    First = 4,
    /// <summary>
    /// LEVEL is 0, so default(NpcTextType) is LEVEL rather than Normal.
    /// </summary>
    LEVEL = 0,
}
