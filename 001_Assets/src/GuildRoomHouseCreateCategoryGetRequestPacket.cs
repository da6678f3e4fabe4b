public class GuildRoomHouseCreateCategoryGetRequestPacket : RequestPacket
{
	public GuildRoomHouseCreateCategoryGetRequestPacket()
	{
	}

	public PacketType packetType => PacketType.PACKET_TYPE_GUILD_ROOM_HOUSE_CREATE_CATEGORY_GET;

	public void WriteRequestBody(BinaryOutputStream request)
	{
	}
}
