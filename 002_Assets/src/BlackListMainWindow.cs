/*
 * Shows the blocked players held in BlackListManager's static list, ten rows per page, and lets
 * the user remove one by clicking its row, open the search window or help book, or close all
 * blacklist windows. Awake hides the main UI, looks up an optional help book and builds the focus
 * component, and Start wires the page-control and bar-click callbacks. Init, run as a coroutine by
 * the manager, can refetch the list and creates the bars once, then resets to page 1 and redraws.
 * After each redraw the focus parts and button links are rebuilt so cursor movement follows the
 * visible rows.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class BlackListMainWindow : UiPanelControl
{
	/// <summary>
	/// Rows per page; the same count of 10 is written as a literal in CreateAndSetBar, CalcMaxPage
	/// and the page offset in UpdateBar.
	/// </summary>
	private const int PAGE_MAX_BAR = 10;

	[SerializeField]
	private UILabel m_TitleLabel;

	[SerializeField]
	private UILabel m_CloseButtonLabel;

	[SerializeField]
	private UILabel m_SearchButtonLabel;

	[SerializeField]
	private UILabel m_RegistNameLabel;

	[SerializeField]
	private UILabel m_BarNumLabel;

	private List<BlackListBar> m_BarList;

	private CompactDictionary<int, GetCharacterProfileRespons.CharacterProfileInfo> m_CharaProfile;

	/// <summary>
	/// Checked by OnBackKey; ClickBar clears it while its dialogs and server call are pending, so
	/// the back key cannot close the windows mid-flow.
	/// </summary>
	private bool m_isBackKey;

	[SerializeField]
	private ScrollBarPanel_lambda m_ScrollBarPanel;

	[SerializeField]
	private BarPageControl m_PageCtrl;

	[SerializeField]
	private GameObject m_helpBookButton;

	private HelpBookElement helpBookElement;

	private UIFocusableComponent m_FocusCom;

	private List<GameObject> focusList;

	/// <summary>
	/// Page-control focus objects saved by GetFocusObjList and read by update_button_link, so a
	/// focus list must be built before links are formatted.
	/// </summary>
	private GameObject[] a_page_ctrl;

	protected override void Awake()
	{
		UIManager.MainUIVisible = false;
		base.Awake();
		// Must exist before SetFocus, whose GetFocusObjList iterates it; at that point it is
		// empty, so the first focus set holds only search, page controls and close.
		m_BarList = new List<BlackListBar>();
		m_CharaProfile = new CompactDictionary<int, GetCharacterProfileRespons.CharacterProfileInfo>();
		m_isBackKey = true;
		// The help button stays visible only if an enabled content-invite entry exists for this
		// window and its help book id resolves.
		ContentInviteElement? element = GlobalResources.instance.contentInviteData.Find(UiWindowNameEnum.BlackListMainWindow);
		
		if (element != null)
		{
			if (element.Value.isEnable)
			{
				helpBookElement = GlobalResources.instance.helpBookData.find(element.Value.help_book_id);
			}
		}

		if (helpBookElement == null)
		{
			m_helpBookButton.SetActive(false);
		}

		SetFocus();
	}

	private void Start()
	{
		LoadText();
		m_PageCtrl.UpdateFunc = delegate
		{
			UpdateBar();
		};
		m_ScrollBarPanel.BarClickFunc = delegate(GameObject obj)
		{
			StartCoroutine(ClickBar(obj));
		};
	}

	private void LoadText()
	{
		BlackListManager blackListManager = BlackListManager.inst;
		m_TitleLabel.text = StringTable.GetStringTable(2471u);
		m_CloseButtonLabel.text = StringTable.GetStringTable(2511u);
		m_SearchButtonLabel.text = StringTable.GetStringTable(2472u);
		m_RegistNameLabel.text = StringTable.GetStringTable(2473u);
	}

	/// <summary>
	/// With isInit false the server fetch is skipped and the current list is redrawn from page 1;
	/// bars are created only while m_BarList is empty.
	/// </summary>
	public global::System.Collections.IEnumerator Init(bool isInit)
	{
		if (isInit)
		{
			yield return BlackListManager.GetBlackListInfo();
			SetInfo();
			if (m_BarList.Count == 0)
			{
				Createbar();
			}
		}
		m_PageCtrl.NowPage = 1;
		UpdateBar();
		m_FocusCom.SetParts(GetFocusObjList(), true);
		update_button_link();
	}

	private void Createbar()
	{
		m_ScrollBarPanel.CreateAndSetBar((BlackListBar obj, int idx) => obj.transform.SetLocalPosZ(0f), delegate(List<BlackListBar> list)
		{
			m_BarList = list;
		}, 10, "ui/BlackList/BlackListBar");
	}

	private void SetInfo()
	{
		// Shows entries against the cap, e.g. 3 entries with a max of 50 gives "3/50".
		m_BarNumLabel.text = string.Format("{0}/{1}", BlackListManager.BlackList.Length, BlackListManager.inst.BlackListMax);
		m_PageCtrl.CalcMaxPage(BlackListManager.BlackList.Length, 10);
	}

	private void UpdateBar()
	{
		// With no entries, only the first bar stays active, showing a message in place of a
		// player, and the page count is forced to 1; this branch does not reset scrolling or
		// focus, which Init does after calling it.
		if (BlackListManager.BlackList.Length == 0)
		{
			for (int j = 0; j < m_BarList.Count; j++)
			{
				if (j == 0)
				{
					CommonUtilBase.SetActiveRecursively(m_BarList[j].gameObject, true);
					m_BarList[j].SetNotPlayerInfo(StringTable.GetStringTable(2475u));
				}
				else
				{
					CommonUtilBase.SetActiveRecursively(m_BarList[j].gameObject, false);
				}
			}
			m_PageCtrl.MaxPage = 1;
		}
		else
		{
			// Index of the first entry on this page: page index 2 starts at entry 20, so with 23
			// entries bars 0 to 2 show entries 20 to 22 and bars 3 to 9 are hidden. A negative
			// index is clamped to 0.
			int num = m_PageCtrl.NowPageAsIdx * 10;
			if (num < 0)
			{
				num = 0;
			}
			for (int i = 0; i < m_BarList.Count; i++)
			{
				if (num < BlackListManager.BlackList.Length)
				{
					CommonUtilBase.SetActiveRecursively(m_BarList[i].gameObject, true);
					BlackListElement blackListElement = BlackListManager.BlackList[num];
					m_BarList[i].PlayerName = blackListElement.name;
					m_BarList[i].PlayerNo = blackListElement.charactor_no;
					// Level and job are optional on an entry; a missing value is stored as 0, and
					// a missing job also leaves the job text empty.
					if (blackListElement.level.HasValue)
					{
						m_BarList[i].Level = blackListElement.level.Value;
					}
					else
					{
						m_BarList[i].Level = 0;
					}
					string text = string.Empty;
					if (blackListElement.job_no.HasValue)
					{
						text = GlobalResources.instance.featuresData.GetFullName(blackListElement.job_no.Value);
						m_BarList[i].JobNo = blackListElement.job_no.Value;
					}
					else
					{
						m_BarList[i].JobNo = 0;
					}
					m_BarList[i].SetPlayerInfo(blackListElement.name, m_BarList[i].Level, text, blackListElement.charactor_no);
					num++;
				}
				else
				{
					CommonUtilBase.SetActiveRecursively(m_BarList[i].gameObject, false);
				}
			}
			// Which bars are active has just changed, so scrolling is reset and focus parts and
			// links are rebuilt to match.
			m_ScrollBarPanel.ScrollReset();
			m_FocusCom.SetParts(GetFocusObjList(), false);
			update_button_link();
		}
	}

	/// <summary>
	/// Dispatches on the clicked child's GameObject name; any other name is ignored.
	/// </summary>
	public override void OnChildClick(GameObject component)
	{
		switch (component.name)
		{
		case "SearchButton":
			BlackListManager.inst.ChangeSearch(true);
			break;
		case "CloseButton":
			BlackListManager.inst.AllClose();
			break;
		case "HelpBookButton":
			OnClickHelpBook();
			break;
		}
	}

	private void OnClickHelpBook()
	{
		if (helpBookElement == null)
		{
			return;
		}
		
		// The panel is hidden while the help content runs and reactivated in its completion
		// callback.
		gameObject.SetActive(false);

		var exec = HelpContentExec.Create((res) => {
			gameObject.SetActive(true);
		},
		helpBookElement);
	}

	public override void OnBackKey()
	{
		if (m_isBackKey)
		{
			BlackListManager.inst.AllClose();
		}
	}

	private global::System.Collections.IEnumerator ClickBar(GameObject component)
	{
		// A bar with PlayerNo 0 carries no player, so the click ends at once and restores the back
		// key.
		m_isBackKey = false;
		BlackListBar bar = component.GetComponent<BlackListBar>();
		if (bar.PlayerNo == 0)
		{
			m_isBackKey = true;
			yield break;
		}
		GameObject YNWindow = CommonApiBase.CreateUi(GameConstants.UI_ROOT_PATH, "ui/JobWindow/YesNoWindow");
		YesNoWindow ynw = YNWindow.AddComponent<YesNoWindow>();
		ynw.SetText(StringTable.GetStringTable(2478u), string.Format(StringTable.GetStringTable(2479u), bar.PlayerName));
		ynw.SetButtonText(StringTable.GetStringTable(2515u), StringTable.GetStringTable(2516u));
		ynw.SetModal();
		// The yes/no window deactivates itself when answered; this polls once per frame until
		// then, then reads its result and destroys it.
		while (YNWindow.activeSelf)
		{
			yield return null;
		}
		bool isYesNo = ynw.m_result;
		UnityEngine.Object.DestroyImmediate(YNWindow);
		if (isYesNo)
		{
			// Starts as SERVERERROR so a callback that never fires counts as a server error;
			// results other than OK and SERVERERROR show no dialog.
			ServerApiResult apiResult = ServerApiResult.SERVERERROR;
			CommonUtilBase.CreateConnectDialog();
			yield return CommonApi.BlackListChangeStart(delegate(ServerApiResult result)
			{
				apiResult = result;
			}, bar.PlayerNo, false);
			// Updates the local field players whatever the server result was.
			FieldPlayerManager.inst.BlackListRegist(bar.PlayerNo, false);
			CommonUtilBase.DeleteConnectDialog();
			if (apiResult == ServerApiResult.GAMEAPIRESULT_OK)
			{
				GameObject okWindow = CommonApiBase.CreateUi(GameConstants.UI_ROOT_PATH, "ui/PlayerTower/EditTowerMember/OKWindow");
				OKWindow okw = okWindow.AddComponent<OKWindow>();
				okw.SetModal();
				okw.SetText(StringTable.GetStringTable(2480u), StringTable.GetStringTable(2481u));
				while (okWindow.activeSelf)
				{
					yield return null;
				}
				UnityEngine.Object.DestroyImmediate(okWindow);
				// Refetches the list and returns to page 1 after a successful removal.
				StartCoroutine(Init(true));
			}
			else if (apiResult == ServerApiResult.SERVERERROR)
			{
				GameObject okWindow = CommonApiBase.CreateUi(GameConstants.UI_ROOT_PATH, "ui/PlayerTower/EditTowerMember/OKWindow");
				OKWindow okw = okWindow.AddComponent<OKWindow>();
				okw.SetModal();
				okw.SetText(StringTable.GetStringTable(2476u), StringTable.GetStringTable(2477u));
				while (okWindow.activeSelf)
				{
					yield return null;
				}
				UnityEngine.Object.DestroyImmediate(okWindow);
			}
		}
		m_isBackKey = true;
	}
	
	private void SetFocus()
	{
		// Cursor mode over search, bars, page controls and close, with default left/right moves
		// disabled and cancel mapped to the close button.
		m_FocusCom = UIFocusableComponent.CreateAndSetFocus(GetFocusObjList().ToArray(), UIFocusableComponent.OperationMode.Cursor, base.gameObject);

		m_FocusCom.disableDefaultLRMove = true;
		m_FocusCom.SetCancelButtonChange(m_CloseButtonLabel.transform.parent.gameObject);
	}

	private void update_button_link()
	{
		if (null == m_FocusCom)
		{
			return;
		}
		// Links the bottom active bar to the page controls and close button, using a_page_ctrl
		// from the latest GetFocusObjList call.
		m_FocusCom.ResetItemLinkElem();
		GameObject topBtnObj = null;
		GameObject btmBtnObj = null;
		UIFocusableItemLinkUtility.FindBarListTopEndObject(m_BarList, out topBtnObj, out btmBtnObj);
		GameObject backBtnObj = m_CloseButtonLabel.transform.parent.gameObject;
		UIFocusableItemLinkUtility.FormatPageCtrl(m_FocusCom, btmBtnObj, backBtnObj, a_page_ctrl);
	}

	/// <summary>
	/// Order is search button, every bar (active or not), page-control objects, then close button;
	/// as a side effect it refreshes a_page_ctrl.
	/// </summary>
	private List<GameObject> GetFocusObjList()
	{
		List<GameObject> list = new List<GameObject>();
		list.Add(m_SearchButtonLabel.transform.parent.gameObject);
		foreach (BlackListBar mBar in m_BarList)
		{
			list.Add(mBar.gameObject);
		}
		List<GameObject> focusObjList = m_PageCtrl.GetFocusObjList();
		list.AddRange(focusObjList);
		a_page_ctrl = focusObjList.ToArray();
		list.Add(m_CloseButtonLabel.transform.parent.gameObject);
		return list;
	}
}
