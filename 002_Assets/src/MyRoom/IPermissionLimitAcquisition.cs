using System;

namespace MyRoom
{
	/// <summary>
	/// 権限制限の情報
	/// </summary>
	public interface IPermissionLimitAcquisition
	{
		/// <summary>
		/// 許可できる最大人数
		/// </summary>
		int max_friend_count { get; }

		/// <summary>
		/// 取得開始
		/// </summary>
		UnityEngine.Coroutine UpdateStart(Action dst);
	}
}
