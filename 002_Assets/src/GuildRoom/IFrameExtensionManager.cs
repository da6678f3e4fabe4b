using System;

namespace GuildRoom
{
	// 区画（枠）の拡張
	public interface IFrameExtensionManager
	{
		int GetNeedGP();
		UnityEngine.Coroutine FrameExtension(Action<ServerApiResult> dst);
	}
}
