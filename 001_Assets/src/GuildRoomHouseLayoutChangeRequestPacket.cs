using UnityEngine;

public class GuildRoomHouseLayoutChangeRequestPacket : RequestPacket
{
	private long item_no;

	private int change_type;

	private Vector3 pos;

	private int direction;

	private long parent_item_no;

	private int attach_point;

	private int position_1;

	private int position_2;

	public GuildRoomHouseLayoutChangeRequestPacket(long item_no, int change_type, Vector3 pos, int direction, long parent_item_no, int attach_point, int position_1, int position_2)
	{
		this.item_no = item_no;
		this.change_type = change_type;
		this.pos = pos;
		this.direction = direction;
		this.parent_item_no = parent_item_no;
		this.attach_point = attach_point;
		this.position_1 = position_1;
		this.position_2 = position_2;
	}

	public PacketType packetType => PacketType.PACKET_TYPE_GUILD_ROOM_HOUSE_LAYOUT_CHANGE;

	public void WriteRequestBody(BinaryOutputStream request)
	{
		request.WriteLongLong(item_no);
		request.WriteInt(change_type);
		request.WriteJavaFloat(pos.x);
		request.WriteJavaFloat(pos.y);
		request.WriteJavaFloat(pos.z);
		request.WriteInt(direction);
		request.WriteLongLong(parent_item_no);
		request.WriteInt(attach_point);
		request.WriteInt(position_1);
		request.WriteInt(position_2);
	}
}
