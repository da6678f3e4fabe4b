/*
 * Shows the details of one technical-battle room and runs the flow for joining it. Create builds
 * the prefab, stores the callback and the room, and starts InitTask. InitTask fetches the room
 * details, looks up the mission and any campaign, builds the player bars, paging and focus links,
 * and then fills the labels. FixedUpdate counts down the room's wait time. Joining goes through
 * JoinTask's checks in turn (inspection for non-guild courses, key item, DP, a fresh room lookup
 * and a yes/no prompt) before RoomJoin reserves a place.
 */
using UnityEngine;
using System;
using System.Linq;
using System.Collections;
using System.Collections.Generic;

public class TechBattleRoomDetailMenu : UiPanelControl {
    /// <summary>
    /// Number of bar rows created once in CreateBar; it is also the page size that
    /// InitBarPageControl divides by.
    /// </summary>
    private const int MAX_BAR = 10;

    [SerializeField]
    private UILabel m_LeftTitleLabel;
    [SerializeField]
    private UILabel m_RightTitleLabel;
    [SerializeField]
    private UILabel m_RuleLabel;
    [SerializeField]
    private UILabel m_TargetScoreLabel;
    [SerializeField]
    private UILabel m_BestScoreLabel;
    [SerializeField]
    private UILabel m_DPLabel;
    [SerializeField]
    private UILabel m_KeyItemLabel;
    [SerializeField]
    private UILabel m_WaitTimeLabel;

    [SerializeField]
    private UILabel m_RuleNameLabel;

    [SerializeField]
    private UILabel m_TargetScoreNameLabel;

    [SerializeField]
    private UILabel m_BestScoreNameLabel;

    [SerializeField]
    private UILabel m_DPNameLabel;

    [SerializeField]
    private UILabel m_KeyItemNameLabel;

    [SerializeField]
    private UILabel m_WaitTimeNameLabel;

    [SerializeField]
    private UILabel m_supInspectionLabel;

    [SerializeField]
    private UILabel m_supInspectionValueLabel;

    [SerializeField]
    private UILabel m_limitInspectionLabel;

    [SerializeField]
    private UILabel m_limitInspectionValueLabel;


    [SerializeField]
    private UILabel m_BackButtonLabel;
    [SerializeField]
    private UILabel m_JoinButtonLabel;

    /// <summary>
    /// Set in InitTask only when the room's campaign_id is above zero, otherwise null; JoinTask
    /// then uses cost_dp unscaled.
    /// </summary>
    RoutineCampaignElement campaignElement { get; set; }

    [SerializeField]
    private ScrollBarPanel_lambda m_BarPanel;
    [SerializeField]
    private BarPageControl m_barPageControl;

    private TechnicalBattleElement m_DungeonInfo;
    public PvpRoomInfo PvPRoomInfo { get; set; }
    private PvpRoomDetailInfo m_RoomDetailInfo;

    /// <summary>
    /// Seconds left, seeded from waitTime_sec in InitTask; it stays 0 until then, so FixedUpdate
    /// does nothing before the details arrive.
    /// </summary>
    private float m_WaitTime;

    /// <summary>
    /// Replaced by the list that CreateAndSetBar hands back; the empty list made here lets
    /// GetFocusObjList run during Awake, before any bar exists.
    /// </summary>
    private List<TechBattleRoomBar> m_BarList;

    private UIFocusableComponent m_FocusCom;

    public System.Action<GameConstants.WindowResult> BackFunc { get; set; }

