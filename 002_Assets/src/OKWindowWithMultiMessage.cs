/*
 * Shows a window with a title, several message lines and one OK button, and runs an optional
 * callback when it closes. The full Create builds it under a given parent from a resource path,
 * fills the lines, title and button text, and stores the callback. The short overload uses a fixed
 * prefab, the object found at the UI root path as parent, one message line and the standard OK
 * text. Clicking the OK button and pressing the back key both end in OnBackKey.
 */
using System;
using UnityEngine;

public class OKWindowWithMultiMessage : UiPanelControl
{
	[SerializeField]
	private UILabel m_title_label;

	[SerializeField]
	private UILabel[] m_message_labels;

	[SerializeField]
	private UILabel m_ok_button_label;

	private UIFocusableComponent m_focus;

	private Action m_call_back;

	public string title_label_text
	{
		set
		{
			m_title_label.text = value;
		}
	}

	public string ok_button_label_text
	{
		set
		{
			m_ok_button_label.text = value;
		}
	}

	public Action call_back
	{
		set
		{
			m_call_back = value;
		}
	}

	public static OKWindowWithMultiMessage Create(Action dst, string resource_path, GameObject parent, string title_text, string[] message_texts, string ok_text)
	{
		OKWindowWithMultiMessage oKWindowWithMultiMessage = CommonApiBase.CreateUi(parent, GameConstants.UI_ROOT_PATH, resource_path, true).GetComponent<OKWindowWithMultiMessage>();
		// Texts beyond the number of labels are ignored by SetMessageLabelText. If there are fewer
		// texts than labels, the remaining labels keep their prefab text.
		for (int num = message_texts.Length - 1; num >= 0; num--)
		{
			oKWindowWithMultiMessage.SetMessageLabelText(num, message_texts[num]);
		}
		oKWindowWithMultiMessage.title_label_text = title_text;
		// This overrides the default OK text set in Awake.
		oKWindowWithMultiMessage.ok_button_label_text = ok_text;
		oKWindowWithMultiMessage.call_back = dst;
		return oKWindowWithMultiMessage;
	}

	public static OKWindowWithMultiMessage Create(Action dst, string title_text, string message_text)
	{
		return Create(dst, "ui/GuildRoom/OKWindow2", GameObject.Find(GameConstants.UI_ROOT_PATH), title_text, new string[1]
		{
			message_text
		}, StringTable.GetStringTable(StringTable.TableData.Ok));
	}

	protected override void Awake()
	{
		base.Awake();
		m_ok_button_label.text = StringTable.GetStringTable(StringTable.TableData.Ok);
	}

	private void Start()
	{
		// The button gets its click forwarder in Start, and the forwarder is pointed at this panel
		// through panelControll.
		m_ok_button_label.transform.parent.gameObject.AddComponent<UiComponentControl>().panelControll = this;
		UpdateFocusObjects();
	}

	public void SetMessageLabelText(int index, string text)
	{
		if (m_message_labels.Length <= index)
		{
			return;
		}
		m_message_labels[index].text = text;
	}

	public override void OnChildClick(GameObject component)
	{
		if (component == m_ok_button_label.transform.parent.gameObject)
		{
			OnBackKey();
		}
	}

	public override void OnBackKey()
	{
		if (m_call_back != null)
		{
			m_call_back();
		}
		UnityEngine.Object.Destroy(base.gameObject);
	}

	private void UpdateFocusObjects()
	{
		GameObject[] fo = new GameObject[1]
		{
			m_ok_button_label.transform.parent.gameObject
		};
		// Any earlier focus object is destroyed before a new one is made, so repeated calls leave
		// only one.
		if (m_focus != null)
		{
			UnityEngine.Object.DestroyImmediate(m_focus.gameObject);
		}
		m_focus = UIFocusableComponent.CreateAndSetFocus(fo, UIFocusableComponent.OperationMode.Cursor, base.gameObject);
	}
}
