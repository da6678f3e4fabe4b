/*
 * Builds a preparation menu window, checks with the server whether a session period is running,
 * loads force and copy-character data, and then switches among child panels. Create instantiates
 * the prefab and wires callbacks through Init. It then sets up focus, hides every panel and starts
 * OpenWindowTask, which picks the first view to show. SetWindowType is the single switch that
 * decides which panels, the left menu and the background are active. The return path is a
 * confirmation dialog followed by FrontReturnTask, which sends the team and field numbers to the
 * server and, on success, ends auth and starts the WvW login. While m_isPopupLock is set, the
 * confirmation dialog and the help book do not open.
 */
using System;
using System.Collections;
using UnityEngine;

public class WvWPrepareMenuWindow : MonoBehaviour
{
	/// <summary>
	/// Each value maps to one case in SetWindowType.
	/// </summary>
	public enum WindowType
	{
		Hidden,
		InformationOnly,
		Information,
		ForceInfo,
		PrepareInformation
	}

	private const string RESOURCE_PATH = "ui/WvW/Renewal201609/PrepareMenuWindow2";

	[SerializeField]
	private UISprite m_BackGroundSprite;

	[SerializeField]
	private WvWLeftMenuWindow m_LeftMenuWindow;

	[SerializeField]
	private WvWInformationWindow m_InformationWindow;

	/// <summary>
	/// Holds the information window's original x position, captured in Init and restored whenever
	/// the window is not centered.
	/// </summary>
	private float m_InformationX;

	[SerializeField]
	private WvWForceWindow m_ForceWindow;

	[SerializeField]
	private WvWInformationWindow m_PrepareInfoWindow;

	/// <summary>
	/// Filled by UpdateForceInfo in OpenWindowTask and then handed to the force window.
	/// </summary>
	private WvWForceInfoControler m_Force = new WvWForceInfoControler();

	/// <summary>
	/// Its CopyCharaInfo supplies team_no and field_no, which OpenWindowTask and FrontReturnTask
	/// read.
	/// </summary>
	private WvWSimpleCopyCharacterInfoControler m_CopyChara = new WvWSimpleCopyCharacterInfoControler();

	/// <summary>
	/// Set inside UpdatePeriod's server-time callback; true only when a current period was found.
	/// </summary>
	private bool m_InSession;

	private bool m_isPopupLock;

	private HelpBookElement m_helpBookElement;

	private UIFocusableComponent m_FocusCom;

	public WvWInformationWindow PrepareInfoWindow
	{
		get
		{
			return this.m_PrepareInfoWindow;
		}
	}

	public bool isPopupLock
	{
		set
		{
			this.m_isPopupLock = value;
		}
	}

	/// <summary>
	/// Every panel is hidden before OpenWindowTask starts, so nothing shows while the server
	/// requests run.
	/// </summary>
	public static WvWPrepareMenuWindow Create()
	{
		GameObject gameObject = CommonApiBase.CreateUi("UI Root (2D)", "ui/WvW/Renewal201609/PrepareMenuWindow2");
		WvWPrepareMenuWindow component = gameObject.GetComponent<WvWPrepareMenuWindow>();
		component.Init();
		component.SetFocus();
		component.HiddenWindow();
		component.OpenWindow();
		return component;
	}

