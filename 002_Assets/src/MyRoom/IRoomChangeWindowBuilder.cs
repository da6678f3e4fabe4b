namespace MyRoom
{
	/// <summary>
	/// 部屋変更確認画面ビルダ
	/// </summary>
	public interface IRoomChangeWindowBuilder
	{
		void CreateWindow();

		void SetRoomChangeManager();

		void SetRoomEnterManager();

		void SetRoom();

		void SetCancelButtonCommand();

		RoomChangeWindow GetWindow();
	}
}
