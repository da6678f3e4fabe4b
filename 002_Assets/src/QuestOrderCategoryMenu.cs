/*
 * Drives the quest category window opened either at an NPC or from the player's own menu. InitInfo
 * hides the window and runs InfoUpdate. InfoUpdate fetches server time, accepted and cleared
 * quests, inventory, status, equipment, achievements and special battle rooms. It stops accepted
 * quests that are no longer valid and, for NPCs only, accepts or reserves world and guild quests,
 * then sorts the master quest data into no-order, accepted, report and cleared lists. Category
 * buttons pass those lists to QuestListMenu.instance and record the choice so
 * LastSelectCategoryList can restore it. The eligibility checks read fields that InfoUpdate fills,
 * so they assume it has already run.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

public class QuestOrderCategoryMenu : UiPanelControl {

  /// <summary>
  /// Set in Awake and cleared in OnDestroy. OnQuestFinish reads it and does nothing when no window
  /// exists.
  /// </summary>
  public static QuestOrderCategoryMenu instance { get; private set; }

  public enum MenuType {
    NPC,
    PC,
  }

  /// <summary>
  /// Selects the branch of isEnableAcceptOrderQuest. NO_ORDER rejects world, world boss and
  /// guerrilla raid quests and applies the display flag and display dates. WORLD_AUTO_ACCEPT keeps
  /// only those three kinds.
  /// </summary>
  private enum AccpetOrderType { //受注画面からデータ取得してくる速度に差が大きい
    NO_ORDER,       //通常版は処理軽い
    WORLD_AUTO_ACCEPT, //ワールドクエは重い
  }

  [SerializeField] private UILabel m_titleLabel;
  [SerializeField] private UILabel m_closeBtnLabel;

  [SerializeField] private GameObject m_buttonObjectParent;
  
  [SerializeField] private UILabel m_npcNoOrderLabel;
  [SerializeField] private UILabel m_npcInOrderLabel;
  [SerializeField] private UILabel m_npcMapQuestLabel;

  [SerializeField] private UILabel m_pcInOrderLabel;
  [SerializeField] private UILabel m_pcClearOrderLabel;
  [SerializeField] private UILabel m_npcReportBtnLabel;
  [SerializeField] private UILabel m_pcReportBtnLabel;
  
  [SerializeField] private GameObject m_helpBookButton;
  private HelpBookElement m_helpBookElement;

  [SerializeField] private UIGrid m_npcDispGrid;
    
  
  private bool m_protoDebug;

  private MenuType m_menuType;

  /// <summary>
  /// Refilled by GetQuestAcceptList. InfoUpdate also removes each entry it sends to QuestStopStart,
  /// so after a refresh the list holds only quests still accepted.
  /// </summary>
  private List<QuestAcceptInfo> m_questAcceptInfo;
  private List<QuestWorldAcceptInfo> m_questWorldAcceptInfo;
  private List<QuestWorldServerStatusInfo> m_questWorldServerStatusInfo;
  /// <summary>
  /// Set to null at the start of InfoUpdate and filled when the clear list arrives.
  /// isEnableAcceptOrderQuest, isQuestTriggerClear and isEnableAcceptGroupQuest iterate it, so they
  /// may only run after that point.
  /// </summary>
  private QuestClearInfo[] m_questClearInfo;
  /// <summary>
  /// Bag and garage are refreshed only when InfoUpdate is called with _inventory_req true;
  /// otherwise the previous arrays are kept. isQuestTriggerClear searches both for item-use quests.
  /// </summary>
  private InventoryListResponsePacket.Bag[] m_bag;
  private InventoryListResponsePacket.Bag[] m_garage;
  private ChrStatResponsePacket m_chrStatus;
  private EquipListResponsePacket m_EqInfo;
  private PvpRoomInfo[] m_roomInfoS;
  private int[] m_achieve;

  /// <summary>
  /// These four lists are cleared and rebuilt by InfoUpdate. m_mapQuestEnterList is rebuilt
  /// separately by GetSpecialDefeatRoomList.
  /// </summary>
  private List<QuestElement> m_noOrderQuestList;
  private List<QuestElement> m_acceptOrderQuestList;
  private List<QuestElement> m_clearOrderQuestList;
  private List<PvpRoomInfo> m_mapQuestEnterList;
  private List<QuestElement> m_reportQuestList;

  /// <summary>
  /// Replaced by InitInfo with the caller's shop numbers. The re-init methods pass the stored value
  /// back in, so a refresh keeps the same shop filter.
  /// </summary>
  private int[] m_shopNo = new int[1];
  /// <summary>
  /// Saved by InitInfo and WindowFrameOut, restored by WindowFrameIn.
  /// </summary>
  private Vector3 m_pos_save = Vector3.zero;

  /// <summary>
  /// True while the window is hidden or moved off screen, so OnBackKey does not close it then.
  /// </summary>
  private bool m_backEventSkip;

  /// <summary>
  /// Update watches this shop object while m_acShopActive is true. Once the object is destroyed,
  /// the window slides back in and reloads.
  /// </summary>
  private GameObject m_AcShopObj;
  private bool m_acShopActive;

  /// <summary>
  /// Makes the equipment request run only on the first InfoUpdate of this window's lifetime.
  /// </summary>
  private bool m_equipInfoGet = false;
  /// <summary>
  /// Excludes world, world boss, guerrilla raid and item-use quests. Example: 5 accepted quests of
  /// which 2 are world quests gives 3. SimpleMenu compares this against the accept limit.
  /// </summary>
  public int AcceptQuestNum { get { return m_acceptOrderCount; } }

  public int[] ShopNo { get { return m_shopNo; } }

  private int m_acceptOrderCount;

  /// <summary>
  /// Written only by SelectCategoryCore and reset by InitInfo. LastSelectCategoryList and
  /// ResetTutorialGuideFinger read them.
  /// </summary>
  private List<QuestElement> m_lastQuestList;
  /// <summary>
  /// Not reset by InitInfo, so the value from an earlier CreateTutorialGuideFinger call carries
  /// over into the next one.
  /// </summary>
  private QuestUtilInfo.OrderCategory tutorialQuestOrderCategory = QuestUtilInfo.OrderCategory.NPC_REPORT_ORDER;
  private QuestUtilInfo.OrderCategory m_lastCategory;
  /// <summary>
  /// Set when a tutorial finger is created and cleared only when DestroyTutorialGuideFinger removes
  /// an existing finger.
  /// </summary>
  public int? TutorialQuestId { get; private set; }

  private System.DateTime m_serverTime;

  public ChrStatResponsePacket ChrStatus {
    get { return m_chrStatus; }
    set { m_chrStatus = value; }
  }

  /// <summary>
  /// Reads the status packet, so it is valid only after InfoUpdate has fetched it.
  /// </summary>
  public int DP {
    get { return m_chrStatus.inAdventurePoint; }
  }

  public InventoryListResponsePacket.Bag[] Bag {
    get { return m_bag; }
    set { m_bag = value; }
  }

  public InventoryListResponsePacket.Bag[] Garage {
    get { return m_garage; }
    set { m_garage = value; }
  }

  public EquipListResponsePacket EqInfo { get { return m_EqInfo; } }

  public int[] Achieve {
    get { return m_achieve; }
  }

  public System.DateTime ServerTime {
    get { return m_serverTime; }
  }

  public bool ProtoDebug {
    set { m_protoDebug = value; }
  }

  /// <summary>
  /// Set by InitStartAfterAccept / InitStartAfterStop and consumed by the next InitInfo, which
  /// clears it after reading.
  /// </summary>
  private bool m_isAfterAccept = false;
  private bool m_isAfterStop = false;

  /// <summary>
  /// True from Awake until the end of the first full InitInfo. It limits SimpleMenu to the first
  /// NPC opening.
  /// </summary>
  private bool m_firstInit = false;

  protected override void Awake() {
    base.Awake();
    
    AddRedirectComponentToChild(m_buttonObjectParent);

    instance = this;

    m_noOrderQuestList = new List<QuestElement>();
    m_acceptOrderQuestList = new List<QuestElement>();
    m_clearOrderQuestList = new List<QuestElement>();
    m_reportQuestList = new List<QuestElement>();
    m_questAcceptInfo = new List<QuestAcceptInfo>();
    m_questWorldAcceptInfo = new List<QuestWorldAcceptInfo>();
    m_questWorldServerStatusInfo = new List<QuestWorldServerStatusInfo>();
    m_mapQuestEnterList = new List<PvpRoomInfo>();
    // Created here so OnQuestFinish can add to it at any time after Awake.
    m_reportedQuestList = new List<QuestElement>();

    m_titleLabel.text = StringTable.GetStringTable((StringTable.TableData)2789);
    m_closeBtnLabel.text = StringTable.GetStringTable((StringTable.TableData)2790);
    m_npcNoOrderLabel.text = StringTable.GetStringTable((StringTable.TableData)2791);
    m_npcInOrderLabel.text = StringTable.GetStringTable((StringTable.TableData)2792);
    m_pcInOrderLabel.text = StringTable.GetStringTable((StringTable.TableData)2792);
    m_pcClearOrderLabel.text = StringTable.GetStringTable((StringTable.TableData)2793);
    m_npcMapQuestLabel.text = StringTable.GetStringTable((StringTable.TableData)2794);

    // The quest list window is created alongside this one and given a back reference. InfoUpdate
    // later passes it the clear list.
    var questListWindowObj = CommonApi.CreateUi(GameConstants.UI_ROOT_PATH, "ui/QuestWindow/QuestListWindow");
    questListWindow = questListWindowObj.GetComponent<QuestListMenu>();
    questListWindow.CategoryMenu = this;

    // Turned back off in WindowCloseTask when the window closes.
    PlayerController.inst.IsLvEffectBuildStop = true;
    
    m_firstInit = true;
  }

  private void OnDestroy() {
    instance = null;
  }

  //ヘルプブックが設定されているかチェック
  private void SetHelpBookElement()
  {
    // Once a help book is found, the lookup is never repeated for this instance. It depends on
    // m_menuType, so it is called only after InitInfo has set the type.
    if (m_helpBookElement != null) {
      return;
    }
    UiWindowNameEnum window_name = UiWindowNameEnum.QuestOrderCategoryMenu_NPC;
    if(m_menuType == MenuType.PC) {
      window_name = UiWindowNameEnum.QuestOrderCategoryMenu_PC;
    }

    // The entry is a nullable struct. The help book is looked up only when an entry exists for
    // this window type and is enabled; in every other case the button is hidden.
    ContentInviteElement? content_invite = GlobalResources.instance.contentInviteData.Find(window_name);
    if(content_invite != null) {
      if(content_invite.Value.isEnable == true) {
        m_helpBookElement = GlobalResources.instance.helpBookData.find(content_invite.Value.help_book_id);
      }
    }

    if(m_helpBookElement == null) {
      m_helpBookButton.SetActive(false);
    }

  }

  private void Update()
  {
    // The shop opened from OnClickTask destroys its own object. Detecting that here restores the
    // position and reruns InitStart with a full refresh, inventory included.
    if(m_acShopActive == true) {
      if(m_AcShopObj == null) {
        WindowFrameIn();
        m_acShopActive = false;
        UIManager.MainUIVisible = false;
        InitStart(m_menuType, m_shopNo);
      }
    }
  }

  private static readonly string TUTORIAL_JOBCHANGE_KEY = "Tutorial_jobChange";
  /// <summary>
  /// Points a tutorial finger at one NPC button, checking the report list, then the no-order list,
  /// then the accepted list, and stopping at the first list that holds a tutorial quest.
  /// </summary>
  private void CreateTutorialGuideFinger()
  {
    if (m_menuType != MenuType.NPC) return;

    var reportQuestElement =
      m_reportQuestList.Find((questElement) => IsTutorialQuest(questElement));
    if (reportQuestElement != null)
    {
      TutorialQuestId = reportQuestElement.quest_id;
      tutorialQuestOrderCategory = QuestUtilInfo.OrderCategory.NPC_REPORT_ORDER;
      tutorialGuideFingerObject = QuestTutorialGuideCreate.CreateQuestTapGuide(
        new Vector3(120, -48, -100),
        m_npcReportBtnLabel.transform.parent.gameObject);
      return;
    }

    var noOrderElement =
      m_noOrderQuestList.Find((questElement) => IsTutorialQuest(questElement));
    if (noOrderElement != null)
    {
      TutorialQuestId = noOrderElement.quest_id;
      tutorialQuestOrderCategory = QuestUtilInfo.OrderCategory.NO_ORDER;
      tutorialGuideFingerObject = QuestTutorialGuideCreate.CreateQuestTapGuide(
        new Vector3(120, -48, -100),
        m_npcNoOrderLabel.transform.parent.gameObject);
      return;
    }

    var acceptOrderElement =
      m_acceptOrderQuestList.Find((questElement) => IsTutorialQuest(questElement));
    if (acceptOrderElement != null)
    {
      // 他に進行中があるとならないので、ここの順番が後
      if (tutorialQuestOrderCategory == QuestUtilInfo.OrderCategory.NO_ORDER)
      {
        TutorialQuestId = acceptOrderElement.quest_id;
        tutorialQuestOrderCategory = QuestUtilInfo.OrderCategory.NPC_ACCEPT_ORDER;
        tutorialGuideFingerObject = QuestTutorialGuideCreate.CreateQuestTapGuide(
          new Vector3(120, -48, -100),
          m_closeBtnLabel.transform.parent.gameObject);
      }
      return;
    }
  }

  private GameObject tutorialGuideFingerObject;
  private QuestListMenu questListWindow;

  /// <summary>
  /// TutorialQuestId is cleared only when a finger object exists to destroy.
  /// </summary>
  private void DestroyTutorialGuideFinger()
  {
    if (tutorialGuideFingerObject)
    {
      Destroy(tutorialGuideFingerObject);
      tutorialGuideFingerObject = null;
      TutorialQuestId = null;
    }
  }

  /// <summary>
  /// The finger stays visible unless the player is already on the tutorial's category; an
  /// accepted-list finger is always visible. Example: finger for NO_ORDER with the no-order list
  /// open hides it, and switching to the cleared list shows it again.
  /// </summary>
  private void ResetTutorialGuideFinger()
  {
    if (tutorialGuideFingerObject)
    {
      tutorialGuideFingerObject.SetActive(
        tutorialQuestOrderCategory == QuestUtilInfo.OrderCategory.NPC_ACCEPT_ORDER ||
        !(m_lastCategory == tutorialQuestOrderCategory));
    }
  }

  /// <summary>
  /// Full load: no one-second delay and inventory re-requested. Used for the first opening and
  /// after the shop closes.
  /// </summary>
  public void InitStart(MenuType _type, params int[] _shop_no)
  {
    StartCoroutine( InitInfo(_type, _shop_no, true, true));
  }

  public void InitStartAfterAccept()
  {
    m_isAfterAccept = true;
    StartCoroutine( InitInfo( m_menuType, m_shopNo, false, false ) ); //inventoryを再度要求しないことが重要
  }

  public void InitStartAfterStop()
  {
    m_isAfterStop = true;
    StartCoroutine( InitInfo( m_menuType, m_shopNo, false, false ) ); //inventoryを再度要求しないことが重要

  }

  /// <summary>
  /// Waits one second and re-requests inventory.
  /// </summary>
  public void InitStartAfterFinish()
  {
    StartCoroutine( InitInfo( m_menuType, m_shopNo, false, true ) );
  }

  /// <summary>
  /// Skips the delay and keeps the current bag and garage arrays. Called only from InfoUpdate,
  /// after a reserved world quest turns out to have started.
  /// </summary>
  void InitStartAfterWorldAcceptReserve()
  {
    StartCoroutine(InitInfo(m_menuType, m_shopNo, true, false ) );//貯めているものがあるのでinventoryを再度要求する
  }
  
  /// <summary>
  /// Order matters: the menu type and shop numbers are stored before InfoUpdate, which filters by
  /// them, and both windows stay hidden until the lists are ready.
  /// </summary>
  private IEnumerator InitInfo(MenuType _type, int[] _shop_no, bool _wait_skip, bool _inventory_req)
  {
    // WindowCloseTask restores the main UI under the same condition.
    if (_type == MenuType.PC || m_protoDebug)
    {
      UIManager.MainUIVisible = false;
    }

    m_menuType = _type;
    m_shopNo = _shop_no;

    m_pos_save = transform.localPosition;

    // Clears the remembered category so a reload starts from the default view.
    m_lastQuestList = null;
    m_lastCategory = QuestUtilInfo.OrderCategory.NO_ORDER;

    DestroyTutorialGuideFinger();
    
    CommonUtilBase.SetChildActiveRecursively(this.gameObject, false);
    CommonUtilBase.SetChildActiveRecursively(QuestListMenu.instance.gameObject, false);
    
    yield return InfoUpdate(_type, _shop_no, _wait_skip, _inventory_req);
    
    CreateTutorialGuideFinger();
    
    //クエスト受注・リジェした場合、ウィンドウを綺麗に保つための処理
    if (m_isAfterAccept)
    {
      m_isAfterAccept = false;
      if(m_noOrderQuestList.Exists( (QuestElement q) => {
          return q.genre == QuestListMenu.instance.LastSelectedGenreName;
        }) == true) {
        SelectCategoryCore( m_noOrderQuestList,  QuestUtilInfo.OrderCategory.NO_ORDER);
        QuestListMenu.instance.CreateGenreList( m_noOrderQuestList,  QuestUtilInfo.OrderCategory.NO_ORDER , m_questAcceptInfo );

        CommonUtilBase.StartCoroutine( QuestListMenu.instance.SelectGenre( QuestListMenu.instance.LastSelectedGenreName ) );

        yield break;
      }
    }
    
    // The same for a stop, using the accepted list; it also returns early.
    if (m_isAfterStop)
    {
      m_isAfterStop = false;
      if( m_acceptOrderQuestList.Exists((QuestElement q) => {
          return q.genre == QuestListMenu.instance.LastSelectedGenreName;
        } ) == true ) {
        SelectCategoryCore( m_acceptOrderQuestList, QuestUtilInfo.OrderCategory.NPC_ACCEPT_ORDER );     QuestListMenu.instance.CreateGenreList( m_acceptOrderQuestList  , QuestUtilInfo.OrderCategory.NPC_ACCEPT_ORDER     , m_questAcceptInfo );

        CommonUtilBase.StartCoroutine( QuestListMenu.instance.SelectGenre( QuestListMenu.instance.LastSelectedGenreName ) );

        yield break;
      }
    }

    
    CommonUtilBase.SetChildActiveRecursively(QuestListMenu.instance.gameObject, true);
    CommonUtilBase.SetChildActiveRecursively(this.gameObject, true);

    //それ以外は初期化
    if (m_menuType == MenuType.NPC)
    {
      SelectCategory(m_noOrderQuestList, QuestUtilInfo.OrderCategory.NO_ORDER);
    }
    else
    {
      SelectCategory(m_acceptOrderQuestList, QuestUtilInfo.OrderCategory.PC_ACCEPT_ORDER);
    }

    SetHelpBookElement();
    WindowON();

    //NPCでの最初の呼び出しなら、簡易メニューを表示し、適宜ウィンドウを閉じる
    if( m_firstInit == true && m_menuType == MenuType.NPC ) {
      yield return SimpleMenu();
      //簡易メニューでは受注 or 報告 or クローズするだけにして
      //個別の画面立ち上げテンポ上げるためにクエスト一覧は常に立ち上げておく、というか立ち上がっているフラグ状態あるシーンにいておく
    }
    m_firstInit = false;
  }

  /// <summary>
  /// Waits one second, re-requests inventory and passes isReInit false, so a started reserved world
  /// quest does not trigger another InitInfo.
  /// </summary>
  public IEnumerator InfoUpdate()
  {
    yield return InfoUpdate(m_menuType, m_shopNo, false, true, false);
  }
  
  /// <summary>
  /// Refreshes every source, stops or accepts quests on the server, then rebuilds the lists and
  /// button labels. Each request is awaited in turn because later steps read earlier results.
  /// </summary>
  public IEnumerator InfoUpdate(MenuType _type, int[] _shop_no, bool _wait_skip, bool _inventory_req, bool isReInit = true)
  {
    m_noOrderQuestList.Clear();
    m_acceptOrderQuestList.Clear();
    m_reportQuestList.Clear();
    m_clearOrderQuestList.Clear();
    
    m_questClearInfo = null;
    // Set below when any accepted quest reaches full progress, whatever its shop.
    isExistReportQuest = false;

    // 回線接続(通信)ダイアログを作成する.
    CommonUtilBase.CreateConnectDialog();
    // サーバー時刻取得
    yield return CommonApi.GetServerTimeOnLocale((DateTime t) => {
      m_serverTime = t;
    });

    // Full-refresh callers skip this delay; the re-init paths keep it.
    if(_wait_skip == false) {
      yield return new WaitForSeconds(1f);
    }

    //クエスト受注状態取得(NPCの全てのクエストから）
    yield return GetQuestAcceptList();

    //クリア状態取得(NPCの全てのクエストから）
    yield return CommonApi.QuestClearListStart((QuestClearListResponse _obj) => {
      m_questClearInfo = _obj.infoS;
      // The quest list window keeps its own reference to the same clear info.
      questListWindow.QuestClearInfo = _obj.infoS;
    });

    if(_inventory_req == true) {
      
      m_bag = null;
      yield return CommonUtilBase.StartCoroutine(GetBagInfo((InventoryListResponsePacket.Bag[] bag) =>{
        m_bag = bag;
      }));

      m_garage = null;

      yield return CommonUtilBase.StartCoroutine(GetGarageInfo((InventoryListResponsePacket.Bag[] garage) =>{
        m_garage = garage;
      }));      
    }

    //ステータス情報はfont_rarelityで利用するため保持しておく
    yield return NetManager.inst.ExchangePacket<ChrStatResponsePacket>(
      (ChrStatResponsePacket obj) => {
        m_chrStatus = obj;
      },
      new ChrStatRequestPacket());

    //装備情報取得。
    if (m_equipInfoGet == false) {
      m_equipInfoGet = true;
      yield return NetManager.inst.ExchangePacket<EquipListResponsePacket>(
        (EquipListResponsePacket obj) => {
          m_EqInfo = obj;
        },
        new EquipListRequestPacket());
    }

    //昇華情報を取得する
    yield return CommonApi.AchieveGetClearListStart((int[] dst) => {
      m_achieve = dst;
    });

    // フィールドボス[孤立]のメニューを開くとき、特殊戦闘ルーム一覧で取得
    yield return GetSpecialDefeatRoomList();

    //受注済み、未クリアのクエストについて確認
    //時間切れしたらクエスト受注中。クリアしていない状態からかれさせる
    //タイムアップを調べるのが条件
    List<QuestAcceptInfo> _stopList = new List<QuestAcceptInfo>();
    List<QuestElement> silentStopQuestList = new List<QuestElement>();

    foreach (var acceptInfo in m_questAcceptInfo)
    {
      if (acceptInfo.IsEnableQuest(m_serverTime) == false)
      {
        _stopList.Add(acceptInfo);
        continue;
      }
      
      // Accepted quests missing from the master data are neither stopped nor shown.
      QuestElement questElement = GlobalResources.instance.questData.find(acceptInfo.quest_id);
      if (questElement == null)
      {
        continue;
      }

      // Event weekly quests, and daily or weekly quests with a time limit, are stopped once server
      // time passes their end time.
      if (questElement.isEventWeeklyType)
      {
        //受注後、終了した場合
        if (m_serverTime > questElement.endDateTime)
        {
          _stopList.Add(acceptInfo);
          continue;
        }
      }

      if (questElement.isDailyQuest && questElement.isTimeLimitSet)
      {
        //受注後、終了した場合
        if (m_serverTime > questElement.endDateTime)
        {
          _stopList.Add(acceptInfo);
          continue;
        }
      }
      
      if (questElement.isWeeklyType && questElement.isTimeLimitSet)
      {
        //受注後、終了した場合
        if (m_serverTime > questElement.endDateTime)
        {
          _stopList.Add(acceptInfo);
          continue;
        }
      }

      if (!isEnableAcceptGroupQuest(questElement))
      {
        _stopList.Add(acceptInfo);
        silentStopQuestList.Add(questElement);
      }
    }

    // Stops run one at a time. The last argument is true only for the final entry; with 3 entries,
    // only the third call gets true.
    int _stop_idx = 0;
    List<int> _stopSuccsessList = new List<int>();
    foreach (var _info in _stopList)
    {
      yield return CommonApi.QuestStopStart((int _res) => {
          // Only result 16 counts as success: the quest loses its new-accept mark and, unless it
          // is a silent group stop, goes into the auto-stop dialog list.
          if (_res == 16) {
            var index = silentStopQuestList.FindIndex((quest) => quest.quest_id == _info.quest_id);
            if (index < 0) {
              _stopSuccsessList.Add(_info.quest_id);
            }
            QuestUtil.DeleteNewAcceptQuest(_info.quest_id);
          }
        },
        _info.quest_id,
        _stop_idx + 1 == _stopList.Count);
      // Removed from the local list whatever the server result, so the lists built below never
      // contain a queued quest.
      m_questAcceptInfo.Remove(_info);
      ++_stop_idx;
    }

    if (m_menuType == MenuType.NPC)
    {

      List<QuestElement> _worldQuestAcceptList = new List<QuestElement>();
      //受注を行うリスト生成
      foreach (var quest in GlobalResources.instance.questData.GetEnumerable())
      {
        //ショップＩＤチェック
        if (QuestUtilBase.isEqualShopNo(quest.Value, m_shopNo)) {
          QuestAcceptInfo? acceptInfo = QuestUtil.GetAcceptQuestInfo(m_questAcceptInfo, quest.Value.quest_id);
          
          //ワールドクエストでリスト外の場合は受注する
          if (isEnableWorldQuest(quest.Value)) {
            _worldQuestAcceptList.Add(quest.Value);
          }
          else if (acceptInfo != null) {
            //受付済みのワールドクエストだった場合開始しているのであれば受注する
            if (acceptInfo.Value.accept_reserve) {
              if (isStartWorldQuest(quest.Value)) {
                _worldQuestAcceptList.Add(quest.Value);
              }
            }
          }
        }
      }

      int _accept_idx = 0;
      List<QuestElement> _acceptSuccessList = new List<QuestElement>();
      List<QuestElement> _acceptReserveSuccessList = new List<QuestElement>();
      //ワールドクエストを受注する
      foreach (var _element in _worldQuestAcceptList)
      {
        // A started quest is accepted. Otherwise it is only reserved and reported later in the
        // waiting dialog.
        if (isStartWorldQuest(_element)) {
          yield return CommonApi.QuestAcceptStart((int _res) => {
              if (_res == 16) {
                _acceptSuccessList.Add(_element);
                QuestUtil.AddNewAcceptQuest(_element.quest_id);
              }
            },
            _element.quest_id,
            _accept_idx + 1 == _worldQuestAcceptList.Count);
        } else {
          yield return CommonApi.QuestAcceptReserveStart( (int _res) => {
              if (_res == 16) {
                _acceptReserveSuccessList.Add(_element);
              }
            },
            _element.quest_id,
            _accept_idx + 1 == _worldQuestAcceptList.Count );
        }

        ++_accept_idx;
      }

      // ギルドクエの自動受注を行うリスト生成
      List<QuestElement> autoAcceptList = new List<QuestElement>();
      foreach (var clearQuestInfo in m_questClearInfo)
      {
        bool isAutoAccept = GlobalResources.instance.constData.IsRandomAutoAcceptQuest(clearQuestInfo.quest_id);
        if (isAutoAccept) {
          var nextQuestElement = GlobalResources.instance.questData.find(clearQuestInfo.quest_id);
          if (nextQuestElement != null) {
            autoAcceptList.Add(nextQuestElement);
          }
        }
      }
      
      _accept_idx = 0;
      // ギルドクエの自動受注
      foreach (var element in autoAcceptList)
      {
          yield return CommonApi.QuestRandomAutoAcceptStart((QuestRandomAutoAcceptResponse res) =>
          {
              // One request can accept several quests; each id known to the master data is added
              // to the success list and marked new.
              for (int i = 0; i < res.acceptQuestIdS.Length; i++)
              {
                  var element2 = GlobalResources.instance.questData.find(res.acceptQuestIdS[i]);
                  if (element2 != null)
                  {
                      _acceptSuccessList.Add(element2);
                      QuestUtil.AddNewAcceptQuest(element2.quest_id);
                  }
              }

          },
          element.quest_id,
          _accept_idx + 1 == autoAcceptList.Count);

          ++_accept_idx;
      }

      // 受注リストの取得
      if (_acceptSuccessList.Count > 0 || _acceptReserveSuccessList.Count > 0)
      {
        yield return new WaitForSeconds(1f);
        yield return GetQuestAcceptList();
      }

      CommonUtilBase.DeleteConnectDialog();
      // 自動リジェクトのダイアログ表示
      if (_stopSuccsessList.Count > 0) {
        GameObject _obj = CommonApi.CreateUi(GameConstants.UI_ROOT_PATH, "ui/QuestWindow/QuestAutoStopWindow");
        QuestAutoStopMenu _cmp = _obj.GetComponent<QuestAutoStopMenu>();
        if (_cmp != null) {
          _cmp.InitInfo(_stopSuccsessList);
        }
        else {
          GameObject.Destroy(_obj);
        }

        while (_obj != null) {
          yield return null;
        }
      }

      // 自動受注のダイアログ表示
      if (_acceptSuccessList.Count > 0) {
        string _title = string.Empty;
        string _msg = string.Empty;

        // One OK dialog per accepted quest, each awaited in turn. Guerrilla raids, world or world
        // boss quests, and other quests each get their own title.
        foreach (var _element in _acceptSuccessList) {
          if (_element.isGuerrillaRaidQuest) {
            _title = StringTable.GetStringTable((StringTable.TableData)2798);
            _msg = string.Format(StringTable.GetStringTable((StringTable.TableData)2799), _element.quest_name);
          } else if (_element.isWorldQuest || _element.isWorldBossQuest) {
            _title = StringTable.GetStringTable((StringTable.TableData)2795);
            _msg = string.Format(StringTable.GetStringTable((StringTable.TableData)2796), _element.quest_name);
          } else {
            _title = StringTable.GetStringTable((StringTable.TableData)2802);
            _msg = string.Format(StringTable.GetStringTable((StringTable.TableData)2799), _element.quest_name);
          }
          yield return GuildManager.CreateOkWindowTask(_title, _msg);
        }
      }

      // 受注待ちのダイアログ表示
      if (_acceptReserveSuccessList.Count > 0) {
        string _msg = string.Empty;

        foreach (var _element in _acceptReserveSuccessList) {
          _msg = string.Format( StringTable.GetStringTable ( (StringTable.TableData)2797 ), _element.quest_name );
          yield return GuildManager.CreateOkWindowTask( StringTable.GetStringTable( (StringTable.TableData)2795 ), _msg );
        }
      }

      //ワールドクエスト内容が更新されている可能性が考えられる
      if (_acceptReserveSuccessList.Count > 0 && isReInit == true) {
        bool _is_start = false;
        foreach (var _element in _acceptReserveSuccessList) {
          if (isStartWorldQuest(_element)) {
            _is_start = true;
          }
        }
        if (_is_start == true) {
          InitStartAfterWorldAcceptReserve();
          yield break;
        }
      }
    }
    else
    {
      // Only stops apply from the player's own menu; nothing is auto-accepted there.
      CommonUtilBase.DeleteConnectDialog();
      // PCのダイアログ表示。自動受注は無いためない。
      // 自動リジェクトのダイアログ表示
      if (_stopSuccsessList.Count > 0) {
        GameObject _obj = CommonApi.CreateUi(GameConstants.UI_ROOT_PATH, "ui/QuestWindow/QuestAutoStopWindow");
        QuestAutoStopMenu _cmp = _obj.GetComponent<QuestAutoStopMenu>();
        if (_cmp != null) {
          _cmp.InitInfo(_stopSuccsessList);
        }
        else {
          GameObject.Destroy(_obj);
        }

        while (_obj != null) {
          yield return null;
        }
      }
    }

    // A fresh achievement list used only for the progress calculation below; m_achieve is left
    // unchanged.
    int[] achieve = null;
    yield return CommonApi.AchieveGetClearListStart((int[] dst) => {
      achieve = dst;
    });

    CommonUtilBase.DeleteConnectDialog();
    
    foreach (var quest in GlobalResources.instance.questData.GetEnumerable())
    {
      QuestElement questInfo = quest.Value;
      // The no-order list also requires the quest to be permitted in the current locale.
      if (isEnableNoOrderQuest(questInfo) && questInfo.isPermitLocale)
      {
        m_noOrderQuestList.Add(questInfo);
      }
    }

    // Starts from every accepted entry and subtracts the excluded kinds. Entries missing from the
    // master data are still counted.
    m_acceptOrderCount = m_questAcceptInfo.Count;
    foreach (var acceptInfo in m_questAcceptInfo) {
      QuestElement questInfo = GlobalResources.instance.questData.find(acceptInfo.quest_id);
      if (questInfo != null) {
        int result_progress = QuestUtil.GetQuestProgress(questInfo, acceptInfo, Bag,
                                                         EqInfo, achieve);
        // At 100 or more progress a quest is reportable. It is listed for reporting only when it
        // belongs to this shop, but it stays in the accepted list either way.
        if (result_progress >= 100) {
          if (QuestUtilBase.isEqualShopNo(questInfo, m_shopNo)) {
            m_reportQuestList.Add(questInfo);
          }
          isExistReportQuest = true;
        }

        m_acceptOrderQuestList.Add(questInfo);
        if(questInfo.isWorldQuest || questInfo.isWorldBossQuest || questInfo.isGuerrillaRaidQuest || questInfo.isItemUseQuest) {
          --m_acceptOrderCount;
        }
      }
    }

    foreach (var clearInfo in m_questClearInfo)
    {
      QuestElement questInfo = GlobalResources.instance.questData.find(clearInfo.quest_id);
      // The cleared list leaves out world, world boss and guerrilla raid quests.
      if (questInfo != null && !questInfo.isWorldQuest && !questInfo.isWorldBossQuest && !questInfo.isGuerrillaRaidQuest)
      {
        m_clearOrderQuestList.Add(questInfo);
      }
    }

    if (m_menuType == MenuType.NPC)
    {
      // Button labels get the count appended, e.g. the text followed by "(3)" for three quests.
      m_npcNoOrderLabel.text = StringTable.GetStringTable((StringTable.TableData)2791) + "(" + m_noOrderQuestList.Count + ")";
      m_npcInOrderLabel.text = StringTable.GetStringTable((StringTable.TableData)2792) + "(" + m_acceptOrderQuestList.Count + ")";
      m_npcReportBtnLabel.text = string.Format( StringTable.GetStringTable((StringTable.TableData)2804), m_reportQuestList.Count);
    }
    else
    {
      m_pcInOrderLabel.text = StringTable.GetStringTable((StringTable.TableData)2792) + "(" + m_acceptOrderQuestList.Count + ")";
      m_pcClearOrderLabel.text = StringTable.GetStringTable((StringTable.TableData)2793) + "(" + m_clearOrderQuestList.Count + ")";
      m_pcReportBtnLabel.text = string.Format(StringTable.GetStringTable((StringTable.TableData)2804), m_reportQuestList.Count);
    }
  }

  /// <summary>
  /// Used when returning from the quest detail view: the room list is refreshed before the last
  /// category is restored, because map quest availability may have changed.
  /// </summary>
  public void QuestDetailBackWindowON()
  {
    StartCoroutine( __QuestDetailBackWindowON() );
  }
  
  private IEnumerator __QuestDetailBackWindowON()
  {
    WindowOFF();

    CommonUtilBase.CreateConnectDialog();
    yield return GetSpecialDefeatRoomList();
    CommonUtilBase.DeleteConnectDialog();
    WindowON();

    yield return LastSelectCategoryList();

  }
  
  public void WindowOFF()
  {
    // Hides this window only; QuestListMenu is left as it is.
    m_backEventSkip = true;
    CommonUtilBase.SetChildActiveRecursively(this.gameObject, false);
  }

  public void WindowON()
  {
    m_backEventSkip = false;

    // Re-enables both windows, then sets the button visibility for the current menu type.
    QuestListMenu.instance.WindowON();
    CommonUtilBase.SetChildActiveRecursively(this.gameObject, true);

    // Reactivating every child would show the help button again, so it is hidden again when no
    // help book exists.
    if (m_helpBookElement == null) {
      m_helpBookButton.SetActive(false);
    }
    
    if (m_menuType == MenuType.NPC)
    {
      m_npcNoOrderLabel.transform.parent.gameObject.SetActive(true);
      m_npcInOrderLabel.transform.parent.gameObject.SetActive(true);
      m_npcMapQuestLabel.transform.parent.gameObject.SetActive(true);
      // The report button appears only when this shop has reportable quests.
      m_npcReportBtnLabel.transform.parent.gameObject.SetActive(m_reportQuestList.Count > 0);

      m_pcInOrderLabel.transform.parent.gameObject.SetActive(false);
      m_pcClearOrderLabel.transform.parent.gameObject.SetActive(false);
      m_pcReportBtnLabel.transform.parent.gameObject.SetActive(false);
      
      //チュートリアルガイド用の表示
      ResetTutorialGuideFinger();

      //ボタンが出現したりしなくなったりしたら横幅が変わるので、毎回整列し直す
      m_npcDispGrid.Reposition();
    }
    else
    {
      m_npcNoOrderLabel.transform.parent.gameObject.SetActive(false);
      m_npcInOrderLabel.transform.parent.gameObject.SetActive(false);
      m_npcMapQuestLabel.transform.parent.gameObject.SetActive(false);
      m_npcReportBtnLabel.transform.parent.gameObject.SetActive(false);

      m_pcInOrderLabel.transform.parent.gameObject.SetActive(true);
      m_pcClearOrderLabel.transform.parent.gameObject.SetActive(true);
      m_pcReportBtnLabel.transform.parent.gameObject.SetActive(m_reportQuestList.Count > 0);
    }

    //マップクエスト参加ボタンは特殊なので、個別に対応
    CommonUtilBase.SetActiveRecursively(m_npcMapQuestLabel.transform.parent.gameObject, m_mapQuestEnterList.Count > 0);
  }

  /// <summary>
  /// The tutorial flow is asked about the accepted list first, then about quests reported during
  /// this session. When it returns an event, both windows are hidden and closing is deferred until
  /// that event calls back.
  /// </summary>
  public void WindowClose()
  {
    if (TutorialFlowManager.instance)
    {
      int? eventId;

      eventId = TutorialFlowManager.instance.QuestAcceptOrder(m_acceptOrderQuestList);
      if (!eventId.HasValue) eventId = TutorialFlowManager.instance.AfterQuestReport(m_reportedQuestList);

      if(eventId.HasValue)
      {
        WindowOFF();
        QuestListMenu.instance.WindowOFF();
        TutorialFlowManager.instance.Call(() => WindowCloseTask(), eventId.Value);
        return;
      }
    }
    WindowCloseTask();
  }

  private void WindowCloseTask()
  {
    // Reports recorded through OnQuestFinish are dropped here when the window closes.
    m_reportedQuestList.Clear();
    PlayerController.inst.IsLvEffectBuildStop = false;
    // A progress check is reserved only when at least one quest is accepted.
    if (m_acceptOrderQuestList.Count > 0)
    {
      SceneManager.questProgressManager.ReservationQuestProgressCheck (0.0f, QuestProgressManager.RESERVE_TYPE.DEFAULT);
    }

    DestroyTutorialGuideFinger();
    // Destroy takes effect at the end of the frame, so the remaining lines still run.
    Destroy(this.gameObject);
    QuestListMenu.instance.WindowClose();
    if (m_menuType == MenuType.PC || m_protoDebug)
    {
      UIManager.MainUIVisible = true;
    }
  }

  // 一時的に画面外に移動、戻ってきたらすぐ操作可能
  public void WindowFrameOut()
  {
    m_backEventSkip = true;
    m_pos_save = transform.localPosition;
    transform.localPosition += new Vector3(0, 1000, 0);

    QuestListMenu.instance.WindowFrameOut();
  }

//　画面外から戻ってきた場合の処理
  public void WindowFrameIn()
  {
    m_backEventSkip = false;
    transform.localPosition = m_pos_save;
    QuestListMenu.instance.WindowFrameIn();
  }

  /// <summary>
  /// Restores the category chosen before leaving. The map-quest view falls back to the no-order
  /// list when no rooms remain, and the report views re-fetch achievements.
  /// </summary>
  public IEnumerator LastSelectCategoryList()
  {
    if (m_lastCategory == QuestUtilInfo.OrderCategory.MAP_QUEST_JOIN)
    {
      if (m_mapQuestEnterList.Count > 0)
      {
        MapQuestCategory();
      }
      else
      {
        SelectCategory(m_noOrderQuestList, QuestUtilInfo.OrderCategory.NO_ORDER);
      }
    }
    else if (m_lastCategory == QuestUtilInfo.OrderCategory.NPC_REPORT_ORDER || m_lastCategory == QuestUtilInfo.OrderCategory.PC_REPORT_OREDR)
    {
      yield return SelectReportCategory(m_lastCategory);
    }
    else
    {
      SelectCategory(m_lastQuestList, m_lastCategory);
    }
  }

  /// <summary>
  /// Clears all three lists before the request so no stale entries remain. The world lists are
  /// filled only when the response includes them.
  /// </summary>
  private IEnumerator GetQuestAcceptList()
  {
    m_questAcceptInfo.Clear();
    m_questWorldAcceptInfo.Clear();
    m_questWorldServerStatusInfo.Clear();
    
    yield return CommonApi.QuestAcceptListStart( (QuestAcceptListResponse _obj) => {
        m_questAcceptInfo.AddRange(_obj.infoS);
        if(_obj.world_infoS != null) {
          m_questWorldAcceptInfo.AddRange( _obj.world_infoS );
        }
        if( _obj.wld_server_infoS != null ) {
          m_questWorldServerStatusInfo.AddRange( _obj.wld_server_infoS );
        }
      });
  }

  /// <summary>
  /// Keeps only rooms whose mission quest passes isQuestTriggerClear, so it needs the status and
  /// clear list already loaded.
  /// </summary>
  private IEnumerator GetSpecialDefeatRoomList()
  {
    m_mapQuestEnterList.Clear();
    yield return CommonApi.SpecialDefeatQuestListRoomStart( (long _reserve_map_uid, PvpRoomInfo[] _infoS) =>{
        m_roomInfoS = _infoS;
      },
      2);

    foreach (PvpRoomInfo _info in m_roomInfoS) {

      QuestElement questInfo = GlobalResources.instance.questData.find(_info.mission_no);

      // トリガーチェック
      if (isQuestTriggerClear(questInfo)) {
        m_mapQuestEnterList.Add(_info);
      }

    }
  }

  private bool IsTutorialQuest(QuestElement questElement)
  {
    if (!QuestTutorialGuideCreate.IsMatchTutorialQuest(questElement))
    {
      return false;
    }

    return true;
  }

  /// <summary>
  /// Eligibility for the no-order list and for world auto-accept share one routine and differ only
  /// in the quest-kind and display checks.
  /// </summary>
  private bool isEnableNoOrderQuest(QuestElement _target_quest) {
    return isEnableAcceptOrderQuest( _target_quest, AccpetOrderType.NO_ORDER );
  }

  private bool isEnableWorldQuest(QuestElement _target_quest)
  {
    return isEnableAcceptOrderQuest( _target_quest, AccpetOrderType.WORLD_AUTO_ACCEPT );
  }

  /// <summary>
  /// Each check returns false at the first failure. Shop and not-yet-accepted come first, then kind
  /// and display, the period, the clear state, prerequisites, reincarnation count, special features
  /// and the group rule.
  /// </summary>
  private bool isEnableAcceptOrderQuest(QuestElement _target_quest, AccpetOrderType _orderType)
  {
    //shop  
    if(QuestUtilBase.isEqualShopNo(_target_quest, m_shopNo) == false) {
      return false;
    }

    // 受注済みクエストかチェック
    foreach (var acceptInfo in m_questAcceptInfo)
    {
      if (acceptInfo.quest_id == _target_quest.quest_id)
      {
        return false;
      }
    }

    if (_orderType == AccpetOrderType.NO_ORDER) {

      // ワールドクエストかチェック
      if (_target_quest.isWorldQuest || _target_quest.isWorldBossQuest || _target_quest.isGuerrillaRaidQuest)
      {
        return false;
      }

      // 表示フラグ
      if (_target_quest.disp_flg == false) {
        return false;
      }

      // 表示制限
      if (m_serverTime < _target_quest.dispStartDate || m_serverTime > _target_quest.dispEndDate) {
        return false;
      }

    } else {

      // ワールドクエストかチェック
      if (!_target_quest.isWorldQuest && !_target_quest.isWorldBossQuest && !_target_quest.isGuerrillaRaidQuest)
      {
        return false;
      }
    }
    
    // 受注期間かチェック
    if (_target_quest.isDailyQuest || _target_quest.isAccountDailyQuest)
    {
      //実際に毎日ログボを取るタイミングに合わせるために4時間のらせる
      //ただし、検索するのは表示に切り替わった時刻を先頭として7日間
      //特定曜日に指定状態、時刻制限をかけた場合は検索すること、時刻指定に対応しよう
      if(_target_quest.inDayOfWeek((byte)m_serverTime.AddHours(-4).DayOfWeek) == false) {
        return false;
      }

      if(_target_quest.isTimeLimitSet) {
       if(m_serverTime < _target_quest.startDateTime ||
          m_serverTime > _target_quest.endDateTime ) {
         return false;
       }
      }
      
    }
    else if (_target_quest.isEventQuest) 
    {
      if (m_serverTime < _target_quest.startDateTime || m_serverTime > _target_quest.endDateTime)
      {
        return false;
      }
    }
    else if( _target_quest.isGuerrillaRaidQuest )
    {
      // A guerrilla raid may open before its start time if the server status forces a start. It
      // closes at its end time, which is excluded (>=).
      QuestWorldServerStatusInfo? worldServerInfo = QuestUtil.GetWorldQuestServerInfo(m_questWorldServerStatusInfo, _target_quest.quest_id);
      bool isForceStart = worldServerInfo.HasValue ? worldServerInfo.Value.force_start : false;

      if ( m_serverTime < _target_quest.startDateTime && isForceStart == false )
      {
        return false;
      }

      if( m_serverTime >= _target_quest.endDateTime )
      {
        return false;
      }

      // A level bound of 0 or less means no bound. Example: min 0 and max 0 allow levels 0 to
      // 9999.
      int minLv = _target_quest.graid_min_lv > 0 ? _target_quest.graid_min_lv : 0;
      int maxLv = _target_quest.graid_max_lv > 0 ? _target_quest.graid_max_lv : 9999;
      if(m_chrStatus.inBaseLv < minLv || m_chrStatus.inBaseLv > maxLv ) {
        return false;
      }
    }
    else
    {
      if (_target_quest.isTimeLimitSet)
      {
        if (m_serverTime < _target_quest.startDateTime || m_serverTime > _target_quest.endDateTime)
        {
          return false;
        }
      }
    }

    // 未クリア状態
    if (_target_quest.isRepeatType == false)
    {
      foreach (var clearInfo in m_questClearInfo)
      {
        if (clearInfo.quest_id == _target_quest.quest_id)
        {
          return false;
        }
      }
    }

    // 前提クエストクリアチェック
    if (!isQuestTriggerClear(_target_quest))
    {
      return false;
    }

    //リインカーネーションを考慮
    if( m_chrStatus.inReincarnationCount < _target_quest.limit_reincarnation_count_min ) {
      return false;
    }

    // special条件チェック
    if (_target_quest.isFeatureCheck && !_target_quest.checkFeature(m_chrStatus.inJobNo))
    {
      return false;
    }

    if (!isEnableAcceptGroupQuest(_target_quest)) {
      return false;
    }
    
    return true;
  }

  /// <summary>
  /// A guerrilla raid counts as started at once. A world or world boss quest starts when its accept
  /// count reaches world_start_num. Example: start number 10 and count 12 gives true; no matching
  /// entry gives false.
  /// </summary>
  private bool isStartWorldQuest(QuestElement _target_quest)
  {
    if( _target_quest.isGuerrillaRaidQuest ) {
      return true;
    }

    // ワールドクエストかチェック
    if (_target_quest.isWorldQuest == false && _target_quest.isWorldBossQuest == false)
    {
      return false;
    }

    bool _is_start = false;
    
    //受注開始チェック
    foreach (var info in m_questWorldAcceptInfo) {
      if (info.quest_id == _target_quest.quest_id) {
        _is_start = info.accept_cnt >= _target_quest.world_start_num;
        break;
      }
    }
    return _is_start;
  }

  // グループ受注できるかどうか
  private bool isEnableAcceptGroupQuest(QuestElement _target_quest) {
    // グループクエストに参加しているか
    var sameGroupQuests = GlobalResources.instance.questGroupData.findSameGroupListFromQuestID(_target_quest.quest_id);
    if (sameGroupQuests != null && sameGroupQuests.Length > 1) {
      // グループに同じクエストをクリアしているか
      bool isClear = false;
      foreach (var e in sameGroupQuests) {
        var index = System.Array.FindIndex(m_questClearInfo, (clear) => clear.quest_id == e.questID);
        if (index >= 0) {
          isClear = true;
          break;
        }
      }
      if (isClear) {
        return false;
      }
    }
    return true;
  }

  private bool isQuestTriggerClear(QuestElement _target_quest)
  {
    //Lv
    if (m_chrStatus.inBaseLv < _target_quest.trig_lv)
    {
      return false;
    }

    //Lv
    if (m_chrStatus.inBaseLv > _target_quest.level_upper_limit)
    {
      return false;
    }
    
    // 前提クエストクリアチェック
    int[] triggers = {_target_quest.trig_quest_id1,_target_quest.trig_quest_id2,
      _target_quest.trig_quest_id3};
    foreach (var trigger in triggers)
    {
      QuestElement questInfo = GlobalResources.instance.questData.find(trigger);
      if (questInfo != null)
      {
        bool isClear = false;
        foreach (var clearInfo in m_questClearInfo)
        {
          isClear = (trigger == clearInfo.quest_id ? true : isClear);
        }
        if (!isClear)
        {
          return false;
        }
      }
    }

    // 受注アイテムの保持チェック
    if (_target_quest.isItemUseQuest)
    {
      // Needs a single unlocked stack holding at least the required count, in the bag first and
      // then in the garage. Stacks are not summed: needing 5 with two stacks of 3 fails.
      int result_bag = Array.FindIndex (m_bag, _info => 
                                        _info.locked == false &&
                                        _info.itemNo == _target_quest.trig_item_id && 
                                        _info.itemCount >= _target_quest.trig_item_num);

      if (result_bag < 0) {
        result_bag = Array.FindIndex (m_garage, _info => 
                                      _info.locked == false &&
                                      _info.itemNo == _target_quest.trig_item_id &&
                                      _info.itemCount >= _target_quest.trig_item_num);
        if( result_bag < 0 ) {
          return false;
        }
      }
    }
    
    return true;
  }

  /// <summary>
  /// Records the choice and fills the quest list window with the given list.
  /// </summary>
  private void SelectCategory(List<QuestElement> questList, QuestUtilInfo.OrderCategory category)
  {
    SelectCategoryCore(questList, category);

    QuestListMenu.instance.InitGenreInfo(questList, category, m_questAcceptInfo);
  }

  private void MapQuestCategory()
  {
    
    // The map-quest view has no quest list, so null is recorded and LastSelectCategoryList handles
    // it by category alone.
    SelectCategoryCore(null, QuestUtilInfo.OrderCategory.MAP_QUEST_JOIN);

    QuestListMenu.instance.InitInfoMapQuest(m_mapQuestEnterList);
  }

  /// <summary>
  /// Achievements are re-fetched before the report list is shown, because report progress depends
  /// on them.
  /// </summary>
  private IEnumerator SelectReportCategory(QuestUtilInfo.OrderCategory category)
  {
    // クエスト報告一覧で昇華クリア状態の再取得
    int[] achieve = null;
    yield return CommonApi.AchieveGetClearListStart((int[] dst) => {
      achieve = dst;
    });

    SelectCategoryCore(null, category);

    QuestListMenu.instance.InitInfoReport(m_reportQuestList, category, m_questAcceptInfo, achieve);
  }

  private void SelectCategoryCore(List<QuestElement> questList, QuestUtilInfo.OrderCategory category)
  {
    m_lastQuestList = questList;
    m_lastCategory = category;

    // Every category change updates the finger's visibility.
    ResetTutorialGuideFinger();
  }

  public override void OnChildClick(GameObject component)
  {
    StartCoroutine(OnClickTask(component));
  }

  private IEnumerator OnClickTask(GameObject component)
  {
    // Dispatch is by GameObject name, so the button objects must keep exactly these names.
    switch (component.name) {
      case "CloseButton":
        WindowClose();
        break;
      case "NoOrderButton":
        SelectCategory(m_noOrderQuestList, QuestUtilInfo.OrderCategory.NO_ORDER);
        break;
      case "NPCInOrderButton":
        SelectCategory(m_acceptOrderQuestList, QuestUtilInfo.OrderCategory.NPC_ACCEPT_ORDER);
        break;
      case "PCInOrderButton":
        SelectCategory(m_acceptOrderQuestList, QuestUtilInfo.OrderCategory.PC_ACCEPT_ORDER);
        break;
      case "ClearOrderButton":
        SelectCategory(m_clearOrderQuestList, QuestUtilInfo.OrderCategory.CLEAR_ORDER);
        break;
      case "NPCMapQuestButton":
        MapQuestCategory();
        break;
      case "NPCReportButton":
        yield return SelectReportCategory(QuestUtilInfo.OrderCategory.NPC_REPORT_ORDER);
        break;
      case "PCReportButton":
        yield return SelectReportCategory(QuestUtilInfo.OrderCategory.PC_REPORT_OREDR);
        break;
      case "NPCShop1Button":
      case "NPCShop2Button":
        // The shop is skipped when the platform setting ignores it. Otherwise the window slides
        // out and Update reloads it once the shop object is gone.
        if( AvabelSetting.Instance.GetDataOnPlatform().IgnoreACShop == false ) {
          WindowFrameOut();
          int itemId = component.name == "NPCShop1Button" ? AvabelSetting.Instance.GetDataOnPlatform().ACShopItemIdQuest : AvabelSetting.Instance.GetDataOnPlatform().ACShopItemIdQuest2;
          m_acShopActive = true;
          m_AcShopObj = PaidShop.PaidShopManager.Create((GameConstants.WindowResult res) => {
          }, PaidShop.PaidShopCategory.Other, itemId).gameObject;
        }
        break;
      case "HelpBookButton":
        OnClickHelpBook();
        break;
    }
    yield return null;
  }

  /// <summary>
  /// Both windows are hidden while the help content shows and re-enabled in its callback.
  /// </summary>
  private void OnClickHelpBook() {
    if (m_helpBookElement == null) {
      return;
    }

    questListWindow.gameObject.SetActive(false);
    gameObject.SetActive(false);
    var exec = HelpContentExec.Create((bool res) => {
      questListWindow.gameObject.SetActive(true);
      gameObject.SetActive(true);
    }, m_helpBookElement);
  }

  public override void OnBackKey()
  {
    if (m_backEventSkip == false)
    {
      WindowClose();
    }
  }

  /// <summary>
  /// Returns the category buttons in a fixed order, including those hidden for the current menu
  /// type.
  /// </summary>
  public List<GameObject> GetFocusObjList()
  {
    List<GameObject> returnObjList = new List<GameObject>();
    returnObjList.Add(m_npcNoOrderLabel.transform.parent.gameObject);
    returnObjList.Add(m_npcInOrderLabel.transform.parent.gameObject);
    returnObjList.Add(m_npcMapQuestLabel.transform.parent.gameObject);
    returnObjList.Add(m_npcReportBtnLabel.transform.parent.gameObject);

    returnObjList.Add(m_pcInOrderLabel.transform.parent.gameObject);
    returnObjList.Add(m_pcClearOrderLabel.transform.parent.gameObject);

    returnObjList.Add(m_closeBtnLabel.transform.parent.gameObject);
    return returnObjList;
  }
  
  public IEnumerator GetBagInfo(Action<InventoryListResponsePacket.Bag[]> res)
  {
    yield return CommonApi.GetInventoryItemListStart( (InventoryListResponsePacket _obj) => {
      if(res != null) {
        res(_obj.inBag);
      }
    });
    
  }

  public IEnumerator GetGarageInfo(Action<InventoryListResponsePacket.Bag[]> res)
  {
    // Only the item array is passed on; the integer argument is ignored.
    yield return CommonApi.ListupGarageStart( (InventoryListResponsePacket.Bag[] _arg1, int _arg2) => {
      if (res != null)
      {
        res(_arg1);
      }
    });
  }
  
  /// <summary>
  /// Refreshes just the accepted list and AcceptQuestNum, using the same exclusions as InfoUpdate,
  /// and leaves the other lists untouched.
  /// </summary>
  public IEnumerator AcceptOrderCount()
  {
    yield return CommonUtilBase.StartCoroutine( GetQuestAcceptList() );
    
    m_acceptOrderCount = m_questAcceptInfo.Count;

    m_acceptOrderQuestList.Clear();
    
    foreach (var acceptInfo in m_questAcceptInfo) {
      QuestElement questInfo = GlobalResources.instance.questData.find(acceptInfo.quest_id);
      if (questInfo != null) {
        m_acceptOrderQuestList.Add(questInfo);
        
        if (questInfo.isWorldQuest || questInfo.isWorldBossQuest || questInfo.isGuerrillaRaidQuest || questInfo.isItemUseQuest)	{
          --m_acceptOrderCount;
        }
      }
    }
  }

  private bool isExistReportQuest;
  private List<QuestElement> m_reportedQuestList;	// 今回のクエスト表示内でクエストの報告を行ったクエストのリスト
  /// <summary>
  /// Records a reported quest in the open window so WindowClose can pass it to the tutorial flow.
  /// </summary>
  public static void OnQuestFinish(QuestElement questEle)
  {
    if (instance == null) return;

    instance.m_reportedQuestList.Add(questEle);
  }
  /// <summary>
  /// Chooses a shortcut from the counts. It closes when there is nothing to accept or report and no
  /// special defeat quest is accepted here. Exactly one available quest with none accepted here
  /// goes straight to accept; exactly one report with nothing to accept goes straight to report.
  /// Example: 1 available, 0 accepted and 1 report picks accept, because it is checked first.
  /// </summary>
  private IEnumerator SimpleMenu()
  {
    // 全クエストを一覧から選択して開く想定でも同じ条件で作成可能
    int noOrderCount = m_noOrderQuestList.Count;
    int reportCount = m_reportQuestList.Count;
    int acceptCount = 0;
    bool hasSpecialDefeat = false;
    // Only accepted quests from this shop count toward acceptCount and the special defeat flag.
    for (int i = 0; i < m_acceptOrderQuestList.Count; i++)
    {
      if (!QuestUtilBase.isEqualShopNo(m_acceptOrderQuestList[i], m_shopNo)) continue;

      acceptCount++;
      if (m_acceptOrderQuestList[i].isSpecialDefeatKind)
      {
        hasSpecialDefeat = true;
      }
    }

    bool isSimpleAccept = noOrderCount == 1
      && acceptCount == 0;
    bool isSimpleReport = reportCount == 1
      && noOrderCount == 0;
    bool isClose = noOrderCount == 0
      && reportCount == 0
      && !hasSpecialDefeat;

    if (isClose)
    {
      // WindowCloseでクエスト一覧は閉じるので、ここで閉じなくてOK
      WindowClose();
      yield break;
    }

    if (isSimpleAccept)
    {
      WindowOFF();
      QuestListMenu.instance.WindowOFF();
      QuestDetailMenu.instance.WindowOFF();

      // The limit is parsed from the first value of a constant entry and compared with
      // AcceptQuestNum, which excludes world, world boss, guerrilla raid and item-use quests.
      int QUEST_ACCEPT_MAX = int.Parse(GlobalResources.instance.constData.Find(GameConstants.QUEST_ACCEPT_MAX).value[0]);
      if (AcceptQuestNum < QUEST_ACCEPT_MAX)
      {
        QuestElement questElement = m_noOrderQuestList[0];
        QuestConfirmMenu confirmMenu = QuestConfirmMenu.Create();
        confirmMenu.InitInfo(QuestConfirmMenu.ConfirmType.ACCEPT,
          questElement,
          RoutineCampaignUtil.FindActiveCampaign(questElement),
          QuestUtilInfo.OrderCategory.NO_ORDER,
          QuestUtil.GetAcceptQuestInfo(m_questAcceptInfo, questElement.quest_id),
          Bag, EqInfo, Achieve, m_questClearInfo, _closeAllWhenFinished: true);

        // 特殊戦闘と商売品クエストは内部で画面遷移するので、ここで処理を中断する
        if (questElement.isSpecialDefeatKind || questElement.isItemUseQuest)
        {
          yield break;
        }
        // Presses OK on the confirm menu for the player, so the single quest is accepted without
        // any input.
        yield return confirmMenu.StartTask_OkButton();
      }
      else
      {
        //上限に達しているので受注できない旨を表示して終了
        string titleText = StringTable.GetStringTable((StringTable.TableData)2850);
        string messageText = string.Format(StringTable.GetStringTable((StringTable.TableData)2851), QUEST_ACCEPT_MAX);
        var dialog = OkWindowExec.Create((bool res) => { }, titleText, messageText);
        // Waits until the limit dialog object is gone, then closes the category window.
        while (dialog != null)
        {
          yield return null;
        }

        WindowClose();
        yield break;
      }
    }
    else if (isSimpleReport)
    {
      WindowOFF();
      QuestListMenu.instance.WindowOFF();
      QuestDetailMenu.instance.WindowOFF();

      // 報告しかできない
      QuestElement questElement = m_reportQuestList[0];
      QuestAcceptInfo? questAcceptInfo = QuestUtil.GetAcceptQuestInfo(m_questAcceptInfo, questElement.quest_id);
      
      var finishMenu = QuestFinishMenu.Create();
      string title = QuestUtil.ConvertQuestSimpleString(questElement, QuestUtilInfo.OrderCategory.NPC_REPORT_ORDER, questAcceptInfo, Bag, EqInfo, null, Achieve);
      yield return finishMenu.InitStart(questElement, RoutineCampaignUtil.FindActiveCampaign(questElement), QuestUtilInfo.OrderCategory.NPC_REPORT_ORDER, Bag, EqInfo, title, true, true);
    }    
  }

  /// <summary>
  /// Refreshes everything, without reloading after a reserved world quest starts, and then runs the
  /// normal close, including its tutorial checks.
  /// </summary>
  private IEnumerator __UpdateInfoAfterCloseWindow()
  {
    yield return InfoUpdate();
    WindowClose();
  }

  public void InfoUpdateAfterWindowClose()
  {
    StartCoroutine(__UpdateInfoAfterCloseWindow());
  }
}
