/// <summary>
/// 対人戦
/// 城攻略
/// </summary>

//----------------------------------------------
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using UGUI.DungeonController;

//----------------------------------------------
/// <summary>
/// 城攻略対人戦
/// </summary>
public class TowerAttackController : DungeonControllerSuperClass
{
    /// <summary>
    /// Resource path of the PvP count panel prefab that CountUICreate instantiates; that panel
    /// supplies the timer label and the two team labels exposed by the properties below.
    /// </summary>
    private const string CountPrefabPath = "UGUI/DungeonController/PvpCountPanel";
    /// <summary>
    /// Default number of seconds of damage immunity used by StartInvincible when the constant table
    /// gives no non-empty override.
    /// </summary>
    const int START_INVINCIBLE_TIME = 2;				// 開始時の無敵時間
    /// <summary>
    /// Seconds of accumulated frame time after which TimeUpdate asks the server for fort info
    /// again, so with 300 the fort list is re-requested about every five minutes while in the
    /// Playing state.
    /// </summary>
    const int GET_SERVER_TIME_INTERVAL = 300;			// 城情報を再取得するインターバル
    /// <summary>
    /// Countdown length in seconds passed to CountDownUI.Create in both the guardian-rebirth branch
    /// and the plain repair branch of ObjReviveTask.
    /// </summary>
    const int REVIVE_COUNT_TIME = 10;                   // 防衛施設の復活に掛かる時間
    /// <summary>
    /// Delay in seconds that CrystalBreakTask and FinishRecieveTask wait between showing the result
    /// message and calling ExitExec.
    /// </summary>
    const float EXIT_WAIT_TIME = 5.0f;                  // 城占領後や、城破壊後の強制退場時間間隔

    public const float SIEGE_RADER_RANGE_LONG = 100f;   // 城攻略でのレーダー距離

    private GameObject countPre;
    /// <summary>
    /// Countdown window opened by ObjReviveTask; the task polls this reference until the window is
    /// gone, and DestroyObjReviveUI destroys it from outside to end that wait early.
    /// </summary>
    private CountDownUI m_CountUI;

    // タワーの参加時のみインスタンス
    public static TowerAttackController m_inst;
    /// <summary>
    /// Snapshot of the channel field taken once in Awake; GetNowFloor, CreateReviveObject and
    /// FinishRecieveTask use this value, while UpdateFortInfo reads the live channel field instead.
    /// </summary>
    private int m_NowFieldNo;                           // 参加希望のフィールド番号（フォロワーの移動もここで取得したもののほうが扱いやすい、フィールドマネージャのフィールドデータベースにアクセスする必要がある）
    /// <summary>
    /// Filled by UpdateFortInfo by finding the fort whose field list contains the current channel
    /// field.
    /// </summary>
    private int m_FortNo;                               // 城の番号
    /// <summary>
    /// Sum of Time.deltaTime since the last fort refresh, reset to zero each time a refresh is
    /// started.
    /// </summary>
    private float m_GetServerTimeCnt;                   // サーバーから城の情報を取得するまでの時間カウント
    /// <summary>
    /// Set in Create by comparing the fort owner's alliance with the player's; Awake defaults it to
    /// true. It decides whether PurPoseDisp shows a goal and whether CreateReviveObject shows the
    /// wait notice.
    /// </summary>
    private bool m_isAttackGuild;                       // 敵対する行動（主読）なら true
    private FieldPlayerController m_ReviveObject;       // 城コアが破壊されたときのNPC

    private SiegeTimeTableElement m_SiegeTimeTable;     // 城の時間表
    /// <summary>
    /// Assigning through NowFortInfo also reloads m_RemainTime, so each fort refresh resynchronises
    /// the local countdown.
    /// </summary>
    private SiegeFortSimpleInfo m_NowFortInfo;          // 参加する城情報（戦闘残り時間）
    private AllianceData m_MyAllienceData;              // 主観データ格納
    /// <summary>
    /// Local battle countdown: seeded from battle_rest_time, reduced by frame time in TimeUpdate,
    /// and allowed to go below zero because the display clamps it.
    /// </summary>
    private TimeSpan m_RemainTime;

    public override DungeonControllerSuperClass.RoomType roomType
    {
        get{ return DungeonControllerSuperClass.RoomType.TowerAttack; }
    }
    protected override bool isMemberDisp
    {
        get{ return false; }
    }
    public override bool enableNameColorChange
    {
        get{ return true; }
    }
    public override bool isWatching
    {
        get { return false; }
    }
    public override byte returnEntranceNo
    {
        get { return 13; }
    }

