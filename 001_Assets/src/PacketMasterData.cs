/// <summary>
/// パケット送受信に関する定数.
/// </summary>
internal enum PacketFlags
{
    FLAG_DEAD = 0x80,     //!< 死亡設定
    FLAG_TEAM_B = 0x40      //!< Bチーム所属
}
