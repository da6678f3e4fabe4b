using System;
using UnityEngine;

namespace GuildRoomField
{
	// 短縮アイテム管理インターフェース
	public interface IShorteningItemManager
	{
		// 短縮アイテム
		ShorteningBar.BarMetaData item { get; }

		// 所持数を更新する
		Coroutine Update( Action dst );
	}
}