    /// <summary>
    /// Created lazily by CountUICreate and set to null by CountUIDelete; the label properties below
    /// dereference it, so they may only be read while the panel exists.
    /// </summary>
    protected UGUI.DungeonController.PvpCountPanel countPanel { get; set; }
    private UnityEngine.UI.Text redResultCountLabel { get { return countPanel.redResultCountLabel; } }
    private UnityEngine.UI.Text blueResultCountLabel { get { return countPanel.blueResultCountLabel; } }
    protected override UnityEngine.UI.Text countLabel { get{ return countPanel.countLabel; } }
    protected override UnityEngine.GameObject countObj
    {
        get {
            // Unity's object truth test makes this null both before the panel is created and after
            // its GameObject is destroyed.
            return countPanel ? countPanel.gameObject : null;
        }
    }

    //------------------------------------------------

    public PvController.PvState GetPvState()
    {
        return state;
    }

    #region プロパティ
    /// <summary>
    /// 城の時間表
    /// </summary>
    public SiegeTimeTableElement TimeTable
    {
        get { return m_SiegeTimeTable; }
        set { m_SiegeTimeTable = value; }
    }


    /// <summary>
    /// 援軍要請のために、実行中かどうか
    /// </summary>
    public bool IsGamePlaying()
    {
        // Playing and End count as running for reinforcement requests; any other state returns
        // false.
        if(state == PvController.PvState.Playing || state == PvController.PvState.End)
        {
            return true;
        }
        return false;
    }


    /// <summary>
    /// 城番号
    /// </summary>
    public int FortNo
    {
        get { return m_FortNo; }
        set { m_FortNo = value; }
    }

    /// <summary>
    /// 参加する城情報
    /// </summary>
    public SiegeFortSimpleInfo NowFortInfo
    {
        get { return m_NowFortInfo; }
        set
        {
            m_NowFortInfo = value;
            // The countdown restarts from the server's remaining battle time every time fort info
            // is assigned, including periodic refreshes.
            m_RemainTime = m_NowFortInfo.battle_rest_time;
        }
    }

    /// <summary>
    /// 敵対ギルドの人はtrue
    /// </summary>
    public bool IsAttackGuild
    {
        get { return m_isAttackGuild; }
        set { m_isAttackGuild = value; }
    }


    /// <summary>
    /// 主観データ
    /// </summary>
    public AllianceData MyAllianceData
    {
        get { return m_MyAllienceData; }
        set { m_MyAllienceData = value; }
    }

    #endregion


    /*-----------------------------------------------------------------*/
    // InstanceのGameObjectを生成、m_inst.stateがStateNoneの場合はstateをStateCreateに変更する
    public static IEnumerator Create(Action<TowerAttackController> dst)
    {
        // Only one controller may exist; a call while one is alive ends at once and never invokes
        // dst.
        if(m_inst != null)
        {
            yield break;
        }

        // AddComponent runs Awake immediately, which sets m_inst, snapshots the field number and
        // defaults the guild side to attacker.
        GameObject go = new GameObject("TowerAttackController");
        TowerAttackController controller = go.AddComponent<TowerAttackController>();
        m_inst = controller;

        // Fort info must arrive before the alliance lookup, because that callback reads
        // NowFortInfo.owner_allience_no.
        yield return controller.UpdateFortInfo(controller);

        // The player defends when the fort owner's alliance number equals their own and attacks
        // otherwise; for example owner 12 and own 12 gives IsAttackGuild false, own 7 gives true.
        yield return CommonApi.SiegeGetAllianceInfo
            ((arg1)=>
            {
                controller.MyAllianceData = arg1;
                if (controller.NowFortInfo.owner_allience_no == arg1.alli_no)
                {
                    controller.IsAttackGuild = false;
                }
                else
                {
                    controller.IsAttackGuild = true;
                }
            }
            , 0);

        // Widens the object receive radius to the PvP draw distance for the siege; OnDestroy puts
        // back the field player manager's draw distance.
        CommonApi.SetObjRecieveRadius(OPCManager.inst.MAX_PVP_DRAW_DISTANCE);

        // Only the Non state is advanced to Create, so a state already changed during the two
        // server waits is left as it is.
        if (controller.state == PvController.PvState.Non)
        {
            controller.state = PvController.PvState.Create;
        }

        // dst is called only after both server requests have completed, so the caller gets a
        // controller with fort and alliance data set.
        dst(controller);
    }


    /// <summary>
    /// 起動時処理
    /// </summary>
    protected override void Awake()
    {
        base.Awake();
        m_inst = this;
        countPre = (GameObject)Resources.Load("ui/PvController/CountObject");
        // The field number is read once here; later moves of the channel do not change
        // m_NowFieldNo.
        m_NowFieldNo = NetManager.inst.channelFieldNo;
        m_isAttackGuild = true;

    }


