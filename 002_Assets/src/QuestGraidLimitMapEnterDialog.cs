/*
 * Builds a yes/no dialog from a prefab that shows an extra second message below the first. It
 * wires the caller's bool callback into the inherited yes_noFlag field.
 */
using UnityEngine;

public class QuestGraidLimitMapEnterDialog : YesNoExec
{
	[SerializeField]
	private UILabel m_Message2Label;

	public static QuestGraidLimitMapEnterDialog Create(System.Action<bool> result, string title, string message, string message2)
	{
		// Uses the string-table OK and Cancel texts as the button labels.
		return Create(result, title, message, message2, StringTable.GetStringTable(StringTable.TableData.COM_BUTTON_OK), StringTable.GetStringTable(StringTable.TableData.COM_BUTTON_CANCEL));
	}

	public static QuestGraidLimitMapEnterDialog Create(System.Action<bool> result, string title, string message, string message2, string yesLabel, string noLabel)
	{
		// Instantiates the dialog prefab under the UI root and takes its own component from the
		// new object.
		QuestGraidLimitMapEnterDialog questGraidLimitMapEnterDialog = CommonApiBase.CreateUi(GameConstants.UI_ROOT_PATH, "ui/QuestWindow/QuestGraidLimitMapEnterDialog").GetComponent<QuestGraidLimitMapEnterDialog>();
		questGraidLimitMapEnterDialog.SetLabel(title, message, message2, yesLabel, noLabel);
		questGraidLimitMapEnterDialog.yes_noFlag = result;
		return questGraidLimitMapEnterDialog;
	}

	public void SetLabel(string title, string message, string message2, string yesLabel, string noLabel)
	{
		SetLabel(title, message, yesLabel, noLabel);
		// Runs after the inherited four-argument SetLabel, so that call fills title, message and
		// buttons first.
		m_Message2Label.text = message2;
	}
}
