/*
 * Shows one mail in a popup and runs the reply, profile/report, protect and delete actions for it.
 * Create instantiates the prefab, which runs Awake and builds cursor focus, and then calls SetInfo
 * to fill the labels and lock buttons for the chosen MailMode. OnChildClick turns each button
 * click into one coroutine, guarded by m_isClickUpdate. Each action ends by reporting a
 * MailMenuWindow.Result to the owner through m_Result and destroying this window, or by
 * reactivating it to take further input.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class FriendMailWindow : UiPanelControl
{
	/// <summary>
	/// Friend and Guild modes allow protection and mark unread mail on opening; Transmission and
	/// GuildTransmission hide protection and use is_conserve/is_failed to choose the reply and
	/// delete behaviour.
	/// </summary>
	public enum MailMode
	{
		Friend = 0,
		Transmission = 1,
		Guild = 2,
		GuildTransmission = 3
	}

	[SerializeField]
	protected UILabel m_TitleLabel;

	[SerializeField]
	protected UILabel m_ReplyButtonLabel;

	[SerializeField]
	protected UILabel m_ProtectionButtonLabel;

	[SerializeField]
	protected UILabel m_DeleteButtontLabel;

	[SerializeField]
	protected UILabel m_CloseButtonLabel;

	[SerializeField]
	protected UILabel m_AddressTextLabel;

	[SerializeField]
	protected UILabel m_SubjectTextLabel;

	[SerializeField]
	protected GameObject m_AddressButton;

	[SerializeField]
	protected UILabel m_SubjectLabel;

	[SerializeField]
	protected GameObject m_ReplyButtonObj;

	[SerializeField]
	protected GameObject m_DeleteButtontObj;

	[SerializeField]
	protected UISprite m_DeleteButtontBack;

	[SerializeField]
	protected GameObject m_ProtectionButtonObj;

	[SerializeField]
	protected ItemDescPanel m_DescPanel;

	protected MailInfo m_MailInfo;

	/// <summary>
	/// Owner callback; it is called once with Close, Back, Update or InfoUpdate just before the
	/// window destroys itself.
	/// </summary>
	protected Action<MailMenuWindow.Result> m_Result;

	/// <summary>
	/// Number of mails already protected, supplied by the caller and compared against m_ProtectMax
	/// before protecting another.
	/// </summary>
	private int m_ProtectingCount;

	/// <summary>
	/// Grey tint used to show the delete button as unusable.
	/// </summary>
	private readonly Color32 OFF_BUTTON_COLOR = new Color32(121, 121, 121, byte.MaxValue);

	/// <summary>
	/// Defaults to 30 and is replaced in Awake by the MAIL_PROTECT_MAX constant when that entry
	/// exists.
	/// </summary>
	private int m_ProtectMax = 30;

	/// <summary>
	/// Set when an unread mail is opened, so Close reports InfoUpdate instead of Back and the owner
	/// can refresh the read state.
	/// </summary>
	protected bool m_UnreadFlag;

	/// <summary>
	/// Busy flag blocking a second click while an action runs; it is cleared by dialog callbacks,
	/// OnEnable or an unknown button name.
	/// </summary>
	protected bool m_isClickUpdate;

	protected UIFocusableComponent m_FocusCom;

	private MailMode m_MailMode;

	public static FriendMailWindow Create(Action<MailMenuWindow.Result> res, MailInfo info, MailMode mode, int protectingCount)
	{
		// Awake runs during CreateUi, so focus is built before SetInfo fills in or destroys any
		// buttons.
		FriendMailWindow component = CommonApiBase.CreateUi("UI Root (2D)", "ui/MailWindow/FriendMailWindow").GetComponent<FriendMailWindow>();
		component.SetInfo(res, info, mode, protectingCount);
		return component;
	}

	protected override void Awake()
	{
		base.Awake();
		// Only the first value of the constant entry is parsed; int.Parse throws if that value is
		// not an integer.
		ConstElement constElement = GlobalResources.instance.constData.Find(GameConstants.MAIL_PROTECT_MAX);
		if (constElement != null)
		{
			m_ProtectMax = int.Parse(constElement.value[0]);
		}
		base.transform.SetLocalPosZ(0f);
		SetFocus();
	}

	private void SetText()
	{
		// Conserved and failed mail get a different reply-button caption from ordinary mail.
		if (m_MailInfo.is_conserve || m_MailInfo.is_failed)
		{
			m_ReplyButtonLabel.text = StringTable.GetStringTable(2603);
		}
		else
		{
			m_ReplyButtonLabel.text = StringTable.GetStringTable(2582);
		}
		m_ProtectionButtonLabel.text = StringTable.GetStringTable(2583);
		m_DeleteButtontLabel.text = StringTable.GetStringTable(2585);
		m_CloseButtonLabel.text = StringTable.GetStringTable(2586);
		m_SubjectTextLabel.text = StringTable.GetStringTable(2588);
		if (m_MailMode == MailMode.Friend || m_MailMode == MailMode.Transmission)
		{
			m_TitleLabel.text = StringTable.GetStringTable(2581);
		}
		else
		{
			m_TitleLabel.text = StringTable.GetStringTable(2606);
		}
		// Friend and Guild return here, so only the two Transmission modes get the extra title
		// suffix below.
		if (m_MailMode == MailMode.Friend || m_MailMode == MailMode.Guild)
		{
			m_AddressTextLabel.text = StringTable.GetStringTable(2587);
			return;
		}
		m_AddressTextLabel.text = StringTable.GetStringTable(2543);
		m_TitleLabel.text += (m_MailInfo.is_conserve || m_MailInfo.is_failed) ? StringTable.GetStringTable(2607) : StringTable.GetStringTable(2608);
	}

	protected virtual void SetInfo(Action<MailMenuWindow.Result> res, MailInfo info, MailMode mode, int protectingCount)
	{
		base.transform.SetLocalPosZ(0f);
		m_ProtectingCount = protectingCount;
		m_Result = res;
		m_MailInfo = info;
		m_MailMode = mode;
		// With no sender name the address button is destroyed, which also removes the
		// profile/report path.
		if (string.IsNullOrEmpty(m_MailInfo.player_name))
		{
			UnityEngine.Object.Destroy(m_AddressButton);
		}
		else
		{
			m_AddressButton.transform.Find("Label").GetComponent<UILabel>().text = m_MailInfo.player_name;
		}
		m_SubjectLabel.text = m_MailInfo.title;
		m_DescPanel.DescText = m_MailInfo.messsage;
		string text = string.Empty;
		// Builds a footer for the description. For a CoordinationMail with item 5 and count 3 it
		// adds a blank line, the heading, " <item name> x 3" and a newline; an item with a count
		// of zero or less uses a single formatted line instead.
		if (m_MailInfo.group == MailGroup.CoordinationMail && info.src_append_item_no > 0 && info.appended_item_count > 0)
		{
			ItemElement itemElement = GlobalResources.instance.itemData.find(info.src_append_item_no);
			text = text + "\n" + string.Format("{0}\n {1} x {2}", StringTable.GetStringTable(2614), itemElement.jpName, info.appended_item_count) + "\n";
		}
		else if (info.src_append_item_no > 0 && info.appended_item_count <= 0)
		{
			ItemElement itemElement2 = GlobalResources.instance.itemData.find(info.src_append_item_no);
			text = text + "\n" + string.Format(StringTable.GetStringTable(2631), itemElement2.jpName) + "\n";
		}
		// Zero ticks means create_time was left at its default, so no date line is added;
		// otherwise the date is shown as yyyy/MM/dd HH:mm.
		if (info.create_time.Ticks > 0)
		{
			string text2 = text;
			text = text2 + "\n" + StringTable.GetStringTable(2632) + "\n " + info.create_time.ToString("yyyy/MM/dd HH:mm") + "\n";
		}
		// The footer is separated from the message body by two newlines and is appended only if at
		// least one part was built.
		if (text != string.Empty)
		{
			ItemDescPanel descPanel = m_DescPanel;
			descPanel.DescText += "\n\n" + text;
		}
		if (m_MailMode == MailMode.Friend || m_MailMode == MailMode.Guild)
		{
			// Protected mail has its delete button disabled in the same way as
			// DeleteButtonOffMode, and the protection button's caption changes.
			if (m_MailInfo.protected_flg)
			{
				m_DeleteButtontObj.GetComponent<Collider>().enabled = false;
				m_DeleteButtontLabel.color = OFF_BUTTON_COLOR;
				m_DeleteButtontBack.color = OFF_BUTTON_COLOR;
				m_ProtectionButtonLabel.text = StringTable.GetStringTable(2584);
			}
			if (!m_MailInfo.is_already_read)
			{
				m_UnreadFlag = true;
				// Called with an empty callback and the trailing true argument when an unread mail
				// is opened; nothing here waits on or checks its result.
				CommonApi.MailGainItemStart(delegate
				{
				}, m_MailInfo.group, m_MailInfo.mail_no, null, true);
			}
		}
		else
		{
			m_TitleLabel.text = StringTable.GetStringTable(2605);
			m_ProtectionButtonObj.SetActive(false);
			// The reply button stays visible only for conserved or failed mail in these modes,
			// where it resends or edits it.
			if (!m_MailInfo.is_conserve && !m_MailInfo.is_failed)
			{
				m_ReplyButtonObj.SetActive(false);
			}
		}
		// Runs last so its labels replace any set above.
		SetText();
	}

	protected IEnumerator ProfileExec()
	{
		BlackListSearchWindow.OPCInfo player = default(BlackListSearchWindow.OPCInfo);
		// Waits for the profile fetch; the callback fills the struct used by the detail window
		// with the sender's name, number, job and level.
		yield return CommonApi.GetCharacterProfileStart(delegate(GetCharacterProfileRespons.CharacterProfileInfo prof)
		{
			player.name = m_MailInfo.player_name;
			player.playerNo = m_MailInfo.player_no;
			player.jobNo = prof.job_no;
			player.level = prof.level;
		}, m_MailInfo.player_no);
		// An empty message is replaced by a single space before it is passed to the report.
		string reportMessage = (string.IsNullOrEmpty(m_MailInfo.messsage) ? " " : m_MailInfo.messsage);
		BlackListDetailWindow detailWindow = CommonApiBase.CreateUi(GameConstants.UI_ROOT_PATH, "ui/BlackList/BlackListDetailWindow").GetComponent<BlackListDetailWindow>();
		detailWindow.Player = player;
		// The first callback opens a report through a newly instantiated BlackListManager; the
		// second reshows this window, clears the busy flag and destroys the detail window.
		StartCoroutine(detailWindow.Init(delegate(GameObject window)
		{
			GameObject managerObj = (GameObject)UnityEngine.Object.Instantiate(Resources.Load("ui/BlackList/BlackListManager"));
			managerObj.GetComponent<BlackListManager>().OpenReport(m_MailInfo.player_no, reportMessage, m_MailInfo.player_name, window);
		}, delegate(GameObject window)
		{
			this.gameObject.SetActive(true);
			m_isClickUpdate = false;
			UnityEngine.Object.Destroy(window);
		}));
		gameObject.SetActive(false);
	}

	protected IEnumerator ReplyExec()
	{
		// The mail window hides itself while a compose window is open; each compose callback
		// either closes both on Close or reactivates this window.
		CommonUtilBase.SetActiveRecursively(base.gameObject, false);
		// Friend mail and conserved Transmission mail reply to the original sender by player
		// number.
		if (m_MailMode == MailMode.Friend || (m_MailMode == MailMode.Transmission && m_MailInfo.is_conserve))
		{
			Action<MailMenuWindow.Result> action = delegate(MailMenuWindow.Result res)
			{
				if (res == MailMenuWindow.Result.Close)
				{
					m_Result(MailMenuWindow.Result.Close);
					UnityEngine.Object.Destroy(base.gameObject);
				}
				else
				{
					CommonUtilBase.SetActiveRecursively(base.gameObject, true);
					if (m_MailInfo.is_conserve)
					{
						// Recursive reactivation turns every child back on, so the protection
						// button hidden in SetInfo is turned off again for conserved mail.
						m_ProtectionButtonObj.SetActive(false);
					}
				}
			};
			// Mail with a conserved attachment reopens the full compose window with the whole
			// MailInfo and skips the quoted-text path.
			if (m_MailInfo.isConverseAttachmentMail)
			{
				MailMakeWindow.Create(action, m_MailInfo);
				yield break;
			}
			string reply_txt = m_MailInfo.messsage;
			// CoordinationMail is resent with its text unchanged; other mail is passed through
			// ReplyTextSetting.
			if (m_MailInfo.group != MailGroup.CoordinationMail)
			{
				reply_txt = MailMakeWindow.ReplyTextSetting(reply_txt);
			}
			MailMakeWindow2.Create(action, m_MailInfo.player_no, m_MailInfo.title, reply_txt);
		}
		else if (m_MailMode == MailMode.GuildTransmission && (m_MailInfo.is_conserve || m_MailInfo.is_failed))
		{
			MailMakeWindow2 makeWindow2 = CommonApiBase.CreateUi(GameConstants.UI_ROOT_PATH, MailMakeWindow2.kResourcePath).GetComponent<MailMakeWindow2>();
			makeWindow2.call_back = delegate(MailMenuWindow.Result result)
			{
				if (result == MailMenuWindow.Result.Close)
				{
					m_Result(MailMenuWindow.Result.Close);
					UnityEngine.Object.Destroy(base.gameObject);
				}
				else
				{
					CommonUtilBase.SetActiveRecursively(base.gameObject, true);
					if (m_MailInfo.is_conserve)
					{
						m_ProtectionButtonObj.SetActive(false);
					}
				}
			};
			makeWindow2.address_pull_down_selection = StringTable.GetStringTable(2573);
			makeWindow2.subject_input_text = m_MailInfo.title;
			makeWindow2.message_input_text = m_MailInfo.messsage;
			makeWindow2.is_failed = m_MailInfo.is_failed;
			makeWindow2.mail_no = (int)m_MailInfo.mail_no;
		}
		else if (m_MailMode == MailMode.Guild)
		{
			MailMakeWindow2 new_mail_win = CommonApiBase.CreateUi(GameConstants.UI_ROOT_PATH, MailMakeWindow2.kResourcePath).GetComponent<MailMakeWindow2>();
			new_mail_win.call_back = delegate(MailMenuWindow.Result result)
			{
				if (result == MailMenuWindow.Result.Close)
				{
					m_Result(MailMenuWindow.Result.Close);
					UnityEngine.Object.Destroy(base.gameObject);
				}
				else
				{
					CommonUtilBase.SetActiveRecursively(base.gameObject, true);
				}
			};
			new_mail_win.address_pull_down_selection = StringTable.GetStringTable(2573);
			new_mail_win.subject_input_text = m_MailInfo.title;
			new_mail_win.message_input_text = MailMakeWindow.ReplyTextSetting(m_MailInfo.messsage);
		}
		else
		{
			MailMakeWindow.Create(delegate(MailMenuWindow.Result res)
			{
				if (res == MailMenuWindow.Result.Close)
				{
					m_Result(MailMenuWindow.Result.Close);
					UnityEngine.Object.Destroy(base.gameObject);
				}
				else
				{
					CommonUtilBase.SetActiveRecursively(base.gameObject, true);
				}
			}, m_MailInfo.messsage, string.Empty);
		}
	}

	protected IEnumerator ProtectExec()
	{
		// The current protected_flg chooses whether to confirm protecting or unprotecting; a "No"
		// only clears the busy flag.
		if (!m_MailInfo.protected_flg)
		{
			YesNoExec.Create(delegate(bool res)
			{
				m_isClickUpdate = false;
				if (res)
				{
					StartCoroutine(ProtectTask(true));
				}
			}, StringTable.GetStringTable(2583), StringTable.GetStringTable(2589));
		}
		else
		{
			YesNoExec.Create(delegate(bool res)
			{
				m_isClickUpdate = false;
				if (res)
				{
					StartCoroutine(ProtectTask(false));
				}
			}, StringTable.GetStringTable(2584), StringTable.GetStringTable(2590));
		}
		yield break;
	}

	private IEnumerator ProtectTask(bool protect)
	{
		string title = string.Empty;
		string message = string.Empty;
		CommonUtilBase.CreateConnectDialog();
		ServerApiResult s_res = ServerApiResult.Error;
		if (protect)
		{
			// The limit applies only when adding protection. With a count of 30 and a maximum of
			// 30 the request is refused locally and never reaches the server.
			if (m_ProtectingCount >= m_ProtectMax)
			{
				CommonUtilBase.DeleteConnectDialog();
				CommonUtilBase.SetActiveRecursively(base.gameObject, false);
				OkWindowExec.Create(delegate
				{
					CommonUtilBase.SetActiveRecursively(base.gameObject, true);
				}, StringTable.GetStringTable(2593), StringTable.GetStringTable(2604));
				yield break;
			}
			// The same server call as on opening, here with the protect flag, to set or clear
			// protection.
			yield return CommonApi.MailGainItemStart(delegate(ServerApiResult res)
			{
				s_res = res;
			}, m_MailInfo.group, m_MailInfo.mail_no, protect, null);
			if (s_res == ServerApiResult.GAMEAPIRESULT_OK)
			{
				title = StringTable.GetStringTable(2591);
				message = StringTable.GetStringTable(2592);
			}
			else
			{
				title = StringTable.GetStringTable(2593);
				message = StringTable.GetStringTable(2594);
			}
		}
		else
		{
			yield return CommonApi.MailGainItemStart(delegate(ServerApiResult res)
			{
				s_res = res;
			}, m_MailInfo.group, m_MailInfo.mail_no, protect, null);
			if (s_res == ServerApiResult.GAMEAPIRESULT_OK)
			{
				title = StringTable.GetStringTable(2584);
				message = StringTable.GetStringTable(2595);
			}
			else
			{
				title = StringTable.GetStringTable(2596);
				message = StringTable.GetStringTable(2597);
			}
		}
		// On success and on failure alike, the OK dialog then reports InfoUpdate and destroys the
		// window.
		CommonUtilBase.DeleteConnectDialog();
		CommonUtilBase.SetActiveRecursively(base.gameObject, false);
		OkWindowExec.Create(delegate
		{
			m_Result(MailMenuWindow.Result.InfoUpdate);
			UnityEngine.Object.Destroy(base.gameObject);
		}, title, message);
	}

	protected IEnumerator DeleteExec()
	{
		YesNoExec.Create(delegate(bool res)
		{
			m_isClickUpdate = false;
			if (res)
			{
				StartCoroutine(DeleteTask());
			}
		}, StringTable.GetStringTable(2585), StringTable.GetStringTable(2598));
		yield break;
	}

	private IEnumerator DeleteTask()
	{
		CommonUtilBase.CreateConnectDialog();
		// Failed and conserved outgoing mail is removed locally through DeleteConserveMail, with
		// no server request.
		if (m_MailMode == MailMode.Transmission || m_MailMode == MailMode.GuildTransmission)
		{
			if (m_MailInfo.is_failed)
			{
				CommonUtilBase.DeleteConnectDialog();
				CommonUtilBase.SetActiveRecursively(base.gameObject, false);
				MailMenuWindow.DeleteConserveMail(MailMenuWindow.ConserveType.Failed, (int)m_MailInfo.mail_no);
				OkWindowExec.Create(delegate
				{
					m_Result(MailMenuWindow.Result.Update);
					UnityEngine.Object.Destroy(base.gameObject);
				}, StringTable.GetStringTable(2599), StringTable.GetStringTable(2600));
				yield break;
			}
			if (m_MailInfo.is_conserve)
			{
				CommonUtilBase.DeleteConnectDialog();
				CommonUtilBase.SetActiveRecursively(base.gameObject, false);
				MailMenuWindow.DeleteConserveMail(MailMenuWindow.ConserveType.Conserve, (int)m_MailInfo.mail_no);
				OkWindowExec.Create(delegate
				{
					m_Result(MailMenuWindow.Result.Update);
					UnityEngine.Object.Destroy(base.gameObject);
				}, StringTable.GetStringTable(2599), StringTable.GetStringTable(2600));
				yield break;
			}
		}
		ServerApiResult s_res = ServerApiResult.Error;
		yield return CommonApi.MailDeleteStart(delegate(ServerApiResult res)
		{
			s_res = res;
		}, m_MailInfo.group, m_MailInfo.mail_no);
		// On server success the owner gets Update and the window closes; on failure only an error
		// is shown and the window is reactivated.
		CommonUtilBase.DeleteConnectDialog();
		CommonUtilBase.SetActiveRecursively(base.gameObject, false);
		if (s_res == ServerApiResult.GAMEAPIRESULT_OK)
		{
			OkWindowExec.Create(delegate
			{
				m_Result(MailMenuWindow.Result.Update);
				UnityEngine.Object.Destroy(base.gameObject);
			}, StringTable.GetStringTable(2599), StringTable.GetStringTable(2600));
		}
		else
		{
			OkWindowExec.Create(delegate
			{
				CommonUtilBase.SetActiveRecursively(base.gameObject, true);
			}, StringTable.GetStringTable(2601), StringTable.GetStringTable(2602));
		}
		yield return null;
	}

	/// <summary>
	/// Disabling the collider stops clicks, and the grey tint on the label and background marks the
	/// button as off.
	/// </summary>
	protected void DeleteButtonOffMode()
	{
		m_DeleteButtontObj.GetComponent<Collider>().enabled = false;
		m_DeleteButtontLabel.color = OFF_BUTTON_COLOR;
		m_DeleteButtontBack.color = OFF_BUTTON_COLOR;
	}

	protected IEnumerator Close()
	{
		// InfoUpdate asks the owner to refresh because this mail was marked read on opening; Back
		// means nothing changed.
		if (m_UnreadFlag)
		{
			m_Result(MailMenuWindow.Result.InfoUpdate);
		}
		else
		{
			m_Result(MailMenuWindow.Result.Back);
		}
		UnityEngine.Object.Destroy(base.gameObject);
		yield break;
	}

	public override void OnChildClick(GameObject component)
	{
		// Only one action runs at a time; clicks are ignored until the current one clears
		// m_isClickUpdate.
		if (!m_isClickUpdate)
		{
			m_isClickUpdate = true;
			StartCoroutine(OnClickTask(component));
		}
	}

	protected virtual IEnumerator OnClickTask(GameObject component)
	{
		// Dispatch is by GameObject name, so the button objects in the prefab must keep exactly
		// these names.
		switch (component.name)
		{
		case "AddressButton":
			yield return ProfileExec();
			break;
		case "ReplyButton":
			yield return ReplyExec();
			break;
		case "ProtectionButton":
			yield return ProtectExec();
			break;
		case "DeleteButton":
			yield return DeleteExec();
			break;
		case "CloseButton":
			yield return Close();
			break;
		default:
			m_isClickUpdate = false;
			break;
		}
	}

	private void OnEnable()
	{
		// Reactivating the window after a hidden sub-window re-enables clicks even when no
		// callback cleared the flag.
		m_isClickUpdate = false;
	}

	public override void OnBackKey()
	{
		// The back key is ignored while an overlay panel is open, so it only closes the mail
		// window when the mail window is on top.
		if (!OverlayUiPanelControl.isExist)
		{
			StartCoroutine(Close());
		}
	}

	protected void SetFocus()
	{
		m_FocusCom = UIFocusableComponent.CreateAndSetFocus(GetFocusObjList().ToArray(), UIFocusableComponent.OperationMode.Cursor, base.gameObject);
		// The cancel key moves the cursor to the close button (the parent of its label) instead of
		// closing the window.
		m_FocusCom.onCancelKeyAction = delegate
		{
			m_FocusCom.SelectObject(m_CloseButtonLabel.transform.parent.gameObject, false);
		};
	}

	/// <summary>
	/// List order sets the cursor order: address, the description panel's own items, then the
	/// reply, protection, delete and close buttons.
	/// </summary>
	protected virtual List<GameObject> GetFocusObjList()
	{
		List<GameObject> list = new List<GameObject>();
		list.Add(m_AddressButton);
		list.AddRange(m_DescPanel.GetFocusObjList());
		list.Add(m_ReplyButtonObj);
		list.Add(m_ProtectionButtonObj);
		list.Add(m_DeleteButtontObj);
		list.Add(m_CloseButtonLabel.transform.parent.gameObject);
		return list;
	}
}
