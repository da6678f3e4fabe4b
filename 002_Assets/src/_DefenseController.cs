/*
 * Runs the client side of a Defense room on top of DungeonControllerSuperClass. Create builds one
 * controller from a room detail. It starts in Create or Playing depending on waitTime_sec, and the
 * overridden state Exec methods then move it through Waiting, Stundby, Playing, End and ExitWait.
 * ResponseNotify handles server notifications that switch to Playing, End or exit. lastBgmName
 * records the intended track so ChangeBgm only switches music when the name really changes, and a
 * missing name falls back to the current field's BGM. In End, a coroutine reloads the room detail,
 * picks the win or lose track, shows a DefenseRewardControl and exits once it reports a result.
 */
#region

using System;
using System.Collections;
using System.Collections.Generic;
using static UGUI.DungeonController.PvController;
using UGUI;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

#endregion

public class DefenseController : DungeonControllerSuperClass
{
    public override RoomType roomType => RoomType.Defense;

    /// <summary>
    /// Set in Awake. Create checks it so that a second controller is never built while one exists.
    /// </summary>
    public static DefenseController instance { get; private set; }

    /// <summary>
    /// The member-count display is used only when the room allows more than one participant.
    /// </summary>
    protected override bool isMemberDisp => myRoomDetailInfo.maximum_join > 1;

    public override bool enableNameColorChange => false;

    public override bool isWatching => false;

    public override byte returnEntranceNo => 19;

    /// <summary>
    /// Guards EndStateExec so the EndState coroutine starts once, even though EndStateExec keeps
    /// being called while the state is End.
    /// </summary>
    private bool m_endStateStart = false;
    /// <summary>
    /// The defense data row for this room, found in Init from any_master_id. Its BGM names and its
    /// reward setup are read from here.
    /// </summary>
    private DefenseElement roomElement { get; set; }

    /// <summary>
    /// The unresolved name of the track meant to be playing. Null stands for the field BGM, and
    /// ChangeBgm compares against this value.
    /// </summary>
    private string lastBgmName;

    /// <summary>
    /// Gives the pre-battle track while waitTime_sec &gt; 0 and the fight track otherwise, but only
    /// for a Defense-mode room with a non-null element. It returns null in every other case, or
    /// when the chosen name is null; for example, waitTime_sec 30 returns preBgmName.
    /// </summary>
    public static string GetInitialBgmNameOrNull(PvpRoomDetailInfo roomDetail, DefenseElement defenseElement)
    {
        if (roomDetail.roomMode == PvpRoomMode.Defense &&
            defenseElement != null)
        {
            if (roomDetail.waitTime_sec > 0)
            {
                if (defenseElement.preBgmName != null)
                {
                    return defenseElement.preBgmName;
                }
            }
            else
            {
                if (defenseElement.fightBgmName != null)
                {
                    return defenseElement.fightBgmName;
                }
            }
        }

        return null;
    }

    /// <summary>
    /// Does nothing if a controller already exists. AddComponent runs Awake (which sets instance
    /// and Stundby) before Init replaces the state.
    /// </summary>
    public static void Create(PvpRoomDetailInfo _detailInfo)
    {
        if (instance)
        {
            return;
        }

        var obj = new GameObject("DefenseController");
        var com = obj.AddComponent<DefenseController>();
        com.Init(_detailInfo);
    }

    protected override void Awake()
    {
        base.Awake();

        instance = this;
        state = PvState.Stundby;
    }

    protected override void Update()
    {
        base.Update();
    }

    /// <summary>
    /// Order matters here. roomElement must be found before GetInitialBgmNameOrNull reads it, and
    /// state must be set before RoomInfoUpdate, which branches on it. With waitTime_sec 0 and
    /// duration_sec 600 at time t, the count is first set to (t, 0) and then RoomInfoUpdate's
    /// Playing branch resets it to (t, 600).
    /// </summary>
    private void Init(PvpRoomDetailInfo _detailInfo)
    {
        roomElement = GlobalResources.instance.defenseData.find(_detailInfo.any_master_id);

        myRoomDetailInfo = _detailInfo;
        lastBgmName = GetInitialBgmNameOrNull(_detailInfo, roomElement);
        // 待機ステータスから開始されたかどうか
        if (myRoomDetailInfo.waitTime_sec > 0)
        {
            state = PvState.Create;
            waitMsg = StringTable.GetStringTable(5792);
        }
        else
        {
            state = PvState.Playing;
        }

        // カウント時間触っとく
        SetCountTime(Time.unscaledTime, myRoomDetailInfo.waitTime_sec);

        // 参加者リストセット
        ParticipantListSet(myRoomDetailInfo);

        // 部屋情報アップデート
        RoomInfoUpdate(myRoomDetailInfo);
    }

