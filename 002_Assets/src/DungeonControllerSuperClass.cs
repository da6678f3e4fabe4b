/*
 * Base MonoBehaviour for a dungeon/PvP room controller, with abstract members and virtual hooks
 * that subclasses override. Awake registers it as the game's active dungeon controller and reads
 * whether the current field is a boss stage. Each Update polls the server for room details every
 * 10 seconds, diffs the player list to log joins and leaves, runs the hook for the current PvState
 * and pushes the remaining count time to every stage effect. It also builds and removes the
 * countdown panels, the auto/start/member buttons and the battle start/finish effects, fades
 * boss-stage BGM, and returns the player to the entrance field on exit.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;
using UnityEngine.UI;
using UGUI.DungeonController;
using UGUI;

/// <summary>
/// Subclasses supply roomType, isMemberDisp, isWatching, enableNameColorChange and
/// returnEntranceNo, and override the per-state hooks and the start/exit confirmation coroutines.
/// </summary>
public abstract class DungeonControllerSuperClass : MonoBehaviour
{
    /// <summary>
    /// Resource paths loaded through UGUI.UIUtil.CreateUI for the main and secondary countdown
    /// panels.
    /// </summary>
    public const string CountPanelPath   = "UGUI/DungeonController/CountPanel";
    public const string CountPanel2ndPath   = "UGUI/DungeonController/CountPanel2nd";

    protected readonly string BACKGROUND_SPRITE_NAME = "windowFrameBlack";
    protected readonly float DISP_TIME = 5;
    protected readonly float RESULT_DISP_TIME = 30;
    protected readonly float RESULTDISP_WAIT_TIME = 4f;

    public  const int MAX_WAIT_TIME = 600;
    public  const int MAX_PLAY_TIME = 3600;

    public  const int SINGLE_MAX_JOIN_MEMBER      = 1;
    public  const int PARTY_MAX_JOIN_MEMBER       = 6;
    public  const int GUILD_MAX_JOIN_MEMBER       = 20;

    public enum RoomType
    {
        None = 0,
        Challenge = 1,
        Defense = 2,
        Evolution = 3,
        OfficialPv = 4,
        PvGv = 5,
        QuestMap = 6,
        QuestWorldBoss = 7,
        TechBattle = 8,
        TowerAttack = 9,
        UserRaid = 10,
    }

    /// <summary>
    /// Drives the switch in Update; PvpForceStart moves it from Waiting to Stundby, and the default
    /// ExitWaitStateExec sets it to Non.
    /// </summary>
    protected PvController.PvState state;

    /// <summary>
    /// Latest room snapshot from the server; playerInfoS[0] is treated as the room creator when
    /// deciding who gets the start button.
    /// </summary>
    protected PvpRoomDetailInfo myRoomDetailInfo;
    /// <summary>
    /// Player list from the snapshot before the latest one, compared against the current list to
    /// detect joins and leaves.
    /// </summary>
    protected PvpRoomPalyerInfo[] beforeRoomPlayerInfoS = null;

    /// <summary>
    /// Countdown origin on the Time.unscaledTime clock, set with countEndTime through SetCountTime.
    /// </summary>
    protected float countStartTime;
    private float countEndTime;

    protected GameObject autoButton;

    protected GameObject startButton;

    protected float dispTime;

     /// <summary>
     /// Starts far in the past, so the first Update in an active state requests room details at
     /// once instead of waiting 10 seconds.
     /// </summary>
     protected DateTime prevInfoTime = DateTime.FromFileTime(0);

    protected string waitMsg = string.Empty;

    /// <summary>
    /// Set by CountUICreate and cleared by CountUIDelete; the getters use Unity's bool conversion,
    /// so a destroyed panel reads as absent.
    /// </summary>
    private CountPanel countPanel { get; set; }
    protected virtual GameObject countObj
    {
        get
        {
            return countPanel ? countPanel.gameObject : null;
        }
    }
    protected virtual Text countLabel
    {
        get
        {
            return countPanel.countLabel;
        }
    }

    private CountPanel countPanel2nd { get; set; }
    protected virtual GameObject count2ndObj
    {
        get
        {
            return countPanel2nd ? countPanel2nd.gameObject : null;
        }
    }
    protected virtual Text count2ndLabel
    {
        get
        {
            return countPanel2nd ? countPanel2nd.countLabel : null;
        }
    }

    /// <summary>
    /// Reads a global UIManager flag instead of any state held on this controller.
    /// </summary>
    protected bool createdExitButton
    {
        get
        {
            return UIManager.existExitButton;
        }
    }

    /// <summary>
    /// Character numbers in join order; the first entry becomes authorityPlayer whenever a member
    /// leaves.
    /// </summary>
    protected List<int> participantList;
    /// <summary>
    /// Stays at the int default of 0 until MemberExitCheck assigns it, and keeps its last value if
    /// the list empties.
    /// </summary>
    protected int authorityPlayer;
    public int AuthorityPlayer { get { return authorityPlayer; } }

    protected PvpStageEffect[] stageEffects;

    protected GameObject memberCountButton { get; set; }
    protected Text memberLabel { get; set; }
    /// <summary>
    /// Write-only setter that does nothing while the member count button has not been created.
    /// </summary>
    protected string memberLabelText { set { if(memberLabel) memberLabel.text = value; } }
    protected GameObject startEffect { get; set; }
    protected GameObject finishEffect { get; set; }
    public GameObject StartButtonObj { get { return startButton; } }

    public PvController.PvState GetState()
    {
        return state;
    }

    /// <summary>
    /// Tears down the count panels, the auto button and this GameObject; Update calls it when the
    /// player is no longer logged in.
    /// </summary>
    public virtual void Delete()
    {
        CountUIDelete();
        Count2ndUIDelete();

        if (autoButton != null)
        {
            // DestroyImmediate with allowDestroyingAssets true removes the auto button right away
            // rather than at the end of the frame.
            DestroyImmediate(autoButton, true);
        }

        // Destroy is deferred to the end of the frame, so the object is also deactivated to stop
        // further Update calls on this frame.
        Destroy(gameObject);
        gameObject.SetActive(false);

    }

    /// <summary>
    /// Resets the boss fields before reading field data, so a stage without a matching field entry
    /// counts as a non-boss stage at full BGM volume.
    /// </summary>
    protected virtual void Awake()
    {
        participantList = new List<int>();

        GameSystem.inst.dungeonController = this;

        UIManager.pvpPanelActive = true;

        m_isBossStage = false;
        m_bossWarningTime = 0.0f;
        bgmInitVolumeRate = 1.0f;

        ShortCutManager.m_inst.SetNormalMode();

        // Collects the stage effects once; objects created later are not added, but Update still
        // passes state and time to each one it found.
        stageEffects = FindObjectsOfType<PvpStageEffect>();

        var channelField = GlobalResources.instance.fieldData.find(NetManager.inst.channelFieldNo);
        if (channelField != null)
        {
            m_isBossStage = channelField.is_boss_stage;
        }
    }

    /// <summary>
    /// A controller created in Create shows the wait message with the remaining minutes, while one
    /// created in Playing shows the start effect at once.
    /// </summary>
    protected virtual void Start()
    {
        if (state == PvController.PvState.Create)
        {
            // The message is used as a format string whose {0} receives GetCountTimeMinutesText of
            // the clamped count time, e.g. 125 seconds becomes "02:05".
            waitMsg = string.IsNullOrEmpty(waitMsg) ? StringTable.GetStringTable(2453) : waitMsg; // "pv対戦依頼を出しました。残り<br>[col]{0}[/col]です。"
            InformTextWindow.ShowText(string.Format(waitMsg, GetCountTimeMinutesText(GetCountTime())), true);
        }
        else if (state == PvController.PvState.Playing)
        {
            BattleStartUICreate();
        }

        dispTime = Time.unscaledTime;

        // On a boss stage still in Create or Waiting, BGM is lowered before battle and
        // bgmInitVolumeRate keeps the level to restore on exit.
        if (m_isBossStage)
        {
            if (state == PvController.PvState.Create
            || state == PvController.PvState.Waiting)
            {
                if (SoundManager.inst)
                {
                    bgmInitVolumeRate = SoundManager.inst.volumeRate;
                    var volumeCutRate = GlobalResources.instance.constData.Find(GameConstants.BOSS_WARNING_BGM_VOLUME_CUT_RATE);
                    // The constant tables hold strings; each is parsed with the invariant culture,
                    // and a missing entry falls back to 0.5, so with volume 1.0 the target is 0.5
                    // reached over 0.5 seconds.
                    var volumeCutParam = volumeCutRate != null ? float.Parse(volumeCutRate.value[0], CultureInfo.InvariantCulture) : 0.5f;
                    var fadeRate = GlobalResources.instance.constData.Find(GameConstants.BOSS_WARNING_BGM_VOLUME_FADE_TIME);
                    var fadeRateParam = fadeRate != null ? float.Parse(fadeRate.value[0], CultureInfo.InvariantCulture) : 0.5f;
                    StartCoroutine(FadeBGMTask(false, bgmInitVolumeRate * volumeCutParam, fadeRateParam));
                }
            }
        }
    }

    protected virtual void Update()
    {
        // Logging out tears this controller down on the next frame, and nothing else in Update
        // runs.
        if (!NetManager.inst.isLogin)
        {
            Delete();
            return;
        }

        // Polling runs in every state except Non and End, on wall clock time rather than game
        // time.
        if ((state != PvController.PvState.Non) &&
            (state != PvController.PvState.End))
        {            
            var nowTime = DateTime.Now;

            if ((nowTime - prevInfoTime) >= TimeSpan.FromSeconds(10))
            {
                prevInfoTime = nowTime;
                CommonApi.PvpGetRoomDetailStart((dst) =>
                {
                    // The brace-less if covers only RoomInfoUpdate, so the start button check
                    // below still runs against the previous snapshot when the request returns
                    // null.
                    if(dst != null)

                        RoomInfoUpdate(dst.Value);

                    if (startButton)
                    {
                        // 開始ボタン表示中で発信者のキャラ情報が一致しない時は削除
                        if (myRoomDetailInfo.playerInfoS[0].character_no != PlayerController.inst.fieldPlayer.playerNo
                            && myRoomDetailInfo.isMaxMember == false)
                        {
                            StartButtonDelete();
                        }
                    }
                });

            }
        }

        // Only states listed here get a hook call; Non and any other value fall through without
        // action.
        switch (state)
        {
            case PvController.PvState.Create:
                CreateStateExec();
                break;
            case PvController.PvState.Waiting:
                WaitingStateExec();
                break;
            case PvController.PvState.Stundby:
                StundbyStateExec();
                break;
            case PvController.PvState.Playing:
                PlayingStateExec();
                break;
            case PvController.PvState.End:
                EndStateExec();
                break;
            case PvController.PvState.ExitWait:
                ExitWaitStateExec();
                break;
        }

        // Passed unclamped, so stage effects can see negative values once the countdown has run
        // out.
        int countTime = GetCountTimeRaw();
        foreach (var stageEffect in stageEffects)
        {
            stageEffect.UpdatePvState(state, countTime);
        }
    }

    /// <summary>
    /// Keeps the previous list before replacing the snapshot, and both checks need that order; if
    /// the old snapshot had no player list, both return early and nothing is logged.
    /// </summary>
    protected virtual void RoomInfoUpdate(PvpRoomDetailInfo in_info)
    {
        beforeRoomPlayerInfoS = myRoomDetailInfo.playerInfoS;
        myRoomDetailInfo = in_info;

        MemberEntryCheck();
        MemberExitCheck();

        // Also reset here, so a room update from any caller delays the next poll by a full 10
        // seconds.
        prevInfoTime = DateTime.Now;
    }

    protected virtual void CreateStateExec() { }
    protected virtual void WaitingStateExec() { }
    protected virtual void StundbyStateExec() { }
    protected virtual void PlayingStateExec() { }
    protected virtual void EndStateExec() { }
    /// <summary>
    /// The one hook with a default action: leaving ExitWait moves straight to Non, which stops room
    /// polling.
    /// </summary>
    protected virtual void ExitWaitStateExec() { state = PvController.PvState.Non; }

    protected virtual void CountUICreate()
    {
        // Creation is skipped while a panel already exists, so calling it every frame creates only
        // one panel.
        if (countObj) return;

        countPanel = UGUI.UIUtil.CreateUI<CountPanel>(CountPanelPath, null);
        UIManager.inst.mainUI.RegistPvpPanel(countPanel.gameObject);
    }

    protected virtual void CountUIDelete()
    {
        if (countObj)
        {
            Destroy(countObj);
            // Removing the count panel also removes the start button, since that button is
            // positioned beside it.
            StartButtonDelete();

            countPanel = null;
        }
    }
    
    protected virtual void Count2ndUICreate()
    {
        // The secondary panel needs the main panel to exist and is created at most once.
        if (!countObj || count2ndObj) return;

        countPanel2nd = UGUI.UIUtil.CreateUI<CountPanel>(CountPanel2ndPath, null);
        UIManager.inst.mainUI.RegistPvpPanel(countPanel2nd.gameObject);
    }
    
    protected virtual void Count2ndUIDelete()
    {
        if (count2ndObj)
        {
            Destroy(count2ndObj);

            countPanel2nd = null;
        }
    }

    /// <summary>
    /// The auto guide and auto hunt buttons share the autoButton slot, so only the first one
    /// created appears.
    /// </summary>
    protected virtual void AutoButtonCreate()
    {
        if (!countObj || autoButton) return;

        autoButton = UGUI.UIUtil.CreateUI("UGUI/DungeonController/AutoGuideButtonInDungeon");
        UIManager.inst.mainUI.RegistPvpPanel(autoButton);

        // Places the button's anchored position at the panel's width, e.g. a 300-wide panel puts
        // it at x = 300.
        autoButton.RectTransform().anchoredPosition = new Vector2(countObj.RectTransform().sizeDelta.x, 0);
    }

    protected virtual void AutoHuntButtonCreate()
    {
        if (!countObj || autoButton) return;

        autoButton = UGUI.UIUtil.CreateUI("UGUI/DungeonController/AutoHuntButton");
        UIManager.inst.mainUI.RegistPvpPanel(autoButton);

        autoButton.RectTransform().anchoredPosition = new Vector2(countObj.RectTransform().sizeDelta.x, 0);
    }

    /// <summary>
    /// Only shown to the local player when they are the first entry in the room's player list.
    /// </summary>
    protected virtual void StartButtonCreate()
    {
        if (!countObj || startButton) return;
        if (myRoomDetailInfo.playerInfoS[0].character_no !=
            PlayerController.inst.fieldPlayer.playerNo) return;

        startButton = UGUI.UIUtil.CreateUI("UGUI/DungeonController/GameStartButton");
        UIManager.inst.mainUI.RegistPvpPanel(startButton);

        startButton.RectTransform().anchoredPosition = new Vector2(countObj.RectTransform().sizeDelta.x, 0);
        startButton.GetComponent<Button>().onClick.AddListener(OnStartButtonClick);
        startButton.GetComponentInChildren<Text>().text = StringTable.GetStringTable(1104);  // 開始
        
    }

    /// <summary>
    /// The field is not cleared here; Unity's bool conversion reports false once the object has
    /// been destroyed, so the create guards pass again.
    /// </summary>
    protected virtual void StartButtonDelete()
    {
        if (startButton != null)
        {
            Destroy(startButton);
        }
    }

    protected bool m_isBossStage;
    protected GameObject m_bossWarningObj;
    protected float m_bossWarningTime;
    protected float bgmInitVolumeRate;
    /// <summary>
    /// Boss stages show the warning UI, and its totalTime is added to every countdown via
    /// m_bossWarningTime; other stages play a one-second start effect.
    /// </summary>
    protected void BattleStartUICreate()
    {
        if (m_isBossStage)
        {
            m_bossWarningObj = WarningUICreate();
            m_bossWarningTime = m_bossWarningObj.GetComponent<BossWarningController>().totalTime;
        }
        else
        {
            // Skips a second effect while the previous one has not yet been destroyed.
            if (startEffect) return;

            startEffect = UGUI.UIUtil.CreateUI("UGUI/CountdownEffect/battle_start", CanvasManager.Layer.Notify);

            Destroy(startEffect, 1f);
        }
    }

    protected void BattleFinishUICreate()
    {
        if (finishEffect) return;

        finishEffect = UGUI.UIUtil.CreateUI("UGUI/CountdownEffect/battle_finish", CanvasManager.Layer.Notify);

        Destroy(finishEffect, 1f);
    }

    protected GameObject WarningUICreate()
    {
        // The warning UI gets the saved pre-fade BGM level so it can work from the original volume
        // rather than the lowered one.
        GameObject warningObj = CommonApiBase.CreateUi("UI Root (2D)", "ui/BossWarning/BossWarningUI", true);
        warningObj.GetComponent<BossWarningController>().BgmInitVolumeRate = bgmInitVolumeRate;
        return warningObj;
    }

    protected virtual void MemberCountUICreate()
    {
        // Requires the subclass to allow member display and the count panel to exist, and creates
        // the button only once.
        if (!isMemberDisp || !countObj || memberCountButton) return;

        memberCountButton = UGUI.UIUtil.CreateUI("UGUI/DungeonController/MemberCount");
        memberCountButton.GetComponent<Button>().onClick.AddListener(OnMemberButtonClick);
        memberLabel = memberCountButton.GetComponentInChildren<Text>();
        UIManager.inst.mainUI.RegistPvpPanel(memberCountButton);

        UpdateMemberCountUI();
    }

    protected virtual void MemberCountUIDelete()
    {
        if (memberCountButton)
        {
            Destroy(memberCountButton);
            memberCountButton = null;
        }
    }

    protected virtual void UpdateMemberCountUI()
    {
        if (!isMemberDisp) return;

        // Counts every entry in playerInfoS, NPCs included, against maximum_join, and fills them
        // as {0} and {1} of the table string.
        int joinCount = myRoomDetailInfo.playerInfoS.Length;
        int joinMax = myRoomDetailInfo.maximum_join;
        memberLabelText = string.Format(StringTable.GetStringTable(4672), joinCount, joinMax);
    }

    protected virtual void OnMemberButtonClick() { StartCoroutine(MemberCountButtonExec()); }


    /// <summary>
    /// Hides the main UI, fetches the friend list behind a connecting dialog, opens the member list
    /// with it, and restores the UI once the window is gone.
    /// </summary>
    private IEnumerator MemberCountButtonExec()
    {
        UIManager.MainUIVisible = false;

        // フレンドリストの取得
        var firendInfo = new FriendInfo[0];
        CommonUtilBase.CreateConnectDialog();
        yield return CommonApi.ListingFriend(info => { firendInfo = info; }, true);
        CommonUtilBase.DeleteConnectDialog();

        RoomMemberListExec window = RoomMemberListExec.Create(res =>
        {
        }, firendInfo);
        // Waits while the window reference is still alive by Unity's bool conversion, that is,
        // until it has been destroyed.
        yield return new WaitWhile(() => window);

        UIManager.MainUIVisible = true;
    }

    protected abstract bool isMemberDisp                     { get; }

    public abstract RoomType roomType                          { get; }
    public abstract bool enableNameColorChange              { get; }
    public abstract bool isWatching                         { get; }
    public abstract byte returnEntranceNo                   { get; }

    /// <summary>
    /// endTime acts as a duration in seconds measured from startTime, not as an absolute clock
    /// time.
    /// </summary>
    protected virtual void SetCountTime(float startTime , float endTime)
    {
        countStartTime = startTime;
        countEndTime = endTime;
    }

    /// <summary>
    /// Clamps to zero for display, e.g. a raw value of -3 returns 0.
    /// </summary>
    protected virtual int GetCountTime()
    {
        var countTime = GetCountTimeRaw();
        if (countTime < 0) countTime = 0;

        return countTime;
    }
    protected virtual int GetCountTimeRaw()
    {
        // Remaining seconds, truncated toward zero: start 100, end 600, warning 3 and unscaledTime
        // 130 give (int)(600 + 3 - 30) = 573.
        return (int)(countEndTime + m_bossWarningTime - (Time.unscaledTime - countStartTime));
    }

    protected virtual void MemberEntryCheck()
    {
        // With no earlier snapshot nobody counts as new, so players in the very first snapshot are
        // neither logged nor added to participantList.
        if (beforeRoomPlayerInfoS == null) return;

        foreach (var playerInfo in myRoomDetailInfo.playerInfoS)
        {
            // NPC entries are ignored; players match by character_no, so a renamed player is not
            // reported as joining.
            if (playerInfo.team_type == GameConstants.TeamType.NPC) continue;
            bool matchFlag = false;
            foreach (var beforePlayerInfo in beforeRoomPlayerInfoS)
            {
                if (playerInfo.character_no == beforePlayerInfo.character_no)
                {
                    matchFlag = true;
                    break;
                }
            }

            // Newcomers go to the end of participantList, which keeps the list ordered by join
            // time.
            if (!matchFlag)
            {
                participantList.Add(playerInfo.character_no);
                PlayerAccessLogCreate(playerInfo.name, true);
            }
        }
    }

    /// <summary>
    /// Mirrors MemberEntryCheck in reverse: non-NPC players in the old list but missing from the
    /// new one are treated as having left.
    /// </summary>
    private void MemberExitCheck()
    {
        if (beforeRoomPlayerInfoS == null) return;

        foreach (var beforePlayerInfo in beforeRoomPlayerInfoS)
        {
            if (beforePlayerInfo.team_type == GameConstants.TeamType.NPC) continue;
            bool matchFlag = false;
            foreach (var playerInfo in myRoomDetailInfo.playerInfoS)
            {
                if (playerInfo.character_no == beforePlayerInfo.character_no)
                {
                    matchFlag = true;
                    break;
                }
            }

            if (!matchFlag)
            {
                // Passes the authority to the longest-staying remaining participant; an empty list
                // leaves authorityPlayer unchanged.
                participantList.Remove(beforePlayerInfo.character_no);

                if (0 < participantList.Count)
                {
                    // 一番古くから参加しているメンバーを司令席に設定
                    authorityPlayer = participantList[0];
                }

                PlayerAccessLogCreate(beforePlayerInfo.name, false);
            }
        }
    }

    /// <summary>
    /// Posts a join or leave system message to chat with the player's name filled into the table
    /// format.
    /// </summary>
    protected virtual void PlayerAccessLogCreate(string name, bool access)
    {
        string format = access ? StringTable.GetStringTable(1110) : StringTable.GetStringTable(1111);   // 「{0} さんが入りました。」 「{0} さんが抜けました。」
        string content = string.Format(format, name);

        Chat.AddSystemMessage(content);
    }

    /// <summary>
    /// Default confirmations report false, so a subclass that does not override them never
    /// force-starts or exits from the buttons.
    /// </summary>
    protected virtual IEnumerator StartButtonExec(Action<bool> res) { res(false); yield return null; }
    protected virtual IEnumerator ExitButtonExec(Action<bool> res) { res(false); yield return null; }

    /// <summary>
    /// Returns to an entrance of the last entered field; with an entrance record, the map change
    /// gets the position and facing angle, otherwise only the field number.
    /// </summary>
    protected virtual void ExitExec()
    {
        int lastEnteredFieldNo = NetManager.inst.LastEnteredFieldNo;

        FieldEntranceElement element = GlobalResources.instance.fieldEntranceData.find(lastEnteredFieldNo, returnEntranceNo);
        if (element != null)
        {
            GameCommandApi.RequestCommand("mapchange", new object[] { element.field_no, element.position_x, element.position_y, element.position_z, element.angle });
        }
        else
        {
            GameCommandApi.RequestCommand("mapchange", new object[] { lastEnteredFieldNo });
        }
    }

    /// <summary>
    /// Clears the countdown UI and damage cancellation, restores boss-stage BGM through
    /// CommonUtilBase rather than this component, then requests the map change.
    /// </summary>
    protected void ExitStart()
    {
        // カウント表示削除
        CountUIDelete();
        StartButtonDelete();
        NetManager.inst.isDamageAnnul = false;
        // Restores volume only when it is below the saved level, which keeps FadeBGMTask moving
        // upward in fade-in mode.
        if (m_isBossStage
           && SoundManager.inst
           && bgmInitVolumeRate > SoundManager.inst.volumeRate)
        {
            CommonUtilBase.StartCoroutine(FadeBGMTask(true, bgmInitVolumeRate, 0.1f));
        }

        ExitExec();
    }

    /// <summary>
    /// Only acts in Waiting; on a successful server reply it removes the countdown UI and moves to
    /// Stundby.
    /// </summary>
    protected IEnumerator PvpForceStart()
    {
        if (state == PvController.PvState.Waiting)
        {
            // Stays Canceled unless the callback sets it, so a request that never calls back is
            // treated as a failure.
            ServerApiResult ress = ServerApiResult.Canceled;

            yield return CommonApi.PvpForceStart((dst) =>
            {
                ress = dst;
            });
        
            if (ress == ServerApiResult.GAMEAPIRESULT_OK)
            {
                CountUIDelete();
                StartButtonDelete();

                // State is checked again because it can change while the request is pending.
                if (state == PvController.PvState.Waiting)
                {
                    state = PvController.PvState.Stundby;
                }
            }
        }

        yield break;
    }    

    virtual protected void OnStartButtonClick()
    {
        StartCoroutine(StartButtonClickTask());
    }

    /// <summary>
    /// Hides the main UI for the confirmation and restores it whether or not the force start
    /// happens.
    /// </summary>
    private IEnumerator StartButtonClickTask()
    {
        UIManager.MainUIVisible = false;

        bool yesNoFlag = false;
        yield return StartButtonExec((res) => { yesNoFlag = res; });

        if (yesNoFlag && (state == PvController.PvState.Waiting))
        {
            yield return PvpForceStart();
        }

        UIManager.MainUIVisible = true;
    }
    
    /// <summary>
    /// On confirmation the main UI stays hidden, since the player is leaving the field; on refusal
    /// it is shown again.
    /// </summary>
    protected void OnExitButtonClick()
    {
        UIManager.MainUIVisible = false;
        
        StartCoroutine(
            ExitButtonExec((res) =>
            {
                // The this check uses Unity's bool conversion, so a controller destroyed while the
                // dialog was open skips the exit work.
                if (this && res)
                {
                    // ガイドバトル系でのPvからの離脱後処理
                    if (PlayerController.inst.autoGuideController.IsRunning)
                    {
                        PlayerController.inst.autoGuideController.StopNodeOnError(StringTable.GetStringTable((StringTable.TableData)5969)); //特殊ダンジョンを出たため、ガイドバトルを中断しました。
                    }

                    ExitStart();
                }
                else
                {
                    UIManager.MainUIVisible = true;
                }
            })
        );
    }

    /// <summary>
    /// Resets damage cancellation however the controller is destroyed, matching the reset in
    /// ExitStart.
    /// </summary>
    void OnDestroy()
    {
        NetManager.inst.isDamageAnnul = false;
    }

    // ========================================================================================
    // PvGvWar
    // ========================================================================================
    public virtual void ResponseNotify(PvpNotifyType in_type) { }
    public virtual void ReceiveEnemyCountNotify(int _remainingCount, int _maxCount) { }
    /// <summary>
    /// Returns -1 for every team unless a subclass overrides it.
    /// </summary>
    public virtual int GetTeamIndex(GameConstants.TeamType teamType) { return -1; }

    // ========================================================================================

    public static string GetCountTimeText(float in_time)
    {
        // Input is in seconds; output is minutes, seconds and hundredths, with hours dropped, so
        // 3725.5 gives "02:05:50".
        if (in_time <= 0) return "--:--:--";
        TimeSpan ts = TimeSpan.FromSeconds(in_time);
        return string.Format("{0:00}:{1:00}:{2:00}", ts.Minutes, ts.Seconds, ts.Milliseconds / 10);
    }
    
    /// <summary>
    /// This overload treats its int as milliseconds: 1500 becomes 1.5 seconds and "00:01:50".
    /// </summary>
    public static string GetCountTimeText(int in_time) { return GetCountTimeText(in_time * 0.001f); }

    /// <summary>
    /// With includeHour the hours fold into minutes, so 3725 seconds gives "62:05" instead of
    /// "02:05"; days are always dropped.
    /// </summary>
    public static string GetCountTimeMinutesText(int in_time, bool includeHour = false)
    {
        TimeSpan ts = TimeSpan.FromSeconds(in_time);
        return string.Format("{0:00}:{1:00}", (includeHour ? ts.Hours * 60 : 0) + ts.Minutes, ts.Seconds);
    }
    
    public static string GetCountTimeMinutesText2(int in_time)
    {
        // Shows a placeholder for zero or negative time instead of "00:00".
        if (in_time <= 0) return "--:--";
        TimeSpan ts = TimeSpan.FromSeconds(in_time);
        return string.Format("{0:00}:{1:00}", ts.Minutes, ts.Seconds);
    }

    /// <summary>
    /// Hours, minutes and seconds with days dropped; zero or negative input gives an empty string.
    /// </summary>
    public static string GetCountHoursTimeText(float in_time)
    {
        if (in_time <= 0) return string.Empty;
        TimeSpan ts = TimeSpan.FromSeconds(in_time);
        return string.Format("{0:00}:{1:00}:{2:00}", ts.Hours, ts.Minutes, ts.Seconds);
    }

    public static string GetCountDayHoursTimeText(float in_time)
    {
        if (in_time <= 0) return string.Empty;
        TimeSpan ts = TimeSpan.FromSeconds(in_time);
        // Folds days into the hour field, so 90000 seconds (one day and one hour) gives
        // "25:00:00".
        return string.Format("{0:00}:{1:00}:{2:00}", ts.Days * 24 + ts.Hours, ts.Minutes, ts.Seconds);
    }

    /// <summary>
    /// Linearly moves SoundManager's volumeRate from its current value to end over time seconds of
    /// scaled game time, stopping once the target is reached or passed.
    /// </summary>
    IEnumerator FadeBGMTask(bool fadeIn, float end, float time)
    {
        float rate = 0f, diff, startTime = Time.time;
        float startRate = SoundManager.inst.volumeRate;

        if (fadeIn == true)
        {
            // IN
            diff = end - startRate;
            while (true)
            {
                rate = Mathf.Clamp01((Time.time - startTime) / time);
                SoundManager.inst.volumeRate = startRate + (diff * rate);
                // When end is below the starting volume in fade-in mode, this test passes on the
                // first frame and the volume stays unchanged.
                if (SoundManager.inst.volumeRate >= end)
                {
                    break;
                }
                yield return null;
            }
        }
        else
        {
            // OUT
            diff = startRate - end;
            while (true)
            {
                rate = Mathf.Clamp01((Time.time - startTime) / time);
                SoundManager.inst.volumeRate = startRate - (diff * rate);
                // Fade-out mirrors fade-in: when end is above the starting volume, the loop exits
                // on the first frame.
                if (SoundManager.inst.volumeRate <= end)
                {
                    break;
                }
                yield return null;
            }
        }
    }
}
