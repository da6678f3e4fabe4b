/*
 * Runs room entry as a coroutine. It picks a character number and asks the server whether that
 * room may be entered, holding the connection counter during the request. On success it loads the
 * room's info, changes map and then reports OK to the callback. Any other server result goes
 * straight to the callback with no map change. A character_id left at 0 means the field player's
 * own room.
 */
using System;
using System.Collections;
using UnityEngine;

namespace MyRoomEnter
{
	/// <summary>
	/// ルーム入室マネージャー
	/// </summary>
	public class RoomEnterManager : IRoomEnterManager
	{
		/// <summary>
		/// 冒険者番号
		/// </summary>
		private int m_character_id;

		/// <summary>
		/// 冒険者番号
		/// </summary>
		public int character_id
		{
			get
			{
				return m_character_id;
			}
			set
			{
				m_character_id = value;
			}
		}

		/// <summary>
		/// ルーム入室
		/// </summary>
		/// <param name="dst">アクション</param>
		/// <returns>処理状況</returns>
		public Coroutine EnterRoom(Action<ServerApiResult> dst)
		{
			return CommonUtilBase.StartCoroutine(EnterRoomTask(dst));
		}

		/// <summary>
		/// ルーム入室
		/// </summary>
		/// <param name="dst">アクション</param>
		/// <returns>処理状況</returns>
		public IEnumerator EnterRoomTask(Action<ServerApiResult> dst)
		{
			int character_id = m_character_id;
			// The field is read when the coroutine starts, so the character_id set before
			// EnterRoom is the one used.
			if (character_id == 0)
			{
				// 冒険者で入室
				character_id = PlayerController.inst.fieldPlayer.playerNo;
			}
			ServerApiResult server_api_result = ServerApiResult.GAMEAPIRESULT_OK;
			ConnectCounter.GetInstance().PlusCount();
			yield return CommonApi.CheckMyRoomEnter((ServerApiResult result) =>
			{
				server_api_result = result;
			}, character_id);
			ConnectCounter.GetInstance().MinusCount();
			if (server_api_result == ServerApiResult.GAMEAPIRESULT_OK)
			{
				yield return MyRoomEdit.MyRoomEditManager.GetInstance().SetRoomInfo(() =>
				{
					CommonApi.MapChangeCharactorRoom(character_id);
					dst( ServerApiResult.GAMEAPIRESULT_OK);
				}, character_id, false);
			}
			else
			{
				dst(server_api_result);
			}
		}
	}
}
