/*
 * Reads total-point ranking event point reward rows through the MasterData base, which calls the
 * Create override with the stream, version and count. Each row holds four ints and four item/count
 * pairs. find returns the first row with a given reward id, and findArray returns all rows of one
 * event.
 */
using Avabel;




//総得点ランキングイベントポイント達成報酬マスタデータ



public class TotalPointRankingEventPointRewardData : MasterData<TotalPointRankingEventPointRewardElement>

{

	public TotalPointRankingEventPointRewardData() : base()

	{

	}



	protected override void Create(FileDataInputStream dis, short version, int element_count)

	{

		// 要素分保持する情報確保

		var ls = new TotalPointRankingEventPointRewardElement[element_count];



		// データの格納開始で元の要素に戻す

		elements = ls;



		for (int i = 0; i < element_count; i++)

		{

			dis.seekElementAt(i);



			var ele = ls[i] = new TotalPointRankingEventPointRewardElement();



			ele.eventID = dis.readInt();

			ele.pointRewardID = dis.readInt();

			ele.rewardPoint = dis.readInt();

			ele.rewardShopCoin = dis.readInt();



			ele.rewardItem = new int[4];

			ele.rewardItemNum = new int[4];



			// Item ids and counts alternate in the data: id, count, id, count, four times.
			for (int j = 0; j < 4; j++)

			{

				ele.rewardItem[j] = dis.readInt();

				ele.rewardItemNum[j] = dis.readInt();

			}

		}

	}



	//報酬IDから要素一つ検索

	public TotalPointRankingEventPointRewardElement find(int pointRewardID)

	{

		var ele = elements;

		// elements is null before any data is created; find then returns null, as it also does
		// when no id matches.
		if (ele == null)

		{

			return null;

		}



		for (int i = 0, len = ele.Length; i < len; i++)

		{

			if (ele[i].pointRewardID == pointRewardID)

			{

				return ele[i];

			}

		}



		return null;

	}



	//指定したイベントIDの要素を全て返す

	public TotalPointRankingEventPointRewardElement[] findArray(int eventID)

	{

		var ele = elements;

		if (ele == null)

		{

			return null;

		}



		var tempList = new System.Collections.Generic.List<TotalPointRankingEventPointRewardElement>();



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
