/*
 * Reads the local player's housing level from the room base info and keeps it for later reads. The
 * level stays 1 until the first response arrives, and dst runs after the new value is stored.
 */
using System;

namespace MyRoom
{
	public class HousingLevelAcquisition : ILevelAcquisition
	{
		private int								m_level					= 1;



		/// <summary>
		/// レベル
		/// </summary>
		public int level
		{
			get
			{
				return m_level;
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

					m_level = info.HousingLevel;
					dst();
				},
				PlayerController.inst.fieldPlayer.playerNo);
		}
	}
}
