public class GuildRoomRentalSectionOpenRequestPacket : RequestPacket
{
	private int section_no;

	public GuildRoomRentalSectionOpenRequestPacket(int section_no)
	{
		this.section_no = section_no;
	}

	public PacketType packetType => PacketType.PACKET_TYPE_GUILD_ROOM_RENTAL_SECTION_OPEN;

	public void WriteRequestBody(BinaryOutputStream request)
	{
		request.WriteInt(section_no);
	}
}