    /// <summary>
    /// Clears the value labels so nothing stale shows while InitTask is still fetching, and sets
    /// the fixed captions from the string table.
    /// </summary>
    protected override void Awake() {
        base.Awake();
        m_BarList = new List<TechBattleRoomBar>();

        m_LeftTitleLabel.text = string.Empty;
        m_RightTitleLabel.text = string.Empty;
        m_RuleLabel.text = string.Empty;
        m_BackButtonLabel.text = StringTable.Get(STRING_CATEGORY.COMMON, 1);
        m_JoinButtonLabel.text = StringTable.Get(STRING_CATEGORY.GUILD_DIALOG, 635);
        m_TargetScoreLabel.text = string.Empty;
        m_BestScoreLabel.text = string.Empty;
        m_WaitTimeLabel.text = string.Empty;
        m_DPLabel.text = string.Empty;

        m_RuleNameLabel.text = StringTable.Get(STRING_CATEGORY.TECHNICALBATTLE, 3848) + ":";
        m_BestScoreNameLabel.text = StringTable.Get(STRING_CATEGORY.TECHNICALBATTLE, 2391);
        m_DPNameLabel.text = StringTable.Get(STRING_CATEGORY.TECHNICALBATTLE, 3015)+":";
        m_KeyItemNameLabel.text = StringTable.Get(STRING_CATEGORY.TECHNICALBATTLE, 2976);
        m_WaitTimeNameLabel.text = StringTable.Get(STRING_CATEGORY.TECHNICALBATTLE, 2136) + ":";

        m_supInspectionLabel.text = StringTable.Get(STRING_CATEGORY.TECHNICALBATTLE, 3879);
        m_limitInspectionLabel.text = StringTable.Get(STRING_CATEGORY.TECHNICALBATTLE, 3898);

        m_WaitTime = 0;

        // Must run before CreateBar, because UpdateLinks uses m_FocusCom; at this point the focus
        // list holds only the back and join buttons.
        SetFocus();
    }


    /// <summary>
    /// Needs both m_DungeonInfo and m_RoomDetailInfo, so it is called only at the end of a
    /// successful InitTask.
    /// </summary>
    private void SetText() {


        TechnicalBattleElement.Type ruleEnum = (TechnicalBattleElement.Type)m_DungeonInfo.type;
        TechnicalBattleElement.Course courseEnum = (TechnicalBattleElement.Course)m_DungeonInfo.course;

        m_LeftTitleLabel.text = m_DungeonInfo.name;
        m_RuleLabel.text = TechBattleManager.GetRuleNameText(ruleEnum);

        int targetScore = TechBattleManager.GetTargetScore(m_DungeonInfo.id);

        // Both rule groups build the value text the same way and leave formatting by rule to
        // GetTargetScoreText; only the caption differs.
        if (ruleEnum == TechnicalBattleElement.Type.Maximum || ruleEnum == TechnicalBattleElement.Type.MaximumGuild) {
            m_TargetScoreNameLabel.text = StringTable.Get(STRING_CATEGORY.TECHNICALBATTLE, 3849)+":";
            m_TargetScoreLabel.text = string.Format("{0}", TechBattleManager.GetTargetScoreText(ruleEnum, targetScore));
        }
        else {
            m_TargetScoreNameLabel.text = StringTable.Get(STRING_CATEGORY.TECHNICALBATTLE, 2390);
            m_TargetScoreLabel.text = string.Format("{0}", TechBattleManager.GetTargetScoreText(ruleEnum, targetScore));
        }
        int bestScore = TechBattleManager.Inst.GetMyBestScore(m_DungeonInfo.id);
        m_BestScoreLabel.text = string.Format("{0}", TechBattleManager.GetBestScoreText(ruleEnum, bestScore));
        m_DPLabel.text = RoutineCampaignUtil.GetDPValueWithArrow(m_DungeonInfo.cost_dp, campaignElement) + "DP";
        // Placeholder text, replaced only when the mission has a nonzero key_Item and consumes an
        // item.
        m_KeyItemLabel.text = StringTable.Get(STRING_CATEGORY.TECHNICALBATTLE, 2977);

        if (m_DungeonInfo.key_Item != 0 && m_DungeonInfo.consumeType == TechnicalBattleElement.ConsumeType.Item) {
            ItemElement keyItem = GlobalResources.instance.itemData.find(m_DungeonInfo.key_Item);
            m_KeyItemLabel.text = keyItem.jpName;
        }

        // With 3 entries in playerInfoS and maximum_join 4 this reads "caption(3/4)".
        m_RightTitleLabel.text = string.Format("{0}({1}/{2})", 
        StringTable.Get(STRING_CATEGORY.TECHNICALBATTLE, 2395), 
        m_RoomDetailInfo.playerInfoS.Length, 
        m_RoomDetailInfo.maximum_join);

        m_supInspectionValueLabel.text = String.IsNullOrEmpty(m_DungeonInfo.supposition_inspection)? StringTable.Get(STRING_CATEGORY.TECHNICALBATTLE, 2977)
                                                                                                   : m_DungeonInfo.supposition_inspection;
                                                                                                   
        // With an empty supposition_inspection, GetSupInspection gives 0, so any non-negative
        // inspection shows white; otherwise a value below the threshold shows yellow.
        m_supInspectionValueLabel.color = PlayerController.inst.playerStatus.Inspection >= GetSupInspection()? Color.white
                                                                                                             : Color.yellow;
        // A limit of 0 or less shows the same placeholder as the key item; the colour check below
        // then treats it as met for any non-negative inspection.
        m_limitInspectionValueLabel.text = m_DungeonInfo.limit_inspection > 0? m_DungeonInfo.limit_inspection.ToString()
                                                                               : StringTable.Get(STRING_CATEGORY.TECHNICALBATTLE, 2977);

        m_limitInspectionValueLabel.color = PlayerController.inst.playerStatus.Inspection >= m_DungeonInfo.limit_inspection? Color.white
                                                                                             : Color.red;

    }

