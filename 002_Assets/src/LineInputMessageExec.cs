/*
 * A single-line text-entry dialog. Start fills the four labels from the string table and registers
 * the field and both buttons for cursor focus. Each way of closing reports to m_InputText, with an
 * empty string for cancel or the typed text for confirm, then destroys the panel.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class LineInputMessageExec : UiPanelControl
{

	[SerializeField] UIInput m_Input;
	[SerializeField] UILabel m_TitleLabel;
	[SerializeField] UILabel m_ExpainLabel;
	[SerializeField] UILabel m_DecideButtonLabel;
	[SerializeField] UILabel m_ReturnButtonLabel;
	/// <summary>
	/// Result callback. If it is left null, the panel still closes but the entry is dropped.
	/// </summary>
	public Action<string> m_InputText;


	private void Start()
	{
		m_TitleLabel.text = StringTable.GetStringTable(StringTable.TableData.TERMINOLOGY_NORMAL_83);
		m_ExpainLabel.text = StringTable.GetStringTable(StringTable.TableData.GENERAL_LINE_REMARK_NAME_INPUT);
		m_DecideButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.TERMINOLOGY_NORMAL_3);
		m_ReturnButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.TERMINOLOGY_NORMAL_5);
		// フォーカス設定.
		SetFocus();
	}

	public override void OnChildClick(GameObject component)
	{
		// Children are matched by GameObject name, so clicks on any other child are ignored.
		switch (component.name)
		{
			case "BackButton":
				if (m_InputText != null)
					m_InputText(string.Empty);
				Destroy(gameObject);
				break;
			case "SpeechButton":
				if (m_InputText != null)
					m_InputText(m_Input.text);
				Destroy(gameObject);
				break;
		}
	}

	public override void OnBackKey()
	{
		if (m_InputText != null)
			m_InputText(string.Empty);
		Destroy(gameObject);
	}

	// フォーカス設定.
	private void SetFocus()
	{
		List<GameObject> focusList = new List<GameObject>();

		focusList.Add(m_Input.gameObject);
		// This expects each button label to be a direct child of its button object.
		focusList.Add(m_DecideButtonLabel.transform.parent.gameObject);
		focusList.Add(m_ReturnButtonLabel.transform.parent.gameObject);

		UIFocusableComponent.CreateAndSetFocus(focusList.ToArray(), UIFocusableComponent.OperationMode.Cursor, gameObject);

	}
}
