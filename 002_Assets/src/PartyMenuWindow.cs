/*
 * Runs the party menu window, which has a search mode for browsing parties that are recruiting and
 * a create mode for filling in a recruitment form. Awake builds a fixed pool of bar objects, the
 * labels, the help-book button and the focus list; Start sets the member-count and
 * level/inspection bounds, refreshes the player status from the server and then calls DispExec.
 * DispExec switches the visible half and, in search mode, reruns RecruitingPartySearch, which
 * fetches every channel's entries, filters them by the lock checkbox state, sorts them and pages
 * them onto the bars. Clicking a bar or the recruit button hides this window and opens a
 * confirmation window whose callback either tears the whole party UI down or shows this window
 * again.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System;

/// <summary>
/// パーティメニューウインドウ
/// </summary>
public class PartyMenuWindow : UiPanelControl
{
	// 検索モード、結成モード
	private enum MenuMode
	{
		/// <summary>
		/// Search is the field's initial value, so the window opens in search mode.
		/// </summary>
		Search,
		Create,
	}

	// ラベル
	[SerializeField] private UILabel m_TitleLabel;
	[SerializeField] private UILabel m_SearchButtonLabel;
	[SerializeField] private UILabel m_CreateButtonLabel;
	[SerializeField] private UILabel m_CloseButtonLabel;

	// 検索・結成ボタン背景
	[SerializeField] private UISlicedSprite m_SearchButtonBack;
	[SerializeField] private UISlicedSprite m_CreateButtonBack;

	// ヘルプ本ボタン
	[SerializeField]
	UnityEngine.GameObject m_helpBookButton;
	/// <summary>
	/// Stays null unless Awake finds an enabled content-invite entry and its help book; a null
	/// value hides the button and makes OnClickHelpBook do nothing.
	/// </summary>
	HelpBookElement helpBookElement = null;

	[SerializeField] private UnityEngine.GameObject m_PartySearchObject;
	[SerializeField] private UILabel m_TextLabel;
	[SerializeField] private ScrollBarPanel_lambda m_ScrollBarPanel;
	[SerializeField] private BarPageControl m_BarPageCtrl;

	// パーティ希望鍵フラグ
	[SerializeField] private UICheckbox m_KeyCheckbox;

	// 結成バー関連
	private List<PartyRecruitingBar> m_BarList;
	/// <summary>
	/// Loaded in Awake and used once by CreateBar to build the pool.
	/// </summary>
	private UnityEngine.GameObject m_BarPrefab;
	/// <summary>
	/// Shown on the first bar when there are no entries to show; its party_no keeps the default 0,
	/// which ClickBar treats as "not a party" and ignores.
	/// </summary>
	private PartyAcceptInfo m_DummyAcceptInfo;
	private readonly UnityEngine.Color32 SELECT_COLOR = new UnityEngine.Color32(153, 255, 51, 255);
	/// <summary>
	/// Number of pooled bars and also the page size passed to the page controller, so one page
	/// always maps onto the whole pool.
	/// </summary>
	private readonly int MAX_BAR_COUNT = 10;
	private readonly int DOT_MAX = 4;
	private readonly float DOT_INTERVAL = 0.7f;
	private readonly char DOT_CHAR = '・';

	// 結成希望者リスト
	private List<PartyAcceptInfo> m_AcceptArray = new List<PartyAcceptInfo>();

	// 鍵フラグ
	private bool m_isLock = false;


	[SerializeField]
	UnityEngine.GameObject m_PartyCreateObject;
	[SerializeField]
	InputCheck m_CommentInput;
	[SerializeField]
	UILabel m_CommentTextLabel;
	[SerializeField]
	UILabel m_CountTextLabel;
	[SerializeField]
	UILabel m_LimitTextLabel;
	// 制限レベル
	int m_LimitLevelMin = 1	;
	/// <summary>
	/// Start overwrites this with the level derived from the reincarnation cap; the LimitMinInput
	/// value is capped at it.
	/// </summary>
	int m_LimitLevelMax = 100;
	[SerializeField]
	InputCheck m_LimitMinInput;
	[SerializeField]
	UILabel m_inspectionTextLabel;
	[SerializeField]
	InputCheck m_minInspectionInput;
	[SerializeField]
	InputCheck m_PasswordInput;
	[SerializeField]
	GameObject m_RecruitButtonObj;

	[SerializeField]
	CountInput m_CountInput;



	[SerializeField]
	UILabel m_PasswordTextLabel;
	[SerializeField]
	UILabel m_RecruitButtonLabel;

	/// <summary>
	/// Lower bound passed when the inspection input is parsed; Start sets it to 1.
	/// </summary>
	private int m_minInspection = 0; // 最低競競査数
	private int m_minInspectionValue = 0;
	/// <summary>
	/// Upper cap for the inspection input; Start reads it from a game constant, or uses 99999 when
	/// the constant is missing.
	/// </summary>
	private int m_maxInspectionValue = 0;
	[SerializeField]
	FeatureCheckBoxManager m_featureManager;

	private UIFocusableComponent m_FocusCom;

	private MenuMode m_MenuMode = MenuMode.Search;

	// 初期化
	protected override void Awake()
	{
		base.Awake();

        // The list has to exist before CreateBar fills it and before SetFocus enumerates it at the
        // end of Awake.
        m_BarList = new List<PartyRecruitingBar>();
		m_BarPrefab = (UnityEngine.GameObject)Resources.Load("ui/PartyWindow/PartyRecruitingBar");

		// Each of these three objects gets a UiComponentControl whose panelControll points at this
		// window, and OnChildSubmit/OnClickTask then route by the object's name.
		m_LimitMinInput.gameObject.AddComponent<UiComponentControl>().panelControll = this;
		m_minInspectionInput.gameObject.AddComponent<UiComponentControl>().panelControll = this;
		m_RecruitButtonObj.AddComponent<UiComponentControl>().panelControll = this;

		// ラベル
		m_TitleLabel.text = StringTable.GetStringTable(StringTable.TableData.PARTY_WINDOW_TITLE);
		m_SearchButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.PARTY_WINDOW_SEARCH);
		m_CreateButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.PARTY_WINDOW_CREATE);
		m_CloseButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.PARTY_WINDOW_CLOSE);
		m_TextLabel.text = StringTable.GetStringTable(StringTable.TableData.PARTY_SEARCH_MESSAGE);

		// The comment box starts with a default comment as real text, while the password box
		// starts empty and shows only its placeholder.
		m_CommentInput.defaultText = string.Empty;
		m_CommentInput.text = StringTable.GetStringTable(StringTable.TableData.PARTY_CREATE_COMMENT_DEFAULT);
		m_CommentInput.m_placeholderText = StringTable.GetStringTable(StringTable.TableData.PARTY_CREATE_PLACEHOLDER_COMMENT);
		m_PasswordInput.m_placeholderText = StringTable.GetStringTable(StringTable.TableData.PARTY_CREATE_PLACEHOLDER_LOCK);
		m_PasswordInput.defaultText = StringTable.GetStringTable(StringTable.TableData.PARTY_CREATE_PLACEHOLDER_LOCK);
		m_PasswordInput.defaultFontSize = new Vector3(12, 14, 1);
		m_PasswordInput.text = string.Empty;

		m_CommentTextLabel.text = StringTable.GetStringTable(StringTable.TableData.PARTY_CREATE_COMMENT);
		m_CountTextLabel.text = StringTable.GetStringTable(StringTable.TableData.PARTY_CREATE_MEMBER_COUNT);
		m_LimitTextLabel.text = StringTable.GetStringTable(StringTable.TableData.PARTY_CREATE_LIMIT_LEVEL);
		m_inspectionTextLabel.text = StringTable.GetStringTable(StringTable.TableData.MENU_PARTY_MIN_INSPECTION);
		m_PasswordTextLabel.text = StringTable.GetStringTable(StringTable.TableData.PARTY_CREATE_PARTY_LOCK);
		m_RecruitButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.PARTY_WINDOW_CREATE);

		// バー作成
		CreateBar();

		// 希望者無し用ダミー格納
		m_DummyAcceptInfo = default(PartyAcceptInfo);
		m_DummyAcceptInfo.comment = StringTable.GetStringTable(StringTable.TableData.PARTY_ENTRY_NO_INFO_MESSAGE);
		m_DummyAcceptInfo.password = string.Empty;

		// バーページ操作
		m_BarPageCtrl.UpdateFunc = (page) =>
		{
			UpdateBar(page);
		};

		// バー押下操作
		m_ScrollBarPanel.BarClickFunc = (bar) =>
		{
			ClickBar(bar);
		};
		

		// コンテンツ招待ヘルプ
		var data = GlobalResources.instance.contentInviteData.Find(UiWindowNameEnum.PartyMenuWindow);
		// data is a nullable value, so both a missing entry and a disabled one leave
		// helpBookElement null.
		if (data != null && data.Value.isEnable) {
			helpBookElement = GlobalResources.instance.helpBookData.find(data.Value.help_book_id);
		}
		if (helpBookElement == null) {
			m_helpBookButton.SetActive(false);
		}

		SetFocus();
	}

	/// <summary>
	/// Unity runs this coroutine after Awake; it waits for the status packet so that the player's
	/// level and inspection, used as bounds in OnChildSubmit, are current.
	/// </summary>
	IEnumerator Start() {
		// 人数カウント上限
		int amountNum = PartyManager.PARTY_MEMBER_MAX - 1;
		m_CountInput.MinCnt = 1;
		m_CountInput.MaxCnt = amountNum;
		m_CountInput.NowCnt = amountNum;

		// 最大レインカウントからレベルを算出
		m_LimitLevelMax = ReincarnationUtilBase.GetMaxLevelFromReinCountMax();
		yield return NetManager.inst.ExchangePacket<ChrStatResponsePacket>(
			(obj) => {
				PlayerController.inst.playerStatus.UpdateStatus(obj);
			},
			new ChrStatRequestPacket()
		);

		// 最小競査カウント
		m_minInspection = m_minInspectionValue = 1;
		m_minInspectionInput.text = m_minInspectionValue.ToString();
		ConstElement maxData = GlobalResources.instance.constData.Find(GameConstants.PARTY_MAX_INSPECTION);
		// int.Parse reads the first value of the constant; if the constant is absent, 99999 is
		// used instead.
		m_maxInspectionValue = maxData != null ? int.Parse(maxData.value[0]) : 99999;

		yield return DispExec();
	}

	public IEnumerator DispExec()
	{
		// Search mode re-queries the server every time it is shown, while create mode only swaps
		// the panels, colours and title.
		if (m_MenuMode == MenuMode.Search)
		{
			m_PartyCreateObject.SetActive(false);
			m_PartySearchObject.SetActive(true);
			m_SearchButtonBack.color = SELECT_COLOR;
			m_CreateButtonBack.color = Color.white;

			m_TitleLabel.text = StringTable.GetStringTable(StringTable.TableData.PARTY_WINDOW_TITLE);
			m_TextLabel.text = StringTable.GetStringTable(StringTable.TableData.PARTY_SEARCH_MESSAGE);

			yield return RecruitingPartySearch();
		}
		else
		{
			m_PartyCreateObject.SetActive(true);
			m_PartySearchObject.SetActive(false);
			m_CreateButtonBack.color = SELECT_COLOR;
			m_SearchButtonBack.color = Color.white;

			m_TitleLabel.text = StringTable.GetStringTable(StringTable.TableData.PARTY_CREATE_TITLE);
		}
	}
	private IEnumerator RecruitingPartySearch()
	{
		// The connect dialog stays up for the whole fetch and is removed only after the bars are
		// filled.
		CommonUtilBase.CreateConnectDialog();

		// 配列をクリア
		m_AcceptArray.Clear();

		// Results from all channels are appended into the cleared list, so entries from an earlier
		// search never survive.
		yield return PartyManager.GetPartyAccepttAllChannel((infos) => {
			m_AcceptArray.AddRange(infos);
		});

		// 鍵状態を判定して情報を格納する
		m_AcceptArray.RemoveAll(info => (m_isLock ? info.password == string.Empty : info.password != string.Empty));

		// 同chを上に持ってくる
		m_AcceptArray.Sort((arg1, arg2) =>
		{
			// Entries on the player's own channel sort first and keep an equal rank with each
			// other; the rest go by ascending channel number. Example with own channel 3 and
			// channels 5, 3, 1: the order becomes 3, 1, 5.
			if (arg1.channel_no == NetManager.inst.channelNo && arg2.channel_no == NetManager.inst.channelNo)
			{
				return 0;
			}
			else if (arg1.channel_no == NetManager.inst.channelNo)
			{
				return -1;
			}
			else if (arg2.channel_no == NetManager.inst.channelNo)
			{
				return 1;
			}
			return arg1.channel_no - arg2.channel_no;
		});
		// The sorted and filtered list is also passed to PartyManager, so it holds the same
		// entries the bars show.
		PartyManager.inst.SetAcceptInfo(m_AcceptArray.ToArray());

		//バーのページ設定
		m_BarPageCtrl.CalcMaxPage(m_AcceptArray.Count, MAX_BAR_COUNT);
		// Each new search goes back to the first page.
		m_BarPageCtrl.NowPage = 1;

		// バー更新
		UpdateBar(m_BarPageCtrl.NowPage);

		// コネクトダイアログ削除
		CommonUtilBase.DeleteConnectDialog();
	}
	// バー作成
	private void CreateBar()
	{
		// The pooled bars are all created hidden here, and UpdateBar later shows them and fills in
		// their data; no bars are created after Awake.
		for (var i = 0; i < MAX_BAR_COUNT; ++i)
		{
			// バー作成
			var tgtBar = CommonApiBase.CreatePreUI(m_BarPrefab, m_ScrollBarPanel.BarRoot.transform).GetComponent<PartyRecruitingBar>();
			m_ScrollBarPanel.AddBar(tgtBar.gameObject);

			tgtBar.gameObject.SetActive(false);
			m_BarList.Add(tgtBar);
		}
		m_ScrollBarPanel.BarRoot.Reposition();
	}
	// バー更新
	private void UpdateBar(int nowPage)
	{
		// Index of the first entry on the page. Example with 13 entries: on page 2 getCnt is 10,
		// so bars 0–2 show entries 10–12 and bars 3–9 are hidden.
		int getCnt = (nowPage - 1) * MAX_BAR_COUNT;
		bool isSetCount = false;
		for (int i = 0; i < MAX_BAR_COUNT; ++i)
		{
			if (getCnt + i < m_AcceptArray.Count)
			{
				m_BarList[i].gameObject.SetActive(true);
				m_BarList[i].AcceptInfo = m_AcceptArray[getCnt + i];
				isSetCount = true;
			}
			else
			{
				m_BarList[i].gameObject.SetActive(false);
			}
		}

		// When the page has no entries, for example after an empty search, the first bar shows the
		// dummy "no info" entry so the list is never blank.
		if (!isSetCount)
		{
			m_BarList[0].gameObject.SetActive(true);
			m_BarList[0].AcceptInfo = m_DummyAcceptInfo;
		}

		m_ScrollBarPanel.ScrollReset();
	}
	//バー削除
	private void DeleteBar()
	{
		if (m_BarList != null)
		{
			for (int i = 0; i < m_BarList.Count; i++)
			{
				DestroyImmediate(m_BarList[i]);
			}
			m_BarList.Clear();
		}
	}

	// バー押下時
	private void ClickBar(UnityEngine.GameObject obj)
	{
		PartyRecruitingBar barScript = obj.GetComponent<PartyRecruitingBar>();
		// A party_no of 0 marks the dummy bar, so clicking it does nothing.
		if (barScript.AcceptInfo.party_no == 0)
		{
			return;
		}

		// The menu is hidden, not destroyed, while the join check runs; a false result shows it
		// again and reruns DispExec, which refreshes the search.
		gameObject.SetActive(false);
		PartyJoinCheckWithMemberWindow.Create((bool res) =>
		{
			if (res)
			{
				PartyWindowManager.m_inst.PartyMenuAllDelete();
			}
			else
			{
				gameObject.SetActive(true);
				StartCoroutine(DispExec());
			}
		}, barScript.AcceptInfo);
	}

	// 子供のクリック通知
	public override void OnChildClick(UnityEngine.GameObject component)
	{
		StartCoroutine(OnClickTask(component));
	}

	private IEnumerator OnClickTask(UnityEngine.GameObject component)
	{
		// 名前チェックで分岐先を判断する
		switch (component.name)
		{
			case "SearchButton":
				m_MenuMode = MenuMode.Search;
				yield return DispExec();
				break;
			case "CreateButton":
				m_MenuMode = MenuMode.Create;
				yield return DispExec();
				break;
			case "CloseButton":
				PartyWindowManager.m_inst.PartyMenuAllDelete();
				break;
			case "RecruitButton":
				// The comment is passed through the NG-word filter and then through
				// invalid-character replacement before it goes to the confirmation window, along
				// with the member count, level range, inspection range, password and feature
				// filter.
				gameObject.SetActive(false);
				string comment = CommonUtilBase.ReplaceInvalidChars(GlobalResources.instance.wordNGChatData.changeString(m_CommentInput.text));

				PartyJoinCheckWindow.Create((bool res) =>
				{
					if (res)
					{
						PartyWindowManager.m_inst.PartyMenuAllDelete();
					}
					else
					{
						gameObject.SetActive(true);
						StartCoroutine(DispExec());
					}
				}, comment, m_CountInput.NowCnt, m_LimitLevelMin, m_LimitLevelMax, m_minInspectionValue, m_maxInspectionValue, m_PasswordInput.text, m_featureManager.GetFeatureFilterNum(), m_featureManager.GetSelectedFeatureNo());
				break;

			//コンテントヘルプ
			case "HelpBookButton":
				OnClickHelpBook();
				break;
			default:
				break;
		}
		yield break;
	}
	// コンテントヘルプ
	private void OnClickHelpBook() {
		// The button is hidden in Awake in this case, but the check still guards other ways this
		// could be reached.
		if (helpBookElement == null) {
			return;
		}
		gameObject.SetActive(false);
		var helpBook = HelpContentExec.Create((res) => {
			gameObject.SetActive(true);
		}, helpBookElement);
	}
	

	//書き換えチェック完了時
	public override void OnChildSubmit(UnityEngine.GameObject component)
	{
		switch (component.name)
		{
			case "LimitMinInput":
				// The typed value is parsed with 1 and the player's current level as the first two
				// arguments, then capped at m_LimitLevelMax, and the field is rewritten with the
				// result so it shows the value that was accepted.
				m_LimitLevelMin = CommonUtilBase.StringToInt(1, PlayerController.inst.playerStatus.level, m_LimitMinInput.text);
				if (m_LimitLevelMin > m_LimitLevelMax) {
					m_LimitLevelMin = m_LimitLevelMax;
				}
				m_LimitMinInput.text = m_LimitLevelMin.ToString();
				break;
			case "MinInspectionInput":
				// Same pattern for inspection: parsed with m_minInspection and the player's
				// inspection value, capped at m_maxInspectionValue, then written back.
				m_minInspectionValue = CommonUtilBase.StringToInt(m_minInspection, PlayerController.inst.playerStatus.Inspection, m_minInspectionInput.text);
				if (m_minInspectionValue > m_maxInspectionValue) {
					m_minInspectionValue = m_maxInspectionValue;
				}
				m_minInspectionInput.text = m_minInspectionValue.ToString();
				break;
		}
	}

	// キー押下時通知
	public override void OnBackKey()
	{
		PartyWindowManager.m_inst.PartyMenuAllDelete();
	}

	// フォーカス設定
	private void SetFocus()
	{
		// SelectObjectでの操作でShowToolTipが通らないため、必要であれば、
		// 立ち上がり直後は触り直した後B＞RETURNしてください。
		m_FocusCom = UIFocusableComponent.CreateAndSetFocus(
			GetFocusObjList().ToArray(),
			UIFocusableComponent.OperationMode.Cursor,
			this.gameObject);

		// The cancel key only moves the cursor to the close button's object; it does not close the
		// window by itself.
		m_FocusCom.onCancelKeyAction = () =>
		{
			m_FocusCom.SelectObject(
				m_CloseButtonLabel.transform.parent.gameObject,
				false);
		};
	}

	// フォーカスリスト生成
	List<GameObject> GetFocusObjList()
	{
		// The order of this list is the order the cursor focus system receives, covering both the
		// search and create halves even though only one half is visible at a time.
		List<GameObject> list = new List<GameObject>();

		list.Add(m_SearchButtonLabel.transform.parent.gameObject);
		list.Add(m_CreateButtonLabel.transform.parent.gameObject);
		list.Add(m_CloseButtonLabel.transform.parent.gameObject);

		// パーティ希望のみフラグ
		list.Add(m_KeyCheckbox.transform.gameObject);

		// パーティ希望バー
		foreach (PartyRecruitingBar bar in m_BarList)
		{
			list.Add(bar.gameObject);
		}

		//バーのページコントローラー
		list.AddRange(m_BarPageCtrl.GetFocusObjList());

		// パーティ希望内容共通
		list.Add(m_CommentInput.gameObject);

		// ▲
		list.Add(m_CountInput.transform.Find("Input").gameObject);
		list.Add(m_CountInput.transform.Find("UpButton").gameObject);
		list.Add(m_CountInput.transform.Find("DownButton").gameObject);
		list.Add(m_LimitMinInput.gameObject);
		list.Add(m_minInspectionInput.gameObject);
		list.AddRange(m_featureManager.GetAllGameObject());
		list.Add(m_PasswordInput.gameObject);
		list.Add(m_RecruitButtonObj);

		return list;
	}
	private void OnActiveKeyCheckBox(bool state)
	{
		// An unchanged state returns early, so only a real toggle starts a new search.
		if (m_isLock == state) return;
		
		// 鍵状態を取得し、募集を行う
		m_isLock = state;
		StartCoroutine(RecruitingPartySearch());
	}
}
