/*
 * Describes one seed item and resolves its harvest time. For fish, the time comes from the lottery
 * data for lottery_id_field_fish; every other kind uses the stored harvest_time.
 */
using System;

public class GuildRoomSeedItemElement {
	public const int dayOfWeekEvery = -1;

	/// <summary>
	/// These kind ids are compared with kind here and in
	/// GuildRoomFarmLevelUpElement.GetSectionCount.
	/// </summary>
	public const int kindIdFarm = 1;
	public const int kindIdFish = 2;
	public const int kindIdTree = 3;
	public const int kindIdMine = 4;

	public int id;
	public int kind;
	public TimeSpan harvest_time;
	public int need_item;
	public int cost;
	public int day_of_week;
	public int lottery_id_field_fish;
	public DateTime? time_start;
	public DateTime? time_end;
	public string name;
	public int need_level;
	public int exp;
	public int lottery_id_mine_tree;
	public string description;
	public int grow_text_id;

	public GuildRoomSeedItemElement() {
	}

	public TimeSpan GetHarvestTime() {
		var instance = GlobalResources.instance;
		if (kind == kindIdFish) {
			System.TimeSpan fleshwaterTime;
			System.TimeSpan marineTime;
			// Only the marine time is returned, and the freshwater output is discarded.
			instance.guildRoomSeedLotteryData.GetFishTime (lottery_id_field_fish, out fleshwaterTime, out marineTime);
			return marineTime;
		}
		return this.harvest_time;
	}
}
