/*
 * Shows a battle countdown, the player's kill count and rank, the players remaining and the losing
 * condition for the current phase. Create builds the panel from its prefab and registers it with
 * the main UI. Callers then push values through the setters, and Update redraws the remaining time
 * every frame from the RestTime object made in Awake.
 */
using UnityEngine;
using UnityEngine.UI;
using UGUI;
using System;

namespace Event201509
{
	public class TimerUI : MonoBehaviour
	{
		[SerializeField]
		private Text m_time_label;
		[SerializeField]
		private Text m_ranking_label;
		[SerializeField]
		private Text m_remaining_label;
		[SerializeField]
		private Text m_lose_label;
		[SerializeField]
		private Button _button;
		
		private RestTime m_rest_time;
		private Action m_button_command;

		public TimerUI()
		{
		}

		private Button button{get{return _button;}}
		/// <summary>
		/// Exposes the button's own onClick event, so callers add listeners to it directly.
		/// </summary>
		public UnityEngine.Events.UnityEvent button_command{get{return button.onClick;}}

		public static TimerUI Create()
		{
			var ret = UGUI.UIUtil.CreateUI<TimerUI>("UGUI/DungeonController/BattleRoyaleCountPanel", null);
			UIManager.inst.mainUI.RegistPvpPanel(ret.gameObject);
			return ret;
		}
		
		private void Awake()
		{
			m_rest_time = new RestTime();
		}

		public void SetRestTime(TimeSpan rest_time)
		{
			m_rest_time.SetRestTime(rest_time);
		}

		public void SetRanking(int kill_amount, int rank)
		{
			// A rank of zero or below is shown as "--" instead of a number.
			m_ranking_label.text = string.Format( StringTable.GetStringTable(StringTable.TableData.KillAmountAndRanking),
				kill_amount, (rank > 0) ? rank.ToString() : "--");
		}
		
		public void SetRemainingAmount(int amount)
		{
			// Counts of 500 or more switch to the "over" text and always show 500, so 742 players
			// are displayed as the 500 cap.
			if(amount >= 500)
			{
				m_remaining_label.text = string.Format( StringTable.GetStringTable(StringTable.TableData.RemainingPlayersOver),
					500);
			}
			else
			{
				m_remaining_label.text = string.Format( StringTable.GetStringTable(StringTable.TableData.RemainingPlayers),
					amount);
			}
		}

		public void SetLoseString(int phase_no)
		{
			var lose_string = string.Empty;
			var max_no = 0;
			var phase_info = GlobalResources.instance.constData.FindList("Event201512.PhaseInfo");
			var phase_enter_rule = GlobalResources.instance.constData.FindList("Event201512.PhaseEnterRule");
			// max_no becomes the largest phase number in the first column of PhaseInfo; with no
			// entries it stays 0.
			for(var i = 0; i < phase_info.Count; ++i)
			{
				max_no = Mathf.Max(max_no, int.Parse(phase_info[i].value[0]));
			}

			if(phase_no == max_no)
			{
				lose_string = StringTable.GetStringTable(StringTable.TableData.SinceMaxPhase);
			}
            else
            {
				ConstElement enter_rule = null;
				if(phase_enter_rule.Count > 0)
				{
					// Looks up the rule for entering the next phase, so phase 2 reads the rule
					// whose first value is 3; with no match the label ends up empty.
					enter_rule = phase_enter_rule.Find(info => 
					{
						return int.Parse(info.value[0]) == phase_no + 1;
					});
				}
				if(enter_rule != null)
				{
					// The second value picks the template: "rank" uses the ranking text and
					// anything else the kill-count text, each filled with the third value.
					if(enter_rule.value[1] == "rank")
					{
						lose_string = string.Format( StringTable.GetStringTable(StringTable.TableData.XthRankingLose), 
							enter_rule.value[2]);
					}
					else
					{
						lose_string = string.Format( StringTable.GetStringTable(StringTable.TableData.PlayerKillsCountLose),
							enter_rule.value[2]);
					}
				}
            }
            m_lose_label.text = lose_string;
		}

		public void Update()
		{
			var timeSpan = m_rest_time.rest_time;
			// Minutes are whole total minutes, so a rest time of 1h 5m 7s displays as 65 and 7.
			m_time_label.text = string.Format(StringTable.GetStringTable(StringTable.TableData.DisplayFormatMinuteSecond),
				(int)timeSpan.TotalMinutes, timeSpan.Seconds);

		}
	}
}
