namespace UGUI {
    /// <summary>
    /// イベントアイコンを置くメイン画面の場所
    /// </summary>
    public enum EventIconGridType {
        /// <summary>メインメニューのボタン列</summary>
        BUTTON,
        /// <summary>マイルーム編集などのアイコン列</summary>
        Room,
        /// <summary>セールのお知らせ（アイコン列）</summary>
        Sale,
    }
}
