namespace PaidShop{
	/// <summary>
	/// ガチャのカテゴリ（レスポンスの category の値）
	/// </summary>
	public enum GachaCategory
	{
		NormalMain = 1,
		Free,
		WebView,
		BeginnerCoin,
		BeginnerCourse,
		BeginnerGuild,
		BeginnerSutera,
		Guide,
		Equip,
		Item,
		Avatar,
		GuildActivityCoin,
		GuildActivityCourse,
		GuildContribute,
		GuildNormal,
	}
}
