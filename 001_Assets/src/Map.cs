/// <summary>
/// マップ種別.
/// </summary>	
internal enum MapType
{
    MAPTYPE_EMPTY = 0,	//!< 空.
    MAPTYPE_LOBBY = 1,	//!< ロビー.
    MAPTYPE_MOBFIELD = 2,	//!< MOB討伐フィールド.
    MAPTYPE_WARFIELD = 3,	//!< 対戦フィールド
};

/// <summary>
/// マップ状態.
/// </summary>
internal enum MapStatus
{
    MAP_STATUS_EMPTY        = 0, //!< 検索用.
    MAP_STATUS_LOBBY        = 1, //!< ロビー.
    MAP_STATUS_PIECE        = 2, //!< 梯団
    MAP_STATUS_ACCEPT       = 3, //!< 準備.
    MAP_STATUS_STANDBY      = 4, //!< 開始.
    MAP_STATUS_BATTLE       = 5, //!< 討伐.
    MAP_STATUS_RESERVE      = 6, //!< 予約.
    MAP_STATUS_COUNT        = 7   //!< マップステータス数.
};