    /// <summary>
    /// 参加者リストセット
    /// </summary>
    private void ParticipantListSet(PvpRoomDetailInfo _roomDetailInfo)
    {
        // Participants are recorded in the order of playerInfoS.
        foreach (var param in _roomDetailInfo.playerInfoS)
        {
            participantList.Add(param.character_no);
        }

        var fieldPlayerNo = PlayerController.inst.fieldPlayer.playerNo;

        // A non-zero pending authority number on NetManager is taken and cleared, so it is used
        // only once. When it is zero, the first participant becomes the authority, which needs
        // playerInfoS to be non-empty.
        authorityPlayer = NetManager.inst.instRoomAuthorityPlayerNo;
        if (authorityPlayer != 0)
        {
            NetManager.inst.instRoomAuthorityPlayerNo = 0;
        }
        else
        {
            authorityPlayer = participantList[0];
        }
    }

    /// <summary>
    /// In Waiting, restarts the countdown and makes sure the start and member-count UI exist. In
    /// Playing, sets the countdown to duration_sec with the start time shifted by waitTime_sec;
    /// other states get only the base update.
    /// </summary>
    protected override void RoomInfoUpdate(PvpRoomDetailInfo _info)
    {
        base.RoomInfoUpdate(_info);

        if (state == PvState.Waiting)
        {
            SetCountTime(Time.unscaledTime, myRoomDetailInfo.waitTime_sec);
            StartButtonCreate();
            MemberCountUICreate();
            UpdateMemberCountUI();
        }
        else if (state == PvState.Playing)
        {
            SetCountTime((myRoomDetailInfo.waitTime_sec + Time.unscaledTime), myRoomDetailInfo.duration_sec);
        }
    }

    protected override void StartButtonCreate()
    {
        // Leaves when the count UI is not built yet or the button already exists. It also leaves
        // when the local player is not first in playerInfoS and the room is not full, so the
        // button appears for the first player, or for anyone once the room is full.
        if (!countObj ||
            startButton ||
            (myRoomDetailInfo.playerInfoS[0].character_no != PlayerController.inst.fieldPlayer.playerNo && !myRoomDetailInfo.isMaxMember))
        {
            // 隊長でない場合
            return;
        }

        startButton = UGUI.UIUtil.CreateUI("UGUI/DungeonController/GameStartButton", null);
        UIManager.inst.mainUI.RegistPvpPanel(startButton);
        // Places the button just to the right of the count UI, offset by its width.
        startButton.RectTransform().anchoredPosition = new Vector2(countObj.RectTransform().sizeDelta.x, 0);
        startButton.GetComponent<Button>().onClick.AddListener(OnStartButtonClick);
        startButton.GetComponentInChildren<Text>().text = StringTable.GetStringTable(1104);
    }


    protected override void CreateStateExec()
    {
        // After DISP_TIME has passed since dispTime, moves on to Waiting and adds the exit button.
        if (Time.unscaledTime > dispTime + DISP_TIME)
        {
            dispTime = 0;
            state = PvState.Waiting;

            // ルーム内
            CreateExitButton();
        }
    }

    /// <summary>
    /// Runs every frame while waiting. The Create calls skip UI that already exists. Once the
    /// countdown drops below zero, the UI is removed and the state becomes Stundby; in this class
    /// only Init and ResponseNotify set Playing.
    /// </summary>
    protected override void WaitingStateExec()
    {
        // ルーム内
        if (!createdExitButton &&
            !PlayerController.inst.isDead)
        {
            CreateExitButton();
        }

        // 開始までの時間
        CountUICreate();

        StartButtonCreate();

        // 現在の人数
        MemberCountUICreate();

        var countTime = GetCountTime();
        if (countTime < 0)
        {
            CountUIDelete();
            MemberCountUIDelete();
            state = PvState.Stundby;
        }
        else if (countLabel != null)
        {
            countLabel.text = GetCountTimeMinutesText(countTime);
        }
    }

    protected override void StundbyStateExec()
    {
        // 開始までの時間
        CountUIDelete();
        MemberCountUIDelete();
    }

    /// <summary>
    /// Removes the leader's start button and the member count, then keeps the exit button, the
    /// remaining-time label and the auto-hunt button present.
    /// </summary>
    protected override void PlayingStateExec()
    {
        if (startButton)
        {
            Destroy(startButton);
            startButton = null;
        }

        // 現在の人数
        MemberCountUIDelete();

        // ルーム内
        if (!createdExitButton &&
            !PlayerController.inst.isDead)
        {
            CreateExitButton();
        }

        // 開始までの時間
        CountUICreate();

        var countTime = GetCountTime();

        countLabel.text = TechBattleManager.GetCountTimeMinutesText(countTime);

        if (autoButton == null)
        {
            AutoHuntButtonCreate();
        }
    }

    protected override void EndStateExec()
    {
        if (!m_endStateStart)
        {
            m_endStateStart = true;
            StartCoroutine(EndState());
        }
    }

    /// <summary>
    /// The state is set to Non before ExitExec so this branch cannot run a second time on later
    /// frames.
    /// </summary>
    protected override void ExitWaitStateExec()
    {
        CountUICreate();

        var countTime = GetCountTime();

        if (countTime <= 0)
        {
            CountUIDelete();
            state = PvState.Non;

            ExitExec();
        }
        else if (countLabel)
        {
            countLabel.text = TechBattleManager.GetCountTimeMinutesText(countTime);
        }
    }

