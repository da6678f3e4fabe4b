/// <summary>
/// 動的フォントの初期化
/// </summary>
public static class NguiDynamicFontController
{
    /// <summary>
    /// 文字テーブルの言語にフォントの言語を合わせる
    /// </summary>
    public static void Init()
    {
        NguiDynamicFont.SetLanguageType(StringTable.languageType);
    }
}
