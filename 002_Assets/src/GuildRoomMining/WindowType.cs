namespace GuildRoomMining {
	/// <summary>
	/// 窓口の種類
	/// </summary>
	public enum WindowType {
		// 資源一覧
		RESOURCE,
		// 取得アイテム
		OFFER_ITEM,
		// 取得した施設資材
		OFFER_GUILD_ROOM_MATERIAL_ITEM,
		// 取得できなかった施設資材
		FAILURE_GUILD_ROOM_MATERIAL_ITEM,
		// 取得アイテム一覧
		ITEM_LIST,
		// 案内
		GUIDANCE,
		// 時間短縮アイテム一覧
		SHORTENING_ITEM_LIST,
		// 時間短縮アイテム使用確認
		SHORTENING_ITEM_CONFIRM,
		// 時間短縮アイテム購入確認
		FAST_WINDOW_YES_BTN,
		// 課金ショップ
		PAID_SHOP,
		// 時間短縮
		SHORTEN,
		// アイテム不足
		RECOVER_ITEM,
		// エラー
		ERROR_ITEM_RET_CODE,
	}
}
