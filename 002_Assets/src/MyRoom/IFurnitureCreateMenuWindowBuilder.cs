namespace MyRoom
{
	/// <summary>
	/// 家具作成メニュー画面ビルダ
	/// </summary>
	public interface IFurnitureCreateMenuWindowBuilder
	{
		void CreateWindow();

		void SetCreateFurnitureAcceptManager();

		void SetWarehouseStack();

		void SetHousingLevel();

		void SetFurnitureListButtonCommand();

		void SetProductionSituation();

		void SetCloseButtonCommand();

		void SetFurnitureCreateButton_Material_Command();

		void SetFurnitureCreateButton_Gold_Command();

		FurnitureCreateMenuWindow GetWindow();
	}
}
