/*
 * Runs a text-entry window that reports its outcome once through the inputResult callback and then
 * destroys itself. The creator instantiates the prefab, sets the callback and the four texts.
 * Awake fills the fixed texts, records the default input text and builds cursor focus over the
 * input and both buttons. OK passes true with the filtered text; Cancel and the back key pass
 * false with an empty string; all three end in DestroyImmediate.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class FriendInputExec : UiPanelControl
{
	[SerializeField]
	private UILabel m_TitleLabel = null;

	[SerializeField]
	private UILabel m_DispLabel = null;

	[SerializeField]
	private UILabel m_Label = null;

	[SerializeField]
	private UILabel m_Message = null;

	[SerializeField]
	private UILabel m_OkButtonLable = null;

	[SerializeField]
	private UILabel m_CancelButtonLabel = null;

	[SerializeField]
	private InputCheck m_Input = null;

	private string defText;

	public Action<bool, string> inputResult;

	private UIFocusableComponent m_FocusCom;

	public static FriendInputExec Create(Action<bool, string> result, string title, string dispText1, string dispText2, string buttonText)
	{
		GameObject gameObject = CommonApiBase.CreateUi("UI Root (2D)", "ui/FriendWindow/FriendInputWindow");
		FriendInputExec component = gameObject.GetComponent<FriendInputExec>();
		component.inputResult = result;
		component.SetWindow(title, dispText1, dispText2, buttonText);
		return component;
	}

	protected override void Awake()
	{
		base.Awake();
		this.m_CancelButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.COM_CANCEL);
		this.m_Input.label.text = StringTable.GetStringTable(StringTable.TableData.FRIEND_INPUT_DEFTEXT);
		this.m_Input.text = StringTable.GetStringTable(StringTable.TableData.FRIEND_INPUT_DEFTEXT);
		// defText is remembered so OK can tell whether the user typed anything; the same table
		// string goes into both the label and the text.
		this.defText = this.m_Input.text;
		this.m_Input.m_placeholderText = StringTable.GetStringTable(StringTable.TableData.INPUTPANEL_NAME);
		this.SetFocus();
	}

	public override void OnChildClick(GameObject component)
	{
		base.StartCoroutine(this.OnClickTask(component));
	}

	private IEnumerator OnClickTask(GameObject component)
	{
		string buttonName = component.name;
		if (buttonName != null)
		{
			if (!(buttonName == "CancelButton"))
			{
				if (buttonName == "OkButton")
				{
					// Untouched default text is sent as an empty string rather than as the prompt.
					if (this.m_Input.text == this.defText)
					{
						this.m_Input.text = string.Empty;
					}
					if (this.inputResult != null)
					{
						// The text goes through wordNGChatData.changeString before reaching the
						// callback, so callers receive the returned string, not the raw input.
						string arg = GlobalResources.instance.wordNGChatData.changeString(this.m_Input.text);
						this.inputResult(true, arg);
					}
					UnityEngine.Object.DestroyImmediate(base.gameObject, true);
				}
			}
			else
			{
				if (this.inputResult != null)
				{
					this.inputResult(false, string.Empty);
				}
				UnityEngine.Object.DestroyImmediate(base.gameObject, true);
			}
		}
		// The coroutine never yields before this point, so the click is fully handled within the
		// StartCoroutine call itself.
		yield break;
	}

	public void SetWindow(string title, string dispText1, string dispText2, string buttonText)
	{
		this.m_TitleLabel.text = title;
		this.m_DispLabel.text = dispText1;
		this.m_Label.text = dispText2;
		this.m_OkButtonLable.text = buttonText;
	}

	public override void OnBackKey()
	{
		if (this.inputResult != null)
		{
			this.inputResult(false, string.Empty);
		}
		UnityEngine.Object.DestroyImmediate(base.gameObject, true);
	}

	private void SetFocus()
	{
		this.m_FocusCom = UIFocusableComponent.CreateAndSetFocus(this.GetFocusObjList().ToArray(), UIFocusableComponent.OperationMode.Cursor, base.gameObject);
	}

	/// <summary>
	/// Order is input field, OK button, Cancel button; each button is taken as the parent object of
	/// its label.
	/// </summary>
	public List<GameObject> GetFocusObjList()
	{
		List<GameObject> list = new List<GameObject>();
		list.Add(this.m_Input.gameObject);
		list.Add(this.m_OkButtonLable.transform.parent.gameObject);
		list.Add(this.m_CancelButtonLabel.transform.parent.gameObject);
		return list;
	}
}
