namespace PaidShop{
	/// <summary>
	/// Coin使用分の内訳（レスポンスの coin_expense_type_id の値、1は有償・無償どちらも使用）
	/// </summary>
	public enum CoinExpenseType
	{
		/// <summary>
		/// 有償Coinのみ
		/// </summary>
		PaidOnly = 2,
		/// <summary>
		/// 無償Coinのみ
		/// </summary>
		FreeOnly = 3,
	}
}
