/*
 * Parses ranking reward rows, each holding a rank range and an item reward, through the MasterData
 * Create hook, and filters them by ranking_mode. Each row reads the minimum rank, the maximum
 * rank, the item id and the item count, then the mode byte only from version 1 on.
 */
using UnityEngine;
using System.Collections.Generic;

public class LeaguePvRankingRewardData : MasterData<LeaguePvRankingRewardElement>
{
	public LeaguePvRankingRewardData()
	{
	}

	protected override void Create(FileDataInputStream dis, short version, int element_count)
	{
		// settings
		LeaguePvRankingRewardElement[] array = this.elements = new LeaguePvRankingRewardElement[element_count];
		for (int i = 0; i < element_count; ++i) {
			dis.seekElementAt (i);
			LeaguePvRankingRewardElement e = array[i] = new LeaguePvRankingRewardElement ();

			e.reward_min_rank = dis.readInt ();
			e.reward_max_rank = dis.readInt ();
			e.reward_item_id = dis.readInt ();
			e.reward_item_num = dis.readInt ();
			// In version 0 data ranking_mode keeps its constructor default, so findArray only
			// matches such rows for that value.
			if (version >= 1) {
				e.ranking_mode = dis.readByte ();
			}
		}
	}

	public LeaguePvRankingRewardElement[] findArray(byte mode)
	{
		LeaguePvRankingRewardElement[] all_array = this.elements;
		
		List<LeaguePvRankingRewardElement> tmp_list = new List<LeaguePvRankingRewardElement> ();
		// A mode with no rows yields an empty array, not null.
		for(int i=0, max=all_array.Length; i<max; ++i) {
			if(all_array[i].ranking_mode == mode) {
				tmp_list.Add(all_array[i]);
			}
		}
		
		return tmp_list.ToArray();
	}
}
