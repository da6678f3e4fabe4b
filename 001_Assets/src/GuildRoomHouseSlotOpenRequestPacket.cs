public class GuildRoomHouseSlotOpenRequestPacket : RequestPacket
{
	private int slot_id;

	public GuildRoomHouseSlotOpenRequestPacket(int slot_id)
	{
		this.slot_id = slot_id;
	}

	public PacketType packetType => PacketType.PACKET_TYPE_GUILD_ROOM_HOUSE_SLOT_OPEN;

	public void WriteRequestBody(BinaryOutputStream request)
	{
		request.WriteInt(slot_id);
	}
}
