/// <summary>
/// 対戦・クエストルームのAPI結果（MapApiResult の部屋系の続き番号）
/// </summary>
public enum PvpApiResult
{
    ROOM_QUEST_UNMATCHED = 112,     // 部屋のクエストが一致しない
}