    /// <summary>
    /// Returns at once while InitTask is still fetching, so the caller gets a menu whose labels are
    /// still blank.
    /// </summary>
    public static TechBattleRoomDetailMenu Create(System.Action<GameConstants.WindowResult> backFunc, PvpRoomInfo roomInfo) {
        GameObject prefab = CommonApiBase.CreateUi(GameConstants.UI_ROOT_PATH, "ui/TechBattle/TechBattleRoomDetailMenu");
        var menu = prefab.GetComponent<TechBattleRoomDetailMenu>();
        menu.BackFunc = backFunc;
        menu.PvPRoomInfo = roomInfo;
        menu.Init();
        return menu;
    }

    private void Init() {
        StartCoroutine(InitTask());
    }

    private IEnumerator InitTask() {
        CommonUtilBase.CreateConnectDialog();
        // Kept as a nullable so a failed fetch can be told apart from a success; m_RoomDetailInfo
        // is assigned only when a value came back.
        PvpRoomDetailInfo? roomDetInfo = null;
        yield return CommonApi.PvpGetRoomDetailStart(info => {
            roomDetInfo = info;
            if (info.HasValue) {
                m_RoomDetailInfo = info.Value;
            }
        }, PvPRoomInfo.room_uid);
        CommonUtilBase.DeleteConnectDialog();

        //取得失敗ドメッセージを出して終了
        if(roomDetInfo == null) {
            OkWindowExec window = OkWindowExec.Create(
                (res)=> {
                    BackFunc(GameConstants.WindowResult.ERROR);
                    Destroy(this.gameObject);
                },
                StringTable.Get(STRING_CATEGORY.TECHNICALBATTLE, 3680),
                StringTable.Get(STRING_CATEGORY.TECHNICALBATTLE, 3864)
            );
            // The panel is hidden while the error window is open; that window's callback reports
            // ERROR and destroys the panel.
            this.gameObject.SetActive(false);
            yield break;
        }


        // A mission number of 0 in the details falls back to the one in the room list entry.
        if (m_RoomDetailInfo.mission_no == 0) {
            m_RoomDetailInfo.mission_no = PvPRoomInfo.mission_no;
        }
        m_DungeonInfo = GlobalResources.instance.technicalBattleData.find(m_RoomDetailInfo.mission_no);

        campaignElement = PvPRoomInfo.campaign_id > 0 ? GlobalResources.instance.routineCampaignData.Find(PvPRoomInfo.campaign_id) : null;


        m_WaitTime = m_RoomDetailInfo.waitTime_sec;

        // CreateBar fills m_BarList and rebuilds the focus links; the paging setup and UpdateBar
        // then read that list and the fetched player info.
        CreateBar();
        InitBarPageControl();

        UpdateBar();
        SetText();

        yield break;
    }

