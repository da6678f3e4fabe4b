public class GuildRoomHouseCreateRequestPacket : RequestPacket
{
	private int slot_index;

	private int category;

	private int use_guild_point;

	private int use_key_item;

	private bool use_key_from_bag;

	public GuildRoomHouseCreateRequestPacket(int slot_index, int category, int use_guild_point, int use_key_item, bool use_key_from_bag)
	{
		this.slot_index = slot_index;
		this.category = category;
		this.use_guild_point = use_guild_point;
		this.use_key_item = use_key_item;
		this.use_key_from_bag = use_key_from_bag;
	}

	public PacketType packetType => PacketType.PACKET_TYPE_GUILD_ROOM_HOUSE_CREATE;

	public void WriteRequestBody(BinaryOutputStream request)
	{
		request.WriteInt(slot_index);
		request.WriteInt(category);
		request.WriteInt(use_guild_point);
		request.WriteInt(use_key_item);
		request.WriteBool(use_key_from_bag);
	}
}
