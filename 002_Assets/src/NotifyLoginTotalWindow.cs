/*
 * Shows the total-login-bonus window. Create instantiates the prefab and stores the login
 * response, Awake loads the chip prefab and fills the fixed texts, and Start builds eight chips
 * for the page that contains today's count. Update then runs two timed stages: after a 0.5-second
 * delay it plays today's chip animation, then it opens an OK notify window with the gained and
 * next rewards. m_backEventSkip blocks the back key until the notify window or a chip's message
 * window reports that it has closed. The OK and skip buttons destroy this window together with the
 * notify window.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// トータルイベントメッセージ
/// </summary>
public class NotifyLoginTotalWindow : UiPanelControl
{
	[SerializeField]
	UILabel m_titleLabel;
	[SerializeField]
	UILabel m_okButtonLabel;
	[SerializeField]
	UILabel m_messageLabel;
	[SerializeField]
	UILabel m_skipButtonLabel;
	[SerializeField]
	UIGrid m_grid;
	[SerializeField]
	GameObject m_skipButton;

	LoginBonusGetResponsePacket m_responsePacket;
	LoginBonusTotalBigChip[] m_chips;
	LoginBonusTotalBigChip m_todayChip;
	/// <summary>
	/// Chips per page; Start steps pages by half this count, so consecutive pages overlap by four
	/// days.
	/// </summary>
	readonly int TOTAL_LOGIN_CHIPS_NUM = 8;
	GameObject m_chipPrefab;
	OkWindowLoginBonusNotify m_notifyWindow;
	/// <summary>
	/// Starts true, so the back key does nothing until the notify window's callback clears it.
	/// </summary>
	private bool m_backEventSkip = true;

	UIFocusableComponent m_focusCom;

	public static NotifyLoginTotalWindow Create(LoginBonusGetResponsePacket response)
	{
		GameObject bonusWindow = CommonApiBase.CreateUi(GameConstants.UI_ROOT_PATH, "ui/LoginBonus/NotifyLoginTotalWindow");
		NotifyLoginTotalWindow dialog = bonusWindow.GetComponent<NotifyLoginTotalWindow>();
		// Start reads this packet, so the window has to be made through Create.
		dialog.m_responsePacket = response;
        return dialog;
	}

    protected override void Awake()
    {
        base.Awake();
		// Loaded once and instantiated for each of the eight chips.
		m_chipPrefab = Resources.Load("ui/LoginBonus/LoginBonusTotalBigChip") as GameObject;
		m_titleLabel.text = StringTable.GetStringTable(StringTable.TableData.STRING_TABLE_CODE_397);
		m_okButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.STRING_TABLE_CODE_11); // OK
		m_messageLabel.text = StringTable.GetStringTable(StringTable.TableData.STRING_TABLE_CODE_398) + "\n" + StringTable.GetStringTable(StringTable.TableData.STRING_TABLE_CODE_399);
		m_skipButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.STRING_TABLE_CODE_405);
	}

    IEnumerator Start()
    {
		int gain = LoginBonusUtil.GetTotalGainCount(m_responsePacket.totalLoginBonusInfo.chainGainCount); // 連続した獲得数も指定。
		int todayGain = LoginBonusUtil.GetTotalGainCount(m_responsePacket.totalLoginBonusInfo.chainGainCount + 1); // 次の日付獲得数を先に取得 連続した獲得数も指定。
		bool is2ndCycle = LoginBonusUtil.Is2ndCycle(m_responsePacket.totalLoginBonusInfo.chainGainCount);
		// Integer division gives completed cycles, e.g. final day 28 and chain count 30 give
		// (29)/28 = 1, so 28 is added to each displayed day.
		int cycleCount = is2ndCycle ? Mathf.FloorToInt((m_responsePacket.totalLoginBonusInfo.chainGainCount - 1) / LoginBonusUtil.GetFinalDay()) : 0;
		// Pages advance every four days, e.g. gain 6 gives ceil(6/4) = 2.
		int currentPage = Mathf.CeilToInt(gain / (TOTAL_LOGIN_CHIPS_NUM / 2.0f));
		int totalFinalDay = LoginBonusUtil.GetFinalDay();

		//トータルログイン情報取得
		m_chips = new LoginBonusTotalBigChip[TOTAL_LOGIN_CHIPS_NUM];
		for (int index = 0; index < m_chips.Length; index++)
		{
			GameObject obj = CommonApiBase.CreatePreUI(m_chipPrefab, m_grid.transform);
			if (obj != null)
			{
				obj.AddComponent<UiComponentControl>().panelControll = this;
				m_chips[index] = obj.GetComponent<LoginBonusTotalBigChip>();
				// Page 2 gives chipDay 5 to 12 for indexes 0 to 7.
				int chipDay = (currentPage - 1) * m_chips.Length / 2 + (index + 1); // 現在表示中の獲得数 トータルが表示されているページごとに加算
				m_chips[index].Day = chipDay + cycleCount * totalFinalDay; // サイクル表現を加算

				//リストにあるチップが現在獲得したチップなら、アニメーションさせる(そうでなければそのまま表示)
				is2ndCycle = m_chips[index].Day > totalFinalDay;
				// Wraps the day into 1..totalFinalDay for the data lookup and today check, e.g.
				// with final day 28, day 28 stays 28 and day 30 becomes 2.
				int chipDay2 = chipDay % totalFinalDay;
				if (chipDay2 == 0)
                {
					chipDay2 = totalFinalDay;
                }
				// Compared with the count for chain+1, so the highlighted chip is the next day to
				// gain.
				m_chips[index].Select_Set(chipDay2 == todayGain); // チップに今日の表示を与える サイクル表現を排除
				LoginBonussElement el = GlobalResources.instance.loginBonussData.find(chipDay2); // サイクル表現を排除
				m_chips[index].SetBonusInfo(el, chipDay, gain, is2ndCycle); // サイクル表現を排除 月初にまたがっている場合はサイクルでの表示を追加
				// Uses the unwrapped day; the stamp of the chip just gained is hidden so its
				// animation can show it.
				if (chipDay == gain) // 月初またぎを加味して今日の判定
				{
					m_todayChip = m_chips[index];
					m_todayChip.StampIcon_SetHide(true);
				}
			}
		}
		// Lays out the grid once, after all chips exist.
		m_grid.Reposition();
		
		// Arms the first Update stage.
		m_animationStart = true;
		m_animationStartDelay = 0.5f;
        SetFocus();
		yield break;
	}

	bool m_animationStart;
	float m_animationStartDelay;
	bool m_windowDispStart;
	float m_windowDispStartDelay;
	void Update()
	{
		if(m_windowDispStart)
		{
			m_windowDispStartDelay -= Time.deltaTime;
			if(m_animationStartDelay <= 0.0f)
			{
				m_windowDispStart = false;

				// pickup is the reward just gained and next the one for chain+1; is3rdCycle asks
				// Is2ndCycle of the next count.
				int gain = LoginBonusUtil.GetTotalGainCount(m_responsePacket.totalLoginBonusInfo.chainGainCount); // 連続した獲得数も指定。
				LoginBonussElement pickup = GlobalResources.instance.loginBonussData.find(LoginBonusUtil.GetTotalGainCount(m_responsePacket.totalLoginBonusInfo.chainGainCount));// 今回獲得したチップ 連続した獲得数も指定。
				LoginBonussElement next = GlobalResources.instance.loginBonussData.find(LoginBonusUtil.GetTotalGainCount(m_responsePacket.totalLoginBonusInfo.chainGainCount + 1));// 次の日に獲得できるチップ 連続した獲得数も指定。
				bool is2ndCycle = LoginBonusUtil.Is2ndCycle(m_responsePacket.totalLoginBonusInfo.chainGainCount);
				bool is3rdCycle = LoginBonusUtil.Is2ndCycle(m_responsePacket.totalLoginBonusInfo.chainGainCount + 1);
				
				m_backEventSkip = true; //チップにメッセージが表示されるまで解除しない
				OkWindowLoginBonusNotify notify = LoginBonusUtil.CreateOkWindowLoginBonusNotify((ret) =>
				{
					m_backEventSkip = false;
					// Undoes the z shift applied below once the notify window closes, and lets the
					// back key work.
					m_skipButton.transform.localPosition += new Vector3(0.0f, 0.0f, 610.0f);
				}, StringTable.GetStringTable(StringTable.TableData.STRING_TABLE_CODE_397)
				, m_responsePacket.totalLoginBonusInfo.isSendMailBonus
				, pickup
				, next
				, true
				, m_responsePacket.totalLoginBonusInfo.chainGainCount // 連続した獲得数も指定
				, is2ndCycle, is3rdCycle); // 新サイクルの表示
				notify.transform.localPosition = notify.transform.localPosition - new Vector3(0.0f, 30.0f, 0.0f);
				m_notifyWindow = notify;

				// Brings the skip button in front of the notify window while it is open.
				m_skipButton.transform.localPosition -= new Vector3(0.0f, 0.0f, 610.0f); //一番手前にボタン設置
			}
		}

		if(m_animationStart)
		{
			m_animationStartDelay -= Time.deltaTime;
			if(m_animationStartDelay <= 0.0f)
			{
				m_animationStart = false;

				// With no chip matching today's gain, the notify window opens without an
				// animation.
				if(m_todayChip != null)
				{
					m_todayChip.StartLoginBonusAnimation(()=>
					{
						m_windowDispStart = true;
						m_windowDispStartDelay = 0.0f;
					});
				}
				else
				{
					m_windowDispStart = true;
					m_windowDispStartDelay = 0.0f;
				}
			}
		}
	}

	public override void OnChildClick(GameObject component)
	{
		// Buttons are told apart by GameObject name.
		switch(component.name)
		{
		case "OKButton": OnBackKey(); break;
		case "SkipButton": //スキップボタン
			Destroy(gameObject);
			if(m_notifyWindow != null)
			{
				Destroy(m_notifyWindow.gameObject);
			}
			break;
		}

		if (component == null)
		{
			return;
		}
		// A click on a chip opens its message window and blocks the back key until that window
		// reports closing.
		LoginBonusTotalBigChip chip = component.GetComponent<LoginBonusTotalBigChip>();
		if (chip == null)
		{
			return;
		}

		m_backEventSkip = true;
		StartCoroutine(chip.OpenLoginBonusMessageWindow(() =>
		{
			m_backEventSkip = false;
		}));
	}

	/*
	 * 戻る.
	 */
	public override void OnBackKey()
	{
		// Ignored while a notify or chip message window is still open.
		if (m_backEventSkip)
		{
			return;
		}
		Destroy(gameObject);
		if (m_notifyWindow != null)
		{
			Destroy(m_notifyWindow.gameObject);
		}
	}

	private void SetFocus()
	{
		//フォーカス送り
		m_focusCom = UIFocusableComponent.CreateAndSetFocus(this.GetFocusObjList().ToArray(),
															 UIFocusableComponent.OperationMode.Cursor,
															 gameObject);

		// Cancel moves focus to the OK button instead of closing the window.
		m_focusCom.onCancelKeyAction = () =>
		{
			m_focusCom.SelectObject(m_okButtonLabel.transform.parent.gameObject, false);
		};
	}

	/// <summary>
	/// フォーカスオブジェクトを取得.
	/// </summary>
	/// <returns>The focus object.</returns>
	private List<GameObject> GetFocusObjList()
	{
		List<GameObject> focusObjList = new List<GameObject>();
		//OKボタン
		focusObjList.Add(m_okButtonLabel.transform.parent.gameObject);
		//スキップボタン
		focusObjList.Add(m_skipButton);
		return focusObjList;
	}
}
