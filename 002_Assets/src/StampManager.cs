/// <summary>
/// スタンプ
/// </summary>
public static class StampManager
{
    /// <summary>
    /// 報酬その他(QuestRewardOthersInfo.type)で渡すスタンプの種別
    /// </summary>
    public enum StampType
    {
        PERMANENT = 1,  // 永続スタンプ
        ONE_TIME = 2,   // ワンタイムスタンプ
    }
}
