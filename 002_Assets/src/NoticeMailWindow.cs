/*
 * Shows one notice mail in a popup: sender, subject and body, plus a note about an appended item
 * and the receive time when those apply. Create builds the window from its prefab and passes the
 * mail and a result callback to SetInfo, while Awake fills the fixed captions and sets up cursor
 * focus. Opening an unread mail sends a read request and sets m_UnreadFlag, so closing by button
 * or back key reports InfoUpdate instead of Back. Deleting asks for confirmation, runs the server
 * delete in a coroutine and reports Update once the user acknowledges success.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class NoticeMailWindow : UiPanelControl
{

	[SerializeField]
	private UILabel m_TitleLabel;

	[SerializeField]
	private UILabel m_CloseButtonLabel;

	[SerializeField]
	private UILabel m_AddressTextLabel;

	[SerializeField]
	private UILabel m_SubjectTextLabel;

	[SerializeField]
	protected UILabel m_DeleteButtontLabel;

	[SerializeField]
	protected UILabel m_AddressLabel;

	[SerializeField]
	protected UILabel m_SubjectLabel;

	[SerializeField]
	private ItemDescPanel m_DescPanel;

	protected MailInfo m_MailInfo;

	protected Action<MailMenuWindow.Result> m_Result;

	/// <summary>
	/// Set only in SetInfo when the mail was unread, so closing tells the caller to refresh read
	/// state.
	/// </summary>
	protected bool m_UnreadFlag;

	protected UIFocusableComponent m_FocusCom;

	public static NoticeMailWindow Create(Action<MailMenuWindow.Result> res, MailInfo info)
	{
		GameObject gameObject = CommonApiBase.CreateUi("UI Root (2D)", "ui/MailWindow/NoticeMailWindow");
		NoticeMailWindow noticeMailWindow = gameObject.GetComponent<NoticeMailWindow>();
		noticeMailWindow.SetInfo(res, info);
		return noticeMailWindow;
	}

	protected override void Awake()
	{
		base.Awake();
		m_TitleLabel.text = StringTable.GetStringTable(StringTable.TableData.MAIL_M20_TITLE);
		m_DeleteButtontLabel.text = StringTable.GetStringTable(StringTable.TableData.MAIL_M20_BUTTON_DELETE);
		m_CloseButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.MAIL_M20_BUTTON_CLOSE);
		m_AddressTextLabel.text = StringTable.GetStringTable(StringTable.TableData.MAIL_M20_LABEL_SENDER);
		m_SubjectTextLabel.text = StringTable.GetStringTable(StringTable.TableData.MAIL_M20_LABEL_SUBJECT);
		SetFocus();
	}

	protected virtual void SetInfo(Action<MailMenuWindow.Result> res, MailInfo info)
	{
		this.transform.SetLocalPosZ(0f);
		m_Result = res;
		m_MailInfo = info;
		m_AddressLabel.text = m_MailInfo.player_name;
		m_SubjectLabel.text = m_MailInfo.title;
		m_DescPanel.DescText = m_MailInfo.messsage;
		// Collects the optional footer lines; it stays empty when neither condition below holds,
		// and the body is then left as the raw message.
		string text = string.Empty;
		// The append note needs an item number and a non-positive appended count; for example
		// src_append_item_no 5 with appended_item_count 0 adds a line naming item 5.
		if (info.src_append_item_no > 0 && info.appended_item_count <= 0)
		{
			ItemElement itemElement = GlobalResources.instance.itemData.find(info.src_append_item_no);
			text = text + "\n" + string.Format(StringTable.GetStringTable(StringTable.TableData.MAIL_M20_TEXT_APPENDITEM), itemElement.jpName) + "\n";
		}
		// A default DateTime has zero ticks, so a mail without a creation time gets no
		// receive-time line; otherwise the time is printed as year/month/day hours:minutes.
		if (info.create_time.Ticks > 0)
		{
			text = text + "\n" + StringTable.GetStringTable(StringTable.TableData.MAIL_M20_TEXT_RECEIEVETIME) + "\n " + info.create_time.ToString("yyyy/MM/dd HH:mm") + "\n";
		}
		if (text != string.Empty)
		{
			ItemDescPanel descPanel = m_DescPanel;
			descPanel.DescText = descPanel.DescText + "\n\n" + text;
		}
		if (!m_MailInfo.is_already_read)
		{
			m_UnreadFlag = true;
			// The empty callback means nothing here waits for or checks this request; the window
			// is already filled before it is sent.
			CommonApi.MailGainItemStart(delegate
			{
			}, m_MailInfo.group, m_MailInfo.mail_no, default(bool?), true);
		}
	}

	protected void DeleteExec()
	{
		YesNoExec.Create(delegate(bool res)
		{
			if (res)
			{
				StartCoroutine(DeleteTask());
			}
		}, StringTable.GetStringTable(StringTable.TableData.MAIL_M14_EXEC_TITLE), StringTable.GetStringTable(StringTable.TableData.MAIL_M14_EXEC_MESSAGE));
	}

	private System.Collections.IEnumerator DeleteTask()
	{
		CommonUtilBase.CreateConnectDialog();
		ServerApiResult s_res = ServerApiResult.OTHER;
		// The callback stores the server result, and the coroutine resumes only after the request
		// coroutine finishes, so s_res holds the final value below.
		yield return CommonApi.MailDeleteStart(delegate(ServerApiResult res)
		{
			s_res = res;
		}, m_MailInfo.group, m_MailInfo.mail_no);
		CommonUtilBase.DeleteConnectDialog();
		// The window is hidden while the result popup is shown; on failure it is reactivated when
		// that popup is dismissed.
		CommonUtilBase.SetActiveRecursively(base.gameObject, false);
		if (s_res == ServerApiResult.GAMEAPIRESULT_OK)
		{
			OkWindowExec.Create(delegate
			{
				// The caller is told to refresh, and the window is destroyed, only after the
				// completion popup is closed.
				m_Result(MailMenuWindow.Result.Update);
				UnityEngine.Object.Destroy(gameObject);
			}, StringTable.GetStringTable(StringTable.TableData.MAIL_M14_EXEC_COMPLITED_TITLE), StringTable.GetStringTable(StringTable.TableData.MAIL_M14_EXEC_COMPLITED));
		}
		else
		{
			OkWindowExec.Create(delegate
			{
				CommonUtilBase.SetActiveRecursively(base.gameObject, true);
			}, StringTable.GetStringTable(StringTable.TableData.MAIL_M14_EXEC_ERROR_TITLE), StringTable.GetStringTable(StringTable.TableData.MAIL_M14_EXEC_ERROR));
		}
	}

	public override void OnChildClick(GameObject component)
	{
		StartCoroutine(OnClickTask(component));
	}

	protected virtual System.Collections.IEnumerator OnClickTask(GameObject component)
	{
		switch (component.name)
		{
		case "DeleteButton":
			DeleteExec();
			break;
		case "CloseButton":
			if (m_UnreadFlag)
			{
				m_Result(MailMenuWindow.Result.InfoUpdate);
			}
			else
			{
				m_Result(MailMenuWindow.Result.Back);
			}
			UnityEngine.Object.Destroy(gameObject);
			break;
		}
		yield return null;
	}

	public override void OnBackKey()
	{
		// While an overlay panel is open, the back key is ignored and this window stays.
		if (OverlayUiPanelControl.isExist)
		{
			return;
		}
		if (m_UnreadFlag)
		{
			m_Result(MailMenuWindow.Result.InfoUpdate);
		}
		else
		{
			m_Result(MailMenuWindow.Result.Back);
		}
		UnityEngine.Object.Destroy(base.gameObject);
	}

	protected void SetFocus()
	{
		m_FocusCom = UIFocusableComponent.CreateAndSetFocus(GetFocusObjList().ToArray(), UIFocusableComponent.OperationMode.Cursor, base.gameObject);
		// Cancel does not close the window; it moves the cursor onto the close button, found as
		// the parent object of its label.
		m_FocusCom.onCancelKeyAction = delegate
		{
			m_FocusCom.SelectObject(m_CloseButtonLabel.transform.parent.gameObject, false);
		};
	}

	/// <summary>
	/// Focus order is the description panel's objects, then Delete, then Close; the buttons are
	/// reached through their labels' parents.
	/// </summary>
	protected virtual List<GameObject> GetFocusObjList()
	{
		List<GameObject> list = new List<GameObject>();
		list.AddRange(m_DescPanel.GetFocusObjList());
		list.Add(m_DeleteButtontLabel.transform.parent.gameObject);
		list.Add(m_CloseButtonLabel.transform.parent.gameObject);
		return list;
	}
}
