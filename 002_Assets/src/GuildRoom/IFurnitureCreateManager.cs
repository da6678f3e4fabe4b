using System;

namespace GuildRoom
{
	// 家具の作成
	public interface IFurnitureCreateManager : ISelectCategoryManager
	{
		ISelectProductionSituationManager select_frame_manager { set; }
		int furniture_category { get; set; }
		int cost_gp { get; set; }
		int cost_key_id { get; set; }
		UnityEngine.Coroutine CreateStart(Action<ServerApiResult, TimeSpan> dst);
	}
}
