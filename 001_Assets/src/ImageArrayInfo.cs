/// <summary>
/// Numbers guild room farm kinds with 0 invalid, and genders with 0 unknown.
/// </summary>
public enum GUILD_ROOM_FARM_KIND
{
    GUILD_ROOM_FARM_KIND_INVALID = 0,   // 無効ルーム  //
    GUILD_ROOM_FARM_KIND_FIELD       ,   // 畑ルーム //
    GUILD_ROOM_FARM_KIND_FISH        ,   // 漁場ルーム //
    GUILD_ROOM_FARM_KIND_TREE        ,   // 林場ルーム //
    GUILD_ROOM_FARM_KIND_MINE        ,   // 鉱山ルーム //
    /// <summary>
    /// MAX is 5, one past MINE, and MIN aliases FIELD, so MIN up to MAX minus 1 spans the four
    /// valid kinds.
    /// </summary>
    GUILD_ROOM_FARM_KIND_MAX         ,
    GUILD_ROOM_FARM_KIND_MIN    = GUILD_ROOM_FARM_KIND_FIELD,
};


/// <summary>
/// 性別定義.
/// </summary>
public enum Gender
{
    UNKNOW = 0,
    MALE = 1,
    FEMALE = 2,
}
