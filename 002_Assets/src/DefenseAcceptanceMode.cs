/*
 * Runs the defense lobby opened from an NPC. Start loads defense data, then requests the room
 * list, bag and garage items, character status and defense status in parallel behind a connect
 * dialog. It then hands control to a chain of window coroutines: top, create, join, ranking and
 * stamina. Each task gives its control a callback that sets a local result, waits until that
 * result leaves None, and starts the next task. The tasks share the combined item list and the
 * latest character and defense status packets, which the stamina checks and the stamina window
 * refresh. Static helpers build mission, condition and room-setting text, and pick which defense
 * entries to show.
 */
using System.Collections;
using System.Collections.Generic;
using System.Text;
using UnityEngine;

public class DefenseAcceptanceMode : MonoBehaviour
{
    /// <summary>
    /// Awake runs inside AddComponent, before npcElement is assigned here, so Awake must not use
    /// npcElement. Start runs later, by which time npcElement is set.
    /// </summary>
    public static DefenseAcceptanceMode Create(NPCElement npcElement)
    {
        var obj = new GameObject("DefenseAcceptanceMode");
        var ret = obj.AddComponent<DefenseAcceptanceMode>();
        ret.npcElement = npcElement;
        return ret;
    }

    /// <summary>
    /// Chooses whether FindDispDefenseData filters entries against the current server time or the
    /// time seven days earlier.
    /// </summary>
    public enum Week
    {
        This,   // 今週
        Last    // 先週
    }
    
    /// <summary>
    /// Filled in Start from a game constant and passed to DefenseMakeRoomStart as the room's wait
    /// time before the stage begins.
    /// </summary>
    private int startWaitTime { get; set; } // [sec]
    /// <summary>
    /// Bag items followed by garage items. StaminaWindowTask clears and refills this same List
    /// object instead of replacing it, so the instance already handed to the controls gets the new
    /// contents.
    /// </summary>
    private List<InventoryListResponsePacket.Bag> itemList { get; set; }
    private ChrStatResponsePacket charaStatusPacket { get; set; }
    private DefenseStatusGetResponse defenseStatusPacket { get; set; }
    private NPCElement npcElement { get; set; }
    
    private DefenseTopControl topControl { get; set; }
    private DefenseCreateControl createControl { get; set; }
    private DefenseJoinControl joinControl { get; set; }
    private DefenseRankingControl rankingControl { get; set; }
    private DefenseStaminaControl staminaControl { get; set; }

    /// <summary>
    /// The five controls sit on this same GameObject, so one Destroy(gameObject) removes the mode
    /// and every window control together.
    /// </summary>
    private void Awake()
    {
        CommonApiBase.AddDeleteUIObject(gameObject);

        topControl = gameObject.AddComponent<DefenseTopControl>();
        createControl = gameObject.AddComponent<DefenseCreateControl>();
        joinControl = gameObject.AddComponent<DefenseJoinControl>();
        rankingControl = gameObject.AddComponent<DefenseRankingControl>();
        staminaControl = gameObject.AddComponent<DefenseStaminaControl>();
    }

