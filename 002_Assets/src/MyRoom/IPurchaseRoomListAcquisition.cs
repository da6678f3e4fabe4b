using System;

namespace MyRoom
{
	/// <summary>
	/// 住宅購入Win一覧の取得
	/// </summary>
	public interface IPurchaseRoomListAcquisition
	{
		/// <summary>
		/// ルームデータ一覧
		/// </summary>
		PurchaseRoomBar.BarMetaData[] rooms { get; }

		/// <summary>
		/// 更新開始
		/// </summary>
		UnityEngine.Coroutine UpdateStart(Action dst);
	}
}
