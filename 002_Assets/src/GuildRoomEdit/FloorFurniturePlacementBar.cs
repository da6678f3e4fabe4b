/*
 * Shows a floor furniture placement as a highlightable bar whose label is the furniture name,
 * filled into a string-table format.
 */
using UnityEngine;

namespace GuildRoomEdit
{
	public class FloorFurniturePlacementBar : HighlightBarBase
	{
		// 画像パス
		public static readonly string kResourcePath = "ui/GuildRoomEdit/FloorFurniturePlacementBar";

		/// <summary>
		/// メタデータ
		/// </summary>
		public class BarMetaData
		{
			public FloorPlaceInfo place_info;	// 配置情報
		}

		[SerializeField]
		UILabel m_name_label;	// 名称ラベル

		BarMetaData	m_meta_data;	// メタデータバックアップ

		/// <summary>
		/// メタデータプロパティ
		/// </summary>
		public override object MetaData
		{
			get{ return m_meta_data; }
			set
			{
				m_meta_data = (BarMetaData)value;
				FurnitureElement data = m_meta_data.place_info.furniture.furniture_element;
				// With no furniture element, the label keeps its previous text.
				if( data != null )
				{
					m_name_label.text = string.Format( StringTable.GetStringTable(StringTable.TableData.kGuildEdit_BeingPlacedName), data.name );
				}
			}
		}
	}
}
