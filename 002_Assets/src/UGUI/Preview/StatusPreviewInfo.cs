namespace UGUI.Preview
{
    /// <summary>
    /// フィールドステータス情報
    /// </summary>
    public interface StatusPreviewInfo
    {
        /// <summary>
        /// タイトルテキスト
        /// </summary>
        string title_text { get; }

        /// <summary>
        /// ステータステキスト
        /// </summary>
        string status_text { get; }

        /// <summary>
        /// プレビュースターター
        /// </summary>
        IPreviewStarter preview_starter { get; }
    }
}
