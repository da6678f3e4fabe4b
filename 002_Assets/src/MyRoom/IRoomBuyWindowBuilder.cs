namespace MyRoom
{
	/// <summary>
	/// 部屋購入選択画面ビルダ
	/// </summary>
	public interface IRoomBuyWindowBuilder
	{
		void CreateWindow();

		void SetRoomBuyManager();

		void SetHousingButtonCommand();

		void SetPermissionButtonCommand();

		void SetRoomChangeButtonCommand();

		void SetModelRoomButtonCommand();

		void SetCloseButtonCommand();

		void SetPurchaseRooms();

		void SetPossessionMoney();

		void SetCancelButtonCommand();

		RoomBuyWindow GetWindow();
	}
}
