/*
 * Holds the server's answer to a gacha purchase: SetData copies the top-level keys, URL-decodes
 * name and category, and builds one GachaProductObtain per element of obtain_product into
 * gacha_prize. GetPurchaseResult then turns the string purchase_code into a PurchaseResult, so
 * SetData must run first or the result is Non.
 */
using System.Collections.Generic;

namespace PaidShop
{
	/// <summary>
	/// 決済詳細情報データクラス
	/// </summary>
	public class GachaPurchaseInfo
	{
		/// <summary>
		/// [Api]ガチャ購入結果
		/// </summary>
		public enum PurchaseResult
		{
			/// <summary>
			/// 購入OK
			/// </summary>
			PurchaseOk = 1,
			/// <summary>
			/// 販売終了
			/// </summary>
			SaleNot = 2,
			/// <summary>
			/// Coin不足
			/// </summary>
			PointShortage = 3,
			/// <summary>
			/// ガチャチケット未購入
			/// </summary>
			GachaTicketNot = 4,
			/// <summary>
			///ガチャチケット不足
			/// </summary>
			GachaTicketShortage = 5,
			/// <summary>
			/// 無料ガチャ実行不可
			/// </summary>
			FreeGachaNonExecutable = 6,
			/// <summary>
			/// 無料実行未解放
			/// </summary>
			FreeGachaNot = 7,
			/// <summary>
			/// 購入物取得不可
			/// </summary>
			GetProductImpossible = 8,
			/// <summary>
			/// 購入制限数超過
			/// </summary>
			PurchaseLimitOver = 9,
			/// <summary>
			/// Ipアドレス制限
			/// </summary>
			IpAddressBlocked = 10,
			/// <summary>
			/// 購入処理失敗
			/// </summary>
			Fail = 11,
			/// <summary>
			/// コード未定義
			/// </summary>
			Non = 12
		}

		/// <summary>
		/// Server status string such as 10000, read by GetPurchaseResult.
		/// </summary>
		public string purchase_code = null;
		public int    gacha_id       = 0;
		public string name           = null;
		public string category       = null;
		public int    revolving      = 0;
		public int    coin_remaining = 0;
		public int    gacha_ticket_remaining = 0;
		public int    gacha_price            = 0;
		public int gacha_ticket_price = 0;
		public int    purchase_price         = 0;
		public int    purchase_gacha_ticket  = 0;
		public string purchase_datetime      = null;
		/// <summary>
		/// Created empty with the object, so it is never null; SetData only appends to it.
		/// </summary>
		public List<GachaProductObtain> gacha_prize = new List<GachaProductObtain>();

		public void SetData(JSONObject json)
		{
			JSONObject field = null;
			
			field = json.GetField("purchase_code");
			if(field != null){ purchase_code = field.str; }
			field = json.GetField("gacha_id");
			if(field != null){ gacha_id = ((int)field.n); }
			field = json.GetField("name");
			if(field != null){
				// Backslash escapes become percent escapes before decoding; name also goes through
				// EnterReplace, category does not.
				name = PaidShopUtil.EnterReplace(System.Uri.UnescapeDataString(field.str.Replace("\\", "%")));
			}
			field = json.GetField("category");
			if(field != null){
				category = System.Uri.UnescapeDataString(field.str.Replace("\\", "%"));
			}
			field = json.GetField("revolving");
			// Numeric keys are cast from the JSON number to int, dropping any fraction.
			if(field != null){ revolving = ((int)field.n); }
			field = json.GetField("coin_remaining");
			if(field != null){ coin_remaining = ((int)field.n); }
			field = json.GetField("gacha_ticket_remaining");
			if(field != null){ gacha_ticket_remaining = ((int)field.n); }
			field = json.GetField("gacha_price");
			if(field != null){ gacha_price = ((int)field.n); }
			field = json.GetField("gacha_ticket_price");
			if (field != null) { gacha_ticket_price = ((int)field.n); }
			field = json.GetField("purchase_price");
			if(field != null){ purchase_price = ((int)field.n); }
			field = json.GetField("purchase_gacha_ticket");
			if(field != null){ purchase_gacha_ticket = ((int)field.n); }
			field = json.GetField("purchase_datetime");
			// purchase_datetime is stored as the raw string, not parsed.
			if(field != null){ purchase_datetime = field.str; }
			field = json.GetField("obtain_product");
			if(field != null){
				// Each array element becomes its own GachaProductObtain, appended in array order;
				// calling SetData again on the same object appends a second set, since the list is
				// never cleared.
				int count = field.list.Count;
				for(int i = 0; i < count; i++){
					JSONObject jsonMenu = field.list[i] as JSONObject;
					GachaProductObtain productInfo = new GachaProductObtain();
					// GachaProductObtain.SetData uses int.Parse on a string game_id, which can
					// throw and stop the loop midway with the earlier items already added.
					productInfo.SetData(jsonMenu);
					gacha_prize.Add(productInfo);
				}
			}
		}

		/// <summary>
		/// 商品購入結果
		/// </summary>
		/// <returns>PaidShop.GachaPurchaseInfo.PurchaseResult</returns>
		public PurchaseResult GetPurchaseResult()
		{
			// The enum numbers 1 to 12 are not the codes; the mapping is by the five-digit strings
			// below.
			PurchaseResult res = PurchaseResult.Non;
			switch(purchase_code)
			{
				// Codes are matched as exact strings, e.g. 20013 gives IpAddressBlocked.
				case "10000":
					res = PurchaseResult.PurchaseOk;
					break;
				case "20001":
					res = PurchaseResult.SaleNot;
					break;
				case "20002":
					res = PurchaseResult.PointShortage;
					break;
				case "20003":
					res = PurchaseResult.GachaTicketNot;
					break;
				case "20004":
					res = PurchaseResult.GachaTicketShortage;
					break;
				case "20005":
					res = PurchaseResult.FreeGachaNonExecutable;
					break;
				case "20006":
					res = PurchaseResult.FreeGachaNot;
					break;
				case "20007":
					res = PurchaseResult.GetProductImpossible;
					break;
				case "20008":
					res = PurchaseResult.PurchaseLimitOver;
					break;
				case "20013":
					res = PurchaseResult.IpAddressBlocked;
					break;
				case "99999":
					res = PurchaseResult.Fail;
					break;
				// Any code not listed, such as 20009, falls through to Non, and so does a null
				// purchase_code left when SetData found no key.
				default:
					res = PurchaseResult.Non;
					break;
			}
			return res;
		}
	}
}
