namespace Config
{
/// <summary>
/// 設定項目の編集可否
/// </summary>
public enum ConfigEditableType
{
    Ok,             // 編集できる
    Prohibitted,    // 表示するが編集できない
    Hide,           // 表示しない
}
}
