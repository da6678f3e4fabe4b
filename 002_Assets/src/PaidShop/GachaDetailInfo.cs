/*
 * Holds the full description of one gacha and fills it from a server JSONObject via SetData.
 * SetData reads each key separately, and a missing key leaves that field unchanged, except the two
 * dates, which reset to null. Text fields are unescaped, set lists are built and sorted, and the
 * two date strings are parsed with different rules. After SetData, isRareExist scans the parsed
 * gacha_prize array.
 */
using System;
using System.Linq;
using System.Globalization;
using System.Collections.Generic;

namespace PaidShop{
	/// <summary>
	/// ガチャ詳細データクラス
	/// </summary>
	public class GachaDetailInfo
	{
		public int    gacha_id          = 0;
		public string name              = null;
		/// <summary>
		/// The cast does not check the value, so a category number with no named GachaCategory
		/// member still yields an enum value.
		/// </summary>
		public GachaCategory category_id => (GachaCategory)this.category;
		/// <summary>
		/// [Act.4299 #24048]レスポンスで返ってくるM_GACHA_C.category
		/// </summary>
		public int category = 0;
		public string sub_category      = null;
		public string sub_category_img_url = null;
		public string sub_category_explain = null;
		public int sub_category_view_num = 0;
		public bool   pickup_flg        = false;
		public string explain1          = null;
		public int    free_remaining    = 0;
		public GachaSet[]     gacha_set = null;
		public GachaPrize[]   gacha_prize = null;
		public int            gacha_prize_count = 0;
		public DateTime?      purchase_end_date = null;
		public DateTime?      sale_limit_date = null;
		public bool           box_flg         = false;
		public string         probability_url = null;
		public string         ribbon_img_url  = null;
		public string         icon_img_url  = null;
		public string         banner_img_url  = null;
		public bool           switch_prices = false;
		public int total_revolving = 0;
		/// <summary>
		/// レアアイテムがラインナップに存在するか
		/// </summary>
		public bool isRareExist
		{
			get
			{
				// Returns false when gacha_prize is null or no prize has rare equal to RarityR or
				// RaritySR. It returns true as soon as Array.Find hits one of those two rarities.
				return gacha_prize == null ? false : Array.Find(gacha_prize, prize => prize.rare == GachaPrize.RarityR || prize.rare == GachaPrize.RaritySR) == null ? false : true;
			}
		}
			
		/// <summary>
		/// Numbers are read through an (int) cast of field.n, which drops any fractional part.
		/// Calling this twice on the same object merges the two responses for keys absent from the
		/// second.
		/// </summary>
		public void SetData(JSONObject json)
		{
			JSONObject field = null;
			
			field = json.GetField("gacha_id");
			if(field != null){ gacha_id = ((int)field.n); }
			field = json.GetField("name");
			if(field != null){
				// Backslash escapes are turned into percent escapes before URL unescaping, so the
				// text "\41" becomes "%41" and then "A".
				name = PaidShopUtil.EnterReplace(System.Uri.UnescapeDataString(field.str.Replace("\\", "%")));
			}
			field = json.GetField("category_id");
			if (field != null) { category = ((int)field.n); }
			field = json.GetField("sub_category");
			if(field != null){
				sub_category = System.Uri.UnescapeDataString(field.str.Replace("\\", "%"));
			}
			field = json.GetField("sub_category_img_url");
			if (field != null) {
				sub_category_img_url = System.Uri.UnescapeDataString(field.str.Replace("\\", "%"));	//[Act.1455]
			}
			field = json.GetField("sub_category_explain");
			if (field != null) {
				sub_category_explain = System.Uri.UnescapeDataString(field.str.Replace("\\", "%"));
			}
			field = json.GetField("sub_category_view_num");
			if (field != null) {
				sub_category_view_num = ((int)field.n);
			}
			field = json.GetField("pickup_flg");
			if (field != null) {
				pickup_flg = field.b;
			}
			field = json.GetField("explain1");
			if(field != null){
				explain1 = PaidShopUtil.EnterReplace(System.Uri.UnescapeDataString(field.str.Replace("\\", "%"))); //[b5038] sc01#1176 説明文字列生成
			} 
			field = json.GetField("free_remaining");
			if(field != null){ free_remaining = ((int)field.n); }

			field = json.GetField("gacha_set");
			if(field != null){
				int count = field.list.Count;
				gacha_set = new GachaSet[count];
				// One GachaSet is built per list element, in response order, before sorting.
				for(int i = 0; i < count; i++){
					JSONObject jsonMenu = field.list[i];
					gacha_set[i] = new GachaSet();
					gacha_set[i].SetData(jsonMenu);
				}

				//ガチャセットを連ガチャ回数でソートする
				if (gacha_set.Length > 1)
				{
					List<GachaSet> selects = new List<GachaSet>(gacha_set);
					// Subtracting stack values orders sets from the largest stack to the smallest,
					// for example stacks 1, 10, 5 become 10, 5, 1. List.Sort is not stable, so
					// sets with equal stack may swap places.
					selects.Sort(delegate (GachaSet set1, GachaSet set2) { return set2.stack - set1.stack; }); //連ガチャ回数の降順で並べ替え
					gacha_set = selects.ToArray();
				}
			}
			
			field = json.GetField("gacha_prize");
			if(field != null){
				int count = field.list.Count;
				gacha_prize = new GachaPrize[count];
				for(int i = 0; i < count; i++){
					JSONObject jsonMenu = field.list[i];
					gacha_prize[i] = new GachaPrize();
					gacha_prize[i].SetData(jsonMenu);
				}
			}

			field = json.GetField("gacha_prize_count");
			if (field != null) { gacha_prize_count = ((int)field.n); }

			field = json.GetField("purchase_end_date");
			if (field != null) {
				//日時型に変換
				string strDate = field.str;
				DateTime outDateTime;
				if (DateTime.TryParse(strDate, out outDateTime))
				{
					// The parsed value is pushed forward 23 hours 59 minutes, so a date parsed as
					// midnight becomes 23:59 of the same day. TryParse uses the current culture.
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

			field = json.GetField("sale_limit_date");
			if (field != null) {
				//日時型に変換
				string strDate = field.str;
				DateTime outDateTime;
				// Unlike purchase_end_date, only the exact invariant "yyyy-MM-dd HH:mm:ss" form is
				// accepted. The parsed time is then passed through PaidShopUtil.GetDispTime before
				// it is stored.
				if (DateTime.TryParseExact(strDate, "yyyy-MM-dd HH:mm:ss", CultureInfo.InvariantCulture, System.Globalization.DateTimeStyles.None, out outDateTime))
				{
					sale_limit_date = PaidShopUtil.GetDispTime(outDateTime);
				}
				else
				{
					sale_limit_date = null;
				}
			}
			else
			{
				sale_limit_date = null;
			}

			field = json.GetField("box_flg");
			if(field != null){ box_flg = field.b; }
			field = json.GetField("probability_url");
			if(field != null){ probability_url = field.str; }
			field = json.GetField("ribbon_img_url");
			if(field != null){ ribbon_img_url = field.str; }
			field = json.GetField("banner_img_url");
			if (field != null) { banner_img_url = field.str; }

			field = json.GetField("icon_img_url");
			if (field != null) { icon_img_url = field.str; }
			field = json.GetField("switch_prices");
			// Only a numeric value of exactly 1 sets the flag. A present key with any other number
			// clears it.
			if (field != null) { switch_prices = field.n == 1; }
		}
	}
}
