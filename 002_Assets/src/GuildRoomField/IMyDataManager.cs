using System;
using UnityEngine;

namespace GuildRoomField
{
	// 所持情報管理インターフェース
	public interface IMyDataManager
	{
		// 所持金を取得する
		Coroutine GetMoney( Action<int> dst );
	}
}
