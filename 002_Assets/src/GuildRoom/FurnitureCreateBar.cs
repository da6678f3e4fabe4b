/*
 * Shows one furniture production slot as a list bar. The MetaData setter takes a
 * ProductionSituation and picks between the create bar and the extension bar. An open slot shows
 * an empty, growing or complete state, and a growing one looks up its recipe's create time. Update
 * then runs the countdown text and fill sprite each frame, and switches to the complete text once
 * the finish time passes. The protected properties let subclasses set the same widgets.
 */
using System;
using UnityEngine;

namespace GuildRoom
{
	public class FurnitureCreateBar : BarBase
	{
		public static readonly string kResourcePath = "ui/GuildRoom/FurnitureCreateBar";
		public class BarMetaData
		{
			public ProductionSituation situation;
		}

		[SerializeField] UILabel m_name_label;

		[SerializeField] UISprite m_time_back_sprite;

		[SerializeField] UIFilledSprite m_time_sprite;

		[SerializeField] UILabel m_extension_name_label;

		[SerializeField] GameObject m_create_bar;

		[SerializeField] GameObject m_extension_bar;

		BarMetaData m_meta_data;

		float m_create_time;
		
		protected string name_label_text
		{
			set
			{
				m_name_label.text = value;
			}
		}

		protected bool time_back_sprite_active
		{
			set
			{
				// The time sprites may be unassigned, so these setters do nothing when the
				// reference is null.
				if (m_time_back_sprite != null)
					m_time_back_sprite.gameObject.SetActive(value);
			}
		}

		protected bool time_sprite_active
		{
			set
			{
				if (m_time_sprite != null)
					m_time_sprite.gameObject.SetActive(value);
			}
		}

		protected string extension_name_label_text
		{
			set
			{
				m_extension_name_label.text = value;
			}
		}

		protected bool create_bar_active
		{
			set
			{
				m_create_bar.SetActive(value);
			}
		}

		protected bool extension_bar_active
		{
			set
			{
				m_extension_bar.SetActive(value);
			}
		}

		protected GameObject nameLabelObj
		{
			get
			{
				return m_name_label.gameObject;
			}
		}
		protected BarMetaData meta_data
		{
			get
			{
				return m_meta_data;
			}
			set
			{
				m_meta_data = value;
			}
		}

		protected virtual void Start()
		{
			m_extension_name_label.text = StringTable.GetStringTable(StringTable.TableData.SFGR_ROOM_BAR_BUY_FACILITY_LABEL);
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

				if (m_meta_data.situation.is_open)
				{
					// Both time sprites are active only while finish_time is later than the local
					// DateTime.Now; Update later reads that state to decide whether to count down.
					m_time_back_sprite.gameObject.SetActive((m_meta_data.situation.finish_time > DateTime.Now));
					m_time_sprite.gameObject.SetActive(m_time_back_sprite.gameObject.activeSelf);

					// recipe_id 0 shows the not-planted text; a growing slot leaves the name label
					// for Update to fill.
					if (m_meta_data.situation.recipe_id == 0)
					{
						m_name_label.text = StringTable.GetStringTable(StringTable.TableData.SFGR_BAR_FARM_NOT_PLANTED);
					}
					else if (m_time_sprite.gameObject.activeSelf)
					{
						var recipe_element = GlobalResources.instance.guildRoomHouseRecipeData.Find(m_meta_data.situation.recipe_id);
						if (recipe_element != null)
						{
							// Stored as create_time times 60 and used by Update as the divisor of
							// the remaining minutes; e.g. create_time 2 gives 120, and 30 minutes
							// left gives a fill of 0.25. Set only when the recipe is found.
							m_create_time = recipe_element.create_time * 60;
						}
					}
					else
					{
						m_name_label.text = StringTable.GetStringTable(StringTable.TableData.SFGR_BAR_FARM_PLANT_COMPLETE);
					}
				}

				m_create_bar.gameObject.SetActive(m_meta_data.situation.is_open);
				m_extension_bar.gameObject.SetActive(!m_create_bar.activeSelf);
			}
		}
		protected virtual void Update()
		{
			if (m_meta_data == null)
				return;
			if (m_time_sprite.gameObject.activeSelf)
			{
				var rest_time = m_meta_data.situation.finish_time - DateTime.Now;
				// While time remains, the label shows whole hours, then minutes and seconds; e.g.
				// 1 h 30 min 5 s left formats as 1, 30, 5.
				if (rest_time.TotalMinutes > 0d)
				{
					m_name_label.text = string.Format(StringTable.GetStringTable(StringTable.TableData.SFGR_BAR_FARM_GROWTH_TIME_LABEL), (int)rest_time.TotalHours, rest_time.Minutes, rest_time.Seconds);
					m_time_sprite.fillAmount = (float)rest_time.TotalMinutes / m_create_time;

				}
				else
				{
					// When time runs out, the bar switches to the complete text and hides both
					// sprites, so this branch runs only once.
					m_name_label.text = StringTable.GetStringTable(StringTable.TableData.SFGR_BAR_FARM_PLANT_COMPLETE);
					m_create_time = 0;
					m_time_back_sprite.gameObject.SetActive(false);
					m_time_sprite.gameObject.SetActive(false);
				}
			}
		}
	}
}
