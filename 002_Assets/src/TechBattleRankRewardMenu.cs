/*
 * Shows the ranking rewards of one technical battle element as a scrollable list of bars. Create
 * instantiates the panel prefab, stores the back callback, looks up the reward data by the element
 * id, sets the title from course, rule and name, and builds one bar per leading reward entry.
 * Awake fills the fixed label texts and puts cursor focus on the back button. The back button and
 * the back key both report CANCEL through BackFunc and then destroy the panel.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class TechBattleRankRewardMenu : UiPanelControl
  {
    [SerializeField]
    private ScrollBarPanel_lambda barPanel;
    [SerializeField]
    private UILabel labelTitle;
    [SerializeField]
    private UILabel labelNonReward;
    [SerializeField]
    private UILabel labelBackButton;
    private List<TechBattleRewardBar> barList;
    private UIFocusableComponent m_FocusCom;

    public Action<GameConstants.WindowResult> BackFunc { get; set; }

    protected override void Awake()
    {
      base.Awake();
      this.labelBackButton.text = StringTable.GetStringTable(StringTable.TableData.BackButton);
      this.labelNonReward.text = StringTable.GetStringTable(StringTable.TableData.RankingWindow5);
      this.SetFocus();
    }

    public static TechBattleRankRewardMenu Create(Action<GameConstants.WindowResult> backFunc, TechnicalBattleElement ele, bool isLastWeek)
    {
      TechBattleRankRewardMenu component = CommonApiBase.CreateUi(GameConstants.UI_ROOT_PATH, "ui/TechBattle/TechBattleRankRewardMenu", true).GetComponent<TechBattleRankRewardMenu>();
      component.BackFunc = backFunc;
      // CreateRewardBarList treats a null result as an element with no rewards.
      TechnicalBattleRankingRewardElement search = GlobalResources.instance.technicalBattleRankingRewardData.find(ele.id);
      component.SetTitleText(ele);
      component.CreateRewardBarList(search);
      TransformExtend.SetLocalPosZ(component.transform, 0.0f);
      return component;
    }

    /// <summary>
    /// Counts reward entries from the start of rewardList up to the first one whose minRank is zero
    /// or below; entries after that are ignored. For minRanks 1, 11, 0, 5 the count is 2, so two
    /// bars are built from entries 0 and 1. With a null reward or a count of zero, no bars are
    /// created and the no-reward label is enabled instead.
    /// </summary>
    private void CreateRewardBarList(TechnicalBattleRankingRewardElement rankingReward)
    {
      int max1 = 0;
      if (rankingReward != null)
      {
        for (int index = 0; index < rankingReward.rewardList.Length; ++index)
        {
          if (rankingReward.rewardList[index].minRank <= 0)
            break;
          ++max1;
        }
      }
      if (max1 > 0)
        this.barPanel.CreateAndSetBar<TechBattleRewardBar>((bar, index) =>
        {
          bar.SetRewardInfo(rankingReward.rewardList[index]);
        }, list => this.barList = list, max1, "ui/TechBattle/TechBattleRewardBar");
      else
        this.labelNonReward.enabled = true;
    }

    private void SetTitleText(TechnicalBattleElement ele)
    {
      TechnicalBattleElement.Course course = (TechnicalBattleElement.Course) ele.course;
      TechnicalBattleElement.Type type = (TechnicalBattleElement.Type) ele.type;
      this.labelTitle.text = TechBattleManager.GetCourseNameText(course) + " " + TechBattleManager.GetRuleNameText(type) + " " + ele.name;
    }

    public override void OnBackKey()
    {
      this.ClickBackButton();
    }

    public override void OnChildClick(GameObject component)
    {
      switch (component.name)
      {
        case "BackButton":
          this.ClickBackButton();
          break;
      }
    }

    private void ClickBackButton()
    {
      // BackFunc must be set before this runs. Deactivating first hides the panel at once, because
      // Destroy only takes effect at the end of the frame.
      this.BackFunc(GameConstants.WindowResult.CANCEL);
      this.gameObject.SetActive(false);
      UnityEngine.Object.Destroy(this.gameObject);
    }

    private void SetFocus()
    {
      this.m_FocusCom = UIFocusableComponent.CreateAndSetFocus(this.GetFocusObjList().ToArray(), UIFocusableComponent.OperationMode.Cursor, this.gameObject);
      // The back button's parent, the only focus target from GetFocusObjList, also becomes the
      // cancel-button target.
      this.m_FocusCom.SetCancelButtonChange(this.labelBackButton.transform.parent.gameObject);
    }

    private List<GameObject> GetFocusObjList()
    {
      return new List<GameObject>()
      {
        this.labelBackButton.transform.parent.gameObject
      };
    }
  }
