
/*
 * Sends a rescue request to world fixed chat as a command code and the set field number, e.g. "101
 * 5" with the default code and field 5.
 */
namespace WvWMenu {
	public class RescueCommandManager : IRescueCommandManager {
		private int m_field_no;

		public int field_no {
			set { m_field_no = value; }
		}

		public void Remark() {
			string remark_command = "101";
			ConstElement const_element = GlobalResources.instance.constData.Find(GameConstants.WVW_RESCUE_COMMAND_NO);
			if (const_element != null) {
				remark_command = const_element.value[0];
			}

			CommonApi.ChatSay(ChatType.WVWFIXED, string.Format("{0} {1}", remark_command, m_field_no));
		}
	}
}
