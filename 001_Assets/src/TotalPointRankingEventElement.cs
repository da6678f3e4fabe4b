/*
 * Holds one total-point ranking event row: its id, name, start and end dates, and a per-item bonus
 * rate, plus a debug string of all of them.
 */
using System;



//総得点ランキングイベントマスタデータ



public class TotalPointRankingEventElement

{

	public int eventID;										//ID

	public string eventName;								//イベント名

	public DateTime startDate;								//開始日

	public DateTime endDate;								//終了日

	public BonusItemData[] bonusItemDataList;				//ボーナス対象アイテムと倍率の情報

	public class BonusItemData

	{

		public int itemNo;									//アイテムNo

		public float bonusRate;								//獲得ポイントのボーナス率

	}



	public TotalPointRankingEventElement()

	{

		eventID = 0;

		eventName = string.Empty;

		// DateTime(1,1,1) equals DateTime.MinValue, which stands until real dates are set.
		startDate = new DateTime(1, 1, 1, 0, 0, 0);

		endDate = new DateTime(1, 1, 1, 0, 0, 0);



		bonusItemDataList = null;

	}



	#region デバッグ用



	public override string ToString()

	{

		// Bonus items print as [itemNo:rate,...] with a trailing comma, or as [] when the list is
		// null or empty.
		string bonusItemStr = "[";



		if (bonusItemDataList != null && bonusItemDataList.Length > 0)

		{

			for (int i = 0; i < bonusItemDataList.Length; i++)

			{

				bonusItemStr += string.Format("{0}:{1},", bonusItemDataList[i].itemNo, bonusItemDataList[i].bonusRate);

			}

		}



		bonusItemStr += "]";



		return string.Format("eventID:{0} eventName:{1} startDate:{2} endDate:{3} bonusItem:{4}\n", eventID, eventName, startDate, endDate, bonusItemStr);

	}



	#endregion

}
