using System;

namespace GuildRoom
{
	// 完成品の受け取り
	public interface IFurnitureTakeManager
	{
		ISelectProductionSituationManager select_frame_manager { set; }
		UnityEngine.Coroutine Take(Action dst);
	}
}