    private IEnumerator Start()
    {
        CommonUtilBase.CreateConnectDialog();
        // Starts as an error, so the data load counts as failed unless the callback reports
        // otherwise.
        ServerApiResult dataInitResult = ServerApiResult.GECKODE_SERVER_ERROR;
        // Awaited on its own, before the parallel requests below are started.
        yield return CommonApi.DefenseDataInitStart(
            res =>
            {
                dataInitResult = res.result;
            });
        

        long reserveRoomNo = 0;
        PvpRoomInfo[] roomList = null;
        InventoryListResponsePacket.Bag[] bagItems = null;
        InventoryListResponsePacket.Bag[] garageItems = null;
        ChrStatResponsePacket charaStatus = null;
        DefenseStatusGetResponse defenseStatus = null;

        {    // ステージ開始までの待ち時間
            var waitTimeConstEle = GlobalResources.instance.constData.Find(GameConstants.DEFENSE_START_WAIT_TIME);
            // Falls back to 30 * 60 = 1800 seconds when the constant is absent. int.Parse throws
            // if the first value is not an integer.
            startWaitTime = (waitTimeConstEle != null) ? int.Parse(waitTimeConstEle.value[0]) : (30 * 60);
        }
        
        {
            // Each Start call begins its coroutine at once, so the five requests run at the same
            // time. The loop below yields on each one in turn, so it continues only after all have
            // finished.
            var taskList = new List<Coroutine>();

            // 部屋リストの取得
            taskList.Add(
                CommonApi.DefenseListRoomStart(
                    (reserve, rooms) =>
                    {
                        reserveRoomNo = reserve;
                        roomList = rooms;
                    },
                    0 // サーバ側で自レベルを自動設定
                )
            );

            // プレイヤーが持っているアイテム、カートアイテムリストの取得
            taskList.Add(
                CommonApi.GetInventoryItemListStart(
                    items =>
                    {
                        bagItems = items.inBag;
                    }
                )
            );

            taskList.Add(
                CommonApi.ListupGarageStart(
                    (items, capacity) =>
                    {
                        garageItems = items;
                    }
                )
            );

            // キャラステータスの取得
            taskList.Add(
                CommonApi.GetCharaStatusStart(
                    status =>
                    {
                        charaStatus = status;
                    }
                )
            );

            // 防御ステータスの取得
            taskList.Add(
                CommonApi.DefenseStatusGetStart(
                    defStatus =>
                    {
                        defenseStatus = defStatus;
                    }
                )
            );


            for (int i = 0; i < taskList.Count; ++i)
            {
                yield return taskList[i];
            }
        }

        CommonUtilBase.DeleteConnectDialog();

        // Only the data load result decides failure here. The error window is awaited until Unity
        // destroys it (a destroyed object tests false), then the whole mode is torn down.
        if(dataInitResult != ServerApiResult.GAMEAPIRESULT_OK)
        {
            OkWindowExec _okw = OkWindowExec.Create(null, StringTable.GetStringTable(StringTable.TableData.OcwndFailedGetDefenseMaster), StringTable.SystemUI1);
            yield return new WaitWhile(() => _okw);
            Destroy(gameObject);
            yield break;
        }

        // プレイヤーが持っているアイテム、カートアイテムリストの保存
        itemList = new List<InventoryListResponsePacket.Bag>(bagItems.Length + garageItems.Length);
        // The list is pre-sized to the total of both arrays. Bag entries come first, then garage
        // entries.
        itemList.AddRange(bagItems);
        itemList.AddRange(garageItems);
        
        // キャラステータスの取得
        charaStatusPacket = charaStatus;

        // 防御ステータスの取得
        defenseStatusPacket = defenseStatus;

        // トップ画面タスクの開始
        StartCoroutine(TopWindowTask(roomList));
    }

    /// <summary>
    /// roomList is passed only by the first call from Start. Every return to the top window passes
    /// null.
    /// </summary>
    private IEnumerator TopWindowTask(PvpRoomInfo[] roomList)
    {
        DefenseTopControl.ResultType resultType = DefenseTopControl.ResultType.None;
        // Set only when the top window reports JoinRoom, which is why only that case reads .Value.
        PvpRoomInfo? roomInfo = null;

        topControl.Init(
            (result, info) =>
            {
                resultType = result;
                roomInfo = info;
            }, 
            npcElement, defenseStatusPacket, roomList);

        yield return new WaitWhile(() => resultType == DefenseTopControl.ResultType.None);

        switch(resultType)
        {
            case DefenseTopControl.ResultType.CreateRoom:
                StartCoroutine(CreateWindowTask());
                break;

            case DefenseTopControl.ResultType.Ranking:
                StartCoroutine(RankingWindowTask());
                break;

            case DefenseTopControl.ResultType.JoinRoom:
                StartCoroutine(JoinWindowTask(roomInfo.Value));
                break;
            
            case DefenseTopControl.ResultType.Stamina:
                // Whatever the stamina window returns, the flow goes back to the top window, which
                // is redrawn from the refreshed defense status.
                StartCoroutine(StaminaWindowTask(res => StartCoroutine(TopWindowTask(null))));
                break;

            case DefenseTopControl.ResultType.Cancel:
                // Cancel ends the whole mode, including every control added in Awake.
                Destroy(gameObject);
                break;
        }
    }

