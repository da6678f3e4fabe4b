namespace GuildRoomField
{
	// 選択短縮アイテム管理インターフェース
	public interface ISelectShorteningItemManager
	{
		// アイテムID
		int item_id { get; set; }

		// バッグのアイテムUID
		long uid_bag { get; set; }

		// 倉庫のアイテムUID
		long uid_garage { get; set; }

		// バッグの所持数
		int amount_bag { get; set; }

		// 倉庫の所持数
		int amount_garage { get; set; }

		// 不足数
		int shortage_amount { get; }

		// 使用数
		int use_amount { get; set; }
	}
}
