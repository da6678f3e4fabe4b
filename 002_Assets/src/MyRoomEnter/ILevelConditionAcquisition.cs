using System;
using UnityEngine;

namespace MyRoomEnter
{
	/// <summary>
	/// レベル条件取得
	/// </summary>
	public interface ILevelConditionAcquisition
	{
		/// <summary>
		/// レベル
		/// </summary>
		int level { get; }

		/// <summary>
		/// レベルアップ条件を満たしているか否か(輪廻転生が一回でも行われていれば)
		/// </summary>
		bool is_rein_carnation_ok { get; }

		/// <summary>
		/// レベル条件取得
		/// </summary>
		/// <param name="dst">完了後に行う処理</param>
		Coroutine UpdateStart(Action dst);
	}
}
