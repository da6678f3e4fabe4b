/*
 * Displays one rentable facility as a highlightable list row. Assigning MetaData stores the
 * facility, writes its name to the label and sets the rank icons from the level that its
 * experience reaches in the level-up table.
 */
using UnityEngine;

namespace GuildRoom
{
	public class RentalBar : HighlightBarBase
	{
		public static readonly string kResourcePath = "ui/GuildRoom/RentalBar";

		//========================変数=========================

		[SerializeField] UILabel				m_name_label;
		[SerializeField] RankIconManager		m_icons_root;

		BarMetaData								m_meta_data;

		//========================クラス=========================

		public class BarMetaData
		{
			public Facility		facility_info;
		}

		//========================プロパティ=========================

		public override object MetaData
		{

			set
			{
				m_meta_data						= (BarMetaData)value;

				var facility_element			= m_meta_data.facility_info.facility_element;

				if (facility_element != null)
				{
					m_name_label.text			= facility_element.name;

					var f_lvd					=
					facility_element.GetLevelUpTableInExp(m_meta_data.facility_info.exp);

					// Without a matching level for this experience, the rank icons keep whatever
					// they showed before.
					if (f_lvd != null) { m_icons_root.SetRank(f_lvd.level); }
				}
			}

			get
			{
				return m_meta_data;
			}
		}
	}
}
