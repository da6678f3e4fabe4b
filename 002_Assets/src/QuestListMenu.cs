/*
 * Drives the scrolling list of quest bars shown beside the order-category menu and the
 * quest-detail window that Awake creates. Each public InitInfo entry turns its source data (quests
 * with accept info, PvP rooms, or quests grouped by genre) into QuestListMenuItem rows. Initialize
 * then sets the category and title, reuses or creates one QuestBar per row, and lays out the grid
 * and focus list again. The callback given to the bars decides what a tap does: show details, open
 * a map quest, or, for genre and report lists, fetch the achievement clear list in a coroutine and
 * rebuild the list for detail selection. LastSelectedQuestIndex and LastSelectedGenreName carry
 * the selection across rebuilds, and the static instance is set in Awake and cleared in OnDestroy.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Game.UI.QuestMenu;

public class QuestListMenu : UiPanelControl
{    
    [SerializeField]
    private UILabel m_titleLabel;
    [SerializeField]
    private UIDraggablePanel m_questBarPanel;
    [SerializeField]
    private UIGrid m_questBarGrid;
    [SerializeField]
    private UIPanel m_Panel;

    /// <summary>
    /// True while the only bar is the undraggable placeholder from CreateDummyBar; DeleteBar checks
    /// it so the placeholder is removed before real rows reuse the list.
    /// </summary>
    private bool hasEmptyBar;
    private GameObject m_barPrefab;
    /// <summary>
    /// Live bars in grid order; after InitBars, bar i shows listMenuItems[i], and
    /// LastSelectedQuestIndex indexes this list.
    /// </summary>
    private List<QuestBar> m_questBarList = new List<QuestBar>();
    /// <summary>
    /// Rows last passed to Initialize; SelectReportExec rebuilds from this same list.
    /// </summary>
    private List<QuestListMenuItem> listMenuItems;
    /// <summary>
    /// Genre groups built by CreateGenreList, each inner list holding the rows of one genre in
    /// sorted order; genre rows keep these inner lists as their Children.
    /// </summary>
    private List<List<QuestListMenuItem>> genreListMenuItems = new List<List<QuestListMenuItem>>();
    private GameObject m_questDetailObj;
    private QuestDetailMenu m_questDetailMenu;
    /// <summary>
    /// Position saved by WindowFrameOut and restored by WindowFrameIn.
    /// </summary>
    private Vector3 m_pos_save = Vector3.zero;
    private QuestUtilInfo.OrderCategory m_category;
    private UIFocusableComponent m_FocusCom;
    /// <summary>
    /// Tap guide created by the last InitBars for a bar showing the tutorial quest, if any.
    /// </summary>
    private GameObject tutorialGuideFingerObject;

    public static QuestListMenu instance { get; private set; }
    private Action<QuestBar> onSelectQuestCallback;
    private Action<QuestBar> onSelectGenreCallback;
    private Action<QuestBar> onSelectMapQuestCallback;
    private Action<QuestBar> onSelectReportQuestCallback;
    /// <summary>
    /// Local positions: the first is used while the category menu sits beside the list, the second
    /// once a quest detail is shown next to it.
    /// </summary>
    private readonly Vector3 OrderCategoryPos = new Vector3(202.5f, 0, 0);
    private readonly Vector3 QuestDetailPos = new Vector3(-253.5f, 0, 0);
    /// <summary>
    /// Clear records handed to the detail window on each selection.
    /// </summary>
    public QuestClearInfo[] QuestClearInfo { private get; set; }
    /// <summary>子のジャンルカテゴリでクエストが選択された場合は、そのジャンル名がセットされます。他の場合はnullがセットされます。</summary>
    public string LastSelectedGenreName { get; private set; }
    /// <summary>子が選択された場合は、その添え字がセットされます。そうでない場合は-1がセットされます。</summary>
    public int LastSelectedQuestIndex { get; private set; }
    /// <summary>
    /// Category menu whose focus targets lead the focus list while it is active in the hierarchy.
    /// </summary>
    public QuestOrderCategoryMenu CategoryMenu { private get; set; }

    protected override void Awake()
    {
        base.Awake();
        instance = this;
        // -1 means no bar is selected, and InitInfoLayout then resets the scroll position instead
        // of keeping it.
        LastSelectedQuestIndex = -1;
        onSelectQuestCallback = SelectExec;
        // Genre and report taps start coroutines because both wait for the achievement clear list
        // before rebuilding; the other two callbacks act at once.
        onSelectGenreCallback = (questBar) => StartCoroutine(SelectGenreExec(questBar));
        onSelectMapQuestCallback = SelectMapQuestExec;
        onSelectReportQuestCallback = (questBar) => StartCoroutine(SelectReportExec(questBar));

        //ローカルのプレハブサンプル読み込み
        m_barPrefab = (GameObject)Resources.Load("ui/QuestWindow/QuestBar");

        m_titleLabel.text = StringTable.GetStringTable(StringTable.TableData.QUEST_MENU_TITLE);
        // The detail window is created under the UI root rather than as a child, so WindowClose
        // destroys it separately; it starts hidden.
        m_questDetailObj = CommonApiBase.CreateUi(GameConstants.UI_ROOT_PATH, "ui/QuestWindow/QuestDetailWindow");
        m_questDetailMenu = m_questDetailObj.GetComponent<QuestDetailMenu>();
        CommonUtilBase.SetActiveRecursively(m_questDetailObj, false);
        // SetFocus runs after the detail window exists because GetFocusObjList reads it, though
        // while hidden it adds no targets.
        SetFocus();
    }

    private void OnDestroy()
    {
        instance = null;
    }

    private void CreateTutorialGuideFinger(GameObject parent, QuestListMenuItem listMenuItem)
    {
        // Called for each bar in InitBars after the bar is initialized, passing the bar's
        // GameObject as the guide's parent.
        if (IsTutorialQuestListMenuItem(listMenuItem))
        {
            tutorialGuideFingerObject = QuestTutorialGuideCreate.CreateQuestTapGuide(new Vector3(144.0f, -48.0f, -100.0f), parent);
        }
    }

    private bool IsTutorialQuestListMenuItem(QuestListMenuItem listMenuItem)
    {
        // Guides are offered only for KEEP_ORDER and NPC_REPORT_ORDER; m_category must already
        // hold the current category, which InitInfoCore sets before InitBars runs.
        if (m_category == QuestUtilInfo.OrderCategory.KEEP_ORDER || m_category == QuestUtilInfo.OrderCategory.NPC_REPORT_ORDER)
        {
            if (listMenuItem.QuestElement != null)
            {
                return listMenuItem.QuestElement.quest_id == QuestOrderCategoryMenu.instance.TutorialQuestId;
            }
            // A genre row matches when any child is the tutorial quest, so the guide points at the
            // genre bar to open.
            if (listMenuItem.Children != null)
            {
                return listMenuItem.Children.Exists((item) => item.QuestElement != null && item.QuestElement.quest_id == QuestOrderCategoryMenu.instance.TutorialQuestId);
            }
        }
        return false;
    }

    private void DestroyTutorialGuideFinger()
    {
        // Unity object truthiness also treats an already destroyed guide as absent.
        if (tutorialGuideFingerObject)
        {
            Destroy(tutorialGuideFingerObject);
            tutorialGuideFingerObject = null;
        }
    }

    private void ResetTutorialGuideFinger()
    {
        // Hides the guide while the selected bar is the tutorial quest itself and shows it
        // otherwise; with no selection it is left unchanged.
        if (tutorialGuideFingerObject && (LastSelectedQuestIndex >= 0))
        {
            tutorialGuideFingerObject.SetActive(m_questBarList[LastSelectedQuestIndex].QuestElement.quest_id != QuestOrderCategoryMenu.instance.TutorialQuestId);
        }
    }

    public void InitInfo(List<QuestElement> questElementList, QuestUtilInfo.OrderCategory category, List<QuestAcceptInfo> questAcceptInfoList, int[] achieve)
    {
        // This entry keeps LastSelectedQuestIndex, so InitInfoLayout keeps the scroll position of
        // an earlier selection.
        var listMenuItems = ConvertNormalQuestList(category, questElementList, questAcceptInfoList);
        this.Initialize(category, listMenuItems, onSelectQuestCallback);
    }

    public void InitInfoMapQuest(List<PvpRoomInfo> mapQuestEnterList)
    {
        // Reset first so the rebuilt list opens at the top.
        LastSelectedQuestIndex = -1;
        var listMenuItems = ConvertMapQuestList(QuestUtilInfo.OrderCategory.MAP_QUEST_JOIN, mapQuestEnterList);
        this.Initialize(QuestUtilInfo.OrderCategory.MAP_QUEST_JOIN, listMenuItems, onSelectMapQuestCallback);
    }

    public void InitGenreInfo(List<QuestElement> questElementList, QuestUtilInfo.OrderCategory category, List<QuestAcceptInfo> questAcceptInfoList)
    {
        LastSelectedQuestIndex = -1;

        // Groups must exist before ConvertGenreList, which wraps each group in one genre row whose
        // tap goes to SelectGenreExec.
        this.CreateGenreList(questElementList, category, questAcceptInfoList);
        var listMenuItems = ConvertGenreList(category, genreListMenuItems);
        this.Initialize(category, listMenuItems, onSelectGenreCallback);
    }

    public void CreateGenreList(List<QuestElement> questElementList, QuestUtilInfo.OrderCategory category, List<QuestAcceptInfo> questAcceptInfoList)
    {
        m_category = category;

        // Drops the previous groups; see ClearGenreList for the effect on rows built from them.
        this.ClearGenreList();
        {
            var listMenuItems = ConvertNormalQuestList(category, questElementList, questAcceptInfoList);
            // Sorting first means each genre keeps its rows in sort-key order, and genres appear
            // in the order of their first sorted row.
            listMenuItems.Sort();
            foreach (var menuItem in listMenuItems)
            {
                // Each row goes into the first group that is empty or whose first row has the same
                // genre; the bound includes Count so a new group is added when none matches.
                // Example: sorted genres A, B, A give [[A, A], [B]].
                for (int listIndex = 0; listIndex <= genreListMenuItems.Count; ++listIndex)
                {
                    // 必要に応じて拡張して入れます。
                    if (genreListMenuItems.Count <= listIndex)
                    {
                        genreListMenuItems.Add(new List<QuestListMenuItem>());
                    }

                    // 空なら入れてしまいます。
                    if ((genreListMenuItems[listIndex].Count == 0) || (genreListMenuItems[listIndex][0].QuestElement.genre == menuItem.QuestElement.genre))
                    {
                        genreListMenuItems[listIndex].Add(menuItem);
                        break;
                    }
                }
            }
        }
    }

    private void ClearGenreList()
    {
        // Inner lists are cleared in place, so genre rows built earlier see their Children emptied
        // as well.
        foreach (var genre in genreListMenuItems)
        {
            genre.Clear();
        }
        genreListMenuItems.Clear();
    }

    public void InitInfoReport(List<QuestElement> questElementList, QuestUtilInfo.OrderCategory category, List<QuestAcceptInfo> questAcceptInfoList, int[] achieve)
    {
        // Reset so the report list opens at the top.
        LastSelectedQuestIndex = -1;
        var listMenuItems = ConvertNormalQuestList(category, questElementList, questAcceptInfoList);
        this.Initialize(category, listMenuItems, onSelectReportQuestCallback);
    }

    private List<QuestListMenuItem> ConvertNormalQuestList(QuestUtilInfo.OrderCategory category,
        List<QuestElement> questElementList, List<QuestAcceptInfo> questAcceptInfoList)
    {
        var listMenuItems = new List<QuestListMenuItem>(questElementList.Count);
        foreach (var questElement in questElementList)
        {
            // Each quest gets its active campaign, its accept record looked up by quest id, and a
            // progress value; these feed the row's title and campaign flag.
            var campaignElement = RoutineCampaignUtil.FindActiveCampaign(questElement);
            QuestAcceptInfo? questAcceptInfo = QuestUtil.GetAcceptQuestInfo(questAcceptInfoList, questElement.quest_id);
            int? progress = GetQuestProgress(category, questElement, questAcceptInfo);
            var menuItem = QuestListMenuItem.CreateForNormalQuest(category, questElement, campaignElement, questAcceptInfo, progress);
            listMenuItems.Add(menuItem);
        }
        return listMenuItems;
    }

    private List<QuestListMenuItem> ConvertMapQuestList(QuestUtilInfo.OrderCategory category, List<PvpRoomInfo> mapQuestEnterList)
    {
        var listMenuItems = new List<QuestListMenuItem>(mapQuestEnterList.Count);
        foreach (var roomInfo in mapQuestEnterList)
        {
            // Map rows look up their quest by the room's mission number.
            var questElement = GlobalResources.instance.questData.find(roomInfo.mission_no);
            var campaignElement = RoutineCampaignUtil.FindActiveCampaign(questElement);
            var menuItem = QuestListMenuItem.CreateForMapQuest(category, questElement, campaignElement, roomInfo);
            listMenuItems.Add(menuItem);
        }
        return listMenuItems;
    }

    private List<QuestListMenuItem> ConvertGenreList(QuestUtilInfo.OrderCategory category, List<List<QuestListMenuItem>> genreListMenuItems)
    {
        var listMenuItems = new List<QuestListMenuItem>(genreListMenuItems.Count);
        for (int i = 0; i < genreListMenuItems.Count; ++i)
        {
            var menuItem = QuestListMenuItem.CreateForGenre(category, genreListMenuItems[i]);
            listMenuItems.Add(menuItem);
        }
        return listMenuItems;
    }

    private int? GetQuestProgress(QuestUtilInfo.OrderCategory category, QuestElement questElement, QuestAcceptInfo? questAcceptInfo)
    {
        int? progress = default;
        // Progress is 100 for every quest in CLEAR_ORDER, computed from the category menu's bag,
        // equipment and achievement data for accepted quests, and null otherwise, in which case
        // the title formatter receives null.
        if (category == QuestUtilInfo.OrderCategory.CLEAR_ORDER)
        {
            progress = 100;
        }
        else if (questAcceptInfo.HasValue)
        {
            QuestOrderCategoryMenu _from = QuestOrderCategoryMenu.instance;
            progress = QuestUtil.GetQuestProgress(questElement, questAcceptInfo, _from.Bag, _from.EqInfo, _from.Achieve);
        }
        return progress;
    }

    private void Initialize(
        QuestUtilInfo.OrderCategory category,
        List<QuestListMenuItem> listMenuItems,
        Action<QuestBar> onClickCallback)
    {
        // Order matters: InitInfoCore sets m_category and listMenuItems, which InitBars reads, and
        // the layout can only be worked out once the bars exist.
        this.InitInfoCore(category, listMenuItems);
        this.InitBars(category, onClickCallback);
        this.InitInfoLayout();
    }

    private void InitInfoCore(QuestUtilInfo.OrderCategory category, List<QuestListMenuItem> listMenuItems)
    {
        this.m_category = category;
        this.listMenuItems = listMenuItems;
        // The title becomes the menu title followed by the category name in parentheses.
        m_titleLabel.text = $"{StringTable.GetStringTable(StringTable.TableData.QUEST_MENU_TITLE)}({QuestUtil.GetOrderCategoryName(category)})";
    }

    private void InitBars(QuestUtilInfo.OrderCategory category, Action<QuestBar> onClickCallback)
    {
        //配列内のサンプルと１対１前提
        this.DeleteBar(listMenuItems.Count);

        // バーの生成
        for (var barIndex = m_questBarList.Count; barIndex < listMenuItems.Count; barIndex++)
        {
            // DeleteBar has already trimmed any surplus, so only the missing bars are created
            // here, leaving exactly one bar per row; existing bars are reused.
            QuestBar questBar = this.CreateBarCore(canDrag: true);
            m_questBarList.Add(questBar);
        }

        // バーの更新
        for (var barIndex = 0; barIndex < m_questBarList.Count; barIndex++)
        {
            // Every bar, reused or new, is set up again with its row and the tap callback for this
            // kind of list.
            var listMenuItem = listMenuItems[barIndex];
            QuestBar questBar = m_questBarList[barIndex];
            questBar.Initialize(listMenuItem, onClickCallback);
            CreateTutorialGuideFinger(questBar.gameObject, listMenuItem);
        }

        // 空バーの表示
        if (m_questBarList.Count == 0)
        {
            // An empty row list leaves no bars, so a placeholder bar carrying the category's empty
            // message is shown instead.
            this.CreateDummyBar(category);
        }
    }

    private void InitInfoLayout()
    {
        //レイアウト再配置
        m_questBarGrid.Reposition();

        // 前回の位置への遷移を反映させるためにResetPositionを遅延させます。
        // 先にResetPositionを呼んでサイズを更新させないと、
        // 前回の位置への遷移が不正になります。
        if (0 <= LastSelectedQuestIndex)
        {
            // With a remembered selection only the scrollbars are refreshed, so the scroll
            // position is kept.
            m_questBarPanel.UpdateScrollbars(true);
        }
        else
        {
            m_questBarPanel.ResetPosition();
        }

        // The focus targets are replaced because bars may have been added or destroyed.
        m_FocusCom.SetParts(this.GetFocusObjList(), true);
    }

    /// <summary>
    /// メニュー表示設定
    /// </summary>
    public void WindowON()
    {
        // Bars lose their new marker whenever the window is shown or hidden; showing also updates
        // the tutorial guide.
        CommonUtilBase.SetChildActiveRecursively(this.gameObject, true);
        NewLabelOFF();
        ResetTutorialGuideFinger();
    }

    /// <summary>
    /// メニュー非表示設定
    /// </summary>
    public void WindowOFF()
    {
        CommonUtilBase.SetChildActiveRecursively(this.gameObject, false);
        NewLabelOFF();
    }

    /// <summary>
    /// メニューフレームアウト
    /// </summary>
    public void WindowFrameOut()
    {
        m_pos_save = transform.localPosition;
        // Moves the list 1000 units up instead of deactivating it; WindowFrameIn restores the
        // position saved by the latest WindowFrameOut, so the two calls should alternate.
        transform.localPosition = transform.localPosition + new Vector3(0.0f, 1000.0f, 0.0f);
    }

    /// <summary>
    /// メニューフレームイン
    /// </summary>
    public void WindowFrameIn()
    {
        transform.localPosition = m_pos_save;
    }

    /// <summary>
    /// 終了させます
    /// </summary>
    public void WindowClose()
    {
        // Bars are destroyed before the list object, and the detail window is not a child, so it
        // is destroyed on its own.
        DeleteBar();
        Destroy(this.gameObject);
        Destroy(m_questDetailObj);
    }

    /// <summary>
    /// 写しから受け継いだ座標に変更して横に詰めます（オーダーカテゴリ表示中用）
    /// </summary>
    public void MoveOrderCategoryPos()
    {
        transform.localPosition = OrderCategoryPos;
    }

    /// <summary>
    /// 空のバーを配置するの
    /// </summary>
    private void CreateDummyBar(QuestUtilInfo.OrderCategory category)
    {
        // Keeps a placeholder from being added next to real bars.
        if (m_questBarList.Count != 0) return;

        var listMenuItem = QuestListMenuItem.CreateForEmpty(category);
        // The placeholder cannot be dragged and has no tap callback.
        QuestBar questBar = this.CreateBarCore(canDrag: false);
        questBar.Initialize(listMenuItem, null);
        m_questBarList.Add(questBar);
        this.hasEmptyBar = true;
    }

    /// <summary>
    /// バーを作成します
    /// </summary>
    private QuestBar CreateBarCore(bool canDrag)
    {
        // Bars are created under the grid so Reposition lays them out; draggable bars also pass
        // drags on to the scroll panel.
        GameObject barObj = CommonApiBase.CreatePreUI(m_barPrefab, this.m_questBarGrid.transform);
        QuestBar barScript = barObj.GetComponent<QuestBar>();

        if (canDrag)
        {
            var dragScript = barObj.AddComponent<UIDragPanelContents>();
            dragScript.draggablePanel = this.m_questBarPanel;
        }
        return barScript;
    }

    /// <summary>
    /// 前に合った子の情報をクリア
    /// </summary>
    private void DeleteBar(int newCount = 0)
    {
        // The tutorial guide is discarded on every trim, and InitBars creates a new one if a bar
        // still needs it.
        DestroyTutorialGuideFinger();

        //クエストがなかったら空バー削除させてもらう
        if (this.hasEmptyBar)
        {
            this.hasEmptyBar = false;
            // The placeholder must go entirely, so the call recurses with a count of 0, destroying
            // every bar whatever newCount is; InitBars then creates all bars anew.
            this.DeleteBar();
            return;
        }

        // When there are at least as many rows as bars, nothing is deleted; for example 3 bars
        // with newCount 5 returns here and InitBars adds 2.
        if (newCount >= m_questBarList.Count) return;

        //等倍以下
        for (int i = newCount; i < m_questBarList.Count; i++)
        {
            // DestroyImmediate removes the surplus bars at once rather than at frame end, so the
            // grid repositioning later in the same call no longer sees them. Example: 5 bars with
            // newCount 3 destroys indices 3 and 4, then removes 2 entries starting at index 3.
            DestroyImmediate(this.m_questBarList[i].gameObject);
        }

        m_questBarList.RemoveRange(newCount, m_questBarList.Count - newCount);
    }

    //親バーが押されたときに呼ばれる
    private void SelectExec(QuestBar _select_bar)
    {
        //	クエスト詳細呼び出し
        m_questDetailMenu.InitInfo(_select_bar, this.QuestClearInfo);

        //	全スクリプトの色を戻す
        foreach (QuestBar bar_scr in m_questBarList)
        {
            // Only the tapped bar is highlighted, and the others are reset.
            bar_scr.ChangeColor(bar_scr == _select_bar);
        }

        // The index persists across rebuilds; it decides whether the scroll position is kept and
        // picks the default selection in SelectGenre.
        LastSelectedQuestIndex = m_questBarList.IndexOf(_select_bar);
        ResetTutorialGuideFinger();
    }

    private void SelectMapQuestExec(QuestBar _select_bar)
    {
        // A map quest opens the detail window alone, hiding both the category menu and this list.
        CommonUtilBase.SetActiveRecursively(QuestOrderCategoryMenu.instance.gameObject, false);
        CommonUtilBase.SetActiveRecursively(this.gameObject, false);
        CommonUtilBase.SetActiveRecursively(m_questDetailObj, true);
        m_questDetailMenu.InitInfo(_select_bar, this.QuestClearInfo);
    }

    private IEnumerator SelectGenreExec(QuestBar _select_bar)
    {
        // A genre bar's row carries its group as Children, and that group becomes the new list.
        return SelectGenre(_select_bar.ListMenuItem.Children);
    }

    public IEnumerator SelectGenre(string genreName)
    {
        // The name must match the first row of a group from the last CreateGenreList; Find returns
        // null when none does.
        return SelectGenre(genreListMenuItems.Find(list => list[0].QuestElement.genre == genreName));
    }

    private IEnumerator SelectGenre(List<QuestListMenuItem> listMenuItems)
    {
        var listMenuItem = listMenuItems[0];
        // The genre name is recorded before the wait, so it reflects this selection while the
        // fetch runs.
        LastSelectedGenreName = listMenuItem.QuestElement.genre;
        CommonUtilBase.SetActiveRecursively(QuestOrderCategoryMenu.instance.gameObject, false);

        int[] achieve = null;

        // Waits for the achievement clear list fetch to finish before the detail window is shown.
        yield return CommonApi.AchieveGetClearListStart(
            (dst) =>
            {
                achieve = dst;
            }
        );

        CommonUtilBase.SetActiveRecursively(m_questDetailObj, true);

        this.WindowON();
        // Rebuilds the list from the group's rows with the plain detail callback, so a tap inside
        // the genre selects a quest directly.
        this.Initialize(listMenuItem.OrderCategory, listMenuItems, onSelectQuestCallback);
        // Reselects the previous index, clamped to the new bar count: -1 picks bar 0, and index 5
        // with 3 bars picks bar 2. InitInfoLayout above still sees the old index when deciding
        // whether to keep the scroll position.
        this.SelectExec(m_questBarList[LastSelectedQuestIndex < 0 ? 0 : Mathf.Min(LastSelectedQuestIndex, m_questBarList.Count - 1)]);

        transform.localPosition = QuestDetailPos;
    }

    private IEnumerator SelectReportExec(QuestBar _select_bar)
    {
        CommonUtilBase.SetActiveRecursively(QuestOrderCategoryMenu.instance.gameObject, false);

        int[] achieve = null;
        yield return CommonApi.AchieveGetClearListStart(
            (dst) =>
            {
                achieve = dst;
            }
        );

        CommonUtilBase.SetActiveRecursively(m_questDetailObj, true);

        // 現在開いているクエストがあればその位置へ遷移させる
        int clickQuestID = _select_bar.QuestElement.quest_id;
        // Rebuilds from the current rows, switching the bars from the report handler to the plain
        // detail selection.
        this.Initialize(_select_bar.ListMenuItem.OrderCategory, listMenuItems, onSelectQuestCallback);

        bool isSelected = false;
        for (int i = 0; i < m_questBarList.Count; ++i)
        {
            // Finds the tapped quest among the rebuilt bars by quest id.
            if (m_questBarList[i].QuestElement.quest_id == clickQuestID)
            {
                SelectExec(m_questBarList[i]);
                isSelected = true;

                // Bar y positions run downward from 0, and clipRange.w is used as the visible
                // height. Example with cell height 100, 10 bars and visible height 400: a bar at y
                // -200 is above -300, so the list scrolls to the top.
                if (m_questBarList[i].transform.localPosition.y > -m_Panel.clipRange.w + m_questBarGrid.cellHeight)
                {
                    m_questBarPanel.verticalScrollBar.scrollValue = 0.0f;
                    break;
                }

                var questListHeight = m_questBarGrid.cellHeight * m_questBarList.Count;
                // With the same numbers, a bar at y -800 gives -800 + 1000 = 200, which is below
                // 400, so the list scrolls to the bottom.
                if((m_questBarList[i].transform.localPosition.y +  questListHeight) < m_Panel.clipRange.w)
                {
                    m_questBarPanel.verticalScrollBar.scrollValue = 1.0f;
                    break;
                }
                // Otherwise the scroll value is the bar's share of the full height: a bar at y
                // -500 of 1000 gives 0.5.
                float p = m_questBarList[i].transform.localPosition.y / questListHeight;
                m_questBarPanel.verticalScrollBar.scrollValue = Mathf.Abs(p);
            }
        }
        // When no bar matches the quest, the first bar is selected.
        if (!isSelected)
            SelectExec(m_questBarList[0]);

        transform.localPosition = QuestDetailPos;
    }

    /// <summary>
    /// ダイアログを閉じる前の情報を利用して再ブラウズ
    /// 選択されている情報はリセット
    /// </summary>
    /// <param name="_questList">利用する_questList.</param>
    /// <param name="_category">_category.</param>
    /// <param name="_acceptQuestInfo">_accept quest info.</param>
    public void ResetInfo(List<QuestElement> _questList, QuestUtilInfo.OrderCategory _category, List<QuestAcceptInfo> _acceptQuestInfo, int[] _achieve)
    {
        // InitInfo keeps LastSelectedQuestIndex, so the earlier scroll position is kept even
        // though the selection moves to the first bar.
        InitInfo(_questList, _category, _acceptQuestInfo, _achieve);
        SelectExec(m_questBarList[0]);
        transform.localPosition = QuestDetailPos;
    }

    private void SetFocus()
    {
        // The focus control is created once here; later rebuilds only replace its targets through
        // InitInfoLayout.
        this.m_FocusCom = UIFocusableComponent.CreateAndSetFocus(
            this.GetFocusObjList().ToArray(),
            UIFocusableComponent.OperationMode.Default,
            this.gameObject
        );
    }

    private List<GameObject> GetFocusObjList()
    {
        // Targets are ordered as category menu, then bars in grid order, then detail window; menus
        // that are not active in the hierarchy add nothing.
        List<GameObject> focusObjList = new List<GameObject>();

        // カテゴリメニュー
        if (this.CategoryMenu != null && this.CategoryMenu.gameObject.activeInHierarchy)
        {
            focusObjList.AddRange(this.CategoryMenu.GetFocusObjList());
        }
        // バー一覧
        foreach (var questBar in m_questBarList)
        {
            focusObjList.Add(questBar.gameObject);
        }
        // クエスト詳細
        if (m_questDetailMenu != null && m_questDetailMenu.gameObject.activeInHierarchy)
        {
            focusObjList.AddRange(m_questDetailMenu.GetFocusObjList());
        }

        return focusObjList;
    }

    private void NewLabelOFF()
    {
        foreach (var questBar in m_questBarList)
        {
            // Clears the new marker on every bar, including a placeholder.
            questBar.IsNew = false;
        }
    }
}
