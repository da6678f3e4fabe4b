/*
 * Runs the technical-battle room list panel in two modes: Create lists rooms with the player's own
 * best score and opens the room settings menu when a bar is clicked, while Ranking lists rooms
 * with current or past total best scores and opens a ranking view. The static Create methods
 * instantiate the prefab and set the mode and back callback, and Unity's Start then refreshes
 * ranking data in Ranking mode and calls Init. InitTask fetches the list for the current course
 * and rule from TechBattleManager, stepping through other rules, courses and ranking periods until
 * something matches or the cycle returns to where it began. It then pages the result ten bars at a
 * time through CreateBar, which also rebuilds the focus navigation links, and m_isDuringInit
 * blocks clicks while a fetch is running.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// テクニカルバトルの部屋作成Panel
/// </summary>
public class TechBattleRoomCreateMenu : UiPanelControl
{
    /// <summary>
    /// 部屋作成モード
    /// </summary>
    public enum MenuMode
    {
        /// <summary>
        /// Create shows the player's own best score per room and leads to the settings menu;
        /// Ranking shows total best scores and leads to the ranking view.
        /// </summary>
        Create,     //メニューモード
        Ranking,    //ランキングモード
    }

    /// <summary>
    /// ランキングモード
    /// </summary>
    public enum RankingMode
    {
        /// <summary>
        /// Past reads scores through UpdatePastBestScoreInfo and GetPastRankingDungeonList, while
        /// Now uses UpdateBestScoreInfo and GetCreateDungeonList with its ranking flags set.
        /// </summary>
        Past,   //過去ランキング
        Now,    //現在ランキング
    }

    /// <summary>
    /// 1ページバー数
    /// </summary>
    private const int PAGE_MAX_BAR = 10;

    //----- ﾌｨｰﾙﾄﾞ -----

    #region inspecterから代入されるもの
    [SerializeField]
    private ScrollBarPanel_lambda m_BarPanel; //バーパネル
    /// <summary>
    /// Holds the current page and the page count; changing the page triggers CreateBar through
    /// UpdateFunc, which rebuilds the bars from m_DispList without fetching again.
    /// </summary>
    [SerializeField]
    private BarPageControl m_PageCtrl;
    [SerializeField]
    private UILabel m_LeftTitleLabel; //左フレームタイトル
    [SerializeField]
    private UILabel m_RightTitleLabel; //右フレームタイトル
    [SerializeField]
    private UILabel m_CourseLabel; //コース
    [SerializeField]
    private UILabel m_RuleLabel; //ルール
    [SerializeField]
    private UILabel m_SpanLabel; //集計期間ﾗﾍﾞﾙ
    [SerializeField]
    private UILabel m_RuleDescLabel; //ルール説明
    [SerializeField]
    private UILabel m_CourseButtonLabel; //コースボタンテキスト
    [SerializeField]
    private UILabel m_TypeButtonLabel; //ルールボタンテキスト
    [SerializeField]
    private UILabel m_BackButtonLabel; //戻るボタンテキスト
    [SerializeField]
    private UILabel m_RoomNameLabel; //ルーム名テキスト
    [SerializeField]
    private UILabel m_BestRecordLabel; //ベストレコードテキスト
    [SerializeField]
    private GameObject m_RankResetDescButton; //集計期間設定ボタン
    [SerializeField]
    private UILabel m_RankResetDescButtonLabel; //ボタンラベル
    [SerializeField]
    private GameObject m_SpanButton; //集計期間ボタン
    [SerializeField]
    private UILabel m_SpanButtonLabel; //集計期間テキスト
    #endregion

    /// <summary>
    /// 選択されたコース
    /// </summary>
    private TechnicalBattleElement.Course m_NowCourse = TechnicalBattleElement.Course.C1;
    /// <summary>
    /// 直前のコース
    /// </summary>
    private TechnicalBattleElement.Course m_BeforeCourse = TechnicalBattleElement.Course.NONE;
    /// <summary>
    /// 選択されたモード
    /// </summary>
    private TechnicalBattleElement.Type m_NowRule = TechnicalBattleElement.Type.BM;
    /// <summary>
    /// 部屋作成状態
    /// </summary>
    private MenuMode m_MenuMode;
    /// <summary>
    /// リスト表示用
    /// </summary>
    private List<TechnicalBattleElement> m_DispList = new List<TechnicalBattleElement>();
    /// <summary>
    /// リスト格納用
    /// </summary>
    private List<TechBattleRoomCreateBar> m_BarList = new List<TechBattleRoomCreateBar>();
    /// <summary>
    /// ランキングモード
    /// </summary>
    private RankingMode m_RankingMode = RankingMode.Now;

    /// <summary>
    /// True from the start to the end of InitTask; OnChildClick and ClickBar return early while it
    /// is set, so no click can act on a list that is being replaced.
    /// </summary>
    private bool m_isDuringInit;

    /// <summary>
    /// Built once in SetFocus, then refreshed by UpdateLinks each time the bars are rebuilt.
    /// </summary>
    private UIFocusableComponent m_FocusCom;

    //----- ﾌﾟﾛﾊﾟﾃｨ -----

    public MenuMode Mode
    {
        get { return m_MenuMode; }
        // The setter refreshes the labels right away, so the button texts and the visible controls
        // follow the mode as soon as it is assigned.
        set { m_MenuMode = value; SetText(); }
    }

    public RankingMode DispRankMode
    {
        get { return m_RankingMode; }
        // Unlike Mode, this setter does not call SetText; the span button label catches up when
        // InitTask calls SetText at its end.
        set { m_RankingMode = value; }
    }

    /// <summary>
    /// 戻る
    /// </summary>
    public System.Action<GameConstants.WindowResult> BackFunc
    {
        // Both ClickBackButton and the settings-menu result in ClickBar invoke this directly, so
        // it has to be assigned before the panel is used.
        get; set;
    }

    //----- ﾒｿｯﾄﾞ -----

    /// <summary>
    /// 部屋作成Panelを生成して返す
    /// </summary>
    public static TechBattleRoomCreateMenu Create(System.Action<GameConstants.WindowResult> backFunc, MenuMode mode)
    {
        // Instantiates the prefab under the UI root; assigning Mode here runs SetText before Start
        // begins the first fetch.
        var dialog = CommonApiBase.CreateUi(GameConstants.UI_ROOT_PATH, "ui/TechBattle/TechBattleRoomCreateMenu")
            .GetComponent<TechBattleRoomCreateMenu>();
        dialog.Mode = mode;
        dialog.BackFunc = backFunc;
        dialog.transform.SetLocalPosZ(0f);

        return dialog;
    }

    /// <summary>
    /// 部屋作成Panelを生成して返す
    /// </summary>
    public static TechBattleRoomCreateMenu Create(System.Action<GameConstants.WindowResult> backFunc, MenuMode mode, RankingMode rankMode)
    {
        // DispRankMode is set after Mode, so the SetText that the Mode setter runs still sees the
        // previous ranking mode; the SetText at the end of InitTask shows the requested one.
        var dialog = CommonApiBase.CreateUi(GameConstants.UI_ROOT_PATH, "ui/TechBattle/TechBattleRoomCreateMenu")
            .GetComponent<TechBattleRoomCreateMenu>();
        dialog.Mode = mode;
        dialog.DispRankMode = rankMode;
        dialog.BackFunc = backFunc;
        dialog.transform.SetLocalPosZ(0f);

        return dialog;
    }

    /// <summary>
    /// Awake
    /// </summary>
    protected override void Awake()
    {
        base.Awake();
        //バーをクリックされたらそのバーを引数にしてコールバックを呼ぶ
        m_BarPanel.BarClickFunc = ClickBar;
        // The page index argument is ignored because CreateBar reads the current page from
        // m_PageCtrl itself.
        m_PageCtrl.UpdateFunc = (int idx) => CreateBar();
        m_RightTitleLabel.text = StringTable.GetStringTable(StringTable.TableData.RoomName);
        m_CourseLabel.text = StringTable.GetStringTable(StringTable.TableData.TechnicalCourse);
        m_RuleLabel.text = StringTable.GetStringTable(StringTable.TableData.RoomRule) + ":";
        m_SpanLabel.text = StringTable.GetStringTable(StringTable.TableData.RankingReset);
        m_BackButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.Back);
        m_RoomNameLabel.text = StringTable.GetStringTable(StringTable.TableData.RoomRecordTitle);
        // Stays hidden here; SetText turns it on only in Ranking mode.
        m_RankResetDescButton.gameObject.SetActive(false);
        m_RankResetDescButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.MSG_RANKING_RESET_TEXT);
        // At this point m_BarList is still empty, so the first focus list holds only the buttons
        // and page controls; UpdateLinks adds the bars later.
        SetFocus();
    }

    /// <summary>
    /// テキスト設定
    /// </summary>
    private void SetText()
    {
        // Create mode hides the ranking-period controls and shows the description of the current
        // rule; Ranking mode shows a shared rule description and the reset explanation button.
        if (m_MenuMode == MenuMode.Create)
        {
            m_LeftTitleLabel.text = StringTable.GetStringTable(StringTable.TableData.RoomNameSelect);
            m_BestRecordLabel.text = StringTable.GetStringTable(StringTable.TableData.MyBestRecord);
            m_RuleDescLabel.text = TechBattleManager.GetRuleDescText(m_NowRule);
            m_RankResetDescButton.gameObject.SetActive(false);
            m_SpanButton.gameObject.SetActive(false);
            m_SpanLabel.gameObject.SetActive(false);
        }
        else
        {
            m_LeftTitleLabel.text = StringTable.GetStringTable(StringTable.TableData.RankingRoomNameSelect);
            m_BestRecordLabel.text = StringTable.GetStringTable(StringTable.TableData.BestRecord);
            m_RuleDescLabel.text = StringTable.GetStringTable(StringTable.TableData.MSG_TECH_RULE_DESC);
            m_RankResetDescButton.gameObject.SetActive(true);
            // The span button label names the period the button switches to, so the current
            // ranking shows the past-ranking text and the past ranking shows the current-ranking
            // text.
            if (m_RankingMode == RankingMode.Now)
            {
                m_SpanButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.MSG_PAST_RANKING_BUTTON_TEXT);
            }
            else
            {
                m_SpanButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.MSG_NOW_RANKING_BUTTON_TEXT);
            }
        }
        // Runs in both modes so the course and rule button texts always match m_NowCourse and
        // m_NowRule after a search has moved them.
        m_CourseButtonLabel.text = TechBattleManager.GetCourseNameText(m_NowCourse);
        m_TypeButtonLabel.text = TechBattleManager.GetRuleNameText(m_NowRule);
    }

    /// <summary>
    /// 開始
    /// </summary>
    /// <returns></returns>
    private IEnumerator Start()
    {
        // Unity runs this IEnumerator Start as a coroutine, so in Ranking mode the score data for
        // the chosen period is refreshed behind the connecting dialog before the list is built.
        if (m_MenuMode == MenuMode.Ranking)
        {
            CommonUtilBase.CreateConnectDialog();
            if (m_RankingMode == RankingMode.Now)
            {
                //現在ランキング化否かの確認
                yield return TechBattleManager.Inst.StartCoroutine(
                    TechBattleManager.Inst.UpdateBestScoreInfo());
            }
            else
            {
                //過去ランキング情報取得
                yield return TechBattleManager.Inst.StartCoroutine(
                    TechBattleManager.Inst.UpdatePastBestScoreInfo());
            }
            CommonUtilBase.DeleteConnectDialog();
        }
        // Create mode goes straight to the list fetch, with no score refresh first.
        Init();
    }

    /// <summary>
    /// 初期化
    /// </summary>
    public void Init()
    {
        // Public entry point that just starts InitTask as a coroutine on this panel.
        StartCoroutine(InitTask());
    }

    /// <summary>
    /// 初期化
    /// </summary>
    /// <returns></returns>
    private IEnumerator InitTask()
    {
        // Set first so that clicks arriving during the yields below are ignored.
        m_isDuringInit = true;

        //再開場所の保持
        var firstCourse = m_NowCourse;
        // The starting rule, course and ranking period mark where the search below stops once it
        // has cycled back to them.
        var firstRule = m_NowRule;
        var firstRanking = m_RankingMode;
        // m_BeforeCourse starts as NONE, so the first search, and any search after the course
        // button, may move to other courses; after a rule change the course is unchanged and only
        // rules are cycled.
        bool isChangeCourese = m_NowCourse != m_BeforeCourse;

        // The connecting dialog stays up for the whole search and also blocks OnBackKey.
        CommonUtilBase.CreateConnectDialog();
        while (true)
        {
            // The C3 course is treated as empty for players whose isGuild flag is false, so the
            // search moves past it without fetching.
            if (TechBattleManager.Inst.isGuild == false
                && m_NowCourse == TechnicalBattleElement.Course.C3)
            {
                //協力プレイの権限がない場合は協力プレイを表示しない
                m_DispList.Clear();
            }
            else if (m_MenuMode == MenuMode.Create)
            {
                // The callback replaces m_DispList with the list that the manager returns.
                yield return StartCoroutine(
                    TechBattleManager.Inst.GetCreateDungeonList((x) => m_DispList = x, m_NowCourse, m_NowRule, false, false));
            }
            else if (m_MenuMode == MenuMode.Ranking)
            {
                if (m_RankingMode == RankingMode.Now)
                {
                    // The current ranking uses the same room list call as Create mode, but with
                    // both flags set to true.
                    yield return StartCoroutine(
                        TechBattleManager.Inst.GetCreateDungeonList((x) => m_DispList = x, m_NowCourse, m_NowRule, true, true));
                }
                else
                {
                    yield return StartCoroutine(
                        TechBattleManager.Inst.GetPastRankingDungeonList((x) => m_DispList = x, m_NowCourse, m_NowRule));
                }
            }

            // A non-empty list ends the search at the current course, rule and ranking period.
            if(0 < m_DispList.Count)
            {
                //表示するものがあった
                break;
            }

            // Steps to the next rule, wrapping modulo 5; a result equal to the value just below BM
            // is moved on to BM.
            m_NowRule = (TechnicalBattleElement.Type)(byte)(((byte)m_NowRule + 1) % 5);
            //BMとMMの次も表示項目はないので0と5は通過してしまう
            if (m_NowRule == TechnicalBattleElement.Type.BM - 1)
            {
                m_NowRule = TechnicalBattleElement.Type.BM;
            }

            //コースを切り替わっていたら
            if (isChangeCourese)
            {
                //ルールが一周したら
                if (m_NowRule == firstRule)
                {
                    //コースを変更
                    m_NowCourse = (TechnicalBattleElement.Course)(byte)(((byte)m_NowCourse + 1) % 4);
                    // The course advances only when the course search is allowed and the rule has
                    // come back to the starting rule; it wraps modulo 4, and NONE is replaced with
                    // C1.
                    if (m_NowCourse == TechnicalBattleElement.Course.NONE)
                    {
                        //コースのショートカットを代入
                        m_NowCourse = TechnicalBattleElement.Course.C1;
                    }
                }
            }

            //コースが一周した（＝項目がない）
            if (firstCourse == m_NowCourse && firstRule == m_NowRule)
            {
                //ランキングならば
                if (m_MenuMode == MenuMode.Ranking && firstRanking == m_RankingMode)
                {
                    //ランキングを変えてもう一周
                    if (m_RankingMode == RankingMode.Now)
                    {
                        // Back at the start in Ranking mode without a match, the period flips once
                        // and the loop runs another full cycle; on the second return firstRanking
                        // no longer matches, so the loop breaks with an empty list and the flipped
                        // period.
                        m_RankingMode = RankingMode.Past;
                    }
                    else
                    {
                        m_RankingMode = RankingMode.Now;
                    }
                }
                else
                {
                    // Every combination has been tried without a match; the empty list leads to
                    // the single placeholder bar in CreateBar.
                    break;
                }
            }
        }
        // Storing the course found here means that a later rule change searches only rules within
        // this course.
        CommonUtilBase.DeleteConnectDialog();

        m_BeforeCourse = m_NowCourse;
        // The page count follows from the list length, with ten bars per page; showing page 1
        // resets any page chosen before the search.
        m_PageCtrl.CalcMaxPage(m_DispList.Count, PAGE_MAX_BAR);
        m_PageCtrl.NowPage = 1;
        // SetText runs after the bars are built, so the labels show the course and rule the search
        // settled on, which can differ from the ones clicked.
        CreateBar();
        SetText();

        // Clicks are accepted again only after the bars and labels for the new list are in place.
        m_isDuringInit = false;
    }

    /// <summary>
    /// バーを作成する
    /// </summary>
    private void CreateBar()
    {
        // All bars are destroyed and rebuilt on each page change or search, so no bar outlives the
        // list it was built from.
        m_BarPanel.AllBarDestroy();
        m_BarList.Clear();

        //リストでのインデックスの計算
        int sIdx = m_PageCtrl.NowPageAsIdx * PAGE_MAX_BAR;
        //現在のページに表示すべきバーの数
        int barNumInPage = PAGE_MAX_BAR;
        //残りのバーが1ページ分未満なら
        barNumInPage = Mathf.Min(barNumInPage, m_DispList.Count - sIdx);

        // The first list index is the zero-based page index times 10 and the count is capped by
        // what remains; for example, 23 rooms on the third page give a start of 20 and 3 bars, and
        // an empty list gives 0 bars.
        m_BarPanel.CreateAndSetBar<TechBattleRoomCreateBar>
            ((bar, idx) =>
            {
                // The bar's own index is offset by the page start, so data and bar.Idx refer to
                // the position in the whole m_DispList.
                var data = m_DispList[idx + sIdx];
                var isCampaign = Mode == MenuMode.Create &&
                    RoutineCampaignUtil.FindActiveCampaign(data) != null;

                // Rooms with an active campaign get a colour tag in front of the name, in Create
                // mode only.
                bar.LeftText = (isCampaign ? "[FF8C00]" : "")
                + data.name;
                // ClickBar reads this absolute index to find the room in m_DispList.
                bar.Idx = idx + sIdx;

                // The right-hand text shows the player's own best in Create mode, the current
                // total best for the current ranking, and the past total best for the past
                // ranking, each formatted for the room's rule type.
                if (m_MenuMode == MenuMode.Create)
                {
                    int bestScore = TechBattleManager.Inst
                        .GetMyBestScore(data.id);
                    bar.RightText = TechBattleManager
                        .GetBestScoreText((TechnicalBattleElement.Type)data.type,
                        bestScore);
                }
                else if (m_MenuMode == MenuMode.Ranking)
                {
                    if (m_RankingMode == RankingMode.Now)
                    {
                        int bestScore = TechBattleManager.Inst
                            .GetTotalBestScore(data.id);
                        bar.RightText = TechBattleManager
                            .GetBestScoreText((TechnicalBattleElement.Type)data.type,
                            bestScore);
                    }
                    else
                    {
                        int bestScore = TechBattleManager.Inst
                            .GetPastTotalBestScore(data.id);
                        bar.RightText = TechBattleManager
                            .GetBestScoreText((TechnicalBattleElement.Type)data.type,
                            bestScore);
                    }
                }
            }, 
            (list) => m_BarList = list, barNumInPage, "ui/TechBattle/TechBattleRoomCreateBar");

        //該当するデータが存在しない場合のダミーバーを作成する
        if (barNumInPage == 0)
        {
            //先頭バー
            m_BarPanel.CreateAndSetBar<TechBattleRoomCreateBar>
            ((bar, idx) =>
            {
                // Only one placeholder bar is requested, so only index 0 is filled in.
                if (idx == 0)
                {
                    //該当なしの文言を表示
                    bar.LeftText = StringTable.GetStringTable(StringTable.TableData.RankingNotExist);
                    bar.RightText = string.Empty;
                    // An Idx of -1 marks the placeholder so that ClickBar ignores it.
                    bar.Idx = -1;
                }
            },
                (list) => m_BarList = list, 1, "ui/TechBattle/TechBattleRoomCreateBar");
        }
        // The navigation links refer to the first and last entries of m_BarList, so they are
        // rebuilt each time the bars change.
        UpdateLinks();
    }
    // ========================= オーバーライド ========================= //
    /// <summary>
    /// フォーカス対象のオブジェクト反応
    /// </summary>
    /// <param name="component"></param>
    public override void OnChildClick(GameObject component)
    {
        // Button clicks are dropped while InitTask is running.
        if (m_isDuringInit) { return; }

        // The cases match on the clicked GameObject's name, so renaming a button in the prefab
        // detaches it from its handler.
        switch (component.name)
        {
            //----- ボタン -----
            case "CourseButton":
                ClickCourseButton();
                break;
            case "RuleButton":
                ClickRuleButton();
                break;
            case "BackButton":
                ClickBackButton();
                break;
            case "SpanButton":
                // The span switch has to wait on network refreshes, so it runs as a coroutine.
                StartCoroutine(ClickSpanButton());
                break;
            case "RankResetDescButton":
                ClickRankingResetDescButton();
                break;
            default:
                break;
        }
    }
    // 戻るキーの受信
    public override void OnBackKey()
    {
        //ダイアログが出てる時は戻れない
        if(ConnectingDialogBase.IsExist == false) { ClickBackButton(); }
    }

    /// <summary>
    /// バーをクリック
    /// </summary>
    private void ClickBar(GameObject obj)
    {
        // Clicks are ignored both on the placeholder bar and while a new list is being loaded.
        var bar = obj.GetComponent<TechBattleRoomCreateBar>();
        //ダミーバーを押した場合とローディング中は
        if (bar.Idx == -1 || m_isDuringInit)
        {
            return;
        }
        // Idx is already the absolute position in m_DispList, set in CreateBar, so no page offset
        // is added here.
        int idx = bar.Idx;

        var dungeonData = m_DispList[idx];
        // The clear info is looked up in both modes but is passed on only to the ranking view.
        var ranking = TechBattleManager.Inst.GetClearInfo(dungeonData.id);

        if (m_MenuMode == MenuMode.Create)
        {
            // This panel is hidden while the settings menu is open; if the menu ends with either
            // the battle or the story result, the back callback receives GotoTechBattle in both
            // cases, and any other result shows this panel again.
            var tmp = TechBattleRoomCreateSettingMenu.Create((res) =>
            {
                if (res == GameConstants.WindowResult.GotoTechBattle
                    || res == GameConstants.WindowResult.GotoTechStory)
                {
                    BackFunc.Invoke(GameConstants.WindowResult.GotoTechBattle);
                    return;
                }
                gameObject.SetActive(true);
            },
                dungeonData);
            // The settings menu is initialised before this panel is deactivated.
            tmp.Init();
            gameObject.SetActive(false);
        }
        else
        {
            // The ranking view gets the current period so it shows the same data as the list; this
            // panel comes back whatever the result.
            TechBattleRanking.Create((res) =>
            {
                gameObject.SetActive(true);
            }, dungeonData, ranking, m_RankingMode);
            gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// コースボタンをクリック
    /// </summary>
    private void ClickCourseButton()
    {
        // Steps to the next course, wrapping modulo 4.
        m_NowCourse = (TechnicalBattleElement.Course)(byte)(((byte)m_NowCourse + 1) % 4);

        // NONE is replaced with C1, and so is C3 in Create mode for players whose isGuild flag is
        // false, so those players cycle between C1 and C2 only.
        if (m_NowCourse == TechnicalBattleElement.Course.NONE
            || (m_MenuMode == MenuMode.Create && TechBattleManager.Inst.isGuild == false
            && m_NowCourse == TechnicalBattleElement.Course.C3))
        {
            //コースのショートカットを代入
            m_NowCourse = TechnicalBattleElement.Course.C1;
        }

        //コース２はGB非表示
        if (m_NowCourse == TechnicalBattleElement.Course.C2
            && m_NowRule == TechnicalBattleElement.Type.GB)
        {
            // C2 never shows the GB rule, so the rule moves one step past it before the fetch.
            m_NowRule = TechnicalBattleElement.Type.GB + 1;
        }

        // Because the course now differs from m_BeforeCourse, the search may move on to later
        // courses if this one is empty.
        StartCoroutine(InitTask());

    }

    /// <summary>
    /// タイプボタンをクリック
    /// </summary>
    private void ClickRuleButton()
    {
        // Steps to the next rule, wrapping modulo 5.
        m_NowRule = (TechnicalBattleElement.Type)(byte)(((byte)m_NowRule + 1) % 5);

        //協力プレイ、防衛戦はGB非表示
        if (m_NowCourse == TechnicalBattleElement.Course.C2
            || m_NowCourse == TechnicalBattleElement.Course.C3)
        {
            // GB is skipped on courses C2 and C3 by stepping once more.
            if (m_NowRule == TechnicalBattleElement.Type.GB)
            {
                m_NowRule = (TechnicalBattleElement.Type)(byte)(((byte)m_NowRule + 1) % 5);
            }
        }

        //BMとMMの次も表示項目はないので0と5は通過してしまう
        if (m_NowRule == TechnicalBattleElement.Type.BM - 1)
        {
            // The value just below BM is replaced with BM, the same wrap that InitTask applies.
            m_NowRule = TechnicalBattleElement.Type.BM;
        }
        // The course still equals m_BeforeCourse, so this search cycles only the rules of the
        // current course.
        StartCoroutine(InitTask());
    }

    /// <summary>
    /// 戻るボタンをクリック
    /// </summary>
    private void ClickBackButton()
    {
        // The caller is told about the cancel before this panel is deactivated and destroyed.
        BackFunc(GameConstants.WindowResult.CANCEL);
        gameObject.SetActive(false);
        // The panel is destroyed here, so returning to it means creating it again through Create.
        Destroy(gameObject);
    }

    /// <summary>
    /// 集計期間切り替えボタンをクリック
    /// </summary>
    /// <returns></returns>
    private IEnumerator ClickSpanButton()
    {
        //ランキングの場合のみ集計期間を切り替える
        if (m_MenuMode == MenuMode.Ranking)
        {
            // The period flips before the refresh, so the data that Init loads matches the newly
            // selected period.
            CommonUtilBase.CreateConnectDialog();
            if (m_RankingMode != RankingMode.Now)
            {
                //現在ランキング表示に切替
                m_RankingMode = RankingMode.Now;
                //ランキング情報更新
                yield return TechBattleManager.Inst.StartCoroutine(
                    TechBattleManager.Inst.UpdateBestScoreInfo());
            }
            else
            {
                //過去ランキング表示に切替
                m_RankingMode = RankingMode.Past;
                //過去ランキング情報取得
                yield return TechBattleManager.Inst.StartCoroutine(
                    TechBattleManager.Inst.UpdatePastBestScoreInfo());
            }
            CommonUtilBase.DeleteConnectDialog();
        }

        // Also reached in Create mode, where it only reloads the list.
        Init();
    }

    /// <summary>
    /// ボタン説明ボタンをクリック
    /// </summary>
    private void ClickRankingResetDescButton()
    {
        //ダイアログを出す
        gameObject.SetActive(false);
        // This panel is hidden while the reset explanation window is open and is shown again when
        // the window closes with any result.
        OkWindowExec.CreateLabelScrollMenu((res) =>
        {
            gameObject.SetActive(true);
        },
        StringTable.GetStringTable(StringTable.TableData.MSG_RANKING_RESET_TEXT),
        StringTable.GetStringTable(StringTable.TableData.MSG_RANKING_RESET_DESCRIPTION));
    }

    #region UiBaseControlから

    /// <summary>
    /// フォーカスの作成
    /// </summary>
    private void SetFocus()
    {
        // Cursor navigation over the focus objects, with explicit left and right links replacing
        // the default movement.
        m_FocusCom = UIFocusableComponent.CreateAndSetFocus(GetFocusObjList().ToArray(),
            UIFocusableComponent.OperationMode.Cursor,
            gameObject);

        m_FocusCom.disableDefaultLRMove = true;
        // The cancel input is routed to the back button's parent object, so cancel behaves like
        // pressing back.
        m_FocusCom.SetCancelButtonChange(m_BackButtonLabel.transform.parent.gameObject);
    }

    /// <summary>
    /// リストと矢印の紐づけを更新する
    /// </summary>
    private void UpdateLinks()
    {
        // The focus parts are replaced with the current buttons, bars and page controls, and the
        // old links are cleared before new ones are added.
        m_FocusCom.SetParts(GetFocusObjList(), false);
        m_FocusCom.ResetItemLinkElem();

        var descButton = m_RankResetDescButton;
        var courseButton = m_CourseButtonLabel.transform.parent.gameObject;
        var roomButton = m_TypeButtonLabel.transform.parent.gameObject;
        var backButotton = m_BackButtonLabel.transform.parent.gameObject;
        // CreateBar always leaves at least one bar, the placeholder included, so the first and
        // last entries exist here.
        var bar0 = m_BarList[0].gameObject;
        var barE = m_BarList[m_BarList.Count - 1].gameObject;
        var left = m_PageCtrl.LeftArrowObject;
        var right = m_PageCtrl.RightArrowObject;
        var input = m_PageCtrl.PageInputObject;

        //ボタンと矢印
        List<UIFocusableItemLinkElem> linkElemList;
        // The buttons form a row along the top that leads down to the first bar, the back button
        // leads down to the page arrows, and the page controls form a column whose left and right
        // links wrap to the last and first bar.
        linkElemList = new List<UIFocusableItemLinkElem>
        {
            new UIFocusableItemLinkElem(
                _owner: courseButton,
                _link_right: roomButton, 
                _link_left: backButotton,
                _link_down: bar0, 
                _link_up: null),

            new UIFocusableItemLinkElem(
                _owner: roomButton,
                _link_right: null,
                _link_left: courseButton,
                _link_down: bar0, 
                _link_up: null),

            new UIFocusableItemLinkElem(
                _owner: descButton, 
                _link_right: backButotton,
                _link_left: roomButton,
                _link_down: bar0,
                _link_up: null),

            new UIFocusableItemLinkElem(
                _owner: backButotton,
                _link_right: courseButton,
                _link_left: null,
                _link_down: left,
                _link_up: null),

            new UIFocusableItemLinkElem(
		_owner: left,
                _link_left: barE,
                _link_right: bar0,
                _link_down: input,
                _link_up: backButotton),

            new UIFocusableItemLinkElem(
                _owner: input,
                _link_left: barE,
                _link_right: bar0,
                _link_down: right,
                _link_up: left),

            new UIFocusableItemLinkElem(
                _owner: right,
                _link_left: barE,
                _link_right: bar0,
                _link_down: null,
                _link_up: input),
        };

        //バー
        for (int i = 0; i < m_BarList.Count; i++)
        {
            // Every bar leads up to the course button; only the first bar leads left, to the left
            // page arrow.
            linkElemList.Add(new UIFocusableItemLinkElem(
                _owner: m_BarList[i].gameObject,
                _link_right: null,
                _link_down: null,
                _link_left: i == 0 ? left : null,
                _link_up: courseButton));
        }

        // Links are added only after the list is complete, and the same list object is not reused.
        for (int i = 0; i < linkElemList.Count; i++)
        {
            m_FocusCom.AddItemLinkElem(linkElemList[i]);
        }
    }

    /// <summary>
    /// フォーカス対象となるオブジェクトのリストを生成
    /// 有効状態でないオブジェクトをここでフィルタリング
    /// </summary>
    /// <returns></returns>
    private List<GameObject> GetFocusObjList()
    {
        // The button entries are the labels' parent objects, because the clickable buttons are the
        // parents of those labels.
        List<GameObject> objList = new List<GameObject>();
        //----- ボタン -----
        objList.Add(m_CourseButtonLabel.transform.parent.gameObject);
        objList.Add(m_TypeButtonLabel.transform.parent.gameObject);
        objList.Add(m_SpanButtonLabel.transform.parent.gameObject);
        objList.Add(m_RankResetDescButton);
        objList.Add(m_BackButtonLabel.transform.parent.gameObject);

        //----- リスト -----
        foreach (var bar in m_BarList)
        {
            objList.Add(bar.gameObject);
        }

        //----- ページ -----
        objList.AddRange(m_PageCtrl.GetFocusObjList());

        // The result is built fresh on each call, so it includes whatever bars exist when it is
        // called.
        return objList;
    }
    #endregion
}
