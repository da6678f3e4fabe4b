/*
 * Reads total-point ranking event ranking reward rows through the MasterData base, which calls the
 * Create override with the stream, version and count. Each row carries an event id, a rank range,
 * a shop coin id and four item/count pairs. findArray returns all rows for one event, or null when
 * nothing is loaded.
 */
using Avabel;




//総得点ランキングイベントランキング報酬マスタデータ



public class TotalPointRankingEventRankingRewardData : MasterData<TotalPointRankingEventRankingRewardElement>

{

	public TotalPointRankingEventRankingRewardData() : base()

	{

	}



	protected override void Create(FileDataInputStream dis, short version, int element_count)

	{

		// 要素分保持する情報確保

		var ls = new TotalPointRankingEventRankingRewardElement[element_count];



		// データの格納開始で元の要素に戻す

		elements = ls;



		for (int i = 0; i < element_count; i++)

		{

			dis.seekElementAt(i);



			var ele = ls[i] = new TotalPointRankingEventRankingRewardElement();



			ele.eventID = dis.readInt();

			ele.rewardMinRank = dis.readInt();

			ele.rewardMaxRank = dis.readInt();

			ele.rewardShopCoin = dis.readInt();



			ele.rewardItem = new int[4];

			ele.rewardItemNum = new int[4];



			// Ids and counts alternate in the data: an id, then a count, four times.
			for (int j = 0; j < 4; j++)

			{

				ele.rewardItem[j] = dis.readInt();

				ele.rewardItemNum[j] = dis.readInt();

			}

		}

	}



	//指定したイベントIDの要素を全て返す

	public TotalPointRankingEventRankingRewardElement[] findArray(int eventID)

	{

		var ele = elements;

		if (ele == null)

		{

			return null;

		}



		var tempList = new System.Collections.Generic.List<TotalPointRankingEventRankingRewardElement>();



		for (int i = 0, len = ele.Length; i < len; i++)

		{

			if (ele[i].eventID == eventID)

			{

				tempList.Add(ele[i]);

			}

		}



		return tempList.ToArray();

	}

}
