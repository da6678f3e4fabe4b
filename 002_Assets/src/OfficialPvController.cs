/*
 * Runs the client side of an official PvP room as a single component. Create builds the GameObject
 * and picks a starting state from the room's wait and duration times. Awake registers m_inst and
 * switches to spectator mode when the local player has no team. Server room updates go through
 * RoomInfoUpdate, which drops Empty teams, resets the countdown and refreshes the rank and score
 * labels. ResponseNotify turns the server's start, finish and stop notices into the next round,
 * the end screen or an exit. OnDestroy undoes the shortcut, damage and draw-radius settings made
 * in Awake.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;
using Quaternion = UnityEngine.Quaternion;
using UGUI.DungeonController;

public class OfficialPvController : DungeonControllerSuperClass
{
    const string CountPrefabPath = "UGUI/DungeonController/PvpCountPanel";
    /// <summary>
    /// Index of the local player's team in the Empty-filtered teamInfoS array, or -1 from
    /// GetTeamIndex when the team is not found there.
    /// </summary>
    int myTeam;
    bool m_IsWatching = false;
    /// <summary>
    /// Maps each team type to its rank; RankUpdate clears and rebuilds it on each playing update.
    /// </summary>
    CompactDictionary<GameConstants.TeamType, int> teamRank;

    /// <summary>
    /// The live instance, set in Awake; Create uses it to refuse a second controller.
    /// </summary>
    public static OfficialPvController m_inst = null;

    public override RoomType roomType { get { return RoomType.OfficialPv; } }
    protected override bool isMemberDisp { get { return false; } }
    /// <summary>
    /// Name colour changes are allowed only in the Playing and End states, through IsGamePlaying.
    /// </summary>
    public override bool enableNameColorChange { get { return IsGamePlaying(); } }
    public override bool isWatching { get { return m_IsWatching; } }
    public override byte returnEntranceNo { get { return 5; } }

    protected UGUI.DungeonController.PvpCountPanel countPanel { get; set; }
    UnityEngine.UI.Text redResultCountLabel { get { return countPanel.redResultCountLabel; } }
    UnityEngine.UI.Text blueResultCountLabel { get { return countPanel.blueResultCountLabel; } }
    protected override UnityEngine.UI.Text countLabel { get { return countPanel.countLabel; } }
    /// <summary>
    /// Unity's overloaded bool test makes this null once the panel object is destroyed, which is
    /// what CountUIDelete and ExitButtonExec rely on.
    /// </summary>
    protected override GameObject countObj { get { return countPanel ? countPanel.gameObject : null; } }


    public PvController.PvState GetPvState()
    {
        return state;
    }

    public bool IsGamePlaying()
    {
        if (state == PvController.PvState.Playing ||
            state == PvController.PvState.End)
        {
            return true;
        }
        return false;
    }

    public static IEnumerator Create(PvpRoomDetailInfo in_roomDetailInfo)
    {
        // Only one controller may exist; a second call does nothing while m_inst is set.
        if (m_inst != null)
        {
            yield break;
        }

        PvpRoomDetailInfo roomDetailInfo = in_roomDetailInfo;

        GameObject obj = new GameObject("OfficialPvController");
        OfficialPvController component = obj.AddComponent<OfficialPvController>();

        if (component == null)
        {
            yield break;
        }

        // AddComponent runs Awake at once on the new active object, so m_inst already points at
        // component here.
        m_inst.myRoomDetailInfo = in_roomDetailInfo;
        m_inst.beforeRoomPlayerInfoS = in_roomDetailInfo.playerInfoS;
        // Empty teams are dropped before GetTeamIndex, so myTeam indexes the filtered array.
        m_inst.RoomTeamInfoSetUp(ref component.myRoomDetailInfo);

        m_inst.myTeam = component.GetTeamIndex(PlayerController.inst.fieldPlayer.teamType);

        // The state comes from the remaining times. Wait 10 gives Create with a 10 s count. Wait 0
        // and duration 300 give Playing with 300 s. Wait -20 and duration 300 give Playing with
        // 280 s. A sum of 0 or less gives End.
        if (roomDetailInfo.waitTime_sec > 0)
        {
            //戦闘開始前待ち中状態
            component.state = PvController.PvState.Create;
            component.SetCountTime(Time.unscaledTime, roomDetailInfo.waitTime_sec);
            component.waitMsg = StringTable.GetStringTable(StringTable.TableData.OFFICIAL_PV_WAIT_START);
        }
        else if (roomDetailInfo.duration_sec + roomDetailInfo.waitTime_sec > 0)
        {
            //経過時間から戦闘はじまっている状態
            component.state = PvController.PvState.Playing;
            // Damage is switched back on because the fight is already under way.
            NetManager.inst.isDamageAnnul = false;
            component.SetCountTime(Time.unscaledTime, roomDetailInfo.duration_sec + roomDetailInfo.waitTime_sec);
        }
        else
        {
            //もう終わっていた
            component.state = PvController.PvState.End;
            component.SetCountTime(Time.unscaledTime, roomDetailInfo.duration_sec + roomDetailInfo.waitTime_sec);
        }
    }

    #region privateメソッド
    protected override void Awake()
    {
        base.Awake();
        m_inst = this;

        teamRank = new CompactDictionary<GameConstants.TeamType, int>();

        // Shortcut items stay blocked while the controller lives; OnDestroy lifts this.
        ShortCutManager.m_inst.ShortcutItemUnavailable = true;

        // A player with no team type is a spectator, which changes exit-button, ranking and
        // end-screen handling across the class.
        if (PlayerController.inst.fieldPlayer.teamType == GameConstants.TeamType.Empty)
        {
            m_IsWatching = true;
            ShortCutManager.m_inst.IsPvpWatching = true;
        }

        //オフィシャル戦闘中はマップ上人数表示制限を無視かける
        CommonApi.SetObjRecieveRadius(OPCManager.inst.MAX_PVP_DRAW_DISTANCE);
    }

    protected override void RoomInfoUpdate(PvpRoomDetailInfo in_info)
    {
        base.RoomInfoUpdate(in_info);
        // myRoomDetailInfo is filtered again after the base update so that team indices and counts
        // match the filtered array.
        RoomTeamInfoSetUp(ref myRoomDetailInfo);

        // A finished room jumps to End only while no fade is running; otherwise the state handling
        // below goes on.
        if (in_info.finished && UGUI.FadeView.instance.isIdle)
        {
            state = PvController.PvState.End;
            return;
        }

        if (state == PvController.PvState.Waiting)
        {
            SetCountTime(Time.unscaledTime, myRoomDetailInfo.waitTime_sec);
        }
        else if (state == PvController.PvState.Playing)
        {
            // The remaining wait is added to the start time, so the duration count runs from the
            // end of the wait.
            SetCountTime(myRoomDetailInfo.waitTime_sec + Time.unscaledTime, myRoomDetailInfo.duration_sec);

            if (!m_IsWatching)
            {
                // Players see their rank out of all teams plus their own score; spectators see the
                // scores of the first two remaining teams instead.
                RankUpdate();
                ResultCountSet(teamRank[PlayerController.inst.fieldPlayer.teamType], myRoomDetailInfo.teamInfoS.Length, myRoomDetailInfo.teamInfoS[myTeam].score);
            }
            else
            {
                ResultCountSet(0, myRoomDetailInfo.teamInfoS[0].score);
                ResultCountSet(1, myRoomDetailInfo.teamInfoS[1].score);
            }
        }
    }

    protected override void CreateStateExec()
    {
        // Stays in Create until DISP_TIME seconds have passed since dispTime, then moves to
        // Waiting.
        if (Time.unscaledTime > dispTime + DISP_TIME)
        {            
            dispTime = 0;
            state = PvController.PvState.Waiting;

            if (m_IsWatching)
            {
                UIManager.CreateExitButton(OnExitButtonClick);
            }
        }
    }
    protected override void WaitingStateExec()
    {
        // Damage stays annulled for as long as the room is waiting.
        if (!NetManager.inst.isDamageAnnul)
        {
            NetManager.inst.isDamageAnnul = true;
        }

        // Spectators get an exit button once, and not while their player is dead.
        if (m_IsWatching && !createdExitButton && !PlayerController.inst.isDead)
        {
            UIManager.CreateExitButton(OnExitButtonClick);
        }
        // The count panel is created the first time it is found missing.
        if (countObj == null)
        {
            CountUICreate();
        }

        int time = GetCountTime();

        //カウント経過
        if (time < 0)
        {
            CountUIDelete();
            state = PvController.PvState.Stundby;
        }
        else if (countLabel != null)
        {
            countLabel.text = GetCountTimeMinutesText(time);
        }
    }

    protected override void StundbyStateExec()
    {
        // Keeps the count panel removed while in Stundby.
        CountUIDelete();
    }

    protected override void PlayingStateExec()
    {
        if (m_IsWatching && !createdExitButton && !PlayerController.inst.isDead)
        {
            UIManager.CreateExitButton(OnExitButtonClick);
        }
        // CountUICreate returns early when the panel exists, so calling it on every pass only
        // builds it once.
        CountUICreate();

        int time = GetCountTime();
        //カウント経過
        if (time < 0)
        {
            CountUIDelete();
        }
        else
        {
            countLabel.text = GetCountTimeMinutesText(time);                     
        }
    }

    /// <summary>
    /// The state is set to Non at the end so this end handling is not repeated.
    /// </summary>
    protected override void EndStateExec()
    {
        // Gameplay and the main UI are suspended and damage annulled until the result window's
        // callback restores them.
        UIManager.inst.AllUIDelete();

        UIManager.MainUIVisible = false;
        SceneManager.invalidGamePlay = true;
        NetManager.inst.isDamageAnnul = true;

        PlayerController.inst.DoIdling();

        // tableから自分のいる大会情報を持ってくる
        OfficialPvElement ele = GlobalResources.instance.officialPvData.find(myRoomDetailInfo.any_master_id);
        // Spectators get two portals back to the PvP reception field. They are placed by the rule
        // of the current stage: the final-selection rule when the state is FinalSelection,
        // otherwise the qualifying rule.
        if (m_IsWatching)
        {
            // 現在のルール番号を元に、観戦用ポータルを生成
            OfficialPvMenuManager.OfficialPvState now_status = OfficialPvMenuManager.GetOfficialPvState(ele, true);
            int rule_no = (now_status == OfficialPvMenuManager.OfficialPvState.FinalSelection) ? ele.finalselection_rule_no : ele.qualifying_rule_no;
            OfficialPvRulesElement rule = GlobalResources.instance.officialPvRuleData.find(rule_no);
            SceneManager.portalManager.AddNewEtcPortal(rule.portal1_pop_pos, FieldSpecialInfo.SystemFieldPvpReception.fieldId, 0);
            SceneManager.portalManager.AddNewEtcPortal(rule.portal2_pop_pos, FieldSpecialInfo.SystemFieldPvpReception.fieldId, 0);
        }
        OfficialPvResultWindow.Create(
            (GameConstants.WindowResult res) =>
            {
                NetManager.inst.isDamageAnnul = false;
                SceneManager.invalidGamePlay = false;
                UIManager.MainUIVisible = true;
                // Players are sent to reception when the window closes; spectators stay and use
                // the portals.
                if (!m_IsWatching)
                {
                    ExitExec();
                }
            },
            ele);

        state = PvController.PvState.Non;
    }

    public override void ResponseNotify(PvpNotifyType in_type)
    {
        // Start means a new round. The attack collision data of the local player, the game system
        // and every other field player is disposed before RoomRemove asks for the next room.
        if (in_type == PvpNotifyType.PvpNotifyType_Start)
        {
            PlayerController.inst.attackCollisionManager.Dispose();
            GameSystem.inst.attackCollisionManager.Dispose();

            // 他プレイヤーのスキル情報を削除
            foreach (FieldPlayerController fpc in OPCManager.inst)
            {
                fpc.attackCollisionManager.Dispose();
            }
            StartCoroutine(RoomRemove());
        }
        else if (in_type == PvpNotifyType.PvpNotifyType_Finish)
        {
            state = PvController.PvState.End;
        }
        else if (in_type == PvpNotifyType.PvpNotifyType_Stop)
        {
            StartCoroutine(PvCancel());
        }
    }

    /// <summary>
    /// Ends the current round and asks the server for the next room. With at least two teams it
    /// starts Playing at once; otherwise it shows a notice, waits 3 seconds and exits.
    /// </summary>
    private IEnumerator RoomRemove()
    {
        state = PvController.PvState.Non;
        CountUIDelete();
        UIManager.DestroyExitButton();

        // マッチング中で、チームが組めたか
        bool isTeamMade = false;

        // 組めていたら次のゲーム開始情報を取得
        yield return CommonApi.PvpGetRoomDetailStart(
            (PvpRoomDetailInfo? info) =>
            {
                // The two-team check runs on the raw array, before Empty teams are filtered out.
                if (info != null && info.Value.teamInfoS.Length >= 2)
                {
                    // The previous player list is kept before the room info is replaced.
                    beforeRoomPlayerInfoS = myRoomDetailInfo.playerInfoS;
                    myRoomDetailInfo = info.Value;
                    RoomTeamInfoSetUp(ref myRoomDetailInfo);
                    BattleStartUICreate();
                    CountUICreate();
                    SetCountTime(Time.unscaledTime, myRoomDetailInfo.duration_sec);
                    state = PvController.PvState.Playing;
                    NetManager.inst.isDamageAnnul = false;
                    isTeamMade = true;
                }
            });
        
        // 次ゲーム開始情報があった場合は関数抜ける
        if (isTeamMade)
        {
            yield break;
        }

        // 次のゲーム情報がなかったらマッチング用のサーバからキックさせる
        UGUI.InformTextWindow.ShowText(StringTable.GetStringTable(StringTable.TableData.PVP_NO_NEXT_GAME), false);
        yield return new WaitForSeconds(3);
        ExitExec();
    }

    /// <summary>
    /// Stop notice: shows the matching-failed text for 3 seconds, then leaves for reception.
    /// </summary>
    private IEnumerator PvCancel()
    {
        UGUI.InformTextWindow.ShowText(StringTable.GetStringTable(StringTable.TableData.PVP_MATCHING_FAILED), false);
        yield return new WaitForSeconds(3);
        ExitExec();
    }

    protected override void CountUICreate()
    {
        // The panel is created once; later calls return until CountUIDelete clears it.
        if (countPanel)
        {
            return;
        }
        countPanel = UGUI.UIUtil.CreateUI<UGUI.DungeonController.PvpCountPanel>(CountPrefabPath, null);

        UIManager.inst.mainUI.RegistPvpPanel(countPanel.gameObject);
    }

    protected override void CountUIDelete()
    {
        if (countObj)
        {
            GameObject.Destroy(countObj);
            // countPanel is cleared too, so countObj and CountUICreate both treat the panel as
            // gone.
            countPanel = null;
        }
    }

    /// <summary>
    /// Player view: the red label holds rank over team count (rank 2 of 4 gives "2/4") and the blue
    /// label the team's own score, such as "120BP".
    /// </summary>
    private void ResultCountSet(int numRank, int teamMax, int numScore)
    {
        redResultCountLabel.text = numRank + "/" + teamMax;
        blueResultCountLabel.text = numScore + "BP";
    }
    /// <summary>
    /// Spectator view: team index 0 writes to the red label, any other index to the blue label.
    /// </summary>
    private void ResultCountSet(int in_team, int numScore)
    {
        if (in_team == 0)
        {
            redResultCountLabel.text = numScore + "BP";
        }
        else
        {
            blueResultCountLabel.text = numScore + "BP";
        }
    }

    /// <summary>
    /// Drops Empty team slots in place through ref, so indices and lengths elsewhere count only
    /// real teams.
    /// </summary>
    private void RoomTeamInfoSetUp(ref PvpRoomDetailInfo roomInfo)
    {
        List<PvpRoomTeamInfo> teamInfoList = new List<PvpRoomTeamInfo>(roomInfo.teamInfoS);
        teamInfoList.RemoveAll((PvpRoomTeamInfo info) => { return info.team_type == GameConstants.TeamType.Empty; });
        roomInfo.teamInfoS = teamInfoList.ToArray();
    }

    public override int GetTeamIndex(GameConstants.TeamType teamType)
    {
        for (int i = 0; i < myRoomDetailInfo.teamInfoS.Length; i++)
        {
            if (myRoomDetailInfo.teamInfoS[i].team_type == teamType)
            {
                return i;
            }
        }
        return -1;
    }

    /// <summary>
    /// Each team's rank is 1 plus the number of other teams with a strictly higher score, so ties
    /// share a rank: scores 30, 50, 50 give ranks 3, 1, 1.
    /// </summary>
    private void RankUpdate()
    {
        teamRank.Clear();

        foreach (PvpRoomTeamInfo info in myRoomDetailInfo.teamInfoS)
        {
            int rank = 1;
            foreach (PvpRoomTeamInfo comInfo in myRoomDetailInfo.teamInfoS)
            {
                if (info.team_type == comInfo.team_type) { continue; }

                if (info.score < comInfo.score)
                {
                    ++rank;
                }
            }

            teamRank.Add(info.team_type, rank);
        }
    }

    /// <summary>
    /// Shows a yes/no confirmation and passes the choice to res. If the count panel disappears
    /// while the window is open, the window is destroyed at once and the loop ends.
    /// </summary>
    protected override IEnumerator ExitButtonExec(Action<bool> res)
    {
        GameObject obj = GuildManager.CreateYesNoWindow(
            (bool flag) => { res(flag); },
            StringTable.GetStringTable(StringTable.TableData.PVP_EXIT_CONFIRM_TITLE), //確認
            StringTable.GetStringTable(StringTable.TableData.PVP_EXIT_CONFIRM_MESSAGE),
            GameConstants.UI_ROOT_PATH);

        while (obj)
        {
            if (!countObj)
            {
                GameObject.DestroyImmediate(obj);
                break;
            }
            yield return null;
        }
    }

    /// <summary>PV無敵を開始</summary>
    public void StartInvincible()
    {
        // Invincibility is granted only during Playing.
        if (GetPvState() != PvController.PvState.Playing) { return; }

        // 無敵時間5秒を設定
        int invincibleTime = 5;
        // The 5-second default is replaced by the first value of the PV_INVINCIBLE_TIME constant
        // when that value is non-empty; int.Parse throws on a non-numeric value.
        ConstElement element = GlobalResources.instance.constData.Find(GameConstants.PV_INVINCIBLE_TIME);
        if (element != null && element.value[0] != string.Empty)
        {
            invincibleTime = int.Parse(element.value[0]);
        }

        NetManager.inst.SpecifiedSecondDamageAnnul(invincibleTime);
    }

    protected override void ExitExec()
    {
        // Leaves the room by changing map to the PvP reception field around
        // PvController.PV_RETURN_CENTER_POS.
        CommonApi.MapchangeRandomPos(FieldSpecialInfo.SystemFieldPvpReception.fieldId, PvController.PV_RETURN_CENTER_POS);
    }

    private void OnDestroy()
    {
        // Reverses the settings made in Awake, including the draw radius widened for official
        // battles, and switches damage back on.
        ShortCutManager.m_inst.ShortcutItemUnavailable = false; 
        
        NetManager.inst.isDamageAnnul = false;
        if (m_IsWatching)
        {
            ShortCutManager.m_inst.IsPvpWatching = false;
        }

        // マップ上人数表示制限復元
        CommonApi.SetObjRecieveRadius(FieldPlayerManager.inst.GetDrawDist());
    }
    #endregion
}
