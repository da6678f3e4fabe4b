public class MyRoomLevelUpTableElement
{
    /// <summary>
    /// レベル
    /// </summary>
    public int level;

    /// <summary>
    /// 経験値
    /// </summary>
    public int exp;

    /// <summary>
    /// レシピ欄の数
    /// </summary>
    public int create_slot_count;

    /// <summary>
    /// 交流相手数
    /// </summary>
    public int friend_count;
}
