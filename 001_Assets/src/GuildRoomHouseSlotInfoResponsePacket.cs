public class GuildRoomHouseSlotInfoResponsePacket : ResponsePacket
{
	public GuildRoomHouseSlotInfo[] info = new GuildRoomHouseSlotInfo[0];

	public override bool ReadResponse(BinaryInputStream response)
	{
		int num = response.ReadInt();
		info = new GuildRoomHouseSlotInfo[num];
		for (int i = 0; i < num; i++)
		{
			info[i].state = (GuildRoomHouseSloteState)response.ReadInt();
			info[i].slot_index = response.ReadInt();
			info[i].recipe_no = response.ReadInt();
			info[i].left_time = response.ReadInt();
		}
		return true;
	}
}
