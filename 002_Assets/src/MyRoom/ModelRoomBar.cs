/*
 * A highlight bar whose label shows the name of the field whose number is passed in as
 * BarMetaData.
 */
using UnityEngine;
using GuildRoom;

namespace MyRoom
{
	public class ModelRoomBar : HighlightBarBase
	{
		[SerializeField] private UILabel m_name_label = null;
		private BarMetaData m_meta_data = null;

		public override object MetaData
		{
			get
			{
				return m_meta_data;
			}
			// Any other type throws on the cast, and null throws when field_no is read; if no
			// field matches, the label keeps its previous text.
			set
			{
				m_meta_data = (BarMetaData)value;

				FieldElement @field = GlobalResources.instance.fieldData.find( m_meta_data.field_no );
				if ( @field != null )
				{
					m_name_label.text = @field.field_jname;
				}
			}
		}

		public class BarMetaData
		{
			public int field_no;

			public BarMetaData() {}
			public BarMetaData( int field_no )
			{
				this.field_no = field_no;
			}
		}
	}
}
