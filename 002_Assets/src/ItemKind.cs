/// <summary>
/// キャラクター作成の初期装備表示で使うアイテム種別 (ItemElementBase.itemKind)
/// NewItemKind に無い種別は未使用の番号
/// </summary>
public static class ItemKind
{
    public const byte WEAPON = (byte)ItemElementBase.NewItemKind.WEAPON;
    public const byte SHIELD = 41;
    public const byte BARE_WEAPON = 42;
    public const byte HOTNPAN = 43;
}