    /// <summary>
    /// 時間カウント
    /// </summary>
    private void TimeUpdate()
    {
        // The countdown and periodic refresh are frozen in the End and Non states.
        if (state == PvController.PvState.End || state == PvController.PvState.Non)
        {
            return;
        }

        // Subtracts real frame time; for example 125.4 seconds left and a 0.016 second frame
        // leaves 125.384.
        m_RemainTime = m_RemainTime.Subtract(TimeSpan.FromSeconds(Time.deltaTime));

        m_GetServerTimeCnt += Time.deltaTime;
        // When 300 seconds have accumulated the counter resets to zero, dropping any overshoot,
        // and the refresh runs without being awaited, so fort info and the countdown change
        // whenever the server reply lands.
        if(GET_SERVER_TIME_INTERVAL <= m_GetServerTimeCnt)
        {
            m_GetServerTimeCnt = 0.0f;
            UpdateFortInfo(this);
        }

        TimeSpan workTimeSpan = m_RemainTime;
        // A negative remainder is shown as 00:00 while m_RemainTime itself keeps its value.
        if (workTimeSpan.TotalSeconds <= 0)
        {
            workTimeSpan = TimeSpan.Zero;
        }

        // Worked example: 125.4 seconds gives 125.4 / 60 = 2 minutes, shown "02", and 125 % 60 =
        // 5, shown "05", so "02:05"; minutes are not capped, so 3700 seconds shows "61:40".
        string min = ((int)(workTimeSpan.TotalSeconds / 60)).ToString("00");
        string sec = ((int)workTimeSpan.TotalSeconds % 60).ToString("00");
        // countLabel needs countPanel, which PlayingStateExec creates just before calling this
        // method.
        countLabel.text = string.Format("{0}:{1}", min, sec);
    }


    /// <summary>
    /// 城情報の更新
    /// </summary>
    /// <param name="controller"></param>
    /// <returns></returns>
    public Coroutine UpdateFortInfo(TowerAttackController controller)
    {
        // 城番号の取得
        for (int cnt = 0; cnt < GlobalResources.instance.siegeFortsData.elements.Length; cnt++)
        {
            // Scans every fort's field list against the live channel field; there is no break, so
            // if several forts list the field the last match wins, and with no match FortNo keeps
            // its previous value.
            for (int side = 0; side < GlobalResources.instance.siegeFortsData.elements[cnt].fort_field_no.Length; side++)
            {
                if (GlobalResources.instance.siegeFortsData.elements[cnt].fort_field_no[side] == NetManager.inst.channelFieldNo)
                {
                    controller.FortNo = GlobalResources.instance.siegeFortsData.elements[cnt].fort_no;
                }
            }
        }

        // 城情報の取得
        return CommonApi.FortInfoListingStart((arg1) =>
        {
            // Picks the listed fort whose number equals FortNo and assigns it through NowFortInfo,
            // which also resets the countdown; with no match the previous info stays. The returned
            // Coroutine lets Create wait for it while TimeUpdate just starts it.
            for (int cnt = 0; cnt < arg1.Length; cnt++)
            {
                if (arg1[cnt].fort_no == controller.FortNo)
                {
                    controller.NowFortInfo = arg1[cnt];
                }
            }
        });
    }

    /// <summary>
    /// セットアップ
    /// </summary> 
    protected override void CreateStateExec()
    {
        // The goal text is shown once, on the single pass through the Create state, before
        // switching to Playing.
        PurPoseDisp();
        state = PvController.PvState.Playing;

        // CountUICreate also guards itself, so this check only avoids a redundant call.
        if (countObj == null)
        {
            CountUICreate();
        }
    }


    /// <summary>
    /// 対人戦実行中
    /// </summary>
    protected override void PlayingStateExec()
    {
        // createdExitButton comes from the base class and keeps the exit button from being created
        // again each frame.
        if (!createdExitButton)
            UIManager.CreateExitButton(this.OnExitButtonClick);

        // Runs every frame; it returns at once while the panel exists and rebuilds it if it was
        // deleted or destroyed.
        CountUICreate();
        TimeUpdate();
    }

    /// <summary>
    /// Time更新
    /// </summary>
    protected override void CountUICreate()
    {
        if (countPanel)
            return;

        // Created with a null parent and then registered with the main UI, which takes charge of
        // placing it.
        countPanel = UGUI.UIUtil.CreateUI<UGUI.DungeonController.PvpCountPanel>(CountPrefabPath, null);
        UIManager.inst.mainUI.RegistPvpPanel(countPanel.gameObject);

        // The red label shows the fort owner's guild name, so m_NowFortInfo must already be set;
        // Create waits for UpdateFortInfo before handing the controller out.
        redResultCountLabel.text = m_NowFortInfo.owner_guild_name;
    }

