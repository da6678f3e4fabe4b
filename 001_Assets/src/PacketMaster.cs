/// <summary>
/// パケット送受信に関する定数.
/// </summary>
internal enum PacketChatType
{
    CHAT_TYPE_OPEN = 1,
    CHAT_TYPE_ALL,
    CHAT_TYPE_TEAM,
}

/// <summary>
/// パケット送受信に関する定数.
/// </summary>
internal enum PacketActionKbn
{
    ACTION_KBN_LEVELUP = 1,   //!< レベルアップによる+1
    ACTION_KBN_ITEMUSE = 2,   //!< アイテム使用による削り
};