    /// <summary>
    /// SetInfo runs once per visit to the create window. Retries after a failed creation re-enter
    /// only CreateWindowWaitTask, after createControl.Continue().
    /// </summary>
    private IEnumerator CreateWindowTask()
    {
        createControl.SetInfo(npcElement, itemList, charaStatusPacket);
        yield return CreateWindowWaitTask();
    }

    private IEnumerator CreateWindowWaitTask()
    {
        DefenseCreateControl.ResultType resultType = DefenseCreateControl.ResultType.None;
        RoomSetting roomSetting = null;
        // Each wait binds the callback to fresh locals, so a result from an earlier wait cannot
        // leak into this one.
        createControl.Init((result, setting) => { resultType = result; roomSetting = setting; });
        yield return new WaitWhile(() => resultType == DefenseCreateControl.ResultType.None);

        switch(resultType)
        {
            case DefenseCreateControl.ResultType.CreateRoom:
                // The create window is left open here. CreateRoomTask calls Continue on it and
                // waits again if creation fails.
                StartCoroutine(CreateRoomTask(roomSetting));
                break;

            case DefenseCreateControl.ResultType.Cancel:
                createControl.DestroyWindow();
                StartCoroutine(TopWindowTask(null));
                break;
        }
    }

    /// <summary>
    /// Room details are fetched before the join window is shown. A null result is treated as a room
    /// that no longer exists, and the flow returns to the top window.
    /// </summary>
    private IEnumerator JoinWindowTask(PvpRoomInfo roomInfo)
    {
        CommonUtilBase.CreateConnectDialog();

        PvpRoomDetailInfo? detailInfo = null;
        yield return CommonApi.PvpGetRoomDetailStart(
                            (info) =>
                            {
                                detailInfo = info;
                            },
                            roomInfo.room_uid);

        CommonUtilBase.DeleteConnectDialog();

        if (detailInfo == null)
        {
            OkWindowExec _okw = OkWindowExec.Create(null, StringTable.GetStringTable(StringTable.TableData.OcwndFailedJoinRoom), StringTable.GetStringTable(StringTable.TableData.OcwndRoomNotExist));
            // Polls once a frame until the OK window is destroyed. This has the same effect as the
            // WaitWhile used in Start.
            while ((bool)_okw)
            {
                yield return null;
            }
            StartCoroutine(TopWindowTask(null));
        }
        else
        {
            // 参加レイドの情報取得＆表示
            joinControl.SetInfo(roomInfo, detailInfo.Value, itemList, charaStatusPacket);
            yield return JoinWindowWaitTask();
        }
    }

    private IEnumerator JoinWindowWaitTask()
    {
        PvpRoomDetailInfo? detailInfo = null;
        DefenseJoinControl.ResultType resultType = DefenseJoinControl.ResultType.None;
        joinControl.Init((result, info) => { resultType = result; detailInfo = info; });
        yield return new WaitWhile(() => resultType == DefenseJoinControl.ResultType.None);

        switch (resultType)
        {
            case DefenseJoinControl.ResultType.JoinRoom:
                // Only the room uid from the reported details is carried forward. JoinRoomTask
                // checks stamina and the room's remaining time again itself.
                StartCoroutine(JoinRoomTask(detailInfo.Value.room_uid));
                break;

            case DefenseJoinControl.ResultType.Cancel:
                joinControl.DestroyWindow();
                StartCoroutine(TopWindowTask(null));
                break;
        }
    }

