public class GuildRoomRentalInfoRequestPacket : RequestPacket
{
	public GuildRoomRentalInfoRequestPacket()
	{
	}

	public PacketType packetType => PacketType.PACKET_TYPE_GUILD_ROOM_FARM_RENTAL_INFO;

	public void WriteRequestBody(BinaryOutputStream request)
	{
	}
}
