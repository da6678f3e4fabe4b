using System;

namespace MyRoom
{
	/// <summary>
	/// レシピ一覧の取得
	/// </summary>
	public interface IRecipeListAcquisition
	{
		/// <summary>
		/// レシピカテゴリ
		/// </summary>
		int category { set; }

		/// <summary>
		/// レシピデータ一覧
		/// </summary>
		RecipeBar.BarMetaData[] recipes { get; }

		/// <summary>
		/// 更新開始
		/// </summary>
		UnityEngine.Coroutine UpdateStart(Action dst);
	}
}
