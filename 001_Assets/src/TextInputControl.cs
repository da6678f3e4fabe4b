/*
 * Dialog panel that shows a title, message and prefilled text field, then passes the typed text on
 * Enter, or null on Cancel, to a callback and destroys itself.
 */
using UnityEngine;
using System;

public class TextInputControl : UiPanelControl
{
	[HideInInspector]
	public Action<string> action;
	public string message = string.Empty;
	public string title = string.Empty;
	public string inputText = string.Empty;

	/// <summary>
	/// Fields are copied into the labels only here, so they must be set before Start runs.
	/// </summary>
	private void Start()
	{
		transform.Find("Message").gameObject.GetComponentInChildren<UILabel>().text = message;
		transform.Find("Title").gameObject.GetComponentInChildren<UILabel>().text = title;
		gameObject.GetComponentInChildren<UIInput>().text = inputText ?? string.Empty;
	}

	public override void OnChildClick(GameObject component)
	{
		switch (component.name)
		{
		case "Enter":
			if (action != null)
			{
				action(GetComponentInChildren<UIInput>().text);
			}
			DestroyImmediate(gameObject, true);
			break;
		case "Cancel":
			if (action != null)
			{
				// Null lets the callback tell a cancel apart from an empty entry.
				action(null);
			}
			DestroyImmediate(gameObject, true);
			break;
		}
	}
}
