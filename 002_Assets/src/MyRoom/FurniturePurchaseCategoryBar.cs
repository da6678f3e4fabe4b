/*
 * Shows a furniture shop category bar. Assigning its metadata casts it to bar metadata, looks the
 * category id up in the global shop category data and shows that category's name.
 */
using UnityEngine;
using GuildRoom;

namespace MyRoom
{
	public class FurniturePurchaseCategoryBar : FurnitureCategoryBar
	{
		[SerializeField] private UILabel m_name_label = null;
		private FurnitureCategoryBar.BarMetaData m_meta_data = null;

		public override object MetaData
		{
			get
			{
				return m_meta_data;
			}
			set
			{
				m_meta_data = (FurnitureCategoryBar.BarMetaData)value;

				MyRoomShopItemCategoryElement category =
					GlobalResources.instance.myRoomShopItemCategoryData.Find( m_meta_data.category_id );

				if ( category != null )
				{
					m_name_label.text = category.name;
				}
			}
		}
	}
}
