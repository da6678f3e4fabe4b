/*
 * Asks the server to change the player's room type to room_id, raising the connection counter
 * before the request and lowering it in the reply callback just before the result is handed to
 * dst.
 */
using System;
using UnityEngine;

namespace MyRoom
{
	/// <summary>
	/// 部屋変更実装.
	/// </summary>
	public class RoomChangeManager : IRoomChangeManager
	{
		#region メンバ変数.
		private int m_room_id = 0;
		#endregion

		#region プロパティ.
		public int room_id{
			set{
				m_room_id = value;
			}

			get{
				return m_room_id;
			}
		}
		#endregion
		#region インターフェイス実装.

		/// <summary>
		/// 変更開始.
		/// </summary>
		/// <param name="dst">変更終了時に呼ばれるデリゲート.</param>
		/// <returns>コルーチン.</returns>
		public Coroutine ChangeStart(Action<ServerApiResult> dst){
			//接続数カウントをインクリメント.
			ConnectCounter.GetInstance().PlusCount();

			return CommonApi.ChangeMyRoomType((result) => {
				//接続数カウントをデクリメント.
				ConnectCounter.GetInstance().MinusCount();

				//コールバック.
				dst(result);
			},
			m_room_id);
		}
		#endregion
	}
}
