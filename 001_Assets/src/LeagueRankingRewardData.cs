/*
 * Loads league ranking reward rows from a binary master-data stream into
 * LeagueRankingRewardElement records, and lets callers pick the rows for one league mode and
 * ranking mode. Create allocates the elements array and fills each row in a fixed field order.
 * findArray then filters that array. A separate PvP element type, with its own ranking enum, holds
 * one reward item per rank band.
 */
using UnityEngine;
using Avabel;
using System.Collections.Generic;

public class LeaguePvRankingRewardElement
{
	/// <summary>
	/// These values differ from LeagueRankingRewardElement.RANKING_MODE, so a byte from one type
	/// cannot be read as the other's enum.
	/// </summary>
	public enum RANKING_MODE : byte
	{
		INVALID		= 0,
		WEEK		= 1,
		MONTH		= 2,
		TOTAL = 3,
		JOB = 4,
	};

	/// <summary>
	/// Kept as a raw byte; ToString casts it to RANKING_MODE, so a value with no enum member prints
	/// as its number.
	/// </summary>
	public byte						ranking_mode;
	public int						reward_min_rank;
	public int						reward_max_rank;
	public int						reward_item_id;
	public int						reward_item_num;

	public LeaguePvRankingRewardElement()
	{
		ranking_mode		= (byte)RANKING_MODE.INVALID;
		reward_min_rank		= 0;
		reward_max_rank		= 0;
		reward_item_id		= 0;
		reward_item_num		= 0;
	}

	public override string ToString()
	{
		return string.Format("ranking_mode:{0} rank:({1}-{2}) item_id:{3} item_num:{4}\n",
								(RANKING_MODE)ranking_mode, reward_min_rank, reward_max_rank, reward_item_id, reward_item_num);
	}
}

public class LeagueRankingRewardData : MasterData<LeagueRankingRewardElement> 
{
	public LeagueRankingRewardData() 
	{
	}

	protected override void Create(FileDataInputStream dis,	short version, int	element_count)
	{
		// The local and the inherited elements field refer to the same new array, so the rows
		// filled below are the ones findArray later scans.
		var dst_element	= elements	= new LeagueRankingRewardElement[element_count];

		var element_num	= element_count;
		for (int element_index = 0;element_index < element_num; ++ element_index)
		{
			// Seeking per index means each row's reads start at that row, whatever the previous
			// row consumed.
			dis.seekElementAt(element_index);

			// 変数にエレメントポインタを格納する
			var dst_pointer = dst_element[element_index] = new LeagueRankingRewardElement();

			// The reads must follow the stream layout: two mode bytes, then ten ints. Swapping any
			// two reads shifts every later field.
			dst_pointer.league_mode			= (LeagueRankingRewardElement.LEAGUE_MODE)dis.readByte();
			dst_pointer.ranking_mode		= (LeagueRankingRewardElement.RANKING_MODE)dis.readByte();
			dst_pointer.reward_min_rank		= dis.readInt();
			dst_pointer.reward_max_rank		= dis.readInt();
			dst_pointer.reward_item1_id		= dis.readInt();
			dst_pointer.reward_item1_num	= dis.readInt();
			dst_pointer.reward_item2_id		= dis.readInt();
			dst_pointer.reward_item2_num	= dis.readInt();
			dst_pointer.reward_item3_id		= dis.readInt();
			dst_pointer.reward_item3_num	= dis.readInt();
			dst_pointer.shop_coin			= dis.readInt();
			dst_pointer.gacha_ticket		= dis.readInt();
		}
	}

	/// <summary>
	/// Returns the matches in stored order, or an empty array, not null, when elements is null or
	/// nothing matches. For example, rows (RANK,TOTAL), (PVP,TOTAL), (RANK,TOTAL) queried with
	/// (RANK,TOTAL) yield rows 0 and 2.
	/// </summary>
	public LeagueRankingRewardElement[] findArray(LeagueRankingRewardElement.LEAGUE_MODE	league_mode, LeagueRankingRewardElement.RANKING_MODE ranking_mode)
	{
		LeagueRankingRewardElement[] element = elements;
		List<LeagueRankingRewardElement> data_list = new List<LeagueRankingRewardElement>();

		if ( element != null )
		{
			for ( int i=0, size=element.Length; i < size; ++i )
			{
				if ( element[i].league_mode == league_mode && element[i].ranking_mode == ranking_mode )
				{
					data_list.Add(element[i]);
				}
			}
		}

		return data_list.ToArray();
	}
}

public class LeagueRankingRewardElement
{
	public enum LEAGUE_MODE : byte
	{
		INVALID		= 0,
		RANK		= 1,
		PVP = 2,
	};

	public enum RANKING_MODE : byte
	{
		INVALID		= 0,
		TOTAL		= 1,
		FEATURE		= 2,
	};

	public LEAGUE_MODE				league_mode;
	public RANKING_MODE				ranking_mode;
	public int						reward_min_rank;
	public int						reward_max_rank;
	public int						reward_item1_id;
	public int						reward_item1_num;
	public int						reward_item2_id;
	public int						reward_item2_num;
	public int						reward_item3_id;
	public int						reward_item3_num;
	public int						shop_coin;
	public int						gacha_ticket;

	public LeagueRankingRewardElement()
	{
		league_mode			= LEAGUE_MODE.INVALID;
		ranking_mode		= RANKING_MODE.INVALID;
		reward_min_rank		= 0;
		reward_max_rank		= 0;
		reward_item1_id		= 0;
		reward_item1_num	= 0;
		reward_item2_id		= 0;
		reward_item2_num	= 0;
		reward_item3_id		= 0;
		reward_item3_num	= 0;
		shop_coin			= 0;
		gacha_ticket		= 0;
	}

	public override string ToString()
	{
		return	string.Format("league_mode:{0} ranking_mode:{1} rank:({2}-{3}) item1:({4}x{5}) item2:({6}x{7}) item3:({8}x{9}) shop_coin:{10} gacha_ticket:{11}",
							  league_mode, ranking_mode, reward_min_rank, reward_max_rank, reward_item1_id, reward_item1_num, reward_item2_id, reward_item2_num,
							  reward_item3_id, reward_item3_num, shop_coin, gacha_ticket);
	}
}