    /// <summary>
    /// Only Close leads anywhere. Any other non-None result ends this chain with nothing further
    /// started.
    /// </summary>
    private IEnumerator RankingWindowTask()
    {
        DefenseRankingControl.ResultType resultType = DefenseRankingControl.ResultType.None;
        rankingControl.Init(
            result =>
            {
                resultType = result;
            },
            npcElement);

        yield return new WaitWhile(() => resultType == DefenseRankingControl.ResultType.None);

        if (resultType == DefenseRankingControl.ResultType.Close)
        {
            StartCoroutine(TopWindowTask(null));
        }
    }

    /// <summary>
    /// Once the window reports any result, inventory, garage and defense status are fetched again
    /// in parallel. The shared state is then updated and the result goes to resultAction, so the
    /// caller decides what happens next.
    /// </summary>
    private IEnumerator StaminaWindowTask(System.Action<DefenseStaminaControl.ResultType> resultAction)
    {
        DefenseStaminaControl.ResultType resultType = DefenseStaminaControl.ResultType.None;
        staminaControl.Init(result => { resultType = result; }, itemList, defenseStatusPacket);

        yield return new WaitWhile(() => resultType == DefenseStaminaControl.ResultType.None);

        CommonUtilBase.CreateConnectDialog();
        var taskList = new List<Coroutine>();
        InventoryListResponsePacket.Bag[] bagItems = null;
        InventoryListResponsePacket.Bag[] garageItems = null;
        DefenseStatusGetResponse defenseStatus = null;

        // プレイヤーが持っているアイテム、カートアイテムリストの取得
        taskList.Add(
            CommonApi.GetInventoryItemListStart(
                items =>
                {
                    bagItems = items.inBag;
                })
        );

        taskList.Add(
            CommonApi.ListupGarageStart(
                (items, capacity) =>
                {
                    garageItems = items;
                })
        );

        // 防御ステータスの取得
        taskList.Add(
            CommonApi.DefenseStatusGetStart(
                defStatus =>
                {
                    defenseStatus = defStatus;
                }
            )
        );

        for (int i = 0; i < taskList.Count; ++i)
        {
            yield return taskList[i];
        }

        defenseStatusPacket = defenseStatus;
        // Cleared first so the refill does not add the same entries twice.
        itemList.Clear();
        itemList.AddRange(bagItems);
        itemList.AddRange(garageItems);

        CommonUtilBase.DeleteConnectDialog();

        resultAction?.Invoke(resultType);
    }

