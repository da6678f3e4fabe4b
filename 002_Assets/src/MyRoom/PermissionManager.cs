/*
 * Applies room access changes for other characters in two server calls. Set
 * not_approved_characters and approved_characters first. PermissionSettingTask removes the first
 * list from the room's friends, then adds the second, and reports OK only if both succeed. If both
 * fail, dst gets the second call's result, since each failure overwrites the stored one.
 */
using System;

namespace MyRoom
{
	public class PermissionManager : IPermissionManager
	{
		private int															[]m_not_approved_characters				= new int[0];
		private int															[]m_approved_characters					= new int[0];
		

		
		/// <summary>
		/// 許可しない人設定
		/// </summary>
		public int[] not_approved_characters
		{
			get
			{
				return m_not_approved_characters;
			}
			set
			{
				m_not_approved_characters = value;
			}
		}

		/// <summary>
		/// 禁を解いた人設定
		/// </summary>
		public int[] approved_characters
		{
			get
			{
				return m_approved_characters;
			}
			set
			{
				m_approved_characters = value;
			}
		}



		/// <summary>
		/// 相手の操作許可設定の開始
		/// </summary>
		public UnityEngine.Coroutine PermissionSettingStart(Action<ServerApiResult> dst)
		{
			return CommonUtilBase.StartCoroutine(PermissionSettingTask(dst));
		}
		public System.Collections.IEnumerator PermissionSettingTask(Action<ServerApiResult> dst)
		{
			ServerApiResult									server_api_result		= ServerApiResult.GAMEAPIRESULT_OK;

			ConnectCounter.GetInstance().PlusCount();

			// 許可しないの
			yield return CommonApi.RemoveMyRoomFriends(
					(result)
					=>
					{
						// Only failures overwrite the result, so a later OK cannot hide an earlier
						// error.
						if(result != ServerApiResult.GAMEAPIRESULT_OK){
							server_api_result = result;
						}
					},
					m_not_approved_characters
				);

			// 禁を解いたの
			yield return CommonApi.AddMyRoomFriends(
					(result)
					=>
					{
						if(result != ServerApiResult.GAMEAPIRESULT_OK){
							server_api_result = result;
						}
					},
					m_approved_characters
				);

			ConnectCounter.GetInstance().MinusCount();

			dst(server_api_result);
		}
	}
}
