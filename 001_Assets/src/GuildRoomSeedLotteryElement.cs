/*
 * Plain record of a lottery entry's bonus and its fish time.
 */
using System;

public class GuildRoomSeedLotteryElement {
	public int id;
	public int bonus;
	public TimeSpan fish_time;

	public GuildRoomSeedLotteryElement() {
	}
}
