/// <summary>
/// 装備位置定義.
/// </summary>
public enum EquipSite
{
    RightHand,//右手
    LeftHand,//左手
    Head,//頭
    Tops,//鎧上
    Bottoms,//鎧下
    Accessory1,//アクセサリ1
    Accessory2,//アクセサリ2
    Jewel,//アクセサリ
    Accessory3,//アクセサリ3
    Accessory4,//アクセサリ4
    cloak,
    accessory,
    guard,
    avatar_head,
    avatar_accessory,
    ARMOR,
    BANGLE,
}

/// <summary>
/// インベントリタイプ .
/// </summary>
public enum InventoryType
{
    INVALID,
    BAG,            //プレイャ所持バッグ
    GARAGE,         //倉庫（使用制限）
    GUILD_GARAGE,   //ギルド倉庫（使用制限）
    AUCTION,        //競売（未使用）
    SUBBAG,         //サブバッグ（使用制限）
    SHOPBOX,        //露店ボックス
    CRYSTALCASE,    // エレメントケース  //
    GUILD_FURNITURE,  // ギルド 家具（システムインベントリ）  //
    GUILD_ROOM_LAYOUT,// ギルド倉庫 ギルドルーム展開パターン（システムインベントリ）  //
    MYROOM_FURNITURE,  // マイルーム 家具（システムインベントリ）  //
    MYROOM_LAYOUT,  // マイルーム 家具配置パターン  //
    AVATAR_GARAGE, // アバター倉庫  //
	ELEMENTCASE,         //エレメントケース
    REWARD_GARAGE,
    WEAPON,
    TARGET_EQUIP,
    Head,
    MYBAG_SPACE,
    MATERIAL,
    TraLog,
    TYPE_13_EVOLUTION_ITEM,
};
