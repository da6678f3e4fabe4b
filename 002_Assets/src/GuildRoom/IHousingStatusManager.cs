using System;

namespace GuildRoom
{
	// 家の状態
	public interface IHousingStatusManager
	{
		GuildRoomHouseLevelUpElement status { get; }
		UnityEngine.Coroutine UpdateHousingStatus(Action dst);
	}
}
