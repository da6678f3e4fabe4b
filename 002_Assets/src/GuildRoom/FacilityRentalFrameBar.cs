/*
 * Displays one facility rental slot as a list bar. The MetaData setter takes a FacilityRentalInfo
 * wrapped in BarMetaData and switches between a facility view and an extension view. An open slot
 * shows the facility name, remaining time and rank icons. If it has no facility element, or its
 * time ran out and it is not permanent, it shows the unregistered text with rank 0 instead. A
 * closed slot shows only the extension bar.
 */
using UnityEngine;

namespace GuildRoom
{
	public class FacilityRentalFrameBar : BarBase
	{
		public static readonly string kResourcePath = "ui/GuildRoom/FacilityRentalFrameBar";
		public class BarMetaData
		{
			public FacilityRentalInfo rental_info;
		}
		[SerializeField] UILabel m_name_label;

		[SerializeField] UILabel m_time_label;

		[SerializeField] RankIconManager m_icons_root;

		[SerializeField] UILabel m_extension_name_label;

		[SerializeField] GameObject m_key_sprite;

		[SerializeField] GameObject m_facility_bar;

		[SerializeField] GameObject m_extension_bar;

		BarMetaData m_meta_data;
		
		void Start()
		{
			m_extension_name_label.text = StringTable.GetStringTable(StringTable.TableData.SFGR_ROOM_BAR_BUY_FACILITY_LABEL);
			
			// Half of the label's scaled width plus the key sprite's x scale; e.g. relativeSize.x
			// 4, label scale 20 and key scale 30 give (80 + 30) * 0.5 = 55, so the key sits 55
			// units left of the label's x.
			var width = (m_extension_name_label.relativeSize.x * m_extension_name_label.transform.localScale.x + m_key_sprite.transform.localScale.x) * 0.5f;
			m_key_sprite.transform.localPosition = new Vector3(m_extension_name_label.transform.localPosition.x - width, m_extension_name_label.transform.localPosition.y, 0);
		}
		
		public override object MetaData
		{
			get
			{
				return m_meta_data;
			}
			
			set
			{
				m_meta_data = (BarMetaData)value;

				if (m_meta_data.rental_info.is_open)
				{
					var facility_element = m_meta_data.rental_info.facility.facility_element;
					
					if (facility_element != null && (m_meta_data.rental_info.rest_time.TotalSeconds > 0 || facility_element.is_permanent_open))
					{
						m_name_label.text = facility_element.name;
						// The time text is always written below, but it is only visible while time
						// remains and the facility is not permanently open.
						m_time_label.gameObject.SetActive((m_meta_data.rental_info.rest_time.TotalSeconds > 0 && !facility_element.is_permanent_open));
						m_time_label.text = CommonApi.GetRestTimeText(m_meta_data.rental_info.rest_time, true);

						var level_element = facility_element.GetLevelUpTableInExp(m_meta_data.rental_info.facility.exp);

						// When no level entry matches the experience, the rank icons keep whatever
						// rank they showed before.
						if (level_element != null)
						{
							m_icons_root.SetRank(level_element.level);
						}
					}
					else
					{
						m_name_label.text = StringTable.GetStringTable(StringTable.TableData.SFGR_UNREGISTER);
						m_time_label.gameObject.SetActive(false);

						m_icons_root.SetRank(0);
					}
				}

				m_facility_bar.gameObject.SetActive(m_meta_data.rental_info.is_open);
				// Reads activeSelf right after the previous line sets it, so exactly one of the
				// two bars is shown.
				m_extension_bar.gameObject.SetActive(!m_facility_bar.activeSelf);
			}
		}
	}
}