    /// <summary>
    /// The int cast drops the fraction, so 65.7 seconds left is passed as 65, and a last step to
    /// -0.02 shows 0; after that the label keeps its final text.
    /// </summary>
    void FixedUpdate() {

        if (m_WaitTime > 0) {

            m_WaitTime -= Time.fixedDeltaTime;
            m_WaitTimeLabel.text = DungeonControllerSuperClass.GetCountTimeMinutesText((int)m_WaitTime, false);
        }
    }

    private void ClickJoinButton() {
        StartCoroutine(JoinTask());
    }

    /// <summary>
    /// Guild courses skip both inspection checks and go straight to the key item check.
    /// </summary>
    private IEnumerator JoinTask() {
        if (!m_DungeonInfo.isGuildCourse) {
            if(PlayerController.inst.playerStatus.Inspection < m_DungeonInfo.limit_inspection) {
                var okw = OkWindowExec.Create(res => {

                },
                StringTable.Get(STRING_CATEGORY.TECHNICALBATTLE, 3013),
                StringTable.Get(STRING_CATEGORY.TECHNICALBATTLE, 2981)
                );
                // A destroyed Unity object compares as false, so this waits each frame until the
                // OK window is gone and then stops without joining.
                while (okw) {
                    yield return null;
                }
                yield break;
            }
            // Uses <=, so an inspection equal to the threshold still asks for confirmation; with
            // an empty threshold of 0, an inspection of 0 asks too.
            if(PlayerController.inst.playerStatus.Inspection <= GetSupInspection()) {
                bool confirm = false;
                yield return WarningSupInspection(response => {
                    confirm = response;
                });
                if (!confirm) {
                    yield break;
                }
            }

        }

        bool isPossibleTry = false;
        yield return TechBattleManager.Inst.CheckHaveKeyItem(res => {
            isPossibleTry = res;
        }, m_DungeonInfo, true);

        if (!isPossibleTry) {
            yield break;
        }
        
        int nowDP = 0;
        CommonUtilBase.CreateConnectDialog();
        // DP is read fresh from the server rather than from the cached status, so the check
        // reflects the current value.
        yield return CommonApi.GetCharaStatusStart((r) => {
            nowDP = r.inAdventurePoint;
        });
        CommonUtilBase.DeleteConnectDialog();

        // With cost_dp 10 and a dpMagnification of 0.75, FloorToInt(7.5) gives 7; without a
        // campaign the cost stays 10.
        var targetDP = campaignElement == null ? m_DungeonInfo.cost_dp : Mathf.FloorToInt(m_DungeonInfo.cost_dp * campaignElement.dpMagnification);
        if (nowDP < targetDP) {
            LowDP();
            yield break;
        }

        PvpRoomDetailInfo? detInfo = null;
        CommonUtilBase.CreateConnectDialog();
        // The room is fetched again because it may have closed since the panel opened; no data or
        // no wait time left counts as a failed join.
        yield return CommonApi.PvpGetRoomDetailStart(arg1 => { detInfo = arg1; }, PvPRoomInfo.room_uid);
        CommonUtilBase.DeleteConnectDialog();

        if (detInfo == null) {
            // Runs on TechBattleManager because RoomJoinFail deactivates this object, and Unity
            // stops coroutines on an inactive GameObject.
            TechBattleManager.Inst.StartCoroutine(RoomJoinFail());
            yield break;
        }

        if (detInfo.Value.waitTime_sec <= 0) {
            TechBattleManager.Inst.StartCoroutine(RoomJoinFail());
            yield break;
        }

        // Yes starts RoomJoin on the manager for the same reason; No shows this panel again so the
        // player can retry or go back.
        YesNoExec ynw = YesNoExec.Create(delegate (bool res) {
            if (res) {
                TechBattleManager.Inst.StartCoroutine(RoomJoin());
            }
            else {
                this.gameObject.SetActive(true);
            }
        },
            StringTable.Get(STRING_CATEGORY.TECHNICALBATTLE, 3876),
            StringTable.Get(STRING_CATEGORY.TECHNICALBATTLE, 3866)
        );
        this.gameObject.SetActive(false);
    }


