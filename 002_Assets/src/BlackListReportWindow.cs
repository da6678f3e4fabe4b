/*
 * Shows a report form for another player and, in a second panel state, confirms the report and
 * sends it to the server. The two states share this class and are told apart by whether m_MsgLabel
 * is assigned. Without it, Report hands the text to BlackListManager.ChangeReportConfirmWindow.
 * With it, Report runs the ReportPlayer coroutine and Cancel goes back through ChangeReportWindow
 * with the same text. Init must be called after creation to fill in the player, the reason text
 * and the quoted chat line, and m_isBackKey blocks the back key while a request or result dialog
 * is open.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class BlackListReportWindow : UiPanelControl
{
	[SerializeField]
	private UILabel m_TitleLabel;

	[SerializeField]
	private UILabel m_ReportReasonNameLabel;

	[SerializeField]
	private UILabel m_OKButtonLabel;

	[SerializeField]
	private UILabel m_CancelButtonLabel;

	[SerializeField]
	private UILabel m_MsgLabel;

	[SerializeField]
	private UISlicedSprite m_ReportBackSprite;

	[SerializeField]
	private UILabel m_ReportButtonLabel;

	[SerializeField]
	private BoxCollider m_ReportButtonCol;

	[SerializeField]
	private UILabel m_ReportPlayerNameLabel;

	[SerializeField]
	private UIInput m_Input;

	[SerializeField]
	private UILabel m_SayLabel;

	[SerializeField]
	private GameObject m_SayNameObj;

	/// <summary>
	/// Player being reported, set by Init or the Player property and used for the server call and
	/// when switching windows.
	/// </summary>
	private BlackListSearchWindow.OPCInfo m_Player;

	/// <summary>
	/// Cleared while ReportPlayer runs so OnBackKey cannot cancel mid-request, and set again once
	/// the result dialog closes.
	/// </summary>
	private bool m_isBackKey;

	public BlackListSearchWindow.OPCInfo Player
	{
		get
		{
			return m_Player;
		}

		set
		{
			m_Player = value;
		}
	}

	protected override void Awake()
	{
		base.Awake();
		SetText();
		m_isBackKey = true;
		SetFocus();
	}

	private void SetText()
	{
		BlackListManager inst = BlackListManager.inst;
		m_TitleLabel.text = StringTable.GetStringTable(StringTable.TableData.BlackListReportTitle);
		m_ReportPlayerNameLabel.text = StringTable.GetStringTable(StringTable.TableData.BlackListReportPlayName);
		m_ReportReasonNameLabel.text = StringTable.GetStringTable(StringTable.TableData.BlackListReportReasonName);
		m_OKButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.BlackListReportTitle);
		m_CancelButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.BlackListCancel);
	}

	/// <summary>
	/// report must not be null, since its Length is read. The report button is enabled only for a
	/// non-empty report; otherwise it is grayed and its collider disabled. The say line object is
	/// shown for any sayword other than the empty string, including null.
	/// </summary>
	public void Init(BlackListSearchWindow.OPCInfo player, string report, string sayword)
	{
		m_Player = player;
		m_ReportPlayerNameLabel.text = string.Format("{0}{1}", StringTable.GetStringTable(StringTable.TableData.BlackListReportPlayName), player.name);
		m_Input.text = report;
		if (m_ReportButtonCol != null)
		{
			if (report.Length == 0)
			{
				m_ReportButtonCol.enabled = false;
				m_ReportBackSprite.color = Color.gray;
				m_ReportButtonLabel.color = Color.gray;
			}
			else
			{
				m_ReportButtonCol.enabled = true;
				m_ReportBackSprite.color = Color.white;
				m_ReportButtonLabel.color = Color.white;
			}
		}
		if (m_MsgLabel != null)
		{
			// In the confirming state the input is disabled, so the reason text is read-only.
			m_MsgLabel.text = StringTable.GetStringTable(StringTable.TableData.BlackListReportReasonNameCharaName);
			m_Input.enabled = false;
		}
		if (sayword != string.Empty)
		{
			CommonUtilBase.SetActiveRecursively(m_SayNameObj.gameObject, true);
		}
		else
		{
			CommonUtilBase.SetActiveRecursively(m_SayNameObj.gameObject, false);
		}
		m_SayLabel.text = sayword;
	}

	public override void OnChildClick(GameObject component)
	{
		switch (component.name)
		{
		case "ReportButton":
			ClickReport();
			break;
		case "CancelButton":
			ClickCancel();
			break;
		}
	}

	public override void OnBackKey()
	{
		if (m_isBackKey)
		{
			ClickCancel();
		}
	}

	private void ClickReport()
	{
		if (m_MsgLabel != null)
		{
			StartCoroutine(ReportPlayer());
		}
		else
		{
			BlackListManager.inst.ChangeReportConfirmWindow(m_Player, m_Input.text, m_SayLabel.text);
		}
	}

	private IEnumerator ReportPlayer()
	{
		m_isBackKey = false;
		// Starts as ERR_UNKNOWN, so a request whose callback never sets a result is handled as a
		// failure.
		ServerApiResult apiResult = ServerApiResult.ERR_UNKNOWN;
		CommonUtilBase.CreateConnectDialog();
		yield return CommonApi.BlackReportStart(delegate(ServerApiResult result)
		{
			apiResult = result;
		}, m_Player.playerNo, m_Input.text, m_SayLabel.text);
		CommonUtilBase.DeleteConnectDialog();
		if (apiResult == ServerApiResult.GAMEAPIRESULT_OK)
		{
			GameObject okWindow = CommonApiBase.CreateUi("UI Root (2D)", "ui/PlayerTower/EditTowerMember/OKWindow");
			OKWindow okw = okWindow.AddComponent<OKWindow>();
			okw.SetText(StringTable.GetStringTable(StringTable.TableData.BlackList_2_Report_ok_title), StringTable.GetStringTable(StringTable.TableData.BlackList_2_Report_ok));
			okw.SetModal();
			// Polls each frame until the modal result window deactivates itself, then destroys it.
			while (okWindow.activeSelf)
			{
				yield return null;
			}
			UnityEngine.Object.Destroy(okWindow);
			m_isBackKey = true;
		}
		else
		{
			GameObject okWindow = CommonApiBase.CreateUi("UI Root (2D)", "ui/PlayerTower/EditTowerMember/OKWindow");
			OKWindow okw = okWindow.AddComponent<OKWindow>();
			okw.SetText(StringTable.GetStringTable(StringTable.TableData.BlackList_2_Report_ng_title), StringTable.GetStringTable(StringTable.TableData.BlackList_2_Report_ng));
			okw.SetModal();
			while (okWindow.activeSelf)
			{
				yield return null;
			}
			UnityEngine.Object.Destroy(okWindow);
			m_isBackKey = true;
		}
		// After the result, an empty chat line returns to the main blacklist screen via
		// ChangeMain(true); otherwise the blacklist windows are closed through AllClose.
		if (m_SayLabel.text == string.Empty)
		{
			BlackListManager.inst.ChangeMain(true);
		}
		else
		{
			BlackListManager.inst.AllClose();
		}
	}

	private void ClickCancel()
	{
		if (m_MsgLabel != null)
		{
			BlackListManager.inst.ChangeReportWindow(m_Player, m_Input.text, m_SayLabel.text);
		}
		else
		{
			BlackListManager.inst.BackFromReport();
		}
	}

	/// <summary>
	/// Cleans the typed reason with ReplaceInvalidChars, writes it back into the input, and enables
	/// the report button only if the cleaned text is non-empty; this applies only when a report
	/// button collider is assigned.
	/// </summary>
	private void OnSubmit()
	{
		if (m_ReportButtonCol != null)
		{
			string text = CommonUtilBase.ReplaceInvalidChars(m_Input.text);
			m_Input.text = text;
			if (text.Length == 0)
			{
				m_ReportButtonCol.enabled = false;
				m_ReportBackSprite.color = Color.gray;
				m_ReportButtonLabel.color = Color.gray;
			}
			else
			{
				m_ReportButtonCol.enabled = true;
				m_ReportBackSprite.color = Color.white;
				m_ReportButtonLabel.color = Color.white;
			}
		}
	}

	private void SetFocus()
	{
		UIFocusableComponent.CreateAndSetFocus(GetFocusObjList().ToArray(), UIFocusableComponent.OperationMode.Cursor, base.gameObject);
	}

	/// <summary>
	/// Cursor focus order is the input field, then the OK button, then the Cancel button, each
	/// button reached as the parent of its label.
	/// </summary>
	private List<GameObject> GetFocusObjList()
	{
		List<GameObject> list = new List<GameObject>();
		list.Add(m_Input.gameObject);
		list.Add(m_OKButtonLabel.transform.parent.gameObject);
		list.Add(m_CancelButtonLabel.transform.parent.gameObject);
		return list;
	}
}
