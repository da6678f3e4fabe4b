using System;

namespace MyRoom
{
	/// <summary>
	/// 住宅購入マネージャー
	/// </summary>
	public interface IRoomBuyManager
	{
		/// <summary>
		/// 購入するルームID
		/// </summary>
		int room_id { get; set; }

		/// <summary>
		/// 購入開始
		/// </summary>
		UnityEngine.Coroutine BuyStart(Action<ServerApiResult> dst);
	}
}
