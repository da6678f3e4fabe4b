using UnityEngine;

/// <summary>
/// NGUI のラベルが使う動的フォントの言語
/// </summary>
public static class NguiDynamicFont
{
    /// <summary>
    /// 今のフォントの言語
    /// </summary>
    public static LanguageType languageType { get; private set; }

    /// <summary>
    /// フォントの言語を変える。変わったら前の言語で作った文字のキャッシュは捨てる
    /// </summary>
    public static void SetLanguageType(LanguageType type)
    {
        if (languageType == type)
        {
            return;
        }
        languageType = type;
        ClearCache();
    }

    /// <summary>
    /// 動的フォントが作った文字テクスチャなど、使っていないアセットを捨てる
    /// </summary>
    public static void ClearCache()
    {
        Resources.UnloadUnusedAssets();
    }
}
