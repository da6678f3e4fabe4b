public class GuildRoomHouseSlotInfoRequestPacket : RequestPacket
{
	public GuildRoomHouseSlotInfoRequestPacket()
	{
	}

	public PacketType packetType => PacketType.PACKET_TYPE_GUILD_ROOM_HOUSE_SLOT_INFO;

	public void WriteRequestBody(BinaryOutputStream request)
	{
	}
}
