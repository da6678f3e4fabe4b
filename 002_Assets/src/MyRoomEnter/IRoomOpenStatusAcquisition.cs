using System;
using UnityEngine;

namespace MyRoomEnter
{
	/// <summary>
	/// ルーム開放状況取得
	/// </summary>
	public interface IRoomOpenStatusAcquisition
	{
		/// <summary>
		/// 開放しているか
		/// </summary>
		bool is_opened { get; }

		/// <summary>
		/// ルームが開いているかを取得
		/// </summary>
		/// <param name="dst">完了後に行う処理</param>
		Coroutine UpdateStart(Action dst);
	}
}
