
/// <summary>
/// Guild room facility rental-enable request with no body bytes; its packet type alone identifies
/// it.
/// </summary>
public class GuildRoomFacilityEnableRentalRequestPacket : RequestPacket
{
	public PacketType packetType
	{
		get
		{
			return PacketType.PACKET_TYPE_GUILD_ROOM_FACILITY_ENABLE_RENTAL;
		}
	}

	public GuildRoomFacilityEnableRentalRequestPacket()
	{
	}

	public void WriteRequestBody(BinaryOutputStream request)
	{
	}
}
