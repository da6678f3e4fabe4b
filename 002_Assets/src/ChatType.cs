/// <summary>
/// チャットの種類. サーバーとは1バイトでやり取りする.
/// </summary>
public enum ChatType
{
    SYSTEM = 0,         // システムメッセージ
    SAY = 1,            // 通常会話
    SHOUT = 2,          // シャウト
    PARTY = 3,          // パーティー
    WHIS = 4,           // ささやき
    GAME_MASTER = 5,    // GM
    GUILD = 6,          // ギルド
    ALLIANCE = 7,       // 同盟
    ANNOUNCE = 8,       // 運営からのお知らせ
    LINE = 9,           // LINE
    TWITTER = 10,       // Twitter
    WORLD = 11,         // ワールド
    WVWTEAMAll = 12,    // ワールドバージョンのWVWの全体会話
    WVWFIXED = 13,      // ワールドバージョンのWVWの固定文言
    WVWFIXED_AREA = 14, // ワールドバージョンのWVWの固定文言：呼びかけ系
    PartyAll = 15,      // パーティー募集
    GuildAll = 16,      // ギルド募集
    NEW = 17,           // 新規
    ALL = 18,           // 全て(表示マスク用)
}
