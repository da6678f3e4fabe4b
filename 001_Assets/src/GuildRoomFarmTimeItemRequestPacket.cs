public class GuildRoomFarmTimeItemRequestPacket : RequestPacket
{
	private int facility_type;

	private int farm_kind;

	private int farm_index;

	private long item_unique_id;

	public GuildRoomFarmTimeItemRequestPacket(int facility_type, int farm_kind, int farm_index, long item_unique_id)
	{
		this.facility_type = facility_type;
		this.farm_kind = farm_kind;
		this.farm_index = farm_index;
		this.item_unique_id = item_unique_id;
	}

	public PacketType packetType => PacketType.PACKET_TYPE_GUILD_ROOM_FARM_TIME_ITEM;

	public void WriteRequestBody(BinaryOutputStream request)
	{
		request.WriteInt(facility_type);
		request.WriteInt(farm_kind);
		request.WriteInt(farm_index);
		request.WriteLongLong(item_unique_id);
	}
}
