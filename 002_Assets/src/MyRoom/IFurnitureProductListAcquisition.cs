using System;

namespace MyRoom
{
	/// <summary>
	/// 家具プロダクト一覧の取得
	/// </summary>
	public interface IFurnitureProductListAcquisition
	{
		/// <summary>
		/// カテゴリID
		/// </summary>
		int category_id { set; }

		/// <summary>
		/// 購入アイテムリスト
		/// </summary>
		FurnitureBuyBar.BarMetaData[] prducts { get; }

		/// <summary>
		/// 取得開始
		/// </summary>
		UnityEngine.Coroutine UpdateStart(Action dst);
	}
}
