/// <summary>
/// One ranking reward row: an id and five rank ranges, each with an item id and an item count.
/// </summary>
public class TechnicalBattleRankingRewardElement
{
	public int		id;		// 自分のid

	// ランキング報酬は5種類まで
	public struct RankingReward
	{
		public int minRank;
		public int maxRank;
		public int itemId;
		public int itemCnt;
	}
	public RankingReward[] rewardList;

	public TechnicalBattleRankingRewardElement()
	{
		rewardList = new RankingReward[5];
	}
}
