/*
 * Shows one numbered wall or ceiling placement slot as a list bar. Assigning the metadata sets the
 * label text from a category-dependent format string, the slot number and either the placed
 * furniture's name or a fallback string.
 */
using GuildRoom;
using UnityEngine;

namespace GuildRoomEdit {
public class FurniturePlacementBar : HighlightBarBase
{
	public class BarMetaData
	{
		public CeilingWallPlaceInfo				place_info;
		public FurnitureData.PlacementCategory	category;
	}
	public static readonly string kResourcePath = "ui/GuildRoomEdit/FurniturePlacementBar";

	[SerializeField]
	private UILabel m_name_label;
	private BarMetaData m_meta_data;

	public override object MetaData{
		get{
			return m_meta_data;
		}
		set{
			m_meta_data = (BarMetaData)value;
			string message_wall = StringTable.GetStringTable((StringTable.TableData)4807);
			string message_floor = StringTable.GetStringTable((StringTable.TableData)4813);
			switch( m_meta_data.category )
			{
			case FurnitureData.PlacementCategory.kWall:
				message_wall = StringTable.GetStringTable((StringTable.TableData)4807);
				break;
			case FurnitureData.PlacementCategory.kCeiling:
				message_wall = StringTable.GetStringTable((StringTable.TableData)4809);
				break;
			default:
				break;
			}
			// When the slot's furniture has no element, the fallback string read earlier stays as
			// the second format argument, after placement_no as the first.
			FurnitureElement element = m_meta_data.place_info.furniture.furniture_element;
			if (element != null)
			{
				message_floor = element.name;
			}
			m_name_label.text = string.Format(message_wall, m_meta_data.place_info.placement_no , message_floor );
		}
	}

	public string name_label_text { get { return m_name_label.text; } }
}


}
