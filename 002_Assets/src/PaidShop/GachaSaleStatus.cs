/*
 * Holds the current sale state of one gacha, filled from a server JSONObject by SetData. It
 * carries availability, the end date, sorted sets, acquired prize ids, and per-prize stock.
 * gacha_prize and gacha_prize_stock are parallel arrays built together from the one
 * "gacha_prize_stock" list. Absent keys leave fields untouched, except purchase_end_date, which
 * resets to null.
 */
using System;
using System.Linq;
using System.Collections.Generic;

namespace PaidShop{
	/// <summary>
	/// ガチャ状態データクラス
	/// </summary>
	public class GachaSaleStatus
	{
		public int       gacha_id              = 0;
		public bool      is_purchase_available = false;
		public DateTime? purchase_end_date     = null;
		public GachaSet[]gacha_set             = null;
		public int[]     acquired_gacha_prize  = null;
		public int[]     gacha_prize           = null;
		public int[]     gacha_prize_stock     = null;
		public int       free_remaining = 0;
		public int       total_revolving = 0; 

		public void SetData(JSONObject json)
		{
			JSONObject field = null;
			
			field = json.GetField("gacha_id");
			if(field != null){ gacha_id = ((int)field.n); }
			field = json.GetField("is_purchase_available");
			if(field != null){ is_purchase_available = field.b; }
			field = json.GetField("purchase_end_date");
			if (field != null) {
				//日時型に変換
				string strDate = field.str;
				DateTime outDateTime;
				if (DateTime.TryParse(strDate, out outDateTime))
				{
					// As in the detail class, the date is parsed with the current culture and
					// moved to 23:59 of the parsed day.
					purchase_end_date = outDateTime.AddHours(23).AddMinutes(59);
				}
				else
				{
					purchase_end_date = null;
				}
			}
			else {
				purchase_end_date = null;
			}
			field = json.GetField("gacha_set");
			if(field != null){
				int count = field.list.Count;
				gacha_set = new GachaSet[count];
				for(int i = 0; i < count; i++){
					JSONObject jsonMenu = field.list[i];
					gacha_set[i] = new GachaSet();
					gacha_set[i].SetData(jsonMenu);
				}
				//ガチャセットを連ガチャ回数でソートする
				if (gacha_set.Length > 1)
				{
					List<GachaSet> selects = new List<GachaSet>(gacha_set);
					selects.Sort(delegate (GachaSet set1, GachaSet set2) { return set2.stack - set1.stack; }); //連ガチャ回数の降順で並べ替え
					gacha_set = selects.ToArray();
				}
			}
			field = json.GetField("acquired_gacha_prize");
			// An empty or absent list skips allocation, so acquired_gacha_prize stays null or
			// keeps the array from an earlier call.
			if (field != null && field.list.Count != 0) {
				int count = field.list.Count;
				acquired_gacha_prize = new int[count];
				for (int i = 0; i < count; i++)
				{
					JSONObject jsonPrize = field.list[i];
					var fieldPrize = jsonPrize.GetField("prize_id");
					if (fieldPrize != null)
					{
						// An entry without prize_id leaves its slot at 0.
						acquired_gacha_prize[i] = ((int)fieldPrize.n);
					}
				}
			}

			field = json.GetField("gacha_prize_stock");
			if (field != null && field.list.Count != 0) {
				int count = field.list.Count;
				// Index i of gacha_prize pairs with index i of gacha_prize_stock. For example,
				// entry 2 gives the prize id in gacha_prize[2] and its stock in
				// gacha_prize_stock[2]. A missing key leaves that slot at 0.
				gacha_prize = new int[count];
				gacha_prize_stock = new int[count];
				for(int i = 0; i < count; i++){
					JSONObject jsonPrize = field.list[i];
					var fieldPrize = jsonPrize.GetField("prize_id");
					if(fieldPrize != null){ gacha_prize[i] = ((int)fieldPrize.n); }
					fieldPrize = jsonPrize.GetField("stock");
					if(fieldPrize != null){ gacha_prize_stock[i] = ((int)fieldPrize.n); }
				}
			}

			field = json.GetField("free_remaining");
			if(field != null){ free_remaining = ((int)field.n); }

			field = json.GetField("total_revolving");
			if (field != null) { total_revolving = ((int)field.n); }
		}
	}
}
