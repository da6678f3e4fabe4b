/*
 * Fills one gacha prize entry from a server JSON object: SetData copies each key that is present
 * into the matching public field and leaves a field unchanged when its key is absent. Text keys
 * arrive with backslash escapes, which are turned into percent escapes and then URL-decoded.
 */
namespace PaidShop{
	/// <summary>
	/// 賞品データクラス
	/// </summary>
	public class GachaPrize
	{
		public const int RarityN = 0;
		public const int RarityR = 1;
		public const int RaritySR = 2;

		public int product_id=0;
		public string product_name=null;
		public int game_id=0;
		public string category=null;
		public int icon_id=0;
		public string explain1=null;
		public int prize_id=0;
		public bool is_purchased=false;
		/// <summary>
		/// SetData never sets stack or is_purchased.
		/// </summary>
		public int stack;
		public string product_type;
		public int rare = RarityN;

		public void SetData(JSONObject json)
		{
			JSONObject field = null;
			
			field = json.GetField("product_id");
			if(field != null){ product_id = ((int)field.n); }
			field = json.GetField("product_name");
			if(field != null){
				// Backslashes become % before decoding, e.g. A\20B becomes A%20B and then A B;
				// category skips the EnterReplace step.
				product_name = PaidShopUtil.EnterReplace(System.Uri.UnescapeDataString(field.str.Replace("\\", "%")));
			}
			field = json.GetField("game_id");
			if (field != null)
			{
				if(field.str != null)
				{
					// A non-numeric string makes TryParse store 0 in game_id.
					int.TryParse(field.str, out game_id);
				}
				else
				{
					game_id = ((int)field.n);
				}
			}
			field = json.GetField("category");
			if(field != null){
				category = System.Uri.UnescapeDataString(field.str.Replace("\\", "%"));
			}
			field = json.GetField("icon_id");
			if(field != null){ icon_id = ((int)field.n); }
			field = json.GetField("explain1");
			if(field != null){
				explain1 = PaidShopUtil.EnterReplace(System.Uri.UnescapeDataString(field.str.Replace("\\", "%")));
			}
			field = json.GetField("product_type");
			if (field != null) { product_type = field.str; }

			field = json.GetField("rare");
			if (field != null)
			{
				rare = ((int)field.n);
			}

			field = json.GetField("prize_id");
			if(field != null){ prize_id = ((int)field.n); }
		}


	}
}
