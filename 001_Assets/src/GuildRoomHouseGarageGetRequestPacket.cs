public class GuildRoomHouseGarageGetRequestPacket : RequestPacket
{
	public GuildRoomHouseGarageGetRequestPacket()
	{
	}

	public PacketType packetType => PacketType.PACKET_TYPE_GUILD_ROOM_HOUSE_GARAGE_GET;

	public void WriteRequestBody(BinaryOutputStream request)
	{
	}
}
