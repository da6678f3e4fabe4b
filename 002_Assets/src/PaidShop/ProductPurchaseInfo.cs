namespace PaidShop
{
	/// <summary>
	/// 決済詳細情報データクラス
	/// </summary>
	public class ProductPurchaseInfo
	{
		/// <summary>
		/// [Api]商品購入結果
		/// </summary>
		public enum PurchaseResult
		{
			/// <summary>
			/// OK
			/// </summary>
			PurchaseOk = 1,
			/// <summary>
			/// 販売終了
			/// </summary>
			SaleNot = 2,
			/// <summary>
			/// 購入制限数超過
			/// </summary>
			PurchaseLimitOver = 4,
			/// <summary>
			/// coin不足
			/// </summary>
			PointShortage = 3,
			/// <summary>
			/// 購入処理失敗
			/// </summary>
			Fail = 5,
			/// <summary>
			/// コード未定義
			/// </summary>
			Non = 6
		}

		public string purchase_code = null;

		/// <summary>
		/// jsonをデータに設定
		/// </summary>
		/// <param name="json">Json.</param>
		public void SetData(JSONObject json)
		{
			JSONObject field = null;
			
			field = json.GetField("product_obtain_code");
			if(field != null){ purchase_code = field.str; }
		}


		/// <summary>
		/// 商品購入結果
		/// </summary>
		/// <returns>PaidShop.ProductPurchaseInfo.PurchaseResult</returns>
		public PurchaseResult GetPurchaseResult()
		{
			PurchaseResult res = PurchaseResult.Non;
			switch(purchase_code)
			{
				case "10000":
					res = PurchaseResult.PurchaseOk;
					break;
				case "20001":
					res = PurchaseResult.SaleNot;
					break;
				case "20002":
					res = PurchaseResult.PurchaseLimitOver;
					break;
				case "20003":
					res = PurchaseResult.PointShortage;
					break;
				case "99999":
					res = PurchaseResult.Fail;
					break;
				default:
					res = PurchaseResult.Non;
					break;
			}
			return res;
		}
	}
}
