/*
 * Parses ranking reward rows through the MasterData Create hook and returns the rows for one
 * ranking mode. Each row reads a mode byte, then a minimum rank, a maximum rank and a GP amount.
 */
using UnityEngine;
using System.Collections.Generic;

public class LeagueGvRankingRewardData : MasterData<LeagueGvRankingRewardElement>
{
	public LeagueGvRankingRewardData()
	{
	}

	protected override void Create(FileDataInputStream dis, short version, int element_count)
	{
		// settings
		LeagueGvRankingRewardElement[] array = this.elements = new LeagueGvRankingRewardElement[element_count];
		for (int i = 0; i < element_count; ++i) {
			dis.seekElementAt (i);
			LeagueGvRankingRewardElement e = array[i] = new LeagueGvRankingRewardElement ();
			
			e.ranking_mode = dis.readByte ();
			e.reward_min_rank = dis.readInt ();
			e.reward_max_rank = dis.readInt ();
			e.reward_gain_gp = dis.readInt ();
		}
	}

	public LeagueGvRankingRewardElement[] findArray(byte mode)
	{
		LeagueGvRankingRewardElement[] all_array = this.elements;

		List<LeagueGvRankingRewardElement> tmp_list = new List<LeagueGvRankingRewardElement> ();
		// Matches are copied in file order into a new array, which is empty rather than null when
		// no row has the mode.
		for(int i=0, max=all_array.Length; i<max; ++i) {
			if(all_array[i].ranking_mode == mode) {
				tmp_list.Add(all_array[i]);
			}
		}
		
		return tmp_list.ToArray();
	}
}
