/*
 * Requests the rooms the player may enter and rebuilds rooms from the reply, with one BarMetaData
 * per returned friend entry. ConnectCounter is incremented before the request and decremented in
 * its callback, and dst runs only after the array has been filled.
 */
using System;
using UnityEngine;

namespace MyRoomEnter
{
	/// <summary>
	/// 入室可能なルーム一覧取得
	/// </summary>
	public class EnterRoomListAcquisition : IEnterRoomListAcquisition
	{
		/// <summary>
		/// ルーム
		/// </summary>
		private MyRoom.PermissionBar.BarMetaData[] m_rooms = new MyRoom.PermissionBar.BarMetaData[0];

		/// <summary>
		/// ルーム
		/// </summary>
		public MyRoom.PermissionBar.BarMetaData[] rooms
		{
			get
			{
				return m_rooms;
			}
		}

		/// <summary>
		/// 入室可能なルーム一覧を取得
		/// </summary>
		/// <param name="dst">完了後に行う処理</param>
		public Coroutine UpdateStart(Action dst)
		{
			ConnectCounter.GetInstance().PlusCount();
			return CommonApi.GetMyRoomEnableRooms((ServerApiResult result, MyRoomFriendInfo[] friend_infos) =>
			{
				ConnectCounter.GetInstance().MinusCount();
				int length = friend_infos.Length;
				// A new array replaces the old one instead of being appended to, so a zero-length
				// reply leaves rooms empty.
				m_rooms = new MyRoom.PermissionBar.BarMetaData[length];
				for (int i = 0; i < length; i++)
				{
					m_rooms[i] = new MyRoom.PermissionBar.BarMetaData(friend_infos[i].GetFriendInfo());
				}
				dst();
			});
		}
	}
}
