/// <summary>
/// キャラクター作成の初期装備表示で使うアイテム詳細種別 (ItemElementBase.itemsubKind)
/// NewItemSubKind に無い種別は未使用の番号
/// </summary>
public static class ItemSubKind
{
    public const byte HEAD_BARE = 118;
    public const byte SHIRT_BARE = 119;
    public const byte PANTS_BARE = 120;
    public const byte DECORATION_BARE = 121;
    public const byte HEAD_H = 122;
    public const byte SHIRT_H = 123;
    public const byte PANTS_H = 124;
    public const byte DECORATION_H = 125;
    public const byte ACCESSORY_H = 126;
}
