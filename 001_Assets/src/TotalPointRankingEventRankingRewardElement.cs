//総得点ランキングイベントランキング報酬マスタデータ



public class TotalPointRankingEventRankingRewardElement

{

	public int eventID;								//ID

	/// <summary>
	/// rewardMinRank and rewardMaxRank bound the ranks this row pays out for; ToString prints them
	/// as min-max.
	/// </summary>
	public int rewardMinRank;						//順位下限

	public int rewardMaxRank;						//順位上限

	public int rewardShopCoin;						//ショップコイン商品ID

	/// <summary>
	/// Parallel arrays: rewardItemNum[i] is the count for rewardItem[i]. Both stay null until the
	/// loader gives each four entries.
	/// </summary>
	public int[] rewardItem;						//報酬アイテム

	public int[] rewardItemNum;						//報酬アイテム数



	public TotalPointRankingEventRankingRewardElement()

	{

		eventID = 0;

		rewardMinRank = 0;

		rewardMaxRank = 0;

		rewardShopCoin = 0;



		rewardItem = null;

		rewardItemNum = null;

	}



	#region デバッグ用



	public override string ToString()

	{

		string itemStr = string.Empty;



		// Items print only when both arrays are set, as [id:count] pairs.
		if (rewardItem != null && rewardItemNum != null)

		{

			for (int i = 0; i < rewardItem.Length; i++)

			{

				itemStr += string.Format("[{0}:{1}]", rewardItem[i], rewardItemNum[i]);

			}

		}



		return string.Format("eventID:{0} rank:{1}-{2} shopCoin:{3} item:{4}\n", eventID, rewardMinRank, rewardMaxRank, rewardShopCoin, itemStr);

	}



	#endregion

}
