/*
 * Supplies the world-range variant of the simple command list: its range label, the world fixed
 * chat type, its wordings ID and the confirmation dialog text.
 */
namespace WvWMenu
{
    public class InWorldSimpleCommandListAcquisition : SimpleCommandListAcquisition {
		protected override string GetName() {
			return StringTable.GetStringTable(StringTable.TableData.WVWMENU_COMMAND_RANGE_WORLD);
		}

		protected override ChatType GetChatType() {
			return ChatType.WVWFIXED;
		}

		protected override string GetWordingsID() {
			return "WvWFixedChat";
		}

		protected override string GetDialogMessage() {
			return StringTable.GetStringTable(StringTable.TableData.WVWMENU_COMMAND_DIALOG_MESSAGE);
		}
	}
}
