/*
 * Shows a yellow notice for a party experience mode change, filling the shared PARTY_EXP_MESSAGE
 * format string with the menu label for the given mode and passing it to
 * UGUI.InformTextWindow.ShowText.
 */
using UnityEngine;

public class PartyMessage : MonoBehaviour {

	/// <summary>
	/// Experience-sharing modes; each one picks its own DETAIL_MENU label below.
	/// </summary>
	public enum PartyExpMode
	{
		INDIVIDUAL,
		FAIR,
		LEVEL_SYNC,
	}

	public static void ShowChangePartyTypeMessage(PartyExpMode patyExpMode)
	{
		// A value outside the three named modes reaches default and shows nothing.
		switch (patyExpMode)
		{
			case PartyExpMode.INDIVIDUAL:
				UGUI.InformTextWindow.ShowText(
					string.Format(
						StringTable.GetStringTable(StringTable.TableData.PARTY_EXP_MESSAGE),
						StringTable.GetStringTable(StringTable.TableData.DETAIL_MENU_INDIVIDUAL))
					,true, Color.yellow);
				break;
			case PartyExpMode.FAIR:
				UGUI.InformTextWindow.ShowText(
					string.Format(
						StringTable.GetStringTable(StringTable.TableData.PARTY_EXP_MESSAGE),
						StringTable.GetStringTable(StringTable.TableData.DETAIL_MENU_FAIR))
					,true, Color.yellow);
				break;
			case PartyExpMode.LEVEL_SYNC:
				UGUI.InformTextWindow.ShowText(
					string.Format(
						StringTable.GetStringTable(StringTable.TableData.PARTY_EXP_MESSAGE),
						StringTable.GetStringTable(StringTable.TableData.DETAIL_MENU_SYNC))
					,true, Color.yellow);
				break;
			default:
				break;
		}
	}


}
