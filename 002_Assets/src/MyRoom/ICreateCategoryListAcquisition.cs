using System;

namespace MyRoom
{
	/// <summary>
	/// 制作カテゴリー一覧の取得
	/// </summary>
	public interface ICreateCategoryListAcquisition
	{
		/// <summary>
		/// カテゴリ
		/// </summary>
		FurnitureCategoryBar.BarMetaData[] categories { get; }

		/// <summary>
		/// マイルームレベル
		/// </summary>
		int housing_level { get; }

		/// <summary>
		/// 所持アイテム
		/// </summary>
		MyRoomRecipeElement.MaterialInfo[] items { get; }

		/// <summary>
		/// 依頼中のレシピ
		/// </summary>
		int[] delivery_recipes { get; }

		/// <summary>
		/// 個の設定
		/// </summary>
		MyRoomRecipeCategoryElement.CATEGORY category { set; }

		/// <summary>
		/// 取得開始
		/// </summary>
		UnityEngine.Coroutine UpdateStart(Action dst);
	}
}
