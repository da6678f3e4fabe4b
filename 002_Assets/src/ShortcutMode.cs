/// <summary>
/// ショートカットの表示モード
/// </summary>
public enum ShortcutMode
{
    Normal,     // 通常
    Emotion,    // エモート
    Boarding,   // 搭乗中
}
