/*
 * Fills one reward row with a rank label and the item it grants.
 */
using UnityEngine;

public class TechBattleRewardBar : MonoBehaviour
{
	[SerializeField]
	private UILabel m_RankLabel;
	[SerializeField]
	private UILabel m_RewardLabel;

	public void SetRewardInfo(TechnicalBattleRankingRewardElement.RankingReward reward)
	{
		// ランク表示
		if (reward.minRank == reward.maxRank) {
			m_RankLabel.text = string.Format (StringTable.GetStringTable(StringTable.TableData.TECH_MISSION_SYSTEM_1019), reward.minRank);
		} else {
			m_RankLabel.text = string.Format (StringTable.GetStringTable(StringTable.TableData.TECH_MISSION_SYSTEM_1018), reward.minRank, reward.maxRank);
		}
		// 報酬情報表示
		ItemElement itemEle = GlobalResources.instance.itemData.find( reward.itemId );
		m_RewardLabel.text = string.Format (StringTable.GetStringTable(StringTable.TableData.TECH_MISSION_SYSTEM_1020), itemEle.jpName, reward.itemCnt);
	}
}
