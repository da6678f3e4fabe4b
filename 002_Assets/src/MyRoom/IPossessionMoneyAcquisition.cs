using System;

namespace MyRoom
{
	/// <summary>
	/// 所持金の取得
	/// </summary>
	public interface IPossessionMoneyAcquisition
	{
		/// <summary>
		/// 所持金
		/// </summary>
		int possession_money { get; }

		/// <summary>
		/// 取得開始
		/// </summary>
		UnityEngine.Coroutine UpdateStart(Action dst);
	}
}
