/// <summary>
/// 先行告知状態
/// </summary>
internal enum PacketMobfieldProclaimStatus
{
    MOBFIELDPROCLAIM_STATUS_INVALID = 0,   /// < 無し
    MOBFIELDPROCLAIM_STATUS_PROCLAIM,      ///< 告知中
    MOBFIELDPROCLAIM_STATUS_APPROVE,       ///< 開催決定
    MOBFIELDPROCLAIM_STATUS_STANDBY,       ///< 待機中
    MOBFIELDPROCLAIM_STATUS_MOVE,          ///< 移動中
    MOBFIELDPROCLAIM_STATUS_OUT,            ///< モブ入場締め切り
};
