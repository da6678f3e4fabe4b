using System;

namespace GuildRoom
{
	// 区画ごとの施設のレンタル状況の取得
	public interface IFacilityFrameManager
	{
		UnityEngine.Coroutine GetFacilityFrameInfo(Action<FacilityRentalInfo[]> dst);
	}
}
