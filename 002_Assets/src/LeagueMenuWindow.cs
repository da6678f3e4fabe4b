/*
 * Drives a league menu panel. Awake wires each button to report clicks back to the panel, fills
 * fixed labels and builds a cursor-focus map. Start runs Init, which asks the server to initialise
 * league data, then fetches status and match results to fill the labels and to enable or grey out
 * buttons. Clicks reach OnChildClick; they are dropped until Init succeeds or while another click
 * runs, and otherwise start ClickTask, which opens a sub-window and waits for it. The flags
 * m_isInit, m_isProcessing and m_isBackKey are shared across these coroutines, and a full-screen
 * collider blocks touches during each wait.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class LeagueMenuWindow : UiPanelControl
{
	private enum ENTRY_SEARCH_CATEGORY
	{
		FREE_DEATH_MATCH,
		TEAM_DEATH_MATCH
	}

	[SerializeField]
	private UILabel m_nameLabel;

	[SerializeField]
	private UILabel m_rankPointLabel;

	[SerializeField]
	private UILabel m_staminaInfoLabel;

	[SerializeField]
	private UILabel m_staminaRecoverButtonLabel;

	[SerializeField]
	private UILabel m_toralRankingLabel;

	[SerializeField]
	private UILabel m_toralRankingRankLabel;

	[SerializeField]
	private UILabel m_featureRankingLabel;

	[SerializeField]
	private UILabel m_featureRankingRankLabel;

	[SerializeField]
	private UILabel m_resultInfoLabel;

	[SerializeField]
	private UILabel m_rankingButtonLabel;

	[SerializeField]
	private UILabel m_rankMatchButtonLabel;

	[SerializeField]
	private UILabel m_rankMatchButtonUseLabel;

	[SerializeField]
	private UILabel m_practiceButtonLabel;

	[SerializeField]
	private UILabel m_ruleDescButtonLabel;

	[SerializeField]
	private UILabel m_inspectionButtonLabel;

	[SerializeField]
	private UILabel m_rewardButtonLabel;

	[SerializeField]
	private UILabel m_closeButtonLabel;

	[SerializeField]
	private GameObject m_staminaRecoverButton;

	[SerializeField]
	private GameObject m_rankingButton;

	[SerializeField]
	private GameObject m_rankMatchButton;

	[SerializeField]
	private GameObject m_practiceMatchButton;

	[SerializeField]
	private GameObject m_ruleDescButton;

	[SerializeField]
	private GameObject m_inspectionButton;

	[SerializeField]
	private GameObject m_rewardButton;

	[SerializeField]
	private GameObject m_closeButton;

	[SerializeField]
	private GameObject m_helpBookButton;

	[SerializeField]
	private UISprite m_leagueRankIconSprite;

	[SerializeField]
	private UISprite m_staminaRecoverButtonSprite;

	[SerializeField]
	private UISprite m_staminaRecoverIconSprite;

	[SerializeField]
	private UISprite m_rankMatchButtonSprite;

	[SerializeField]
	private UISprite m_rankMatchIconSprite;

	/// <summary>
	/// Full-screen blocker. Awake sizes it to the screen and moves its center to z = -10, and it is
	/// enabled only while Init or a click task is in progress, so taps on the buttons behind it are
	/// swallowed.
	/// </summary>
	[SerializeField]
	private BoxCollider m_ScreenCollider;

	/// <summary>
	/// Set true only at the end of a successful Init. OnChildClick ignores clicks until then, so a
	/// failed server init leaves all buttons inert until the error dialog closes the panel.
	/// </summary>
	private bool m_isInit;

	/// <summary>
	/// Decides whether OnBackKey may close the panel. Each task clears it while it shows a dialog
	/// and sets it again once that dialog is gone.
	/// </summary>
	private bool m_isBackKey;

	/// <summary>
	/// Held for the duration of a click so a second click cannot start a parallel task. Some dialog
	/// callbacks reset it themselves, because the code after the switch in ClickTask does not
	/// always get to run.
	/// </summary>
	private bool m_isProcessing;

	/// <summary>
	/// Read once in Awake. It is the denominator of the stamina label and the stamina value used
	/// when the status callback does not run.
	/// </summary>
	private int m_staminaMax;

	private readonly int PAGE_MAX_BAR = 10;

	private readonly float LEAGUE_STATUS_GET_INTERVAL = 30f;

	/// <summary>
	/// Refresh request raised by ItemUseTask after a stamina item is used. Update clears it and
	/// starts UpdateLeagueStatus, so each request yields one refresh.
	/// </summary>
	private bool m_leagueStatusGetUpdate;

	/// <summary>
	/// Set by the match dialog's callback. ClickTask checks it after the entry task ends and
	/// replays the same click to enter again.
	/// </summary>
	private bool m_retryEntry;

	/// <summary>
	/// Last status response. StaminaRecoverClickTask reads its ticket_use_count and the reward
	/// window is built from it, so both depend on UpdateLeagueStatus having run.
	/// </summary>
	private LeagueStatusGetResponse m_pvStatusResponse;

	private LeagueGvStatusGetResponse m_gvStatusResponse;

	private HelpBookElement m_helpBookElement;

	private UIFocusableComponent m_FocusCom;

	/// <summary>
	/// Instantiates the prefab under the UI root and returns its component. Unity calls Awake when
	/// the object is created active, and calls Start before its first Update.
	/// </summary>
	public static LeagueMenuWindow Create()
	{
		GameObject gameObject = CommonApiBase.CreateUi(GameConstants.UI_ROOT_PATH, "ui/League/LeagueMenuWindow");
		return gameObject.GetComponent<LeagueMenuWindow>();
	}

	/// <summary>
	/// Gives each button a UiComponentControl whose panelControll is this panel, sets the static
	/// label texts and clears the dynamic ones. It also drops buttons that are not available on
	/// this platform or configuration, then builds the help book reference and the focus map.
	/// </summary>
	protected override void Awake()
	{
		base.Awake();
		m_staminaRecoverButton.AddComponent<UiComponentControl>().panelControll = this;
		m_rankingButton.AddComponent<UiComponentControl>().panelControll = this;
		m_rankMatchButton.AddComponent<UiComponentControl>().panelControll = this;
		m_practiceMatchButton.AddComponent<UiComponentControl>().panelControll = this;
		m_ruleDescButton.AddComponent<UiComponentControl>().panelControll = this;
		// The inspection button and its label may be unassigned in the prefab, so both are
		// null-checked here.
		if (m_inspectionButton != null)
		{
			m_inspectionButton.AddComponent<UiComponentControl>().panelControll = this;
		}
		m_rewardButton.AddComponent<UiComponentControl>().panelControll = this;
		m_closeButton.AddComponent<UiComponentControl>().panelControll = this;
		m_helpBookButton.AddComponent<UiComponentControl>().panelControll = this;
		m_nameLabel.text = string.Empty;
		m_rankPointLabel.text = string.Empty;
		m_staminaInfoLabel.text = string.Empty;
		m_staminaRecoverButtonLabel.text = StringTable.GetStringTable(4997);
		m_toralRankingLabel.text = StringTable.GetStringTable(5022);
		m_toralRankingRankLabel.text = string.Empty;
		m_featureRankingLabel.text = StringTable.GetStringTable(5023);
		m_featureRankingRankLabel.text = string.Empty;
		m_resultInfoLabel.text = string.Empty;
		m_rankingButtonLabel.text = StringTable.GetStringTable(2382);
		m_rankMatchButtonLabel.text = StringTable.GetStringTable(5024);
		m_practiceButtonLabel.text = StringTable.GetStringTable(5025);
		m_ruleDescButtonLabel.text = StringTable.GetStringTable(2145);
		if (m_inspectionButtonLabel != null)
		{
			m_inspectionButtonLabel.text = StringTable.GetStringTable(2123);
		}
		m_rewardButtonLabel.text = StringTable.GetStringTable(4996);
		m_closeButtonLabel.text = StringTable.GetStringTable(0);
		m_staminaMax = LeagueUtil.GetStaminaMax();
		m_isInit = false;
		// Keeps the x and y of the collider center but sets z to -10, then sizes it to the screen
		// in pixels. It starts disabled, and Init turns it on.
		m_ScreenCollider.center = new Vector3(m_ScreenCollider.center.x, m_ScreenCollider.center.y, -10f);
		m_ScreenCollider.size = new Vector3(Screen.width, Screen.height, 1f);
		m_ScreenCollider.enabled = false;
		// Removes the UiComponentControl on the blocker's object so taps on the blocker are not
		// reported as button clicks.
		UnityEngine.Object.Destroy(m_ScreenCollider.gameObject.GetComponent<UiComponentControl>());
		m_isBackKey = true;
		m_isProcessing = false;
		// With IgnoreACShop set, the stamina button is destroyed. The later null checks rely on
		// Unity's == reporting a destroyed object as null.
		if (AvabelSetting.Instance.GetDataOnPlatform().IgnoreACShop && m_staminaRecoverButton != null)
		{
			UnityEngine.Object.Destroy(m_staminaRecoverButton);
		}
		// When the inspector UI is disabled, the button is destroyed and the field nulled. Init,
		// SetFocus and GetFocusObjList test this field to choose the layout and focus links
		// without it.
		if (!LeagueUtil.IsEnableInspectorUI())
		{
			UnityEngine.Object.Destroy(m_inspectionButton);
			m_inspectionButton = null;
		}
		SetHelpBookElement();
		SetFocus();
	}

	/// <summary>
	/// Looks up this window's invite entry and fetches its help book only when the entry exists and
	/// is enabled. If no book is found in either case, the help button is hidden, which
	/// OnClickHelpBook also checks.
	/// </summary>
	private void SetHelpBookElement()
	{
		ContentInviteElement? contentInviteElement = GlobalResources.instance.contentInviteData.Find(UiWindowNameEnum.LeagueMenuWindow);
		if (contentInviteElement.HasValue && contentInviteElement.Value.isEnable)
		{
			m_helpBookElement = GlobalResources.instance.helpBookData.find(contentInviteElement.Value.help_book_id);
		}
		if (m_helpBookElement == null)
		{
			m_helpBookButton.SetActive(false);
		}
	}

	/// <summary>
	/// Init runs as a coroutine so the panel can appear while the server calls are pending.
	/// </summary>
	private void Start()
	{
		StartCoroutine(Init());
	}

	/// <summary>
	/// Clearing the flag before starting the coroutine means one request yields one refresh.
	/// </summary>
	private void Update()
	{
		if (m_leagueStatusGetUpdate)
		{
			m_leagueStatusGetUpdate = false;
			StartCoroutine(UpdateLeagueStatus());
		}
	}

	/// <summary>
	/// Blocks input and the back key, then asks the server to set up league data. On failure it
	/// shows an error whose OK closes the panel. On success it loads the status, then unblocks
	/// input and marks the panel ready.
	/// </summary>
	public IEnumerator Init()
	{
		m_ScreenCollider.enabled = true;
		m_isInit = false;
		m_isBackKey = false;
		m_leagueRankIconSprite.enabled = false;
		// Without an inspection button, reward and close are moved to x = -200 and x = 200, so the
		// two remaining bottom buttons sit symmetrically.
		if (m_inspectionButton == null)
		{
			m_rewardButton.transform.localPosition = new Vector3(-200f, 0f, 0f);
			m_closeButton.transform.localPosition = new Vector3(200f, 0f, 0f);
		}
		// Starts as FAIL so a callback that never runs counts as failure.
		ServerApiResult result2 = ServerApiResult.GAMEAPIRESULT_FAIL;
		CommonUtilBase.CreateConnectDialog();
		yield return CommonApi.LeagueDataInitStart(delegate(LeagueDataInitResponse res)
		{
			result2 = res.result;
		});
		if (result2 != ServerApiResult.GAMEAPIRESULT_OK)
		{
			CommonUtilBase.DeleteConnectDialog();
			m_isBackKey = false;
			string title = StringTable.GetStringTable(4994);
			string message = StringTable.GetStringTable(4999);
            OkWindowExec.Create(delegate
            {
                CloseWindow();
            } , title, message);
			yield break;
		}
		// Waits for the status coroutine to finish before marking the panel ready, so the clicks
		// enabled below can use the status data.
		yield return CommonUtilBase.StartCoroutine(UpdateLeagueStatus());
		CommonUtilBase.DeleteConnectDialog();
		m_leagueRankIconSprite.enabled = true;
		m_isInit = true;
		m_isBackKey = true;
		m_ScreenCollider.enabled = false;
	}

	/// <summary>
	/// Fetches status and then match results, one after the other, and renders both. The locals
	/// start at defaults (full stamina, rank 1, ranking ranks -1) that stay in place if the status
	/// callback does not run.
	/// </summary>
	public IEnumerator UpdateLeagueStatus()
	{
		int stamina = m_staminaMax;
		TimeSpan staminaRecoverTime = default(TimeSpan);
		int rankPoint = 0;
		int rank = 1;
		int totalRankingRank = -1;
		int fetureRankingRank = -1;
		yield return CommonApi.LeagueStatusGetStart(delegate(LeagueStatusGetResponse res)
		{
			m_pvStatusResponse = res;
			stamina = res.stamina;
			staminaRecoverTime = res.staminaRecoverTime;
			rankPoint = res.rank_point;
			rank = res.rank;
			totalRankingRank = res.total_ranking_rank;
			fetureRankingRank = res.feture_ranking_rank;
		});
		LeagueResultGetResponse resultRes = null;
		yield return CommonApi.LeagueResultGetStart(delegate(LeagueResultGetResponse response)
		{
			resultRes = response;
		});
		m_nameLabel.text = PlayerController.inst.fieldPlayer.playerName;
		LeagueUtil.SetRankSprite(m_leagueRankIconSprite, rank);
		m_rankPointLabel.text = string.Format(StringTable.GetStringTable(5026), rankPoint);
		string staminaStr = string.Empty;
		// Stamina of zero or below is wrapped in NGUI color tags so it shows red. For example, 0
		// becomes "[ff0000]0[ffffff]".
		if (stamina > 0)
		{
			staminaStr += string.Format("{0}", stamina);
		}
		else
		{
			staminaStr += string.Format("[ff0000]{0}[ffffff]", stamina);
		}
		m_staminaInfoLabel.text = string.Format(StringTable.GetStringTable(5027), staminaStr, m_staminaMax);
		string resultStr = string.Empty;
		// Counts are read as floats so the division gives a fraction. For example, 3 wins, 1 loss
		// and 0 draws give 0.75, shown as 75%. The zero-total guard keeps the rate at 0 instead of
		// dividing by zero.
		float win = resultRes.rankMatchTotalWin;
		float lose = resultRes.rankMatchTotalLose;
		float drow = resultRes.rankMatchTotalDraw;
		float winRate = 0f;
		if (win + lose + drow > 0f)
		{
			winRate = win / (win + lose + drow);
		}
		resultStr += StringTable.GetStringTable(5028);
		resultStr += "\n\n";
		resultStr = resultStr + " " + StringTable.GetStringTable(5029);
		resultStr += "\n";
		resultStr = resultStr + "  " + StringTable.GetStringTable(5030);
		resultStr += string.Format(StringTable.GetStringTable(5031), win, lose, drow);
		resultStr += "\n";
		resultStr = resultStr + "  " + StringTable.GetStringTable(2180);
		// The cast truncates, so 2 wins out of 3 (66.67) shows as 66%.
		resultStr += $"{(int)(winRate * 100f)}%";
		resultStr += "\n\n";
		// The same variables are reused for the season figures, which is why the total block above
		// must be fully appended first.
		win = resultRes.rankMatchSeasonWin;
		lose = resultRes.rankMatchSeasonLose;
		drow = resultRes.rankMatchSeasonDraw;
		winRate = 0f;
		if (win + lose + drow > 0f)
		{
			winRate = win / (win + lose + drow);
		}
		resultStr = resultStr + " " + StringTable.GetStringTable(5032);
		resultStr += "\n";
		resultStr = resultStr + "  " + StringTable.GetStringTable(5030);
		resultStr += string.Format(StringTable.GetStringTable(5031), win, lose, drow);
		resultStr += "\n";
		resultStr = resultStr + "  " + StringTable.GetStringTable(2180);
		resultStr += $"{(int)(winRate * 100f)}%";
		// Once server time reaches the date LeagueUtil gives, a line is appended with the season
		// play count against the required count. For example, 7 games played with 10 needed shows
		// 7/10.
		if (SceneManager.serverTimeManager.SeverTime >= LeagueUtil.GetLeagueRankingRewardNeedCountCheckDate())
		{
			resultStr = string.Format("{0}\n\n{1} {2}/{3}", resultStr, StringTable.GetStringTable(5044), resultRes.rankMatchSeasonTotalPlay, LeagueUtil.GetLeagueRankingRewardNeedCount());
		}
		m_resultInfoLabel.text = resultStr;
		// A rank of 0 or below, including the -1 default, displays as a full-width dash instead of
		// a number.
		m_toralRankingRankLabel.text = $"{((totalRankingRank <= 0) ? "－" : totalRankingRank.ToString())}";
		m_featureRankingRankLabel.text = $"{((fetureRankingRank <= 0) ? "－" : fetureRankingRank.ToString())}";
		// Stamina recovery is offered only when stamina is empty. While stamina remains, the
		// button is greyed and its collider is turned off so it ignores taps. The null check
		// covers the button destroyed in Awake.
		if (m_staminaRecoverButton != null)
		{
			if (stamina > 0)
			{
				m_staminaRecoverButtonLabel.color = Color.gray;
				m_staminaRecoverButtonSprite.color = Color.gray;
				m_staminaRecoverIconSprite.color = Color.gray;
				m_staminaRecoverButton.GetComponent<Collider>().enabled = false;
			}
			else
			{
				m_staminaRecoverButtonLabel.color = Color.white;
				m_staminaRecoverButtonSprite.color = Color.white;
				m_staminaRecoverIconSprite.color = Color.white;
				m_staminaRecoverButton.GetComponent<Collider>().enabled = true;
			}
		}
		// The rank match button is the mirror image: it is usable only while stamina remains above
		// zero.
		if (!(m_rankMatchButton != null))
		{
			yield break;
		}
		if (stamina <= 0)
		{
			m_rankMatchButtonLabel.color = Color.gray;
			m_rankMatchButtonUseLabel.color = Color.gray;
			m_rankMatchButtonSprite.color = Color.gray;
			m_rankMatchIconSprite.color = Color.gray;
			m_rankMatchButton.GetComponent<Collider>().enabled = false;
			yield break;
		}
		m_rankMatchButtonLabel.color = Color.white;
		m_rankMatchButtonUseLabel.color = Color.white;
		m_rankMatchButtonSprite.color = Color.white;
		m_rankMatchIconSprite.color = Color.white;
		m_rankMatchButton.GetComponent<Collider>().enabled = true;
	}

	/// <summary>
	/// Drops clicks that arrive before Init has succeeded or while a previous ClickTask is still
	/// running.
	/// </summary>
	public override void OnChildClick(GameObject component)
	{
		if (!m_isInit || m_isProcessing)
		{
			return;
		}
		StartCoroutine(ClickTask(component));
	}

	/// <summary>
	/// Dispatches on the clicked object's name, so the GameObjects must keep these exact names.
	/// After an entry task, a retry request from the match dialog replays the same click once the
	/// flags have been cleared, which OnChildClick requires.
	/// </summary>
	private IEnumerator ClickTask(GameObject component)
	{
		m_isProcessing = true;
		m_ScreenCollider.enabled = true;
		string name = component.name;
		switch (name)
		{
		case "CloseButton":
			CloseWindow();
			break;
		case "RankMatchButton":
			yield return EntryStartTask(LeagueUtil.EntryRule.RankMatch);
			break;
		case "PracticeMatchButton":
			yield return EntryStartTask(LeagueUtil.EntryRule.RankPracticeMatch);
			break;
		case "RewardButton":
			// Deactivating this object stops the coroutines started on it, this ClickTask among
			// them. The callback passed in therefore restores the panel and clears the flags
			// itself.
			base.gameObject.SetActive(false);
			yield return CommonUtilBase.StartCoroutine(RankingRewardTask(delegate
			{
				base.gameObject.SetActive(true);
				m_ScreenCollider.enabled = false;
				m_isProcessing = false;
			}));
			break;
		case "StaminaRecoverButton":
			yield return CommonUtilBase.StartCoroutine(StaminaRecoverClickTask());
			break;
		case "RuleDescButton":
			yield return CommonUtilBase.StartCoroutine(RuleDescTask());
			break;
		case "RankingButton":
			base.gameObject.SetActive(false);
			yield return CommonUtilBase.StartCoroutine(RankingTask(delegate
			{
				base.gameObject.SetActive(true);
				m_ScreenCollider.enabled = false;
				m_isProcessing = false;
			}));
			break;
		case "InspectionButton":
			base.gameObject.SetActive(false);
			// The callback restores the menu only when no inspection began. If one began, the menu
			// stays hidden.
			yield return CommonUtilBase.StartCoroutine(InspectionTask(delegate(bool isInspect)
			{
				if (!isInspect)
				{
					base.gameObject.SetActive(true);
					m_ScreenCollider.enabled = false;
					m_isProcessing = false;
				}
			}));
			break;
		case "HelpBookButton":
			OnClickHelpBook();
			break;
		}
		m_ScreenCollider.enabled = false;
		m_isProcessing = false;
		if (m_retryEntry)
		{
			m_retryEntry = false;
			OnChildClick(component);
		}
	}

	/// <summary>
	/// Closes the panel only while no dialog or task has cleared m_isBackKey.
	/// </summary>
	public override void OnBackKey()
	{
		if (m_isBackKey)
		{
			CloseWindow();
		}
	}

	/// <summary>
	/// Destroying the game object ends the panel together with every coroutine started on it.
	/// </summary>
	private void CloseWindow()
	{
		UnityEngine.Object.Destroy(base.gameObject);
	}

	/// <summary>
	/// Sends an entry request with the rule's integer value. On failure it shows the error for the
	/// result code; on success it opens the match dialog with the server's wait duration. Either
	/// way it waits until that window is destroyed.
	/// </summary>
	private IEnumerator EntryStartTask(LeagueUtil.EntryRule entryRule)
	{
		m_isBackKey = false;
		ServerApiResult result = ServerApiResult.GAMEAPIRESULT_FAIL;
		int waitDuration_sec = 0;
		yield return CommonApi.LeagueEntryStart(delegate(LeagueEntryResponse res)
		{
			result = res.result;
			waitDuration_sec = res.waitDuration_sec;
		}, (int)entryRule);
		if (result != ServerApiResult.GAMEAPIRESULT_OK)
		{
			OkWindowExec window = OkWindowExec.Create(delegate
			{
			}, StringTable.GetStringTable(5004), LeagueUtil.GetLeagueEntryErrorMessage(result));
			// The polling loop relies on Unity's == treating a destroyed object as null, so it
			// ends within a frame of the window closing.
			while (window != null)
			{
				yield return null;
			}
		}
		else
		{
			LeagueMatchDialog dialog = LeagueMatchDialog.Create(delegate(bool retry)
			{
				m_retryEntry = retry;
			}, entryRule, waitDuration_sec);
			while (dialog != null)
			{
				yield return null;
			}
		}
		m_isBackKey = true;
	}

	/// <summary>
	/// Guild entry runs in two stages. First a ready request is sent, and its error codes map to
	/// specific messages; level and guild-rank failures share one message filled with both
	/// requirements. Then a ready dialog reports whether to proceed and with which rule and entry
	/// response, after which a match dialog waits on the returned duration.
	/// </summary>
	private IEnumerator GvGEntryReadyStartTask()
	{
		m_isBackKey = false;
		ServerApiResult result = ServerApiResult.GAMEAPIRESULT_FAIL;
		LeagueGvEntryReadyResponse resPacket = new LeagueGvEntryReadyResponse();
		yield return CommonApi.LeagueGvEntryReadyStart(delegate(LeagueGvEntryReadyResponse res)
		{
			result = res.result;
			resPacket = res;
		});
		if (result != ServerApiResult.GAMEAPIRESULT_OK)
		{
			// Any result not listed below keeps this generic system message.
			string msg = StringTable.SystemUI1;
			if (result == ServerApiResult.LEAGUE_RULEERROR)
			{
				msg = StringTable.GetStringTable(5002);
			}
			else if (result == ServerApiResult.LEAGUE_NEEDGUILDENTRY)
			{
				msg = StringTable.GetStringTable(5003);
			}
			else if (result == ServerApiResult.EXPEDITION_GVG_START_COUNT_ZERO)
			{
				msg = StringTable.GetStringTable(5010);
			}
			else if (result == ServerApiResult.LEAGUEGV_NO_LEVEL || result == ServerApiResult.EXPEDITION_GVG_GUILD_RANK)
			{
				msg = string.Format(StringTable.GetStringTable(5011), LeagueUtil.GetGvNeedLevel(), LeagueUtil.GetGvNeedGuildRank());
			}
			else if (result == ServerApiResult.EXPEDITION_GVG_SCENE_CHANGE)
			{
				msg = StringTable.GetStringTable(5012);
			}
			OkWindowExec window = OkWindowExec.Create(delegate
			{
			}, StringTable.GetStringTable(5004), msg);
			while (window != null)
			{
				yield return null;
			}
		}
		else
		{
			bool readyRet = false;
			LeagueEntryResponse entryResPacket = new LeagueEntryResponse();
			LeagueUtil.EntryRule entryRule = LeagueUtil.EntryRule.Invalid;
			LeagueEntryReadyDialog dialog = LeagueEntryReadyDialog.Create(delegate(bool ret, LeagueEntryResponse entryRes, LeagueUtil.EntryRule rule)
			{
				readyRet = ret;
				entryResPacket = entryRes;
				entryRule = rule;
			}, resPacket, LeagueUtil.EntryRule.GuildDeathMatch);
			while (dialog != null)
			{
				yield return null;
			}
			// A false readyRet means the dialog ended without an entry, so no match dialog opens.
			if (readyRet)
			{
				LeagueMatchDialog matchDialog = LeagueMatchDialog.Create(delegate
				{
				}, entryRule, entryResPacket.waitDuration_sec);
				while (matchDialog != null)
				{
					yield return null;
				}
			}
		}
		m_isBackKey = true;
	}

	/// <summary>
	/// With the shop enabled and the ticket count below the limit, hides the menu and opens the
	/// purchase screen for the recovery item. A bought item is used through ItemUseTask, and a
	/// cancel restores the menu. At the limit it shows a message and waits; with the shop ignored
	/// it only restores the back key.
	/// </summary>
	private IEnumerator StaminaRecoverClickTask()
	{
		m_isBackKey = false;
		ItemElement item = LeagueUtil.GetStaminaRecoverItemElement();
		if (!AvabelSetting.Instance.GetDataOnPlatform().IgnoreACShop)
		{
			// With a limit of 3, for example, use counts 0 to 2 open the shop and a count of 3
			// shows the limit message.
			if (m_pvStatusResponse.ticket_use_count < LeagueUtil.GetUseTicketMax())
			{
				// From here on, the shop callback, or the ItemUseTask it starts, restores the
				// panel, the back key and the flags.
				base.gameObject.SetActive(false);
				AcShopItemBuyMenu.Create(delegate(bool res, InventoryListResponsePacket.Bag bag)
				{
					if (res)
					{
						CommonUtilBase.StartCoroutine(ItemUseTask(bag));
					}
					else
					{
						m_isBackKey = true;
						base.gameObject.SetActive(true);
						m_ScreenCollider.enabled = false;
						m_isProcessing = false;
					}
				}, item.itemNo, IndividualWebItemBuyDialog.ProductSituationCodeType.dp_repair, StringTable.GetStringTable(4995));
			}
			else
			{
				OkWindowExec window = OkWindowExec.Create(delegate(bool res)
				{
				}, StringTable.GetStringTable(4997), StringTable.GetStringTable(5043), true);
				while (window != null)
				{
					yield return null;
				}
				m_isBackKey = true;
			}
		}
		else
		{
			m_isBackKey = true;
		}
	}

	/// <summary>
	/// Uses the bought item by its unique number through an inventory packet. On OK it restores the
	/// panel and raises m_leagueStatusGetUpdate so Update refreshes the stamina display. Otherwise
	/// it maps the two league limit results to their own messages and others to a generic one, and
	/// restores the panel only in the error window's callback.
	/// </summary>
	private IEnumerator ItemUseTask(InventoryListResponsePacket.Bag bag)
	{
		CommonUtilBase.CreateConnectDialog();
		InventoryUseResponsePacket.Result result = InventoryUseResponsePacket.Result.OK;
		yield return NetManager.inst.ExchangePacket(delegate(InventoryUseResponsePacket obj)
		{
			result = obj.inResult;
		}, new InventoryUseRequestPacket(bag.itemUniqueNo, true));
		CommonUtilBase.DeleteConnectDialog();
		if (result == InventoryUseResponsePacket.Result.OK)
		{
			m_isBackKey = true;
			base.gameObject.SetActive(true);
			m_ScreenCollider.enabled = false;
			m_leagueStatusGetUpdate = true;
			m_isProcessing = false;
			yield break;
		}
		string message = StringTable.GetStringTable(324);
		if (result == InventoryUseResponsePacket.Result.NG_MAX_LEAGUE_STAMINA)
		{
			message = StringTable.GetStringTable(341);
		}
		else if (result == InventoryUseResponsePacket.Result.NG_MAX_LEAGUE_ITEM_USE)
		{
			message = StringTable.GetStringTable(5043);
		}
        OkWindowExec.Create(delegate
        {
            m_isBackKey = true;
            base.gameObject.SetActive(true);
            m_ScreenCollider.enabled = false;
            m_isProcessing = false;
        } , StringTable.GetStringTable(313), message, true);
	}

	/// <summary>
	/// Shows the rule text in a scrolling OK window, relabels its button, and waits for the window
	/// to close with the back key disabled.
	/// </summary>
	private IEnumerator RuleDescTask()
	{
		m_isBackKey = false;
		string title = $"{StringTable.GetStringTable(5033)}";
		string message = $"\n{StringTable.GetStringTable(5034)}\n";
		OkWindowExec window = OkWindowExec.CreateLabelScrollMenu(delegate
		{
		}, title, message);
		window.SetButtonLabelText(StringTable.GetStringTable(0));
		while (window != null)
		{
			yield return null;
		}
		m_isBackKey = true;
	}

	/// <summary>
	/// Starts the league-only ranking UI and polls a flag set by its completion callback, then
	/// re-enables the back key and calls dst, which ClickTask uses to show the menu again.
	/// </summary>
	private IEnumerator RankingTask(Action dst)
	{
		m_isBackKey = false;
		bool is_finished = false;
		PvPRanking.UIClient ui_client = new PvPRanking.UIClient();
		ui_client.StartLeagueOnly(delegate
		{
			is_finished = true;
		});
		while (!is_finished)
		{
			yield return null;
		}
		m_isBackKey = true;
		if (dst != null)
		{
			dst();
		}
	}

	/// <summary>
	/// Builds the reward window from the cached status response and shifts it by -10 on z, as
	/// InspectionTask does. It waits for the window to be destroyed, then calls dst.
	/// </summary>
	private IEnumerator RankingRewardTask(Action dst)
	{
		m_isBackKey = false;
		LeagueRewardWindow window = LeagueRewardWindow.Create(m_pvStatusResponse);
		window.transform.localPosition += new Vector3(0f, 0f, -10f);
		while (window != null)
		{
			yield return null;
		}
		m_isBackKey = true;
		if (dst != null)
		{
			dst();
		}
	}

	/// <summary>
	/// Captures the window's boolean through its callback and passes it to dst after the window
	/// closes, so ClickTask can keep the menu hidden when an inspection began.
	/// </summary>
	private IEnumerator InspectionTask(Action<bool> dst)
	{
		m_isBackKey = false;
		bool isInspect = false;
		LeagueInspectionWindow window = LeagueInspectionWindow.Create(delegate(bool b)
		{
			isInspect = b;
		});
		window.transform.localPosition += new Vector3(0f, 0f, -10f);
		while (window != null)
		{
			yield return null;
		}
		m_isBackKey = true;
		if (dst != null)
		{
			dst(isInspect);
		}
	}

	/// <summary>
	/// Hides the menu while the help content is open and reactivates it in the close callback. The
	/// help window is not awaited, so ClickTask clears the flags right after this returns.
	/// </summary>
	private void OnClickHelpBook()
	{
		if (m_helpBookElement == null)
		{
			return;
		}
		base.gameObject.SetActive(false);
		HelpContentExec helpContentExec = HelpContentExec.Create(delegate
		{
			base.gameObject.SetActive(true);
		}, m_helpBookElement);
	}

	/// <summary>
	/// Registers the focusable buttons, then gives each one its neighbour links, each element
	/// taking a button followed by four neighbours. When the inspection button is absent, links
	/// that would reach it go to the reward or close button instead, and it gets no element of its
	/// own.
	/// </summary>
	private void SetFocus()
	{
		m_FocusCom = UIFocusableComponent.CreateAndSetFocus(GetFocusObjList().ToArray(), UIFocusableComponent.OperationMode.Cursor, base.gameObject);
		GameObject staminaRecoverButton = m_staminaRecoverButton;
		GameObject rankingButton = m_rankingButton;
		GameObject rankMatchButton = m_rankMatchButton;
		GameObject practiceMatchButton = m_practiceMatchButton;
		GameObject ruleDescButton = m_ruleDescButton;
		GameObject inspectionButton = m_inspectionButton;
		GameObject rewardButton = m_rewardButton;
		GameObject closeButton = m_closeButton;
		m_FocusCom.AddItemLinkElem(new UIFocusableItemLinkElem(staminaRecoverButton, closeButton, rankMatchButton, rankMatchButton, rankingButton));
		m_FocusCom.AddItemLinkElem(new UIFocusableItemLinkElem(rankingButton, staminaRecoverButton, (!(inspectionButton != null)) ? rewardButton : inspectionButton, ruleDescButton, ruleDescButton));
		m_FocusCom.AddItemLinkElem(new UIFocusableItemLinkElem(rankMatchButton, staminaRecoverButton, practiceMatchButton, rankingButton, rankingButton));
		m_FocusCom.AddItemLinkElem(new UIFocusableItemLinkElem(practiceMatchButton, rankMatchButton, ruleDescButton, rankingButton, rankingButton));
		m_FocusCom.AddItemLinkElem(new UIFocusableItemLinkElem(ruleDescButton, practiceMatchButton, closeButton, rankingButton, rankingButton));
		if (inspectionButton != null)
		{
			m_FocusCom.AddItemLinkElem(new UIFocusableItemLinkElem(inspectionButton, rankingButton, staminaRecoverButton, rewardButton, closeButton));
		}
		m_FocusCom.AddItemLinkElem(new UIFocusableItemLinkElem(rewardButton, rankingButton, staminaRecoverButton, closeButton, (!(inspectionButton != null)) ? closeButton : inspectionButton));
		m_FocusCom.AddItemLinkElem(new UIFocusableItemLinkElem(closeButton, ruleDescButton, staminaRecoverButton, (!(inspectionButton != null)) ? rewardButton : inspectionButton, rewardButton));
	}

	/// <summary>
	/// Returns the buttons in a fixed order, leaving out the inspection button when it is null. The
	/// help book button is never in the list, so cursor focus does not reach it.
	/// </summary>
	private List<GameObject> GetFocusObjList()
	{
		List<GameObject> list = new List<GameObject>();
		list.Add(m_staminaRecoverButton);
		list.Add(m_rankingButton);
		list.Add(m_rankMatchButton);
		list.Add(m_practiceMatchButton);
		list.Add(m_ruleDescButton);
		if (m_inspectionButton != null)
		{
			list.Add(m_inspectionButton);
		}
		list.Add(m_rewardButton);
		list.Add(m_closeButton);
		return list;
	}
}
