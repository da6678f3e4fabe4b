namespace MovieSystem
{
    /// <summary>
    /// チュートリアルムービーを出す現象 (AppTutorialMovieElement.phenomenon)
    /// </summary>
    public enum Phenomenon
    {
        None,           // 無し
        Achievement,    // 称号
        NpcTalk,        // NPC会話終了
        Growth,         // 育成(レベル達成)
        QuestStart,     // フィールド突入
        QuestClear,     // クエスト終了後遷移画面
        BagFull,        // バッグ誘発
    }
}
