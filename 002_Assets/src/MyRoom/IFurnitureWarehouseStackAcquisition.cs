using System;

namespace MyRoom
{
	/// <summary>
	/// 家具倉庫残量の取得
	/// </summary>
	public interface IFurnitureWarehouseStackAcquisition
	{
		/// <summary>
		/// 最大数
		/// </summary>
		int max { get; }

		/// <summary>
		/// 家具数
		/// </summary>
		int furniture_count { get; }

		/// <summary>
		/// 取得開始
		/// </summary>
		UnityEngine.Coroutine UpdateStart(Action dst);
	}
}
