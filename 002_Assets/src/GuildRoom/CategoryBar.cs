/*
 * A category bar that shows a house category name and, when a finish time is given, a live
 * countdown. Assigning MetaData fills in the labels. Update refreshes the countdown every frame
 * and removes the bar once the time runs out.
 */
using UnityEngine;
using System;

namespace GuildRoom
{
	public class CategoryBar : BarBase
	{
		[SerializeField]
		private UILabel m_name_label;
		[SerializeField]
		private UILabel m_time_label;
		private BarMetaData m_meta_data = null;

		public override object MetaData
		{
			get
			{
				return m_meta_data;
			}
			set
			{
				// Cleared first, so a bar that is given data without a finish time shows no stale
				// countdown.
				m_time_label.text = string.Empty;
				// The value must be a non-null BarMetaData. The cast and the element access both
				// depend on it.
				m_meta_data = (BarMetaData)value;
				if(m_meta_data.element != null)
				{
					m_name_label.text = m_meta_data.element.name;
					if(m_meta_data.finish_time != null)
					{
						m_time_label.text = CommonApi.GetRestTimeText(m_meta_data.finish_time.Value - DateTime.Now, true);
					}
				}
			}
		}

		public void Update()
		{
			if(m_meta_data != null && m_meta_data.finish_time != null)
			{
				TimeSpan rest_time = m_meta_data.finish_time.Value - DateTime.Now;
				m_time_label.text = CommonApi.GetRestTimeText(rest_time, true);
				// For example, a finish time five seconds in the past gives -5 seconds, which
				// removes the bar.
				if(rest_time.TotalSeconds <= 0)
				{
					Remove();
				}
			}
		}

		public class BarMetaData
		{
			public GuildRoomHouseCategoryElement element = null;
			public DateTime? finish_time;

			/// <summary>
			/// Gives 0 when no element is set.
			/// </summary>
			public int category
			{
				get
				{
					if (element != null)
					{
						return element.category;
					}
					else
					{
						return 0;
					}
				}
			}
		}
	}
}
