namespace MyRoom
{
	/// <summary>
	/// 公開の許可メニュー画面ビルダ
	/// </summary>
	public interface IPermissionMenuWindowBuilder
	{
		void CreateWindow();

		void SetHousingButtonCommand();

		void SetRoomChangeButtonCommand();

		void SetModelRoomButtonCommand();

		void SetCloseButtonCommand();

		void SetPermissionCharacters();

		void SetEditButtonCommand();

		void SetPublishSettingButtonCommand();

		PermissionMenuWindow GetWindow();
	}
}
