/*
 * Shows the guild battle countdown and ranking. Create loads the panel prefab and registers it
 * with the main UI. Awake builds the RestTime that SetRestTime feeds, and each frame Update writes
 * its remaining time to the time label. SetRanking shows "--" for a negative kill count or a rank
 * of zero or below.
 */
using System;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace AsfGuildBattle
{
	public class TimerUI : MonoBehaviour
	{
		// メンバ変数

		private RestTime m_rest_time;	//残り時間

		[SerializeField] private Text m_time_label;		// 時刻表示用
		[SerializeField] private Text m_ranking_label;	// ランキング表示用

		private Action m_button_command;
		private Button button { get { return _button; } }
		[SerializeField] private Button _button;
		public UnityEvent button_command { get { return button.onClick; } }

		public static TimerUI Create () {
			TimerUI timerUI = UGUI.UIUtil.CreateUI<TimerUI>("UGUI/DungeonController/AsfGuildBattleCountPanel", null);
			UIManager.inst.mainUI.RegistPvpPanel(timerUI.gameObject);
			return timerUI;
		}

		private void Awake()
		{
			// It is built in Awake so that SetRestTime and Update find it ready from the first
			// frame.
			m_rest_time = new RestTime();
		}

		public void SetRestTime(TimeSpan rest_time)
		{
			m_rest_time.SetRestTime(rest_time);
		}	

		public void SetRanking(int kill_amount, int rank) {
			m_ranking_label.text = string.Format(StringTable.GetStringTable((StringTable.TableData)6024), kill_amount >= 0 ? kill_amount.ToString() : "--", rank > 0 ? rank.ToString() : "--" );
		}

		public void Update () {
			TimeSpan restTime = m_rest_time.rest_time;

			// TotalMinutes is truncated and not capped at 59, so a remaining 1h05m30s shows 65
			// minutes and 30 seconds.
			m_time_label.text = string.Format(StringTable.GetStringTable((StringTable.TableData)5101), (int)restTime.TotalMinutes, restTime.Seconds );
		}
	}
}
