/*
 * Requests per-force scores and keeps today's and total points for red, blue and green, which the
 * read-only properties expose. UpdateStart raises the connect counter. The response callback
 * lowers it, then copies the scores and calls the caller's callback.
 */
using System;
using UnityEngine;

namespace WvWMenu
{
	public class ForceInfoAcquisition : IForceInfoAcquisition
	{
		private int m_daily_red_point;

		private int m_daily_blue_point;

		private int m_daily_green_point;

		private int m_total_red_point;

		private int m_total_blue_point;

		private int m_total_green_point;

		public int daily_red_point {
			get { return m_daily_red_point; }
		}

		public int daily_blue_point
		{
			get { return m_daily_blue_point; }
		}

		public int daily_green_point
		{
			get { return m_daily_green_point; }
		}

		public int total_red_point {
			get { return m_total_red_point; }
		}

		public int total_blue_point
		{
			get { return m_total_blue_point; }
		}

		public int total_green_point
		{
			get { return m_total_green_point; }
		}

		public Coroutine UpdateStart(System.Action dst) {

			ConnectCounter.GetInstance().PlusCount();
			return CommonApi.WvWGetforceInfo((WvWForceInfo[] force_infos) => {

				ConnectCounter.GetInstance().MinusCount();

				foreach (WvWForceInfo force_info in force_infos) {
					// Force numbers 1 to 3 map to red, blue and green. Any other number is ignored
					// and leaves earlier values unchanged.
					switch (force_info.force_no) {
						case 1:
							m_daily_red_point = force_info.today_score;
							m_total_red_point = force_info.total_score;
							break;
						case 2:
							m_daily_blue_point = force_info.today_score;
							m_total_blue_point = force_info.total_score;
							break;
						case 3:
							m_daily_green_point = force_info.today_score;
							m_total_green_point = force_info.total_score;
							break;
					}
				}
				dst();
			});
		}
	}
}
