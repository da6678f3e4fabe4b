namespace MyRoom
{
	/// <summary>
	/// 家具一覧売却ダイアログビルダ
	/// </summary>
	public interface IFurnitureSaleWindowBuilder
	{
		void CreateWindow();

		void SetSaleManager();

		void SetFurnitureStatusPreviewInfoFactory();

		void SetFurnitures();

		void SetBackButtonCommand();

		void SetPossessionMoney();

		FurnitureSaleWindow GetWindow();
	}
}
