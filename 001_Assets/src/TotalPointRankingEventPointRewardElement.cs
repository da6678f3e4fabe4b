//総得点ランキングイベントポイント達成報酬マスタデータ



public class TotalPointRankingEventPointRewardElement

{

	public int eventID;								//ID

	public int pointRewardID;						//報酬ID

	public int rewardPoint;							//ポイント達成数

	public int rewardShopCoin;						//ショップコイン商品ID

	/// <summary>
	/// rewardItem and rewardItemNum are parallel arrays: index i of one pairs with index i of the
	/// other. Both stay null until the loader sets them to four entries.
	/// </summary>
	public int[] rewardItem;						//報酬アイテム

	public int[] rewardItemNum;						//報酬アイテム数



	public TotalPointRankingEventPointRewardElement()

	{

		eventID = 0;

		pointRewardID = 0;

		rewardPoint = 0;

		rewardShopCoin = 0;



		rewardItem = null;

		rewardItemNum = null;

	}



	#region デバッグ用



	public override string ToString()

	{

		string itemStr = string.Empty;



		// Items print only when both arrays are set, and the loop takes its bound from
		// rewardItem's length.
		if (rewardItem != null && rewardItemNum != null)

		{

			for (int i = 0; i < rewardItem.Length; i++)

			{

				itemStr += string.Format("[{0}:{1}]", rewardItem[i], rewardItemNum[i]);

			}

		}



		return string.Format("eventID:{0} pointRewardID:{1} rewardPoint:{2} shopCoin:{3} item:{4}\n", eventID, pointRewardID, rewardPoint, rewardShopCoin, itemStr);

	}



	#endregion

}
