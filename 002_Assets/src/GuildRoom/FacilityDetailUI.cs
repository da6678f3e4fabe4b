/*
 * A rental panel for a guild facility. It shows the facility's name, its rank and experience, a
 * rental-day counter, and the GP needed against the GP the guild holds. Start wires the counter's
 * change events into CounterCallBack. SetFacilityInfo and SetGP also call it, so every change
 * refreshes the labels and reports the day count, the total cost and the held GP to the owner's
 * call_back. Until SetGP runs, the held GP is 0, so any positive cost shows in red.
 */
using UnityEngine;

namespace GuildRoom
{
	public class FacilityDetailUI : MonoBehaviour
	{
		[SerializeField]
		private UILabel m_title_label = null;
		[SerializeField]
		private UILabel m_rank_label = null;
		[SerializeField]
		private UILabel m_description_label = null;
		[SerializeField]
		private CountUpDown m_counter = null;
		[SerializeField]
		private UILabel m_period_label = null;
		[SerializeField]
		private UILabel m_time_label = null;
		[SerializeField]
		private UILabel m_need_gp_label = null;
		[SerializeField]
		private UILabel m_need_gp_value_label = null;
		[SerializeField]
		private UILabel m_possession_gp_label = null;
		[SerializeField]
		private UILabel m_possession_gp_value_label = null;
		private int m_rental_gp_par_day;
		private long m_now_gp;
		private System.Action<int, int, long> m_call_back;

		public System.Action<int, int, long> call_back
		{
			set
			{
				m_call_back = value;
			}
		}

		private void Start()
		{
			m_period_label.text = StringTable.GetStringTable(StringTable.TableData.GR_RENTAL_PERIOD);
			m_need_gp_label.text = StringTable.GetStringTable(StringTable.TableData.GR_NEED_GP);
			m_possession_gp_label.text = StringTable.GetStringTable(StringTable.TableData.GR_POSSESSION_GP);

			// Only after this does turning the counter refresh the cost labels and notify the
			// owner.
			m_counter.call_back = CounterCallBack;
		}

		public void SetFacilityInfo(Facility facility_info)
		{
			GuildRoomFacilityElement facility_element = facility_info.facility_element;
			if(facility_element == null)
			{
				return;
			}

			// The rank comes from the facility's experience through the level-up table, and stays
			// 0 when no row matches.
			GuildRoomFarmLevelUpElement element = facility_element.GetLevelUpTableInExp(facility_info.exp);
			int rank = 0;
			if(element != null)
			{
				rank = element.level;
			}

			m_title_label.text = facility_element.name;
			m_description_label.text = facility_element.description;
			m_counter.min = facility_element.min_rental_day;
			m_counter.max = facility_element.max_rental_day;
			// The counter restarts at the minimum day count each time a facility is shown.
			m_counter.now_value = facility_element.min_rental_day;
			m_rental_gp_par_day = facility_element.cost;

			// The threshold shown is the next level's experience. At the last level it falls back
			// to the current level's value, and it is 0 when neither row exists. For example, rank
			// 2 looks up level 3.
			GuildRoomFarmLevelUpElement next_element = facility_element.GetLevelUpTableInLevel(rank + 1);
			int need_exp = 0;
			if(next_element != null)
			{
				need_exp = next_element.exp;
			}
			else if(element != null)
			{
				need_exp = element.exp;
			}

			m_rank_label.text = string.Format(StringTable.GetStringTable(StringTable.TableData.GR_FACILITY_RANK), rank, facility_info.exp, need_exp);
			// Refreshes the cost and notifies the owner for the reset day count.
			CounterCallBack(m_counter.now_value);
		}

		public void SetGP(long gp)
		{
			m_possession_gp_value_label.text = string.Format(StringTable.GetStringTable(StringTable.TableData.GR_GUILD_GP), gp);
			m_now_gp = gp;
			CounterCallBack(m_counter.now_value);
		}

		private void CounterCallBack(int rentalDay)
		{
			UpdateLabelInfo(rentalDay);
			// Uses the same calculation as UpdateLabelInfo, so the reported total matches the
			// displayed cost.
			int total_gp = CommonApi.CalculateGuildFacilityRentalGP(m_rental_gp_par_day, rentalDay);
			if(m_call_back != null)
			{
				m_call_back(rentalDay, total_gp, m_now_gp);
			}
		}

		private void UpdateLabelInfo(int rentalDay)
		{
			m_time_label.text = string.Format(StringTable.GetStringTable(StringTable.TableData.GR_RENTAL_DAY_NUM), rentalDay);
			int need_gp = CommonApi.CalculateGuildFacilityRentalGP(m_rental_gp_par_day, rentalDay);

			m_need_gp_value_label.text = string.Format(StringTable.GetStringTable(StringTable.TableData.GR_GUILD_GP), need_gp);
			Color text_color = Color.white;
			// The cost turns red only when it is above the held GP. An equal amount stays white.
			if(need_gp > m_now_gp)
			{
				text_color = Color.red;
			}
			m_need_gp_value_label.color = text_color;
		}

		public UnityEngine.GameObject[] GetFocusObjects()
		{
			return m_counter.GetFocusObjects();
		}
	}
}
