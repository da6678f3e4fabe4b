/// <summary>
/// Mob field status codes: 0 invalid, 0x20 fighting, 0x30 preparing.
/// </summary>
internal enum PacketMobfieldStatus
{
    MOBFIELD_STATUS_INVALID = 0, //!< ステータス無効
    MOBFIELD_STATUS_FIGHT = 0x20,  //!< バトル中
    MOBFIELD_STATUS_PREPARATION = 0x30  //!< 準備中
};
