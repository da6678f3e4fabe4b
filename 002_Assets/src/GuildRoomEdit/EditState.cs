namespace GuildRoomEdit
{
	/// <summary>
	/// ギルドルーム編集のウィンドウ種別（WindowFactory.CreateWindow に渡す番号）
	/// </summary>
	public enum EditState
	{
		Furniture = 0,						// 家具配置メニュー
		Clear = 1,							// リセット・クリアメニュー
		Save = 2,							// 公開メニュー
		FurnitureList = 10,					// 家具一覧
		SelectCeilingFurniture = 11,		// 天井家具の配置
		SelectWallFurniture = 12,			// 壁家具の配置
		SelectFloorFurniture = 13,			// 床家具の配置
		ChangeFurnitureList = 16,			// 床模様の変更
		ChangeSearchFurnitureList = 19,		// 床家具の追加
		PlacementFurnitureOnRemove = 20,	// 床家具の撤去確認
	}
}
