namespace QuestUtilInfo
{
  /// <summary>
  /// クエスト一覧の依頼カテゴリー
  /// </summary>
  public enum OrderCategory
  {
    NO_ORDER = 0,       // 未受注
    NPC_ACCEPT_ORDER,   // NPC依頼の受注中
    NPC_REPORT_ORDER,   // NPC依頼の報告可能
    PC_ACCEPT_ORDER,    // PC依頼の受注中
    PC_REPORT_OREDR,    // PC依頼の報告可能
    CLEAR_ORDER,        // クリア済み
    KEEP_ORDER,         // 保留中
    MAP_QUEST_JOIN,     // マップクエスト参加
  }
}
