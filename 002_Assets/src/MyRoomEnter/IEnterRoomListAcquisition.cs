using System;
using UnityEngine;

namespace MyRoomEnter
{
	/// <summary>
	/// 入室可能なルーム一覧取得
	/// </summary>
	public interface IEnterRoomListAcquisition
	{
		/// <summary>
		/// ルーム
		/// </summary>
		MyRoom.PermissionBar.BarMetaData[] rooms { get; }

		/// <summary>
		/// 入室可能なルーム一覧を取得
		/// </summary>
		/// <param name="dst">完了後に行う処理</param>
		Coroutine UpdateStart(Action dst);
	}
}
