using UnityEngine;

namespace WvWMenu
{
    /// <summary>
    /// A highlightable list bar for one simple command. Setting MetaData stores the index and name
    /// and shows them in two labels; SimpleCommandWindow passes the index to the command manager.
    /// </summary>
    public class SimpleCommandBar : HighlightBarBase {

		[SerializeField]
		private UILabel m_index_label;

		[SerializeField]
		private UILabel m_name_label;

		public class BarMetaData {
			public int index;

			public string name;

			public BarMetaData() {
			}

			public BarMetaData(int index, string name) {
				this.index = index;
				this.name = name;
			}
		}

		private BarMetaData m_meta_data;

		public override object MetaData {
			get {
				return m_meta_data;
			}

			set {
				m_meta_data = (BarMetaData)value;

				m_index_label.text = m_meta_data.index.ToString();
				m_name_label.text = m_meta_data.name;
			}
		}
	}
}
