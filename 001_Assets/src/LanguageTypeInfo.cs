/// <summary>
/// GameConfig ――
/// </summary>
public enum LanguageType
{
    Japanese,
    Korean,
    Chinese,
    English,
    Taiwanese,
    Thai,      //タイタイ//
    French,    // FRAフラ//
    German,    // DEUドイ//
    Portuguese,// BRZポポ//
    Russian,   // RUSロシ//
    Spanish,   // ESPメキ//
}
