/*
 * Shows a settings panel for creating a technical battle room from one selected battle entry, then
 * hands the player's choices to the room-creation check. Create instantiates the prefab and stores
 * the entry, any active campaign and the result callback, and the caller must then call Init. Init
 * derives the wait time, starting recruit type and inspection flags before filling the labels, so
 * the label colours can use those flags. Button clicks and the back key go through delegate fields
 * that are cleared as soon as an action starts, which blocks repeat input. Create starts
 * TechBattleManager.CheckCreateRoom, which either restores the panel or reports OK and destroys
 * it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class TechBattleRoomCreateSettingMenu : UiPanelControl
{
    [SerializeField]
    private UILabel leftTitleLabel;
    [SerializeField]
    private UILabel rightTitleLabel;
    [SerializeField]
    private UILabel courseLabel;
    [SerializeField]
    private UILabel courseTextLabel;
    [SerializeField]
    private UILabel ruleLabel;
    [SerializeField]
    private UILabel ruleTextLabel;
    [SerializeField]  
    private UILabel targetScoreLabel;
    [SerializeField]
    private UILabel targetScoreTextLabel;
    [SerializeField]
    private UILabel costLabel;
    [SerializeField]
    private UILabel costTextLabel;
    [SerializeField]
    private UILabel keyItemLabel;
    [SerializeField]
    private UILabel keyItemTextLabel;
    [SerializeField]
    private UILabel supInspectionLabel;
    [SerializeField]
    private UILabel supInspectionTextLabel;
    [SerializeField]
    private UILabel limitInspectionLabel;
    [SerializeField]
    private UILabel limitInspectionTextLabel;
    [SerializeField]
    private UILabel limitlLevleLabel;
    [SerializeField]
    private UILabel limitlLevleTextLabel;
    [SerializeField]
    private UILabel bestscoreLabel;
    [SerializeField]
    private UILabel bestscoreTextLabel;
    [SerializeField]
    private UILabel participationNumLabel;
    [SerializeField]
    private UILabel participationNumTextLabel;
    [SerializeField]
    private UILabel menberSettingTextLabel;
    [SerializeField]
    private GameObject settingAreaRoot;
    [SerializeField]
    private LimitLvInput limitLevelInput;
    [SerializeField]
    private UICheckbox notificationCheckBox;
    [SerializeField]
    private UILabel notificationTextLabel;
    [SerializeField]
    private Collider notificationCollider;
    [SerializeField]
    private GameObject backButtonObj;
    [SerializeField]
    private UILabel backButtonLabel;
    [SerializeField]
    private GameObject createButtonObj;
    [SerializeField]
    private UILabel createButtonLabel;
    [SerializeField]
    private ItemDescPanel techBattleInfoDesc;
    [SerializeField]
    private PullDownListButton recruitTypePullDownButton;


    /// <summary>
    /// Set only by Create; Init reads it throughout, so Init fails if Create did not run first.
    /// </summary>
    private TechnicalBattleElement selectTechBattleInfo;
    /// <summary>
    /// Filled by Init from const data, or 30 * 60 = 1800 when that entry is missing, and passed
    /// unchanged to CheckCreateRoom.
    /// </summary>
    private int startWaitTime;
    /// <summary>
    /// Called with Back from the back button, or with OK once room creation succeeds; a CANCEL from
    /// the room check does not call it.
    /// </summary>
    private System.Action<GameConstants.WindowResult> result;
    /// <summary>
    /// Null while an action is in progress; OnBackKey and OnChildClick both check this field before
    /// calling it.
    /// </summary>
    private System.Action clickBackButtonFnc;
    private System.Action clickCreateButtonFnc;
    private System.Action backKeyFnc;
    /// <summary>
    /// Current recruit type, compared against each pulldown selection so that choosing the same
    /// type again does not reset the checkbox and level range.
    /// </summary>
    private TechBattleManager.recruitType nowType;

    [SerializeField]
    GameObject pullDownButtonObj;
    [SerializeField]
    UISprite pullDownButtonSprite;
    [SerializeField]
    Collider pullDownButtonCollider;
    [SerializeField]
    UISprite pullDownAllowSprite;

    /// <summary>
    /// Null when no campaign is active; descHeader and the cost text change when it is set.
    /// </summary>
    RoutineCampaignElement campaignElement { get; set; }

    UIFocusableComponent focusCom;
    /// <summary>
    /// True when the player's Inspection is at least the threshold; drives label colours and is
    /// passed to CheckCreateRoom.
    /// </summary>
    bool m_isOverSupInspection = false;
    bool m_isOverLimitInspection = false;

    /// <summary>
    /// Focus is built here from serialized references only, so it exists before Init and does not
    /// depend on the selected entry.
    /// </summary>
    protected override void Awake()
    {
        base.Awake();
        SetForcus();
    }


    /// <summary>
    /// Init is not called here; the caller must call it after setting up anything else, because
    /// Init reads the fields assigned below.
    /// </summary>
    public static TechBattleRoomCreateSettingMenu Create(System.Action<GameConstants.WindowResult> dst, TechnicalBattleElement selectElement)
    {
        GameObject obj = CommonApiBase.CreateUi(GameConstants.UI_ROOT_PATH, "ui/TechBattle/TechBattleRoomCreateSettingMenu");
        TechBattleRoomCreateSettingMenu window = obj.GetComponent<TechBattleRoomCreateSettingMenu>();
        window.selectTechBattleInfo = selectElement;
        window.campaignElement = RoutineCampaignUtil.FindActiveCampaign(selectElement);
        window.result = dst;

        return window;
    }

    public void Init()
    {
        ConstElement constElement = GlobalResources.instance.constData.Find(GameConstants.TECH_BATTLE_START_WAIT_TIME);
        // Int32.Parse throws FormatException if the first const value is not an integer, and the
        // 1800 fallback applies only when Find returns null.
        this.startWaitTime = constElement != null ? Int32.Parse(constElement.value[0]) : 30 * 60;
        // An UNLIMITED course starts with Guild recruitment and every other course with All;
        // ChangeRecruitType then sets the checkbox and level input to match.
        nowType = (TechnicalBattleElement.Course)selectTechBattleInfo.course == TechnicalBattleElement.Course.UNLIMITED ? TechBattleManager.recruitType.Guild : TechBattleManager.recruitType.All;
        ChangeRecruitType(nowType);

        // Must run before SetText, because SetText ends with SetInspectionTextColor, which reads
        // the flags set here.
        CheckInspection();

        SetText();

        // Novice courses hide the whole settings area, but its controls still carry the values set
        // above and are still read on create.
        if ((TechnicalBattleElement.Course)selectTechBattleInfo.course == TechnicalBattleElement.Course.NOVICE)
        {
            settingAreaRoot.SetActive(false);
        }

        RegistClickButtonFnc();
        // Makes this panel the buttons' panelControll; OnChildClick then routes by the object
        // names "BackButton" and "CreateButton".
        backButtonObj.AddComponent<UiComponentControl>().panelControll = this;
        createButtonObj.AddComponent<UiComponentControl>().panelControll = this;

        InitPullDown();
    }

    private void SetText()
    {
        TechnicalBattleElement.Type type = (TechnicalBattleElement.Type)selectTechBattleInfo.type;
        TechnicalBattleElement.Course course = (TechnicalBattleElement.Course)selectTechBattleInfo.course;
       
        ruleTextLabel.text = string.Format("{0}:", StringTable.GetStringTable(StringTable.TableData.TECH_BATTLE_RULE_TEXT));
        costTextLabel.text = string.Format("{0}:", StringTable.GetStringTable(StringTable.TableData.TECH_BATTLE_JOIN_POINT));
        this.keyItemTextLabel.text = StringTable.GetStringTable(StringTable.TableData.TECH_BATTLE_NES);
        this.keyItemLabel.text = StringTable.GetStringTable(StringTable.TableData.TECH_BATTLE_NONE);
        // A key_Item of 0 means no key item, so the NONE text set just above stays.
        if (selectTechBattleInfo.key_Item != 0)
        {
            ItemElement itemElement = GlobalResources.instance.itemData.find(selectTechBattleInfo.key_Item);
            this.keyItemLabel.text = itemElement.jpName;
        }

        leftTitleLabel.text = selectTechBattleInfo.name;
        rightTitleLabel.text = StringTable.GetStringTable(StringTable.TableData.TECH_BATTLE_SETTING_MENU_TITLE);
        courseTextLabel.text = StringTable.GetStringTable(StringTable.TableData.TECH_BATTLE_SELECT_COURSE);
        courseLabel.text = TechBattleManager.GetCourseNameText(course);
        ruleLabel.text = TechBattleManager.GetRuleNameText(type);

        int targetScore = TechBattleManager.GetTargetScore(selectTechBattleInfo.id);
        int bestScore = TechBattleManager.Inst.GetMyBestScore(selectTechBattleInfo.id);
        // These two types show the target-score caption with a trailing colon; every other type
        // uses the TARGET_SCORE_TEXT caption without one. Both branches show the best score the
        // same way.
        if(type == TechnicalBattleElement.Type.STANDING_SCREEN || type == TechnicalBattleElement.Type.TIME_RACE)
        {
            targetScoreTextLabel.text = string.Format("{0}:", StringTable.GetStringTable(StringTable.TableData.TECH_BATTLE_TARGET_SCORE));
            targetScoreLabel.text = string.Format("{0}", TechBattleManager.GetTargetScoreText(type, targetScore));
            bestscoreTextLabel.text = string.Format("{0}", StringTable.GetStringTable(StringTable.TableData.TECH_BATTLE_TARGET_SCORE_BEST));
            bestscoreLabel.text = string.Format("{0}", TechBattleManager.GetBestScoreText(type, bestScore));
        }
        else
        {
            targetScoreTextLabel.text = string.Format("{0}", StringTable.GetStringTable(StringTable.TableData.TECH_BATTLE_TARGET_SCORE_TEXT));
            targetScoreLabel.text = string.Format("{0}", TechBattleManager.GetTargetScoreText(type, targetScore));
            bestscoreTextLabel.text = string.Format("{0}", StringTable.GetStringTable(StringTable.TableData.TECH_BATTLE_TARGET_SCORE_BEST));
            bestscoreLabel.text = string.Format("{0}", TechBattleManager.GetBestScoreText(type, bestScore));
        }

        notificationTextLabel.text = StringTable.GetStringTable(StringTable.TableData.TECH_BATTLE_NOTIFICATION_CHECK_TEXT);
        // The cost string comes from the campaign helper, which receives the base DP and the
        // campaign that may be null, and gets a "DP" suffix.
        costLabel.text = string.Format("{0}DP", RoutineCampaignUtil.GetDPValueWithArrow(selectTechBattleInfo.cost_dp, campaignElement));
        menberSettingTextLabel.text = StringTable.GetStringTable(StringTable.TableData.TECH_BATTLE_MEMBER_SETTING);
        createButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.TECH_BATTLE_CREATE_ROOM_BUTTON);
        backButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.TECH_BATTLE_BACK_BUTTON);

        limitlLevleTextLabel.text = StringTable.GetStringTable(StringTable.TableData.TECH_BATTLE_LIMIT_LEVEL); 
        limitLevelInput.LimitLabelText = StringTable.GetStringTable(StringTable.TableData.TECH_BATTLE_MY_LEVEL);
        // Resets the level input range again after ChangeRecruitType did so, keeping the enabled
        // state that ChangeRecruitType chose.
        InitLimitInput();
        // An lv_limit of 0 means no level limit, shown as the NONE text.
        if (selectTechBattleInfo.lv_limit != 0)
        {
            limitlLevleLabel.text = selectTechBattleInfo.lv_limit.ToString();
            limitLevelInput.LimitLowLevel = selectTechBattleInfo.lv_limit;
        }
        else
        {
            limitlLevleLabel.text = StringTable.GetStringTable(StringTable.TableData.TECH_BATTLE_LIMIT_NONE);
        }

        supInspectionTextLabel.text = StringTable.GetStringTable(StringTable.TableData.TECH_BATTLE_NOMINAL_IMPORTANCE);
        // supposition_inspection is stored as a string; null or empty shows NONE, and
        // GetSupInspection treats it as 0.
        supInspectionLabel.text = string.IsNullOrEmpty(selectTechBattleInfo.supposition_inspection) ? StringTable.GetStringTable(StringTable.TableData.TECH_BATTLE_NONE) : selectTechBattleInfo.supposition_inspection;

        limitInspectionTextLabel.text = StringTable.GetStringTable(StringTable.TableData.TECH_BATTLE_LIMIT_IMPORTANCE);
        // A limit_inspection of 0 or below shows NONE; CheckInspection still compares the raw
        // value, so the player always meets a limit of 0.
        limitInspectionLabel.text = selectTechBattleInfo.limit_inspection > 0 ? selectTechBattleInfo.limit_inspection.ToString() : StringTable.GetStringTable(StringTable.TableData.TECH_BATTLE_NONE);

        participationNumTextLabel.text = StringTable.GetStringTable(StringTable.TableData.TECH_BATTLE_NUM_PARTICIPATING);
        // A participationNum of 0 falls back to the course's maximum member count.
        participationNumLabel.text = selectTechBattleInfo.participationNum != 0 ? selectTechBattleInfo.participationNum.ToString() : TechBattleManager.GetMaxJoinMember((TechnicalBattleElement.Course)selectTechBattleInfo.course).ToString();

        SetDescription();
        SetInspectionTextColor();
    }

    /// <summary>
    /// Puts the campaign text line and a newline before the description when a campaign is active,
    /// and adds nothing otherwise.
    /// </summary>
    string descHeader
    {
        get
        {
            if (campaignElement == null)
            {
                return string.Empty;
            }
            else
            {
                return RoutineCampaignUtil.routineCampaignTextLine + "\n";
            }
        }
    }

    private void SetDescription()
    {
        // With no custom description, the text is chosen by battle type as mapped below; a type
        // with no case leaves DescText unchanged.
        if (string.IsNullOrEmpty(selectTechBattleInfo.description))
        {
            switch ((TechnicalBattleElement.Type)selectTechBattleInfo.type)
            {
                case TechnicalBattleElement.Type.HIGH_SCORE:
                    techBattleInfoDesc.DescText = descHeader + StringTable.GetStringTable(StringTable.TableData.TECH_BATTLE_RULE_SCORE_DESC);
                    break;
                case TechnicalBattleElement.Type.STANDING_SCREEN:
                    techBattleInfoDesc.DescText = descHeader + StringTable.GetStringTable(StringTable.TableData.TECH_BATTLE_RULE_TIME_RACE_DESC);
                    break;
                case TechnicalBattleElement.Type.STARTING_SCREEN:
                    techBattleInfoDesc.DescText = descHeader + StringTable.GetStringTable(StringTable.TableData.TECH_BATTLE_RULE_ITEM_HUNT_DESC);
                    break;
                case TechnicalBattleElement.Type.TIME_RACE:
                    techBattleInfoDesc.DescText = descHeader + StringTable.GetStringTable(StringTable.TableData.TECH_BATTLE_RULE_SCORE_RACE_DESC);
                    break;
            }
        }
        else
        {
            techBattleInfoDesc.DescText = descHeader + selectTechBattleInfo.description;
        }
    }

    private void SetInspectionTextColor()
    {
        // Example: Inspection 40 with a supposed value of "50" gives false, so the supposed label
        // turns yellow; a missed limit turns red and a met value shows white.
        this.supInspectionLabel.color = m_isOverSupInspection ? Color.white : Color.yellow;
        this.limitInspectionLabel.color = m_isOverLimitInspection ? Color.white : Color.red;

    }

    /// <summary>
    /// Restores input handling; ClickCreateButton calls this again when the room check is
    /// cancelled.
    /// </summary>
    private void RegistClickButtonFnc()
    {
        this.clickCreateButtonFnc = ClickCreateButton;
        this.clickBackButtonFnc = ClickBackButton;
        this.backKeyFnc = ClickBackButton;
    }
    /// <summary>
    /// Clearing these makes the back key and both buttons do nothing until RegistClickButtonFnc
    /// runs again.
    /// </summary>
    private void ResetClickButtonFnc()
    {
        this.clickCreateButtonFnc = null;
        this.clickBackButtonFnc = null;
        this.backKeyFnc = null;
    }

    /// <summary>
    /// Uses the back-button delegate, so the back key follows the same locking as the on-screen
    /// back button.
    /// </summary>
    public override void OnBackKey()
    {
        if (this.clickBackButtonFnc == null)
        {
            return;
        }
        this.clickBackButtonFnc();
    }

    /// <summary>
    /// Dispatches by GameObject name; any other child name is ignored.
    /// </summary>
    public override void OnChildClick(GameObject component)
    {
        switch (component.name)
        {
            case "BackButton":
                if (this.clickBackButtonFnc != null)
                {
                    this.clickBackButtonFnc();
                }
                break;
            case "CreateButton":
                if (this.clickCreateButtonFnc != null)
                {
                    this.clickCreateButtonFnc();
                }
                break;
        }
    }

    /// <summary>
    /// The reset comes before the callback and Destroy, so a second click or back key press during
    /// teardown cannot call result twice.
    /// </summary>
    private void ClickBackButton()
    {
        ResetClickButtonFnc();
        this.result(GameConstants.WindowResult.Back);
        GameObject.Destroy(this.gameObject);
    }

    /// <summary>
    /// The panel is hidden and input locked while the room check runs; the coroutine runs on
    /// TechBattleManager.Inst because an inactive GameObject cannot run its own coroutines.
    /// </summary>
    private void ClickCreateButton()
    {
        ResetClickButtonFnc();

        gameObject.SetActive(false);

        // CANCEL brings the panel back with working buttons and OK reports OK and destroys it; any
        // other result leaves the panel hidden with its handlers cleared.
        TechBattleManager.Inst.StartCoroutine(TechBattleManager.CheckCreateRoom((GameConstants.WindowResult res) => {
            if(res == GameConstants.WindowResult.CANCEL)
            {
                gameObject.SetActive(true);
                RegistClickButtonFnc();
                return;
            }
            else if(res == GameConstants.WindowResult.OK)
            {
                result(GameConstants.WindowResult.OK);
                GameObject.Destroy(this.gameObject);
            }
        }, gameObject, selectTechBattleInfo, campaignElement, startWaitTime, limitLevelInput.LowLv, limitLevelInput.HighLv, notificationCheckBox.isChecked, nowType, m_isOverSupInspection,m_isOverLimitInspection));
    }

    #region プルダウン

    /// <summary>
    /// Fills the pulldown with the recruit-type names allowed for this course; the selection
    /// callback maps a name back to a type and applies it only when it differs from nowType.
    /// </summary>
    private void InitPullDown()
    {
        var arr = TechBattleManager.Inst.GetRecruitTypeNameList((TechnicalBattleElement.Course)selectTechBattleInfo.course);
        recruitTypePullDownButton.Init(arr, (string selectName) =>
        {
            TechBattleManager.recruitType type = TechBattleManager.Inst.GetRecruitType(selectName);
            if (type == nowType)
            {
                return;
            }
            ChangeRecruitType(type);
            nowType = type;
        });

        // With one choice or none, the pulldown's sprite, arrow and collider are turned off so it
        // cannot be opened, though it stays in the focus list.
        if (arr.Count <= 1)
        {
            this.pullDownButtonSprite.enabled = false;
            this.pullDownButtonCollider.enabled = false;
            this.pullDownAllowSprite.enabled = false;
        }
    }

    /// <summary>
    /// 募集タイプに応じてレベル制限を受け入れるかチェックボックスの有効無効、レベル制限のレベル範囲を切り替える
    /// </summary>
    private void ChangeRecruitType(TechBattleManager.recruitType type)
    {
        // All forces the notification box unchecked, greyed out and not clickable, and calls
        // ChangeState(true) on the level input; Party and Guild check and enable it and call
        // ChangeState(false). Any other type changes nothing.
        switch (type)
        {
            case TechBattleManager.recruitType.All:
                notificationCheckBox.isChecked = false;
                notificationTextLabel.color = Color.gray;
                notificationCheckBox.enabled = false;
                notificationCollider.enabled = false;

                InitLimitInput();
                limitLevelInput.ChangeState(true);
                break;
            case TechBattleManager.recruitType.Party:
            case TechBattleManager.recruitType.Guild:
                notificationCheckBox.isChecked = true;
                notificationCheckBox.enabled = true;
                notificationCollider.enabled = true;
                notificationTextLabel.color = Color.white;

                InitLimitInput();
                limitLevelInput.ChangeState(false);
                break;
        }
    }
    #endregion

    /// <summary>
    /// The high end and MyLevel are the maximum level for the highest reincarnation count; LowLv is
    /// lv_limit, or 1 when lv_limit is 0 (lv_limit 30 gives a low end of 30).
    /// </summary>
    private void InitLimitInput()
    {
        limitLevelInput.LimitHighLevel = ReincarnationUtilBase.GetMaxLevelFromReinCountMax();
        limitLevelInput.LimitLowLevel = selectTechBattleInfo.lv_limit;
        limitLevelInput.MyLevel = ReincarnationUtilBase.GetMaxLevelFromReinCountMax();
        limitLevelInput.HighLv = ReincarnationUtilBase.GetMaxLevelFromReinCountMax();
        limitLevelInput.LowLv = (selectTechBattleInfo.lv_limit == 0) ? 1 : selectTechBattleInfo.lv_limit;
        limitLevelInput.isMyLevelCheck = false;
    }

    private void SetForcus()
    {
        // Cursor focus order follows the list: back, pulldown, notification checkbox, create.
        focusCom = UIFocusableComponent.CreateAndSetFocus(GetFocusObjList().ToArray(), UIFocusableComponent.OperationMode.Cursor, this.gameObject);
    }

    private List<GameObject> GetFocusObjList()
    {
        List<GameObject> focusObjList = new List<GameObject>();
        focusObjList.Add(this.backButtonObj);
        focusObjList.Add(this.pullDownButtonObj);
        focusObjList.Add(this.notificationCheckBox.gameObject);
        focusObjList.Add(this.createButtonObj);

        return focusObjList;
    }

    /// <summary>
    /// 重要度の判定
    /// </summary>
    void CheckInspection()
    {
        // Example: Inspection 60 with supposed "50" and limit 70 gives a supposed flag of true and
        // a limit flag of false.
        this.m_isOverSupInspection = (GetSupInspection() <= PlayerController.inst.playerStatus.Inspection);
        this.m_isOverLimitInspection = selectTechBattleInfo.limit_inspection <= PlayerController.inst.playerStatus.Inspection;
    }

    /// <summary>
    /// 想定重要度を示す値の取得
    /// </summary>
    int GetSupInspection()
    {
        // Returns 0 when no supposed value is set, so any Inspection of 0 or more meets it; a
        // non-numeric string makes Int32.Parse throw FormatException.
        int suspectIns = 0;
        if (!string.IsNullOrEmpty(selectTechBattleInfo.supposition_inspection))
        {
            suspectIns = Int32.Parse(selectTechBattleInfo.supposition_inspection);
        }
        return suspectIns;
    }

    /// <summary>
    /// Does the same as the lambda given to the pulldown in InitPullDown: it skips the current type
    /// and otherwise applies the new type and stores it.
    /// </summary>
    void OnSelectRecruitType(string selectName)
    {
        TechBattleManager.recruitType type = TechBattleManager.Inst.GetRecruitType(selectName);
        if (type == nowType)
        {
            return;
        }
        ChangeRecruitType(type);
        nowType = type;
    }
}
