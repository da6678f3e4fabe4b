public class GuildRoomHouseSlotLockRequestPacket : RequestPacket
{
	private int slot_index;

	private bool lock_start;

	public GuildRoomHouseSlotLockRequestPacket(int slot_index, bool lock_start)
	{
		this.slot_index = slot_index;
		this.lock_start = lock_start;
	}

	public PacketType packetType => PacketType.PACKET_TYPE_GUILD_ROOM_HOUSE_SLOT_LOCK;

	public void WriteRequestBody(BinaryOutputStream request)
	{
		request.WriteInt(slot_index);
		request.WriteBool(lock_start);
	}
}
