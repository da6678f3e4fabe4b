using System;
using UnityEngine;

namespace MyRoomEnter
{
	/// <summary>
	/// ルーム入室マネージャー
	/// </summary>
	public interface IRoomEnterManager
	{
		/// <summary>
		/// 冒険者番号
		/// </summary>
		int character_id { get; set; }

		/// <summary>
		/// ルーム入室
		/// </summary>
		/// <param name="dst">アクション</param>
		/// <returns>処理状況</returns>
		Coroutine EnterRoom(Action<ServerApiResult> dst);
	}
}
