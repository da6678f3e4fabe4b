/*
 * Displays one recipe material line: the item name with the required count, and the delivered
 * count. Both labels turn red until enough has been delivered.
 */
using UnityEngine;

namespace MyRoom {
	public class RecipeMaterialBar : BarBase {
		[SerializeField]
		UILabel m_material_label = null;
		[SerializeField]
		UILabel m_deliver_count_label = null;

		BarMetaData m_meta_data;

		public override object MetaData {
			get { return m_meta_data; }
			set {
				m_meta_data = (BarMetaData)value;
				ItemElement item = GlobalResources.instance.itemData.find(m_meta_data.item_id);
				m_material_label.text = string.Format(StringTable.GetStringTable(StringTable.TableData._5186_素材名数), item.jpName, m_meta_data.need_count);
				m_deliver_count_label.text = m_meta_data.deliver_count.ToString();

				// Both labels share one colour, so the name and the count are always tinted
				// together.
				Color color = m_meta_data.is_ok ? Color.white : Color.red;
				m_deliver_count_label.color = color;
				m_material_label.color = color;
			}
		}

		public class BarMetaData {
			public int item_id;
			public int need_count;
			public int deliver_count;

			public BarMetaData() {}
			/// <summary>
			/// The item_amount argument becomes need_count.
			/// </summary>
			public BarMetaData(int item_id, int item_amount, int deliver_count) {
				this.item_id = item_id;
				this.need_count = item_amount;
				this.deliver_count = deliver_count;
			}

			public bool is_ok {
				// For example, need 3 and delivered 2 gives false and red labels, while delivered
				// 3 or more gives true and white labels.
				get { return need_count <= deliver_count; }
			}
		}
	}
}
