/*
 * Builds and runs a login-bonus panel with two tabs: a scrolling list of up to seven daily reward
 * bars and a paged 6×5 grid of cumulative-login chips. Start hides the cumulative root, fetches
 * daily info from the server to fill the bars, then fetches cumulative counts to build the chips
 * and page control. It then wires controller focus links across both and opens on the daily tab.
 * Focus setup reads both the bars and the chips, so it has to run after both loads. Child clicks
 * switch tabs, open the help book, close the panel, or open a chip's detail window while back-key
 * closing is held off.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UGUI;


public class LoginBonus : UiPanelControl 
{
	/// <summary>
	/// Colour given to the active tab button's sprite; the inactive one gets DEFAULT_COLOR.
	/// </summary>
	private readonly Color32 SELECT_COLOR = new Color32(84,255,0,255);
	private readonly Color DEFAULT_COLOR = Color.white;

	/// <summary>
	/// One page shows 6 × 5 = 30 chips, and the same 30 chip objects are reused for every page.
	/// </summary>
	private readonly int TOTAL_LOGIN_LIST_COLUMN = 6;
	private readonly int TOTAL_LOGIN_LIST_LINE = 5;
	/// <summary>
	/// Starting page count, giving 12 × 30 = 360 days; LoadTotalLogin raises it if the bonus data
	/// runs longer.
	/// </summary>
	private readonly int TOTAL_LOGIN_PAGE_MAX = 12;

	/// <summary>
	/// Y scale of the message frame on each tab, set in ChangeMode.
	/// </summary>
	private readonly float LOGIN_CONTINUE_MESSAGE_BAR_SIZE = 180.0f;
	private readonly float LOGIN_TOTAL_MESSAGE_BAR_SIZE = 150.0f;

	private enum Mode
	{
		LoginContinue,
		LoginTotal,
	};

	[SerializeField] private UILabel m_LeftTitleLabel = null;
	[SerializeField] private UILabel m_RightTitleLabel = null;
	[SerializeField] private UILabel m_CloseButtonLabel = null;
	[SerializeField] private UILabel m_LoginContinueButtonLabel = null;
	[SerializeField] private UILabel m_LoginTotalButtonLabel = null;

	[SerializeField] private UILabel m_MessageLabel = null;
	[SerializeField] private UISprite m_MessageFrameSp = null;

	[SerializeField] private UISprite m_LoginContinueButtonSp = null;
	[SerializeField] private UISprite m_LoginTotalButtonSp = null;


	[SerializeField] private GameObject m_LoginContinueRootObj = null;
	[SerializeField] private ScrollBarPanel_lambda m_ScrollBarPanel = null;

	[SerializeField] private GameObject m_LoginTotalRootObj = null;
	[SerializeField] private BarPageControl m_BarPageCtrl = null;
	[SerializeField] private UIGrid m_Grid = null;
	[SerializeField] private GameObject m_helpBookButton = null;

	private Mode m_SelectMode = Mode.LoginContinue;
	private GameObject m_BarPrefab = null;
	private GameObject m_ChipPrefab = null;
	/// <summary>
	/// One slot per daily bonus day 1..7; a day with no configured item leaves its slot null.
	/// </summary>
	private GameObject[] m_RewardBars = new GameObject[7];
	private LoginBonusTotalChip[] m_Chips = null;
	/// <summary>
	/// Display count, clamped in LoadTotalLogin to the last day on the last page; the raw server
	/// value is kept separately for the cycle offset.
	/// </summary>
	private int m_TotalLoginGainCnt = 0;
	private int m_RawTotalLoginGainCnt = 0;
	private bool m_Is2ndCycle = false;
	/// <summary>
	/// True while a chip's message window is open, so OnBackKey ignores the back key instead of
	/// closing the panel.
	/// </summary>
	private bool m_backEventSkip = false;
	private UIFocusableComponent m_FocusCom = null;

	private HelpBookElement helpBookElement;

	protected override void Awake()
	{
		base.Awake();

		// The main UI stays hidden while this panel is open; closing by button or back key turns
		// it back on.
		UIManager.MainUIVisible = false;

		// If the chip prefab fails to load, LoadTotalLogin exits before building the grid.
		m_BarPrefab = Resources.Load("ui/LoginBonus/LoginRewardBar") as GameObject;
		m_ChipPrefab = Resources.Load("ui/LoginBonus/LoginBonusTotalChip") as GameObject;

		m_LeftTitleLabel.text = StringTable.GetStringTable(StringTable.TableData.GACHA_PRESENT_YES);
		m_RightTitleLabel.text = StringTable.GetStringTable(StringTable.TableData.HOMESCREEN_LOGINBONUS);
		m_CloseButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.OKBUTTON);
		m_LoginContinueButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.LOGINBONUS_CONTINUATION);
		m_LoginTotalButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.LOGINBONUS_CUMULATIVE);
		m_MessageLabel.text = StringTable.GetStringTable(StringTable.TableData.LOGINBONUS_LOGINTODAY);

		//ヘルプブックがこの画面に必要かを公開側データから読み込んでいる
		ContentInviteElement? contentInviteData = GlobalResources.instance.contentInviteData.Find(UiWindowNameEnum.LoginBonus);
		// The lookup yields a nullable entry; a help book is fetched only when an entry exists and
		// is enabled.
		if (contentInviteData != null)
		{
			if (contentInviteData.Value.isEnable == true)
			{
				helpBookElement = GlobalResources.instance.helpBookData.find(contentInviteData.Value.help_book_id);
			}
		}

		// With no help book the button is hidden; OnClickHelpBook also checks for null.
		if (helpBookElement == null)
		{
			m_helpBookButton.SetActive(false);
		}

		InfoUpdate();
	}

	private IEnumerator Start()
	{
		// The cumulative root stays hidden until ChangeMode activates it.
		m_LoginTotalRootObj.SetActive(false);

		// The daily fetch finishes before the cumulative fetch starts, so the two connect dialogs
		// never overlap.
		yield return InfoUpdate();

		yield return LoadTotalLogin();

		// SetFocus indexes m_Chips and m_RewardBars, so it must come after both loads.
		SetFocus();

		ChangeMode(Mode.LoginContinue);
	}

	/// <summary>
	/// Shows a connect dialog while asking the server for the daily gain value. It then makes one
	/// bar per configured day, marking a day as received when it is at or below the derived gain
	/// count. For example, a count of 3 marks days 1–3 as received and 4–7 as not.
	/// </summary>
	private IEnumerator InfoUpdate()
	{
		CommonUtilBase.CreateConnectDialog();

		// Stays 0 if the callback never runs, which marks no day as received.
		int totalGain = 0;
		yield return CommonApi.EverydayLoginGetInfoStart (
				(int gain, int login) => {
					totalGain = gain;
				});

		int gainNum = LoginBonusUtil.GetGainCount(totalGain);

		for( int i = 0; i < m_RewardBars.Length; i++ )
		{
			bool IsGet = (gainNum >= i + 1);

			int itemNo = GlobalResources.instance.constData.GetEverydayLoginBonus(i + 1);
			// A day without a configured item gets no bar.
			if( itemNo <= 0 )
			{
				continue;
			}

			ItemElement item = GlobalResources.instance.itemData.find(itemNo);

			GameObject barObj = CommonApiBase.CreatePreUI(m_BarPrefab, m_ScrollBarPanel.BarRoot.transform);
			if (barObj != null)
			{
				LoginRewardBar bar = barObj.GetComponent<LoginRewardBar>();

				// The quantity shown is always 1.
				bar.SetInfo(i + 1, item.jpName, 1, IsGet);
				m_RewardBars[i] = barObj;

				m_ScrollBarPanel.AddBar(barObj);
			}
		}

		// Scroll position goes back to the start once all bars are added.
		m_ScrollBarPanel.ScrollReset();

		CommonUtilBase.DeleteConnectDialog();
	}

	private IEnumerator LoadTotalLogin()
	{
		if (m_ChipPrefab == null)
		{
			yield break;
		}

		CommonUtilBase.CreateConnectDialog();

		// Defaults stay in place if the server callback is not invoked.
		m_TotalLoginGainCnt = 1;
		m_RawTotalLoginGainCnt = 1;
		m_Is2ndCycle = false;
		yield return CommonApi.TotalLoginGetInfoStart(
			(int gain_count, int login_count) => {
				// The display count comes from LoginBonusUtil, while the raw count decides whether
				// a second cycle applies.
				m_TotalLoginGainCnt = LoginBonusUtil.GetTotalGainCount(gain_count);
				m_RawTotalLoginGainCnt = gain_count;
				m_Is2ndCycle = LoginBonusUtil.Is2ndCycle(m_RawTotalLoginGainCnt);
			});


		CommonUtilBase.DeleteConnectDialog();

		m_Chips = new LoginBonusTotalChip[TOTAL_LOGIN_LIST_COLUMN * TOTAL_LOGIN_LIST_LINE];
		for (int i = 0; i < m_Chips.Length; i++)
		{
			GameObject go = CommonApiBase.CreatePreUI(m_ChipPrefab, m_Grid.transform);
			if (go != null)
			{
				// Each chip gets a UiComponentControl pointing back at this panel, so a chip click
				// can reach OnChildClick, where the chip component is detected.
				go.AddComponent<UiComponentControl>().panelControll = this;

				m_Chips[i] = go.GetComponent<LoginBonusTotalChip>();
			}
		}

		m_Grid.maxPerLine = TOTAL_LOGIN_LIST_COLUMN;
		m_Grid.Reposition();

		m_BarPageCtrl.MaxPage = TOTAL_LOGIN_PAGE_MAX;
		LoginBonussElement lastElem = GlobalResources.instance.loginBonussData.getFinalDay();
		if (lastElem != null)
		{
			// Example: if the final day is 400, then ceil(400 / 30) = 14, which is more than 12,
			// so the page control gets 14 pages.
			int dataMaxPage = Mathf.CeilToInt(lastElem.day / (float)m_Chips.Length);
			if (m_BarPageCtrl.MaxPage < dataMaxPage)
			{
				m_BarPageCtrl.MaxPage = dataMaxPage;
			}
		}

		// With 12 pages the last day is 360, and a count of 400 is cut down to 360 so the page
		// math stays in range.
		int endLoginDay = m_BarPageCtrl.MaxPage * m_Chips.Length;
		if (m_TotalLoginGainCnt > endLoginDay)
		{
			m_TotalLoginGainCnt = endLoginDay;
		}

		// Opens on the page holding the current count; for example, 45 gives ceil(45 / 30) = page
		// 2.
		int page = Mathf.CeilToInt(m_TotalLoginGainCnt / (float)(m_Chips.Length));
		TotalLogin_ChangePage(page);

		// After the first draw, page arrows and page input redraw through this callback.
		m_BarPageCtrl.UpdateFunc = (int selectPage) => {
			TotalLogin_ChangePage(selectPage);
		};
	}

	/// <summary>
	/// Clamps the page to 1..MaxPage and fills all 30 chips. Chip i on page p has day (p − 1) × 30
	/// + i + 1. Bonus data is looked up by that day, while the day label is shifted by whole
	/// finished cycles.
	/// </summary>
	private void TotalLogin_ChangePage(int _page)
	{
		_page = Mathf.Clamp(_page, 1, m_BarPageCtrl.MaxPage);
		m_BarPageCtrl.NowPage = _page;

		//rawと差があるので早いうちに計算を済ませておく
		int addDayOf2ndCycle = m_Is2ndCycle ? Mathf.FloorToInt((m_RawTotalLoginGainCnt - 1) / LoginBonusUtil.GetFinalDay()) : 0;

		for (int i = 0; i < m_Chips.Length; i++)
		{
			int day = ((_page - 1) * m_Chips.Length) + (i + 1);
			m_Chips[i].Day = day + addDayOf2ndCycle * LoginBonusUtil.GetFinalDay();
			// The highlighted chip is the next day to earn; a count of 5 highlights day 6.
			m_Chips[i].Select_Set(day == (m_TotalLoginGainCnt + 1));

			LoginBonussElement bonusInfo = GlobalResources.instance.loginBonussData.find(day);
			m_Chips[i].SetBonusInfo(bonusInfo, day, m_TotalLoginGainCnt, m_Is2ndCycle);
		}
	}

	// selecterからモード切り替え
	private void ChangeMode(Mode _mode)
	{
		// Both roots are hidden and both buttons reset before the chosen tab is enabled, so only
		// one tab is ever visible.
		m_SelectMode = _mode;

		m_LoginContinueRootObj.SetActive(false);
		m_LoginTotalRootObj.SetActive(false);

		m_LoginContinueButtonSp.color = DEFAULT_COLOR;
		m_LoginTotalButtonSp.color = DEFAULT_COLOR;

		switch (m_SelectMode)
		{
			case Mode.LoginContinue:
				m_LoginContinueRootObj.SetActive(true);
				m_LoginContinueButtonSp.color = SELECT_COLOR;

				m_RightTitleLabel.text = StringTable.GetStringTable(StringTable.TableData.HOMESCREEN_LOGINBONUS);
				m_MessageLabel.text = StringTable.GetStringTable(StringTable.TableData.LOGINBONUS_LOGINTODAY);
				m_MessageFrameSp.transform.SetLocalScaleY(LOGIN_CONTINUE_MESSAGE_BAR_SIZE);
				break;
			case Mode.LoginTotal:
				m_LoginTotalRootObj.SetActive(true);
				m_LoginTotalButtonSp.color = SELECT_COLOR;

				m_RightTitleLabel.text = StringTable.GetStringTable(StringTable.TableData.LOGIN_BONUS_CALLED);
				m_MessageLabel.text = StringTable.GetStringTable(StringTable.TableData.LOGIN_BONUS_CUMMULATIVE_GIFT) + "\n" + StringTable.GetStringTable(StringTable.TableData.LOGIN_BONUS_CUMMULATIVE_GIFT_EX);
				m_MessageFrameSp.transform.SetLocalScaleY(LOGIN_TOTAL_MESSAGE_BAR_SIZE);

				// Each time the cumulative tab opens, it jumps back to the page holding the
				// current count.
				int page = Mathf.CeilToInt(m_TotalLoginGainCnt / (float)m_Chips.Length);
				TotalLogin_ChangePage(page);

				break;
		}
	}

	/// <summary>
	/// Shows a yellow text popup for the daily bonus at the derived gain count. It returns without
	/// a popup when no item is configured for that count. The heading comes from a table key built
	/// from count + 2.
	/// </summary>
	public static void ShowBornusMessage(int total_gain)
	{
		int count = LoginBonusUtil.GetGainCount(total_gain);
		int itemNo = GlobalResources.instance.constData.GetEverydayLoginBonus(count);
		if (itemNo <= 0)
		{
			return;
		}

		ItemElement item = GlobalResources.instance.itemData.find(itemNo);

		string today = StringTable.StringTableGetValue("LoginBonusUI" + (count + 2));
		string receiveString = StringTable.GetStringTable(StringTable.TableData.HINT_MESSAGE5);
		string close = StringTable.GetStringTable(StringTable.TableData.HINT_MESSAGE6);

		// The quantity shown is always 1.
		string mesage = today + receiveString + "\n" + item.jpName + " ×" + 1 + "\n" + close;
		InformTextWindow.ShowText(mesage, false, Color.yellow);
	}

	// ボタン動作
	public override void OnChildClick(GameObject component)
	{
		// Matches on GameObject names, so these strings must match the names of the button
		// objects.
		switch (component.name)
		{
			case "CloseButton":
				{
					UIManager.MainUIVisible = true;
					// Removes the panel at once; the main UI is restored first.
					DestroyImmediate(gameObject);
				}
				break;
			case "LoginContinueButton":
				{
					ChangeMode(Mode.LoginContinue);
				}
				break;
			case "LoginTotalButton":
				{
					ChangeMode(Mode.LoginTotal);
				}
				break;

			case "HelpBookButton":
				{
					OnClickHelpBook();
				}
				break;
		}

		// Runs for every click after the switch; only chip objects carry LoginBonusTotalChip.
		if (component != null)
		{
			LoginBonusTotalChip chip = component.GetComponent<LoginBonusTotalChip>();
			if (chip != null)
			{
				// The flag is set before the window coroutine starts, and its completion callback
				// clears it.
				m_backEventSkip = true;
				StartCoroutine(
					chip.OpenLoginBonusMessageWindow(
						() => { m_backEventSkip = false; }
					)
				);
			}
		}
	}

	private void OnClickHelpBook()
	{
		if (helpBookElement == null) return;

		// The panel is hidden while the help content runs and shown again in that content's result
		// callback.
		gameObject.SetActive(false);

		var exec = HelpContentExec.Create(
			(res) => {

				gameObject.SetActive(true);
			}
			,helpBookElement
		);
	}

	// 戻るキー動作
	public override void OnBackKey()
	{
		if (m_backEventSkip)
		{
			return;
		}
		UIManager.MainUIVisible = true;
		DestroyImmediate(gameObject);
	}


	/// <summary>
	/// Creates the focus component over the list from GetFocusObjList and makes Cancel jump to the
	/// close button. It then builds explicit up/down/left/right links for every grid cell, the
	/// three page controls and the close button. Grid edges lead to the tab button, the page
	/// controls or the close button.
	/// </summary>
	private void SetFocus()
	{
		m_FocusCom = UIFocusableComponent.CreateAndSetFocus(GetFocusObjList().ToArray(), UIFocusableComponent.OperationMode.Cursor, gameObject);
		m_FocusCom.onCancelKeyAction = () => {
			m_FocusCom.SelectObject(m_CloseButtonLabel.transform.parent.gameObject, false);
		};

		List<UIFocusableItemLinkElem> linkElemList = new List<UIFocusableItemLinkElem>();
		int maxIdx = m_Chips.Length - 1;
		for (int yidx = 0; yidx < TOTAL_LOGIN_LIST_LINE; yidx++)
		{
			for (int xidx = 0; xidx < TOTAL_LOGIN_LIST_COLUMN; xidx++)
			{
				// Clamping keeps every neighbour index within 0..29; the top-row up, bottom-row
				// down and first-column left links are replaced below.
				int focusIdx = Mathf.Clamp((yidx * TOTAL_LOGIN_LIST_COLUMN) + xidx, 0, maxIdx);
				int upIdx = Mathf.Clamp(((yidx - 1) * TOTAL_LOGIN_LIST_COLUMN) + xidx, 0, maxIdx);
				int downIdx = Mathf.Clamp(((yidx + 1) * TOTAL_LOGIN_LIST_COLUMN) + xidx, 0, maxIdx);
				int rightIdx = Mathf.Clamp((yidx * TOTAL_LOGIN_LIST_COLUMN) + xidx + 1, 0, maxIdx);
				int leftIdx = Mathf.Clamp((yidx * TOTAL_LOGIN_LIST_COLUMN) + xidx - 1, 0, maxIdx);

				GameObject thisObj = m_Chips[focusIdx].gameObject;
				GameObject upObj = null;
				GameObject downObj = null;
				GameObject leftObj = null;
				GameObject rightObj = null;

				//up
				upObj = m_Chips[upIdx].gameObject;
				if (yidx == 0)
				{
					upObj = m_LoginTotalButtonLabel.transform.parent.gameObject;
				}

				//down
				downObj = m_Chips[downIdx].gameObject;
				if (yidx == TOTAL_LOGIN_LIST_LINE - 1)
				{
					// 6 / 3 = 2, so bottom-row columns 0–1 lead down to the left arrow, 2–3 to the
					// page input and 4–5 to the right arrow.
					int divValue = TOTAL_LOGIN_LIST_COLUMN / 3;
					if (xidx < divValue)
					{
						downObj = m_BarPageCtrl.LeftArrowObject;
					}
					else if (xidx >= divValue && xidx < (divValue * 2))
					{
						downObj = m_BarPageCtrl.PageInputObject;
					}
					else
					{
						downObj = m_BarPageCtrl.RightArrowObject;
					}
				}

				//right
				rightObj = m_Chips[rightIdx].gameObject;
				if (xidx == TOTAL_LOGIN_LIST_COLUMN - 1)
				{
					// The rightmost column has no right neighbour.
					rightObj = null;
				}

				//left
				leftObj = m_Chips[leftIdx].gameObject;
				if (xidx == 0)
				{
					// 5 / 2 = 2, so rows 0–1 lead left to the cumulative tab button and rows 2–4
					// to the close button.
					int divValue = TOTAL_LOGIN_LIST_LINE / 2;
					if (yidx < divValue)
					{
						leftObj = m_LoginTotalButtonLabel.transform.parent.gameObject;
					}
					else
					{
						leftObj = m_CloseButtonLabel.transform.parent.gameObject;
					}
				}

				linkElemList.Add(new UIFocusableItemLinkElem(thisObj, upObj, downObj, rightObj, leftObj));
			}
		}

		//pageinput
		int divPageInput = TOTAL_LOGIN_LIST_COLUMN / 3;
		//pgleft
		GameObject upObjPgLeft = null;
		GameObject downObjPgLeft = null;
		GameObject rightObjPgLeft = null;
		GameObject leftObjPgLeft = null;
		// Up from the left arrow, page input and right arrow goes to bottom-row chips 24, 26 and
		// 28.
		int cidxPgLeft = Mathf.Clamp(((TOTAL_LOGIN_LIST_LINE - 1) * TOTAL_LOGIN_LIST_COLUMN) + (divPageInput * 0), 0, maxIdx);
		upObjPgLeft = m_Chips[cidxPgLeft].gameObject;
		downObjPgLeft = m_CloseButtonLabel.transform.parent.gameObject;
		rightObjPgLeft = m_BarPageCtrl.PageInputObject;
		leftObjPgLeft = m_CloseButtonLabel.transform.parent.gameObject;
		linkElemList.Add(new UIFocusableItemLinkElem(m_BarPageCtrl.LeftArrowObject, upObjPgLeft, downObjPgLeft, rightObjPgLeft, leftObjPgLeft));
		//pginput
		GameObject upObjPgInput = null;
		GameObject downObjPgInput = null;
		GameObject rightObjPgInput = null;
		GameObject leftObjPgInput = null;
		int cidxPgInput = Mathf.Clamp(((TOTAL_LOGIN_LIST_LINE - 1) * TOTAL_LOGIN_LIST_COLUMN) + divPageInput, 0, maxIdx);
		upObjPgInput = m_Chips[cidxPgInput].gameObject;
		downObjPgInput = m_CloseButtonLabel.transform.parent.gameObject;
		rightObjPgInput = m_BarPageCtrl.RightArrowObject;
		leftObjPgInput = m_BarPageCtrl.LeftArrowObject;
		linkElemList.Add(new UIFocusableItemLinkElem(m_BarPageCtrl.PageInputObject, upObjPgInput, downObjPgInput, rightObjPgInput, leftObjPgInput));
		//pgright
		GameObject upObjPgRight = null;
		GameObject downObjPgRight = null;
		GameObject rightObjPgRight = null;
		GameObject leftObjPgRight = null;
		int cidxPgRight = Mathf.Clamp(((TOTAL_LOGIN_LIST_LINE - 1) * TOTAL_LOGIN_LIST_COLUMN) + (divPageInput * 2), 0, maxIdx);
		upObjPgRight = m_Chips[cidxPgRight].gameObject;
		downObjPgRight = m_CloseButtonLabel.transform.parent.gameObject;
		rightObjPgRight = m_CloseButtonLabel.transform.parent.gameObject;
		leftObjPgRight = m_BarPageCtrl.PageInputObject;
		linkElemList.Add(new UIFocusableItemLinkElem(m_BarPageCtrl.RightArrowObject, upObjPgRight, downObjPgRight, rightObjPgRight, leftObjPgRight));

		//close
		GameObject upObjClose = null;
		GameObject downObjClose = null;
		GameObject rightObjClose = null;
		GameObject leftObjClose = null;
		// Both up and right from the close button lead to the left page arrow; down and left are
		// left unlinked.
		upObjClose = m_BarPageCtrl.LeftArrowObject;
		rightObjClose = m_BarPageCtrl.LeftArrowObject;
		linkElemList.Add(new UIFocusableItemLinkElem(m_CloseButtonLabel.transform.parent.gameObject, upObjClose, downObjClose, rightObjClose, leftObjClose));

		for (int i = 0; i < linkElemList.Count; i++)
		{
			m_FocusCom.AddItemLinkElem(linkElemList[i]);
		}
	}

	/// <summary>
	/// Order: the two tab buttons, all seven reward bar slots, the 30 chips, the page control's own
	/// objects, then the close button.
	/// </summary>
	private System.Collections.Generic.List<GameObject> GetFocusObjList()
	{
		System.Collections.Generic.List<GameObject> retObjList = new System.Collections.Generic.List<GameObject>();

		retObjList.Add(m_LoginContinueButtonLabel.transform.parent.gameObject);
		retObjList.Add(m_LoginTotalButtonLabel.transform.parent.gameObject);

		foreach (GameObject bar in m_RewardBars)
		{
			retObjList.Add(bar);
		}

		for (int i = 0; i < m_Chips.Length; i++)
		{
			retObjList.Add(m_Chips[i].gameObject);
		}

		retObjList.AddRange(m_BarPageCtrl.GetFocusObjList());

		retObjList.Add(m_CloseButtonLabel.transform.parent.gameObject);

		return retObjList;
	}
}
