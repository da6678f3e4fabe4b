/*
 * Shows one time-shortening item as a list row: assigning MetaData looks up the item number in the
 * global item data and fills the name label and icon.
 */
using UnityEngine;
using UnityEngine.UI;


namespace GuildRoom
{
	public class ShorteningItemBar : BarBase
	{
		public class BarMetaData
		{
			public int item_no;
		}

		[SerializeField]
		private UILabel m_name_label;
		[SerializeField]
		private UISprite m_icon_sprite;

		BarMetaData m_meta_data;

		public override object MetaData
		{
			set
			{
				m_meta_data = (BarMetaData)value;
				ItemElement element = GlobalResources.instance.itemData.find(m_meta_data.item_no);
				// An item number with no entry leaves the label and icon unchanged.
				if(element != null)
				{
					//名前とアイコンを設定
					m_name_label.text = element.jpName;
					m_icon_sprite.spriteName = element.iconPath;
				}
			}
			get
			{
				return m_meta_data;
			}
		}
	}
}
