namespace MyRoom
{
	/// <summary>
	/// 家具作成カテゴリ選択ウィンドウビルダ
	/// </summary>
	public interface ICreateCategorySelectWindowBuilder
	{
		void CreateWindow();

		void SetCreateKind(MyRoomRecipeCategoryElement.CATEGORY category);

		void SetFurnitureCategories();

		void SetOKButtonCommand();

		void SetCancelButtonCommand();

		CreateCategorySelectWindow GetCreateCategoryWindow();
	}
}
