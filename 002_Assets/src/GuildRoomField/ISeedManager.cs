using System;
using UnityEngine;

namespace GuildRoomField
{
	// 種管理インターフェース
	public interface ISeedManager
	{
		// 所持種を取得する
		Coroutine GetSeeds( Action<PossessionSeedInfo[]> dst );

		// 所持していない種を取得する
		Coroutine GetNotPossessionSeeds( Action<int[]> dst );
	}
}
