/*
 * Purchasable furniture row. Assigning MetaData looks up the shop entry by id, formats its price
 * through a string table and takes the name from its item.
 */
namespace MyRoom {
	public class FurnitureBuyBar : HighlightBarBase {
		public class BarMetaData {
			public int id;
			
			public BarMetaData() {
			}
			
			public BarMetaData(
				int id
			) {
				this.id = id;
			}
		}
		
		[UnityEngine.SerializeField]
		private UILabel m_name_label = null;
		
		[UnityEngine.SerializeField]
		private UILabel m_price_label = null;
		private BarMetaData m_meta_data = null;
		
		public override object MetaData {
			get {
				return this.m_meta_data;
			}
			
			set {
				// An unknown shop id leaves both labels with their earlier text. The name label
				// also keeps its text when the entry has no item element.
				this.m_meta_data = (BarMetaData)value;
				MyRoomShopItemElement shop_item_element = GlobalResources.instance.myRoomShopItemData.Find(this.m_meta_data.id);
				if(shop_item_element != null) {
					this.m_price_label.text = string.Format(StringTable.GetStringTable(StringTable.TableData.candidate_furnitureNamePrice), shop_item_element.purchase_price);
					ItemElement item_element = shop_item_element.item_element;
					if(item_element != null) {
						this.m_name_label.text = item_element.jpName;
					}
				}
			}
		}
	}
}
