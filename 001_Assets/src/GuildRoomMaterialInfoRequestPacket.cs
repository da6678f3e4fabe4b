public class GuildRoomMaterialInfoRequestPacket : RequestPacket
{
	public GuildRoomMaterialInfoRequestPacket()
	{
	}

	public PacketType packetType => PacketType.PACKET_TYPE_GUILD_ROOM_MATERIAL_INFO;

	public void WriteRequestBody(BinaryOutputStream request)
	{
	}
}
