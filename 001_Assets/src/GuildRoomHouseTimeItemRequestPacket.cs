public class GuildRoomHouseTimeItemRequestPacket : RequestPacket
{
	private int slot_id;

	private long item_unique_id;

	public GuildRoomHouseTimeItemRequestPacket(int slot_id, long item_unique_id)
	{
		this.slot_id = slot_id;
		this.item_unique_id = item_unique_id;
	}

	public PacketType packetType => PacketType.PACKET_TYPE_GUILD_ROOM_HOUSE_TIME_ITEM;

	public void WriteRequestBody(BinaryOutputStream request)
	{
		request.WriteInt(slot_id);
		request.WriteLongLong(item_unique_id);
	}
}
