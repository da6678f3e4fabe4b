/*
 * Two-page terms window that opens on the text given by SetMsgLabel, while pageText holds the
 * pages it switches between. From page 0 the No button shows page 1 and the Yes button closes;
 * from page 1 Yes returns to page 0 and No closes. Page switches report false to the callback,
 * while closing reports true and destroys the window.
 */
using System;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class TermViewWindow : UGUI.UIPanel
{
	[SerializeField]
	private Text m_TitleLabel;

	[SerializeField]
	private Text m_YesButtonLabel;

	[SerializeField]
	private Text m_NoButtonLabel;

	[SerializeField]
	private Button m_YesButton;

	[SerializeField]
	private Button m_NoButton;

	[SerializeField]
	private Text m_Msg;

	[SerializeField]
	private ScrollRect m_Scroll;

	private Action<bool> action;

	private byte currentPage = 0;

	public string[] pageText = new string[2];

	public static TermViewWindow Create(Action<bool> buttonAction)
	{
		TermViewWindow obj = UGUI.UIUtil.CreatePanelUI<TermViewWindow>("UGUI/TermWindow/TermWindow", UGUI.CanvasManager.Layer.Dialog);
		obj.action = buttonAction;
		return obj;
	}

	private void Awake()
	{
		m_YesButton.onClick.AddListener(OnClickYes);
		m_NoButton.onClick.AddListener(OnClickNo);
	}

	private void OnClickYes()
	{
		if (currentPage == 0)
		{
			Close(true);
			return;
		}
		m_YesButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.OK);
		m_NoButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.CLOSE);
		currentPage ^= 1;
		m_Msg.text = pageText[0];
		// Scrolls back to the top of the newly shown page.
		m_Scroll.verticalNormalizedPosition = 1f;
		action(false);
	}

	private void OnClickNo()
	{
		if (currentPage == 0)
		{
			m_YesButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.CANCEL);
			m_NoButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.OK);
			currentPage ^= 1;
			m_Msg.text = pageText[1];
			m_Scroll.verticalNormalizedPosition = 1f;
			action(false);
		}
		else
		{
			Close(true);
		}
	}

	public override bool OnBackKey()
	{
		// The back key closes as a button does, reporting true.
		Close(true);
		return true;
	}

	public override void SelectFirstObject()
	{
		m_YesButton.Select();
	}

	public override void SelectCancelObject()
	{
		m_NoButton.Select();
	}

	private void Close(bool actionParam)
	{
		// The callback runs before the object is destroyed.
		action(actionParam);
		UnityEngine.Object.Destroy(base.gameObject);
	}

	public void SetMsgLabel(string title, string msg)
	{
		m_TitleLabel.text = title;
		m_Msg.text = msg;
	}

	public void SetButtonLabel(string yesButtonStr, string noButtonStr)
	{
		m_YesButtonLabel.text = yesButtonStr;
		m_NoButtonLabel.text = noButtonStr;
	}
}
