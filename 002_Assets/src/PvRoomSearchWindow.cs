/*
 * Drives a PvP room search panel. It fetches waiting rooms from the server, narrows them with
 * client-side filters, a level range and a per-room locale check, splits them into pages of ten,
 * and shows one page at a time on reusable room bars. GetRoomInfoList is the central path:
 * category changes, the lock checkbox, the level input, the update button and count-mode changes
 * all re-run it, and it ends by calling UpdatePage to redraw. Shared state is m_RoomInfoList
 * (rooms grouped by page), m_NowPage/m_MaxPage, and the category and lock fields that the filter
 * lambdas read at call time. Clicks are ignored until Init finishes a first fetch, and while a
 * click's coroutine runs, m_isProcessing and a full-screen collider hold off further input.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using UnityEngine;

/// <summary>
/// PvP空き部屋検索のロジック担当クラス
/// </summary>
public class PvRoomSearchWindow : UiPanelControl
{
	/// <summary>
	/// 1ページに表示する部屋バーの最大数
	/// </summary>
	private readonly int PAGE_MAX_BAR = 10;

	/// <summary>
	/// 部屋リストカテゴリEnum
	/// </summary>
	private enum ROOM_SEARCH_CATEGORY {
		ALL,
		FREE,
		PARTY,
		GUILD,
		TEAM_DEATH_MATCH,
	}

	/// <summary>
	/// Categories used instead of ROOM_SEARCH_CATEGORY when the current server is a sport server;
	/// they correspond to the three popup items SetText adds in that case.
	/// </summary>
	private enum SPORT_ROOM_SEARCH_CATEGORY {
		ALL,
		PARTY,
		GUILD,
	}

	/// <summary>
	/// Sent to the room list request as is_count_mode, and read through isCountMode when the create
	/// window is opened.
	/// </summary>
	public enum COUNT_MODE {
		OFF,
		ON
	}

	/// <summary>
	/// Each value indexes one predicate in m_filters, and the member count sizes that array. Any
	/// new value needs a matching lambda in CreateFilters, or its slot stays null and invoking it
	/// in GetRoomInfoList throws.
	/// </summary>
	private enum FILTERS {
		TEAM_DEATH_MATCH,
		LOCK,
		FREE,
		CURRENT_JOIN_ZERO,
	}

	/// <summary>
	/// Indexes m_sport_filters in the same way FILTERS indexes m_filters; CreateSportFilters must
	/// fill a slot for every member.
	/// </summary>
	private enum SPORT_FILTERS {
		PARTY,
		GUILD
	}

	/// <summary>
	/// 部屋の絞り込み条件
	/// </summary>
	private delegate bool PvRoomFilter(PvpRoomInfo info);

	/// <summary>
	/// 部屋リストカテゴリのドロップダウンリスト
	/// </summary>
	[SerializeField]
	private UIPopupList m_CategoryPopup = null;

	/// <summary>
	/// ページ数ラベル
	/// </summary>
	[SerializeField]
	private UILabel m_PageLabel = null;

	/// <summary>
	/// ページ数入力ボックス
	/// </summary>
	[SerializeField]
	private UIInput m_PageInputLabel = null;

	/// <summary>
	/// Full-screen input blocker. Awake sizes it to the screen and places it at z -500, and it is
	/// enabled only while a fetch or a click task runs.
	/// </summary>
	[SerializeField]
	private BoxCollider m_ScreenCollider = null;

	/// <summary>
	/// Bars created by CreateBar and reused for every page; UpdatePage fills them from the current
	/// page's rooms.
	/// </summary>
	private List<PvRoomBar> m_RoomBarList;

	// !< 要素順に m_RoomInfoList[0]から拡張し 必要になった段階で増やされていく用の配列
	private List<List<PvpRoomInfo>> m_RoomInfoList;

	/// <summary>
	/// 現在のページ
	/// </summary>
	private int m_NowPage;

	/// <summary>
	/// 最大ページ数
	/// </summary>
	private int m_MaxPage;

	/// <summary>
	/// 初期化判断フラグ
	/// </summary>
	private bool m_isInit;

	/// <summary>
	/// 現在のカテゴリ
	/// </summary>
	private ROOM_SEARCH_CATEGORY m_NowCategory;

	/// <summary>
	/// Sport-server category, read by the m_sport_filters lambdas; starts at ALL, the enum default.
	/// </summary>
	private SPORT_ROOM_SEARCH_CATEGORY m_sport_category;

	/// <summary>
	/// バック操作受付判別フラグ
	/// </summary>
	private bool m_isBackKey;

	private COUNT_MODE m_roomMode = COUNT_MODE.OFF;

	/// <summary>
	/// 処理中判断フラグ
    /// </summary>
    private bool m_isProcessing;

	public bool isCountMode => m_roomMode == COUNT_MODE.ON;

	/// <summary>
	/// Cursor focus controller built in SetFocus; Init re-sets its parts after the first fetch so
	/// the room bars are included.
	/// </summary>
	private UIFocusableComponent m_FocusCom;

	/// <summary>
	/// 装飾ラベル
	/// </summary>
	[SerializeField]
	private UILabel m_LeftTitleLabel = null;

	/// <summary>
	/// 装飾ラベル
	/// </summary>
	[SerializeField]
	private UILabel m_RoomCreateButtonLabel = null;

	/// <summary>
	/// 装飾ラベル
	/// </summary>
	[SerializeField]
	private UILabel m_QuickInButtonLabel = null;

	/// <summary>
	/// 装飾ラベル
	/// </summary>
	[SerializeField]
	private UILabel m_RightTitleLabel = null;

	/// <summary>
	/// 装飾ラベル
	/// </summary>
	[SerializeField]
	private UILabel m_UpdateButtonLabel = null;

	/// <summary>
	/// 装飾ラベル
	/// </summary>
	[SerializeField]
	private UILabel m_CloseButtonLabel = null;

    [SerializeField]
    private ScrollBarPanel_lambda m_ScrollBarPanel;

    [SerializeField]
    private UILabel m_LevelLimitLabel;
    /// <summary>
    /// Requested level range. A range of 1 to the reincarnation level cap means no restriction,
    /// which skips the per-room level check in GetRoomInfoList.
    /// </summary>
    private int m_min_level = 1;
    private int m_max_level = 100;

    [SerializeField]
    private UICheckbox m_KeyCheckbox;

    [SerializeField]
    private LevelLimitInput m_LevelLimitInput;

    [SerializeField]
    private GameObject m_helpBookButton;

	/// <summary>
	/// フィルター
	/// </summary>
	private PvRoomFilter[] m_filters;
	/// <summary>
	/// Sport-server predicates, each keyed by SPORT_FILTERS.
	/// </summary>
	private PvRoomFilter[] m_sport_filters;

	/// <summary>
	/// ロックフィルターに使用するフラグ
	/// </summary>
	private bool m_is_lock = false;

    /// <summary>
    /// Help book entry for this window; it stays null when no enabled entry is found, and the help
    /// button is then hidden.
    /// </summary>
    private HelpBookElement m_helpBookElement;


    protected override void Awake()
	{
		base.Awake();
		m_RoomBarList = new List<PvRoomBar>();
		m_RoomInfoList = new List<List<PvpRoomInfo>>();
		m_NowPage = 0;
		// Placeholder page count until the first fetch sets it from the number of built pages.
		m_MaxPage = 3;
		m_isInit = false;

		// Moves the blocker to z -500 and sizes it to the screen in pixels, so that while enabled
		// it covers the whole panel in front of the buttons.
		m_ScreenCollider.center = new Vector3(
			m_ScreenCollider.center.x, 
			m_ScreenCollider.center.y, 
			-500.0f);

		m_ScreenCollider.size = new Vector3(
			Screen.width, 
			Screen.height, 
			1.0f);

		m_ScreenCollider.enabled = false;

		UnityEngine.Object.Destroy(
			m_ScreenCollider.gameObject.GetComponent<UiComponentControl>());

		m_NowCategory = ROOM_SEARCH_CATEGORY.ALL;
		m_isBackKey = true;
		m_roomMode = PvRoomSearchWindow.COUNT_MODE.OFF;
		// The default maximum is the level cap, which together with a minimum of 1 is treated as
		// "no level limit".
		m_max_level = ReincarnationUtilBase.GetMaxLevelFromReinCountMax();
		m_isProcessing = false;
        m_ScrollBarPanel.BarClickFunc = obj => OnChildClick(obj);
        // Each change in the level input stores the new range and refetches the list, returning to
        // the first page.
        m_LevelLimitInput.input_update_function = (min, max) =>
        {
            m_min_level = min;
            m_max_level = max;
            StartCoroutine(GetRoomInfoList(false, true));
        };

		// The filters must exist before any fetch, because GetRoomInfoList calls every slot of
		// both arrays.
		CreateFilters();
		CreateSportFilters();
        SetHelpBookElement();

		// Called before any bars exist, so the initial focus set holds only the fixed controls;
		// Init adds the bars later.
		SetFocus();
	}

	private void CreateFilters()
	{
		int num = Enum.GetNames(typeof(FILTERS)).Length;
		m_filters = new PvRoomFilter[num];

		// Active only in the team deathmatch category, where it keeps SSM and GTM rooms; in any
		// other category it passes every room.
		m_filters[(int)FILTERS.TEAM_DEATH_MATCH] = info =>
		{
			if (m_NowCategory != ROOM_SEARCH_CATEGORY.TEAM_DEATH_MATCH) return true;
			return info.rule == FieldVsRule.SSM ||
			       info.rule == FieldVsRule.GTM;
		};

		// Not tied to a category. With the checkbox off only rooms without a password pass, and
		// with it on only rooms with a password pass.
		m_filters[(int)FILTERS.LOCK] = info => info.has_password == m_is_lock;

		m_filters[(int)FILTERS.FREE] = info =>
		{
			if (m_NowCategory != ROOM_SEARCH_CATEGORY.FREE) return true;
			return info.rule == FieldVsRule.FREE_SSM;
		};

		// Drops rooms with nobody in them, in every category.
		m_filters[(int)FILTERS.CURRENT_JOIN_ZERO] = info =>
		{
			if (info.current_join == 0) return false;
			return true;
		};
	}

	private void CreateSportFilters()
	{
		int num = Enum.GetNames(typeof(SPORT_FILTERS)).Length;
		m_sport_filters = new PvRoomFilter[num];

		m_sport_filters[(int)SPORT_FILTERS.PARTY] = info =>
		{
			// Each sport filter passes everything unless its own category is selected; then it
			// keeps only rooms of that team type.
			if (m_sport_category != SPORT_ROOM_SEARCH_CATEGORY.PARTY) return true;
			return info.teamType == PvRuleElement.TeamType.PARTY;
		};

		m_sport_filters[(int)SPORT_FILTERS.GUILD] = info =>
		{
			if (m_sport_category != SPORT_ROOM_SEARCH_CATEGORY.GUILD) return true;
			return info.teamType == PvRuleElement.TeamType.GUILD;
		};
	}

	/// <summary>
	/// 画面のテキストを設定
	/// </summary>
	private void SetText()
	{
		PvRoomWindowManager mane = PvRoomWindowManager.inst;

		// Keys into the manager's text dictionary; the same entries are compared against the popup
		// selection in ChangeCategoryCommon.
		m_LeftTitleLabel.text = mane.m_TextDict[0];
		m_RoomCreateButtonLabel.text = mane.m_TextDict[3];
		m_QuickInButtonLabel.text = mane.m_TextDict[4];
		m_RightTitleLabel.text = mane.m_TextDict[2];
		m_UpdateButtonLabel.text = mane.m_TextDict[5];
		m_CloseButtonLabel.text = mane.m_TextDict[98];

		// 部屋カテゴリドロップダウンリスト作成
		m_CategoryPopup.items.Clear();
		// Popup item text doubles as the category key: ChangeCategorySport and
		// ChangeCategoryCommon map the selected string back to an enum, so these items and those
		// comparisons must use the same strings.
		if (GameConstants.IsSportServer(ServerInfo.currentServerInfo.serverGroupNo))
		{
			m_CategoryPopup.items.Add(StringTable.GetStringTable(StringTable.TableData.PVROOM_SEARCH_ALL)); // 全て
			m_CategoryPopup.items.Add(StringTable.GetStringTable(StringTable.TableData.PVROOM_SEARCH_PARTY_ROOM)); // パーティーの部屋
			m_CategoryPopup.items.Add(StringTable.GetStringTable(StringTable.TableData.PVROOM_SEARCH_GUILD_ROOM)); // ギルドの部屋
		}
		else
		{
			m_CategoryPopup.items.Add(mane.m_TextDict[6]); // 全て
			m_CategoryPopup.items.Add(StringTable.GetStringTable(StringTable.TableData.PVROOM_FREE)); // フリー
			m_CategoryPopup.items.Add(mane.m_TextDict[45]); // パーティーの部屋
			m_CategoryPopup.items.Add(mane.m_TextDict[7]); // ギルドの部屋
			m_CategoryPopup.items.Add(mane.m_TextDict[8]); // チームデスマッチ
			// Only the non-sport list gets an explicit initial selection.
			m_CategoryPopup.selection = mane.m_TextDict[6];
		}

		m_LevelLimitLabel.text = StringTable.GetStringTable(StringTable.TableData.PVROOM_LEVEL_LIMIT); //レベル限定:
	}

    /// <summary>
    /// ヘルプブック情報
    /// </summary>
    private void SetHelpBookElement()
    {
        // Event PvP looks up its help entry under a separate window name.
        UiWindowNameEnum window_name = UiWindowNameEnum.PvRoomSearchWindow;
        if (PvRoomWindowManager.inst.IsEventPvP)
        {
            window_name = UiWindowNameEnum.PvRoomSearchWindow_Event;
        }
        var contentInviteData = GlobalResources.instance.contentInviteData.Find(window_name);
        if (contentInviteData.HasValue)
        {
            if (contentInviteData.Value.isEnable)
            {
                m_helpBookElement = GlobalResources.instance.helpBookData.find(contentInviteData.Value.help_book_id);
            }
        }

        // Covers both a missing entry and a disabled one, since the element is only assigned when
        // isEnable is true.
        if (m_helpBookElement == null) m_helpBookButton.SetActive(false);
    }

    /// <summary>
    /// 初期化
    /// </summary>
    private void Start()
	{
		// Sets the labels and popup items, then resets count mode to OFF.
		SetText();
		CountModeOFF();
	}

	/// <summary>
	/// 初期化
	/// </summary>
	public IEnumerator Init()
	{
		// Blocks the screen and marks the panel uninitialised so OnChildClick ignores taps during
		// the first fetch.
		m_ScreenCollider.enabled = true;
		m_isInit = false;

		// Fetches without reloading party or guild data and without resetting the page;
		// GetRoomInfoList clamps the page if it is now past the end.
		yield return GetRoomInfoList(false, false);

		m_isInit = true;

		m_ScreenCollider.enabled = false;
		m_isProcessing = false;

		// Rebuilds the focus parts now that the room bars are in m_RoomBarList.
		m_FocusCom.SetParts(GetFocusObjList(), true);
	}

	/// <summary>
	/// 初期化
	/// </summary>
	public IEnumerator Init(PvRoomSearchWindow.COUNT_MODE mode)
	{
		// Forces count mode off and fetches with a page reset, then runs the plain Init, which
		// fetches once more and opens input.
		m_roomMode = PvRoomSearchWindow.COUNT_MODE.OFF;
		yield return ChangeCountMode();

		yield return Init();
	}

	/// <summary>
	/// ボタンのclickイベント
	/// </summary>
	/// <param name="component"></param>
	public override void OnChildClick(GameObject component)
	{
		// Drops taps before the first fetch finishes and while another click task is still
		// running.
		if (!m_isInit || m_isProcessing) return;

		StartCoroutine(ClickTask(component));
	}

	/// <summary>
	/// ボタンのclick動作
	/// </summary>
	/// <param name="component"></param>
	/// <returns></returns>
	private IEnumerator ClickTask(GameObject component)
	{
		// Sets the busy flag and the blocker first, so that taps arriving during any yield inside
		// the switch are rejected.
		m_isProcessing = true;
		m_ScreenCollider.enabled = true;

		switch (component.name)
		{
			// 閉じるボタン
			case "CloseButton":
				PvRoomWindowManager.inst.Close();
				break;

			// 作成ボタン
			case "RoomCreateButton":
				PvRoomWindowManager.inst.OpenCreateWindow(isCountMode);
				break;

			// クイックインボタン
			case "QuickInButton":
				yield return QuickIn();
				break;

			// 部屋バー
			case "PvRoomBar":
				yield return PushBar(component);
				break;

			// 更新ボタン
			case "UpdateButton":
				yield return ClickUpdateTask();
				break;

			// 次のページ
			case "RightButton":
				PushRightButton();
				break;

			// 前のページ
			case "LeftButton":
				PushLeftButton();
				break;

			// ドロップダウンリスト
			case "CategoryList":
				// Pulls the drop-down list forward to z -10 so it sits in front of the room bars.
				Transform trans = transform.gameObject.transform.Find("Drop-down List");
				trans.localPosition = new Vector3(trans.localPosition.x, trans.localPosition.y, -10.0f);
				break;

			// ルームカウントモードボタン
			case "CountModeButton":
				yield return ChangeCountMode();
				break;

			// ルーム数結果ボタン
			case "CountResultButton":
				PvRoomWindowManager.inst.OpenCountResultWindow();
				break;

            // ヘルプブック
            case "HelpBookButton":
                OnClickHelpBook();
                break;

            default:
				break;
		}

		// Reached after every case, including those that yield, so input is reopened once the
		// chosen action finishes.
		m_ScreenCollider.enabled = false;
		m_isProcessing = false;
	}

	public override void OnBackKey()
	{
		// QuickIn turns m_isBackKey off while it runs.
		if (m_isBackKey) PvRoomWindowManager.inst.Close();
	}

    /// <summary>
    /// ヘルプブックボタン
    /// </summary>
    private void OnClickHelpBook()
    {
        if (m_helpBookElement == null) return;
        // Hides this panel while the help content is open; the content's close callback shows it
        // again.
        gameObject.SetActive( false);
        var content = HelpContentExec.Create( ( isBack ) =>
        {
            gameObject.SetActive( true);
        }, m_helpBookElement);
    }

    /// <summary>
    /// 更新ボタンタップ時動作
    /// </summary>
    /// <returns></returns>
    private IEnumerator ClickUpdateTask()
    {
        // Marks the panel uninitialised during the refresh, which reloads party and guild data
        // before refetching from the first page.
        m_isInit = false;
        m_NowPage = 0;

        // ルームリスト作成
        yield return GetRoomInfoList(true, true);

        // ページ切り替え
        UpdatePage();
        m_isInit = true;
    }

    /// <summary>
    /// カスタムバー作成
    /// </summary>
    public void CreateBar()
    {
        DestroyBar();

        // Builds PAGE_MAX_BAR bars, numbers each by index, and stores the created list in
        // m_RoomBarList.
        m_ScrollBarPanel.CreateAndSetBar<PvRoomBar>((bar, idx) => bar.BarNo = idx, list => m_RoomBarList = list, PAGE_MAX_BAR, "ui/PvRoomCreate/PvRoomBar");

        // バーの非表示
        foreach (var bar in m_RoomBarList)
        {
            bar.gameObject.SetActive(false);
        }

        // Bars start hidden on page 0 until UpdatePage fills them.
        m_NowPage = 0;
    }

    /// <summary>
    /// バー削除
    /// </summary>
    private void DestroyBar()
    {
        m_ScrollBarPanel.AllBarDestroy();
        m_RoomBarList.Clear();
    }

    /// <summary>
    /// ページ切り替え
    /// </summary>
    private void UpdatePage()
    {
        // Index into the current page's rooms. It advances once per bar, so bar i shows room i of
        // the page.
        int roomNumber = 0;

        for (int i = 0; i < m_RoomBarList.Count; ++i)
        {
            PvpRoomInfo roomInfo = new PvpRoomInfo();

            bool isChange = false;
            // Requires m_RoomInfoList to hold page m_NowPage; GetRoomInfoList always builds at
            // least one (possibly empty) page and clamps m_NowPage before calling here.
            if (roomNumber < m_RoomInfoList[m_NowPage].Count)
            {
                isChange = true;
                roomInfo = m_RoomInfoList[m_NowPage][roomNumber];
            }

            // 表示状態変更
            if (isChange)
            {
                // 説明文の変更
                m_RoomBarList[i].Label.text = BarLabelCreate(roomInfo);

                m_RoomBarList[i].gameObject.SetActive(true);
                m_RoomBarList[i].IsNonRuleBar = false;
                m_RoomBarList[i].IsSetKey = roomInfo.has_password;
                m_RoomBarList[i].RoomID = roomInfo.room_uid;

                roomNumber++;
            }
            else
            {
                // 部屋が見つからない場合
                if (i <= 0)
                {
                    // 部屋が見つからない場合の説明文
                    m_RoomBarList[i].Label.text = StringTable.GetStringTable(StringTable.TableData.PVROOM_NOT_FOUND);
                    // With an empty page, the first bar shows a "not found" message with RoomID 0,
                    // which PushBar treats as having no action.
                    m_RoomBarList[i].gameObject.SetActive(true);

                    m_RoomBarList[i].IsNonRuleBar = false;
                    m_RoomBarList[i].IsSetKey = false;
                    m_RoomBarList[i].RoomID = 0;
                }
                else
                {
                    // Bars beyond the last room on a partial page are hidden; for example, 4 rooms
                    // leave bars 4 to 9 hidden.
                    m_RoomBarList[i].gameObject.SetActive(false);
                    m_RoomBarList[i].IsNonRuleBar = false;
                    roomNumber++;
                }
            }
        }

        // ページを先頭に移動
        m_ScrollBarPanel.ScrollReset();
        // ページ数ラベルを設定
        m_PageLabel.text = (m_NowPage + 1) + "/" + m_MaxPage;
        // 現在ページを設定
        m_PageInputLabel.text = (m_NowPage + 1).ToString();
    }

	/// <summary>
	/// バータップ時動作
	/// </summary>
	/// <param name="barObj"></param>
	/// <returns></returns>
	private IEnumerator PushBar(GameObject barObj)
	{
		PvRoomBar bar = barObj.GetComponent<PvRoomBar>();

		// Non-rule bars lead to a map change; UpdatePage currently sets this flag to false on
		// every bar it fills.
		if (bar.IsNonRuleBar)
		{
			yield return InNonRuleMap((int)bar.RoomID);
		}

		// 部屋が見つからない場合
		else
		{
			// IDが0以下の場合はルームが見つからないときに表示しているバーなのでタップ時動作なし
			if (bar.RoomID <= 0) yield break;

			// Opens the detail window in join mode for the room this bar carries.
			PvRoomWindowManager.inst.OpenDetailWindow(PvRoomDetailWindow.Mode.Join, bar.RoomID);
		}

		yield break;
	}

	/// <summary>
	/// マップ遷移時確認処理
	/// </summary>
	/// <param name="room_id"></param>
	/// <returns></returns>
	private IEnumerator InNonRuleMap(int room_id)
	{
		PvRoomWindowManager mane = PvRoomWindowManager.inst;

		// Shows a modal yes/no dialog and polls each frame until it closes.
		GameObject YNWindow = CommonApiBase.CreateUi(GameConstants.UI_ROOT_PATH, "ui/JobWindow/YesNoWindow");
		YesNoWindow YNCom = YNWindow.AddComponent<YesNoWindow>();

		YNCom.SetModal();
		YNCom.SetText(mane.m_TextDict[23], mane.m_TextDict[24]); // 「ほかの街にうつりますか？」
		YNCom.SetButtonText(mane.m_TextDict[25], mane.m_TextDict[99]); // 「うつる」、「キャンセル」

		while (YNWindow.activeSelf) yield return null;

		// Reads the answer before destroying the dialog object.
		bool isResult = YNCom.m_result;

		UnityEngine.Object.Destroy(YNWindow);

		if (isResult)
		{
			// 最後に入室した街(ルームでない)IDを記録
			NetManager.inst.LastEnteredFieldNo = NetManager.inst.channelFieldNo;

			// Before requesting the map change, the current channel field is stored as the last
			// entered field; the search window is then closed.
			GameCommandApi.RequestCommand("mapchange", room_id);
			// mapchangeの後、起動する
			PvRoomWindowManager.inst.Close();
		}
		else yield break;
	}

	private void OnSubmit()
	{
		// Accepts only digits 0 to 9. Any other character, including a minus sign, restores the
		// current page number.
		char[] text = m_PageInputLabel.text.ToCharArray();

		// 空以外の場合
		if (text.Length != 0)
		{
			// 入力したものが数字かチェック
			bool isNum = true;
			for (int i = 0; i < text.Length; ++i)
			{
				if (text[i] < '0' || '9' < text[i])
				{
					m_PageInputLabel.text = (m_NowPage + 1).ToString();
					// Setting i past the end exits the loop after the first bad character.
					i = text.Length + 1;
					isNum = false;
				}
			}

			// 入力したものが数値の場合
			if (isNum)
			{
				// 入力したものがintの範囲内に存在する数値かチェック
				int inputNum;
				// TryParse fails on values beyond int range, and values outside 1..m_MaxPage are
				// rejected too; in both cases the shown number reverts.
				if (!int.TryParse(m_PageInputLabel.text, out inputNum) || m_MaxPage < inputNum || inputNum < 1)
				{
					m_PageInputLabel.text = (m_NowPage + 1).ToString();
				}

				// 確定
				else
				{
					// 数値に変換し先頭から0を削除して文字列に変換
					// ページ番号も変更
					m_PageInputLabel.text = inputNum.ToString();
					// The round trip through inputNum drops leading zeros. For example, with 3
					// pages, "02" becomes "2", m_NowPage 1 and the label "2/3".
					inputNum = int.Parse(m_PageInputLabel.text);
					m_NowPage = inputNum - 1;

					m_PageLabel.text = (m_NowPage + 1) + "/" + m_MaxPage;
					m_PageInputLabel.text = (m_NowPage + 1).ToString();

					UpdatePage();
				}
			}
		}

		// 反映し直す
		else
		{
			m_PageInputLabel.text = (m_NowPage + 1).ToString();
		}
	}

	/// <summary>
	/// 右ボタンタップ時動作
	/// </summary>
	private void PushRightButton()
	{
		// Wraps around: with 3 pages, moving right from index 2 goes to 0.
		m_NowPage++;
		if (m_MaxPage <= m_NowPage) m_NowPage = 0;

		UpdatePage();
	}

	/// <summary>
	/// 左ボタンタップ時動作
	/// </summary>
	private void PushLeftButton()
	{
		// Wraps around: moving left from index 0 goes to m_MaxPage - 1.
		m_NowPage--;
		if (m_NowPage < 0) m_NowPage = m_MaxPage - 1;

		UpdatePage();
	}

	/// <summary>
	/// PVルームリスト取得
	/// </summary>
	/// <returns></returns>
	public IEnumerator GetRoomInfoList(bool _social_reload, bool page_reset_flag)
	{
		PvRoomWindowManager mane = PvRoomWindowManager.inst;
		m_ScreenCollider.enabled = true;

		// Pages are rebuilt from scratch on every fetch.
		m_RoomInfoList.Clear();

		// リスト要素取得
		if (_social_reload)
		{
			// パーティーメンバー取得
			yield return mane.GetPartyMemberCnt();
			// ギルド情報取得
			yield return mane.GetGuildInfo();
		}

		// PVP待機ルームリスト取得
		List<PvpRoomInfo> roomInfo = new List<PvpRoomInfo>();

		// Sport servers use a separate list API with the sport filters and no level or team-type
		// request parameters.
		if (GameConstants.IsSportServer(ServerInfo.currentServerInfo.serverGroupNo))
		{
			yield return SportApi.ListRoomStart(delegate (long reserved_room_uid, PvpRoomInfo[] room_infos)
			{
				foreach (PvpRoomInfo info in room_infos)
				{
					// Runs the predicates from the last to the first and stops at the first
					// rejection; i ends at -1 only when every filter passes, so i >= 0 means the
					// room is skipped.
					int i = m_sport_filters.Length - 1;
					for (; i >= 0; i--)
					{
						if (!m_sport_filters[i](info)) break;
					}
					if (i >= 0) continue;

					roomInfo.Add(info);
				}
			});
		}
		else
		{
			// The server request is already narrowed by team type from the category; the client
			// filters handle rule, lock and empty-room checks.
			yield return CommonApi.PvpListRoomStart(dst: delegate (PvpListRoomResponsePacket res)
			{
				foreach (PvpRoomInfo info in res.infoS)
				{
					int i = m_filters.Length - 1;
					for (; i >= 0; i--)
					{
						if (!m_filters[i](info)) break;
					}
					if (i >= 0) continue;

					roomInfo.Add(info);
				}
			}, serch_organize_type: 0, search_teamType: GetSeachTeamType(m_NowCategory), is_count_mode: m_roomMode == COUNT_MODE.ON);

			// レベル無制限ではない場合
			// レベル帯の真偽を見る
			if (m_min_level != 1 || m_max_level != ReincarnationUtilBase.GetMaxLevelFromReinCountMax())
			{
				// Asks for each room's details one after another. A room is kept only if its whole
				// level limit lies inside the requested range: with a range of 10-50, a room
				// limited to 20-40 stays and one limited to 5-40 is dropped, as is any room whose
				// details can't be fetched.
				List<PvpRoomInfo> temp = new List<PvpRoomInfo>();
				foreach (PvpRoomInfo info in roomInfo)
				{
					// 部屋の詳細を要求
					PvpRoomDetailInfo? detail_info = null;

					yield return CommonApi.PvpGetRoomDetailStart(delegate (PvpRoomDetailInfo? res)
					{
						detail_info = res;
					}, info.room_uid);

					if (!detail_info.HasValue) continue;

					// レベル限界と比べる
					if (m_min_level <= detail_info.Value.limit_lv_min)
					{
						if (detail_info.Value.limit_lv_max <= m_max_level)
						{
							temp.Add(info);
						}
					}
				}
				roomInfo.Clear();
				roomInfo.AddRange(temp);
			}
		}

		// この街に入室できるかどうか確認し絞る
		yield return GetPermitLocaleRoomList((PvpRoomInfo[] resList) =>
		{
			roomInfo.Clear();
			roomInfo.AddRange(resList);
		}, roomInfo.ToArray());

		// Rooms flagged find_ally come first across the pages, followed by all the others.
		List<PvpRoomInfo> ally_room = new List<PvpRoomInfo>();
		List<PvpRoomInfo> no_ally_room = new List<PvpRoomInfo>();
		for (int i = 0; i < roomInfo.Count; i++)
		{
			if (roomInfo[i].find_ally)
			{
				ally_room.Add(roomInfo[i]);
			}
			else
			{
				no_ally_room.Add(roomInfo[i]);
			}
		}
		// The second call continues on the page where the first ended, so the two groups share a
		// page at the boundary.
		int page = 0;
		page = CreateRoomInfoList(page, ally_room);
		page = CreateRoomInfoList(page, no_ally_room);

		// Always at least 1, since CreateRoomInfoList adds an empty first page when the list is
		// empty.
		m_MaxPage = m_RoomInfoList.Count;

		m_ScreenCollider.enabled = false;

		// Without a reset, the current page is kept but clamped to the new last page; for example,
		// page index 4 with 3 pages becomes 2.
		if (page_reset_flag) m_NowPage = 0;
		else if (m_NowPage >= m_MaxPage)
		{
			m_NowPage = m_MaxPage - 1;
			if (m_NowPage < 0) m_NowPage = 0;
		}
		
		UpdatePage();
	}

	/// <summary>
	/// この場所で入室できる部屋だけに絞る
	/// </summary>
	/// <returns>The permit locale party info list.</returns>
	private IEnumerator GetPermitLocaleRoomList(Action<PvpRoomInfo[]> responce, params PvpRoomInfo[] roomInfo)
	{
		// Issues one detail request per room and waits for each in turn, so the time taken grows
		// with the number of rooms.
		List<PvpRoomInfo> resList = new List<PvpRoomInfo>();

		// 部屋の詳細を要求
		foreach (PvpRoomInfo info in roomInfo)
		{
			PvpRoomDetailInfo? detail_info = null;

			yield return CommonApi.PvpGetRoomDetailStart(delegate (PvpRoomDetailInfo? res)
			{
				detail_info = res;
			}, info.room_uid);

			// Rooms whose details can't be fetched are left out.
			if (!detail_info.HasValue) continue;

			// Keeps a room only if the rule record for its master id permits entry from the
			// current location.
			bool isLocale = GlobalResources.instance.pvRuleData.find(
				detail_info.Value.any_master_id).isPermitLocale();

			if (isLocale)
			{
				resList.Add(info);
			}
		}

		// The callback runs once with the kept rooms, even when none are kept.
		responce(resList.ToArray());
		yield break;
	}

	/// <summary>
	/// リスト作成及びそれを格納
	/// </summary>
	/// <param name="_page">The ページ数</param>
	/// <param name="_room_list">The 部屋名リスト</param>
	/// <returns>The 次のページ数</returns>
	private int CreateRoomInfoList(int _page, List<PvpRoomInfo> _room_list)
	{
		PvRoomWindowManager mane = PvRoomWindowManager.inst;

		int set_page = _page;

		// Adds an empty first page so that an empty room list still yields one page for
		// UpdatePage.
		if (m_RoomInfoList.Count <= 0)
		{
			// 何もない場合1ページ目用の空配列を作る
			m_RoomInfoList.Add(new List<PvpRoomInfo>());
		}

		for (int i = 0; i < _room_list.Count; ++i)
		{
			// Starts a new page when the target is already full. This covers a second call that
			// begins on a page the first call exactly filled.
			if (m_RoomInfoList[set_page].Count >= PAGE_MAX_BAR)
			{
				// ページ番号の設定
				m_RoomInfoList.Add(new List<PvpRoomInfo>());
				set_page++;
			}
			m_RoomInfoList[set_page].Add(_room_list[i]);

			// After the last room no page is opened in advance, so no trailing empty page is left.
			// For example, 25 rooms fill pages of 10, 10 and 5 and return index 2; 7 more rooms
			// then bring page 2 to 10 and put 2 on page 3.
			if (i + 1 >= _room_list.Count) continue;
			else if (m_RoomInfoList[set_page].Count % PAGE_MAX_BAR == 0)
			{
				// ページ番号の設定
				m_RoomInfoList.Add(new List<PvpRoomInfo>());
				set_page++;
			}
		}

		// Index of the page holding the last room added, or the starting page when the list is
		// empty.
		return set_page;
	}

	/// <summary>
	/// パーティー/ギルド名取得
	/// </summary>
	/// <param name="search_category">The 検索部屋種類</param>
	private PvRuleElement.TeamType GetSeachTeamType(ROOM_SEARCH_CATEGORY search_category)
	{
		// ALL and TEAM_DEATH_MATCH both ask the server for every team type; team deathmatch is
		// then narrowed by its client-side filter.
		PvRuleElement.TeamType select_team = PvRuleElement.TeamType.SEACH_INVALID;

		switch (search_category)
		{
			case ROOM_SEARCH_CATEGORY.ALL:
				select_team = PvRuleElement.TeamType.SEACH_INVALID;
				break;
			case ROOM_SEARCH_CATEGORY.FREE:
				select_team = PvRuleElement.TeamType.FREE;
				break;
			case ROOM_SEARCH_CATEGORY.PARTY:
				select_team = PvRuleElement.TeamType.PARTY;
				break;
			case ROOM_SEARCH_CATEGORY.GUILD:
				select_team = PvRuleElement.TeamType.GUILD;
				break;
			case ROOM_SEARCH_CATEGORY.TEAM_DEATH_MATCH:
				select_team = PvRuleElement.TeamType.SEACH_INVALID;
				break;
		}

		return select_team;
	}

	/// <summary>
	/// ルール名取得
	/// </summary>
	/// <returns></returns>
	private String GetRuleName(PvpRoomInfo info)
	{
		PvRoomWindowManager mane = PvRoomWindowManager.inst;

		String ret = string.Empty;

		switch (info.rule)
		{
			// SSM rooms are labelled by party kill count for party teams and as team deathmatch
			// for all others.
			case FieldVsRule.SSM:
				if (info.teamType == PvRuleElement.TeamType.PARTY)
				{
					ret = StringTable.GetStringTable(StringTable.TableData.PVROOM_RULE_PARTY_KILL_COUNT); // PTまでの討伐数：
				}
				else
				{
					ret = mane.m_TextDict[8]; // チームデスマッチ
				}
				break;
			case FieldVsRule.CTB:
				ret = mane.m_TextDict[9]; // チーム戦
				break;
			case FieldVsRule.A_SINGLE_TEAM_VICTORY:
				ret = mane.m_TextDict[10]; // バトルロワイヤル
				break;
			case FieldVsRule.EBC:
				ret = mane.m_TextDict[11]; // 個人戦
				break;
			case FieldVsRule.AWGC:
				ret = StringTable.GetStringTable(StringTable.TableData.PVROOM_RULE_GUILD_EASY); // ギルド戦（楽）
				break;
			case FieldVsRule.HAWGC:
				ret = StringTable.GetStringTable(StringTable.TableData.PVROOM_RULE_GUILD_HARD); // ギルド戦（神）
				break;
			case FieldVsRule.FREE_SSM:
				ret = StringTable.GetStringTable(StringTable.TableData.PVROOM_FREE); // フリー
				break;
			case FieldVsRule.APGC:
				ret = StringTable.GetStringTable(StringTable.TableData.PVROOM_RULE_PARTY_GOLD_SILVER); // パーティ戦（金銀）
				break;
			case FieldVsRule.PVPV:
				ret = StringTable.GetStringTable(StringTable.TableData.PVROOM_RULE_VS_BOSS_WAR); // 対ボス大戦
				break;
			case FieldVsRule.AMGC:
				ret = StringTable.GetStringTable(StringTable.TableData.PVROOM_RULE_THREE_WAY); // 三つ巴（金銀）
				break;
			case FieldVsRule.TPMC:
				ret = StringTable.GetStringTable(StringTable.TableData.PVROOM_RULE_POINT_BATTLE); // ポイント争奪戦
				break;
			case FieldVsRule.VSABOSS:
				ret = StringTable.GetStringTable(StringTable.TableData.PVROOM_RULE_BOSS_EVENT); // ボスイベント
				break;
			case FieldVsRule.VSABOSS_RAID:
				ret = StringTable.GetStringTable(StringTable.TableData.PVROOM_RULE_BOSS_EVENT_RAID); // ボスイベント（レイド）
				break;
			case FieldVsRule.GTM:
				ret = StringTable.GetStringTable(StringTable.TableData.PVROOM_RULE_TEAM_KILL_COUNT); // TPまでの討伐数
				break;
			case FieldVsRule.NON_CHAT_PVP:
				ret = StringTable.GetStringTable(StringTable.TableData.PVROOM_RULE_NON_CHAT); // チャット無限PvP
				break;
			case FieldVsRule.SAKUSEN_GAME:
				ret = StringTable.GetStringTable(StringTable.TableData.PVROOM_RULE_OPERATION); // 作戦実行
				break;
		}

		// Empty for rules not listed here.
		return ret;
	}

	/// <summary>
	/// バーラベル生成
	/// </summary>
	/// <param name="info">The 表示する情報</param>
	/// <returns>ラベル</returns>
	private String BarLabelCreate(PvpRoomInfo info)
	{
		PvRoomWindowManager mane = PvRoomWindowManager.inst;

		StringBuilder builder = new StringBuilder();

		builder.Append(info.display_no);
		builder.Append(" ");
		builder.AppendLine(GetRuleName(info)); // ルール名

		// ルーム名
		if (!string.IsNullOrEmpty(info.roomName))
		{
			builder.AppendFormat(StringTable.GetStringTable(StringTable.TableData.PVROOM_ROOM_NAME_FORMAT), info.roomName);
		}
		builder.AppendLine();

		// A positive wait time shows the waiting text; zero or less shows the recruiting text.
		if (0 < info.waitTime_sec)
		{
			builder.Append(mane.m_TextDict[12]); // 待機中
		}
		else
		{
			builder.Append(mane.m_TextDict[13]); // 募集中
		}

		builder.Append(" ");

		// GvG rules show a fixed capacity of 200 instead of the room's maximum_join.
		string maximumJoinText = !info.rule.IsGvG() ? info.maximum_join.ToString() : "200";
		builder.Append(info.current_join).Append("/").Append(maximumJoinText);		// 入場数/定員

		return builder.ToString();
	}

	/// <summary>
	/// 部屋のカテゴリ切り替え
	/// </summary>
	private void OnSelectionChange()
	{
		// Called when the popup selection changes; runs the refetch as a coroutine.
		StartCoroutine(ChangeCategory());
	}


	/// <summary>
	/// 部屋のカテゴリ切り替え
	/// </summary>
	private IEnumerator ChangeCategory()
	{
		// This method holds no yield, so the server check runs as soon as it is called and the
		// matching category coroutine is returned to StartCoroutine.
		if (GameConstants.IsSportServer(ServerInfo.currentServerInfo.serverGroupNo))
		{
			return ChangeCategorySport();
		}
		else
		{
			return ChangeCategoryCommon();
		}
	}

	private IEnumerator ChangeCategoryCommon()
	{
		PvRoomWindowManager mane = PvRoomWindowManager.inst;

		ROOM_SEARCH_CATEGORY category = ROOM_SEARCH_CATEGORY.ALL;

		// Maps the selected popup text back to a category; text that matches no item leaves it at
		// ALL.
		if (m_CategoryPopup.selection == mane.m_TextDict[6])
		{
			category = ROOM_SEARCH_CATEGORY.ALL;
		}
		else if (m_CategoryPopup.selection == mane.m_TextDict[7])
		{
			category = ROOM_SEARCH_CATEGORY.GUILD;
		}
		else if (m_CategoryPopup.selection == StringTable.GetStringTable(StringTable.TableData.PVROOM_FREE))
		{
			category = ROOM_SEARCH_CATEGORY.FREE;
		}
		else if (m_CategoryPopup.selection == mane.m_TextDict[45])
		{
			category = ROOM_SEARCH_CATEGORY.PARTY;
		}
		else if (m_CategoryPopup.selection == mane.m_TextDict[8])
		{
			category = ROOM_SEARCH_CATEGORY.TEAM_DEATH_MATCH;
		}

		// カテゴリに更新があった場合は内容表示も変える
		if (m_NowCategory != category)
		{
			// Refetches only when the category really changed, because the filter lambdas read
			// m_NowCategory during the fetch.
			m_NowCategory = category;
			yield return GetRoomInfoList(false, true);
			UpdatePage();
		}
	}

	private IEnumerator ChangeCategorySport()
	{
		SPORT_ROOM_SEARCH_CATEGORY category = SPORT_ROOM_SEARCH_CATEGORY.ALL;

		// Same mapping for the sport popup items, feeding m_sport_category for the sport filters.
		if (m_CategoryPopup.selection == StringTable.GetStringTable(StringTable.TableData.PVROOM_SEARCH_ALL))
		{
			category = SPORT_ROOM_SEARCH_CATEGORY.ALL;
		}
		else if (m_CategoryPopup.selection == StringTable.GetStringTable(StringTable.TableData.PVROOM_SEARCH_PARTY_ROOM))
		{
			category = SPORT_ROOM_SEARCH_CATEGORY.PARTY;
		}
		else if (m_CategoryPopup.selection == StringTable.GetStringTable(StringTable.TableData.PVROOM_SEARCH_GUILD_ROOM))
		{
			category = SPORT_ROOM_SEARCH_CATEGORY.GUILD;
		}

		if (m_sport_category != category)
		{
			m_sport_category = category;
			yield return GetRoomInfoList(false, true);
			UpdatePage();
		}
	}

	/// <summary>
	/// クイックインボタンタップ時の動作
	/// </summary>
	/// <returns></returns>
	private IEnumerator QuickIn()
	{
		// Back key is disabled while candidate rooms are checked.
		m_isBackKey = false;
		PvRoomWindowManager mane = PvRoomWindowManager.inst;

		// 検索対象となるリスト
		PvpRoomInfo info = new PvpRoomInfo();
		List<PvpRoomInfo> playNowList = new List<PvpRoomInfo>();

		// Checks every room on every page in turn, inside a connecting dialog, since each check
		// may make network requests.
		CommonUtilBase.CreateConnectDialog();
		// 検索
		for (int outer = 0; outer < m_RoomInfoList.Count; ++outer)
		{
			for (int inner = 0; inner < m_RoomInfoList[outer].Count; ++inner)
			{
				yield return QuickInJudge(m_RoomInfoList[outer][inner], delegate (bool res) 
				{
					if (res) playNowList.Add(m_RoomInfoList[outer][inner]);
				});
			}
		}
		CommonUtilBase.DeleteConnectDialog();

		if (playNowList.Count != 0) 
		{
			// Picks uniformly among qualifying rooms; Random.Range with int bounds excludes the
			// upper bound, so the index is valid.
			info = playNowList[UnityEngine.Random.Range(0, playNowList.Count)];
		}
		// 選択肢がない場合は
		else
		{
			// 「部屋がありません」ウィンドウ作成
			GameObject OKWindow = CommonApiBase.CreateUi(GameConstants.UI_ROOT_PATH, "ui/PlayerTower/EditTowerMember/OKWindow");
			OKWindow OKCom = OKWindow.AddComponent<OKWindow>();

			OKCom.SetModal();
			OKCom.SetText(
				mane.m_TextDict[26], // お知らせ
				mane.m_TextDict[27] // クイックインできるパーティーの部屋がありません
			);

			while (OKWindow.activeSelf) yield return null;

			UnityEngine.Object.Destroy(OKWindow);

			// Back key is only re-enabled here, after the "no room" notice is closed.
			m_isBackKey = true;
			yield break;
		}

		// 条件を通った部屋を作る
		PvRoomWindowManager.inst.OpenDetailWindow(PvRoomDetailWindow.Mode.QuickIn, info.room_uid);
	}

	/// <summary>
	/// クイックインできるかどうかかの判定
	/// </summary>
	/// <param name="info">入室適判定する部屋</param>
	/// <param name="res">戻り値</param>
	/// <returns></returns>
	private IEnumerator QuickInJudge(PvpRoomInfo info, Action<bool> res)
	{
		// ギルドの部屋 かつ ギルド名が無い場合は除外
		if (info.teamType == PvRuleElement.TeamType.GUILD && String.IsNullOrEmpty(PlayerController.inst.guildName))
		{
			res(false);
			yield break;
		}

		// Cheap local checks run before any network request: guild rooms need the player to be in
		// a guild, and rooms that are waiting, locked or full are rejected.
		if (info.waitTime_sec > 0)
		{
			res(false);
			yield break;
		}

		if (info.has_password)
		{
			res(false);
			yield break;
		}

		if (info.current_join >= info.maximum_join)
		{
			res(false);
			yield break;
		}

		// この場所で入室できるかを見る
		bool isLocale = true;
		// Reuses the locale check on this single room; an empty result means the room can't be
		// entered from here.
		yield return GetPermitLocaleRoomList(delegate (PvpRoomInfo[] resList)
		{
			if (resList.Length <= 0)
			{
				isLocale = false;
			}
		}, info);
        
		if (!isLocale)
		{
			res(false);
			yield break;
		}

		// The player's level must lie within the room's limits, inclusive at both ends; missing
		// details count as a failure.
		yield return CommonApi.PvpGetRoomDetailStart(delegate (PvpRoomDetailInfo? dst)
		{
			int level = PvRoomWindowManager.inst.PlayerLevel;
			if (dst.HasValue)
			{
				if (dst.Value.limit_lv_min <= level)
				{
					if (level <= dst.Value.limit_lv_max)
					{
						res(true);
						return;
					}
				}
			}

			res(false);
		}, info.room_uid);
	}

	/// <summary>
	/// ルームモード変更
	/// </summary>
	private IEnumerator ChangeCountMode()
	{
		// Refetches from the first page using the current m_roomMode, which the list request sends
		// as is_count_mode.
		yield return GetRoomInfoList(false, true);

		UpdatePage();
	}

	/// <summary>
	/// カウントモードON
	/// </summary>
	private void CountModeON()
	{
		PvRoomWindowManager mane = PvRoomWindowManager.inst;

		// Only the mode field changes; nothing is fetched here.
		m_roomMode = COUNT_MODE.ON;
	}

	private void CountModeOFF()
	{
		PvRoomWindowManager mane = PvRoomWindowManager.inst;

		m_roomMode = COUNT_MODE.OFF;
	}

	private void OnAvtiveKeyCheckBox(bool state)
	{
		// Ignores repeated events with the same state, so the list is only refetched when the lock
		// filter actually flips.
		if (m_is_lock == state) return;

		m_is_lock = state;
		StartCoroutine(GetRoomInfoList(false, true));
	}

	private void SetFocus()
	{
		// Builds cursor focus over the fixed controls; submitting on the category popup opens a
		// nested focus set.
		m_FocusCom = UIFocusableComponent.CreateAndSetFocus(GetFocusObjList().ToArray(), UIFocusableComponent.OperationMode.Cursor, gameObject);

		m_FocusCom.onSubmitKeyAction = obj =>
		{
			if (obj != null && obj.GetComponent<UIPopupList>() != null)
			{
				// Collects only children of the drop-down list that have a BoxCollider, since
				// those are the selectable entries.
				List<GameObject> parts = new List<GameObject>();
				var parent = transform.Find("Drop-down List");

				for (int i = 0; i < parent.childCount; ++i)
				{
					if (parent.GetChild(i).gameObject.GetComponent<BoxCollider>() == null) continue;

					parts.Add(parent.GetChild(i).gameObject);
				}

				var focusCom = UIFocusableComponent.CreateAndSetFocus(parts.ToArray(), UIFocusableComponent.OperationMode.Cursor, parent.gameObject);

				focusCom.onSubmitKeyAction = obj2 =>
				{
					// Submitting inside the nested set sends OnClick to the popup object that
					// opened it, not to the chosen entry obj2.
					if (obj != null) obj.SendMessage("OnClick");
				};
			}
		};
	}

	private List<GameObject> GetFocusObjList()
	{
		// Objects are added in this order: action buttons, category popup, lock checkbox, level
		// inputs, room bars, then the paging controls.
		List<GameObject> objList = new List<GameObject>();

		objList.Add(m_RoomCreateButtonLabel.transform.parent.gameObject);
		objList.Add(m_QuickInButtonLabel.transform.parent.gameObject);
		objList.Add(m_CloseButtonLabel.transform.parent.gameObject);
		objList.Add(m_UpdateButtonLabel.transform.parent.gameObject);
		objList.Add(m_CategoryPopup.gameObject);
		objList.Add(m_KeyCheckbox.gameObject);
        objList.AddRange(m_LevelLimitInput.GetFocusObjectList());

		// The bars are included only when m_RoomBarList already holds them, which is why Init
		// rebuilds the parts after fetching.
		foreach (var bar in m_RoomBarList)
		{
			objList.Add(bar.gameObject);
		}

        objList.Add(transform.Find("LeftButton").gameObject);
        objList.Add(m_PageInputLabel.gameObject);
        objList.Add(transform.Find("RightButton").gameObject);

		return objList;
	}
}
