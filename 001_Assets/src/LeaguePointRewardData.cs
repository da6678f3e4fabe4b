/*
 * Parses point reward rows through the MasterData Create hook and filters them by mode. Each row
 * reads a reward id, a mode byte, the points needed, an item id and an item count. findArray
 * returns the matching rows in file order as a new array.
 */
using UnityEngine;
using System.Collections.Generic;

public class LeaguePointRewardData : MasterData<LeaguePointRewardElement>
{
	public LeaguePointRewardData()
	{
	}

	protected override void Create (FileDataInputStream dis, short version, int element_count)
	{
		// settings
		LeaguePointRewardElement[] array = this.elements = new LeaguePointRewardElement[element_count];
		for (int i = 0; i < element_count; ++i) {
			dis.seekElementAt (i);
			LeaguePointRewardElement e = array [i] = new LeaguePointRewardElement();
			e.reward_id = dis.readInt ();
			e.mode = dis.readByte ();
			e.need_point = dis.readInt ();
			e.item_id = dis.readInt ();
			e.item_num = dis.readInt ();
			// Version 0 data has no GP field, so gain_gp keeps its constructor value of 0 and the
			// next element is reached by seeking.
			if (version >= 1) {
				e.gain_gp = dis.readInt ();
			}
		}
	}

	public LeaguePointRewardElement[] findArray(byte mode)
	{
		LeaguePointRewardElement[] all_array = this.elements;
		
		List<LeaguePointRewardElement> tmp_list = new List<LeaguePointRewardElement> ();
		for(int i=0, max=all_array.Length; i<max; ++i) {
			if(all_array[i].mode == mode) {
				tmp_list.Add(all_array[i]);
			}
		}
		
		return tmp_list.ToArray();
	}
}
