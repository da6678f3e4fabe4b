namespace MyRoom
{
	/// <summary>
	/// 家具一覧画面ビルダ
	/// </summary>
	public interface IFurnitureListWindowBuilder
	{
		void CreateWindow();

		void SetFurnitureStatusPreviewInfoFactory();

		void SetFurnitures();

		void SetBackButtonCommand();

		FurnitureListWindow GetWindow();
	}
}
