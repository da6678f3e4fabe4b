namespace MyRoom
{
	/// <summary>
	/// 部屋変更画面ビルダ
	/// </summary>
	public interface IRoomChangeMenuWindowBuilder
	{
		void CreateWindow();

		void SetHousingButtonCommand();

		void SetPermissionButtonCommand();

		void SetModelRoomButtonCommand();

		void SetCloseButtonCommand();

		void SetRooms();

		void SetRoomBarCommand();

		void SetRoomBuyButtonCommand();

		RoomChangeMenuWindow GetWindow();
	}
}
