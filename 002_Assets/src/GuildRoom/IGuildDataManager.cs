using System;

namespace GuildRoom
{
	// ギルド情報の取得
	public interface IGuildDataManager
	{
		UnityEngine.Coroutine GetGuildInfo(Action<GuildInfo> dst);
	}
}
