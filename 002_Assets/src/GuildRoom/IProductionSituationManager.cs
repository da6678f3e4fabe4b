using System;

namespace GuildRoom
{
	// 家具の作成状況
	public interface IProductionSituationManager
	{
		ProductionSituation[] situations { get; }
		ProductionSituation GetSituation(int frame_index);
		UnityEngine.Coroutine UpdateProductionSituation(Action dst);
	}
}
