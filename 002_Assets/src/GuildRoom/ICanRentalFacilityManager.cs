using System;

namespace GuildRoom
{
	// レンタルできる施設の取得
	public interface ICanRentalFacilityManager
	{
		UnityEngine.Coroutine GetCanRentalFacility(Action<Facility[]> dst);
	}
}
