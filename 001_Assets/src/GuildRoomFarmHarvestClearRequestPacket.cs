
/// <summary>
/// Sends three ints, facility type, farm kind and farm index, to clear a farm harvest, written in
/// the order the constructor receives them.
/// </summary>
public class GuildRoomFarmHarvestClearRequestPacket : RequestPacket
{
	private int facility_type;

	private int farm_kind;

	private int farm_index;

	public GuildRoomFarmHarvestClearRequestPacket(int facility_type, int farm_kind, int farm_index)
	{
		this.facility_type = facility_type;
		this.farm_kind = farm_kind;
		this.farm_index = farm_index;
	}

	public PacketType packetType => PacketType.PACKET_TYPE_GUILD_ROOM_FARM_HARVEST_CLEAR;

	public void WriteRequestBody(BinaryOutputStream request)
	{
		request.WriteInt(facility_type);
		request.WriteInt(farm_kind);
		request.WriteInt(farm_index);
	}
}