    /// <summary>
    /// Reserves using the room_uid from the first fetch; result starts as OK, so it stays OK unless
    /// the callback sets another value.
    /// </summary>
    private IEnumerator RoomJoin() {
        ServerApiResult result = ServerApiResult.GAMEAPIRESULT_OK;
        CommonUtilBase.CreateConnectDialog();
        yield return CommonApi.PvpReserveStart(obj => { result = obj; }, m_RoomDetailInfo.room_uid);
        CommonUtilBase.DeleteConnectDialog();

        switch (result) {
            case ServerApiResult.PVP_ROOM_ENTRY_AGAIN:
                //再度入場
                NetManager.inst.LastEnteredFieldNo = NetManager.inst.channelFieldNo;
                CommonApi.PvpEnterMap(m_RoomDetailInfo.room_uid);
                BackFunc(GameConstants.WindowResult.OK);
                Destroy(this.gameObject);
                yield break;
            case ServerApiResult.GAMEAPIRESULT_OK:
                // Success takes the same path as re-entry: record the field, enter the map, report
                // OK and destroy the panel.
                goto case ServerApiResult.PVP_ROOM_ENTRY_AGAIN;
        }

        //入場不可
        TechBattleManager.Inst.StartCoroutine(RoomJoinFail());
    }

    /// <summary>
    /// Reports NG and only hides the panel; it is not destroyed here, so the caller decides what
    /// comes next.
    /// </summary>
    private void LowDP() {
        BackFunc(GameConstants.WindowResult.NG);
        this.gameObject.SetActive(false);
    }
    /// <summary>
    /// Hides first, waits until the OK window is closed, and only then reports ERROR and destroys
    /// the panel.
    /// </summary>
    private IEnumerator RoomJoinFail() {
        this.gameObject.SetActive(false);
        yield return TechBattleManager.Inst.StartCoroutine(GuildManager.CreateOkWindowTask(StringTable.Get(STRING_CATEGORY.TECHNICALBATTLE, 2402),StringTable.Get(STRING_CATEGORY.TECHNICALBATTLE, 2153)));
        BackFunc(GameConstants.WindowResult.ERROR);
        Destroy(this.gameObject);
    }

    /// <summary>
    /// Going back is reported as ERROR, the same result the failure paths use.
    /// </summary>
    private void ClickBackButton() {
        BackFunc(GameConstants.WindowResult.ERROR);
        Destroy(this.gameObject);
    }

    private void CreateBar() {
        // The per-bar callback does nothing; the list callback stores the created bars for
        // UpdateBar and the focus links.
        m_BarPanel.CreateAndSetBar<TechBattleRoomBar>(
            (bar, idx) => {
            },
            (list) => {
                m_BarList = list;
            }, MAX_BAR, "ui/TechBattle/TechBattleRoomBar");

        m_barPageControl.UpdateFunc = (int nowIdx) => {
            UpdateBar();
        };

        // UpdateLinks indexes m_BarList[0] and the last bar, so it has to run after the bars
        // exist.
        UpdateLinks();
    }

    /// <summary>
    /// Bar i shows playerInfoS[i]; with 3 players, bars 0 to 2 get text and bars 3 to 9 are hidden.
    /// </summary>
    private void UpdateBar() {

        int startIndex = m_barPageControl.NowPageAsIdx * MAX_BAR;

        for (int i = 0; i < m_BarList.Count; i++) {
            if(m_RoomDetailInfo.playerInfoS.Length <= i) {
                m_BarList[i].gameObject.SetActive(false);
            }
            else {
                string farthureName = GlobalResources.instance.featuresData.GetShortName(m_RoomDetailInfo.playerInfoS[i].feature_no);
                m_BarList[i].SetTextAsRoomDetailBar(
                    string.Format("{0} Lv{1} {2}", m_RoomDetailInfo.playerInfoS[i].name, m_RoomDetailInfo.playerInfoS[i].base_lv, farthureName)
                );
            }
            
        }
    }

    private void InitBarPageControl() {

        // Integer division plus one: 3 players give 0 + 1 = 1 page, and 12 players give 1 + 1 = 2
        // pages.
        m_barPageControl.MaxPage = (m_RoomDetailInfo.playerInfoS.Length / MAX_BAR) + 1;

        m_barPageControl.NowPage = 1;
    }

