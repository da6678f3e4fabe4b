public class GuildRoomFarmHarvestResponsePacket : ResponsePacket
{
	public ServerApiResult result;

	public GuildRoomHarvestInfo[] harvest_info = new GuildRoomHarvestInfo[0];

	public int new_bonus_value;

	public override bool ReadResponse(BinaryInputStream response)
	{
		result = (ServerApiResult)response.ReadInt();
		int num = response.ReadInt();
		harvest_info = new GuildRoomHarvestInfo[num];
		for (int i = 0; i < num; i++)
		{
			harvest_info[i].harvest_index = response.ReadInt();
			harvest_info[i].item_id = response.ReadInt();
			harvest_info[i].item_count = response.ReadInt();
		}
		new_bonus_value = response.ReadInt();
		return true;
	}
}
