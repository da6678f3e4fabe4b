public class GuildRoomHouseLevelGetRequestPacket : RequestPacket
{
	public GuildRoomHouseLevelGetRequestPacket()
	{
	}

	public PacketType packetType => PacketType.PACKET_TYPE_GUILD_ROOM_HOUSE_LEVEL_GET;

	public void WriteRequestBody(BinaryOutputStream request)
	{
	}
}
