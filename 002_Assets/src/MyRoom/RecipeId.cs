namespace MyRoom
{
	/// <summary>
	/// レシピID(ログ出力用。レシピはマスターデータ MyRoomRecipeData で定義されるため名前付きの値は持たない)
	/// </summary>
	public enum RecipeId
	{
	}
}