	public void Init()
	{
		this.m_LeftMenuWindow.Init();
		this.m_InformationWindow.Init();
		this.m_PrepareInfoWindow.Init();
		this.m_ForceWindow.Init();
		// Captured before any SetInformationType call, because centering overwrites this x value.
		this.m_InformationX = this.m_InformationWindow.transform.localPosition.x;
		this.m_PrepareInfoWindow.ButtonText = StringTable.GetStringTable(StringTable.TableData.S4197);
		this.m_PrepareInfoWindow.TitleText = StringTable.GetStringTable(StringTable.TableData.S4189);
		this.m_PrepareInfoWindow.InfoText = StringTable.GetStringTable(StringTable.TableData.S4200);
		// A "no" answer restores the Information view, because ShowFrontReturnDialog hid every
		// panel before showing the dialog.
		this.m_LeftMenuWindow.SetAction(WvWLeftMenuWindow.UIEventType.Button1Click, delegate()
		{
			this.ShowFrontReturnDialog(delegate(bool res)
			{
				if (res)
				{
					base.StartCoroutine(this.FrontReturnTask());
				}
				else
				{
					this.SetWindowType(WvWPrepareMenuWindow.WindowType.Information);
				}
			});
		});
		this.m_LeftMenuWindow.SetAction(WvWLeftMenuWindow.UIEventType.Button2Click, new Action(this.ShowForceWindow));
		this.m_LeftMenuWindow.SetAction(WvWLeftMenuWindow.UIEventType.Button3Click, new Action(this.ShowPrepareInfoWindow));
		this.m_LeftMenuWindow.SetAction(WvWLeftMenuWindow.UIEventType.CloseButtonClick, new Action(this.CloseWindow));
		this.m_LeftMenuWindow.SetAction(WvWLeftMenuWindow.UIEventType.BackKey, new Action(this.CloseWindow));
		this.m_LeftMenuWindow.SetAction(WvWLeftMenuWindow.UIEventType.HelpBookButtonClick, new Action(this.OnClickHelpBook));
		this.m_InformationWindow.SetAction(WvWInformationWindow.UIEventType.ButtonClick, new Action(this.CloseWindow));
		this.m_InformationWindow.SetAction(WvWInformationWindow.UIEventType.BackKey, new Action(this.CloseWindow));
		this.m_InformationWindow.SetAction(WvWInformationWindow.UIEventType.HelpBookButtonClick, new Action(this.OnClickHelpBook));
		// Opens the next preparation window and destroys this one.
		this.m_PrepareInfoWindow.SetAction(WvWInformationWindow.UIEventType.ButtonClick, new Action(this.ChangeToPrepareTask));
		this.SetHelpBookElement();
		this.m_isPopupLock = false;
	}

	/// <summary>
	/// A help book is looked up only when an invite entry exists and is enabled. If no element is
	/// found, the help buttons on both the left menu and the information window are hidden.
	/// </summary>
	private void SetHelpBookElement()
	{
		ContentInviteElement? contentInviteElement = GlobalResources.instance.contentInviteData.Find(UiWindowNameEnum.WvWPrepareWindow);
		if (contentInviteElement != null && contentInviteElement.Value.isEnable)
		{
			this.m_helpBookElement = GlobalResources.instance.helpBookData.find(contentInviteElement.Value.help_book_id);
		}
		if (this.m_helpBookElement == null)
		{
			this.m_LeftMenuWindow.HelpBookButtonActive = false;
			this.m_InformationWindow.HelpBookButtonActive = false;
		}
	}

	private void OpenWindow()
	{
		base.StartCoroutine(this.OpenWindowTask());
	}

	private void HiddenWindow()
	{
		this.SetWindowType(WvWPrepareMenuWindow.WindowType.Hidden);
	}

	private void ShowInformationOnly()
	{
		this.SetWindowType(WvWPrepareMenuWindow.WindowType.InformationOnly);
	}

	private void ShowInformation()
	{
		this.SetWindowType(WvWPrepareMenuWindow.WindowType.Information);
	}

	private void ShowForceWindow()
	{
		this.SetWindowType(WvWPrepareMenuWindow.WindowType.ForceInfo);
	}

	private void ShowPrepareInfoWindow()
	{
		this.SetWindowType(WvWPrepareMenuWindow.WindowType.PrepareInformation);
	}

	/// <summary>
	/// When locked, it returns without calling onClick, so the current panels stay visible and no
	/// callback follows.
	/// </summary>
	private void ShowFrontReturnDialog(Action<bool> onClick)
	{
		if (this.m_isPopupLock)
		{
			return;
		}
		this.SetWindowType(WvWPrepareMenuWindow.WindowType.Hidden);
		// The callback gets the yes/no result.
		YesNoExec yesNoExec = YesNoExec.Create(onClick, StringTable.GetStringTable(StringTable.TableData.S4187), StringTable.GetStringTable(StringTable.TableData.S4193));
		yesNoExec.SetButtonText(StringTable.GetStringTable(StringTable.TableData.S4191), StringTable.GetStringTable(StringTable.TableData.S4192));
	}

	public void CloseWindow()
	{
		UnityEngine.Object.Destroy(base.gameObject);
	}

	/// <summary>
	/// The whole window object is deactivated while help content is shown and is reactivated from
	/// the help callback.
	/// </summary>
	private void OnClickHelpBook()
	{
		if (this.m_isPopupLock || this.m_helpBookElement == null)
		{
			return;
		}
		base.gameObject.SetActive(false);
		HelpContentExec helpContentExec = HelpContentExec.Create(delegate(bool res)
		{
			base.gameObject.SetActive(true);
		}, this.m_helpBookElement);
	}

