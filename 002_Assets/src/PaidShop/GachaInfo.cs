/*
 * Holds the list-level summary of one gacha, filled from a server JSONObject by SetData. Each key
 * is read only if present, and absent keys leave earlier values in place. Text is unescaped the
 * same way as in the detail class, and the set array is rebuilt and sorted by descending stack.
 * category here stays a string.
 */
using System;
using System.Linq;
using System.Collections.Generic;

namespace PaidShop{
	/// <summary>
	/// ガチャデータクラス
	/// </summary>
	public class GachaInfo
	{

		public int    gacha_id         = 0;
		public string name             = null;
		public string category         = null;
		public bool   new_flag         = false;
		public bool   campaign_flag    = false;
		public bool   recommend_flag   = false;
		public bool   popular_flag     = false;
		public int    gacha_icon_id1   = 0;
		public string explain1         = null;
		public int    gacha_ticket     = 0;
		public int    coin             = 0;
		public GachaSet[] gacha_set    = null;
		public int    free_remaining   = 0;

        /// <summary>
        /// カテゴリーNo
        /// </summary>
        public byte category_no;

        public void SetData(JSONObject json)
		{
			JSONObject field = null;

			field = json.GetField("gacha_id");
			if(field != null){ gacha_id = ((int)field.n); }
			field = json.GetField("name");
			if(field != null){
				name = PaidShopUtil.EnterReplace(System.Uri.UnescapeDataString(field.str.Replace("\\", "%")));
			}
			field = json.GetField("category");
			if(field != null){
				category = System.Uri.UnescapeDataString(field.str.Replace("\\", "%"));
			}
			// The JSON keys end in "_flg" while the fields end in "_flag". A key rename must match
			// these strings.
			field = json.GetField("new_flg");
			if(field != null){ new_flag = field.b; }
			field = json.GetField("campaign_flg");
			if(field != null){ campaign_flag = field.b; }
			field = json.GetField("recommend_flg");
			if(field != null){ recommend_flag = field.b; }
			field = json.GetField("popular_flg");
			if(field != null){ popular_flag = field.b; }
			field = json.GetField("gacha_icon_id1");
			if(field != null){ gacha_icon_id1 = ((int)field.n); }
			field = json.GetField("explain1");
			if(field != null){
				explain1 = PaidShopUtil.EnterReplace(System.Uri.UnescapeDataString(field.str.Replace("\\", "%")));
			}
			field = json.GetField("gacha_ticket");
			if(field != null){ gacha_ticket = ((int)field.n); }
			field = json.GetField("coin");
			if(field != null){ coin = ((int)field.n); }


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
					// Same descending order by stack as the other gacha classes. Equal stacks keep
					// no guaranteed order.
					selects.Sort(delegate (GachaSet set1, GachaSet set2) { return set2.stack - set1.stack; }); //連ガチャ回数の降順で並べ替え
					gacha_set = selects.ToArray();
				}
			}

			field = json.GetField("free_remaining");
			if(field != null){ free_remaining = ((int)field.n); }
            // Every SetData call resets category_no to 0, whatever the JSON held. Any category
            // number must be assigned after parsing.
            category_no = 0;
        }
	}
}
