/*
 * Fills one reward row with either a rank range or a battle point threshold, followed by the
 * reward item's name and count.
 */
using UnityEngine;

/// <summary>
/// 公式pvp報酬Bar
/// </summary>
public class OfficialPvRewardItemBar : MonoBehaviour
{
	[SerializeField]
	private UILabel TargetRankLabel;

	[SerializeField]
	private UILabel ItemNameLabel;

	public void SetInfo(OfficialPvElement.RankingReward rank_reward)
	{
		// 上限と下限が同じなら上限だけ
		if(rank_reward.lank_upper_limit == rank_reward.lank_lower_limit)
		{
			TargetRankLabel.text = string.Format(StringTable.GetStringTable(3349), rank_reward.lank_upper_limit);
		}
		else
		{
			TargetRankLabel.text = string.Format(StringTable.GetStringTable(3350), rank_reward.lank_upper_limit ,rank_reward.lank_lower_limit);
		}
		var dst = GlobalResources.instance.itemData.find(rank_reward.reward_item_no);
		ItemNameLabel.text = dst.jpName + "x" + rank_reward.reward_item_num;
	}

	public void SetInfo(OfficialPvElement.BattlePointReward point_reward)
	{
		// The threshold is shown as the required points with a BP suffix.
		TargetRankLabel.text = point_reward.need_battle_point + "BP";
		var dst = GlobalResources.instance.itemData.find(point_reward.reward_item_no);
		ItemNameLabel.text = dst.jpName + "x" + point_reward.reward_item_num;
	}
}
