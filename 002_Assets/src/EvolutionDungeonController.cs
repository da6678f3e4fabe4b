/*
 * Runs one timed evolution dungeon room as a singleton controller on top of the base dungeon
 * controller's state machine. Create builds the controller and picks the Create countdown state or
 * Playing depending on remaining wait time. It also fills the participant list and authority
 * player. The overridden per-state methods move through Waiting, Stundby, Playing, End, ExitWait
 * and Non, handling the count UI, exit button and damage-annul flag, while ResponseNotify switches
 * state on server notifications. A countdown notification starts a cutscene that hides the UI
 * until Update sees it finish or a key press, and EndStateExec spawns an NPC and portal, then
 * starts the exit countdown.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UGUI;
using UGUI.DungeonController;

/// <summary>進化ダンジョンController</summary>
public class EvolutionDungeonController : DungeonControllerSuperClass {

  /// <summary>
  /// Set in Awake. Create does nothing while this is non-null.
  /// </summary>
  public static EvolutionDungeonController m_inst = null;

  /// <summary>進化ダンジョンIDで受け取った各クラス管理</summary>
  private EventComponentManager eventComponentMana = null;  // 汎用イベント・コンポーネント管理

  private GameObject listenerObj = null;  // ListenerのついたGameObject

  /// <summary>終了必須ステートを実行したか</summary>
  private bool isAlreadyEndStateExecuted = false;

  /// <summary>イベントを実行済みか</summary>
  private bool isAlreadyEventExecuted = false;

  /// <summary>演出中か（進化ダンジョンで使用している）</summary>
  private bool isEventDirectioning = false;

  /// <summary>ダンジョン入退場警告のメッセージをすでに表示したか</summary>
  private bool isWarningDisped = false;
  
  /// <summary>進化ダンジョンID</summary>
  private int evolution_id = 0;
  
  /// <summary>
  /// Found in Awake. EventStart narrows its culling and event masks to the background layer, and
  /// EventEnd restores them to the UI layer.
  /// </summary>
  private Camera UICameraComp = null;
  
  // 退場演出開始から退場するまでの時間
  private readonly int EXIT_WAIT_TIME = 300;  
  
  // 退場演出開始直前に警告メッセージを表示するタイミング
  private readonly int EXIT_WARNING_MESSAGE_DISP_TIME = 300;

  /// <summary>作者が最初に入ったかどうか</summary>
  public static bool isAuthorFirstEnter = false;
  
#region SuperClass elements

  /// <summary>
  /// These overrides fix the room type as Evolution and turn off member display, name color change
  /// and watching.
  /// </summary>
  public override RoomType roomType {
    get { return RoomType.Evolution; }
  }

  protected override bool isMemberDisp {
    get { return false; }
  }

  public override bool enableNameColorChange {
    get { return false; }
  }

  public override bool isWatching {
    get { return false; }
  }

  /// <summary>
  /// The same entrance number is passed to the exit portal in EndStateExec.
  /// </summary>
  public override byte returnEntranceNo {
    get { return GameConstants.GetDungeonEntranceNo(); }
  }
  
  /// <summary>
  /// Created when play starts, either in Create or on the start notification. EndStateExec removes
  /// the icon through the static RewardBoxIcon.IconDelete.
  /// </summary>
  public RewardBoxIcon BoxIcon { get; set; }
  
  // 自動セーブの周期
  private const float SAVE_INTERVAL = 60.0f;
  
  // 自動セーブの時間を計るタイマーだよ
  private float saveCnt;
  
#endregion SuperClass elements

  /// <summary>
  /// ダンジョンコントローラーの作成
  /// </summary>
  public static IEnumerator Create(PvpRoomDetailInfo in_roomDetailInfo) {
    // Create contains no yield return, so the whole coroutine runs in its first step.
    if(m_inst != null) {
      yield break;
    }

    PvpRoomDetailInfo info = in_roomDetailInfo;
    int any_master_id = info.any_master_id;

    // コントローラーのインスタンス作成
    GameObject obj = new GameObject("EvolutionDungeonController");
    // AddComponent runs Awake at once, so m_inst and the scene lookups are set before the fields
    // below are filled.
    EvolutionDungeonController controller = obj.AddComponent<EvolutionDungeonController>();
    if(controller == null) {
      yield break;
    }

    // カウントダウン中か？
    if(info.waitTime_sec > 0) {
      //作成時にまだカウントタイムがあるものは、カウントダウンステートから開始
      controller.state = PvController.PvState.Create;
      // Still counting down: the count runs for the room's remaining wait seconds.
      controller.SetCountTime(Time.unscaledTime, info.waitTime_sec);

      // カウントダウン中は、レベル置物オブジェクトを作らない
    } else {
      //作成時にすでにカウントタイムがないものは、直接ゲーム開始
      controller.BoxIcon = RewardBoxIcon.IconCreate();
      controller.state = PvController.PvState.Playing;
      // A wait of zero or less goes straight to play. With duration 1800 and wait -10, the count
      // is 1790, so time already past the wait is taken off play time.
      controller.SetCountTime(Time.unscaledTime, info.duration_sec + info.waitTime_sec);
    }

    //進化ダンジョンID
    controller.evolution_id = any_master_id;

    // Must run after the local player exists, since it reads PlayerController's field player
    // number.
    controller.ParticipantListSet(info);
  }

  /// <summary>
  /// 参加メンバーのリストアップ
  /// </summary>
  private void ParticipantListSet(PvpRoomDetailInfo in_roomDetailInfo) {
    foreach(PvpRoomPalyerInfo player_info in in_roomDetailInfo.playerInfoS) {
      participantList.Add(player_info.character_no);
    }

    //実行キャラを取得
    int no = PlayerController.inst.fieldPlayer.playerNo;

    // A non-zero authority number from the entry reply is used and then reset to 0, so a later
    // room does not reuse it.
    authorityPlayer = NetManager.inst.instRoomAuthorityPlayerNo;
    if(authorityPlayer != 0) {
      //入室通知返しの返答箇所で値を取得している場合はその値を割り当ててクリア
      NetManager.inst.instRoomAuthorityPlayerNo = 0;
    } else {
      //入室通知返しで値を取得できていない場合は、先頭はいってきた人にしておく
      if (isAuthorFirstEnter == false) {
        // Remove then Add moves the local player to the end. With [5,7] and local 5 the list
        // becomes [7,5] and the authority is 7. With [5] alone, the authority stays 5.
        participantList.Remove(no);
        participantList.Add(no);
      } else {
        //作者が最初に入った場合はフラグを落とす
        isAuthorFirstEnter = false;
      }
      // When isAuthorFirstEnter was set, the list keeps its received order and the first listed
      // player becomes authority.
      authorityPlayer = participantList[0];
    }
  }

  protected override void Awake() {
    base.Awake();

    m_inst = this;

    // When none is found, Update returns at its first check and the cutscene input is never
    // handled.
    eventComponentMana = (EventComponentManager)FindObjectOfType(typeof(EventComponentManager));
    UICameraComp = GameObject.Find("UI Root (2D)/Camera").GetComponent<Camera>();
    
    saveCnt = 0f;
  }

  /// <summary>
  /// Because &amp;&amp; binds tighter than ||, this returns if the state is neither Playing nor
  /// ExitWait, the manager is missing, or no cutscene is running.
  /// </summary>
  protected override void Update() {
    base.Update();

    //以下、退場演出がある進化ダンジョン専用の演出終了入力受付
    if(state != PvController.PvState.Playing &&
      state != PvController.PvState.ExitWait ||
      eventComponentMana == null ||
      isEventDirectioning == false) {
      //イベント演出処理中でない場合、終了入力受付の必要なし
      return;
    }
    // The cutscene also ends on its own once the event camera is gone or has stopped.
    if(eventComponentMana.eventCamera == null ||
       eventComponentMana.eventCamera.IsEventing() == false) {
      EventEnd();
      return;
    }
    //演出時間経過後、任意キー押下で終了受付
    if(Input.anyKey && Time.time > dispTime+1.0f) {
      eventComponentMana.eventCamera.EventEnd();
      EventEnd();
      return;
    }
  }

  /// <summary>
  /// 自分以外のパワード情報通知受信
  /// 常に2～10人で情報通知を受け取る場合は、これを使用して処理をする
  /// </summary>
  protected override void RoomInfoUpdate(PvpRoomDetailInfo in_info) {
    base.RoomInfoUpdate(in_info);

    // While waiting, each new room update restarts the countdown from the room's wait time.
    if(state == PvController.PvState.Waiting) {
      //待機時間を延長
      SetCountTime(Time.unscaledTime, myRoomDetailInfo.waitTime_sec);

      //カウントオブジェクトが存在しない場合のみ作る
      StartButtonCreate();

    } else if (state == PvController.PvState.Playing) {
      //待機中時間中に追加の人が受信してしまった場合補正する
      SetCountTime(myRoomDetailInfo.waitTime_sec + Time.unscaledTime, myRoomDetailInfo.duration_sec);
    }
  }

  /// <summary>スタートボタン作成</summary>
  protected override void StartButtonCreate() {
    // Uses Unity's object-to-bool check: no button without a count UI, and never a second button.
    if(countObj == false || startButton == true) {
      return;
    }

    // Only the first listed player gets the button, unless the room is full.
    if(myRoomDetailInfo.playerInfoS[0].character_no != PlayerController.inst.fieldPlayer.playerNo &&
      myRoomDetailInfo.isMaxMember == false) {
      return;
    }

    //ボタン作成
    startButton = UGUI.UIUtil.CreateUI("UGUI/DungeonController/GameStartButton", null);
    UIManager.inst.mainUI.RegistPvpPanel(startButton);
    // Shifts the button right by the count UI's width so the two sit side by side.
    startButton.RectTransform().anchoredPosition = new Vector2(countObj.RectTransform().sizeDelta.x, 0);

    //イベント登録
    startButton.GetComponent<UnityEngine.UI.Button>().onClick.AddListener(OnStartButtonClick);
    startButton.GetComponentInChildren<UnityEngine.UI.Text>().text = StringTable.GetStringTable(StringTable.TableData.UGUI_W_NPC_SHOP_COMFIRM_QUEST);
  }

  /// <summary>
  /// After DISP_TIME has passed since dispTime, moves to Waiting and shows the exit button.
  /// </summary>
  protected override void CreateStateExec() {
    if (Time.unscaledTime > dispTime + DISP_TIME) {
      dispTime = 0f;
      state = PvController.PvState.Waiting;
      UIManager.CreateExitButton(OnExitButtonClick, null);
    }
  }

  protected override void WaitingStateExec() {
    // Damage is cancelled while waiting. PlayingStateExec turns it back off.
    if(NetManager.inst.isDamageAnnul == false) {
      NetManager.inst.isDamageAnnul = true;
    }
    // Recreated on any frame it is missing while the player is alive.
    if (createdExitButton == false && PlayerController.inst.isDead == false) {
      UIManager.CreateExitButton(OnExitButtonClick, null);
    }

    if(countObj == null) {
      CountUICreate();
      StartButtonCreate();
    }

    int time = GetCountTime();
    // At zero the state moves to Stundby, which only clears the count UI. ResponseNotify's start
    // notification then switches to Playing.
    if(time <= 0) {
      CountUIDelete();
      state = PvController.PvState.Stundby;
    } else {
      if(countLabel != null) {
        countLabel.text = GetCountTimeMinutesText(time, false);
      }
    }
  }

  protected override void StundbyStateExec() {
    CountUIDelete();
  }

  protected override void PlayingStateExec() {
    if(NetManager.inst.isDamageAnnul == true) {
      NetManager.inst.isDamageAnnul = false;
    }
    if (createdExitButton == false && PlayerController.inst.isDead == false) {
      UIManager.CreateExitButton(OnExitButtonClick, null);
    }

    // In Playing, the count UI appears only after the warning has been shown.
    if(countObj == null && isWarningDisped == true) {
      CountUICreate();
    }

    int time = GetCountTime();
    if(isWarningDisped == true && countLabel != null) {
      countLabel.text = GetCountTimeMinutesText(time, false);
    }
    
    // 残り時間が EXIT_WARNING_MESSAGE_DISP_TIME（300秒）を切った瞬間に警告メッセージを表示する
    if (isWarningDisped == false && time < EXIT_WARNING_MESSAGE_DISP_TIME){
      // Setting the flag first means the message shows once. At 299 seconds left, for example, it
      // shows with that time as minutes text.
      isWarningDisped = true;
      InformTextWindow.ShowText(string.Format(StringTable.GetStringTable(StringTable.TableData.S_EVO_TIME_OVER_LAST_MESSAGE),
                                              GetCountTimeMinutesText(time, false)), true);
    }
  }

  protected override void EndStateExec() {
    // The body runs once, but every call still sets ExitWait.
    if (isAlreadyEndStateExecuted == false) {
      isAlreadyEndStateExecuted = true;

      // QUESTCOMPLETEイベント、QUEST_FINISHイベントが起動される前に処理を入れる
      if (isAlreadyEventExecuted == false) {
        isAlreadyEventExecuted = true;
        
        //「演出開始」イベントを起動する
        eventComponentMana.EventStart();
        //発生済みのイベントカメライベントを強制終了する
        if (eventComponentMana.eventCamera != null){
          eventComponentMana.eventCamera.EventEnd();
        }
        //クリアした際の終了演出を起動する
        eventComponentMana.EventEnd();
      }

      RewardBoxIcon.IconDelete();     //レベル代金箱オブジェクト削除
      UIManager.DestroyExitButton();  //プレイヤーの退場ボタンを削除

      //NPC出現とポータル出現、ダンジョン出口ワープの座標指示
      EvolutionDungeonElement e_ele = GlobalResources.instance.evoDungeonData.find(evolution_id);
      NPCElement npc_data = GlobalResources.instance.npcData.find(e_ele.pop_npc_no);
      // The NPC is placed in the spawn callback, using the dungeon data's position and Y rotation.
      StartCoroutine(SceneManager.npcManager.AddNPCTask((FieldPlayerController res) => {
        if(res != null) {
          // npc出現位置を指定
          Transform trans = res.transform;
          trans.position = e_ele.npc_pop_pos;
          trans.rotation = Quaternion.Euler(new Vector3(0f, e_ele.npc_directionY, 0f));
        }
      },npc_data));

      SceneManager.portalManager.AddNewEvolutionPortal(
        e_ele.portal_pop_pos,
        NetManager.inst.LastEnteredFieldNo,
        GameConstants.GetDungeonEntranceNo()
      );
      //演出のクリア メッセージ表示
      InformTextWindow.ShowText(string.Format(StringTable.GetStringTable(StringTable.TableData.S_EVO_AUTO_ESCAPE),
                                              EXIT_WAIT_TIME / 60), true);

      m_inst.SetCountTime(Time.unscaledTime, EXIT_WAIT_TIME);
    }

    state = PvController.PvState.ExitWait;
  }

  private static IEnumerator ErrorLog(string text) {
    yield return CommonApi.SendClientLogBetaStart(text);
  }

  /// <summary>
  /// Count UI is recreated if missing. At zero the state moves to Non and the player leaves.
  /// </summary>
  protected override void ExitWaitStateExec() {
    if(countObj == null) {
      CountUICreate();
    }

    int time = GetCountTime();
    if(time <= 0) {
      CountUIDelete();
      state = PvController.PvState.Non;
      ExitExec();

    } else {
      if(countLabel != null) {
        countLabel.text = GetCountTimeMinutesText(time, false);
      }
    }
  }

  public override void ResponseNotify(PvpNotifyType in_type) {

    // On game start the count UI is replaced by the battle start UI, and play time is counted from
    // now.
    if(in_type == PvpNotifyType.PvpNotifyType_Start) {
      CountUIDelete();
      BattleStartUICreate();

      // ゲーム開始時に代金箱オブジェクト生成
      BoxIcon = RewardBoxIcon.IconCreate();

      state = PvController.PvState.Playing;
      SetCountTime(Time.unscaledTime, myRoomDetailInfo.duration_sec);

      //ITEM_CHAIRディレイ暴発阻止
      PlayerController.inst.attackCollisionManager.Dispose();
      GameSystem.inst.attackCollisionManager.Dispose();
      // Covers every other player in OPCManager, as well as the local player's and the system's
      // managers.
      foreach (FieldPlayerController op in OPCManager.inst) {
        op.attackCollisionManager.Dispose();
      }

    } else if (in_type == PvpNotifyType.PvpNotifyType_CountDownStart && state == PvController.PvState.Playing) {
      //終了予告演出開始指示
      if(GetCountTime() > 0) {  //制限時間が残っていたら演出開始
        // Only honored in Playing with time left. Otherwise the notification is ignored.
        StartCoroutine(EventStart());
      }

    } else if(in_type == PvpNotifyType.PvpNotifyType_Finish) {
      //終了演出指示
      if(GetCountTime() > 0) {
        // 残り時間がある場合はEndStateになる
        state = PvController.PvState.End;
      } else {
        // 残り時間が無い場合はExitStateに入らずそのままダンジョン退場演出開始
        // （ダンジョン内に誰かが入った瞬間に退場演出が始まる場合を想定している)
        state = PvController.PvState.Non;
        ExitExec();
      }

    } else if(in_type == PvpNotifyType.PvpNotifyType_Stop) {
      //ルーム削除指示
      ExitStart();
    }
  }

  /// <summary>
  /// The confirm dialog is destroyed once the count UI is gone, so it cannot outlive the countdown.
  /// </summary>
  protected override IEnumerator StartButtonExec(System.Action<bool> res) {
    // はい・いいえ確認ダイアログ表示
    GameObject obj = GuildManager.CreateYesNoWindow((bool flag) => { res(flag); },
      StringTable.GetStringTable(StringTable.TableData.UGUI_W_MAINMENU_DUNGEON),
      StringTable.GetStringTable(StringTable.TableData.UGUI_WM_START_DUNGEON),
      GameConstants.UI_ROOT_PATH);

    // Unity's destroyed-object check ends the loop when the dialog closes by itself.
    while(obj) {
      if(countObj == false) {
        Object.DestroyImmediate(obj);
        break;
      }
      yield return null;
    }
  }

  protected override IEnumerator ExitButtonExec(System.Action<bool> res) {
    // はい・いいえ確認ダイアログ表示
    GameObject obj = GuildManager.CreateYesNoWindow((bool flag) => { res(flag); },
      StringTable.GetStringTable(StringTable.TableData.UGUI_W_QUEST_WAIT_TITLE),
      StringTable.GetStringTable(StringTable.TableData.UGUI_W_QUEST_WAIT_MSG),
      GameConstants.UI_ROOT_PATH);

    while(obj) {
      // The exit dialog is closed only after the count UI is gone, the warning has shown, and the
      // state is not Stundby.
      if(countObj == false && isWarningDisped  && state != PvController.PvState.Stundby) {
        // ゲーム開始でボタンが消えたのでウィンドウを破棄
        Object.DestroyImmediate(obj);
        break;
      }
      yield return null;
    }
  }

  private IEnumerator EventStart() {
    // Set before the delay so EndStateExec will not replay the cutscene start.
    isAlreadyEventExecuted = true;

    // 演出シーン開始
    yield return new WaitForSeconds(1f);
    dispTime = Time.time;
    eventComponentMana.EventStart();
    UIManager.MainUIVisible = false;
    NetManager.inst.isEventing = true;

    if (UICameraComp != null) {
      // Leaves only the background layer visible and clickable on the UI camera during the scene.
      UICameraComp.cullingMask = 1 << AvabelLayerMask.inst.BACKGROUND;
      UICameraComp.GetComponent<UICamera>().eventReceiverMask = 1 << AvabelLayerMask.inst.BACKGROUND;
    }

    // If eventCamera is null the loop ends at once. Update then sees no camera and calls EventEnd
    // on its next frame.
    while(eventComponentMana.eventCamera != null && eventComponentMana.eventCamera.IsEventing() == false) {
      yield return null;
    }
    // Only now does Update begin handling the end input.
    isEventDirectioning = true;
  }

  // 演出を終了させる処理
  private void EventEnd() {
    // Undoes EventStart's mask change and UI hiding, then clears isEventing.
    if (UICameraComp != null) {
      UICameraComp.cullingMask = 1 << AvabelLayerMask.inst.UI;
      UICameraComp.GetComponent<UICamera>().eventReceiverMask = 1 << AvabelLayerMask.inst.UI;
    }

    InformTextWindow.ShowText(StringTable.GetStringTable(StringTable.TableData.S_EVO_INFO_MESSAGE), true);
    UIManager.MainUIVisible = true;
    NetManager.inst.isEventing = false;
    isEventDirectioning = false;

    // Ends the manager's event, then waits six seconds. Nothing runs after the wait.
    StartCoroutine(DoorCloseWaitExec());
  }

  /// <summary>
  /// ダンジョン閉鎖中のSE(閉まる音を待つために存在)
  /// </summary>
  private IEnumerator DoorCloseWaitExec() {
    eventComponentMana.EventEnd();
    yield return new WaitForSeconds(6f);
  }

}
