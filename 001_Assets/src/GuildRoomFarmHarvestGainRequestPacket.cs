
/// <summary>
/// Sends a harvest gain request: facility type, farm kind, farm index and harvest index as ints,
/// the request_get and is_bag flags as bools, then gain_count as an int.
/// </summary>
public class GuildRoomFarmHarvestGainRequestPacket : RequestPacket
{
	private int facility_type;

	private int farm_kind;

	private int farm_index;

	private int harvest_index;

	private bool request_get;

	private bool is_bag;

	private int gain_count;

	/// <summary>
	/// The type and index parameters are stored in facility_type and farm_index, which are written
	/// first and third.
	/// </summary>
	public GuildRoomFarmHarvestGainRequestPacket(int type, int farm_kind, int index, int harvest_index, bool request_get, bool is_bag, int gain_count)
	{
		facility_type = type;
		this.farm_kind = farm_kind;
		farm_index = index;
		this.harvest_index = harvest_index;
		this.request_get = request_get;
		this.is_bag = is_bag;
		this.gain_count = gain_count;
	}

	public PacketType packetType => PacketType.PACKET_TYPE_GUILD_ROOM_FARM_PLANT_HARVEST_GAIN;

	public void WriteRequestBody(BinaryOutputStream request)
	{
		request.WriteInt(facility_type);
		request.WriteInt(farm_kind);
		request.WriteInt(farm_index);
		request.WriteInt(harvest_index);
		request.WriteBool(request_get);
		request.WriteBool(is_bag);
		request.WriteInt(gain_count);
	}
}
