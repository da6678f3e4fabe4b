using System;

namespace MyRoom
{
	/// <summary>
	/// 購入カテゴリー一覧の取得
	/// </summary>
	public interface IFurnitureCategoryListAcquisition
	{
		/// <summary>
		/// カテゴリ
		/// </summary>
		FurnitureCategoryBar.BarMetaData[] categories { get; }

		/// <summary>
		/// 取得開始
		/// </summary>
		UnityEngine.Coroutine UpdateStart(Action dst);
	}
}
