/*
 * Displays one room that can be bought as a list bar. Assigning a BarMetaData to MetaData looks up
 * the room by id in the global room type table. It then fills in the name and housing-level labels
 * and shows the purchased marker only for purchased rooms.
 */
using UnityEngine;

namespace MyRoom {
	public class PurchaseRoomBar : HighlightBarBase {
		[SerializeField]
		UILabel m_name_label = null;
		[SerializeField]
		UILabel m_housing_level_label = null;
		[SerializeField]
		UILabel m_purchased_label = null;

		BarMetaData m_meta_data;

		private void Start() {
			// The purchased text is set once at start; MetaData only toggles its visibility.
			m_purchased_label.text = StringTable.GetStringTable(StringTable.TableData._5254_購入済み);
		}

		public override object MetaData {
			get { return m_meta_data; }
			set {
				// The value must be this class's BarMetaData; other types fail the cast, and null
				// fails on the id access.
				m_meta_data = (BarMetaData)value;
				MyRoomTypeElement room = GlobalResources.instance.myRoomTypeData.Find(m_meta_data.id);
				if (room != null) {
					m_name_label.text = room.type_name;
					string housing_level_text = room.cost_level.ToString();
					if (m_meta_data.is_housing_level_not_enough) {
						// Only the number is wrapped in red colour markup, before it goes into the
						// localized housing-level format.
						housing_level_text = string.Format("[FF0000]{0}[-]", housing_level_text);
					}
					m_housing_level_label.text = string.Format(StringTable.GetStringTable(StringTable.TableData._5216_住宅レベル), housing_level_text);
				}
				// This runs even when the room id is not found, so the marker always follows
				// is_purchased.
				m_purchased_label.gameObject.SetActive(m_meta_data.is_purchased);
			}
		}

		public class BarMetaData {
			public int id;
			public bool is_housing_level_not_enough;
			public bool is_purchased;

			public BarMetaData() {}
			public BarMetaData(int id, bool is_housing_level_not_enough, bool is_purchased) {
				this.id = id;
				this.is_housing_level_not_enough = is_housing_level_not_enough;
				this.is_purchased = is_purchased;
			}
		}
	}
}
