using System;

namespace MyRoom
{
	/// <summary>
	/// 公開設定マネージャー
	/// </summary>
	public interface IPublishSettingManager
	{
		/// <summary>
		/// 不在時の入室
		/// </summary>
		bool entry_in_absence { get; set; }

		/// <summary>
		/// 入室できる最大人数
		/// </summary>
		int maxPerson { get; }

		/// <summary>
		/// 取得開始
		/// </summary>
		UnityEngine.Coroutine UpdateStart(Action dst);

		/// <summary>
		/// 不在時の入室設定の反映
		/// </summary>
		UnityEngine.Coroutine ReflectionAbsenceStart(Action<ServerApiResult> dst);

		/// <summary>
		/// 入室人数設定の反映
		/// </summary>
		UnityEngine.Coroutine ReflectionProfileStart(Action<ServerApiResult> dst, int person);
	}
}
