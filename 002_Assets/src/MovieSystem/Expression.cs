namespace MovieSystem
{
    /// <summary>
    /// チュートリアルムービーを出す条件の種類 (AppTutorialMovieElement.expressionType)
    /// </summary>
    public enum Expression
    {
        None,           // なし
        Select,         // ID指定
        GrethLevel,     // 育成度指定
        GrethType,      // 育成者タイプ
        GrethSelect,    // 育成条件指定
        UnSet,          // 未設定
        Achievement,    // 称号条件
        AreaSelect,     // エリア指定
    }
}