    /// <summary>
    /// カウントUIの削除処理
    /// </summary>
	protected override void CountUIDelete()
    {
        // Dropping the reference after destroying the panel lets a later CountUICreate build a new
        // one; ExitButtonExec also watches countObj and closes its dialog once the panel is gone.
        if (countObj)
        {
            GameObject.Destroy(countObj);
            countPanel = null;
        }
    }

    /// <summary>
    /// 退場処理
    /// </summary>
    protected override void ExitExec()
    {
        // Clears the damage immunity set when the battle ended, then moves the player to the siege
        // reception field at the PvP return position.
        NetManager.inst.isDamageAnnul = false;
        CommonApi.MapchangeRandomPos(FieldSpecialInfo.SystemFieldSiegeReception.fieldId, PvController.PV_RETURN_CENTER_POS);
    }


    /// <summary>
    /// 勝利条件出力（Lv）
    /// </summary>
    private void PurPoseDisp()
    {
        // 討伐者からのみ勝利条件を出す
        if (!m_isAttackGuild)
        {
            // Defenders get no goal message; only the attacking side sees one.
            return;
        }

        // Floor is the 1-based position of the field within its fort's field list; floors 1 and 3
        // share the core-destruction text, and floor 0 (field in no fort) or any floor above 5
        // shows nothing.
        switch(GetNowFloor(m_NowFieldNo))
        {
            case 1:
                UGUI.InformTextWindow.ShowText(StringTable.GetStringTable(StringTable.TableData.SIEGE_TEXT31) , true); // 勝利条件　城コアの破壊
                break;
            case 2:
                UGUI.InformTextWindow.ShowText(StringTable.GetStringTable(StringTable.TableData.SIEGE_TEXT32), true);    // 勝利条件　1〜3の門の破壊
                break;
            case 3:
                UGUI.InformTextWindow.ShowText(StringTable.GetStringTable(StringTable.TableData.SIEGE_TEXT31), true);    // 勝利条件　城コアの破壊
                break;
            case 4:
                UGUI.InformTextWindow.ShowText(StringTable.GetStringTable(StringTable.TableData.SIEGE_TEXT33), true);    // 勝利条件　敵の殲滅（勝利時間以内）
                break;
            case 5:
                UGUI.InformTextWindow.ShowText(StringTable.GetStringTable(StringTable.TableData.SIEGE_TEXT34), true);   // 勝利条件　防衛時間中に生存
                break;
        }
    }

    /// <summary>
    /// 何階にいるかを判定する
    /// </summary>
    /// <param name="fieldNo"></param>
    /// <returns></returns>
    private int GetNowFloor(int fieldNo)
    {
        int floor = 0;
        SiegeFortsData siegeInfo = GlobalResources.instance.siegeFortsData;
        // Loops over element_count entries and returns on the first match with its index plus one;
        // for example a field found at index 2 gives floor 3, and no match returns 0.
        for (int cnt = 0; cnt < siegeInfo.element_count; cnt++)
        {
            for(int roop = 0; roop < siegeInfo.elements[cnt].fort_field_no.Length; roop++)
            {
                if (siegeInfo.elements[cnt].fort_field_no[roop] == fieldNo)
                {
                    floor = roop + 1;
                    return floor;
                }
            }
        }
        
        return floor;
    }


    /// <summary>
    /// 城門・城コアの破壊待機処理の開始
    /// /// </summary>
    public void ObjReviveStart(int objID)
    {
        // Runs the revive flow as a coroutine on this component, so it stops if the controller is
        // destroyed.
        StartCoroutine(ObjReviveTask(objID));
    }

