public class GuildRoomHouseLayoutGetResponsePacket : ResponsePacket
{
	public GuildRoomLayoutInfo[] info = new GuildRoomLayoutInfo[0];

	public override bool ReadResponse(BinaryInputStream response)
	{
		int num = response.ReadInt();
		info = new GuildRoomLayoutInfo[num];
		for (int i = 0; i < num; i++)
		{
			info[i].item_unique_id = response.ReadLongLong();
			info[i].item_no = response.ReadInt();
			info[i].position.x = response.ReadJavaFloat();
			info[i].position.y = response.ReadJavaFloat();
			info[i].position.z = response.ReadJavaFloat();
			info[i].direction = response.ReadInt();
			info[i].parent_item_id = response.ReadLongLong();
			info[i].attach_point = response.ReadInt();
			info[i].client_position_1 = response.ReadInt();
			info[i].client_position_2 = response.ReadInt();
		}
		return true;
	}
}
