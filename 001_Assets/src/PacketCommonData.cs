/// <summary>
/// パーティ種別.
/// </summary>
public enum PARTY_TYPE
{
    PARTY_TYPE_NORMAL = 0,   ///< 通常パーティ
    PARTY_TYPE_AREA,         ///< 地域分け設定で作成されたパーティ
};
