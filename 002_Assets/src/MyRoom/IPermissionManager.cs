using System;

namespace MyRoom
{
	/// <summary>
	/// 権限マネージャー
	/// </summary>
	public interface IPermissionManager
	{
		/// <summary>
		/// 許可しないキャラクタ
		/// </summary>
		int[] not_approved_characters { set; }

		/// <summary>
		/// 許可するキャラクタ
		/// </summary>
		int[] approved_characters { set; }

		/// <summary>
		/// 設定開始
		/// </summary>
		UnityEngine.Coroutine PermissionSettingStart(Action<ServerApiResult> dst);
	}
}
