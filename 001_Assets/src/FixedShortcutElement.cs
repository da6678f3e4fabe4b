/// <summary>
/// ショートカット指定情報クラス.
/// </summary>
public struct FixedShortcutElement 
{
    public byte index;
    public byte kind;
    public int id;
}
