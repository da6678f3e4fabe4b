namespace MyRoom
{
	/// <summary>
	/// モデルルームメニュー画面ビルダ
	/// </summary>
	public interface IModelRoomMenuWindowBuilder
	{
		void CreateWindow();

		void SetGoModelRoomManager();

		void SetHousingButtonCommand();

		void SetPermissionButtonCommand();

		void SetRoomChangeButtonCommand();

		void SetCloseButtonCommand();

		void SetModelRooms();

		ModelRoomMenuWindow GetWindow();
	}
}