    /// <summary>
    /// Stamina is checked against fresh server data before asking the server to make a room. When
    /// stamina is 0 or below, the make-room request is skipped and the stamina window is offered.
    /// </summary>
    private IEnumerator CreateRoomTask(RoomSetting setting)
    {
        MapApiResult mapResult = MapApiResult.PACKET_RES_NG;
        long room_uid = 0;

        CommonUtilBase.CreateConnectDialog();

        {   // スタミナチェック
            DefenseStatusGetResponse defenseStatus = null;
            yield return CommonApi.DefenseStatusGetStart(
                defStatus =>
                {
                    defenseStatus = defStatus;
                });
            
            defenseStatusPacket = defenseStatus;
            if (defenseStatus.stamina <= 0)
            {
                mapResult = MapApiResult.ENERGY_NOT_ENOUGH;
                // Jumps past the make-room and list requests. The code after END still runs, so
                // the connect dialog is removed on this path too.
                goto END;
            }
        }

        // 防御の部屋生成依頼
        yield return CommonApi.DefenseMakeRoomStart(
            (server, map) =>
            {
                // The server-side result is ignored. Only the map result decides success, and
                // PACKET_RES_OK is the one value treated as created. The member count sent
                // includes the creator: a recruit setting of 3 asks for 4.
                mapResult = map;
            },
            0,  // サーバ側で自レベルを自動設定
            setting.recruitMemberNum + 1,   // 募集人数は自分も入れた人数
            setting.element.limit_time_sec,
            startWaitTime,
            string.Empty,
            setting.hasPassword ? setting.password : string.Empty,  // 防御は不要かもしれないけど念の為
            setting.element.id,
            setting.levelMin,
            setting.levelMax,
            setting.reincarnationMin,
            setting.reincarnationMax
        );

        // 現在のリストを取得し直す
        if (mapResult == MapApiResult.PACKET_RES_OK)
        {
            // The first callback value, which Start stores as the reserved room number, is kept as
            // the uid passed to PvpEnterMap.
            yield return CommonApi.DefenseListRoomStart((r, rooms) => { room_uid = r; }, 0);
        }

    END:
        CommonUtilBase.DeleteConnectDialog();
        // 結果処理
        if (mapResult == MapApiResult.PACKET_RES_OK)
        {
            // Not yielded, so this coroutine ends right after requesting entry to the map.
            CommonApi.PvpEnterMap(room_uid);
        }
        else
        {
            if (mapResult == MapApiResult.ENERGY_NOT_ENOUGH)
            {   // スタミナ不足
                // If stamina was charged, the whole creation is retried, including a fresh stamina
                // check. Otherwise the create window is resumed and waited on again.
                StartCoroutine(StaminaWindowTask(
                    (res) =>
                    {
                        if (res == DefenseStaminaControl.ResultType.Charged)
                        {
                            StartCoroutine(CreateRoomTask(setting));
                        }
                        else
                        {
                            createControl.Continue();
                            StartCoroutine(CreateWindowWaitTask());
                        }
                    }));
            }
            else
            { 
                // 部屋生成失敗
                OkWindowExec _okw = OkWindowExec.Create(null, StringTable.GetStringTable(StringTable.TableData.OcwndFailedCreateRoom), StringTable.GetStringTable(StringTable.TableData.OcwndAlreadyRoomServerFull));
                // Any failure other than low stamina shows the failure window, then returns to the
                // still-open create window.
                while ((bool)_okw)
                {
                    yield return null;
                }

                createControl.Continue();
                StartCoroutine(CreateWindowWaitTask());
            }
        }
    }

    /// <summary>
    /// Starts as an error, so every path that skips PvpReserveStart ends in the room-not-exist
    /// window unless stamina is short.
    /// </summary>
    private IEnumerator JoinRoomTask(long room_uid)
    {
        ServerApiResult result = ServerApiResult.GECKODE_SERVER_ERROR;
        CommonUtilBase.CreateConnectDialog();
        {   // スタミナチェック
            DefenseStatusGetResponse defenseStatus = null;
            yield return CommonApi.DefenseStatusGetStart(
                defStatus =>
                {
                    defenseStatus = defStatus;
                });

            defenseStatusPacket = defenseStatus;
            // Skips the room check and the reservation. Since result is still an error, the
            // stamina branch after END catches this case.
            if (defenseStatus.stamina <= 0)
            {
                goto END;
            }
        }
        {   // 部屋の終了時間を判定
            PvpRoomDetailInfo? detailInfo = null;
            yield return CommonApi.PvpGetRoomDetailStart((info) => { detailInfo = info; }, room_uid);

            // A reservation is made only if the room exists, has not finished and has more than 10
            // seconds of duration plus wait time. For example, 6 + 4 = 10 is rejected and 6 + 5 =
            // 11 is accepted.
            if ( (detailInfo != null) && !detailInfo.Value.finished && (detailInfo.Value.duration_sec + detailInfo.Value.waitTime_sec > 10) )
            {
                yield return CommonApi.PvpReserveStart(res => { result = res; }, room_uid);
            }
        }

    END:
        CommonUtilBase.DeleteConnectDialog();

        // Reads the packet refreshed just above, and checks it before result, so low stamina
        // always leads to the stamina window rather than the failure window.
        if (defenseStatusPacket.stamina <= 0)
        {   // スタミナ不足
            StartCoroutine(StaminaWindowTask(
                        (res) =>
                        {
                            if (res == DefenseStaminaControl.ResultType.Charged)
                            {
                                // Retrying runs the stamina and room checks again from the start.
                                // A non-charged result resumes the join window instead.
                                StartCoroutine(JoinRoomTask(room_uid));
                            }
                            else
                            {
                                joinControl.Continue();
                                StartCoroutine(JoinWindowWaitTask());
                            }
                        }));
        }
        else if (result == ServerApiResult.GAMEAPIRESULT_OK)
        {
            CommonApi.PvpEnterMap(room_uid);
        }
        else
        {
            OkWindowExec _okw = OkWindowExec.Create(null, StringTable.GetStringTable(StringTable.TableData.OcwndFailedJoinRoom), StringTable.GetStringTable(StringTable.TableData.OcwndRoomNotExist));
            while ((bool)_okw)
            {
                yield return null;
            }

            joinControl.Continue();
            StartCoroutine(JoinWindowWaitTask());
        }
    }

