/// <summary>
/// Room status codes with zero as the invalid value and the other statuses at multiples of 16.
/// </summary>
internal enum PacketRoomStatus : int
{
    ROOM_STATUS_INVALID = 0,
    ROOM_STATUS_SETUP = 16,
    ROOM_STATUS_FIGHT = 32,
    ROOM_STATUS_PREPARATION = 48,
}
