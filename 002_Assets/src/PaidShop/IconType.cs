namespace PaidShop
{
	/// <summary>
	/// PaidShopのアイコンの種類.
	/// </summary>
	public enum IconType
	{
		Gacha,		// ガチャ
		FreeGacha,	// 無料ガチャ
		Item,		// 商品
		WebView,	// WEBページ
		Cource,		// コース
		Direct,		// クレジットカード購入
	}
}
