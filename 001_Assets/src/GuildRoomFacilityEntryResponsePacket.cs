
/// <summary>
/// Decodes a guild room facility entry reply: result, room uid, a count-prefixed list of farm
/// slots, four section counts, then optional per-section exp and level pairs.
/// </summary>
public class GuildRoomFacilityEntryResponsePacket : ResponsePacket
{
	public ServerApiResult result;

	public long room_uid;

	public GuildRoomFacilityInfo[] info = new GuildRoomFacilityInfo[0];

	public GuildRoomSectionInfo section_info;

	public override bool ReadResponse(BinaryInputStream response)
	{
		result = (ServerApiResult)response.ReadInt();
		room_uid = response.ReadLongLong();
		int num = response.ReadInt();
		// With a count of zero or less, info keeps its previous array, which is empty on a new
		// packet.
		if (num > 0)
		{
			info = new GuildRoomFacilityInfo[num];
			for (int i = 0; i < num; i++)
			{
				info[i].farm_kind = response.ReadInt();
				info[i].farm_index = response.ReadInt();
				info[i].seed_item_id = response.ReadInt();
				info[i].bonus_value = response.ReadInt();
				info[i].harvest_flg = response.ReadBool();
				info[i].time_left = response.ReadInt();
			}
		}
		section_info.section_count_field = response.ReadInt();
		section_info.section_count_fish = response.ReadInt();
		section_info.section_count_tree = response.ReadInt();
		section_info.section_count_mine = response.ReadInt();
		// Both arrays are five long; the loop fills slots 1 to 4, so slot 0 stays 0, and if the
		// stream has already ended all five stay 0.
		section_info.exp = new int[5];
		section_info.level = new int[5];
		if (!response.EndOfStream())
		{
			for (int j = 1; j < 5; j++)
			{
				section_info.exp[j] = response.ReadInt();
				section_info.level[j] = response.ReadInt();
			}
		}
		return true;
	}
}