    /// <summary>
    /// Returns false without calling stringDest when the defense id has no mission data. Otherwise
    /// it always calls stringDest once, with the must and bonus texts, either of which may be
    /// empty.
    /// </summary>
    public static bool CreateMissionString(System.Action<string, string> stringDest, int defenseId)
    {
        var defenseMissionData = GlobalResources.instance.defenseMissionData.findArrayFromDefenseID(defenseId);
        if (defenseMissionData == null)
        {
            return false;
        }

        var mustMissionDest = new StringBuilder();
        var bonusMissionDest = new StringBuilder();
        for (int i = 0; i < defenseMissionData.Length; ++i)
        {
            var mission = defenseMissionData[i];
            // Missions not flagged as always displayed are left out of both texts.
            if (!mission.isAlwaysDispType)
            {   // 常に表示しない
                continue;
            }
            if (mission.isMustMissionType)
            {   // 必須ミッション
                // Each listed mission becomes one line: a bullet followed by its name.
                mustMissionDest.Append("・").AppendLine(mission.name);
            }
            else
            {   // 加点対象ミッション
                bonusMissionDest.Append("・").AppendLine(mission.name);
            }
        }

        stringDest(mustMissionDest.ToString(), bonusMissionDest.ToString());
        return true;
    }

    /// <summary>
    /// Every condition is checked, even after one fails, so the text can list all unmet conditions,
    /// one per line. notEnoughTextDest is always called, with an empty string when all pass.
    /// </summary>
    public static bool CheckRoomJoinable(System.Action<string> notEnoughTextDest, RoomSetting setting, List<InventoryListResponsePacket.Bag> itemList, ChrStatResponsePacket charaStatus, bool isJoin)
    {
        bool ret = true;

        short levelNow = charaStatus.inBaseLv;
        int reincarnationNow = charaStatus.inReincarnationCount;

        StringBuilder notEnoughTextBuilder = new StringBuilder();

        //レベル、必須アイテムチェック
        int inspectionNow = PlayerController.inst.playerStatus.Inspection;

        // The level bounds are inclusive. With a range of 10 to 20, levels 10 and 20 pass and
        // level 21 fails.
        if ( (levelNow < setting.levelMin) || (setting.levelMax < levelNow) )
        {
            ret = false;
            notEnoughTextBuilder
                .Append(StringTable.GetStringTable(StringTable.TableData.OcwndLevelLimit))
                .Append(" ")
                .AppendFormat(StringTable.GetStringTable(StringTable.TableData.OcwndBetween), setting.levelMin, setting.levelMax)
                .AppendLine();
        }
        // Fails when the player's current inspection value is lower than the entry's limit. The
        // limit itself is shown in the message.
        if ( inspectionNow < setting.element.limitInspection )
        {
            ret = false;
            notEnoughTextBuilder
                .Append(StringTable.GetStringTable(StringTable.TableData.OcwndInspectionLimit))
                .Append(" ")
                .AppendFormat(setting.element.limitInspection.ToString())
                .AppendLine();
        }

        //解放条件アイテム
        if (setting.element.key_item != 0)
        {
            //部屋の消費タイプが0で参加の時のみ、アイテムの解放条件は見ない。スタミナ不足時でも残りスタミナで入室できるようになったので対応
            if (setting.element.consume_type != DefenseElement.ConsumeType.CREATOR || isJoin == false)
            {
                // Only an unlocked item with the key item number counts. FindIndex returns -1 when
                // there is none.
                int index = itemList.FindIndex(item => item.itemNo == setting.element.key_item && false == item.locked);

                if (index < 0)
                {
                    ret = false;
                    // The item's display name is looked up from item data for the message line.
                    ItemElement item = GlobalResources.instance.itemData.find(setting.element.key_item);
                    notEnoughTextBuilder.Append(StringTable.GetStringTable(StringTable.TableData.OcwndKeyItemLimit)).Append(" ").AppendLine(item.jpName);
                }
            }
        }

        notEnoughTextDest(notEnoughTextBuilder.ToString());
        return ret;
    }

