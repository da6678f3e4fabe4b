/*
 * Category bar for the furniture-creation menu: assigning metadata stores it and shows the
 * matching recipe category's name.
 */
using UnityEngine;

namespace MyRoom
{
	public class FurnitureCreateCategoryBar : FurnitureCategoryBar
	{
		[SerializeField]
		private UILabel m_name_label;

		private FurnitureCategoryBar.BarMetaData m_meta_data;

		public override object MetaData
		{
			get
			{
				return m_meta_data;
			}
			set
			{
				m_meta_data = (FurnitureCategoryBar.BarMetaData)value;
			
				// An unknown category id leaves the label's previous text unchanged.
				var data = GlobalResources.instance.myRoomRecipeCategoryData.Find( m_meta_data.category_id );
				if( data != null )
				{
					m_name_label.text = data.name;
				}
			}
		}
	}
}
