/*
 * Lets the player browse technical battle elements by course, rule and week, and open the reward
 * list of one. Create sets the starting course and rule and the back callback, and Awake fills the
 * fixed labels and focus. The Start coroutine then loads the element list, refreshes past and
 * current best score info through TechBattleManager, and only after that installs the bar click
 * handler. The course, rule and span buttons change categoryCourse, categoryRule or isLastWeek and
 * restart CreateRankingRewardList, which fetches listElement again and rebuilds the bars. Opening
 * a reward menu or the reset description hides this panel, and their callbacks show it again.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class TechBattleRankRewardSelectMenu : UiPanelControl
  {
    [SerializeField]
    private ScrollBarPanel_lambda barPanel;
    [SerializeField]
    private BarPageControl barPageCtrl;
    [SerializeField]
    private UILabel labelLeftTitle;
    [SerializeField]
    private UILabel labelRightTitle;
    [SerializeField]
    private UILabel labelRoomName;
    [SerializeField]
    private UILabel labelCourse;
    [SerializeField]
    private UILabel labelRule;
    [SerializeField]
    private UILabel labelSpan;
    [SerializeField]
    private UILabel labelRuleDesc;
    [SerializeField]
    private UILabel labelCourseButton;
    [SerializeField]
    private UILabel labelRuleButton;
    [SerializeField]
    private UILabel labelSpanButton;
    [SerializeField]
    private UILabel labelRankResetDescButton;
    [SerializeField]
    private UILabel labelBackButton;
    /// <summary>
    /// Current filter: Create sets the starting values, and the course and rule buttons cycle them.
    /// </summary>
    private TechnicalBattleElement.Course categoryCourse;
    private TechnicalBattleElement.Type categoryRule;
    /// <summary>
    /// When true, last week's list is fetched instead of the current one; the span button toggles
    /// it.
    /// </summary>
    private bool isLastWeek;
    /// <summary>
    /// Filled by the TechBattleManager callbacks in CreateRankingRewardList; a bar's BarIdx is an
    /// index into this list.
    /// </summary>
    private List<TechnicalBattleElement> listElement;
    private UIFocusableComponent m_FocusCom;

    public Action<GameConstants.WindowResult> BackFunc { get; set; }

    protected override void Awake()
    {
      base.Awake();
      this.labelLeftTitle.text = StringTable.GetStringTable(StringTable.TableData.TechBattleRankSelect);
      this.labelRightTitle.text = StringTable.GetStringTable(StringTable.TableData.TechBattleRankList);
      this.labelRoomName.text = StringTable.GetStringTable(StringTable.TableData.TechBattleRankListName);
      this.labelCourse.text = StringTable.GetStringTable(StringTable.TableData.TechBattleSelect7);
      this.labelRule.text = StringTable.GetStringTable(StringTable.TableData.TechBattleSelect5) + ":";
      this.labelSpan.text = StringTable.GetStringTable(StringTable.TableData.TechBattleRankOldListSelect);
      this.labelRuleDesc.text = StringTable.GetStringTable(StringTable.TableData.TechBattleRankRecord);
      this.labelSpanButton.text = StringTable.GetStringTable(StringTable.TableData.TechRanking_Thisweek);
      this.labelRankResetDescButton.text = StringTable.GetStringTable(StringTable.TableData.TechBattleRankRecord2);
      this.labelBackButton.text = StringTable.GetStringTable(StringTable.TableData.BackButton);
      this.SetFocus();
    }

    /// <summary>
    /// Start runs after Create has set the category fields, so the first fetch uses them. Until all
    /// three steps finish, bar clicks have no handler.
    /// </summary>
    private IEnumerator Start()
    {
      yield return this.CreateRankingRewardList();
      yield return TechBattleManager.Inst.StartCoroutine(TechBattleManager.Inst.UpdatePastBestScoreInfo());
      yield return TechBattleManager.Inst.StartCoroutine(TechBattleManager.Inst.UpdateBestScoreInfo());
      this.barPanel.BarClickFunc = obj =>
      {
        NameBar component = obj.GetComponent<NameBar>();
        // A negative BarIdx marks the single placeholder bar that is built for an empty list, so
        // clicking it does nothing.
        if (component.BarIdx < 0)
          return;
        this.gameObject.SetActive(false);
        // The reward menu's back callback only reactivates this panel; the list is not rebuilt.
        TechBattleRankRewardMenu.Create(result => this.gameObject.SetActive(true), this.listElement[component.BarIdx], this.isLastWeek);
      };
    }

    public static TechBattleRankRewardSelectMenu Create(Action<GameConstants.WindowResult> backFunc, TechnicalBattleElement.Course defaultCourse = TechnicalBattleElement.Course.ASIA, TechnicalBattleElement.Type defaultRule = TechnicalBattleElement.Type.RANDARASIA)
    {
      TechBattleRankRewardSelectMenu component = CommonApiBase.CreateUi(GameConstants.UI_ROOT_PATH, "ui/TechBattle/TechBattleRankRewardSelectMenu", true).GetComponent<TechBattleRankRewardSelectMenu>();
      component.categoryCourse = defaultCourse;
      component.categoryRule = defaultRule;
      component.BackFunc = backFunc;
      TransformExtend.SetLocalPosZ(component.transform, 0.0f);
      return component;
    }

    /// <summary>
    /// Fetches the element list for the current course, rule and span, then destroys all bars and
    /// rebuilds them. Each element gets one NameBar whose BarIdx equals its list position. An empty
    /// list instead gets one placeholder bar with a fixed string-table text and BarIdx -1. The
    /// course and rule button labels are refreshed last.
    /// </summary>
    private IEnumerator CreateRankingRewardList()
    {
      if (this.isLastWeek)
        yield return TechBattleManager.Inst.GetLastWeekRankingList(list => this.listElement = list, this.categoryCourse, this.categoryRule);
      else
        yield return TechBattleManager.Inst.GetCreateDungeonList(list => this.listElement = list, this.categoryCourse, this.categoryRule, true, true);
      // listElement must be non-null once the fetch returns, because Count is read without a
      // check.
      int listMax = this.listElement.Count;
      this.barPanel.AllBarDestroy();
      if (listMax > 0)
        this.barPanel.CreateAndSetBar<NameBar>((bar, index) =>
        {
          bar.NameText = this.listElement[index].name;
          bar.BarIdx = index;
        }, list => {}, listMax, NameBar.ResPath);
      else
        this.barPanel.CreateAndSetBar<NameBar>((bar, index) =>
        {
          bar.NameText = StringTable.GetStringTable(StringTable.TableData.RankingWindow4);
          bar.BarIdx = -1;
        }, list => {}, 1, NameBar.ResPath);
      this.labelCourseButton.text = TechBattleManager.GetCourseNameText(this.categoryCourse);
      this.labelRuleButton.text = TechBattleManager.GetRuleNameText(this.categoryRule);
    }

    public override void OnChildClick(GameObject component)
    {
      switch (component.name)
      {
        case "CourseButton":
          this.ClickCourseButton();
          break;
        case "RuleButton":
          this.ClickRuleButton();
          break;
        case "SpanButton":
          this.ClickSpanButton();
          break;
        case "RankResetDescButton":
          this.ClickRankingResetDescButton();
          break;
        case "BackButton":
          this.ClickBackButton();
          break;
      }
    }

    public override void OnBackKey()
    {
      this.ClickBackButton();
    }

    private void ClickCourseButton()
    {
      // Advances the course by one and wraps modulo 4, then replaces NONE with ASIA so NONE is
      // never the result. Moving to either arena course while the rule is SSSPLAY_SCORE switches
      // the rule to RANDARASIA_DOUBLESCORE.
      this.categoryCourse = (TechnicalBattleElement.Course) ((byte) ((int) this.categoryCourse + 1) % 4);
      if (this.categoryCourse == TechnicalBattleElement.Course.NONE)
        this.categoryCourse = TechnicalBattleElement.Course.ASIA;
      if ((this.categoryCourse == TechnicalBattleElement.Course.ARENA || this.categoryCourse == TechnicalBattleElement.Course.ARENA_RECON) && this.categoryRule == TechnicalBattleElement.Type.SSSPLAY_SCORE)
        this.categoryRule = TechnicalBattleElement.Type.RANDARASIA_DOUBLESCORE;
      this.StartCoroutine(this.CreateRankingRewardList());
    }

    private void ClickRuleButton()
    {
      // Advances the rule by one and wraps modulo 5. On either arena course, a step that lands on
      // SSSPLAY_SCORE advances once more. A result of RANDA is then replaced by RANDARASIA.
      this.categoryRule = (TechnicalBattleElement.Type) ((byte) ((int) this.categoryRule + 1) % 5);
      if ((this.categoryCourse == TechnicalBattleElement.Course.ARENA || this.categoryCourse == TechnicalBattleElement.Course.ARENA_RECON) && this.categoryRule == TechnicalBattleElement.Type.SSSPLAY_SCORE)
        this.categoryRule = (TechnicalBattleElement.Type) ((byte) ((uint) (this.categoryRule + 1) % 5U));
      if (this.categoryRule == TechnicalBattleElement.Type.RANDA)
        this.categoryRule = TechnicalBattleElement.Type.RANDARASIA;
      this.StartCoroutine(this.CreateRankingRewardList());
    }

    private void ClickSpanButton()
    {
      // Flips between this week and last week and sets the span button text to match before the
      // list is fetched again.
      this.isLastWeek ^= true;
      if (this.isLastWeek)
        this.labelSpanButton.text = StringTable.GetStringTable(StringTable.TableData.TechRanking_lastweek);
      else
        this.labelSpanButton.text = StringTable.GetStringTable(StringTable.TableData.TechRanking_Thisweek);
      this.StartCoroutine(this.CreateRankingRewardList());
    }

    private void ClickRankingResetDescButton()
    {
      // This panel stays hidden while the scrolling description window is open, and the window's
      // callback shows it again.
      this.gameObject.SetActive(false);
      OkWindowExec.CreateLabelScrollMenu(res => this.gameObject.SetActive(true), StringTable.GetStringTable(StringTable.TableData.TechBattleRankRecord2), StringTable.GetStringTable(StringTable.TableData.TehcnicalBattleRankingResetDesc));
    }

    private void ClickBackButton()
    {
      // The caller is notified before the panel is hidden and destroyed; deactivating first hides
      // it before Destroy takes effect at frame end.
      this.BackFunc(GameConstants.WindowResult.CANCEL);
      this.gameObject.SetActive(false);
      UnityEngine.Object.Destroy(this.gameObject);
    }

    private void SetFocus()
    {
      this.m_FocusCom = UIFocusableComponent.CreateAndSetFocus(this.GetFocusObjList().ToArray(), UIFocusableComponent.OperationMode.Cursor, this.gameObject);
      // Left and right input does not move focus by default on this panel.
      this.m_FocusCom.disableDefaultLRMove = true;
      this.m_FocusCom.SetCancelButtonChange(this.labelBackButton.transform.parent.gameObject);
    }

    /// <summary>
    /// Focus order starts with the course, rule, reset-description and back buttons, followed by
    /// the page control's objects.
    /// </summary>
    private List<GameObject> GetFocusObjList()
    {
      List<GameObject> gameObjectList = new List<GameObject>()
      {
        this.labelCourseButton.transform.parent.gameObject,
        this.labelRuleButton.transform.parent.gameObject,
        this.labelRankResetDescButton.transform.parent.gameObject,
        this.labelBackButton.transform.parent.gameObject
      };
      gameObjectList.AddRange(this.barPageCtrl.GetFocusObjList());
      return gameObjectList;
    }
  }
