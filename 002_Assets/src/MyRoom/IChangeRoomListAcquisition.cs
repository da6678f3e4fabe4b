using System;

namespace MyRoom
{
	/// <summary>
	/// 住宅変更Win一覧取得
	/// </summary>
	public interface IChangeRoomListAcquisition
	{
		/// <summary>
		/// ルームデータ一覧
		/// </summary>
		RoomBar.BarMetaData[] rooms { get; }

		/// <summary>
		/// 更新開始
		/// </summary>
		UnityEngine.Coroutine UpdateStart(Action dst);
	}
}
