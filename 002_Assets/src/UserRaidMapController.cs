/*
 * Runs the client side of a user raid room as a state machine inherited from the dungeon
 * controller base, moving through Create, Waiting, Stundby, Playing, End, ExitWait and Non. The
 * static Create coroutine builds the single controller, picks its first state and loads
 * participants and timers. Per-state methods manage the countdown UI, the buttons and the
 * damage-off flag, and ResponseNotify moves the room into Playing or End. End adds a return portal
 * and, on a clear, a reward NPC, then starts a countdown before ExitExec leaves for the reception
 * map.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UGUI.DungeonController;

public class UserRaidMapController : DungeonControllerSuperClass
{
    /// <summary>
    /// Set by both Create and Awake, because AddComponent runs Awake straight away. Create returns
    /// early while an instance exists.
    /// </summary>
    private static UserRaidMapController s_instance;
    /// <summary>
    /// Guards EndStateExec so the EndState coroutine starts only once.
    /// </summary>
    private bool m_endStateStart = false;
    /// <summary>
    /// True after the finish notification and false after stop. EndState spawns the reward NPC only
    /// when it is true.
    /// </summary>
    private bool m_clear = false;
    /// <summary>
    /// Seconds of the post-raid exit countdown. EndState shows 600 / 60 = 10 in its message.
    /// </summary>
    readonly float EXIT_WAIT_TIME = 600;

    public override RoomType roomType { get { return RoomType.UserRaid; } }
    protected override bool isMemberDisp { get { return false; } }
    public override bool enableNameColorChange { get { return false; } }
    public override bool isWatching { get { return false; } }
    public override byte returnEntranceNo { get { return 1; } }
    public static UserRaidMapController instance { get { return s_instance; } }

    /// <summary>
    /// With a positive wait time the client requests a forced start: success leads to Stundby, and
    /// failure leads to Create, whose timer then moves on to Waiting. With no wait time the room
    /// starts in Playing. The state is set before RoomInfoUpdate, which chooses its countdown from
    /// it.
    /// </summary>
    public static System.Collections.IEnumerator Create(PvpRoomDetailInfo _roomDetailInfo)
    {
        if (UserRaidMapController.instance != null) yield break;
        PvpRoomDetailInfo _detailInfo = _roomDetailInfo;
        GameObject _go = new GameObject("UserRaidMapController");
        UserRaidMapController _controller = _go.AddComponent<UserRaidMapController>();

        s_instance = _controller;
        if (_controller == null) yield break;

        if (_detailInfo.waitTime_sec > 0)
        {
            ServerApiResult result = ServerApiResult.GAMEAPIRESULT_FAIL;
            yield return CommonApi.PvpForceStart(
                            (dst) => { result = dst; });

            if (result == ServerApiResult.GAMEAPIRESULT_OK)
            {
                _controller.state = PvController.PvState.Stundby;
            }
            else
            {
                _controller.state = PvController.PvState.Create;
            }
        }
        else
        {
            /* 待機時間が無ければ直接プレイ */
            _controller.state = PvController.PvState.Playing;
        }

        _controller.ParticipantListSet(_detailInfo);
        _controller.SetCountTime(Time.unscaledTime, _detailInfo.waitTime_sec);
        _controller.RoomInfoUpdate(_detailInfo);
    }

    protected override void Awake()
    {
        base.Awake();
        s_instance = this;
    }

    protected override void Update()
    {
        base.Update();
    }

    /// <summary>
    /// Appends each player's character number, then removes and re-adds the local player so it sits
    /// last, and gives authority to the first entry. For example, [5, 7, 9] with local player 5
    /// becomes [7, 9, 5] and 7 holds authority. A room with only the local player gives it
    /// authority.
    /// </summary>
    private void ParticipantListSet(PvpRoomDetailInfo _roomDetailInfo)
    {
        foreach (PvpRoomPalyerInfo playerInfo in _roomDetailInfo.playerInfoS)
        {
            participantList.Add(playerInfo.character_no);
        }

        int playerNo = PlayerController.inst.fieldPlayer.playerNo;
        participantList.Remove(playerNo);
        participantList.Add(playerNo);

        /* 権限をリストの先頭のキャラに持たせる */
        authorityPlayer = participantList[0];
    }

    /// <summary>
    /// Waiting counts the wait time from now. Playing shifts its start by the wait time and runs
    /// for the duration. Now 100, wait 30 and duration 3600 pass 130 and 3600.
    /// </summary>
    protected override void RoomInfoUpdate(PvpRoomDetailInfo _info)
    {
        base.RoomInfoUpdate(_info);

        if (state == PvController.PvState.Waiting)
        {
            SetCountTime(Time.unscaledTime, myRoomDetailInfo.waitTime_sec);
            StartButtonCreate();
        }
        else if (state == PvController.PvState.Playing)
        {
            SetCountTime(myRoomDetailInfo.waitTime_sec + Time.unscaledTime, myRoomDetailInfo.duration_sec);
        }
    }

    /// <summary>
    /// Leaves Create once DISP_TIME has passed since dispTime, resets dispTime and shows the exit
    /// button.
    /// </summary>
    protected override void CreateStateExec()
    {
        if (Time.unscaledTime > dispTime + DISP_TIME)
        {
            dispTime = 0.0f;
            state = PvController.PvState.Waiting;
            CreateExitButton();
        }
    }

    /// <summary>
    /// On each frame this keeps damage off, shows the exit button for a living player, rebuilds a
    /// missing count UI and moves to Stundby once the count drops below zero.
    /// </summary>
    protected override void WaitingStateExec()
    {
        /* 通信不通のキックをPvpで保護する為にダメージ無効を設定 */
        if (NetManager.inst.isDamageAnnul == false)
        {
            NetManager.inst.isDamageAnnul = true;
        }
        if (createdExitButton == false && PlayerController.inst.isDead == false)
        {
            CreateExitButton();
        }

        /* ここに抜けることはないはずだが、保険として作成しておく */
        if (countObj == null)
        {
            CountUICreate();
            StartButtonCreate();
        }

        int time = GetCountTime();
        // The test is strictly below zero, so a count of 0 still shows. ExitWait instead ends at
        // 0.
        if (time < 0)
        {
            CountUIDelete();
            state = PvController.PvState.Stundby;
        }
        else if (countLabel != null)
        {
            /* 勝手に破棄されることがあるので、そのチェック */
            countLabel.text = GetCountTimeMinutesText(time, false);
        }
    }

    /// <summary>
    /// Only removes the count UI. Leaving Stundby depends on ResponseNotify receiving the start
    /// notification.
    /// </summary>
    protected override void StundbyStateExec()
    {
        CountUIDelete();
    }

    /// <summary>
    /// Removes the start button left from Waiting, turns damage back on, restores missing UI and
    /// shows the remaining time as days and hours.
    /// </summary>
    protected override void PlayingStateExec()
    {
        if (startButton != null)
        {
            Destroy(startButton);
        }

        /* ダメージ無効設定を外す */
        if (NetManager.inst.isDamageAnnul == true)
        {
            NetManager.inst.isDamageAnnul = false;
        }

        if (createdExitButton == false && PlayerController.inst.isDead == false)
        {
            CreateExitButton();
        }

        /* 勝手に破棄されることがあるので、そのチェック */
        if (countObj == null)
        {
            CountUICreate();
        }
        if (autoButton == null)
        {
            AutoHuntButtonCreate();
        }

        int time = GetCountTime();
        countLabel.text = GetCountDayHoursTimeText(time);
    }

    protected override void EndStateExec()
    {
        if (m_endStateStart == false)
        {
            m_endStateStart = true;
            StartCoroutine(EndState());
        }
    }

    /// <summary>
    /// At zero the state becomes Non before ExitExec runs, so this exit branch is not entered again
    /// on later frames.
    /// </summary>
    protected override void ExitWaitStateExec()
    {
        /* 勝手に破棄されることがあるので、そのチェック */
        if (countObj == null)
        {
            CountUICreate();
        }

        int time = GetCountTime();
        if (time <= 0)
        {
            CountUIDelete();
            state = PvController.PvState.Non;

            /* 退去処理 */
            ExitExec();
        }
        else if (countLabel != null)
        {
            countLabel.text = GetCountTimeMinutesText(time, false);
        }
        if (autoButton == null)
        {
            AutoHuntButtonCreate();
        }
    }

    /// <summary>
    /// Start switches to Playing with a new duration countdown from now. It also disposes the
    /// attack collision managers of the local player, the game system and every other player
    /// character. Finish and Stop both lead to End and differ only in m_clear.
    /// </summary>
    public override void ResponseNotify(PvpNotifyType _type)
    {
        if (_type == PvpNotifyType.PvpNotifyType_Start)
        {
            state = PvController.PvState.Playing;

            CountUICreate();
            SetCountTime(Time.unscaledTime, myRoomDetailInfo.duration_sec);

            PlayerController.inst.attackCollisionManager.Dispose();
            GameSystem.inst.attackCollisionManager.Dispose();

            foreach (var opc in OPCManager.inst)
            {
                opc.attackCollisionManager.Dispose();
            }
        }
        else if (_type == PvpNotifyType.PvpNotifyType_Finish)
        {
            /* クリア処理 */
            m_clear = true;
            state = PvController.PvState.End;
        }
        else if (_type == PvpNotifyType.PvpNotifyType_Stop)
        {
            /* クリア失敗処理 */
            m_clear = false;
            state = PvController.PvState.End;
        }
    }

    /// <summary>
    /// Shows the start confirmation and returns once it is closed. If the count UI disappears while
    /// the dialog is open, the dialog is destroyed at once and the loop ends.
    /// </summary>
    protected override IEnumerator StartButtonExec(System.Action<bool> _res)
    {
        GameObject _obj = GuildManager.CreateYesNoWindow((bool flag) =>
        {
            _res(flag);
        }, StringTable.GetStringTable(StringTable.TableData.Lobby_UI_1114), StringTable.GetStringTable(StringTable.TableData.System_UI_2954), GameConstants.UI_ROOT_PATH);

        // A destroyed Unity object compares as false, so the loop ends when the dialog goes away.
        while (_obj)
        {
            if (!countObj)
            {
                GameObject.DestroyImmediate(_obj);
                break;
            }

            yield return null;
        }
    }

    /// <summary>
    /// Works like the start dialog, but it stays open in Stundby even without a count UI, because
    /// Stundby removes that UI.
    /// </summary>
    protected override IEnumerator ExitButtonExec(System.Action<bool> _res)
    {
        GameObject _obj = GuildManager.CreateYesNoWindow((bool flag) =>
        {
            _res(flag);
        }, StringTable.GetStringTable(StringTable.TableData.System_UI_2955), StringTable.GetStringTable(StringTable.TableData.System_UI_2956), GameConstants.UI_ROOT_PATH);

        while (_obj)
        {
            if (!countObj && state != PvController.PvState.Stundby)
            {
                GameObject.DestroyImmediate(_obj);
                break;
            }
            yield return null;
        }
    }

    /// <summary>
    /// Moves the player to the raid reception map for this room.
    /// </summary>
    protected override void ExitExec()
    {
        UserRaidUtil.ChangeMapUserRaidReception(myRoomDetailInfo);
    }

    private void CreateExitButton()
    {
        UIManager.CreateExitButton(new UnityEngine.Events.UnityAction(OnExitButtonClick), StringTable.GetStringTable(StringTable.TableData.System_UI_2957));
    }

    /// <summary>
    /// Removes the exit button and adds a return portal at the raid's portal position, leading to
    /// the last entered field at entrance 1. On a clear it also spawns the reward NPC. It then
    /// announces and starts the exit countdown and switches to ExitWait.
    /// </summary>
    private IEnumerator EndState()
    {
        /* 退去ボタンが強制退去ボタンになっているかもしれないので破棄 */
        if (createdExitButton == true)
        {
            UIManager.DestroyExitButton();
        }

        /* 帰還位置のポータルを出現させる */
        UserRaidElement raid_element = GlobalResources.instance.userRaidData.find(myRoomDetailInfo.raid_id);
        SceneManager.portalManager.AddNewMapQuestPortal(
                    raid_element.portal_pos, NetManager.inst.LastEnteredFieldNo, returnEntranceNo);
        /* クリア時は報酬施設を作成する */
        if (m_clear == true)
        {
            // The NPC number is the first value of a constant data entry, parsed as an int.
            int reward_npc = int.Parse(GlobalResources.instance.constData.Find(
                GameConstants.USER_RAID_REWARD_NPC_NO).value[0]);
            NPCElement element = GlobalResources.instance.npcData.find(reward_npc);
            if (element != null)
            {
                // Sets the facing on the NPC table element before spawning. The spawned NPC is
                // then placed at the raid's reward position and tagged with the room's master id.
                element.directionY = raid_element.reward_rot;
                CommonUtilBase.StartCoroutine(SceneManager.npcManager.AddNPCTask(
                    (arg1) =>
                    {
                        arg1.transform.position = new Vector3(
                            raid_element.reward_pos.x, raid_element.reward_pos.y, raid_element.reward_pos.z);
                        arg1.userRaidUID = myRoomDetailInfo.any_master_id;
                    },
                    element));
            }
        }
        UGUI.InformTextWindow.ShowText(
                    string.Format(StringTable.GetStringTable(StringTable.TableData.Raid_UI_019), EXIT_WAIT_TIME / 60), true);
        SetCountTime(Time.unscaledTime, EXIT_WAIT_TIME);
        state = PvController.PvState.ExitWait;
        yield break;
    }
}
