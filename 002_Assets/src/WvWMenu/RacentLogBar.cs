/*
 * A list bar that shows one log message. Setting MetaData fills the label and computes the bar
 * height from the label's size and scale.
 */
using UnityEngine;

namespace WvWMenu
{
    public class RacentLogBar : DynamicSizeBar {
		[SerializeField]
		private UILabel m_message_label;

		private BarMetaData m_meta_data;

		private float m_height;

		public class BarMetaData {
			public string message;

			public BarMetaData() {
			}

			public BarMetaData(string message) {
				this.message = message;
			}
		}

		public override object MetaData {
			get {
				return m_meta_data;
			}

			set {
				m_meta_data = (BarMetaData)value;

				m_message_label.text = m_meta_data.message;
				
				// Text height plus 4 units of padding. Example: relative height 2 at scale 20
				// gives 44.
				m_height = m_message_label.relativeSize.y * m_message_label.transform.localScale.y + 4;
			}
		}

		public override float height
		{
			get { return m_height; }
		}
	}
}
