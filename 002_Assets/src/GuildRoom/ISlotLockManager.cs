using System;

namespace GuildRoom
{
	// 作成枠のロック
	public interface ISlotLockManager
	{
		ISelectProductionSituationManager select_frame_manager { set; }
		UnityEngine.Coroutine LockStart(Action<bool> dst);
		UnityEngine.Coroutine LockRelease(Action dst);
	}
}
