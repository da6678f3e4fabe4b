public class GuildRoomHouseCreateCategoryGetResponsePacket : ResponsePacket
{
	public int[] category_list = new int[0];

	public override bool ReadResponse(BinaryInputStream response)
	{
		int num = response.ReadInt();
		category_list = new int[num];
		for (int i = 0; i < num; i++)
		{
			category_list[i] = response.ReadInt();
		}
		return true;
	}
}
