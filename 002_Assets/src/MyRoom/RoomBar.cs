/*
 * Displays a room as a list bar with its type name. The marker label is enabled only when the
 * metadata says the room is in use.
 */
using UnityEngine;

namespace MyRoom {
	public class RoomBar : BarBase {
		[SerializeField]
		UILabel m_name_label = null;
		[SerializeField]
		UILabel m_e_label = null;

		BarMetaData m_meta_data;

		public override object MetaData {
			get { return m_meta_data; }
			set {
				m_meta_data = (BarMetaData)value;
				MyRoomTypeElement room = GlobalResources.instance.myRoomTypeData.Find(m_meta_data.id);
				if (room != null) {
					m_name_label.text = room.type_name;
				}
				// This is set whether or not the lookup succeeds, so the marker follows is_using
				// even for unknown ids.
				m_e_label.enabled = m_meta_data.is_using;
			}
		}

		public class BarMetaData {
			public int id;
			public bool is_using;

			public BarMetaData() {}
			public BarMetaData(int id, bool is_using) {
				this.id = id;
				this.is_using = is_using;
			}
		}
	}
}
