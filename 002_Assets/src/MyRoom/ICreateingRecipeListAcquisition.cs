using System;

namespace MyRoom
{
	/// <summary>
	/// 制作レシピ一覧の取得
	/// </summary>
	public interface ICreateingRecipeListAcquisition
	{
		/// <summary>
		/// 最大数
		/// </summary>
		int max { get; }

		/// <summary>
		/// 制作中のレシピ
		/// </summary>
		FurnitureCreatingBar.BarMetaData[] creating_recipes { get; }

		/// <summary>
		/// 取得開始
		/// </summary>
		UnityEngine.Coroutine UpdateStart(Action dst);
	}
}
