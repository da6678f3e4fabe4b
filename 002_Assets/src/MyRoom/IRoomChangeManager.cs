using System;

namespace MyRoom
{
	/// <summary>
	/// 住宅変更マネージャー
	/// </summary>
	public interface IRoomChangeManager
	{
		/// <summary>
		/// 変更するルームID
		/// </summary>
		int room_id { set; }

		/// <summary>
		/// 変更開始
		/// </summary>
		UnityEngine.Coroutine ChangeStart(Action<ServerApiResult> dst);
	}
}