	/// <summary>
	/// The connect dialog stays up across all requests, and each exit path removes it.
	/// </summary>
	private IEnumerator OpenWindowTask()
	{
		CommonUtilBase.CreateConnectDialog();
		yield return this.UpdatePeriod();
		// Outside a session, the centered information-only view is shown, and its button closes
		// the window.
		if (!this.m_InSession)
		{
			this.ShowInformationOnly();
			CommonUtilBase.DeleteConnectDialog();
			yield break;
		}
		yield return this.m_Force.UpdateForceInfo();
		yield return this.m_CopyChara.UpdateInfo();
		// If loading the copy character fails, the window closes.
		if (!this.m_CopyChara.IsResultOK)
		{
			CommonUtilBase.DeleteConnectDialog();
			this.CloseWindow();
			yield break;
		}
		// In this mode the menu is skipped and the return dialog opens at once; answering "no"
		// closes the window.
		if (PlannerSetting.instance.isWvWASFMode)
		{
			this.ShowFrontReturnDialog(delegate(bool res)
			{
				if (res)
				{
					base.StartCoroutine(this.FrontReturnTask());
				}
				else
				{
					this.CloseWindow();
				}
			});
		}
		else
		{
			this.m_ForceWindow.SetForceInfo(this.m_Force, this.m_CopyChara.CopyCharaInfo.Value.team_no);
			this.ShowInformation();
		}
		CommonUtilBase.DeleteConnectDialog();
		yield break;
	}

	private void ChangeToPrepareTask()
	{
		WvW.PrepareWindow2.Create();
		this.CloseWindow();
	}

	/// <summary>
	/// Returns at once with no request when there is no copy-character info.
	/// </summary>
	private IEnumerator FrontReturnTask()
	{
		if (this.m_CopyChara.CopyCharaInfo == null)
		{
			yield break;
		}
		CommonUtilBase.CreateConnectDialog();
		ServerApiResult result = ServerApiResult.GAMEAPIRESULT_OK;
		int fieldNo = this.m_CopyChara.CopyCharaInfo.Value.field_no;
		// A field number of 0 is replaced by the lobby room for the team. For example, field_no 0
		// with team_no 2 uses GetLobbyRoomFieldNo(2).
		if (fieldNo == 0)
		{
			fieldNo = GlobalResources.instance.wvwFieldData.GetLobbyRoomFieldNo(this.m_CopyChara.CopyCharaInfo.Value.team_no);
		}
		// The callback stores the server result so it can be checked after the request finishes.
		yield return CommonApi.WorldOverCharacterInfoSetStart(delegate(ServerApiResult res)
		{
			result = res;
		}, new int?(this.m_CopyChara.CopyCharaInfo.Value.team_no), new int?(fieldNo));
		if (result == ServerApiResult.GAMEAPIRESULT_OK)
		{
			CommonUtilBase.DeleteConnectDialog();
			NetManager.inst.EndAuth();
			NetManager.inst.LoginWvsWStart(0);
			this.CloseWindow();
		}
		else
		{
			// On failure an OK dialog is shown, and the connect dialog is removed only when that
			// dialog is dismissed.
			OkWindowExec okWindowExec = OkWindowExec.Create(delegate(bool res)
			{
				CommonUtilBase.DeleteConnectDialog();
			}, StringTable.GetStringTable(StringTable.TableData.S4114), StringTable.GetStringTable(StringTable.TableData.S2154));
			yield break;
		}
		CommonUtilBase.DeleteConnectDialog();
		yield break;
	}

	/// <summary>
	/// Converts server time with GetTimeOnLocale and looks for the period that contains it. If
	/// there is none, m_InSession becomes false and the next period is fetched instead, so its
	/// dates can still be displayed.
	/// </summary>
	private IEnumerator UpdatePeriod()
	{
		WvWTimeTableElement wvwTimeTable = null;
		yield return CommonApi.GetServerTime(delegate (DateTime t)
		{
			var timeJp = CommonUtilBase.GetTimeOnLocale(t);
			wvwTimeTable = GlobalResources.instance.wvwTimeTableData.FindPeriod(timeJp);
			this.m_InSession = (wvwTimeTable != null);
			if (!this.m_InSession)
			{
				wvwTimeTable = GlobalResources.instance.wvwTimeTableData.FindPeriodNext(timeJp);
			}
		});
		// With neither a current nor a next period, the period panel keeps its previous text.
		if (wvwTimeTable == null)
		{
			yield break;
		}
		// The start shows year, month and day; the end shows month, day, hour and minute.
		string startText = wvwTimeTable.StartDate.ToString("yyyy/MM/dd");
		string endText = wvwTimeTable.EndDate.ToString("MM/dd HH:mm");
		this.m_InformationWindow.PeriodPanel.SetPeriod(startText, endText);
		yield break;
	}

