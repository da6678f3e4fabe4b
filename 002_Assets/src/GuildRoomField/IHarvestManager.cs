using System;
using UnityEngine;

namespace GuildRoomField
{
	// 収穫管理インターフェース
	public interface IHarvestManager
	{
		// 選択フレーム管理インターフェース
		ISelectFrameManager select_frame_manager { set; }

		// 収穫物
		CatalogItemInfo[] accept_items { get; }

		// 受け取るアイテム
		CatalogItemInfo accept_request_item { set; }

		// 受け取る数
		int accept_request_amount { set; }

		// 収穫物を更新する
		Coroutine UpdateAcceptItems( Action<ServerApiResult> dst );

		// 収穫物を受け取る
		Coroutine Accept( Action<ServerApiResult> dst, bool to_garage );

		// 収穫物をすべて受け取る
		Coroutine AcceptAll( Action<CatalogItemInfo[], CatalogItemInfo[]> dst );

		// 収穫物をすべて破棄する
		Coroutine AllDestroy( Action dst );
	}
}
