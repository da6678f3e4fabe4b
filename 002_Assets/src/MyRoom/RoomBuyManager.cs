/*
 * Sends the room-open request for the id in room_id, keeping the connection counter raised until
 * the server replies, then passes the result to dst. The returned coroutine comes from
 * CommonApi.OpenMyRoom.
 */
using System;
using UnityEngine;

namespace MyRoom
{
	/// <summary>
	/// 部屋購入実装.
	/// </summary>
	public class RoomBuyManager : IRoomBuyManager
	{
		#region メンバ変数.
		public int m_room_id = 0;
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
		/// 購入開始.
		/// </summary>
		/// <param name="dst">購入終了時に呼ばれるデリゲート.</param>
		/// <returns>コルーチン.</returns>
		public Coroutine BuyStart(Action<ServerApiResult> dst){
			//接続数カウントをインクリメント.
			ConnectCounter.GetInstance().PlusCount();

			return CommonApi.OpenMyRoom((result) => {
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
