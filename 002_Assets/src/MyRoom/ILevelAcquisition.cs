using System;

namespace MyRoom
{
	/// <summary>
	/// 住宅レベルの取得
	/// </summary>
	public interface ILevelAcquisition
	{
		/// <summary>
		/// レベル
		/// </summary>
		int level { get; }

		/// <summary>
		/// 取得開始
		/// </summary>
		UnityEngine.Coroutine UpdateStart(Action dst);
	}
}
