using System;

namespace GuildRoom
{
	// 家具作成の時短
	public interface IShortenManager
	{
		ISelectProductionSituationManager select_frame_manager { set; }
		int select_shortening_item { get; set; }
		long use_item_uid_bag { set; }
		long use_item_uid_garage { set; }
		int amount_bag { set; }
		int amount_garage { set; }
		int use_amount { set; }
		int shortage_amount { get; }
		UnityEngine.Coroutine Shorten(Action<ServerApiResult> dst);
	}
}
