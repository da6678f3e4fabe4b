public class GuildRoomFirnitureSelRequestPacket : RequestPacket
{
	private long item_no;

	public GuildRoomFirnitureSelRequestPacket(long item_no)
	{
		this.item_no = item_no;
	}

	public PacketType packetType => PacketType.PACKET_TYPE_GUILD_ROOM_FURNITURE_SEL;

	public void WriteRequestBody(BinaryOutputStream request)
	{
		request.WriteLongLong(item_no);
	}
}
