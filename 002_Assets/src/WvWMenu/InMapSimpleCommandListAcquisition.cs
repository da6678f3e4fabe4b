/*
 * Supplies the area-range variant of the simple command list: its range label, the area fixed chat
 * type, its wordings ID and the confirmation dialog text.
 */
namespace WvWMenu
{
    public class InMapSimpleCommandListAcquisition : SimpleCommandListAcquisition {
		protected override string GetName() {
			return StringTable.GetStringTable(StringTable.TableData.WVWMENU_COMMAND_RANGE_AREA);
		}

		protected override ChatType GetChatType() {
			return ChatType.WVWFIXED_AREA;
		}

		protected override string GetWordingsID() {
			return "WvWAreaFixedChat";
		}

		protected override string GetDialogMessage() {
			return StringTable.GetStringTable(StringTable.TableData.WVWMENU_COMMAND_DIALOG_MESSAGE_AREA);
		}
	}
}
