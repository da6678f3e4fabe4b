namespace MyRoom
{
	/// <summary>
	/// 家具作成カテゴリ選択ウィンドウビルダ
	/// </summary>
	public interface ICreateCategorySelectWindowBuilder : IFurnitureCategorySelectWindowBuilder
	{
		void SetCreateKind(MyRoomRecipeCategoryElement.CATEGORY category);

		CreateCategorySelectWindow GetCreateCategoryWindow();
	}
}
