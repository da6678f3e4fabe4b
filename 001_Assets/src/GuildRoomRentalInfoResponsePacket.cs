public class GuildRoomRentalInfoResponsePacket : ResponsePacket
{
	public GuildRoomRentalInfo[] info = new GuildRoomRentalInfo[0];

	public int enable_open_count;

	public int[] enable_open_section_id = new int[0];

	public override bool ReadResponse(BinaryInputStream response)
	{
		int num = response.ReadInt();
		info = new GuildRoomRentalInfo[num];
		for (int i = 0; i < num; i++)
		{
			info[i].index = response.ReadInt();
			info[i].facility_type = response.ReadInt();
			info[i].left_time = response.ReadInt();
			info[i].exp = response.ReadInt();
		}
		enable_open_count = response.ReadInt();
		enable_open_section_id = new int[enable_open_count];
		for (int j = 0; j < enable_open_count; j++)
		{
			enable_open_section_id[j] = response.ReadInt();
		}
		return true;
	}
}
