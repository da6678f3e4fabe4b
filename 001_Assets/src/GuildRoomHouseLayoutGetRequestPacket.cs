public class GuildRoomHouseLayoutGetRequestPacket : RequestPacket
{
	public GuildRoomHouseLayoutGetRequestPacket()
	{
	}

	public PacketType packetType => PacketType.PACKET_TYPE_GUILD_ROOM_HOUSE_LAYOUT_GET;

	public void WriteRequestBody(BinaryOutputStream request)
	{
	}
}