    /// <summary>
    /// Keeps the confirmation dialog open only while the count UI exists. If the UI is deleted, for
    /// example when the countdown ends, the dialog is destroyed; otherwise the loop ends when the
    /// user closes it.
    /// </summary>
    protected override IEnumerator StartButtonExec(Action<bool> resultAction)
    {
        var yesNoDialog = GuildManager.CreateYesNoWindow(resultAction,
                                                         StringTable.GetStringTable(1114),
                                                         StringTable.GetStringTable(5793));

        while (yesNoDialog)
        {
            if (!countObj)
            {
                Destroy(yesNoDialog);
                break;
            }

            yield return null;
        }
    }

    /// <summary>
    /// Unlike the start dialog, this one survives in Stundby, where the count UI is always deleted.
    /// </summary>
    protected override IEnumerator ExitButtonExec(Action<bool> resultAction)
    {
        var yesNoDialog = GuildManager.CreateYesNoWindow(resultAction,
                                                         StringTable.GetStringTable(3912),
                                                         StringTable.GetStringTable(5791));

        while (yesNoDialog)
        {
            if (!countObj &&
                state != PvState.Stundby)
            {
                Destroy(yesNoDialog);
                break;
            }

            yield return null;
        }
    }

    /// <summary>
    /// On Start, switches to Playing, counts duration_sec from now and disposes the attack
    /// collision managers of the local player, the game system and every other player, so skills
    /// already in progress stop before the fight BGM begins. Finish moves to End with a zero count,
    /// and Stop begins the exit.
    /// </summary>
    public override void ResponseNotify(PvpNotifyType _type)
    {
        if (_type == PvpNotifyType.PvpNotifyType_Start)
        {
            state = PvState.Playing;
            BattleStartUICreate();
            CountUICreate();
            SetCountTime(Time.unscaledTime, myRoomDetailInfo.duration_sec);

            // 全スキル停止
            PlayerController.inst.attackCollisionManager.Dispose();
            GameSystem.inst.attackCollisionManager.Dispose();
            foreach (var other in OPCManager.inst)
            {
                other.attackCollisionManager.Dispose();
            }
            ChangeBgm(roomElement.fightBgmName);
        }
        else if (_type == PvpNotifyType.PvpNotifyType_Finish)
        {
            state = PvState.End;
            SetCountTime(Time.unscaledTime, 0);
        }
        else if (_type == PvpNotifyType.PvpNotifyType_Stop)
        {
            ExitStart();
        }
    }

    private void CreateExitButton()
    {
        UIManager.CreateExitButton(OnExitButtonClick, StringTable.GetStringTable(3914));
    }

    /// <summary>
    /// Hides the main UI and stops auto-guide. It then waits for a fresh room detail so that
    /// winTeamIndex is current; team index 0 gets the win track. Next it polls every frame until
    /// DefenseRewardControl reports a result other than None, and then exits.
    /// </summary>
    private IEnumerator EndState()
    {
        UIManager.MainUIVisible = false;

        PlayerController.inst.autoGuideController.StopNode();
        yield return CommonApi.PvpGetRoomDetailStart(info => myRoomDetailInfo = info.Value);

        if (myRoomDetailInfo.winTeamIndex == 0)
        {
            ChangeBgm(roomElement.winBgmName);
        }
        else
        {
            ChangeBgm(roomElement.loseBgmName);
        }

        var result = DefenseRewardControl.ResultType.None;
        var obj = new GameObject("RewardControl");
        var control = obj.AddComponent<DefenseRewardControl>();
        control.Init(res => result = res, roomElement);

        // 終了まで待ち
        while (result == DefenseRewardControl.ResultType.None)
        {
            yield return null;
        }

        ExitExec();
    }

    /// <summary>
    /// Stores the new name before resolving it, so lastBgmName keeps null and not the field track.
    /// A null on either side is replaced by the channel field's bgm_name before comparing; for
    /// example, null to null resolves both to the field track, and nothing changes. An empty name
    /// fades the music out, and any other differing name is loaded from an asset bundle and its
    /// AudioSource clip is played.
    /// </summary>
    private void ChangeBgm(string bgmName)
    {
        var soundManager = SoundManager.inst;

        var last = this.lastBgmName;
        this.lastBgmName = bgmName;

        if (bgmName == null || last == null)
        {
            var channelNo = NetManager.inst.channelFieldNo;
            var fieldElement = GlobalResources.instance.fieldData.find(channelNo);
            if (fieldElement != null)
            {
                if (bgmName == null)
                {
                    bgmName = fieldElement.bgm_name;
                }

                if (last == null)
                {
                    last = fieldElement.bgm_name;
                }
            }
        }

        if (bgmName != null && bgmName != last)
        {
            if (bgmName.Length == 0)
            {
                soundManager.BgmFadeOut();
            }
            else
            {
                AssetBundleManager.LoadResourceStart(delegate (string errorText, UnityEngine.Object loadedResource)
                {
                    if (loadedResource != null)
                    {
                        var audioSource = ((GameObject)loadedResource).GetComponent<AudioSource>();
                        soundManager.PlayBgm(audioSource.clip);
                    }
                }, bgmName);
            }
        }
    }
}
