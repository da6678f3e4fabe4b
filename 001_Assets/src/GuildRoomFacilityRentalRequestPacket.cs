
/// <summary>
/// Sends a facility rental request: index, type and rental days as ints, then the new-rental flag
/// as a bool, written in the order the constructor receives them.
/// </summary>
public class GuildRoomFacilityRentalRequestPacket : RequestPacket
{
	private int facility_index;

	private int facility_type;

	private int rental_day;

	private bool bNewRental;

	public GuildRoomFacilityRentalRequestPacket(int index, int type, int day, bool bNew)
	{
		facility_index = index;
		facility_type = type;
		rental_day = day;
		bNewRental = bNew;
	}

	public PacketType packetType => PacketType.PACKET_TYPE_GUILD_ROOM_FACILITY_RENTAL;

	public void WriteRequestBody(BinaryOutputStream request)
	{
		request.WriteInt(facility_index);
		request.WriteInt(facility_type);
		request.WriteInt(rental_day);
		request.WriteBool(bNewRental);
	}
}
