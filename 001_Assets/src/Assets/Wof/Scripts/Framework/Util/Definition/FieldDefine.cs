/// <summary>
/// フィールドタイプの定義.
/// </summary>
public enum FieldType : int
{
    Mob = 0,
    Lobby,
    MyRoom,
    Random,
    Labyrinth,
    Tutorial,
    Hunt,
    Evolution,
    Quest = 9,
    OfficialPvP,
    WorldBoss,
    Technical,
    WvW,
    UserRaid,      //ユーザーレイド //
    Defense,       // 防衛イベントルーム
    TotalPointRanking, // 合計スコアランキングゲーム内
}

/// <summary>
/// 対戦ルールタイプの定義.
/// </summary>
public enum FieldVsRule : int
{
    Invalid = 0,
    PvM = 1,
    PvP = 2,
    GvG = 3,
    Random = 4,
    Deathmatch = 4,
    LeaderKill = 5,
    Hunt = 6,
    TimeAttack = 7,
    OfficialPvP = 7,
    OfficialPvPFi = 8,
    OfficialGvG = 9,
    OfficialGvGfi = 10,
    OfficialPvPT = 11,
    OfficialGvGT = 12,
    Subjugation = 13,
    Sphere = 14,
    BattleRoyal = 15,
    DamagePointFree = 16,
    GuildRoom = 18,
    YukiGassenFree = 19,        // 雪合戦(フリー対戦)   //
    YukiGassenTeam = 20,        // 雪合戦(チーム対戦)   //
    YukiGassenGuild = 21,       // 雪合戦(ギルド対戦)   //
    YukiGassenSubjugation = 22, //雪合戦(ボス討伐対戦)   //
    YukiGassenSuddenDeath = 23, //雪合戦(サドンデス対戦)   //
    DeathmatchRanking = 24,     // デスマッチルール 討伐数ランキング(PV限定)      //
    GvGRanking = 25,            // ギルドVSギルド 討伐数ランキング(PV限定)      //
    Defense = 26,               // DEFENSE
    EventTeamDamagePoint = 27,  // 合計スコアランキング
    TotalPointRanking = 28,      //合計スコアランキングスコア集計方法
}
