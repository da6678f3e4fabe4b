namespace MyRoom
{
	/// <summary>
	/// レシピ選択画面ビルダ
	/// </summary>
	public interface IRecipeSelectWindowBuilder
	{
		void CreateWindow();

		void SetFurnitureCreateManager();

		void SetFurnitureStatusPreviewInfoFactory();

		void SetRecipes();

		void SetPossessionG();

		void SetCloseButtonCommand();

		void SetDeliverButtonCommand();

		void SetShopReturnCommand();

		RecipeSelectWindow GetWindow();
	}
}
