/*
 * Builds and runs a room-creation panel for player-versus-player matches. Rule bars on the left
 * come from the PvP rule master data, filtered by event mode, locale, the chosen team type and the
 * manager's NPC shop number. Selecting a bar rebuilds the right-hand list of setting widgets from
 * that rule's lists. Each widget is named with one of the string constants and kept in
 * m_SettingButtonList, and GetRoomSetting later walks that list by name to parse the chosen text
 * back into a RoomSettings value. The create button runs ClickCreate as a coroutine, which sends
 * the settings to the server, looks up the new room's wait time and offers to enter the room.
 * Keyboard focus is rebuilt from the same widget names whenever the setting list changes.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class PvRoomCreateWindow : UiPanelControl
{
    /// <summary>
    /// Names given to each created setting widget. GetRoomSetting and GetFocusObjList switch on
    /// GameObject.name against these, so a widget with any other name is ignored when values are
    /// read and gets no focus entry.
    /// </summary>
    const string ROOM_NAME = "RoomName";
    const string MAP_SELECT = "MapSelect";
    const string PERSON_NUM = "PersonNum";
    const string LIMIT_TIME = "LimitTime";
    const string PASSWORD = "PassWord";
    const string START_TIME = "StartTime";
    const string KILL_NUM = "KillNum";
    const string LIMIT_LV = "LimitLv";
    const string WATCH_FLAG = "WatchFlag";
    const string LIMIT_RECINCARNATION = "LimitReincarnation";
    /// <summary>
    /// Start-delay choices in minutes, offered only when the rule allows editing play time.
    /// GetRoomSetting multiplies the chosen value by 60, so 5 is sent as 300.
    /// </summary>
    private readonly int[] StartWaitMinutesAry = { 1, 3, 5, 10, 30, 60 };

    /// <summary>
    /// Sent as the kill count when the '∞' entry is chosen. CreateSetting shows '∞' for any kill
    /// count of 255 or more.
    /// </summary>
    const int INFINITY_KILL_NUM = 1000000; //無限キル数
    /// <summary>
    /// CreateSetting compares rule.id against these two rule ids to add a fixed head-count label
    /// and to title the head-count popup with a different text entry.
    /// </summary>
    const int GVG_RULE_ID = 299; //GvG固定マスタID
    const int GVG_RANKING_RULE_ID = 300; //GvGランキングマスタID

    /// <summary>
    /// Full-screen collider placed at z -500 while ClickCreate runs, so clicks cannot reach the
    /// panel's buttons. Awake sizes it to the screen and disables it.
    /// </summary>
    [SerializeField] private BoxCollider m_ScreenCollider;

    [SerializeField] private UILabel m_TeamTypeLabel;
    [SerializeField] private PvPopUpList m_TeamTypePopup;
    [SerializeField] private Collider m_TeamTypeButtonCollider;
    [SerializeField] private UISprite m_TeamTypeButtonSprite;

    /// <summary>
    /// Every widget created under the right scroll panel. DestroyAllButton destroys and clears all
    /// of them before each rebuild.
    /// </summary>
    private List<GameObject> m_SettingButtonList;
    /// <summary>
    /// Bars for the rules that passed the filters in CreateBar, in master data order. The first one
    /// is selected after each rebuild.
    /// </summary>
    private List<PvRoomBar> m_RuleBarList;
    /// <summary>
    /// Currently highlighted bar. Its BarNo is the rule id read by CreateSettingButton and
    /// GetRoomSetting, and it is null when no rule matched.
    /// </summary>
    private PvRoomBar m_NowSelectBar;

    /// <summary>
    /// Gate for OnBackKey. ClickCreate clears it while a request is in progress and sets it again
    /// on every exit path.
    /// </summary>
    private bool m_isBackKey;

    /// <summary>
    /// Maps each displayed field name to its map number and is rebuilt in CreateSetting. When two
    /// maps share a name, only the first number is stored, so that name always resolves to the
    /// first map.
    /// </summary>
    private CompactDictionary<string, int> m_mapTable; //名前とmapNoの対応

    /// <summary>
    /// Team type chosen in the popup. It starts at SEACH_ALL and is compared as a byte against each
    /// rule's teamType in CreateBar.
    /// </summary>
    private PvRuleElement.TeamType m_selectTeamType;

    /// <summary>
    /// Set by Init. When true, each numeric popup is reduced to its single largest value and no
    /// level-limit widget is created.
    /// </summary>
    private bool m_CountMode;

    /// <summary>
    /// Value gathered by GetRoomSetting and passed field by field to the server request. startTime
    /// and limitTime hold seconds after the minute values are multiplied by 60.
    /// </summary>
    public struct RoomSettings
    {
        public int master_id;
        public string roomName;
        public int mapNo;
        public FieldVsRule rule;
        public int maxPerson;
        public int limitTime;
        public int killNum;
        public bool isJoin;
        public int startTime;
        public bool isPassWord;
        public string passWord;
        public bool isLimitLevel;
        public int limitLowLevel;
        public int limitHighLevel;
        public bool isWatch;
        public PvRuleElement.TeamType teamType;
        public bool countMode;
        public int limitLowReincarnation;
        public int limitHighReincarnation;
    }

    /// <summary>
    /// Member count for the selected team type. It returns the manager's party or guild count for
    /// those types, and the value 9999 for any other type.
    /// </summary>
    private int MemberCnt
    {
        get
        {
            var manager = PvRoomWindowManager.inst;
            int count = 9999;
            if (m_selectTeamType == PvRuleElement.TeamType.PARTY)
            {
                count = manager.PartyMemberCnt;
            }
            else if (m_selectTeamType == PvRuleElement.TeamType.GUILD)
            {
                count = manager.GuildMemberCnt;
            }
            return count;
        }
    }


    /// <summary>
    /// Sets up empty lists, the input blocker, the map table and the default team type, then wires
    /// bar clicks and creates focus. It runs before Init, which relies on m_FocusCom existing.
    /// </summary>
    protected override void Awake()
    {
        base.Awake();

        m_RuleBarList = new List<PvRoomBar>();
        m_SettingButtonList = new List<GameObject>();

        // Keeps the collider's x and y centre, pushes it to z -500 and sizes it to the current
        // screen in pixels. It then stays off until a create request starts.
        m_ScreenCollider.center = new Vector3(m_ScreenCollider.center.x, m_ScreenCollider.center.y, -500.0f);
        m_ScreenCollider.size = new Vector3(Screen.width, Screen.height, 1.0f);
        m_ScreenCollider.enabled = false;

        m_isBackKey = true;

        m_mapTable = new CompactDictionary<string, int>();

        m_selectTeamType = PvRuleElement.TeamType.SEACH_ALL;

        // Clicks on bars in the left panel route into PushBar, which changes the selection and
        // rebuilds the settings.
        m_RuleBarPanel.BarClickFunc = (GameObject obj) =>
        {
            PushBar(obj);
        };

        // Focus is first created while both lists are still empty. CreateSettingButton later
        // replaces its parts through m_FocusCom.SetParts.
        SetFocus();
    }

    /// <summary>
    /// Fills the labels and the team-type popup from the manager's indexed text dictionary. The
    /// popup always holds entry 44, and adds entries 45 and 46 only when the manager allows party
    /// or guild choice.
    /// </summary>
    private void SetText()
    {
        var manager = PvRoomWindowManager.inst;
        m_LeftTitleLabel.text = manager.m_TextDict[28];
        m_RightTitleLabel.text = manager.m_TextDict[29];
        m_CreateButtonLabel.text = manager.m_TextDict[30];
        m_BackButtonLabel.text = manager.m_TextDict[99];

        m_TeamTypeLabel.text = manager.m_TextDict[43];
        m_TeamTypePopup.items.Clear();
        m_TeamTypePopup.items.Add(manager.m_TextDict[44]);
        if (manager.isChooseableParty)
            m_TeamTypePopup.items.Add(manager.m_TextDict[45]);
        if (manager.isChooseableGuild)
            m_TeamTypePopup.items.Add(manager.m_TextDict[46]);
        // The selection starts at the entry that OnSelectionChange_TeamType maps to SEACH_ALL,
        // matching the initial m_selectTeamType.
        m_TeamTypePopup.selection = manager.m_TextDict[44];
        // When only the default entry is present, the team-type button's collider and sprite are
        // turned off, so the popup cannot be opened.
        var isChooseable = 1 < m_TeamTypePopup.items.Count;
        m_TeamTypeButtonCollider.enabled = isChooseable;
        m_TeamTypeButtonSprite.enabled = isChooseable;
    }

    private void Start()
    {
        SetText();
    }

    /// <summary>
    /// Stores the count-mode flag and builds the rule bars only when none exist yet. On later calls
    /// the bars and the selection are kept, but the setting widgets are rebuilt so they reflect the
    /// new mode.
    /// </summary>
    public void Init(bool _countMode)
    {
        m_CountMode = _countMode;
        if (m_RuleBarList.Count == 0)
            CreateBar();
        CreateSettingButton();

    }

    /// <summary>
    /// Runs the click as a coroutine so the create flow can wait on server calls and dialogs. The
    /// clicked object's name picks the action, and other names do nothing.
    /// </summary>
    public override void OnChildClick(GameObject component)
    {
        StartCoroutine(ClickTask(component));
    }

    /// <summary>
    /// CancelButton returns to the search window at once. CreateButton waits for the whole
    /// ClickCreate flow to finish.
    /// </summary>
    private IEnumerator ClickTask(GameObject component)
    {
        switch (component.name)
        {
            case "CancelButton":
                PvRoomWindowManager.inst.OpenSearchWindow();
                break;

            case "CreateButton":
                yield return ClickCreate();
                break;
        }
    }

    /// <summary>
    /// The back key returns to the search window unless ClickCreate has blocked it.
    /// </summary>
    public override void OnBackKey()
    {
        if (m_isBackKey)
        {
            PvRoomWindowManager.inst.OpenSearchWindow();
        }
    }

    /// <summary>
    /// Turns the popup's selected text back into a team type by comparing it with the same
    /// dictionary entries that SetText added. Text that matches none of them gives SEACH_ALL.
    /// </summary>
    private void OnSelectionChange_TeamType()
    {
        var manager = PvRoomWindowManager.inst;
        PvRuleElement.TeamType teamType = PvRuleElement.TeamType.SEACH_ALL;
        if (m_TeamTypePopup.selection == manager.m_TextDict[44])
        {
            teamType = PvRuleElement.TeamType.SEACH_ALL;
        }
        else if (m_TeamTypePopup.selection == manager.m_TextDict[45])
        {
            teamType = PvRuleElement.TeamType.PARTY;
        }
        else if (m_TeamTypePopup.selection == manager.m_TextDict[46])
        {
            teamType = PvRuleElement.TeamType.GUILD;
        }
        // Rule bars are rebuilt only when the type actually changes, so picking the current entry
        // again keeps the selection and any values already entered.
        if (m_selectTeamType != teamType)
        {
            m_selectTeamType = teamType;
            CreateBar();
        }
    }

    /// <summary>
    /// Rebuilds the left rule list, selects the first bar and then rebuilds the settings for it.
    /// </summary>
    private void CreateBar()
    {
        DestroyRuleBar();
        PvRuleData ruleData = GlobalResources.instance.pvRuleData;
        var shopNo = PvRoomWindowManager.inst.NPCShopNo;
        var isEventPvP = PvRoomWindowManager.inst.IsEventPvP;
        var memberCnt = MemberCnt;
        for (int i = 0; i < ruleData.element_count; i++)
        {
            // During event PvP, rules with shopNo 0 are skipped. The later check then keeps only
            // rules whose shopNo equals NPCShopNo. Example: with NPCShopNo 3, rules with shopNo 0
            // and 3 appear normally, but only shopNo 3 appears during an event.
            if (isEventPvP && ruleData.elements[i].shopNo == 0)
                continue;
            if (!ruleData.elements[i].isPermitLocale())
                continue;

            // The team type must match exactly, so SEACH_ALL rules appear only while the popup is
            // on its default entry.
            if ((byte)m_selectTeamType == ruleData.elements[i].teamType)
            {
                if (ruleData.elements[i].shopNo == 0 || shopNo == ruleData.elements[i].shopNo)
                {
                    PvRoomBar bar =
                        CommonApiBase.CreateUi(GameConstants.UI_ROOT_PATH, "ui/PvRoomCreate/PvRoomBar", true).GetComponent<PvRoomBar>();

                    bar.Label.text = ruleData.elements[i].jpName;
                    bar.BarNo = ruleData.elements[i].id;
                    m_RuleBarPanel.AddBar(bar.gameObject);

                    // After AddBar places the bar, its local z is set to -1.
                    bar.transform.SetLocalPosZ(-1f);

                    m_RuleBarList.Add(bar);
                }
            }
        }
        m_RuleBarPanel.ScrollReset();

        if (m_RuleBarList.Count > 0)
        {
            // The first bar becomes selected and its description is shown. With no bars, the
            // selection is cleared, so CreateSettingButton builds no settings.
            m_NowSelectBar = m_RuleBarList[0];
            m_NowSelectBar.ColorChange(PvRoomBar.BarColor.SELECT);

            m_RuleDescPanel.DescText = GlobalResources.instance.pvRuleData.find(m_NowSelectBar.BarNo).jpDesc;
        }
        else
        {
            m_NowSelectBar = null;

            m_RuleDescPanel.DescText = string.Empty;
        }

        CreateSettingButton();
    }

    /// <summary>
    /// Tears down every setting widget and builds a new set for the selected rule, if there is one.
    /// It then hands the fresh focus list to m_FocusCom, which must already exist.
    /// </summary>
    private void CreateSettingButton()
    {
        //セッティングリストのオブジェクトを全て削除する
        DestroyAllButton();

        if (m_NowSelectBar != null)
        {
            PvRoomBar bar = m_NowSelectBar.GetComponent<PvRoomBar>();
            CreateSetting(bar.BarNo);
        }

        // The focus list is taken from BarRoot's children, and DestroyAllButton has detached the
        // old widgets, so only the new ones are included.
        m_FocusCom.SetParts(GetFocusObjList());
    }

    /// <summary>
    /// Builds the setting widgets in a fixed top-to-bottom order. Each helper parents its widget
    /// under the right panel's BarRoot and adds it to m_SettingButtonList.
    /// </summary>
    private void CreateSetting(int id)
    {
        var manager = PvRoomWindowManager.inst;
        //マップ選択
        PvRuleElement rule = GlobalResources.instance.pvRuleData.find(id);
        // Set when any listed map's field rule is a ranking rule. The flag then hides the
        // room-name and password inputs, fixes the start delay, and locks the level limit and the
        // watch toggle.
        bool isGvGOrGvGRanking = false;
        var mapName_list = new List<string>();
        m_mapTable.Clear();
        for (int i = 0; i < rule.mapList.Count; i++)
        {
            // Zero entries in the rule's map list are skipped, as are map numbers with no field
            // record.
            if (rule.mapList[i] == 0)
                continue;

            FieldElement field = GlobalResources.instance.fieldData.find(rule.mapList[i]);
            if (field != null)
            {
                string name = string.Format("{0}", field.field_jname);
                mapName_list.Add(name);

                // A repeated name is still added to the popup, but the table keeps the first map
                // number for it.
                if (!m_mapTable.ContainsKey(name))
                {
                    m_mapTable.Add(name, rule.mapList[i]);
                }

                isGvGOrGvGRanking |= (field.field_rule.IsRankingRule());
            }
        }

        //マッチ名前
        if (!isGvGOrGvGRanking && !rule.isNotEditRoomName)
        {
            CreateInputObject();
        }

        // The map popup is created only if at least one map resolved. GetRoomSetting takes both
        // mapNo and the field rule from it.
        if (mapName_list.Count != 0)
        {
            CreatePopupSet(manager.m_TextDict[42], mapName_list).name = MAP_SELECT;
        }

        if (rule.id == GVG_RULE_ID || rule.id == GVG_RANKING_RULE_ID)
        {
            // For the two fixed GvG rules, a static row shows 200 with the same suffix used for
            // head counts. It is named GvgPersonNum, so neither GetRoomSetting nor the focus list
            // reads it.
            CreateLabel(manager.m_TextDict[31], string.Format("{0}{1}", 200, manager.m_TextDict[38]));
        }

        //人数制限
        mapName_list.Clear();
        // maxNum tracks the largest nonzero entry, and in count mode the list is replaced by that
        // one entry. Example: personNumList {4, 0, 8, 2} offers 4, 8 and 2, but only 8 in count
        // mode.
        var maxNum = -1;
        for (int i = 0; i < rule.personNumList.Count; i++)
        {
            if (rule.personNumList[i] != 0)
            {
                mapName_list.Add(string.Format("{0}{1}", rule.personNumList[i].ToString(), manager.m_TextDict[38]));
                maxNum = Mathf.Max(maxNum, rule.personNumList[i]);
            }
        }
        if (m_CountMode && maxNum > 0)
        {
            mapName_list.Clear();
            mapName_list.Add(string.Format("{0}{1}", maxNum.ToString(), manager.m_TextDict[38]));
        }
        if (mapName_list.Count != 0)
        {
            // Both branches name the popup PERSON_NUM, so GetRoomSetting reads it the same way.
            // Only the title text differs.
            if (rule.id != GVG_RULE_ID && rule.id != GVG_RANKING_RULE_ID)
                CreatePopupSet(manager.m_TextDict[31], mapName_list).name = PERSON_NUM;
            else
                CreatePopupSet(manager.m_TextDict[35], mapName_list).name = PERSON_NUM;
        }

        //時間制限
        mapName_list.Clear();
        maxNum = -1;
        for (int i = 0; i < rule.limitTimeList.Count; i++)
        {
            if (rule.limitTimeList[i] != 0)
            {
                // The minute value gets suffix entry 37. GetRoomSetting strips that suffix, parses
                // the number and multiplies it by 60.
                mapName_list.Add(string.Format("{0}{1}", rule.limitTimeList[i].ToString(), manager.m_TextDict[37]));
                maxNum = Mathf.Max(maxNum, rule.limitTimeList[i]);
            }
        }
        if (m_CountMode && maxNum > 0)
        {
            mapName_list.Clear();
            mapName_list.Add(string.Format("{0}{1}", maxNum.ToString(), manager.m_TextDict[37]));
        }
        if (mapName_list.Count != 0)
        {
            CreatePopupSet(manager.m_TextDict[40], mapName_list).name = LIMIT_TIME;
        }

        //キル数設定
        mapName_list.Clear();
        maxNum = -1;
        for (int i = 0; i < rule.killNumList.Count; i++)
        {
            if (rule.killNumList[i] != 0)
            {
                // Values of 255 or more are shown as '∞', which GetRoomSetting turns into
                // INFINITY_KILL_NUM. Example: {10, 300} offers 10 and ∞, and only ∞ in count mode.
                var numStr = rule.killNumList[i] >= 255 ? "∞" : rule.killNumList[i].ToString();
                mapName_list.Add(string.Format("{0}{1}", numStr, manager.m_TextDict[36]));
                maxNum = Mathf.Max(maxNum, rule.killNumList[i]);
            }
        }
        if (m_CountMode && maxNum > 0)
        {
            var numStr = maxNum >= 255 ? "∞" : maxNum.ToString();
            mapName_list.Clear();
            mapName_list.Add(string.Format("{0}{1}", numStr, manager.m_TextDict[36]));
        }
        if (mapName_list.Count != 0)
        {
            CreatePopupSet(manager.m_TextDict[39], mapName_list).name = KILL_NUM;
        }

        //開始時間
        var startTimeList = new List<string>();

        // Editable rules offer every StartWaitMinutesAry value. Fixed or ranking rules get one
        // choice from the first value of the PV_RANKING_RULE_WAIT_TIME constant, or 5 when that
        // constant is missing, and int.Parse throws if that value is not a whole number.
        if (!isGvGOrGvGRanking && !rule.isNotEditPlayTime)
        {
            foreach (var i in StartWaitMinutesAry)
            {
                startTimeList.Add(string.Format("{0}{1}", i, manager.m_TextDict[41]));
            }
        }
        else
        {
            var pvWaitTimeConst = GlobalResources.instance.constData.Find(GameConstants.PV_RANKING_RULE_WAIT_TIME);
            int pvWaitTime = (pvWaitTimeConst != null) ? int.Parse(pvWaitTimeConst.value[0]) : 5;
            startTimeList.Add(string.Format("{0}{1}", pvWaitTime, manager.m_TextDict[41]));
        }
        // This popup is created for every rule, so GetRoomSetting always finds START_TIME.
        CreatePopupSet(manager.m_TextDict[34], startTimeList).name = START_TIME;

        //パスワード設定
        if (!isGvGOrGvGRanking && !rule.isNotEditPassword)
        {
            CreatePassword();
        }

        //レベル制限
        if (!m_CountMode)
        {
            // In count mode no level widget is made, so GetRoomSetting keeps the default low level
            // and the maximum level from the reincarnation cap.
            CreateLvLimit(isGvGOrGvGRanking || rule.isNotEditLevel); //固定ルールのときはレベル制限を編集できないようにする
        }

        //観戦
        if (rule.isWatch != 0)
        {
            // The watch toggle defaults to on and is created only when rule.isWatch is nonzero.
            // Without it, isWatch stays false.
            CreateToggleButton(WATCH_FLAG, StringTable.GetStringTable(StringTable.TableData.PVROOM_WATCH_TITLE), StringTable.GetStringTable(StringTable.TableData.PVROOM_WATCH_ON), StringTable.GetStringTable(StringTable.TableData.PVROOM_WATCH_OFF), true, isGvGOrGvGRanking);
        }

        // Resets the right panel's scroll after the widgets are rebuilt.
        m_RightScrollPanel.ScrollReset(false);
    }

    /// <summary>
    /// Room-name input. Its local z is set to -1 like every other setting widget, and its title
    /// comes from the string table.
    /// </summary>
    private void CreateInputObject()
    {
        GameObject obj = null;
        obj = CommonApiBase.CreateUi(GameConstants.UI_ROOT_PATH, "ui/PvRoomCreate/PvRoomCreateInput", true);
        obj.transform.parent = m_RightScrollPanel.BarRoot.transform;
        obj.transform.localPosition = new Vector3(obj.transform.localPosition.x, obj.transform.localPosition.y, -1f);
        obj.name = ROOM_NAME;
        m_SettingButtonList.Add(obj);
        PvRoomCreateInput ctrl = obj.GetComponent<PvRoomCreateInput>();
        ctrl.TitleLabel = StringTable.GetStringTable(StringTable.TableData.PVROOM_ROOM_NAME_TITLE);
    }

    /// <summary>
    /// Password widget. GetRoomSetting reads its check box and input label.
    /// </summary>
    private void CreatePassword()
    {
        GameObject obj = null;
        obj = CommonApiBase.CreateUi(GameConstants.UI_ROOT_PATH, "ui/PvRoomCreate/PvRoomCreatePassWord", true);
        obj.transform.parent = m_RightScrollPanel.BarRoot.transform;
        obj.transform.localPosition = new Vector3(obj.transform.localPosition.x, obj.transform.localPosition.y, -1f);
        obj.name = PASSWORD;
        m_SettingButtonList.Add(obj);
    }

    /// <summary>
    /// The widget is created even when disableUI is true. Its inputs are only locked, so
    /// GetRoomSetting still reads m_lowLv and m_HighLv from it.
    /// </summary>
    private void CreateLvLimit(bool disableUI)
    {
        GameObject obj = null;
        obj = CommonApiBase.CreateUi(GameConstants.UI_ROOT_PATH, "ui/PvRoomCreate/PvRoomCreateLimitLevel", true);
        obj.transform.parent = m_RightScrollPanel.BarRoot.transform;
        obj.transform.localPosition = new Vector3(obj.transform.localPosition.x, obj.transform.localPosition.y, -1f);
        obj.name = LIMIT_LV;
        m_SettingButtonList.Add(obj);

        if (disableUI)
        {
            PvRoomCreateLimitLevel ctrl = obj.GetComponent<PvRoomCreateLimitLevel>();
            if (ctrl != null)
                ctrl.DisableInputUI();
        }
    }

    //フラグスイッチの作成
    private void CreateToggleButton(string obj_name, string name, string label_on, string label_off, bool default_flag, bool isRankingRule)
    {
        // If the prefab cannot be created, the method returns before anything is parented or added
        // to the list.
        GameObject obj = null;
        obj = CommonApiBase.CreateUi(GameConstants.UI_ROOT_PATH, "ui/PvRoomCreate/PvRoomCreateFlagSwitch", true);
        if (obj == null) return;
        obj.transform.parent = m_RightScrollPanel.BarRoot.transform;
        obj.transform.localPosition = new Vector3(obj.transform.localPosition.x, obj.transform.localPosition.y, -1f);
        obj.name = WATCH_FLAG;

        //ボタンの状態を設定
        PvRoomCreateFlagSwitch iSwitch = obj.GetComponent<PvRoomCreateFlagSwitch>();
        if (iSwitch != null)
        {
            iSwitch.Setting(name, label_on, label_off, default_flag);
        }

        m_SettingButtonList.Add(obj);

        // Ranking rules lock the switch after its default has been applied, so the default is what
        // gets sent.
        if (isRankingRule && iSwitch != null)
        {
            iSwitch.DisableInputUI();
        }
    }

    //ポップリスト設定の作成
    private GameObject CreatePopupSet(string name, List<string> items)
    {
        // items must not be empty, because items[0] becomes both the selection and the label text.
        GameObject obj = null;
        PvRoomCreatePopUpSet ctrl = null;

        obj = CommonApiBase.CreateUi(GameConstants.UI_ROOT_PATH, "ui/PvRoomCreate/PvRoomCreatePopupSet", true);
        obj.transform.parent = m_RightScrollPanel.BarRoot.transform;
        obj.transform.localPosition = new Vector3(obj.transform.localPosition.x, obj.transform.localPosition.y, -1f);
        ctrl = obj.GetComponent<PvRoomCreatePopUpSet>();
        ctrl.m_NameLabel.text = name;

        // The list is copied because CreateSetting reuses and clears the same list for the next
        // popup.
        ctrl.m_PopUpList.items = new List<string>(items);
        ctrl.m_PopUpList.selection = items[0];
        ctrl.m_PopUpList.textLabel.text = items[0];

        m_SettingButtonList.Add(obj);

        //選択肢が１つ以下なら選べないようにする
        if (items.Count <= 1)
        {
            Color col = ctrl.m_BackGroundSprite.color;
            col.a = 0;
            ctrl.m_BackGroundSprite.color = col;
            if (ctrl.m_PopUpList.gameObject.GetComponent<Collider>() != null)
            {
                ctrl.m_PopUpList.gameObject.GetComponent<Collider>().enabled = false;
            }
        }

        return obj;
    }

    /// <summary>
    /// Adds a plain two-label row under BarRoot. The name sits at x -150 and the value at x 100,
    /// both scaled to 24.
    /// </summary>
    private GameObject CreateLabel(string name, string item)
    {
        GameObject obj = null;

        //BarRootにGvgPersonNumGameObject追加する
        obj = NGUITools.AddChild(m_RightScrollPanel.BarRoot.gameObject, new GameObject("GvgPersonNum"));
        obj.transform.localPosition = new Vector3(obj.transform.localPosition.x, obj.transform.localPosition.y, -1f);

            UILabel nameLabel = UIUtil.CreateTextLabel(obj);
            nameLabel.transform.localScale = new Vector3(24f, 24f, 1f);
            nameLabel.transform.localPosition = new Vector3(-150, 0, -1f);
            nameLabel.text = name;

            UILabel itemLabel = UIUtil.CreateTextLabel(obj);
            itemLabel.transform.localScale = new Vector3(24f, 24f, 1f);
            itemLabel.transform.localPosition = new Vector3(100, 0, -1f);
            itemLabel.text = item;

        // The row is tracked so DestroyAllButton removes it on the next rebuild.
        m_SettingButtonList.Add(obj);
        return obj;
    }

    /// <summary>
    /// Each widget is detached before Destroy because Unity destroys it only at the end of the
    /// frame. Without the detach, GetFocusObjList would still see the old widgets among BarRoot's
    /// children.
    /// </summary>
    private void DestroyAllButton()
    {
        foreach (var i in m_SettingButtonList)
        {
            i.transform.parent = null;
            GameObject.Destroy(i);
        }
        m_SettingButtonList.Clear();
    }

    private void DestroyRuleBar()
    {
        // Destroys the bar objects through the panel, then forgets the references.
        m_RuleBarPanel.AllBarDestroy();
        m_RuleBarList.Clear();
    }

    /// <summary>
    /// Moves the highlight to the clicked bar, shows its description and rebuilds the settings for
    /// its rule.
    /// </summary>
    private void PushBar(GameObject barObj)
    {
        PvRoomBar bar = barObj.GetComponent<PvRoomBar>();

        // Clicking the bar that is already selected returns early, so values the player entered
        // are not wiped.
        if (m_NowSelectBar == bar)
        { //同じの押した場合は何もしない
            return;
        }

        m_NowSelectBar.ColorChange(PvRoomBar.BarColor.NORMAL);
        bar.ColorChange(PvRoomBar.BarColor.SELECT);
        m_NowSelectBar = bar;

        m_RuleDescPanel.DescText = GlobalResources.instance.pvRuleData.find(bar.BarNo).jpDesc;

        CreateSettingButton();
    }

    /// <summary>
    /// Starts from defaults: empty password and name, watch off, and a level range from the rule
    /// default up to the maximum level for the reincarnation cap. It then overwrites each field
    /// whose named widget exists.
    /// </summary>
    public RoomSettings GetRoomSetting()
    {
        var manager = PvRoomWindowManager.inst;
        PvRuleElement rule = GlobalResources.instance.pvRuleData.find(m_NowSelectBar.BarNo);

        RoomSettings setting = new RoomSettings();
        setting.master_id = rule.id;
        setting.passWord = string.Empty;
        setting.isWatch = false;
        setting.teamType = m_selectTeamType;
        setting.limitLowLevel = PvRuleElement.DEFAULT_LOW_LIMIT_LEVEL;
        setting.limitHighLevel = ReincarnationUtilBase.GetMaxLevelFromReinCountMax();
        setting.countMode = m_CountMode;
        setting.roomName = string.Empty;

        for (int i = 0; i < m_SettingButtonList.Count; i++)
        {
            switch (m_SettingButtonList[i].name)
            {
                case ROOM_NAME:
                    PvRoomCreateInput input = m_SettingButtonList[i].GetComponent<PvRoomCreateInput>();
                    // An empty input falls back to the default-name format filled in with the
                    // player's name.
                    setting.roomName = !string.IsNullOrEmpty(input.LabelInput.text) ? input.LabelInput.text : string.Format(StringTable.GetStringTable(StringTable.TableData.PVROOM_DEFAULT_ROOM_NAME), PlayerController.inst.fieldPlayer.playerName);
                    break;

                case MAP_SELECT:
                    PvRoomCreatePopUpSet map_obj = m_SettingButtonList[i].GetComponent<PvRoomCreatePopUpSet>();
                    string mapName = map_obj.m_PopUpList.selection;
                    // The table built in CreateSetting turns the shown name back into a map
                    // number, and the field rule is taken from that map's record.
                    setting.mapNo = m_mapTable[mapName];
                    setting.rule = GlobalResources.instance.fieldData.find(setting.mapNo).field_rule;
                    break;

                case START_TIME:
                    PvRoomCreatePopUpSet set_obj = m_SettingButtonList[i].GetComponent<PvRoomCreatePopUpSet>();
                    string set_str = set_obj.m_PopUpList.selection;
                    // Strips the suffix added in CreateSetting and parses the rest. Example: a
                    // choice of 5 gives 5, stored as 300 seconds.
                    set_str = set_str.Replace(manager.m_TextDict[41], string.Empty);
                    setting.startTime = int.Parse(set_str);
                    setting.startTime *= 60;
                    break;
                
                case PERSON_NUM:
                    PvRoomCreatePopUpSet person_obj = m_SettingButtonList[i].GetComponent<PvRoomCreatePopUpSet>();
                    string person_str = person_obj.m_PopUpList.selection;
                    person_str = person_str.Replace(manager.m_TextDict[38], string.Empty);
                    setting.maxPerson = int.Parse(person_str);
                    break;
                case KILL_NUM:
                    PvRoomCreatePopUpSet skill_obj = m_SettingButtonList[i].GetComponent<PvRoomCreatePopUpSet>();
                    string skill_str = skill_obj.m_PopUpList.selection;
                    skill_str = skill_str.Replace(manager.m_TextDict[36], string.Empty);
                    // '∞' is replaced before parsing, so any choice of 255 or more is sent as
                    // 1000000.
                    if (skill_str == "∞")
                    {
                        skill_str = INFINITY_KILL_NUM.ToString();
                    }
                    setting.killNum = int.Parse(skill_str);
                    break;
                case LIMIT_TIME:
                    PvRoomCreatePopUpSet time_obj = m_SettingButtonList[i].GetComponent<PvRoomCreatePopUpSet>();
                    string time_str = time_obj.m_PopUpList.selection;
                    time_str = time_str.Replace(manager.m_TextDict[37], string.Empty);
                    setting.limitTime = int.Parse(time_str);
                    setting.limitTime *= 60;
                    break;
                case PASSWORD:
                    PvRoomCreatePassWord pass_ctrl = m_SettingButtonList[i].GetComponent<PvRoomCreatePassWord>();
                    // The password is used only when its check box is ticked. Otherwise it stays
                    // empty.
                    if (pass_ctrl.m_PasswordCheck.isChecked)
                    {
                        setting.passWord = pass_ctrl.m_PasswordInput.label.text;
                    }
                    break;

              case LIMIT_LV:
                    PvRoomCreateLimitLevel lv_ctrl = m_SettingButtonList[i].GetComponent<PvRoomCreateLimitLevel>();
                    setting.limitLowLevel = lv_ctrl.m_lowLv;
                    setting.limitHighLevel = lv_ctrl.m_HighLv;
                    break;

                case LIMIT_RECINCARNATION:
                    PvRoomCreateLimitLevel reincarnation_ctrl = m_SettingButtonList[i].GetComponent<PvRoomCreateLimitLevel>();
                    setting.limitLowReincarnation = reincarnation_ctrl.m_lowLv;
                    setting.limitHighReincarnation = reincarnation_ctrl.m_HighLv;
                    break;

                case WATCH_FLAG:
                    PvRoomCreateFlagSwitch flg_ctrl = m_SettingButtonList[i].GetComponent<PvRoomCreateFlagSwitch>();
                    setting.isWatch = flg_ctrl.Enable;
                    break;

                default:
                    break;
            }
        }

        // Ranking rules never carry a room name, even when one was typed.
        if (setting.rule.IsRankingRule())
        {
            //ランキングルールでは部屋名を付けない
            setting.roomName = string.Empty;
        }

        return setting;
    }

    /// <summary>
    /// Blocks the back key and screen input, reads the settings and runs the server request. Both
    /// blocks are lifted again on every path before the coroutine ends.
    /// </summary>
    private IEnumerator ClickCreate()
    {
        m_isBackKey = false;
        var manager = PvRoomWindowManager.inst;

        m_ScreenCollider.enabled = true;

        RoomSettings settings = GetRoomSetting();

        // GvG rules need a guild. With an empty guild name, an OK dialog is shown and the flow
        // ends without a server call.
        if (settings.rule.IsGvG() && PlayerController.inst.guildName == string.Empty)
        {
            Vector3 pos = new Vector3(0, 0, -580f);
            yield return GuildManager.CreateOkWindowTask(manager.m_TextDict[52], manager.m_TextDict[53], pos);
            m_ScreenCollider.enabled = false;
            m_isBackKey = true;
            yield break;
        }

        // result stays GAMEAPIRESULT_OK unless the callback assigns another value.
        ServerApiResult result = ServerApiResult.GAMEAPIRESULT_OK;
        // The reincarnation range is sent as 0 up to the current maximum count rather than taken
        // from settings.
        yield return CommonApi.PvpMakeRoomStart(
            (obj) => { result = obj; },
            settings.mapNo, settings.maxPerson, settings.limitTime, settings.startTime, string.Empty, settings.passWord,
            settings.rule, settings.killNum, settings.master_id, settings.limitLowLevel, settings.limitHighLevel,
            settings.isWatch, settings.teamType, settings.countMode, 0, ReincarnationUtilBase.GetReincarnationCountMax(), settings.roomName);

        if (result == ServerApiResult.GAMEAPIRESULT_OK)
        {
            //成功したらレスポンスを引っ張ってルームIDを取る。
            long room = 0;
            int waitTime = 0; //待機時間
            // Lists rooms to get the reserved room uid, then searches infoS for that uid to read
            // its wait seconds. If the uid is not found, waitTime stays 0.
            yield return CommonApi.PvpListRoomStart((PvpListRoomResponsePacket res) =>
                {
                    room = res.reserve_map_uid;
                    var index = System.Array.FindIndex(res.infoS, (item) => { return item.room_uid == room; });
                    if (index >= 0)
                    {
                        waitTime = res.infoS[index].waitTime_sec;
                    }
                }, 0, PvRuleElement.TeamType.SEACH_ALL, settings.countMode);
            //残り時間表示の生成
            PvRoomWindowManager.inst.TimeManagerCreate(waitTime, room);

            // Modal yes/no dialog. The loop polls each frame until the dialog deactivates itself,
            // then m_result is read before the object is destroyed.
            GameObject YNWindow = CommonApiBase.CreateUi(GameConstants.UI_ROOT_PATH, "ui/JobWindow/YesNoWindow");
            var YNCom = YNWindow.AddComponent<YesNoWindow>();
            YNCom.SetModal();
            YNCom.SetText(manager.m_TextDict[50], manager.m_TextDict[51]);
            YNCom.SetButtonText(manager.m_TextDict[101], manager.m_TextDict[102]);
            while (YNWindow.activeSelf)
            {
                yield return null;
            }

            bool isResult = YNCom.m_result;
            GameObject.Destroy(YNWindow);
            // Yes records the current channel field as the last entered field and enters the new
            // room. Either answer closes the whole room window.
            if (isResult)
            {
                NetManager.inst.LastEnteredFieldNo = NetManager.inst.channelFieldNo;
                CommonApi.PvpEnterMap(room);
            }
            PvRoomWindowManager.inst.Close();

            m_ScreenCollider.enabled = false;

            m_isBackKey = true;
            yield break;
        }
        else if (result == ServerApiResult.RoomCreateAlreadyMaxHaveRoom)
        {	//同時に持てるルーム上限を超えての発行
            // The server refused because the player already holds the most rooms allowed. An error
            // dialog is shown, and the window closes after it is dismissed.
            GameObject OKWindowObj = CommonApiBase.CreateUi(GameConstants.UI_ROOT_PATH, "ui/PlayerTower/EditTowerMember/OKWindow");
            var OKCom = OKWindowObj.AddComponent<OKWindow>();
            OKCom.SetModal();
            OKCom.SetText(StringTable.GetStringTable(StringTable.TableData.ERROR_TITLE), StringTable.GetStringTable(StringTable.TableData.ROOM_MAX_HAVE_ERROR));

            while (OKWindowObj.activeSelf)
            {
                yield return null;
            }
            GameObject.Destroy(OKWindowObj);
            PvRoomWindowManager.inst.Close();
        }
        else
        {
            // Any other server result shows a generic failure dialog and then closes the window.
            GameObject OKWindowObj = CommonApiBase.CreateUi(GameConstants.UI_ROOT_PATH, "ui/PlayerTower/EditTowerMember/OKWindow");
            var OKCom = OKWindowObj.AddComponent<OKWindow>();
            OKCom.SetModal();
            OKCom.SetText(manager.m_TextDict[52], manager.m_TextDict[54]);
            while (OKWindowObj.activeSelf)
            {
                yield return null;
            }

            GameObject.Destroy(OKWindowObj);


            PvRoomWindowManager.inst.Close();
        }
        // Restores input for the two failure branches. The success branch does the same before its
        // own yield break.
        m_isBackKey = true;
        m_ScreenCollider.enabled = false;
        yield break;
    }

    // 選択状態にできるオブジェクトのリストを取得する
    private List<GameObject> GetFocusObjList()
    {
        var objList = new List<GameObject>();

        objList.Add(m_TeamTypePopup.gameObject);
        foreach (var bar in m_RuleBarList)
        {
            objList.Add(bar.gameObject);
        }
        objList.AddRange(m_RuleDescPanel.GetFocusObjList());
        // The button objects are the parents of their labels.
        objList.Add(m_CreateButtonLabel.transform.parent.gameObject);
        objList.Add(m_BackButtonLabel.transform.parent.gameObject);

        var settingList = new List<GameObject>();
        // BarRoot's children are read instead of m_SettingButtonList, so the order follows the
        // transforms.
        for (int i = 0; i < m_RightScrollPanel.BarRoot.transform.childCount; i++)
        {
            settingList.Add(m_RightScrollPanel.BarRoot.transform.GetChild(i).gameObject);
        }
        foreach (var obj in settingList)
        {
            switch (obj.name)
            {
                case MAP_SELECT:
                case KILL_NUM:
                case LIMIT_TIME:
                case START_TIME:
                case PERSON_NUM:
                    // transform.Find relies on these child names existing in each prefab. A
                    // missing child makes .gameObject throw.
                    objList.Add(obj.transform.Find("PopupList").gameObject);
                    break;
                case PASSWORD:
                    objList.Add(obj.transform.Find("PassWordCheck").gameObject);
                    objList.Add(obj.transform.Find("PassWordInput").gameObject);
                    break;
                case LIMIT_LV:
                    objList.Add(obj.transform.Find("LowLevelInput").gameObject);
                    objList.Add(obj.transform.Find("HighLevelInput").gameObject);
                    break;
                case LIMIT_RECINCARNATION:
                    objList.Add(obj.transform.Find("LowLevelInput").gameObject);
                    objList.Add(obj.transform.Find("HighLevelInput").gameObject);
                    break;
                case WATCH_FLAG:
                    objList.Add(obj.transform.Find("Button").gameObject);
                    break;
                // Widgets with other names, such as the GvgPersonNum row, get no focus entry.
                default:
                    break;
            }
        }

        return objList;
    }

    //フォーカスをセットする
    private void SetFocus()
    {
        // Creates the panel-wide focus set on this GameObject, starting with whatever
        // GetFocusObjList returns at that moment.
        m_FocusCom = UIFocusableComponent.CreateAndSetFocus(GetFocusObjList().ToArray(), UIFocusableComponent.OperationMode.Default, gameObject);

        // Submit does nothing unless the focused object has a PvPopUpList. For a popup, a nested
        // focus set is built over the children of its open list that have a BoxCollider.
        m_FocusCom.onSubmitKeyAction = (GameObject obj) =>
        {
            if (obj == null)
            {
                return;
            }

            var popUpList = obj.GetComponent<PvPopUpList>();
            if (popUpList == null)
            {
                return;
            }

            var objList = new List<GameObject>();
            Transform popUpListItem = null;

            popUpListItem = popUpList.mChild.transform;
            for (int i = 0; i < popUpListItem.childCount; ++i)
            {
                if (popUpListItem.GetChild(i).gameObject.GetComponent<BoxCollider>() != null)
                {
                    objList.Add(popUpListItem.GetChild(i).gameObject);
                }
            }

            var focusCom = UIFocusableComponent.CreateAndSetFocus(objList.ToArray(), UIFocusableComponent.OperationMode.Default, popUpListItem.gameObject);
            // Submitting inside the nested set sends OnClick to the popup object captured from the
            // outer handler, not to the list item.
            focusCom.onSubmitKeyAction = (GameObject obj2) =>
            {
                if (obj != null)
                {
                    obj.SendMessage("OnClick");
                }
            };
        };
    }

    [SerializeField] private UILabel m_LeftTitleLabel;
    [SerializeField] private UILabel m_RightTitleLabel;
    [SerializeField] private UILabel m_CreateButtonLabel;
    [SerializeField] private UILabel m_BackButtonLabel;

    [SerializeField] private ItemDescPanel m_RuleDescPanel;
    /// <summary>
    /// Left scroll panel for the rule bars. Its BarClickFunc is set in Awake.
    /// </summary>
    [SerializeField] private ScrollBarPanel_lambda m_RuleBarPanel;
    /// <summary>
    /// Right scroll panel whose BarRoot is the parent of every setting widget.
    /// </summary>
    [SerializeField] private ScrollBarPanel m_RightScrollPanel;

    /// <summary>
    /// Created in SetFocus and refreshed by CreateSettingButton through SetParts.
    /// </summary>
    private UIFocusableComponent m_FocusCom;
}