    /// <summary>
    /// 城門・城コアの破壊待機メインループ
    /// </summary>
    /// <param name="objID"></param>
    /// <returns></returns>
    private IEnumerator ObjReviveTask(int objID)
    {
        // The main UI stays hidden for the whole flow and is shown again at the end of the task or
        // by DestroyObjReviveUI.
        UIManager.MainUIVisible = false;
        SceneManager.invalidGamePlay = false;
        bool res = false;

        // オブジェクト情報入手
        SiegeObjectElement ele = GlobalResources.instance.siegeObjectData.FindByID(objID);
        // Every siege object sharing the destroyed object's portal number is checked; if any is
        // named "GuildGardian" the guardian-rebirth branch runs, otherwise the plain facility
        // repair branch.
        List<SiegeObjectElement> eleList = GlobalResources.instance.siegeObjectData.FindByPortalNo(ele.portalNo);
        bool isGuildGuardian = false;
        for (int i=0; i<eleList.Count; i++)
        {
            if (eleList[i].var_name == "GuildGardian")
            {
                isGuildGuardian = true;
                break;
            }
        }

        // オブジェクトが城コアの守護獣なら通常の城の破壊
        if (isGuildGuardian)
        {
            // 防衛しているギルド位置情報をサーバから取得
            // 自分は繋がっていてOK
            GuardianData? guardianData = null;
            // First request: the own alliance's guardians, keeping the first one whose
            // taking_state is non-zero; it must finish before the next request, which only fills
            // guardianData when this found nothing.
            yield return CommonApi.GuildGuardianGetInfoLAlli((datas) =>
            {
                // ギルドIDが同じでレコードが同じで状態が防衛中なら、ギルドガーディアン情報を入れておく
                if (datas != null)
                {
                    foreach (var d in datas)
                    {
                        if (d.taking_state != 0)
                        {
                            guardianData = d;
                            break;
                        }
                    }
                }
            }, MyAllianceData.alli_no);

            // 全守護獣情報を入手
            int takingNum = 0;
            // Second request: takingNum becomes the number of guardians across all alliances, and
            // when no guardian was kept above, the first entry of this list is taken instead.
            yield return CommonApi.GuildGuardianGetInfoLAllAlli((dst)=>
            {
                if (dst != null)
                {
                    takingNum = dst.Length;
                    for (int i = 0; i < dst.Length; i++)
                    {
                        if (guardianData == null) // 防衛中の守護獣がない場合は再生対象となる守護獣を取り出す
                        {
                            guardianData = dst[i];
                            break;
                        }
                    }
                }
            });
            
            // Stays false when no guardian data was found, so the rebirth countdown and request
            // are skipped.
            bool isYes = false;
            // 防衛中の守護獣情報があり、それを使用して再生を選択した場合
            if (guardianData != null)
            {
                // 防衛しているギルド位置情報をサーバから取得 自分は繋がっていてOK
                // 施設情報取得 復活時間のため
                FacilityData[] m_FacilityDatas = null;
                long guildPoint = 0;
                int costPoint = 0;
                int cutGP = 0;
                // The first facility whose table entry has type 7 supplies cutGP, the point
                // reduction applied to the rebirth cost.
                yield return CommonApi.GuildGuardianGetFacilityInfo((datas) =>
                {
                    m_FacilityDatas = datas;

                    // 復活に必要なポイント
                    // スペル軽減ポイント（たまに0.1ポイントあるので注意）MAXは復活する獣のGPに制限される
                    foreach (var f in datas)
                    {
                        GuildGuardianFacilityElement e = GlobalResources.instance.guildGuardianFacilityData.find(f.facility_no);
                        if (e == null)
                            continue;
                        if (e.type == 7)
                        {
                            cutGP = e.value;
                            break;
                        }
                    }
                });

                // ギルド情報取得 必要ポイントコントロールのため
                yield return CommonApi.GetGuildInfoStart((info, menbers) =>
                {
                    // The guild's delivery points are only shown in the window as the points the
                    // guild holds.
                    guildPoint = info.deliveryPoint;
                },0,false);
                
                // 復活UIを起動
                GuildGuardianInfoListElement guardianMobInfo = GlobalResources.instance.guildGuardianInfoListData.find(guardianData.Value.mob_no);
                int multiCost = 0;
                // Extra cost per additional guardian; it stays 0 when the constant is missing.
                ConstElement conEle = GlobalResources.instance.constData.Find("SiegeMultiGuardianCost");
                if (conEle != null)
                    multiCost = int.Parse(conEle.value[0]);
                if (guardianMobInfo != null)
                {
                    // Example: cost_gp 500, cutGP 100, multiCost 50 and takingNum 3 give 500 - 100
                    // + 50 * 2 = 500; with takingNum 0 or 1 nothing is added, a negative result
                    // becomes 0, and with no mob info the cost stays 0.
                    costPoint = guardianMobInfo.cost_gp - cutGP + (takingNum > 1 ? (multiCost * (takingNum - 1)) : 0); // マイナスなら0扱い
                    if (costPoint <= 0)
                        costPoint = 0;
                }
                // The window's callback stores the player's choice in isYes; the message shows the
                // computed cost followed by a red second line.
                GuildGuardianRebirthWindow wnd = GuildGuardianRebirthWindow.Create(
                    (result) =>
                    {
                        isYes = result;
                    },
                    StringTable.GetStringTable(StringTable.TableData.GUILDGUARDIAN_REBIRTH_WINDOW_TITLE),  // 守護獣再生
                    string.Format(StringTable.GetStringTable(StringTable.TableData.GUILDGUARDIAN_REBIRTH_WINDOW_MSG1), costPoint.ToString()) + "\n\n[FF0000]" + StringTable.GetStringTable(StringTable.TableData.GUILDGUARDIAN_REBIRTH_WINDOW_MSG2), // ギルドポイント消費…
                    StringTable.GetStringTable(StringTable.TableData.GUILDGUARDIAN_REBIRTH_WINDOW_SUBPOINT), // ギルドポイント
                    StringTable.GetStringTable(StringTable.TableData.GUILDGUARDIAN_REBIRTH_WINDOW_HAVE_POINT) + guildPoint.ToString(),   // 所持ギルドポイント
                    StringTable.GetStringTable(StringTable.TableData.GUILDGUARDIAN_REBIRTH_WINDOW_CAPTION),  // 守護獣が再起動するまで しばらくお待ちください
                    StringTable.GetStringTable(StringTable.TableData.SIEGE_WINDOW_CANCEL)    // キャンセル
                    );
                // 選択ウインドが閉じるまで待つ
                while (wnd != null)
                {
                    // Polls each frame until the window object is destroyed, which Unity's null
                    // test reports as null.
                    yield return null;
                }
            }

            // はいを選んだ場合、ギルドポイントを消費
            if (isYes)
            {
                // カウントダウンウインドを起動
                int Time = REVIVE_COUNT_TIME;
                // The countdown window's callback sets res; the rebirth request is sent only when
                // res ends up true.
                m_CountUI = CountDownUI.Create(Time
                    , StringTable.GetStringTable(StringTable.TableData.GUILDGUARDIAN_REBIRTH_WINDOW_TITLE) // 守護獣再生
                    , StringTable.GetStringTable(StringTable.TableData.GUILDGUARDIAN_REBIRTH_WINDOW_CNTDN_TEXT) // 守護獣が再起動するまで今しばらくお待ちください。
                    , StringTable.GetStringTable(StringTable.TableData.SIEGE_WINDOW_CANCEL)  // キャンケル
                    , (arg1) =>
                    {
                        res = arg1;
                    }
                );
                // 選択ウインドが閉じるまで待つ
                while (m_CountUI)
                {
                    // The loop also ends when DestroyObjReviveUI destroys the window from outside.
                    yield return null;
                }

                // キャンセルを押したらなし
                if (res)
                {
                    ServerApiResult rebirthResult = ServerApiResult.GAMEAPIRESULT_OK;

                    // ガーディアンを復活させる
                    yield return CommonApi.GuildGuardianRebirth
                    (
                        (result) => rebirthResult = result,
                        guardianData.Value.uid,
                        ele.id
                    );
                }
            }
        }
        // 一般の城なら
        else
        {
            // カウントダウンウインドを起動
            int Time = REVIVE_COUNT_TIME;
            // Plain repair uses the same countdown length and flow, with repair texts in place of
            // guardian texts.
            m_CountUI = CountDownUI.Create(Time
                , StringTable.GetStringTable(StringTable.TableData.SIEGE_WINDOW_TITLE)      // 城修復
                , StringTable.GetStringTable(StringTable.TableData.TOWER_REVIVE)            // 施設を修復します
                , StringTable.GetStringTable(StringTable.TableData.SIEGE_WINDOW_CANCEL)     // キャンセル
                , (arg1) =>
                {
                    res = arg1;
                });

            // 選択ウインドが閉じるまで待つ
            while (m_CountUI)
            {
                yield return null;
            }

            // キャンセルを選んでいたら何もしない
            if (res)
            {
                SiegeObjectElement mobele = null;

                // ガーディアン以外の敵を呼び出そうとしていたらスルー
                for (int i = 0; i < eleList.Count; i++)
                {
                    if (eleList[i].var_name == "Gardian" || eleList[i].var_name == "GateDef")
                    {
                        mobele = eleList[i];
                    }
                }

                // 施設を壊したことを伝え、リポップさせる
                yield return CommonApi.FortRepairStart((arg1) =>
                    {
                    }, ele.id);
            }
        }


        // Every path through the task, whether accepted, cancelled or with no guardian found, ends
        // here and shows the main UI again.
        UIManager.MainUIVisible = true;
    }

