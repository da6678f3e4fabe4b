/*
 * Holds one shop product's fields and fills them from a parsed JSON object through SetData. Each
 * field is copied only when its key is present, so an absent key leaves the previous or default
 * value in place. The two dates are the exception: they are reset to null when their key is
 * missing or fails to parse. Text fields pass through CommonApiBase.GetWebAPIResponseText, the two
 * sub-category strings are percent-unescaped, and the image URLs are stored as they arrive.
 */
using System;

namespace PaidShop
{
	/** 商品データ */
	public class ProductData
	{
		/** 商品のID(内部で使用するID) */
		public int product_id;

		/** 商品名 */
		public string name;

		/** ゲーム中で使われるID */
		public int game_product_id;

		/** ゲームのID */
		public int game_id;

		/** 大カテゴリ */
		public string category;

		/** 小カテゴリ */
		public string sub_category;

		/** 小カテゴリ画像URL */
		public string sub_category_img_url;

		/** 小カテゴリ説明文 */
		public string sub_category_explain;

		/** 小カテゴリ表示番号 */
		public int sub_category_view_num;

		/** 商品タイプ(通常、NEW、SALE、COMING SOON、EDITOR'S PICK、NEW SALE、NEW EDITOR'S PICK、SALE EDITOR'S PICK) */
		public string product_type;

		/** 説明文 */
		public string explain1;

		/** ピックアップ紐づけフラグ(true：ピックアップ紐づけあり、false：ピックアップ紐づけなし) */
		public bool pickup_flg;

		/** 購入終了日時 */
		public DateTime? purchase_end_date;

		/** 販売上限日時 */
		public DateTime? sale_limit_date;

		/** 値段 */
		public int price;

		/** 一度に購入できる数 */
		public int stack;

		/** 購入上限 */
		public int purchase_limit;

		/** 購入した件数 */
		public int purchase_number;

		/** アイコン画像URL */
		public string icon_img_url;

		/** リボン画像URL */
		public string ribbon_img_url;

		/** 詳細画像URL */
		public string detail_img_url;

		/** 必要ジェムの名称を特定するID */
		public int coin_expense_type_id;
		
		/// <summary>
		/// Casts the stored numeric ID straight to the enum, so an ID with no matching member still
		/// yields that raw value.
		/// </summary>
		public CoinExpenseType coin_expense_type
		{
			get{ return (CoinExpenseType)coin_expense_type_id; }
		}

		/** 商品データを設定 */
		public void SetData(JSONObject json)
		{
			// Numeric fields are read from field.n and truncated by the int cast; for example, 3.7
			// becomes 3.
			JSONObject field = null;

			field = json.GetField("product_id");
			if(null != field)
			{
				this.product_id = (int)field.n;
			}

			field = json.GetField("product_name");
			if(null != field)
			{
				this.name = CommonApiBase.GetWebAPIResponseText(field.str);
			}

			field = json.GetField("game_product_id");
			if(null != field)
			{
				this.game_product_id = (int)field.n;
			}

			field = json.GetField("game_id");
			if(null != field)
			{
				this.game_id = (int)field.n;
			}

			field = json.GetField("category");
			if(null != field)
			{
				this.category = CommonApiBase.GetWebAPIResponseText(field.str);
			}

			field = json.GetField("sub_category");
			if(null != field)
			{
				this.sub_category = CommonApiBase.GetWebAPIResponseText(field.str);
			}

			field = json.GetField("sub_category_img_url");
			if(null != field)
			{
				// Backslashes are turned into percent signs before unescaping, so "a\20b" becomes
				// "a%20b" and then "a b".
				this.sub_category_img_url = System.Uri.UnescapeDataString(field.str.Replace("\\", "%"));
			}

			field = json.GetField("sub_category_explain");
			if(null != field)
			{
				this.sub_category_explain = System.Uri.UnescapeDataString(field.str.Replace("\\", "%"));
			}

			field = json.GetField("sub_category_view_num");
			if(null != field)
			{
				this.sub_category_view_num = (int)field.n;
			}

			field = json.GetField("product_type");
			if(null != field)
			{
				this.product_type = CommonApiBase.GetWebAPIResponseText(field.str);
			}

			field = json.GetField("explain1");
			if(null != field)
			{
				this.explain1 = CommonApiBase.GetWebAPIResponseText(field.str);
			}

			field = json.GetField("pickup_flg");
			if(null != field)
			{
				this.pickup_flg = field.b;
			}
			
			field = json.GetField("price");
			if(null != field)
			{
				this.price = (int)field.n;
			}

			field = json.GetField("stack");
			if(null != field)
			{
				this.stack = (int)field.n;
			}

			field = json.GetField("purchase_limit");
			if(null != field)
			{
				this.purchase_limit = (int)field.n;
			}

			field = json.GetField("purchase_number");
			if(null != field)
			{
				this.purchase_number = (int)field.n;
			}

			field = json.GetField("purchase_end_date");

			if ( null != field )
			{
				string intermediate = field.str;
				// 23:59を上書きする
				DateTime endDate;
				// TryParse uses the current culture. A date-only string parses to midnight and is
				// pushed to 23:59 that day, while a string that already carries 10:00 would end up
				// at 09:59 the next day. A failed parse stores null instead of keeping an older
				// value.
				if (DateTime.TryParse(intermediate, out endDate))
				{
					purchase_end_date = endDate.AddHours(23).AddMinutes(59);
				}
				else
				{
					purchase_end_date = null;
				}
			}
			else
			{
				purchase_end_date = null;
			}

			field = json.GetField("sale_limit_date");
			if ( null != field )
			{
				string dateTimeString = field.str;

				DateTime saleLimitDate;
				
				// Unlike the end date, this requires exactly the yyyy-MM-dd HH:mm:ss form in the
				// invariant culture, so a date-only string yields null. A parsed value is passed
				// through PaidShopUtil.GetDispTime before it is stored.
				if(DateTime.TryParseExact(dateTimeString, "yyyy-MM-dd HH:mm:ss", System.Globalization.CultureInfo.InvariantCulture, System.Globalization.DateTimeStyles.None, out saleLimitDate))
				{
					this.sale_limit_date = PaidShopUtil.GetDispTime(saleLimitDate);
				}
				else
				{
					this.sale_limit_date = null;
				}
			}
			else
			{
				this.sale_limit_date = null;
			}

			field = json.GetField("icon_img_url");
			if(null != field)
			{
				this.icon_img_url = field.str;
			}

			field = json.GetField("detail_img_url");
			if(null != field)
			{
				this.detail_img_url = field.str;
			}

			field = json.GetField("ribbon_img_url");
			if(null != field)
			{
				this.ribbon_img_url = field.str;
			}

			field = json.GetField("coin_expense_type_id");
			if(null != field)
			{
				this.coin_expense_type_id = (int)field.n;
			}
		}
	}
}
