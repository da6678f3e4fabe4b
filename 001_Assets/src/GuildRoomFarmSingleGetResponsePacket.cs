public class GuildRoomFarmSingleGetResponsePacket : ResponsePacket
{
	public ServerApiResult result;

	public GuildRoomFacilityInfo info;

	public int exp;

	public int level;

	public override bool ReadResponse(BinaryInputStream response)
	{
		result = (ServerApiResult)response.ReadInt();
		info.farm_kind = response.ReadInt();
		info.farm_index = response.ReadInt();
		info.seed_item_id = response.ReadInt();
		info.bonus_value = response.ReadInt();
		info.harvest_flg = response.ReadBool();
		info.time_left = response.ReadInt();
		exp = response.ReadInt();
		level = response.ReadInt();
		return true;
	}
}
