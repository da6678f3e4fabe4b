namespace MyRoom
{
	/// <summary>
	/// 公開設定画面ビルダ
	/// </summary>
	public interface IPublishSettingWindowBuilder
	{
		void CreateWindow();

		void SetPublishSettingManager();

		void SetHousingButtonCommand();

		void SetPermissionButtonCommand();

		void SetRoomChangeButtonCommand();

		void SetModelRoomButtonCommand();

		void SetCloseButtonCommand();

		void SetBackButtonCommand();

		PublishSettingWindow GetWindow();
	}
}