    /// <summary>
    /// 施設修復のカウントダウンウインドウを閉じる
    /// </summary>
    public void DestroyObjReviveUI()
    {
        // Destroying the window ends the waiting loop in ObjReviveTask, which then goes on with
        // res as its callback last left it.
        if (m_CountUI)
        {
            GameObject.Destroy(m_CountUI.gameObject);
        }
        m_CountUI = null;

        // Shows the main UI again because the revive task hid it for the duration of its wait.
        UIManager.MainUIVisible = true;
    }

    /// <summary>
    /// 防衛施設の復活
    /// </summary>
    public void CreateReviveObject(int objID)
    {
        // 城オブジェクト情報入手
        SiegeObjectElement siEle = GlobalResources.instance.siegeObjectData.FindByID(objID);
        // Objects on other fields are ignored; only the field this controller was created on
        // spawns repair NPCs.
        if (siEle.fieldNo != m_NowFieldNo)
        {
            return;
        }
        // Defenders get a notice with the field's field_jname that the defence facility is being
        // restarted.
        if (m_isAttackGuild == false)
        {
            FieldElement fEle = GlobalResources.instance.fieldData.find(m_NowFieldNo);
            UGUI.InformTextWindow.ShowText(
                string.Format(StringTable.GetStringTable(StringTable.TableData.SIEGE_TEXT30), fEle.field_jname) , true); // {0}の防御施設（守護獣）が再起動するまで暫くお待ちください
        }

        // NPCの生成処理開始
        int npcIndex = int.Parse(GlobalResources.instance.constData.Find(GameConstants.SIEGE_REGENE_NPC_NO).value[0]);
        // The NPC's facing is set from the siege object's rotation before the spawn request.
        NPCElement npc = GlobalResources.instance.npcData.find(npcIndex);
        npc.directionY = siEle.rot;
        // The spawn callback moves the NPC to the siege object's stored position and tags it with
        // the object id, which is the key DestroyReviveObject uses to remove it.
        StartCoroutine(SceneManager.npcManager.AddNPCTaskSiegeObj((arg1) =>
        {
            m_ReviveObject = arg1;
            m_ReviveObject.transform.position = new Vector3(siEle.pos.x, siEle.pos.y, siEle.pos.z);    // 生成位置の修正

            m_ReviveObject.siegeObjectID = siEle.id;
        }, npc, objID));
    }

