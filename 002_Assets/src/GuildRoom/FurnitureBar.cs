/*
 * Represents one furniture row, showing its name and an E mark. Assigning MetaData builds the name
 * label and sets the mark. draw_e_mark can be set before or after MetaData, and once meta data
 * exists the mark shows only when both the flag and is_arranged hold. The static filter and
 * comparators take BarMetaData passed as object.
 */
using System;
using UnityEngine;

namespace GuildRoom
{
	public class FurnitureBar : HighlightBarBase
	{
		public static readonly string kResourcePath = "ui/GuildRoom/FurnitureBar";

		public class BarMetaData
		{
			public Furniture furniture;

			public bool is_arranged;
		}
		
		[SerializeField] UILabel m_name_label;

		[SerializeField] UILabel m_e_label;

		BarMetaData m_meta_data;
		
		bool m_draw_e_mark = true;

		public static bool CategoryFilter(object obj, byte category)
		{
			BarMetaData meta = (BarMetaData)obj;
			FurnitureElement element = meta.furniture.furniture_element;

			if (element != null)
			{
				// Bit test: a placement_category of 0b0101 with category 0b0100 gives 4, so the
				// bar passes. No shared bits, or no furniture element, excludes it.
				return (element.placement_category & category) > 0;
			}

			return false;
		}

		public static int GetOrderSort(object object1, object object2)
		{
			BarMetaData bar_meta1 = (BarMetaData)object1;
			BarMetaData bar_meta2 = (BarMetaData)object2;

			// 設置されているものは前へ
			if (bar_meta1.is_arranged && !bar_meta2.is_arranged) { return -1; }
			if (!bar_meta1.is_arranged && bar_meta2.is_arranged) { return 1; }

			// Arranged items come first; otherwise the lower uid comes first, e.g. uid 3 against 7
			// gives -4.
			return (int)(bar_meta1.furniture.uid - bar_meta2.furniture.uid);
		}

		public static int NameAZSort(object object1, object object2)
		{
			BarMetaData bar_meta1 = (BarMetaData)object1;
			BarMetaData bar_meta2 = (BarMetaData)object2;
			
			// 設置されているものは前へ
			if (bar_meta1.is_arranged && !bar_meta2.is_arranged) { return -1; }
			if (!bar_meta1.is_arranged && bar_meta2.is_arranged) { return 1; }
			
			ItemElement element1 = bar_meta1.furniture.item_element;
			ItemElement element2 = bar_meta2.furniture.item_element;
			
			// Missing item data on either side compares as equal; otherwise names are ordered by
			// an ordinal comparison of hurigana.
			if (element1 == null || element2 == null)
			{
				return 0;
			}
			
			return string.CompareOrdinal(element1.hurigana, element2.hurigana);
		}

		public bool draw_e_mark
		{
			set
			{
				m_draw_e_mark = value;

				if (m_meta_data != null)
				{
					m_e_label.gameObject.SetActive(m_meta_data.is_arranged && m_draw_e_mark);
				}
				else
				{
					m_e_label.gameObject.SetActive(m_draw_e_mark);
				}
			}
		}

		public string name_label_text	{ get { return m_name_label.text; } }
		
		public override object MetaData
		{
			get
			{
				return m_meta_data;
			}
			set
			{
				m_meta_data = (BarMetaData)value;

				FurnitureElement furniture_element = m_meta_data.furniture.furniture_element;

				string str = String.Empty;
				// Id 0 shows the floor label instead of a furniture name.
				if (m_meta_data.furniture.id == 0)
				{
					str = StringTable.GetStringTable(StringTable.TableData.SFGR_BAR_FURNITURE_FLOORLABEL);
				}
				else if (furniture_element != null)
				{
					if (furniture_element.is_pattern)
					{
						// Pattern furniture wraps its name in a format chosen by placement
						// category. Any other category value leaves the label empty, as does a
						// non-zero id with no furniture element.
						switch (furniture_element.placement_category)
						{
						case (byte)FurnitureData.PlacementCategory.kCeiling:
							str = string.Format(StringTable.GetStringTable(StringTable.TableData.SFGR_BAR_FURNITURE_FORMAT_PATTERN1), furniture_element.name);
							break;
						case (byte)FurnitureData.PlacementCategory.kWall:
							str = string.Format(StringTable.GetStringTable(StringTable.TableData.SFGR_BAR_FURNITURE_FORMAT_PATTERN2), furniture_element.name);
							break;
						case (byte)FurnitureData.PlacementCategory.kFloor:
							str = string.Format(StringTable.GetStringTable(StringTable.TableData.SFGR_BAR_FURNITURE_FORMAT_PATTERN3), furniture_element.name);
							break;
						}
					}
					else
					{
						str = furniture_element.name;
					}
				}

				m_name_label.text = str;

				m_e_label.gameObject.SetActive(m_meta_data.is_arranged && m_draw_e_mark);
			}
		}
	}
}
