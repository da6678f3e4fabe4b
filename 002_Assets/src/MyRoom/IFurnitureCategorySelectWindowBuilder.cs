namespace MyRoom
{
	/// <summary>
	/// カテゴリ選択ウィンドウビルダ
	/// </summary>
	public interface IFurnitureCategorySelectWindowBuilder
	{
		void CreateWindow();

		void SetFurnitureCategories();

		void SetOKButtonCommand();

		void SetCancelButtonCommand();

		FurnitureCategorySelectWindow GetWindow();
	}
}