    /// <summary>
    /// 修理イルカが生成されていたら削除する
    /// </summary>
    /// <param name="obj_id"></param>
    public void DestroyReviveObject(int obj_id)
    {
        // Removes whatever NPC was tagged with this siege object id by CreateReviveObject.
        SceneManager.npcManager.DestroyNPCBySiegeObjID(obj_id);
    }

    /// <summary>
    /// 城攻略フィールドかチェック
    /// </summary>
    /// <param name="fieldNo"></param>
    /// <returns></returns>
    public static bool CheckSiegeField(int fieldNo)
    {
        // 城攻略のフィールドかチェック
        if (GlobalResources.instance.siegeFortsData == null || GlobalResources.instance.siegeFortsData.elements == null)
        {
            // Returns false while fort data or its element array is not loaded.
            return false;
        }
        foreach (SiegeFortsElement element in GlobalResources.instance.siegeFortsData.elements)
        {
            foreach (int fieldid in element.fort_field_no)
            {
                // Zero entries in a fort's field list are skipped, so field number 0 is never
                // reported as a siege field.
                if (fieldid != 0 && fieldid == fieldNo)
                {
                    return true;
                }
            }
        }
        return false;
    }

    /// <summary>
    /// 城コア破壊時のメッセージを処理する
    /// </summary>
    /// <param name="argS"></param>
    public void RecieveCrystalBreak(string[] argS)
    {
        // Clears all UI, blocks gameplay and turns on damage immunity before the exit wait;
        // ExitExec later clears the immunity.
        UIManager.inst.AllUIDelete();
        UIManager.MainUIVisible = false;
        SceneManager.invalidGamePlay = true;
        NetManager.inst.isDamageAnnul = true;

        PlayerController.inst.DoIdling();
        // ExitWait takes the controller out of Playing before the delayed exit starts.
        this.state = PvController.PvState.ExitWait;
        StartCoroutine(CrystalBreakTask(argS));
    }

    /// <summary>
    /// 城コア破壊時のメインループ（5秒間待機して、退場）
    /// </summary>
    /// <returns></returns>
    private IEnumerator CrystalBreakTask(string[] argS)
    {
        // argS[2] is inserted as the name in the message, so argS must hold at least three
        // entries.
        UGUI.InformTextWindow.ShowText(string.Format(StringTable.GetStringTable(StringTable.TableData.SIEGE_TEXT43), argS[2]) , true); // {0}が城コアを破壊した！
        // Waits EXIT_WAIT_TIME seconds, then leaves the field through ExitExec.
        yield return new WaitForSeconds(EXIT_WAIT_TIME);
        ExitExec();
    }

