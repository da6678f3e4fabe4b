/*
 * Shows the members of one ranked team as pages of name bars and opens a member's profile when a
 * bar is clicked. Awake loads the bar prefab, builds a fixed pool of ten bars, wires paging and
 * bar clicks, and sets up focus. SetMemberInfo must be called before any paging, because UpdateBar
 * reads m_MemberInfos. Each page change refills the pool from the member array, hides unused bars
 * and rebuilds the focus links. The parent TechBattleRanking menu is hidden while a profile is
 * open, and it gets focus back on cancel.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class TechBattleRankingTeamInfo : UiPanelControl
  {
    /// <summary>
    /// Bars per page. The literal 10 in SetMemberInfo, CreateBar and UpdateBar has the same meaning
    /// and must stay equal to this value.
    /// </summary>
    private const int BAR_MAX = 10;
    [SerializeField]
    private UILabel m_TitleLabel;
    [SerializeField]
    private ScrollBarPanel_lambda m_ScrollBarPanel;
    [SerializeField]
    private BarPageControl m_BarPageCtrl;
    private List<NameBar> m_BarList;
    private GameObject m_BarPrefab;
    private TechBattleRanking m_RankingMenu;
    private TechnicalBattleRankingMulti.Info[] m_MemberInfos;
    private UIFocusableComponent m_FocusCom;
    /// <summary>
    /// Pool positions of the bars shown on the current page, in order; UpdateLinks chains focus
    /// through them.
    /// </summary>
    private List<int> m_ActiveBarIndexList;
    /// <summary>
    /// Starts true and is cleared by SetMemberInfo; other code reads and sets it through
    /// IsInfoReset.
    /// </summary>
    private bool m_IsInfoReset = true;

    public bool IsInfoReset
    {
      get
      {
        return this.m_IsInfoReset;
      }
      set
      {
        this.m_IsInfoReset = value;
      }
    }

    public static TechBattleRankingTeamInfo Create(TechBattleRanking rankMenu)
    {
      TechBattleRankingTeamInfo component = CommonApiBase.CreateUi("UI Root (2D)", "ui/TechBattle/TechBattleRankingTeamInfo").GetComponent<TechBattleRankingTeamInfo>();
      component.m_RankingMenu = rankMenu;
      return component;
    }

    protected override void Awake()
    {
      base.Awake();
      this.m_BarList = new List<NameBar>();
      this.m_BarPrefab = (GameObject) Resources.Load("ui/TechBattle/TechBattleRankPartyBar");
      this.CreateBar();
      this.m_BarPageCtrl.UpdateFunc = page =>
      {
        this.UpdateBar(page);
      };
      this.m_ScrollBarPanel.BarClickFunc = bar =>
      {
        this.ClickBar(bar);
      };
      this.SetFocus();
      this.m_ActiveBarIndexList = new List<int>();
    }

    public void SetMemberInfo(TechnicalBattleRankingMulti.Info[] infos, string titleName)
    {
      this.m_IsInfoReset = false;
      this.m_MemberInfos = infos;
      this.m_TitleLabel.text = titleName;
      // Pages hold ten members each, and the view returns to page 1 whenever new infos arrive.
      this.m_BarPageCtrl.CalcMaxPage(this.m_MemberInfos.Length, 10);
      this.m_BarPageCtrl.NowPage = 1;
      this.UpdateBar(this.m_BarPageCtrl.NowPage);
    }

    private void CreateBar()
    {
      for (int index = 0; index < 10; ++index)
      {
        // The bars are created once and reused for every page; they stay hidden until UpdateBar
        // fills them.
        NameBar component = CommonApiBase.CreatePreUI(this.m_BarPrefab, this.m_ScrollBarPanel.BarRoot.transform).GetComponent<NameBar>();
        this.m_ScrollBarPanel.AddBar(component.gameObject);
        component.gameObject.SetActive(false);
        this.m_BarList.Add(component);
      }
      this.m_ScrollBarPanel.BarRoot.Reposition();
    }

    /// <summary>
    /// Maps page n to members (n-1)*10 through (n-1)*10+9, so page 3 covers indexes 20 to 29. A bar
    /// is filled only when its member exists and has a positive character_no; otherwise it is
    /// hidden, so the last page and empty slots show fewer bars. BarIdx keeps the index into
    /// m_MemberInfos, not the position in the pool.
    /// </summary>
    private void UpdateBar(int nowPage)
    {
      int num1 = (nowPage - 1) * 10;
      this.m_ActiveBarIndexList.Clear();
      for (int index = 0; index < 10; ++index)
      {
        int num2 = num1 + index;
        if (num2 < this.m_MemberInfos.Length && this.m_MemberInfos[num2].character_no > 0)
        {
          this.m_BarList[index].gameObject.SetActive(true);
          this.m_BarList[index].BarIdx = num2;
          string shortName = GlobalResources.instance.featuresData.GetShortName(this.m_MemberInfos[num2].job_no);
          // The label reads as the name, " LV" with the level, and the job's short name.
          this.m_BarList[index].NameText = this.m_MemberInfos[num2].name + " LV" + this.m_MemberInfos[num2].level + " " + shortName;
          this.m_ActiveBarIndexList.Add(index);
        }
        else
          this.m_BarList[index].gameObject.SetActive(false);
      }
      this.m_ScrollBarPanel.ScrollReset();
      this.UpdateLinks();
    }

    private void ClickBar(GameObject obj)
    {
      NameBar component = obj.GetComponent<NameBar>();
      // Clicking the bar of the player's own character does nothing.
      if (this.m_MemberInfos[component.BarIdx].character_no == PlayerController.inst.fieldPlayer.playerNo)
        return;
      // The callback runs when the profile closes: it shows both panels again and returns focus
      // here.
      FriendProfileExec.Create(res =>
      {
        this.gameObject.SetActive(true);
        this.m_RankingMenu.gameObject.SetActive(true);
        UIFocusManager.RequestFocus(this.m_FocusCom);
      }, this.m_MemberInfos[component.BarIdx].character_no);
      this.gameObject.SetActive(false);
      this.m_RankingMenu.gameObject.SetActive(false);
    }

    private void SetFocus()
    {
      this.m_FocusCom = UIFocusableComponent.CreateAndSetFocus(this.GetFocusObjList().ToArray(), UIFocusableComponent.OperationMode.Cursor, this.gameObject);
      // Cancel hands focus back to the parent ranking menu without closing this panel.
      this.m_FocusCom.onCancelKeyAction = () =>
      {
        UIFocusManager.RequestFocus(this.m_RankingMenu.m_FocusCom);
      };
      this.m_FocusCom.disableDefaultLRMove = true;
    }

    /// <summary>
    /// Rebuilds focus navigation for the current page. The left arrow, page input and right arrow
    /// link to each other in that order, and each moves up to the last visible bar and down to the
    /// first. Bars chain up and down in page order, and both the first bar's up target and the last
    /// bar's down target are the left arrow. With no visible bars, the arrows get null up and down
    /// targets.
    /// </summary>
    private void UpdateLinks()
    {
      this.m_FocusCom.SetParts(this.GetFocusObjList(), false);
      this.m_FocusCom.ResetItemLinkElem();
      GameObject leftArrowObject = this.m_BarPageCtrl.LeftArrowObject;
      GameObject pageInputObject = this.m_BarPageCtrl.PageInputObject;
      GameObject rightArrowObject = this.m_BarPageCtrl.RightArrowObject;
      int count = this.m_ActiveBarIndexList.Count;
      GameObject defTarget = count > 0 ? this.m_BarList[this.m_ActiveBarIndexList[0]].gameObject : null;
      GameObject gameObject = count > 0 ? this.m_BarList[this.m_ActiveBarIndexList[count - 1]].gameObject : null;
      List<UIFocusableItemLinkElem> itemLinkElemList;
      (itemLinkElemList = new List<UIFocusableItemLinkElem>()).Add(new UIFocusableItemLinkElem(leftArrowObject, gameObject, defTarget, pageInputObject, null));
      itemLinkElemList.Add(new UIFocusableItemLinkElem(pageInputObject, gameObject, defTarget, rightArrowObject, leftArrowObject));
      itemLinkElemList.Add(new UIFocusableItemLinkElem(rightArrowObject, gameObject, defTarget, null, pageInputObject));
      for (int index = 0; index < count; ++index)
      {
        GameObject target_up = index != 0 ? this.m_BarList[this.m_ActiveBarIndexList[index - 1]].gameObject : leftArrowObject;
        GameObject target_down = index != count - 1 ? this.m_BarList[this.m_ActiveBarIndexList[index + 1]].gameObject : leftArrowObject;
        itemLinkElemList.Add(new UIFocusableItemLinkElem(this.m_BarList[this.m_ActiveBarIndexList[index]].gameObject, target_up, target_down, null, null));
      }
      for (int index = 0; index < itemLinkElemList.Count; ++index)
        this.m_FocusCom.AddItemLinkElem(itemLinkElemList[index]);
    }

    private List<GameObject> GetFocusObjList()
    {
      List<GameObject> gameObjectList = new List<GameObject>();
      foreach (Component bar in this.m_BarList)
        gameObjectList.Add(bar.gameObject);
      gameObjectList.AddRange(this.m_BarPageCtrl.GetFocusObjList());
      return gameObjectList;
    }

    public void FocusReq()
    {
      UIFocusManager.RequestFocus(this.m_FocusCom);
      this.m_FocusCom.SetParts(this.GetFocusObjList(), true);
    }
  }