    /// <summary>
    /// Builds three lines: password present or none, the inclusive level range, and the recruit
    /// count, which excludes the creator.
    /// </summary>
    public static string CreateRoomSettingStr(RoomSetting setting)
    {
        StringBuilder builder = new StringBuilder();
        
        if (setting.hasPassword)
        {
            builder.Append(StringTable.GetStringTable(StringTable.TableData.OcwndPassward))
                .Append(" ")
                .AppendLine(StringTable.GetStringTable(
                    StringTable.TableData.OcwndCRDWarikomiPassExit));
        }
        else
        {
            builder.Append(StringTable.GetStringTable(StringTable.TableData.OcwndPassward))
                .Append(" ")
                .AppendLine(StringTable.GetStringTable(
                    StringTable.TableData.OcwndCRDWarikomiPassNone));
        }

        builder.Append(StringTable.GetStringTable(StringTable.TableData.OcwndLevelLimit))
            .Append(" ")
            .AppendFormat(StringTable.GetStringTable(StringTable.TableData.OcwndBetween), setting.levelMin, setting.levelMax)
            .AppendLine();
        builder.Append(StringTable.GetStringTable(StringTable.TableData.OcwndRaidConditionMember))
            .Append(" ")
            .AppendFormat(StringTable.GetStringTable(StringTable.TableData.OcwndRoomMember), setting.recruitMemberNum)
            .AppendLine();

        return builder.ToString();
    }

    /// <summary>
    /// Returns null when the category has no data. Otherwise returns only entries allowed for the
    /// locale, inside their date range and offered by this NPC's shop list.
    /// </summary>
    public static DefenseElement[] FindDispDefenseData(DefenseElement.Category category, Week week, NPCElement npcElement)
    {
        var defenseData = GlobalResources.instance.defenseData.findArray((byte)category);
        if (defenseData == null)
        {
            return null;
        }

        System.DateTime serverTime = SceneManager.serverTimeManager.SeverTime;
        if (week == Week.Last)
        {   // 先週
            // For the previous week the check time moves back seven days. An entry qualifies if
            // its period covered the same moment one week earlier.
            serverTime = serverTime.AddDays(-7);
        }

        var dispData = System.Array.FindAll(defenseData,
            element =>
            {
                if (!element.isPermitLocale)
                {
                    return false;
                }

                // The start and end dates themselves count as inside the display period.
                if (serverTime < element.start_date || serverTime > element.end_date)
                {
                    // 表示期間外
                    return false;
                }

                if (!npcElement.ContainShopNo(element.shop_no))
                {
                    // NPCの表示マスタに要素が指定されていないので、
                    // 表示しない
                    return false;
                }

                return true;
            });

        return dispData; 
    }

    /// <summary>
    /// Holds the choices made in the create window. recruitMemberNum excludes the creator, and
    /// password is sent only when hasPassword is true.
    /// </summary>
    public class RoomSetting
    {
        public DefenseElement element { get; set; }

        public bool hasPassword { get; set; }
        public string password { get; set; }
        public int reincarnationMin { get; set; }
        public int reincarnationMax { get; set; }
        public int levelMin { get; set; }
        public int levelMax { get; set; }
        public int recruitMemberNum { get; set; }
    }
}
