
/// <summary>
/// Sends a facility index and the fix flag, int then bool, for a guild room facility entry.
/// </summary>
public class GuildRoomFacilityEntryRequestPacket : RequestPacket
{
	private int facility_index;

	private bool bFix;

	public GuildRoomFacilityEntryRequestPacket(int index, bool fix)
	{
		facility_index = index;
		bFix = fix;
	}

	public PacketType packetType => PacketType.PACKET_TYPE_GUILD_ROOM_FACILITY_ENTRY;

	public void WriteRequestBody(BinaryOutputStream request)
	{
		request.WriteInt(facility_index);
		request.WriteBool(bFix);
	}
}
