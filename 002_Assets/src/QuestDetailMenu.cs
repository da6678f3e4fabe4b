/*
 * Drives the quest detail window: for the quest bar the player picked, it shows the quest text and
 * a row of buttons that fits the quest's order state, and it turns each button tap into a dialog,
 * a server request or a map change. InitInfo stores the quest, category, accept info and room,
 * builds the title and detail text, and for guerrilla raid quests waits for a fresh DP status.
 * Only then does it call WindowON, which picks one button group and one detail layout. Taps reach
 * OnChildClick, and OnClickTask dispatches them by object name. Most actions hide this window and
 * the quest list, then show both again when the player backs out or a request fails. Per-quest
 * transfer and return flags live in PlayerPrefs.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class QuestDetailMenu : UiPanelControl
{
    /// <summary>
    /// Set in Awake and cleared in OnDestroy, so other menus can reach the open instance; it is
    /// null whenever no detail window exists.
    /// </summary>
    public static QuestDetailMenu instance { get; private set; }

    /* Color定義 */
    private readonly Color32 ON_BUTTON_COLOR  = new Color32(255, 255, 255, 255);
    /// <summary>
    /// Grey tint that SetButtonEnable gives to a disabled button's sprite and label;
    /// ON_BUTTON_COLOR restores plain white.
    /// </summary>
    private readonly Color32 OFF_BUTTON_COLOR = new Color32(121, 121, 121, 255);

    /// <summary>
    /// Local position for most categories, shifted right so the window sits beside the quest list;
    /// MAP_QUEST_JOIN uses MapJoinPos and centers the window instead.
    /// </summary>
    private readonly Vector3 QuestDetailPos = new Vector3(243.5f, 0, 0);
    private readonly Vector3 MapJoinPos     = new Vector3(0, 0, 0);

    /// <summary>
    /// DpTimeUpdate refetches DP status whenever the remaining full-recovery time in seconds is an
    /// exact multiple of this value.
    /// </summary>
    private readonly float SYNC_TIME = 15.0f;
    /// <summary>
    /// Seconds between join-count refreshes for limited guerrilla raid quests; Update counts
    /// m_JoinUpdateInterval down from this value.
    /// </summary>
    private readonly float JOIN_SYNC_TIME = 10.0f;

    #region members

    /// <summary>
    /// Button group roots; ChangeActiveParent keeps exactly one of these six active.
    /// </summary>
    [Header("Parents")]
    [SerializeField]
    private GameObject m_noOrderObjectParent;
    
    [SerializeField]
    private GameObject m_acceptOrderObjectParent;

    [SerializeField]
    private GameObject m_clearOrderObjectParent;

    [SerializeField]
    private GameObject m_MapQuestObjectParent;

    [SerializeField]
    private GameObject m_WorldQuestObjectParent;

    [SerializeField]
    private GameObject m_guerrillaQuestObjectParent;

    // NoOrder
    [Header("No order")]
    [SerializeField]
    private UILabel m_noOrderCancelLabel;
    [SerializeField]
    private UILabel m_noOrderOKLabel;
    [SerializeField]
    private GameObject m_noOrderOKBtnObj;
    [SerializeField]
    private UISlicedSprite m_noOrderOKBtnSprite;

    // AcceptOrder
    [Header("Accept order")]
    [SerializeField]
    private UILabel m_accOdrCancelLabel;
    [SerializeField]
    private UILabel m_accOdrFinishLabel;
    [SerializeField]
    private UILabel m_accOdrSuspendLabel;
    [SerializeField]
    private UILabel m_accOdrEnterLabel;
    [SerializeField]
    private UILabel m_accOdrDeliverLabel;
    [SerializeField]
    private UILabel m_accOdrOpenQuestLabel;
    [SerializeField]
    private UILabel m_accOdrViewProgressLabel;
    [SerializeField]
    private UILabel m_accOdrQuestTransferLabel;
    [SerializeField]
    private UILabel m_accOdrQuestReturnLabel;
    [SerializeField]
    private UILabel m_accOdrNpcLabel;
    [SerializeField]
    private GameObject m_finishButtonObj;
    [SerializeField]
    private UISlicedSprite m_finishButtonSprite;
    [SerializeField]
    private GameObject m_enterButtonObj;
    [SerializeField]
    private UISlicedSprite m_enterButtonSprite;
    [SerializeField]
    private GameObject m_accDeliverButtonObj;
    [SerializeField]
    private GameObject m_accOdrSuspendButtonObj;
    [SerializeField]
    private GameObject m_accOdrOpenQuestButtonObj;
    [SerializeField]
    private GameObject m_accOdrViewProgressButtonObj;
    [SerializeField]
    private GameObject m_accOdrQuestTransferButtonObj;
    [SerializeField]
    private GameObject m_accOdrQuestReturnButtonObj;
    [SerializeField]
    private GameObject m_accOdrNpcLabelObj;
    [SerializeField]
    private GameObject m_ReportTransferButton;
    [SerializeField]
    private UILabel m_ReportTransferButtonLabel;

    // ClearOrder
    [Header("Clear order")]
    [SerializeField]
    private UILabel m_clrOdrCancelLabel;
 
    // MapQuest
    [Header("Map quest")]
    [SerializeField]
    private UILabel m_mapQuestJoinLabel;
    [SerializeField]
    private UILabel m_mapQuestCancelLabel;

    // WorldQuest
    [Header("World quest")]
    [SerializeField]
    private UILabel m_worldQuestDeliverLabel;
    [SerializeField]
    private UILabel m_worldQuestCancelLabel;
    [SerializeField]
    private UILabel m_worldQuestFinishLabel;
    [SerializeField]
    private GameObject m_wldDeliverButtonObj;
    [SerializeField]
    private GameObject m_wldFinishButtonObj;

    // GuerrillaQuest
    [Header("Guerrilla quest")]
    [SerializeField]
    private UILabel m_guerrillaQuestDpEnterLabel;
    [SerializeField]
    private UILabel m_guerrillaQuestDpRecoverLabel;
    [SerializeField]
    private UILabel m_guerrillaQuestCancelLabel;
    [SerializeField]
    private UILabel m_guerrillaQuestFinishLabel;
    [SerializeField]
    private UILabel m_guerrillaQuestDpInfoLabel;
    [SerializeField]
    private GameObject m_guerrillaEnterButtonObj;
    [SerializeField]
    private UISlicedSprite m_guerrillaEnterButtonSprite;
    [SerializeField]
    private GameObject m_guerrillaDpRecoverButtonObj;
    [SerializeField]
    private UISlicedSprite m_guerrillaDpRecoverButtonSprite;
    [SerializeField]
    private GameObject m_guerrillaFinishButtonObj;
    [SerializeField]
    private UISlicedSprite m_guerrillaFinishButtonSprite;

    // Other
    [Header("Other")]
    [SerializeField]
    private UILabel m_titleLabel;
    [SerializeField]
    private UIDraggablePanel m_questDetailPanel;
    [SerializeField]
    private UILabel m_questDetailLabel;
    [SerializeField]
    private GameObject m_questDetailFrame;

    [SerializeField]
    private GameObject m_questDetailScrBarBack;
    [SerializeField]
    private GameObject m_questDetailScrBarFore;
    
    /// <summary>
    /// Bar the window was opened from. When it is set, InitInfo leaves the title to the bar's
    /// callback, and ReturnRecoverWindow reopens the window from it; WindowClose clears it.
    /// </summary>
    private QuestBar                      m_select_bar;
    private QuestElement                  m_questElement    = null;
    private QuestUtilInfo.OrderCategory   m_category        = QuestUtilInfo.OrderCategory.NO_ORDER;
    /// <summary>
    /// Nullable struct copied from the bar; code that changes it must copy the value out, change
    /// the copy and store it back.
    /// </summary>
    private QuestAcceptInfo?              m_acceptQuestInfo = null;
    private PvpRoomInfo?                  m_roomInfo        = null;
    /// <summary>
    /// True while the window's children are hidden by WindowOFF; OnBackKey ignores the back key
    /// then, so a back press while a dialog is open is ignored here.
    /// </summary>
    private bool                          m_backEventSkip   = false;
    /// <summary>
    /// Falls back to 10 only until Awake replaces it with the QUEST_ACCEPT_MAX constant.
    /// </summary>
    int                                   QUEST_ACCEPTMAX   = 10;

    /// <summary>
    /// maxDp and regenerationMinutesPerDp come from constants in Awake; timeToFullDp is the
    /// full-recovery time as of dpStatusFetchedTime, which is in Time.unscaledTime seconds.
    /// </summary>
    int         maxDp;
    int         regenerationMinutesPerDp;
    System.TimeSpan timeToFullDp;
    float       dpStatusFetchedTime = 0;
    /// <summary>
    /// Set while a FetchDpStatus request is in flight so DpTimeUpdate does not start a second one.
    /// </summary>
    bool        isFetchingDpStatus  = false;
    /// <summary>
    /// DP recovery window and item-select window, created once in Awake, kept hidden until used and
    /// destroyed in OnDestroy.
    /// </summary>
    GameObject         m_DpRecoverObj             = null;
    QuestTryFailMenu   m_DpRecoverMenu            = null;
    GameObject         m_DpRecoverItemSelectObj   = null;
    EvolutionDungeonItemSelectMenu   m_DpRecoverItemSelectMenu   = null;

    /// <summary>
    /// Polling state for limited guerrilla raid join counts: Update runs the countdown only while
    /// m_JoinUpdate is true.
    /// </summary>
    bool       m_JoinUpdate         = false;
    float      m_JoinUpdateInterval = 0.0f;

    /// <summary>
    /// Cleared-quest list passed in with the bar; CheckUnlockQuestClear reads it to decide whether
    /// transfer maps are unlocked.
    /// </summary>
    QuestClearInfo[] m_questClearInfo;
    #endregion

    /// <summary>
    /// Returns a new list filled from the shared bag array on each call, so callers can change the
    /// list without touching that array.
    /// </summary>
    public List<InventoryListResponsePacket.Bag> BagItemList
    {
        get { return new List<InventoryListResponsePacket.Bag>(Bag); }
    }

    /// <summary>
    /// Bag, Garage, EqInfo and achieve all read through QuestOrderCategoryMenu.instance, so that
    /// menu must exist whenever this window builds text or dialogs.
    /// </summary>
    private InventoryListResponsePacket.Bag[] Bag
    {
        get { return QuestOrderCategoryMenu.instance.Bag; }
    }
    
    private InventoryListResponsePacket.Bag[] Garage
    {
        get { return QuestOrderCategoryMenu.instance.Garage; }
    }
    
    private EquipListResponsePacket EqInfo
    {
        get { return QuestOrderCategoryMenu.instance.EqInfo; }
    }

    private int[] achieve
    {
        get { return QuestOrderCategoryMenu.instance.Achieve; }
    }

    private RoutineCampaignElement campaignElement { get; set; }
    /// <summary>
    /// Key-config focus handler created in SetFocus; InitInfo gives it a fresh part list for map
    /// quest joins.
    /// </summary>
    private UIFocusableComponent  m_FocusCom;

    /// <summary>
    /// 初期化.
    /// </summary>
    protected override void Awake()
    {
        // Attach the redirect helper to each button group root; OnChildClick receives the taps on
        // their buttons.
        base.Awake();

        AddRedirectComponentToChild(m_noOrderObjectParent);
        AddRedirectComponentToChild(m_acceptOrderObjectParent);
        AddRedirectComponentToChild(m_clearOrderObjectParent);
        AddRedirectComponentToChild(m_MapQuestObjectParent);
        AddRedirectComponentToChild(m_WorldQuestObjectParent);
        AddRedirectComponentToChild(m_guerrillaQuestObjectParent);

        // The instance is published before the labels are filled, so it is already set while the
        // rest of Awake runs.
        instance = this;
        
        m_noOrderCancelLabel.text     = StringTable.GetStringTable(StringTable.TableData.QUEST_CANCEL);
        m_noOrderOKLabel.text         = StringTable.GetStringTable(StringTable.TableData.QUEST_ORDER_OK);
        
        m_accOdrCancelLabel.text      = StringTable.GetStringTable(StringTable.TableData.QUEST_CANCEL);
        m_accOdrFinishLabel.text      = StringTable.GetStringTable(StringTable.TableData.QUEST_FINISH);
        m_accOdrSuspendLabel.text     = StringTable.GetStringTable(StringTable.TableData.QUEST_SUSPEND);
        m_accOdrEnterLabel.text       = StringTable.GetStringTable(StringTable.TableData.QUEST_INSTANCE_MAP_ENTER);
        m_accOdrDeliverLabel.text     = StringTable.GetStringTable(StringTable.TableData.QUEST_ITEM_DELIVER);
        m_accOdrOpenQuestLabel.text   = StringTable.GetStringTable(StringTable.TableData.QUEST_OPEN_QUEST);
        m_accOdrViewProgressLabel.text  = StringTable.GetStringTable(StringTable.TableData.QUEST_PROGRESS_DISPLAY);
        m_accOdrQuestTransferLabel.text = StringTable.GetStringTable(StringTable.TableData.QUEST_TRANSFER);
        m_accOdrQuestReturnLabel.text = StringTable.GetStringTable(StringTable.TableData.QUEST_RETURN);
        m_accOdrNpcLabel.text = StringTable.GetStringTable(StringTable.TableData.QUEST_ACCEPT_NPC_LABEL);
        m_ReportTransferButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.QUEST_FINISH);

        m_clrOdrCancelLabel.text      = StringTable.GetStringTable(StringTable.TableData.QUEST_CANCEL);
        
        m_mapQuestJoinLabel.text      = StringTable.GetStringTable(StringTable.TableData.GUILD_WINDOW_002);
        m_mapQuestCancelLabel.text    = StringTable.GetStringTable(StringTable.TableData.APPLY_TUTORIAL_INERNET_STEPOUT);

        m_worldQuestDeliverLabel.text = StringTable.GetStringTable(StringTable.TableData.QUEST_ITEM_DELIVER);
        m_worldQuestCancelLabel.text  = StringTable.GetStringTable(StringTable.TableData.APPLY_TUTORIAL_INERNET_STEPOUT);
        m_worldQuestFinishLabel.text  = StringTable.GetStringTable(StringTable.TableData.QUEST_FINISH);

        // The guerrilla enter label starts empty; UpdateGuerrillaUI writes the DP cost into it
        // every frame while a guerrilla quest is shown.
        m_guerrillaQuestDpEnterLabel.text  = string.Empty;
        m_guerrillaQuestDpRecoverLabel.text  = StringTable.GetStringTable(StringTable.TableData.QUEST_DP_RECOVER_TITLE);
        m_guerrillaQuestCancelLabel.text   = StringTable.GetStringTable(StringTable.TableData.APPLY_TUTORIAL_INERNET_STEPOUT);
        m_guerrillaQuestFinishLabel.text   = StringTable.GetStringTable(StringTable.TableData.QUEST_FINISH);

        // All six button groups start hidden until WindowON picks one.
        ChangeActiveParent();

        // int.Parse throws if a constant is missing or not an integer, so all three constants must
        // be present and numeric.
        QUEST_ACCEPTMAX = int.Parse(GlobalResources.instance.constData.Find(GameConstants.QUEST_ACCEPT_MAX).value[0]);

        regenerationMinutesPerDp = int.Parse(GlobalResources.instance.constData.Find(GameConstants.DP_REPAIR_TIME).value[0]);
        maxDp = int.Parse(GlobalResources.instance.constData.Find(GameConstants.DP_MAX).value[0]);

        // Both DP recovery UIs are built up front and hidden; ChangeDpRecoverWindow and
        // ChangeDpRecoverItemSelectWindow only toggle them.
        m_DpRecoverObj              = CommonApiBase.CreateUi(GameConstants.UI_ROOT_PATH, "ui/QuestWindow/QuestTryFailMenu");
        m_DpRecoverMenu             = m_DpRecoverObj.GetComponent<QuestTryFailMenu>();
        CommonUtilBase.SetActiveRecursively(m_DpRecoverObj, false);

        m_DpRecoverItemSelectObj    = CommonApiBase.CreateUi(GameConstants.UI_ROOT_PATH, "ui/EvolutionDungeonMenu/EvolutionDungeonItemSelectMenu");
        m_DpRecoverItemSelectMenu   = m_DpRecoverItemSelectObj.GetComponent<EvolutionDungeonItemSelectMenu>();
        CommonUtilBase.SetActiveRecursively(m_DpRecoverItemSelectObj, false);

        SetFocus();
    }
    
    /// <summary>
    /// UI更新.
    /// </summary>
    void Update()
    {
        // For guerrilla raid quests the DP text and the enable state of the enter and recover
        // buttons are refreshed every frame, so the countdown and DP changes show up at once.
        if (m_questElement != null && m_questElement.isGuerrillaRaidQuest)
        {
            UpdateGuerrillaUI();
        }

        if (m_questElement != null && m_questElement.isGuerrillaRaidLimitQuest)
        {
            // The flag is cleared before the coroutine starts, so only one join-count request runs
            // at a time; UpdateGuerrillaRaidJoinNum sets it again with a new 10 second interval
            // when it finishes.
            if (m_JoinUpdate == true) {
                m_JoinUpdateInterval -= Time.deltaTime;
                if (m_JoinUpdateInterval <= 0.0f) {
                    m_JoinUpdate = false;
                    StartCoroutine(UpdateGuerrillaRaidJoinNum());
                }
            }
        }
    }
    
    /// <summary>
    /// ゲームオブジェクト破棄.
    /// </summary>
    void OnDestroy()
    {
        // These two UIs were created outside this object's hierarchy in Awake, so they are
        // destroyed here along with the window.
        UnityEngine.Object.Destroy(m_DpRecoverObj);
        UnityEngine.Object.Destroy(m_DpRecoverItemSelectObj);
        instance = null;
    }
    
    /// <summary>
    /// クエスト初期チュートリアルURLタップガイド生成.
    /// </summary>
    /// <param name="parent">生成する親オブジェクト</param>
    /// <param name="position">生成する座標</param>
    GameObject tutorialGuideFingerObject = null;
    /// <summary>
    /// Shows the tap-guide finger only when the shown quest is the tutorial quest; z is set to -100
    /// on the given local x and y.
    /// </summary>
    private void CreateTutorialGuideFinger(GameObject parent, Vector2 position)
    {
        if (m_questElement.quest_id == QuestOrderCategoryMenu.instance.TutorialQuestId)
        {
            tutorialGuideFingerObject = QuestTutorialGuideCreate.CreateQuestTapGuide(new Vector3(position.x, position.y, -100.0f), parent);
        }
    }
    
    /// <summary>
    /// クエスト初期チュートリアルURLタップガイド破棄.
    /// </summary>
    private void DestroyTutorialGuideFinger()
    {
        // DestroyTutorialGuideFinger runs on every WindowOFF, so a finger never outlives the
        // window that showed it.
        if (tutorialGuideFingerObject)
        {
            UnityEngine.Object.Destroy(tutorialGuideFingerObject);
            tutorialGuideFingerObject = null;
        }
    }
    
    /// <summary>
    /// Entry point from the quest list. The bar is stored before the coroutine starts, so the
    /// coroutine skips its own title and the callback sets it instead: the bar's simple string for
    /// most categories, and the quest name for MAP_QUEST_JOIN.
    /// </summary>
    public void InitInfo(QuestBar _select_bar, QuestClearInfo[] _questClearInfo)
    {
        m_select_bar          = _select_bar;
        this.m_questClearInfo = _questClearInfo;

        StartCoroutine(InitInfo(_select_bar.QuestElement, _select_bar.OrderCategory, _select_bar.QuestAcceptInfo, _select_bar.RoomInfo, _select_bar.campaignElement, () =>
        {
            if (_select_bar.OrderCategory != QuestUtilInfo.OrderCategory.MAP_QUEST_JOIN) {
                m_titleLabel.text = m_select_bar.QuestSimpleString;
            } else {
                m_titleLabel.text = m_questElement.quest_name;
            }
        }));
    }

    /// <summary>
    /// 初期化.
    /// </summary>
    public IEnumerator InitInfo(QuestElement _questElement, QuestUtilInfo.OrderCategory _category, QuestAcceptInfo? _acceptQuestInfo, PvpRoomInfo? _roomInfo, RoutineCampaignElement _campaignElement, System.Action _finishProc)
    {
        // Hides the window first so stale buttons are not shown while a DP fetch is pending;
        // WindowON later shows it again with the new state.
        WindowOFF();
        m_questElement    = _questElement;
        m_category        = _category;
        m_acceptQuestInfo = _acceptQuestInfo;
        m_roomInfo        = _roomInfo;
        campaignElement   = _campaignElement;
        // Bar押した時点で別のところで作成してるので二回作らない
        if (m_select_bar == null)
        {
            m_titleLabel.text = QuestUtil.ConvertQuestSimpleString(m_questElement, m_category, m_acceptQuestInfo, Bag, EqInfo, m_roomInfo, achieve);
        }
        m_questDetailLabel.text = QuestUtil.ConvertQuestDetailString(m_questElement, m_category, m_acceptQuestInfo, Bag, EqInfo, m_roomInfo, campaignElement);
        // Guerrilla raid quests need current DP before WindowON builds their buttons, so a connect
        // dialog covers the wait for FetchDpStatus.
        if (m_questElement.isGuerrillaRaidQuest)
        {
            CommonUtilBase.CreateConnectDialog();
            yield return FetchDpStatus();
            CommonUtilBase.DeleteConnectDialog();
        }
        WindowON();
        // Resets the detail scroll so a new quest's text starts at the top.
        m_questDetailPanel.ResetPosition();

        if (_category == QuestUtilInfo.OrderCategory.MAP_QUEST_JOIN) {
            this.transform.localPosition = MapJoinPos;
            // The map quest join layout gets a new focus list for key config, so cursor movement
            // can reach its buttons.
            m_FocusCom.SetParts(GetFocusObjList(), true);
        } else {
            this.transform.localPosition = QuestDetailPos;
        }

        // Runs after WindowON, so the title set by the callback lands on a visible label.
        _finishProc();

        // Starts the 10 second join-count polling that Update runs for limited guerrilla raid
        // quests.
        if (m_questElement != null && m_questElement.isGuerrillaRaidLimitQuest) {
            m_JoinUpdate         = true;
            m_JoinUpdateInterval = JOIN_SYNC_TIME;
        }

        // Each fresh init clears the finish mark; QuestFinishWindowON sets it after a quest is
        // finished, and WindowClose reads it.
        isQuestFinish = false;

        yield return null;
    }

    /// <summary>
    /// Requests character status, stores it on the category menu and works out the time until DP is
    /// full. Example: maxDp 5, current DP 2, 30 minutes per point gives (5-2-1)*30 = 60 minutes,
    /// plus inAdventureHealTime. At full DP (5) the product is -30, which is clamped to 0, leaving
    /// inAdventureHealTime alone.
    /// </summary>
    private System.Collections.IEnumerator FetchDpStatus()
    {
        isFetchingDpStatus = true;
        yield return NetManager.inst.ExchangePacket<ChrStatResponsePacket>(chrStatResponse =>
        {
            QuestOrderCategoryMenu.instance.ChrStatus = chrStatResponse;

            var recoveryMinutes = (maxDp - chrStatResponse.inAdventurePoint - 1) * regenerationMinutesPerDp;
            if (recoveryMinutes < 0) recoveryMinutes = 0;
            timeToFullDp        = chrStatResponse.inAdventureHealTime + System.TimeSpan.FromMinutes(recoveryMinutes);
            // Marks when timeToFullDp was valid; DpTimeUpdate subtracts the seconds elapsed since
            // this time.
            dpStatusFetchedTime = Time.unscaledTime;
            isFetchingDpStatus  = false;
        }, new ChrStatRequestPacket());
    }

    private System.Collections.IEnumerator UpdateGuerrillaRaidJoinNum()
    {
        // Fetches the accept list and copies this quest's world-server join count into the stored
        // accept info. The nullable struct is copied out, changed and stored back because its
        // value cannot be changed in place.
        yield return CommonApi.QuestAcceptListStart(
            r => {
                int index = System.Array.FindIndex(r.wld_server_infoS, (_svr_info) => {
                    return _svr_info.quest_id == m_questElement.quest_id;
                });
                if (index >= 0) {
                    if (m_acceptQuestInfo != null) {
                        QuestAcceptInfo accept_info = (QuestAcceptInfo)m_acceptQuestInfo;
                        accept_info.world_server_info.graid_join_num = r.wld_server_infoS[index].graid_join_num;
                        m_acceptQuestInfo = accept_info;
                    }
                }
            }
        );
        // Rebuilds the detail text after every poll, so a new join count appears even if the list
        // lookup found no match.
        m_questDetailLabel.text = QuestUtil.ConvertQuestDetailString(m_questElement, m_category, m_acceptQuestInfo, Bag, EqInfo, m_roomInfo, campaignElement);

        m_JoinUpdate         = true;
        m_JoinUpdateInterval = JOIN_SYNC_TIME;
    }

    private IEnumerator worldbossroom()
    {
		PvpRoomInfo[] _roomInfoS = null;
		yield return CommonApi.WorldBossQuestListRoomStart(
			(_reserve_map_uid, _infoS) => {
				_roomInfoS = _infoS;
			},
			0 // 次のreserve_no
		);

		m_questDetailLabel.text = QuestUtil.ConvertQuestDetailString(m_questElement, m_category, m_acceptQuestInfo, Bag, EqInfo, m_roomInfo, campaignElement);

		string _roomText = "\n";
		foreach ( var _info in _roomInfoS ) {
			_roomText += string.Format( " {0}:{1}({2}/{3})\n" , _info.room_uid , _info.mission_no , _info.current_join , _info.maximum_join );
		}
		_roomText += "\n\n";

		m_questDetailLabel.text = _roomText + m_questDetailLabel.text;

		yield break;
    }

    /// <summary>
    /// ウィンドウ非表示.
    /// </summary>
    public void WindowOFF()
    {
        // Blocks the back key while hidden and hides only the children, so this object stays
        // active and its coroutines and Update keep running.
        m_backEventSkip = true;
        CommonUtilBase.SetChildActiveRecursively(gameObject, false);
        DestroyTutorialGuideFinger();
    }

    /// <summary>
    /// Marks that the window was reopened after finishing a quest, so WindowClose restarts the
    /// category menu with InitStartAfterFinish instead of a plain return.
    /// </summary>
    public void QuestFinishWindowON()
    {
        isQuestFinish = true;
        WindowON();
    }

    /// <summary>
    /// ウィンドウ表示.
    /// </summary>
    public void WindowON()
    {
        // Shows all children first; the category branch then hides whichever button groups and
        // buttons do not apply.
        m_backEventSkip = false;
        CommonUtilBase.SetChildActiveRecursively(gameObject, true);

        switch (m_category)
        {
            // Recruiting quests show only the OK and cancel group; the tutorial finger points at
            // the OK button.
            case QuestUtilInfo.OrderCategory.NO_ORDER:
            {   // 募集中
                ChangeActiveParent(noOrder:true);

                ChangeNormalDetailView();
                CreateTutorialGuideFinger(m_noOrderOKBtnObj, new Vector2(96.0f, -48.0f));
                break;
            }

            case QuestUtilInfo.OrderCategory.NPC_ACCEPT_ORDER:   // NPC承認
            case QuestUtilInfo.OrderCategory.PC_ACCEPT_ORDER:    // PC承認
            case QuestUtilInfo.OrderCategory.NPC_REPORT_ORDER:   // 報告済み
            case QuestUtilInfo.OrderCategory.PC_REPORT_OREDR:    // PC報告済み
            {
                // The quest counts as "in shop area" when its shop matches the category menu's
                // current shop; PC-accepted and PC-reported quests never count as in the shop
                // area, so their NPC-only buttons stay hidden.
                var isInShopArea = QuestUtilBase.isEqualShopNo(m_questElement, QuestOrderCategoryMenu.instance.ShopNo);
                if (m_category == QuestUtilInfo.OrderCategory.PC_ACCEPT_ORDER ||
                    m_category == QuestUtilInfo.OrderCategory.PC_REPORT_OREDR)
                {
                    isInShopArea = false;
                }
                var isNPC = (m_category == QuestUtilInfo.OrderCategory.NPC_ACCEPT_ORDER || 
                             m_category == QuestUtilInfo.OrderCategory.NPC_REPORT_ORDER);
                // The open-quest button needs all three: an NPC category, the matching shop area,
                // and a quest that allows opening.
                var showOpenQuestButton = (isNPC && 
                                           isInShopArea &&
                                           m_questElement.isEnableOpenQuest);
                var progress = QuestUtil.GetQuestProgress(m_questElement, m_acceptQuestInfo, Bag, EqInfo, achieve);
                // Complete means a progress value of 100 or more from QuestUtil.GetQuestProgress.
                var isComplete = (progress >= 100);
                // Detail layout priority: guerrilla first, then open-quest, then a complete quest
                // away from its accepting NPC, then the normal layout. Each one trades detail
                // height for button space.
                if (m_questElement.isGuerrillaRaidQuest)
                {
                    ChangeGuerrillaDetailView();
                }
                else if (showOpenQuestButton)
                {
                    ChangeOpenQuestDetailView();
                }
                else if (!isInShopArea && isComplete && m_questElement.accept_npc > 0)
                {
                    ChangeNotMatchNpcDetailView();
                }
                else
                {
                    ChangeNormalDetailView();
                }

                // Every button in the accept group is hidden first; the checks below turn on only
                // the ones that apply.
                ChangeActiveParent(acceptOrder:true);

                m_accOdrNpcLabelObj.SetActive(false);
                m_accOdrSuspendButtonObj.SetActive(false);
                m_finishButtonObj.SetActive(false);
                m_ReportTransferButton.SetActive(false);
                m_accOdrQuestTransferButtonObj.SetActive(false);
                m_accOdrQuestReturnButtonObj.SetActive(false);
                m_enterButtonObj.SetActive(false);
                m_accDeliverButtonObj.SetActive(false);
                m_accOdrOpenQuestButtonObj.SetActive(false);
                m_accOdrViewProgressButtonObj.SetActive(false);

                if (m_questElement == null)
                {
                    break;
                }

                if (m_questElement.CanSuspendManually)
                {
                    m_accOdrSuspendButtonObj.SetActive(true);
                }

                // Without accept info, or when it is not enabled at the server time, only the
                // suspend button (when allowed) can appear.
                var isEnableQuest = m_acceptQuestInfo.HasValue &&
                    m_acceptQuestInfo.Value.IsEnableQuest(QuestOrderCategoryMenu.instance.ServerTime);
                if (!isEnableQuest)
                {
                    break;
                }

                // The progress button is shown only when the info panel pref is non-zero and the
                // main UI config allows the progress panel; its label shows release or display
                // depending on whether this quest is the one being tracked.
                if (PlayerPrefs.GetInt("INFO_PANEL_DISP") != 0 &&
                    SceneManager.inst.mainUIConfig.questProgressPanelEnable)
                {
                    m_accOdrViewProgressButtonObj.SetActive(true);
                }
                ChangeViewProgressButtonState(m_questElement.quest_id == SceneManager.questProgressManager.progressQuestId);

                if (showOpenQuestButton)
                {
                    m_accOdrOpenQuestButtonObj.SetActive(true);
                }

                // A complete quest that must be reported to its accepting NPC elsewhere shows the
                // NPC label.
                if (!isInShopArea && isComplete && m_questElement.accept_npc > 0)
                {
                    m_accOdrNpcLabelObj.SetActive(true);
                }

                // Only the first matching branch below picks the action buttons, in this order:
                // special defeat or world boss, world quest, guerrilla raid, complete NPC quest,
                // event collection, other NPC quest, complete PC quest, then journal transfer.
                if (m_questElement.isSpecialDefeatKind || m_questElement.isWorldBossQuest)
                {
                    if (isNPC)
                    {
                        if (isComplete)
                        {
                            if (isInShopArea)
                            {
                                m_finishButtonObj.SetActive(true);
                            }
                            // 報告クエスト可能なら
                            else if (QuestUtil.CheckEnableReportmapChange(m_questElement.accept_npc) != null)
                            {
                                m_ReportTransferButton.SetActive(true);
                            }
                        }
                        else if (isInShopArea)
                        {
                            if (m_questElement.isWorldBossQuest)
                            {
                                // A world boss quest lets the player enter only once the world
                                // accept count has reached the quest's world_start_num.
                                if (m_acceptQuestInfo.HasValue && m_acceptQuestInfo.Value.world_accept_info.accept_cnt >= m_questElement.world_start_num)
                                {
                                    m_enterButtonObj.SetActive(true);
                                }
                            }
                            else
                            {
                                m_enterButtonObj.SetActive(true);
                            }
                        }
                    }
                    else if (isComplete)
                    {
                        // 報告クエスト可能なら
                        if (QuestUtil.CheckEnableReportmapChange(m_questElement.accept_npc) != null)
                        {
                            m_ReportTransferButton.SetActive(true);
                        }
                    }
                }
                ///受諾クエストがワールドクエストだったら
                else if (m_questElement.isWorldQuest)
                {
                    // World and guerrilla quests replace the accept group with their own group;
                    // ChangeActiveParent is one-hot, so the accept group is hidden again.
                    ChangeActiveParent(worldQuest:true);
                    m_wldFinishButtonObj.SetActive(false);
                    m_wldDeliverButtonObj.SetActive(false);

                    if (isNPC && isInShopArea)
                    {
                        if (isComplete)
                        {
                            m_wldFinishButtonObj.SetActive(true);
                        }
                        else
                        {
                            if (m_acceptQuestInfo.HasValue && m_acceptQuestInfo.Value.world_accept_info.accept_cnt >= m_questElement.world_start_num)
                            {
                                m_wldDeliverButtonObj.SetActive(true);
                            }
                        }
                    }
                }
                // ゲリラレイドボスクエストだったら
                else if (m_questElement.isGuerrillaRaidQuest)
                {
                    ChangeActiveParent(guerrillaQuest:true);
                    m_guerrillaDpRecoverButtonObj.SetActive(false);
                    m_guerrillaFinishButtonObj.SetActive(false);
                    m_guerrillaEnterButtonObj.SetActive(false);

                    // Guerrilla buttons appear only for an NPC category in the matching shop area:
                    // finish when complete, otherwise enter plus DP recover. UpdateGuerrillaUI
                    // then greys out whichever cannot be used.
                    if (isNPC && isInShopArea)
                    {
                        if (isComplete)
                        {
                            m_guerrillaFinishButtonObj.SetActive(true);
                        }
                        else
                        {
                            m_guerrillaEnterButtonObj.SetActive(true);
                            m_guerrillaDpRecoverButtonObj.SetActive(true);
                        }
                    }
                }
                else if (isNPC && isComplete)
                {
                    if (isInShopArea)
                    {
                        m_finishButtonObj.SetActive(true);
                        // 初期チュートリアルのタップガイド表示.
                        CreateTutorialGuideFinger(m_finishButtonObj, new Vector2(48.0f, -48.0f));
                    }
                    // 報告クエスト可能なら
                    else if (QuestUtil.CheckEnableReportmapChange(m_questElement.accept_npc) != null)
                    {
                        m_ReportTransferButton.SetActive(true);
                    }
                }
                else if (m_questElement.isEventColQuest)
                {
                    // Event collection quests show the deliver button only at their NPC's shop.
                    if (isNPC && isInShopArea)
                    {
                        m_accDeliverButtonObj.SetActive(true);
                    }
                }
                else if (isNPC)
                {
                    // An NPC quest that is not complete can offer a transfer when it has a
                    // transfer map that CheckUnlockQuestClear reports as unlocked.
                    if (m_questElement.HasTransferMap && CheckUnlockQuestClear(m_questElement.transferMap))
                    {
                        m_accOdrQuestTransferButtonObj.SetActive(true);
                    }
                }
                else if (isComplete)
                {
                    // The return button appears once per quest: not yet used according to
                    // PlayerPrefs, the quest has a return map, and the player is on the quest's
                    // transfer map.
                    if (!LoadReturnUsedFlag() && m_questElement.HasReturnMap &&
                        NetManager.inst.channelFieldNo == m_questElement.transferMap)
                    {
                        m_accOdrQuestReturnButtonObj.SetActive(true);
                        isReturnButton = true;
                    }
                    // 報告クエスト可能なら
                    if (QuestUtil.CheckEnableReportmapChange(m_questElement.accept_npc) != null && isReturnButton == false)
                    {
                        m_ReportTransferButton.SetActive(true);
                    }
                    else
                    {
                        isReturnButton = false;
                    }
                }
                else if (AllowsJournalTransferSystem()
                    && !LoadTransferUsedFlag()
                    && m_questElement.HasTransferMap
                    && CheckUnlockQuestClear(m_questElement.transferMap))
                {
                    m_accOdrQuestTransferButtonObj.SetActive(true);
                }
                break;
            }
            case QuestUtilInfo.OrderCategory.CLEAR_ORDER:       // クリア済
            {
                // Cleared and map-join categories show only their own group with the normal detail
                // layout.
                ChangeActiveParent(clearOrder: true);

                ChangeNormalDetailView();
                break;
            }
            case QuestUtilInfo.OrderCategory.MAP_QUEST_JOIN:    // マップクエストへ参加
            {
                ChangeActiveParent(mapQuest: true);

                ChangeNormalDetailView();
                break;
            }
        }
    }

    /// <summary>
    /// Returns false when the constant is absent; otherwise true only when its first value parses
    /// to 1, and a non-numeric value makes int.Parse throw.
    /// </summary>
    static bool AllowsJournalTransferSystem()
    {
        ConstElement constElement = GlobalResources.instance.constData.Find("IsUsedJournalTransferSystem");
        return constElement != null && int.Parse(constElement.value[0]) == 1;
    }

    /// <summary>
    /// ボタンを管理しているオブジェクトのone-hot.
    /// </summary>
    /// <param name="noOrder">募集時.</param>
    /// <param name="acceptOrder">受注済み.</param>
    /// <param name="clearOrder">クリア時.</param>
    /// <param name="mapQuest">マップクエスト.</param>
    /// <param name="worldQuest">ワールドクエスト.</param>
    /// <param name="guerrillaQuest">ゲリラレイドボスクエスト.</param>
    private void ChangeActiveParent(bool noOrder = false, bool acceptOrder = false, bool clearOrder = false, bool mapQuest = false, bool worldQuest = false, bool guerrillaQuest = false)
    {
        // Every flag defaults to false, so a call with no arguments hides all six groups and a
        // call with one named argument leaves only that group visible.
        CommonUtilBase.SetActiveRecursively(m_noOrderObjectParent, noOrder);
        CommonUtilBase.SetActiveRecursively(m_acceptOrderObjectParent, acceptOrder);
        CommonUtilBase.SetActiveRecursively(m_clearOrderObjectParent, clearOrder);
        CommonUtilBase.SetActiveRecursively(m_MapQuestObjectParent, mapQuest);
        CommonUtilBase.SetActiveRecursively(m_WorldQuestObjectParent, worldQuest);
        CommonUtilBase.SetActiveRecursively(m_guerrillaQuestObjectParent, guerrillaQuest);
    }
    
    /// <summary>
    /// Selected shows the release text in green; unselected shows the display text in white.
    /// </summary>
    private void ChangeViewProgressButtonState(bool isSelected)
    {
        if (isSelected) {
            m_accOdrViewProgressLabel.text  = StringTable.GetStringTable(StringTable.TableData.QUEST_PROGRESS_RELEASE);
            m_accOdrViewProgressLabel.color = Color.green;
        } else {
            m_accOdrViewProgressLabel.text  = StringTable.GetStringTable(StringTable.TableData.QUEST_PROGRESS_DISPLAY);
            m_accOdrViewProgressLabel.color = Color.white;
        }
    }

    /// <summary>
    /// Looks up the tower transport entries for the map. A field with neither unlock quest id above
    /// 0 returns true at once. Otherwise the result needs quest 1 cleared (when set) and then quest
    /// 2 (when set and the first check passed). Each field in the loop overwrites the result, and
    /// with no cleared-quest list the answer is false.
    /// </summary>
    private bool CheckUnlockQuestClear(int transferMap)
    {
        var targetFields = GlobalResources.instance.mainTowerTransportData.elements.Where(m => m.mapId == transferMap);
        if (targetFields == null)
        {
            return true;
        }

        if (m_questClearInfo == null)
        {
            return false;
        }

        var unlock = false;
        foreach (var targetField in targetFields)
        {
            if (targetField.unlock_quest_id1 <= 0 && targetField.unlock_quest_id2 <= 0)
                return true;

            if (targetField.unlock_quest_id1 > 0)
            {
                unlock = m_questClearInfo.Any(m => m.quest_id == targetField.unlock_quest_id1);
            }

            if (targetField.unlock_quest_id2 > 0 && unlock)
            {
                unlock = m_questClearInfo.Any(m => m.quest_id == targetField.unlock_quest_id2);
            }
        }

        return unlock;
    }

    /// <summary>
    /// ウィンドウ閉じる.
    /// </summary>
    public void WindowClose()
    {
        // Clearing the bar makes the next InitInfo build its own title unless a new bar is passed
        // in.
        m_select_bar = null;
        CommonUtilBase.SetActiveRecursively(gameObject, false);
        QuestOrderCategoryMenu.instance.gameObject.SetActive(true);
        QuestListMenu.instance.gameObject.SetActive(true);
        // Turns the list menu object back on but hides its children, then moves it to the order
        // category position, so the category menu decides what shows next.
        CommonUtilBase.SetChildActiveRecursively(QuestListMenu.instance.gameObject, false);
        QuestListMenu.instance.MoveOrderCategoryPos();

        // After a finished quest the category menu restarts fully; otherwise it only restores the
        // view the detail window was opened from.
        if (isQuestFinish)
        {
            QuestOrderCategoryMenu.instance.InitStartAfterFinish();
            isQuestFinish = false;
        }
        else
        {
            QuestOrderCategoryMenu.instance.QuestDetailBackWindowON();
        }
    }

    /// <summary>
    /// Works out the DP text and the remaining full-recovery time. Example: fetched 1h 0m 30s and
    /// 30.4 s elapsed; (int)30.4 = 30 s is subtracted, giving 1h 0m 0s = 3600 s. Since 3600 % 15 ==
    /// 0, a refetch starts if DP is not full, no fetch is running and at least 0.5 s has passed.
    /// </summary>
    public void DpTimeUpdate(out string dpText, out string timeText)
    {
        var timeToFull = timeToFullDp;
        var elapsedSeconds = Time.unscaledTime - dpStatusFetchedTime;

        if (!IsDpFull())
        {
            // Once elapsed time passes the stored remainder, the display stays at zero instead of
            // going negative.
            if (timeToFull.TotalSeconds - elapsedSeconds < 0)
            {
                timeToFull = new System.TimeSpan();
            }
            else
            {
                timeToFull -= new System.TimeSpan(0, 0, 0, (int)elapsedSeconds);
            }
        }

        dpText = string.Format(StringTable.GetStringTable(StringTable.TableData.QUEST_DP_FORMAT), QuestOrderCategoryMenu.instance.DP);
        // The red color tag sits in front of the hours argument and the white tag is added after
        // the whole format, so the text from the hours onward shows red.
        timeText = string.Format(StringTable.GetStringTable(StringTable.TableData.QUEST_DP_REMAIN) + "[FFFFFF]", "[FF0000]" + timeToFull.Hours, timeToFull.Minutes, timeToFull.Seconds);

        // The 0.5 s floor stops a refetch right after the previous one, since the new remainder
        // may again be a multiple of 15 or zero.
        if (!IsDpFull() && !isFetchingDpStatus && elapsedSeconds >= 0.5f)
        {
            if (timeToFull.TotalSeconds % SYNC_TIME == 0 || timeToFull.TotalSeconds <= 0)
            {
                // The fetch runs through CommonUtilBase rather than this component.
                CommonUtilBase.StartCoroutine(FetchDpStatus());
            }
        }
    }

    /// <summary>
    /// Rebuilds this window from the stored bar and cleared-quest list, so m_select_bar must still
    /// be set; after WindowClose it is null.
    /// </summary>
    public void ReturnRecoverWindow()
    {
        InitInfo(m_select_bar, m_questClearInfo);
        QuestListMenu.instance.WindowON();
        CommonUtilBase.SetActiveRecursively(m_DpRecoverObj, false);
    }

    public void ChangeDpRecoverWindow(EvolutionDungeonItemBar bar, bool isFailInDP)
    {
        // 現ウィンドウ破棄
        WindowOFF ();
        QuestListMenu.instance.WindowOFF ();
        // 他ウィンドウ作成
        CommonUtilBase.SetActiveRecursively (m_DpRecoverObj, true);
        CommonUtilBase.SetActiveRecursively (m_DpRecoverItemSelectObj, false);
        // A null bar passes a default bag entry to the recovery menu, as OnClickDpRecover does.
        var item = bar == null ? default(InventoryListResponsePacket.Bag) : bar.Item;
        m_DpRecoverMenu.Init(item, isFailInDP);
    }

    public void ChangeDpRecoverItemSelectWindow()
    {
        // 現ウィンドウ破棄
        CommonUtilBase.SetActiveRecursively(m_DpRecoverObj, false);
        // 他ウィンドウ作成
        CommonUtilBase.SetActiveRecursively(m_DpRecoverItemSelectObj, true);
        m_DpRecoverItemSelectMenu.Init(false);
    }

    /// <summary>
    /// Opens the recovery window already set to use the given bag item, as after a shop purchase.
    /// </summary>
    public void ChangeDpRecoverWindow_UseItem(InventoryListResponsePacket.Bag bag) {
        // 現ウィンドウ破棄
        WindowOFF();
        QuestListMenu.instance.WindowOFF();
        // 他ウィンドウ作成
        CommonUtilBase.SetActiveRecursively(m_DpRecoverObj, true);
        CommonUtilBase.SetActiveRecursively(m_DpRecoverItemSelectObj, false);
        m_DpRecoverMenu.Init_UseItem(bag);
    }

    /// <summary>
    /// ボタン押下判定ON/OFF切り替え.
    /// </summary>
    /// <param name="_btnObj">ON/OFFを切り替えたいボタン</param>
    /// <param name="_b">切り替えるかどうかのフラグ</param>
    private void SetButtonEnable(GameObject _btnObj, UISlicedSprite _sprite, UILabel _label, bool _b)
    {
        // Disabling the collider stops taps reaching the button; the sprite and label tint shows
        // the state.
        _btnObj.GetComponent<Collider>().enabled = _b;
        _sprite.color = (_b) ? ON_BUTTON_COLOR : OFF_BUTTON_COLOR;
        _label.color = (_b) ? ON_BUTTON_COLOR : OFF_BUTTON_COLOR;
    }

    private void ChangeNotMatchNpcDetailView()
    {
        // Frame position plus half its height is 245 in all four layouts (45 + 200 here, 15 + 230
        // for normal), so the top stays put while the bottom rises to make room for more button
        // rows. The clip height is 10 less than the frame height.
        m_questDetailFrame.transform.localPosition = new Vector3(-7, 45, 0);
        m_questDetailFrame.transform.localScale    = new Vector3(467, 400, 1);

        var questDetailPanel = m_questDetailPanel.GetComponent<UIPanel>();
        questDetailPanel.clipRange = new Vector4(0, 0, 457, 400);
        m_questDetailPanel.transform.localPosition = new Vector3(-7, 45, 0);

        m_questDetailScrBarBack.transform.localScale = new Vector3(20, 400, 1);
        m_questDetailScrBarFore.transform.localScale = new Vector3(20, 400, 1);
    }

    private void ChangeNormalDetailView()
    {
        m_questDetailFrame.transform.localPosition = new Vector3(-7, 15, 0);
        m_questDetailFrame.transform.localScale = new Vector3(467, 460, 1);

        var questDetailPanel = m_questDetailPanel.GetComponent<UIPanel>();
        questDetailPanel.clipRange = new Vector4(0, 0, 457, 450);
        m_questDetailPanel.transform.localPosition = new Vector3(-7, 15, 0);

        m_questDetailScrBarBack.transform.localScale = new Vector3(20, 460, 1);
        m_questDetailScrBarFore.transform.localScale = new Vector3(20, 460, 1);
    }

    // クエスト開始前のアイテム使用
    private void ChangeOpenQuestDetailView()
    {
        m_questDetailFrame.transform.localPosition = new Vector3(-7, 55, 0);
        m_questDetailFrame.transform.localScale = new Vector3(467, 380, 1);

        var questDetailPanel = m_questDetailPanel.GetComponent<UIPanel>();
        questDetailPanel.clipRange = new Vector4(0, 0, 457, 370);
        m_questDetailPanel.transform.localPosition = new Vector3(-7, 55, 0);

        m_questDetailScrBarBack.transform.localScale = new Vector3(20, 380, 1);
        m_questDetailScrBarFore.transform.localScale = new Vector3(20, 380, 1);
    }

    private void ChangeGuerrillaDetailView()
    {
        m_questDetailFrame.transform.localPosition = new Vector3(-7, 95, 0);
        m_questDetailFrame.transform.localScale = new Vector3(467, 300, 1);

        var questDetailPanel = m_questDetailPanel.GetComponent<UIPanel>();
        questDetailPanel.clipRange = new Vector4(0, 0, 457, 290);
        m_questDetailPanel.transform.localPosition = new Vector3(-7, 95, 0);

        m_questDetailScrBarBack.transform.localScale = new Vector3(20, 300, 1);
        m_questDetailScrBarFore.transform.localScale = new Vector3(20, 300, 1);

        // Restarting the elapsed-time base at layout time keeps the first UpdateGuerrillaUI from
        // subtracting time that passed before this view was built.
        dpStatusFetchedTime = Time.unscaledTime;
        UpdateGuerrillaUI();
    }

    private void UpdateGuerrillaUI()
    {
        // The enter label shows the quest's DP cost; the enter button is enabled when current DP
        // covers that cost, and the recover button while DP is below maxDp.
        m_guerrillaQuestDpEnterLabel.text = string.Format(StringTable.GetStringTable(StringTable.TableData.QUEST_DP_CONSUMPTION), m_questElement.costDP);
        string dpText;
        string timeText;
        DpTimeUpdate(out dpText, out timeText);
        m_guerrillaQuestDpInfoLabel.text = dpText + "\n\n" + timeText;
        SetButtonEnable(m_guerrillaEnterButtonObj, m_guerrillaEnterButtonSprite, m_guerrillaQuestDpEnterLabel, IsCostDpSatisfied());
        SetButtonEnable(m_guerrillaDpRecoverButtonObj, m_guerrillaDpRecoverButtonSprite, m_guerrillaQuestDpRecoverLabel, !IsDpFull());
    }

    private bool IsDpFull()
    {
        return QuestOrderCategoryMenu.instance.DP >= maxDp;
    }

    private bool IsCostDpSatisfied()
    {
        return QuestOrderCategoryMenu.instance.DP >= m_questElement.costDP;
    }

    /// <summary>
    /// インスタンスマップ作成.
    /// </summary>
    private IEnumerator MakeEnterInstanceMap()
    {
        // Both windows are hidden while the instance map is created; only a non-OK server result
        // brings them back.
        WindowOFF();
        QuestListMenu.instance.WindowOFF();
        bool success = false;
        yield return QuestUtil.MakeInstanceMap((serverApiResult) =>
        {
            success = (serverApiResult == ServerApiResult.GAMEAPIRESULT_OK);
        },
        m_questElement);
        if (!success)
        {
            WindowON();
            QuestListMenu.instance.WindowON();
        }
    }
    
    /// <summary>
    /// インスタンスマップ部屋に入る.
    /// </summary>
    private IEnumerator JoinInstanceMap()
    {
        // Needs m_roomInfo to be set. It reserves the room, then enters it and tears down every
        // quest menu. On a failed reserve it shows the already-participating dialog and then tears
        // them down too.
        WindowOFF();
        bool success = false;
        yield return CommonApi.PvpReserveStart((serverApiResult) =>
        {
            success = (serverApiResult == ServerApiResult.GAMEAPIRESULT_OK);
        },
        m_roomInfo.Value.room_uid);

        if(success)
        {
            yield return QuestUtil.EnterInstanceMap(m_roomInfo.Value.room_uid);
            // 戻ると募集エリア付近から再表示
            // 募集から選択したIndexと募集状況一覧からのIndexの位置ズレ修正＋強制表示をするため一度全クエスト画面を閉じる
            QuestUtil.ForceAllDeleteQuestMenu();
        }
        else
        {
            var title = StringTable.GetStringTable(StringTable.TableData.QUEST_JOIN_ERROR_TITLE);
            var message = StringTable.GetStringTable(StringTable.TableData.QUEST_ALREADY_PARTICIPATE);
            OpenOkDialog(title, message, () =>
            {
                QuestUtil.ForceAllDeleteQuestMenu();
            });
        }
    }

    private System.Collections.IEnumerator MakeEnterInstanceWorldBossMap()
    {
        WindowOFF();
        QuestListMenu.instance.WindowOFF();

        CommonUtilBase.CreateConnectDialog();        

		// A running auto guide is force-stopped before the room search so it does not move the
		// player during the map entry.
		if ( PlayerController.inst.autoGuideController.IsRunning ) {
			PlayerController.inst.autoGuideController.StopNodeForced();
		}

        PvpRoomInfo[] _roomInfoS = null;
        yield return CommonApi.WorldBossQuestListRoomStart(
        	(_reserve_map_uid, _infoS) => {
        		_roomInfoS = _infoS;
        	},
        	0 // 次のreserve_no
        );

        // Picks the first listed room whose mission number equals this quest's id and that still
        // has a free slot.
        foreach ( var _info in _roomInfoS ) {
        	if ( ( _info.mission_no == m_questElement.quest_id ) && ( _info.current_join < _info.maximum_join ) ) {
        		m_roomInfo = _info;
        		break;
        	}
        }

        // With no room picked, a new world boss map is created and entered. A limited guerrilla
        // quest whose result is NOT_ZERO_REMAIN_ENTRY goes to the matching wait instead; any other
        // failure restores the windows.
        if ( m_roomInfo == null )
        {
            bool success = false;
            MapApiResult result = MapApiResult.PACKET_RES_OK;
            yield return QuestUtil.MakeInstanceWorldBossMap((serverApiResult, mapApiResult) =>
            {
                success = (serverApiResult == ServerApiResult.GAMEAPIRESULT_OK);
                result = mapApiResult;
            },
            m_questElement);

            if (success)
            {
                yield return QuestUtil.EnterInstanceWorldBossMap(0);
                // 戻ると募集エリア付近から再表示
                // 募集から選択したIndexと募集状況一覧からのIndexの位置ズレ修正＋強制表示をするため一度全クエスト画面を閉じる
                QuestUtil.ForceAllDeleteQuestMenu();
            }
            else
            {
                if(m_questElement.isGuerrillaRaidLimitQuest && result == MapApiResult.NOT_ZERO_REMAIN_ENTRY)
                {
                    StartCoroutine(MatchingWaitGraidBossMap());
                }
                else
                {
                    WindowON();
                    QuestListMenu.instance.WindowON();
                }
            }
        }
        else
        {
            yield return JoinInstanceMap();
            // The room is cleared after joining so a later entry searches the room list again.
            m_roomInfo = null;
        }

        CommonUtilBase.DeleteConnectDialog();
    }

    /// <summary>
    /// Waits one frame at a time until the match dialog reports success or stops existing. A
    /// destroyed dialog compares as false, so closing it leaves success false and brings both
    /// windows back.
    /// </summary>
    private IEnumerator MatchingWaitGraidBossMap()
    {
        var dialog = OpenQuestGraidLimitMapMatchDialog();

        bool success = false;
        while(dialog && dialog.MatchSuccess == false)
        {
            yield return null;
        }

        if(dialog)
        {
            success = dialog.MatchSuccess;
            Destroy(dialog.gameObject);
        }

        if (success)
        {
            yield return QuestUtil.EnterInstanceWorldBossMap(0);
            // 戻ると募集エリア付近から再表示
            // 募集から選択したIndexと募集状況一覧からのIndexの位置ズレ修正＋強制表示をするため一度全クエスト画面を閉じる
            QuestUtil.ForceAllDeleteQuestMenu();
        }
        else
        {
            WindowON();
            QuestListMenu.instance.WindowON();
        }
    }

    /// <summary>
    /// 子オブジェクト押下時コールバック.
    /// </summary>
    /// <param name="component">押下された GameObject</param>
    public override void OnChildClick(GameObject component)
    {
        OnClickTask(component);
    }

    /// <summary>
    /// isYesNoSelect blocks taps and the back key while the progress prompt is waiting;
    /// isQuestFinish and isReturnButton are described where WindowON and WindowClose use them.
    /// </summary>
    bool isYesNoSelect = false;
    bool isQuestFinish = false;
    bool isReturnButton = false;
    /// <summary>
    /// 子オブジェクト種別によるタスク登録.
    /// </summary>
    /// <param name="component">押下された GameObject</param>
    private void OnClickTask(GameObject component)
    {
        if (isYesNoSelect)
        {
            return;
        }

        // Dispatch depends on the exact GameObject names in the prefab; renaming a button breaks
        // its handler, and names not listed are ignored. MapEnterButton and DPMapEnterButton share
        // one handler.
        switch (component.name)
        {
            case "CancelButton"            : OnClickCancel()             ; break;
            case "OKButton"                : OnClickAccept()             ; break;
            case "FinishButton"            : OnClickFinish()             ; break;
            case "SuspendButton"           : OnClickSuspend()            ; break;
            case "MapEnterButton"          : OnClickMapEnter()           ; break;
            case "DPMapEnterButton"        : OnClickMapEnter()           ; break;
            case "JoinButton"              : OnClickJoin()               ; break;
            case "DeliverButton"           : OnClickDeliver()            ; break;
            case "DPRecoverButton"         : OnClickDpRecover()          ; break;
            case "OpenQuestButton"         : OnClickOpenQuest()          ; break;
            case "ViewProgressButton"      : StartCoroutine(OnClickViewProgress()); break;
            case "TransferButton"          : OnClickTransfer()           ; break;
            case "ReturnButton"            : OnClickReturn()             ; break;
            case "ReportTransferButton"    : OnClickReportTransferButton()      ; break;
        }
    }

    /// <summary>
    /// キャンセルボタン押下.
    /// </summary>
    private void OnClickCancel()
    {
        WindowClose();
    }

    /// <summary>
    /// 中断ボタン押下.
    /// </summary>
    private void OnClickSuspend()
    {
        // Suspend is allowed only in the four accepted or reported categories; transfer and return
        // flags are cleared only when the suspend dialog reports success.
        if (m_category == QuestUtilInfo.OrderCategory.NPC_ACCEPT_ORDER||
            m_category == QuestUtilInfo.OrderCategory.PC_ACCEPT_ORDER||
            m_category == QuestUtilInfo.OrderCategory.NPC_REPORT_ORDER||
            m_category == QuestUtilInfo.OrderCategory.PC_REPORT_OREDR)
        {
            var menu = OpenQuestConfirmDialog(QuestConfirmMenu.ConfirmType.STOP);
            menu.SuspendRes = (success) =>
            {
                if (success)
                {
                    DeleteTransferReturnUsedFlags();
                }
            };
            WindowOFF();
            QuestListMenu.instance.WindowOFF();
        }
    }

    /// <summary>
    /// 受注ボタン押下.
    /// </summary>
    private void OnClickAccept()
    {
        if (m_category == QuestUtilInfo.OrderCategory.NO_ORDER)
        {
            WindowOFF();
            QuestListMenu.instance.WindowOFF();

            // Example with the limit at 10: nine accepted quests open the accept confirm dialog,
            // ten show the limit dialog, and closing that dialog brings back both windows.
            if(QuestOrderCategoryMenu.instance.AcceptQuestNum < QUEST_ACCEPTMAX)
            {
                OpenQuestConfirmDialog(QuestConfirmMenu.ConfirmType.ACCEPT);
            }
            else
            {
                var title = StringTable.GetStringTable(StringTable.TableData.QUEST_ORDER_MAX_TITLE);
                var message = string.Format(StringTable.GetStringTable(StringTable.TableData.QUEST_ORDER_MAX_MESSAGE), QUEST_ACCEPTMAX);

                OpenOkDialog(title, message, () => 
                {
                    WindowON();
                    QuestListMenu.instance.WindowON();
                });
            }
        }
    }

    /// <summary>
    /// 終了ボタン押下.
    /// </summary>
    private void OnClickFinish()
    {
        // Only NPC categories can finish here. The transfer and return flags are deleted as soon
        // as the finish dialog opens, without waiting for its result.
        if (m_category == QuestUtilInfo.OrderCategory.NPC_ACCEPT_ORDER || m_category == QuestUtilInfo.OrderCategory.NPC_REPORT_ORDER)
        {
            var menu = OpenQuestFinishDialog();
            menu.InitStart(m_questElement, campaignElement, m_category, Bag, EqInfo, m_titleLabel.text, true);
            DeleteTransferReturnUsedFlags();
            WindowOFF();
            QuestListMenu.instance.WindowOFF();
        }
    }

    /// <summary>
    /// 納品ボタン押下.
    /// </summary>
    private void OnClickDeliver()
    {
        if (m_category == QuestUtilInfo.OrderCategory.NPC_ACCEPT_ORDER || m_category == QuestUtilInfo.OrderCategory.NPC_REPORT_ORDER)
        {
            WindowOFF();
            QuestListMenu.instance.WindowOFF();

            OpenQuestTargetItemSelectDialog();
        }
    }

    /// <summary>
    /// 移送ボタン押下.
    /// </summary>
    private void OnClickTransfer()
    {
        WindowOFF();
        QuestListMenu.instance.WindowOFF();
        var destinationMapId = m_questElement.transferMap;
        // A transfer to the map the player is already on is refused with an OK dialog that
        // restores the windows.
        if (destinationMapId == NetManager.inst.channelFieldNo)
        {
            var title = StringTable.GetStringTable(StringTable.TableData.QUEST_TRANSFER_TITLE);
            var message = StringTable.GetStringTable(StringTable.TableData.QUEST_CANT_TRANSFER);
            var okText = StringTable.GetStringTable(StringTable.TableData.COMMON_OK);
            OpenOkDialog(title, message, okText, () =>
            {
                WindowON();
                QuestListMenu.instance.WindowON();
            });
        }
        else
        {
            // When the field lookup finds nothing, no dialog opens and both windows stay hidden.
            var field = GlobalResources.instance.fieldData.find(destinationMapId);
            if (field != null)
            {
                var title = StringTable.GetStringTable(StringTable.TableData.QUEST_TRANSFER_TITLE);
                var message = string.Format(StringTable.GetStringTable(StringTable.TableData.QUEST_CONFIRM_TRANSFER), field.field_jname);
                var yesText = StringTable.GetStringTable(StringTable.TableData.QUEST_TRANSFER);
                var noText = StringTable.GetStringTable(StringTable.TableData.COMMON_CANCEL);
                OpenYesNoDialog(title, message, yesText, noText, (isYes) =>
                {
                    if (isYes)
                    {
                        // The one-time transfer flag is saved only outside the two accept
                        // categories, so transfers from an accepted quest can be repeated.
                        if (m_category != QuestUtilInfo.OrderCategory.NPC_ACCEPT_ORDER
                            && m_category != QuestUtilInfo.OrderCategory.PC_ACCEPT_ORDER)
                        {
                            SaveTransferUsedFlag();
                        }
                        // Entrance 0 of the destination gives a spawn point and angle; without
                        // one, mapchange is sent with the map id alone.
                        FieldEntranceElement fieldEntrance = GlobalResources.instance.fieldEntranceData.find(destinationMapId, 0);
                        if (fieldEntrance != null)
                        {
                            GameCommandApi.RequestCommand("mapchange", fieldEntrance.field_no, fieldEntrance.position_x, fieldEntrance.position_y, fieldEntrance.position_z, fieldEntrance.angle);
                        }
                        else
                        {
                            GameCommandApi.RequestCommand("mapchange", destinationMapId);
                        }
                    }
                    else
                    {
                        WindowON();
                        QuestListMenu.instance.WindowON();
                    }
                });
            }
        }
    }

    /// <summary>
    /// 帰還ボタン押下.
    /// </summary>
    private void OnClickReturn()
    {
        WindowOFF();
        QuestListMenu.instance.WindowOFF();
        var destinationMapId = m_questElement.returnMap;
        var field = GlobalResources.instance.fieldData.find(destinationMapId);
        if (field != null)
        {
            var title = StringTable.GetStringTable(StringTable.TableData.QUEST_TRANSFER_TITLE);
            var message = string.Format(StringTable.GetStringTable(StringTable.TableData.QUEST_CONFIRM_TRANSFER), field.field_jname);
            var yesText = StringTable.GetStringTable(StringTable.TableData.QUEST_TRANSFER);
            var noText = StringTable.GetStringTable(StringTable.TableData.COMMON_CANCEL);
            OpenYesNoDialog(title, message, yesText, noText, (isYes) =>
            {
                if (isYes)
                {
                    // Unlike transfer, every confirmed return saves the flag, so WindowON hides
                    // the return button for this quest from then on.
                    SaveReturnUsedFlag();
                    FieldEntranceElement fieldEntrance = GlobalResources.instance.fieldEntranceData.find(destinationMapId, 0);
                    if (fieldEntrance != null)
                    {
                        GameCommandApi.RequestCommand("mapchange", fieldEntrance.field_no, fieldEntrance.position_x, fieldEntrance.position_y, fieldEntrance.position_z, fieldEntrance.angle);
                    }
                    else
                    {
                        GameCommandApi.RequestCommand("mapchange", destinationMapId);
                    }
                }
                else
                {
                    WindowON();
                    QuestListMenu.instance.WindowON();
                }
            });
        }
    }
    
    /// <summary>
    /// 参加ボタン押下.
    /// </summary>
    private void OnClickJoin()
    {
        if (m_category == QuestUtilInfo.OrderCategory.MAP_QUEST_JOIN)
        {      
            WindowOFF();
            QuestListMenu.instance.WindowOFF();
            
            var title = StringTable.GetStringTable(StringTable.TableData.GUILD_WINDOW_002);
            var message = StringTable.GetStringTable(StringTable.TableData.QUEST_CONFIRM_JOIN);
            OpenYesNoDialog(title, message, (isYes) =>
            {
                if (isYes)
                {
                    // Confirming the join runs the party and room capacity checks before any
                    // accept or reserve request.
                    CommonUtilBase.StartCoroutine(CheckParticipants());
                }
                else
                {
                    WindowON();
                    QuestListMenu.instance.WindowON();
                }
            });
        }
    }

    /// <summary>
    /// 報告クエストボタン押下.
    /// </summary>
    private void OnClickReportTransferButton()
    {
        // Needs the accepting NPC and its field in master data; if either is missing the tap does
        // nothing. Otherwise the window objects are deactivated directly rather than through
        // WindowOFF.
        NPCElement acceptNPCInfo = GlobalResources.instance.npcData.find(m_questElement.accept_npc);
        if (acceptNPCInfo == null)
        {
            return;
        }

        FieldElement field = GlobalResources.instance.fieldData.find(acceptNPCInfo.fieldNo);
        if (field == null)
        {
            return;
        }

        gameObject.SetActive(false);
        QuestListMenu.instance.gameObject.SetActive(false);

        string title = StringTable.GetStringTable(StringTable.TableData.QUEST_REPORT_MOVE_TITLE);
        string message = StringTable.GetStringTable(StringTable.TableData.QUEST_REPORT_MOVE_MESSAGE);
        string yesText = StringTable.GetStringTable(StringTable.TableData.QUEST_TRANSFER);
        string noText = StringTable.GetStringTable(StringTable.TableData.COMMON_CANCEL);
        OpenYesNoDialog(title, message, yesText, noText, (isYes) =>
        {
            if (isYes)
            {
                QuestUtil.QuestReportMapChange(acceptNPCInfo);
            }
            else
            {
                gameObject.SetActive(true);
                QuestListMenu.instance.gameObject.SetActive(true);
            }
        });
    }

    private void OnClickDpRecover()
    {
        // With a recovery item in the bag, the recovery window opens. Without one, a notice is
        // shown and then, unless the platform settings turn off the shop, a purchase flow runs. A
        // purchase opens recovery with the bought item, and any other outcome reopens this window.
        if (QuestUtil.isHaveDPRecoverItem(Bag))
        {
            ChangeDpRecoverWindow(null, false);
        }
        else {

            WindowOFF ();
            QuestListMenu.instance.WindowOFF ();
            var title = StringTable.GetStringTable(StringTable.TableData.QUEST_DP_RECOVER_TITLE);
            var message = StringTable.GetStringTable(StringTable.TableData.QUEST_DP_RECOVER_NO_ITEM_EXISTS);

            OpenOkDialog(title, message, ()=>
            {
                if (!AvabelSetting.Instance.GetDataOnPlatform().IgnoreACShop)
                {
                    // 課金確認
                    AcShopItemBuyMenu.Create((success, buyBag) => {
                        if (success)
                        {
                            ChangeDpRecoverWindow_UseItem (buyBag);
                        }
                        else
                        {
                            ReturnRecoverWindow();
                        }
                    }, AvabelSetting.Instance.GetDataOnPlatform().ACShopItemIdDungeonPoint, IndividualWebItemBuyDialog.ProductSituationCodeType.dp_repair, StringTable.GetStringTable(StringTable.TableData.QUEST_DP_RECOVER_TITLE));
                }
                else
                {
                    ReturnRecoverWindow();
                }
            });
        }
    }


    /// <summary>
    /// マップに入るボタン押下.
    /// </summary>
    private void OnClickMapEnter()
    {
        // Entering maps is only for NPC-accepted quests. Limited guerrilla raid quests use their
        // own enter dialog; otherwise special defeat quests create an instance map, and every
        // other quest goes through the world boss room search.
        if (m_category == QuestUtilInfo.OrderCategory.NPC_ACCEPT_ORDER)
        {
            WindowOFF();
            QuestListMenu.instance.WindowOFF();
            if (m_questElement.isGuerrillaRaidLimitQuest)
            {
                OpenQuestGraidLimitMapEnterDialog((isYes) => {
                    if (isYes)
                    {
                        StartCoroutine(MakeEnterInstanceWorldBossMap());
                    }
                    else
                    {
                        WindowON();
                        QuestListMenu.instance.WindowON();
                    }
                });
            }
            else
            {
                var title = StringTable.GetStringTable(StringTable.TableData.QUEST_INSTANCE_MAP_ENTER);
                var message = StringTable.GetStringTable(StringTable.TableData.QUEST_CONFIRM_ENTER);
                OpenYesNoDialog(title, message, (isYes) =>
                {
                    if (isYes)
                    {
                        if (m_questElement.isSpecialDefeatKind)
                        {
                            StartCoroutine(MakeEnterInstanceMap());
                        }
                        else
                        {
                            StartCoroutine(MakeEnterInstanceWorldBossMap());
                        }
                    }
                    else
                    {
                        WindowON();
                        QuestListMenu.instance.WindowON();
                    }
                });
            }
        }
    }

    /// <summary>
    /// クエスト開放ボタン押下.
    /// </summary>
    private void OnClickOpenQuest()
    {
        if (!m_questElement.isEnableOpenQuest)
        {
            return;
        }

        WindowOFF();
        QuestListMenu.instance.WindowOFF();

        // Buying the quest's open item goes straight to the finish dialog, using the bought item's
        // unique number, and clears the transfer and return flags; a cancelled purchase restores
        // the windows.
        AcShopItemBuyMenu.Create((success, bag) => {
            if (success)
            {
                var menu = OpenQuestFinishDialog();
                menu.InitUseOpenItemStart(m_questElement, campaignElement, m_category, Bag, EqInfo, m_titleLabel.text, bag.itemUniqueNo);
                DeleteTransferReturnUsedFlags();
            }
            else
            {
                WindowON();
                QuestListMenu.instance.WindowON();
            }
        }, QuestUtil.GetQuestOpenItemID(m_questElement), IndividualWebItemBuyDialog.ProductSituationCodeType.quest_open, StringTable.GetStringTable(StringTable.TableData.QUEST_ARCH_DESC));
    }

    private IEnumerator OnClickViewProgress()
    {
        // Stops the auto guide only when it is running in guide-and-quest mode, since changing the
        // tracked quest affects what it follows.
        if(PlayerController.inst.autoGuideController.IsRunning && PlayerController.inst.autoGuideController.CurrentAutoType == Avabel.AutoGuide.AutoGuidePlayerController.AutoType.GuideAndQuest)
        {
            PlayerController.inst.autoGuideController.StopNode();
        }
        // Tapping the tracked quest stops tracking at once; tapping any other quest waits for the
        // manager's prompt and marks the button selected only on yes.
        if (SceneManager.questProgressManager.progressQuestId == m_questElement.quest_id)
        {
            SceneManager.questProgressManager.SuspendQuest();
            ChangeViewProgressButtonState(false);
        }
        else
        {
            isYesNoSelect = true;
            yield return SceneManager.questProgressManager.SetQuestData(
                (isYes) =>
                {
                    if (isYes)
                    {
                        ChangeViewProgressButtonState(true);
                    }
                },
                m_questElement,
                m_acceptQuestInfo,
                Bag,
                EqInfo);
            isYesNoSelect = false;
        }
    }

    /// <summary>
    /// バックキー押下.
    /// </summary>
    public override void OnBackKey()
    {
        // Back closes the window only while it is shown and no progress prompt is pending.
        if (m_backEventSkip || isYesNoSelect)
        {
            return;
        }
        else
        {
            WindowClose();
        }
    }

    /// <summary>
    /// クエスト画面からキーコンフィグの設定が出来るようにしとく
    /// </summary>
    private void SetFocus()
    {
        // Registers every button that could appear, plus the detail frame, for cursor key control
        // on this window's object.
        m_FocusCom = UIFocusableComponent.CreateAndSetFocus(GetFocusObjList().ToArray(), UIFocusableComponent.OperationMode.Cursor, gameObject);
    }

    /// <summary>
    /// キーコンフィグのフォーカスリストを取得する
    /// </summary>
    public List<GameObject> GetFocusObjList()
    {
        // Capacity 23 matches the entries added: the detail frame plus 22 button objects, each
        // taken as the parent of its label.
        List<GameObject> f_list = new List<GameObject>(23);

        f_list.Add(m_questDetailFrame);

        f_list.Add(m_accOdrOpenQuestLabel.transform.parent.gameObject);
        f_list.Add(m_accOdrViewProgressLabel.transform.parent.gameObject);
        f_list.Add(m_accOdrDeliverLabel.transform.parent.gameObject);
        f_list.Add(m_accOdrEnterLabel.transform.parent.gameObject);
        f_list.Add(m_accOdrQuestTransferLabel.transform.parent.gameObject);
        f_list.Add(m_accOdrQuestReturnLabel.transform.parent.gameObject);
        f_list.Add(m_ReportTransferButtonLabel.transform.parent.gameObject);
        f_list.Add(m_accOdrFinishLabel.transform.parent.gameObject);
        f_list.Add(m_accOdrSuspendLabel.transform.parent.gameObject);
        f_list.Add(m_accOdrCancelLabel.transform.parent.gameObject);
        f_list.Add(m_clrOdrCancelLabel.transform.parent.gameObject);

        f_list.Add(m_guerrillaQuestDpEnterLabel.transform.parent.gameObject);
        f_list.Add(m_guerrillaQuestFinishLabel.transform.parent.gameObject);
        f_list.Add(m_guerrillaQuestDpRecoverLabel.transform.parent.gameObject);
        f_list.Add(m_guerrillaQuestCancelLabel.transform.parent.gameObject);

        f_list.Add(m_mapQuestJoinLabel.transform.parent.gameObject);
        f_list.Add(m_mapQuestCancelLabel.transform.parent.gameObject);

        f_list.Add(m_noOrderOKLabel.transform.parent.gameObject);
        f_list.Add(m_noOrderCancelLabel.transform.parent.gameObject);

        f_list.Add(m_worldQuestDeliverLabel.transform.parent.gameObject);
        f_list.Add(m_worldQuestFinishLabel.transform.parent.gameObject);
        f_list.Add(m_worldQuestCancelLabel.transform.parent.gameObject);

        return f_list;
    }

    /// <summary>
    /// 検査処理を行う
    /// </summary>
    private IEnumerator CheckParticipants()
    {
        // Shows a connect dialog while room capacity and party info are fetched, then waits
        // another half second before removing it.
        bool isRoomCapacityOk = false;
        CommonUtilBase.CreateConnectDialog();
        yield return CheckParticipantsNum((res) => { isRoomCapacityOk = res; });
        yield return CommonUtilBase.StartCoroutine(PartyManager.inst.GetPartyInfoExecCor());
        yield return new WaitForSeconds(0.5f);
        CommonUtilBase.DeleteConnectDialog();

        // Joining needs party membership and a room with space. When the room is full or its
        // details did not arrive, the recruit message is used; otherwise the party error is shown.
        // Either way, closing the dialog closes the window.
        if(!PartyManager.inst.IsPartyAffiliation() || !isRoomCapacityOk)
        {
            var title = StringTable.GetStringTable(StringTable.TableData.NOTICE_WORD);
            var message = StringTable.GetStringTable(isRoomCapacityOk ? StringTable.TableData.QUEST_PARTY_ERROR_MEMBERS : StringTable.TableData.BULLETINBOARD_RECRUIT_WINDOW_008);
            OpenOkDialog(title, message,
                ()=>
                {
                    //Cancel
                    WindowClose();
                });
            yield break;
        }

        // Accepts the quest before joining; the accept result is not checked, and the join starts
        // either way.
        yield return CommonApi.QuestAcceptStart(
            (res) => {
                // 受注処理
            },
            m_questElement.quest_id,
            true
        );

        // 参加処理
        StartCoroutine(JoinInstanceMap());
        yield break;
    }

    /// <summary>
    /// Reports true when the room's player count is below its maximum: 3 players with a maximum of
    /// 4 gives true. When the detail callback gets null, res is never called, so the caller's value
    /// stays false.
    /// </summary>
    private Coroutine CheckParticipantsNum(System.Action<bool> res)
    {
        PvpRoomDetailInfo? info = null;
        return CommonApi.PvpGetRoomDetailStart((arg1) =>
        {
            if (arg1 != null)
            {
                info = arg1;
                res(info.Value.playerInfoS.Length < info.Value.maximum_join);
            }
        }, m_roomInfo.Value.room_uid);
    }

    private OkWindowExec OpenOkDialog(string titleText, string messageText, System.Action onCloseCallback)
    {
        var menu = OkWindowExec.Create((_) =>
        {
            onCloseCallback();
        }, titleText, messageText);
        return menu;
    }

    /// <summary>
    /// Same as the three-argument overload, then replaces the OK button text.
    /// </summary>
    private OkWindowExec OpenOkDialog(string titleText, string messageText, string okButtonText, System.Action onCloseCallback)
    {
        var menu = OpenOkDialog(titleText, messageText, onCloseCallback);
        menu.SetButtonLabelText(okButtonText);
        return menu;
    }

    private YesNoExec OpenYesNoDialog(string titleText, string messageText, System.Action<bool> onCloseCallback)
    {
        return YesNoExec.Create(onCloseCallback, titleText, messageText);
    }

    private YesNoExec OpenYesNoDialog(string titleText, string messageText, string yesButtonText, string noButtonText, System.Action<bool> onCloseCallback)
    {
        var menu = OpenYesNoDialog(titleText, messageText, onCloseCallback);
        menu.SetButtonText(yesButtonText, noButtonText);
        return menu;
    }

    private QuestConfirmMenu OpenQuestConfirmDialog(QuestConfirmMenu.ConfirmType confirmType)
    {
        var menu = QuestConfirmMenu.Create();
        menu.InitInfo(confirmType, m_questElement, campaignElement, m_category, m_acceptQuestInfo, Bag, EqInfo, m_titleLabel.text, achieve, m_questClearInfo);
        return menu;
    }

    private QuestFinishMenu OpenQuestFinishDialog()
    {
        return QuestFinishMenu.Create();
    }

    private QuestTargetItemSelectMenu OpenQuestTargetItemSelectDialog()
    {
        GameObject parent = CommonApiBase.CreateUi(GameConstants.UI_ROOT_PATH, "ui/QuestWindow/QuestTargetItemSelectWindow");
        QuestTargetItemSelectMenu menu = parent.GetComponent<QuestTargetItemSelectMenu>();
        menu.InitStart(m_questElement, Bag, Garage, EqInfo, m_acceptQuestInfo);
        return menu;
    }

    private QuestGraidLimitMapMatchDialog OpenQuestGraidLimitMapMatchDialog()
    {
        var title       = StringTable.GetStringTable(StringTable.TableData.QUEST_GRAID_LIMIT_MATCH_TITLE);
        var message     = StringTable.GetStringTable(StringTable.TableData.QUEST_GRAID_LIMIT_MATCH_MESSAGE);
        // The title string also serves as the button label. The close callback does nothing
        // because MatchingWaitGraidBossMap reads the result by polling MatchSuccess.
        var buttonLabel = StringTable.GetStringTable(StringTable.TableData.QUEST_GRAID_LIMIT_MATCH_TITLE);

        var messageUNLocked = StringTable.GetStringTable(StringTable.TableData.QUEST_GRAID_LIMIT_UNLOCKED_MESSAGE);
        var menu = QuestGraidLimitMapMatchDialog.Create((_) =>
        {
        }, m_questElement, title, message, buttonLabel, messageUNLocked);
        return menu;
    }

    private QuestGraidLimitMapEnterDialog OpenQuestGraidLimitMapEnterDialog(System.Action<bool> onCloseCallback)
    {
        var title   = StringTable.GetStringTable(StringTable.TableData.QUEST_INSTANCE_MAP_ENTER);
        var message = StringTable.GetStringTable(StringTable.TableData.QUEST_CONFIRM_ENTER);
        var yesButtonText = StringTable.GetStringTable(StringTable.TableData.QUEST_GRAID_LIMIT_MAP_LIMIT_CONFIRM);
        var menu    = QuestGraidLimitMapEnterDialog.Create(onCloseCallback, title, message, yesButtonText);
        return menu;
    }

    /// <summary>
    /// Key for the one-time return flag. Account quests leave the player number out, so quest 123
    /// gives "Quest_Return__123" for every character, and player 45 gives "Quest_Return_45_123".
    /// With no quest loaded the key is empty.
    /// </summary>
    string ReturnPrefsKey {
        get {
            if ( m_questElement == null )
                return string.Empty;

            var userIdString = string.Empty;
            if (!m_questElement.isAccountQuest)
                userIdString = NetManager.inst.mainPlayer.playerNo.ToString();

            return string.Format("Quest_Return_{0}_{1}", userIdString, m_questElement.quest_id);
        }
    }

    private bool LoadReturnUsedFlag() {
        // A missing key reads as 0, so a return counts as used only after SaveReturnUsedFlag
        // stores 1.
        return PlayerPrefs.GetInt(ReturnPrefsKey) != 0;
    }

    private void SaveReturnUsedFlag() {
        PlayerPrefs.SetInt(ReturnPrefsKey, 1);
    }
    
    /// <summary>
    /// Built the same way as ReturnPrefsKey, with a Transfer prefix, so transfer and return flags
    /// are tracked separately.
    /// </summary>
    string TransferPrefsKey {
        get {
            if ( m_questElement == null )
                return string.Empty;

            var userIdString = string.Empty;
            if (!m_questElement.isAccountQuest)
                userIdString = NetManager.inst.mainPlayer.playerNo.ToString();

            return string.Format("Quest_Transfer_{0}_{1}", userIdString, m_questElement.quest_id);
        }
    }

    private bool LoadTransferUsedFlag() {
        return PlayerPrefs.GetInt(TransferPrefsKey) != 0;
    }

    private void SaveTransferUsedFlag() {
        PlayerPrefs.SetInt(TransferPrefsKey, 1);
    }

    /// <summary>
    /// Clears all per-quest travel state when a quest is suspended, finished or opened: transfer
    /// and return flags, the out-of-quest and reportable keys for this player and quest, and the
    /// quest menu icon, whose field and quest numbers are reset to 0.
    /// </summary>
    private void DeleteTransferReturnUsedFlags()
    {
        if (PlayerPrefs.HasKey(TransferPrefsKey))
        {
            PlayerPrefs.DeleteKey(TransferPrefsKey);
        }
        if (PlayerPrefs.HasKey(ReturnPrefsKey))
        {
            PlayerPrefs.DeleteKey(ReturnPrefsKey);
        }
        if (PlayerPrefs.HasKey("Out_Of_Quest_" + NetManager.inst.mainPlayer.playerNo + "_" + m_questElement.quest_id))
        {
            PlayerPrefs.DeleteKey("Out_Of_Quest_" + NetManager.inst.mainPlayer.playerNo + "_" + m_questElement.quest_id);
        }
        if (PlayerPrefs.HasKey(GameConstants.GetPrefsKey_ReportableQuest(NetManager.inst.mainPlayer.playerNo, m_questElement.quest_id)))
        {
            PlayerPrefs.DeleteKey(GameConstants.GetPrefsKey_ReportableQuest(NetManager.inst.mainPlayer.playerNo, m_questElement.quest_id));
        }
        if (MenuIconExec.IsExistsIcon(MenuIconDatas.IconKind.Quest))
        {
            MenuIconExec.DeleteIcon(MenuIconDatas.IconKind.Quest);
            GameSystem.inst.menuIconDatas.fieldNo = 0;
            GameSystem.inst.menuIconDatas.questNo = 0;
        }
    }
}
