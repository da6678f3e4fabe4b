/*
 * Shows a bar for a guild room action: setting the metadata writes the action's name, and each
 * frame the remaining time until its finish time is shown, with the timer label hidden once that
 * time has passed.
 */
using UnityEngine;

namespace GuildRoomMining
{
	public class MiningBar : BarBase
	{
		[SerializeField]
		private UILabel m_name_label;

		[SerializeField]
		private UILabel m_time_label;

		public class BarMetaData
		{
			public string action_name;
			public GuildRoomField.FrameSituation situation;
		}
		private BarMetaData m_meta_data;

		public override object MetaData
		{
			get{ return m_meta_data; }
			set{
				m_meta_data = (BarMetaData)value;
				m_name_label.text = m_meta_data.action_name;
			}
		}

		public void Update()
		{
			if( m_meta_data == null )
			{
				return;
			}
			System.TimeSpan span = m_meta_data.situation.finish_time - System.DateTime.Now;
			// A finish time already behind the local clock gives a negative span, so the timer
			// label is hidden.
			if (span.TotalSeconds < 0)
			{
				m_time_label.gameObject.SetActive(false);
			}
			else
			{
				m_time_label.text = CommonApi.GetRestTimeText( span, false );
			}
		}
	}
}
