using System;
using UnityEngine;

namespace GuildRoomField
{
	// 時短管理インターフェース
	public interface IShortenManager
	{
		// 選択フレーム管理インターフェース
		ISelectFrameManager select_frame_manager { set; }

		// 選択短縮アイテム管理インターフェース
		ISelectShorteningItemManager select_shortening_item_manager { set; }

		// 状態情報管理インターフェース
		IStatusManager status_manager { set; }

		// 時短する
		Coroutine Shorten( Action<ServerApiResult> dst );
	}
}
