/*
 * Reads the player's level at once, then asks the server for reincarnation history and records
 * whether any entry exists, so is_rein_carnation_ok holds its value only once the dst callback has
 * run.
 */
using System;
using UnityEngine;

namespace MyRoomEnter
{
	/// <summary>
	/// レベル条件取得
	/// </summary>
	public class LevelConditionAcquisition : ILevelConditionAcquisition, MyRoom.ILevelAcquisition
	{
		/// <summary>
		/// レベル
		/// </summary>
		private int m_level;

		/// <summary>
		/// レベルアップ条件を満たしているか否か(輪廻転生が一回でも行われていれば)
		/// </summary>
		private bool m_is_rein_carnation_ok;

		/// <summary>
		/// レベル
		/// </summary>
		public int level
		{
			get { return m_level; }
		}

		/// <summary>
		/// レベルアップ条件を満たしているか否か(輪廻転生が一回でも行われていれば)
		/// </summary>
		public bool is_rein_carnation_ok
		{
			get { return m_is_rein_carnation_ok; }
		}

		/// <summary>
		/// レベル条件取得
		/// </summary>
		/// <param name="dst">完了後に行う処理</param>
		public Coroutine UpdateStart(Action dst)
		{
			m_level = PlayerController.inst.playerStatus.level;
			// Paired with MinusCount in the response callback, so the count stays raised while
			// this request is pending.
			ConnectCounter.GetInstance().PlusCount();
			return CommonApi.ReincarnationHistoryStart((ReinCarnationHistoryResponsePacket response) =>
			{
				ConnectCounter.GetInstance().MinusCount();
				// An empty history gives false; one or more entries gives true.
				m_is_rein_carnation_ok = response.infoS.Length >= 1;
				dst.Invoke();
			});
		}
	}
}
