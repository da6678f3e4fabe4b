/*
 * Fetches the house level from the server and keeps its level-up table entry as status, which
 * stays null until the first response arrives.
 */
using System;

namespace GuildRoom
{
	public class HousingStatusManager : IHousingStatusManager
	{
		private GuildRoomHouseLevelUpElement	m_status	= null;

		public GuildRoomHouseLevelUpElement status
		{
			get{ return m_status;}
		}
		public UnityEngine.Coroutine UpdateHousingStatus(Action dst)
		{
			ConnectCounter.GetInstance().PlusCount();
			return CommonApi.GuildRoomHouseLevelGet((GuildRoomHouseLevelGetResponsePacket response) => 
			{
				ConnectCounter.GetInstance().MinusCount();

				m_status = GlobalResources.instance.guildRoomHouseLevelUpData.FindInLevel(response.level);
				// For a level that is not in the table, a blank element holding just the level is
				// stored, so status is non-null after any response.
				if (m_status == null)
				{
					m_status = new GuildRoomHouseLevelUpElement();
					m_status.level = response.level;
				}

				dst();
			});
		}
	}
}