    /// <summary>
    /// Dispatches on the clicked child's GameObject name; any other name is ignored.
    /// </summary>
    public override void OnChildClick(GameObject component) {
        switch (component.name) {
            case "JoinButton":
                ClickJoinButton();
                break;
            case "BackButton":
                ClickBackButton();
                break;
        }
    }

    public override void OnBackKey() {
        // The back key is ignored while a connection dialog exists, so the panel cannot be closed
        // during a server request.
        if (!ConnectingDialogBase.IsExist) {
            ClickBackButton();
        }
    }

    private void SetFocus() {
        m_FocusCom = UIFocusableComponent.CreateAndSetFocus(GetFocusObjList().ToArray(), UIFocusableComponent.OperationMode.Default, this.gameObject);

        //操作に関するディフォ任せを不可
        m_FocusCom.disableDefaultMove = true;

        // Cancel input is sent to the back button object, so cancel acts like pressing Back.
        m_FocusCom.SetCancelButtonChange(m_BackButtonLabel.transform.parent.gameObject);
    }

    /// <summary>
    /// Navigation is built by hand because default moves are turned off in SetFocus. Each bar links
    /// to the bar before and after it, with the join button in place of a missing neighbour at
    /// either end, and also to the back button.
    /// </summary>
    private void UpdateLinks() {
        m_FocusCom.SetParts(GetFocusObjList(), false);

        m_FocusCom.ResetItemLinkElem();


        var backButton = m_BackButtonLabel.transform.parent.gameObject;

        var joinButton = m_JoinButtonLabel.transform.parent.gameObject;



        var barFirst = m_BarList[0].gameObject;
        var barLast = m_BarList[m_BarList.Count - 1].gameObject;

        List<UIFocusableItemLinkElem> itemLinkElements = new List<UIFocusableItemLinkElem> {
                 new UIFocusableItemLinkElem(backButton, barFirst, null, joinButton, null)
                 ,new UIFocusableItemLinkElem(joinButton, barLast, barFirst, null, backButton)
        };

        for (int i = 0; i < m_BarList.Count; i++) {
            var upObj = i != 0 ? m_BarList[i - 1].gameObject : joinButton;
            var downObj = i != m_BarList.Count - 1 ? m_BarList[i + 1].gameObject : joinButton;

            itemLinkElements.Add(
                new UIFocusableItemLinkElem(m_BarList[i].gameObject, upObj, downObj, null, backButton)
            );
        }

        for (int i = 0; i < itemLinkElements.Count; i++) {
            m_FocusCom.AddItemLinkElem(itemLinkElements[i]);
        }
    }

    /// <summary>
    /// Focus order is the back button, then each bar, then the join button; the buttons are the
    /// parents of their labels.
    /// </summary>
    private List<GameObject> GetFocusObjList() {
        List<GameObject> objects = new List<GameObject>() { m_BackButtonLabel.transform.parent.gameObject};
        foreach (var bar in m_BarList) {
            objects.Add(bar.gameObject);
        }
        objects.Add(m_JoinButtonLabel.transform.parent.gameObject);

        return objects;
    }

    /// <summary>
    /// A numeric string such as "120" gives 120; null or empty gives 0.
    /// </summary>
    private int GetSupInspection() {
        int supInspection = 0;
        if(!String.IsNullOrEmpty(m_DungeonInfo.supposition_inspection)) {
            supInspection = int.Parse(m_DungeonInfo.supposition_inspection);
        }

        return supInspection;
    }

    /// <summary>
    /// Polls each frame until the dialog callback sets isFlag; the nullable tells "not answered
    /// yet" apart from a No, and only then is the answer passed to res.
    /// </summary>
    private IEnumerator WarningSupInspection(Action<bool> res) {

        bool? isFlag = null;

        var msg = StringTable.Get(STRING_CATEGORY.TECHNICALBATTLE, 2982);

        YesNoExec ynw = YesNoExec.Create(arg1 => { isFlag = arg1; },
                                             StringTable.Get(STRING_CATEGORY.TECHNICALBATTLE, 2983),
                                             msg);

        while (isFlag == null) {
            yield return null;
        }
        res(isFlag.Value);

    }
}
