using System;

namespace GuildRoomEdit
{
	/// <summary>公開インターフェース</summary>
	public interface IPublishManager
	{
		UnityEngine.Coroutine Publish(Action<ServerApiResult> dst);
	}
}
