/*
 * Describes one purchasable gacha set, filled by SetData from a JSON object; each key that is
 * present overwrites its field, and absent keys keep the defaults.
 */
namespace PaidShop{
	/// <summary>
	/// ガチャ本体データクラス
	/// </summary>
	public class GachaSet
	{

		public int set_id=0;
		public int price =0;
		public int price_gacha_point =0;
		public int stack =0;
		public bool is_purchase_available =false;
		public bool is_coin_available =false;
		public bool is_ticket_available = false;
		/// <summary>
		/// Coin使用分の内訳
		/// </summary>
		public int coin_expense_type_id = 0;

		/// <summary>
		/// Coin使用分の内訳
		/// </summary>
		public CoinExpenseType coin_expense_type {
			// A plain cast with no range check, so an id with no matching CoinExpenseType member
			// still yields that number as the enum value.
			get { return (CoinExpenseType)this.coin_expense_type_id; }
		}

		/// <summary>
		/// ガチャ本体データの取得
		/// </summary>
		/// <param name="json">Json.</param>
		public void SetData(JSONObject json)
		{

			JSONObject field = null;
			field = json.GetField("set_id");
			if(field != null){ set_id = ((int)field.n); }
			field = json.GetField("price");
			if(field != null){ price = ((int)field.n); }
			field = json.GetField("price_gacha_point");
			if(field != null){ price_gacha_point = ((int)field.n); }
			field = json.GetField("stack");
			if(field != null){ stack = ((int)field.n); }
			field = json.GetField("is_purchase_available");
			// Flags are read from field.b; prices and stack are cast from the JSON number to int.
			if(field != null){ is_purchase_available = field.b; }
			field = json.GetField("is_coin_available");
			if (field != null) { is_coin_available = field.b; }
			field = json.GetField("is_ticket_available");
			if(field != null){ is_ticket_available = field.b; }
			field = json.GetField("coin_expense_type_id");
			// Kept as an int; coin_expense_type exposes it as the enum.
			if (field != null) { coin_expense_type_id = ((int)field.n); }
		}
	}
}
