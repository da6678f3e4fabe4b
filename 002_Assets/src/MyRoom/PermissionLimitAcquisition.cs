/*
 * Fetches the local player's room base info and looks up, in the global level-up table, how many
 * friends are allowed at that housing level. The connect counter wraps the request, and the count
 * stays 0 until the response arrives, after which dst runs.
 */
using System;

namespace MyRoom
{
	public class PermissionLimitAcquisition : IPermissionLimitAcquisition
	{
		private int																	m_max_friend_count				= 0;



		/// <summary>
		/// 解除可能数取得
		/// </summary>
		public int max_friend_count
		{
			get
			{
				return m_max_friend_count;
			}
		}



		/// <summary>
		/// 取得開始
		/// </summary>
		public UnityEngine.Coroutine UpdateStart(Action dst)
		{
			ConnectCounter.GetInstance().PlusCount();
			return CommonApi.GetMyRoomBaseInfo(
				(result, info) => 
				{
					ConnectCounter.GetInstance().MinusCount();

					m_max_friend_count = GlobalResources.instance.myRoomLevelUpTableData.GetFriendCount(info.HousingLevel);
					dst();
				},
				PlayerController.inst.fieldPlayer.playerNo
			);
		}
	}
}
