using System;
using UnityEngine;

namespace GuildRoomField
{
	// 植える管理インターフェース
	public interface IPlantManager
	{
		// 植える種のアイテムID
		int item_id { get; set; }

		// 植える種のアイテムUID
		long item_uid { set; }

		// 選択フレーム管理インターフェース
		ISelectFrameManager select_frame_manager { set; }

		// 状態情報管理インターフェース
		IStatusManager status_manager { set; }

		// 種を植える
		Coroutine Plant( Action<ServerApiResult> dst );
	}
}
