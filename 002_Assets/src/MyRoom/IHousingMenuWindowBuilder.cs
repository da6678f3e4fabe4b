namespace MyRoom
{
	/// <summary>
	/// 作業机メニュー画面ビルダ
	/// </summary>
	public interface IHousingMenuWindowBuilder
	{
		void CreateWindow();

		void SetPermissionButtonCommand();

		void SetRoomChangeButtonCommand();

		void SetModelRoomButtonCommand();

		void SetCloseButtonCommand();

		void SetFurnitureListButtonCommand();

		void SetFurnitureBuyButtonCommand();

		void SetFurnitureCreateButtonCommand();

		void SetFurnitureSaleButtonCommand();

		void SetChangeLayoutButtonCommand();

		HousingMenuWindow GetWindow();
	}
}
