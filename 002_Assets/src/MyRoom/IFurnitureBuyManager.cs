using System;

namespace MyRoom
{
	/// <summary>
	/// 家具購入マネージャー
	/// </summary>
	public interface IFurnitureBuyManager
	{
		/// <summary>
		/// 購入する家具ID
		/// </summary>
		int id { get; set; }

		/// <summary>
		/// 購入開始
		/// </summary>
		UnityEngine.Coroutine BuyStart(Action<ServerApiResult> dst);
	}
}