    /// <summary>
    /// 時間切れでメッセージを受け取って退場処理
    /// </summary>
    /// <param name="argS"></param>
    public void FinishRecieve(string[] argS)
    {
        // Same shutdown steps as RecieveCrystalBreak: clear UI, block play, grant immunity, idle
        // the player and enter ExitWait.
        UIManager.inst.AllUIDelete();
        UIManager.MainUIVisible = false;
        SceneManager.invalidGamePlay = true;
        NetManager.inst.isDamageAnnul = true;

        PlayerController.inst.DoIdling();
        this.state = PvController.PvState.ExitWait;
        StartCoroutine(FinishRecieveTask(argS));
    }

    /// <summary>
    /// 時間切れで退場処理のメインループ
    /// </summary>
    /// <param name="argS"></param>
    /// <returns></returns>
    private IEnumerator FinishRecieveTask(string[] argS)
    {
        // 城名を予め起動
        string fortName = string.Empty;
        // Looks up the fort containing the field snapshotted in Awake; with several matches the
        // last one wins, and with none the name stays empty.
        foreach (SiegeFortsElement element in GlobalResources.instance.siegeFortsData.elements)
        {
            foreach (int fieldid in element.fort_field_no)
            {
                if (fieldid == m_NowFieldNo)
                {
                    fortName = element.fort_name;
                }
            }
        }

        // The message combines argS[2] with the fort name found above.
        UGUI.InformTextWindow.ShowText(string.Format(StringTable.GetStringTable(StringTable.TableData.SIEGE_TEXT46), argS[2], fortName) , true); // {0}が{1}の制圧に成功しました。
        yield return new WaitForSeconds(EXIT_WAIT_TIME);
        ExitExec();
    }

    // 破棄
    private void OnDestroy()
    {
        // Restores the normal receive radius, clears damage immunity and clears m_inst so a later
        // Create can build a new controller.
        CommonApi.SetObjRecieveRadius(FieldPlayerManager.inst.GetDrawDist());
        NetManager.inst.isDamageAnnul = false;
        m_inst = null;
    }

    /// <summary>
    /// 奪還したフィールドかどうかをチェック
    /// </summary>
    /// <param name="fieldNo"></param>
    /// <returns></returns>
    public static bool CheckAfterSiegeField(int fieldNo)
    {
        // 城攻略のフィールドかチェック
        if (GlobalResources.instance.siegeFortsData == null || GlobalResources.instance.siegeFortsData.elements == null)
        {
            return false;
        }
        SiegeFortsData siegeInfo = GlobalResources.instance.siegeFortsData;
        foreach (SiegeFortsElement element in siegeInfo.elements)
        {
            foreach (int fieldid in element.released_field_no)
            {
                // Checks the fort's released field list, not its battle field list, so this
                // answers whether a field has already been released.
                if (fieldNo == fieldid)
                {
                    return true;
                }
            }
        }
        return false;
    }

    /// <summary>
    /// スタート時点での無敵状態を付与する
    /// </summary>
    public void StartInvincible()
    {
        // Example: a constant value "5" gives 5 seconds of immunity, while a missing constant or
        // an empty value keeps the default of 2.
        int Time = START_INVINCIBLE_TIME;   // 秒単位
        ConstElement conEle = GlobalResources.instance.constData.Find(GameConstants.SIEGE_START_INVINCIBLE_TIME);
        if (conEle != null)
        {
            if (conEle.value[0] != string.Empty)
            {
                Time = int.Parse(conEle.value[0]);
            }
        }
        NetManager.inst.SpecifiedSecondDamageAnnul(Time);
    }


    //退場ボタン押下
    protected override IEnumerator ExitButtonExec(Action<bool> res)
    {
        // The yes/no dialog passes the player's choice straight to res.
        GameObject obj = GuildManager.CreateYesNoWindow((flag) => { res(flag); },
            (StringTable.GetStringTable(StringTable.TableData.SIEGE_RETURN_TITLE)),          // メッセージ
            (StringTable.GetStringTable(StringTable.TableData.SIEGE_RETURN_MSG)),           // 注意
            GameConstants.UI_ROOT_PATH);
        while (obj)
        {
            // If the count panel has been deleted while the dialog is open, the dialog is
            // destroyed at once and the wait ends.
            if (!countObj)
            {
                DestroyImmediate(obj);
                break;
            }
            yield return null;
        }
    }
}