	/// <summary>
	/// Each case sets the active state of every child panel it uses. Hidden and InformationOnly
	/// also hide the left menu and the background sprite.
	/// </summary>
	private void SetWindowType(WvWPrepareMenuWindow.WindowType windowType)
	{
		switch (windowType)
		{
		case WvWPrepareMenuWindow.WindowType.Hidden:
			this.SetLeftMenuActive(false);
			this.m_PrepareInfoWindow.gameObject.SetActive(false);
			this.m_ForceWindow.gameObject.SetActive(false);
			this.m_InformationWindow.gameObject.SetActive(false);
			break;
		case WvWPrepareMenuWindow.WindowType.InformationOnly:
			this.SetLeftMenuActive(false);
			this.m_PrepareInfoWindow.gameObject.SetActive(false);
			this.m_ForceWindow.gameObject.SetActive(false);
			this.SetInformationType(true);
			this.m_InformationWindow.gameObject.SetActive(true);
			break;
		case WvWPrepareMenuWindow.WindowType.Information:
			this.SetLeftMenuActive(true);
			this.m_PrepareInfoWindow.gameObject.SetActive(false);
			this.m_ForceWindow.gameObject.SetActive(false);
			this.SetInformationType(false);
			this.m_InformationWindow.gameObject.SetActive(true);
			break;
		case WvWPrepareMenuWindow.WindowType.ForceInfo:
			this.SetLeftMenuActive(true);
			this.m_PrepareInfoWindow.gameObject.SetActive(false);
			this.m_InformationWindow.gameObject.SetActive(false);
			this.m_ForceWindow.gameObject.SetActive(true);
			break;
		case WvWPrepareMenuWindow.WindowType.PrepareInformation:
			this.SetLeftMenuActive(true);
			this.m_InformationWindow.gameObject.SetActive(false);
			this.m_ForceWindow.gameObject.SetActive(false);
			this.m_PrepareInfoWindow.gameObject.SetActive(true);
			break;
		}
	}

	private void SetLeftMenuActive(bool isActive)
	{
		this.m_LeftMenuWindow.gameObject.SetActive(isActive);
		this.m_BackGroundSprite.gameObject.SetActive(isActive);
	}

	/// <summary>
	/// When centered, x becomes half of the background's x scale; for example, a scale of 600 gives
	/// x 300. Otherwise the x captured in Init is restored.
	/// </summary>
	private void SetInformationType(bool isCenter)
	{
		Vector3 localPosition = this.m_InformationWindow.transform.localPosition;
		localPosition.x = ((!isCenter) ? this.m_InformationX : (this.m_InformationWindow.BackGroundScale.x * 0.5f));
		this.m_InformationWindow.transform.localPosition = localPosition;
		// The background, the button and the help button show only in the centered view.
		this.m_InformationWindow.BackGroundActive = isCenter;
		this.m_InformationWindow.ButtonActive = isCenter;
		// The help button stays hidden whenever no help book element was found.
		if (this.m_helpBookElement == null)
		{
			this.m_InformationWindow.HelpBookButtonActive = false;
		}
		else
		{
			this.m_InformationWindow.HelpBookButtonActive = isCenter;
		}
	}

	/// <summary>
	/// The focus component is created once and reused on later calls, which only reset the
	/// selection. It covers the left-menu buttons plus both information-window buttons.
	/// </summary>
	private void SetFocus()
	{
		if (this.m_FocusCom == null)
		{
			this.m_FocusCom = UIFocusableComponent.CreateAndSetFocus(this.m_LeftMenuWindow.GetButtons().ToArray(), UIFocusableComponent.OperationMode.Cursor, base.gameObject);
			this.m_FocusCom.Add(this.m_InformationWindow.ButtonObject);
			this.m_FocusCom.Add(this.m_PrepareInfoWindow.ButtonObject);
			// The cancel key moves the cursor to the close button instead of closing the window.
			this.m_FocusCom.onCancelKeyAction = delegate()
			{
				this.m_FocusCom.SelectObject(this.m_LeftMenuWindow.CloseButtonObject, false);
			};
		}
		this.m_FocusCom.SelectReset();
	}
}
