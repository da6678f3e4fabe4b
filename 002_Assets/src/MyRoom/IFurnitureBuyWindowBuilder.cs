namespace MyRoom
{
	/// <summary>
	/// 家具購入画面ビルダ
	/// </summary>
	public interface IFurnitureBuyWindowBuilder
	{
		void CreateWindow();

		void SetFurnitureBuyManager();

		void SetFurnitureStatusPreviewInfoFactory();

		void SetWarehouseStack();

		void SetBackButtonCommand();

		void SetProducts();

		void SetPossessionG();

		FurnitureBuyWindow GetWindow();
	}
}
