public class GuildRoomMaterialInfoResponsePacket : ResponsePacket
{
	public GuildRoomMaterialInfo[] info = new GuildRoomMaterialInfo[0];

	public override bool ReadResponse(BinaryInputStream response)
	{
		int num = response.ReadInt();
		info = new GuildRoomMaterialInfo[num];
		for (int i = 0; i < num; i++)
		{
			info[i].item_id = response.ReadInt();
			info[i].item_count = response.ReadInt();
		}
		return true;
	}
}
