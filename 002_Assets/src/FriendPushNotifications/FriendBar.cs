/*
 * List bar for one friend in the push-notification picker. Assigning MetaData fills the name,
 * level and ID labels, and selection toggles the numbered indent.
 */
using UnityEngine;

namespace FriendPushNotifications {
public class FriendBar : HighlightBarBase {

	/// <summary>
	/// index is the 1-based position in the selection order, which the selection command rewrites.
	/// </summary>
	public class BarMetaData {
        public string name;
        public int level;
        public int id;
        public int index;
	}

	[SerializeField] private UILabel       m_name_label;
    [SerializeField] private UILabel       m_level_label;
    [SerializeField] private UILabel       m_id_label;
    [SerializeField] private BarNameIndent m_indent;

    private BarMetaData m_meta_data;

    protected BarNameIndent indent {
		get { return m_indent; }
	}

	protected BarMetaData meta_data {
		get { return m_meta_data; }
	}

	#region property
	public override object MetaData {
		get { return m_meta_data; }
		set {
			// The value must be a BarMetaData; any other type makes the cast throw.
			m_meta_data = (BarMetaData)value;

			m_name_label.text = m_meta_data.name;
			m_level_label.text = string.Format( StringTable.GetStringTable(StringTable.TableData.PUSH_NOTIFICATIONS_WINDOW_LEVEL), m_meta_data.level );
			m_id_label.text = string.Format( StringTable.GetStringTable( StringTable.TableData.PUSH_NOTIFICATIONS_WINDOW_ID ), m_meta_data.id );
			// The index text is set even for unselected bars, but stays hidden until selection
			// enables the indent.
			m_indent.SetIndexText( m_meta_data.index );
		}
	}

	public override bool IsSelected {
		get { return base.IsSelected; }
		set {
			base.IsSelected = value;

			// Selecting shows the order number and indents the bar; deselecting hides it again.
			m_indent.SetIndentEnabled( value );
		}
	}
	#endregion
}

}
