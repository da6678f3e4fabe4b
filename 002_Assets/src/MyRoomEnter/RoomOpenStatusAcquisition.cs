/*
 * Asks the server for the field player's room base info and records in is_opened only whether that
 * call returned OK; the info itself is dropped. The connection counter is raised before the
 * request and lowered in the callback, which then runs the caller's action.
 */
using System;
using UnityEngine;

namespace MyRoomEnter
{
	/// <summary>
	/// ルーム開放状況取得
	/// </summary>
	public class RoomOpenStatusAcquisition : IRoomOpenStatusAcquisition
	{
		/// <summary>
		/// 開放しているか
		/// </summary>
		private bool m_is_opened;

		/// <summary>
		/// 開放しているか
		/// </summary>
		public bool is_opened
		{
			get
			{
				return m_is_opened;
			}
			set
			{
				m_is_opened = value;
			}
		}

		/// <summary>
		/// ルームが開いているかを取得
		/// </summary>
		/// <param name="dst">完了後に行う処理</param>
		public Coroutine UpdateStart(Action dst)
		{
			ConnectCounter.GetInstance().PlusCount();
			return CommonApi.GetMyRoomBaseInfo((ServerApiResult result, MyRoomBaseInfo my_room_base_info) =>
			{
				ConnectCounter.GetInstance().MinusCount();
				m_is_opened = (result == ServerApiResult.GAMEAPIRESULT_OK);
				dst();
			}, PlayerController.inst.fieldPlayer.playerNo);
		}
	}
}
