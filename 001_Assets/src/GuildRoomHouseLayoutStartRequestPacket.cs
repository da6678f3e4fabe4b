public class GuildRoomHouseLayoutStartRequestPacket : RequestPacket
{
	private bool bStart;

	public GuildRoomHouseLayoutStartRequestPacket(bool bStart)
	{
		this.bStart = bStart;
	}

	public PacketType packetType => PacketType.PACKET_TYPE_GUILD_ROOM_HOUSE_LAYOUT_START;

	public void WriteRequestBody(BinaryOutputStream request)
	{
		request.WriteBool(bStart);
	}
}
