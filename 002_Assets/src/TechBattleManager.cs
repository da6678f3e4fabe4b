/*
 * Runs the technical battle screen: it caches the player's clears, rankings, bag items and DP (the
 * try points), and decides which battles may be listed or entered. Awake registers the instance as
 * Inst, sets up empty caches and reads the DP limits. Start then loads clear data and character
 * status, records party and guild membership, and opens the room select menu. Many methods read
 * these caches, so the loaders must run before them: GetBagItem before the key and repair item
 * checks, and UpdateBestScoreInfo or UpdatePastBestScoreInfo before the score lookups. Room
 * creation goes through CheckCreateRoom, which passes a series of checks, calls CreateRoom and
 * then EnteringRoom, and reports the result through its callback.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using System;
using UnityEngine.UI;

public class TechBattleManager : MonoBehaviour {

    /// <summary>
    /// Member caps per course. GetMaxJoinMember returns them, and CreateRoom uses them when a
    /// battle's participationNum is 0.
    /// </summary>
    public readonly static int SINGLE_MAX_JOIN_MEMBER = 1;
    public readonly static int MULTI_MAX_JOIN_MEMBER = 6;

    /// <summary>
    /// Resync interval in seconds. TimeUpdate refreshes DP from the server when the remaining time
    /// is an exact multiple of this or has reached zero.
    /// </summary>
    private const float DP_SYNC_TIME = 30f;

    /// <summary>
    /// Time left until DP is full, as of the last sync. GetNowTryState derives it and TimeUpdate
    /// counts it down.
    /// </summary>
    TimeSpan m_RepairTime = new TimeSpan();
    int m_MaxDP = 0;
    int m_DPRepairTime = 0;
    /// <summary>
    /// Time.unscaledTime at the last DP sync. TimeUpdate measures elapsed time from it, so pausing
    /// or scaling game time does not affect the countdown.
    /// </summary>
    float m_PrevSyncTime = 0.0f;
    /// <summary>
    /// DP count from the last sync (the packet's inAdventurePoint), exposed as NowDP.
    /// </summary>
    int m_TryNum = 0;

    /// <summary>
    /// Inventory and garage items combined by GetBagItem. IsHaveRepairItem, CheckKeyItem and
    /// CheckHaveKeyItem search it, so they only see items from the latest GetBagItem call.
    /// </summary>
    List<InventoryListResponsePacket.Bag> m_BagItemList = null;

    /// <summary>
    /// Both lists are filled together by UpdateClearDungeonInfo. The ids drive the disp_dungeon_id
    /// unlock check in GetCreateDungeonList, and the full infos back GetClearInfo.
    /// </summary>
    List<int> m_ClearIDList = null;
    List<TechnicalBattleClearInfo> m_ClearInfoList = null;
    /// <summary>
    /// Current-week rankings for single, multi and guild, appended into one list by
    /// UpdateBestScoreInfo. The past list below is filled the same way with last week's data by
    /// UpdatePastBestScoreInfo.
    /// </summary>
    List<TechnicalBattleBestRankingInfo> m_TotalBestScoreList = null;
    List<TechnicalBattleBestRankingInfo> m_PastTotalBestScoreList = null;

    TechBattleTryFailMenu DPRepairMenu;
    EvolutionDungeonItemSelectMenu DPRepairItemSelectMenu;
    TechBattleRoomSelectMenu RoomSelectMenu;
    /// <summary>
    /// Stays null until the status request in Start returns. PlayerLevel, PlayerReincarnationCount
    /// and the reincarnation filter in GetCreateDungeonList read it directly.
    /// </summary>
    ChrStatResponsePacket m_ChrStatResPacket = null;

    /// <summary>
    /// Default used until Start reads REINCARNATION_COUNT_MAX. It is also the fallback when that
    /// constant is absent.
    /// </summary>
    int _reincarnationCountMax = 8;

    /// <summary>
    /// True while a GetNowTryState request is outstanding. TimeUpdate checks it so that it does not
    /// start a second sync on top of the first.
    /// </summary>
    bool m_UpdateInfoNow = false;
    private bool _isGuild = false;
    private bool _isParty = false;


    /// <summary>
    /// Set by Create. GetCreateDungeonList uses its shop numbers to filter battles, and when it is
    /// null no battle passes that filter.
    /// </summary>
    protected virtual NPCElement npcElement { get; set; }

    public bool isGuild { get { return _isGuild; } }
    public bool isParty { get { return _isParty; } }

    /// <summary>
    /// Maps each recruit display name back to its recruitType. GetRecruitType builds it on first
    /// use.
    /// </summary>
    private Dictionary<string, recruitType> recruitTypeDic;

    public int reincarnationCountMax { get { return _reincarnationCountMax; } }

    public int MaxDP { get { return m_MaxDP; } }
    public int NowDP { get { return m_TryNum; } }
    public List<InventoryListResponsePacket.Bag> BagItem { get { return m_BagItemList; } }
    public int PlayerLevel { get { return m_ChrStatResPacket.inBaseLv; } }
    public int PlayerReincarnationCount { get { return m_ChrStatResPacket.inReincarnationCount; } }

    // 募集タイプ
    public enum recruitType
    {
        All = 0, // 全体
        Party, //パーティーのみ
        Guild, //ギルド
    }

    /// <summary>
    /// Loads and instantiates the manager prefab. Unity runs Awake during Instantiate, so Inst is
    /// already set when npcElement is assigned here, and Start runs afterwards and sees it.
    /// </summary>
    public static TechBattleManager Create(NPCElement npcElement)
    {
        var obj = (GameObject)UnityEngine.Object.Instantiate(Resources.Load("ui/TechBattle/TechBattleManager"));
        var inst = obj.GetComponent<TechBattleManager>();
        inst.npcElement = npcElement;

        return inst;
    }

    /// <summary>
    /// Assigned by every Awake, so it points at the most recently created manager. The static
    /// helpers such as CheckCreateRoom and CreateDPRepairWindow reach instance data through it.
    /// </summary>
    private static TechBattleManager inst = null;
    public static TechBattleManager Inst
    {
        get
        {
            return inst;
        }
        set
        {
            inst = value;
        }
    }


    #region メソッド
    private void Awake()
    {
        inst = this;

        m_BagItemList = new List<InventoryListResponsePacket.Bag>();
        m_ClearIDList = new List<int>();
        m_ClearInfoList = new List<TechnicalBattleClearInfo>();
        m_TotalBestScoreList = new List<TechnicalBattleBestRankingInfo>();
        m_PastTotalBestScoreList = new List<TechnicalBattleBestRankingInfo>();

        // Uses the first value of each constant. int.Parse throws if an entry is missing or is not
        // numeric.
        m_MaxDP = int.Parse(GlobalResources.instance.constData.Find(GameConstants.DP_MAX).value[0]);
        m_DPRepairTime = int.Parse(GlobalResources.instance.constData.Find(GameConstants.DP_REPAIR_TIME).value[0]);
    }

    /// <summary>
    /// The connect dialog stays up until the clear list request has been issued and the character
    /// status has arrived. Only then are party and guild membership read and the room select menu
    /// built, so the menu never opens without status data.
    /// </summary>
    IEnumerator Start()
    {
        CommonUtilBase.CreateConnectDialog();

        // The clear list request is started but not awaited inside UpdateClearDungeonInfo. The two
        // clear lists fill whenever its callback runs, which may be after this step.
        yield return UpdateClearDungeonInfo();

        yield return CommonApi.GetCharaStatusStart(delegate (ChrStatResponsePacket obj)
        {
            m_ChrStatResPacket = obj;
        });

        _isParty = PartyManager.inst.IsPartyAffiliation();
        _isGuild = !string.IsNullOrEmpty(PlayerController.inst.guildName);

        CommonUtilBase.DeleteConnectDialog();

        ConstElement constEle = GlobalResources.instance.constData.Find(GameConstants.REINCARNATION_COUNT_MAX);
        // Falls back to 8 when the constant is not defined.
        _reincarnationCountMax = constEle == null ? 8 : int.Parse(constEle.value[0]);

        RoomSelectMenu = TechBattleRoomSelectMenu.Create();
        RoomSelectMenu.Init(true);

        yield break;
    }
    IEnumerator UpdateClearDungeonInfo()
    {
        // Both lists are emptied before the request so that they hold only the latest response.
        // Ids stay aligned with the infos because the callback adds to both in the same loop.
        m_ClearIDList.Clear();
        m_ClearInfoList.Clear();

        CommonApi.TechnicalBattleClearListStart(delegate (TechnicalBattleClearInfo[] list)
        {
            foreach (TechnicalBattleClearInfo info in list)
            {
                m_ClearInfoList.Add(info);
                m_ClearIDList.Add(info.id);
            }
        });

        yield break;
    }


    // 最高記録一覧情報更新
    public IEnumerator UpdateBestScoreInfo()
    {
        // Runs three requests one after another and appends each result: single, then multi, then
        // guild with false for the current week. GetTotalBestScore keeps the last entry matching
        // an id, so if an id appears in several lists the later one wins.
        m_TotalBestScoreList.Clear();
        yield return CommonApi.TechnicalBattleGetSingleBestRankingListStart(delegate (TechnicalBattleBestRankingInfo[] list)
        {
            m_TotalBestScoreList.AddRange(list);
        });
        yield return CommonApi.TechnicalBattleGetMultiBestRankingListStart(delegate (TechnicalBattleBestRankingInfo[] list)
        {
            m_TotalBestScoreList.AddRange(list);
        });
        yield return CommonApi.TechnicalBattleGetGuildBestRankingListStart(delegate (TechnicalBattleBestRankingInfo[] list)
        {
            m_TotalBestScoreList.AddRange(list);
        },false);
    }

    // 先週の最高記録一位情報取得
    public IEnumerator UpdatePastBestScoreInfo()
    {
        // Same sequence as UpdateBestScoreInfo, with last-week endpoints. The guild request reuses
        // the current-week call with true.
        m_PastTotalBestScoreList.Clear();
        yield return CommonApi.TechnicalBattleGetLastWeekSingleBestRankingListStart(delegate (TechnicalBattleBestRankingInfo[] list)
        {
            m_PastTotalBestScoreList.AddRange(list);
        });
        yield return CommonApi.TechnicalBattleGetLastWeekMultiBestRankingListStart(delegate (TechnicalBattleBestRankingInfo[] list)
        {
            m_PastTotalBestScoreList.AddRange(list);
        });
        yield return CommonApi.TechnicalBattleGetGuildBestRankingListStart(delegate (TechnicalBattleBestRankingInfo[] list)
        {
            m_PastTotalBestScoreList.AddRange(list);
        },true);
    }

    // 時間文字列取得
    public static string GetCountTimeText(float in_time)
    {
        // Input is in seconds and the output is minutes:seconds:hundredths. For example, 75.25
        // gives 1 min 15 s 250 ms, shown as "01:15:25". TimeSpan.Minutes wraps at 60, so whole
        // hours are dropped: 3700 seconds shows as "01:40:00". Zero or negative input gives the
        // dash placeholder.
        if (in_time <= 0.0f)
        {
            return "--:--:--";
        }

        TimeSpan timeSpan = TimeSpan.FromSeconds(in_time);
        return string.Format("{0:00}:{1:00}:{2:00}", timeSpan.Minutes, timeSpan.Seconds, timeSpan.Milliseconds / 10);
    }

    public static string GetCountTimeTextFromInt(int in_time)
    {
        // Seconds as a whole number, so the hundredths field is always "00". The int is promoted
        // to float for the comparison.
        if (in_time <= 0.0f)
        {
            return "--:--:--";
        }

        TimeSpan timeSpan = TimeSpan.FromSeconds(in_time);
        return string.Format("{0:00}:{1:00}:{2:00}", timeSpan.Minutes, timeSpan.Seconds, timeSpan.Milliseconds / 10);
    }

    public static string GetCountTimeText(int in_time)
    {
        // Unlike GetCountTimeTextFromInt, this overload treats its argument as milliseconds and
        // scales it to seconds before formatting.
        return GetCountTimeText(in_time * 0.001f);
    }

    public static string GetCountTimeMinutesText(int in_time)
    {
        // Shows minutes:seconds only, with no guard for zero or negative input and no hours, so
        // 3725 seconds shows as "02:05".
        TimeSpan timeSpan = TimeSpan.FromSeconds(in_time);
        return string.Format("{0:00}:{1:00}", timeSpan.Minutes, timeSpan.Seconds);
    }
    public static string GetCountTimeMinutesText2(int in_time)
    {
        // Same format as GetCountTimeMinutesText, but zero or negative input returns "--:--".
        if (in_time <= 0.0f)
        {
            return "--:--";
        }
        TimeSpan timeSpan = TimeSpan.FromSeconds(in_time);
        return string.Format("{0:00}:{1:00}", timeSpan.Minutes, timeSpan.Seconds);
    }
    public static string GetCountHoursTimeText(float in_time)
    {
        // Formats hours:minutes:seconds and returns an empty string for zero or negative input.
        // TimeSpan.Hours wraps at 24, so whole days are dropped.
        if (in_time <= 0.0f)
        {
            return string.Empty;
        }

        TimeSpan timeSpan = TimeSpan.FromSeconds(in_time);
        return string.Format("{0:00}:{1:00}:{2:00}", timeSpan.Hours, timeSpan.Minutes, timeSpan.Seconds);
    }

    // 現在のDP情報取得
    public IEnumerator GetNowTryState()
    {
        // Set before the request so that TimeUpdate does not start another sync while this one is
        // in flight. The flag is cleared only inside the non-null branch of the callback.
        m_UpdateInfoNow = true;
        yield return NetManager.inst.ExchangePacket<ChrStatResponsePacket>(delegate (ChrStatResponsePacket obj)
        {
            if (obj != null)
            {
                int sub = 0;
                m_TryNum = obj.inAdventurePoint;
                
                // Heal time covers the next point, and each further point to max adds
                // m_DPRepairTime minutes. For example, with max 5, DP 2 and 30 minutes per point:
                // (5-1-2)*30 = 60 minutes on top of the heal time.
                sub = (m_MaxDP - 1 - m_TryNum) * m_DPRepairTime;
                // At max-1 DP or more the product is zero or negative, so only the heal time
                // remains.
                if (sub < 0) { sub = 0; }
                m_RepairTime = obj.inAdventureHealTime + TimeSpan.FromMinutes(sub);
                // Stamping the sync time resets TimeUpdate's elapsed counter to zero.
                m_PrevSyncTime = Time.unscaledTime;
                m_UpdateInfoNow = false;
                
            }
        }, new ChrStatRequestPacket());

    }

    // 次回回復時間更新
    public void TimeUpdate(ref string cnt, ref string time, ref int dp,ref TimeSpan timespan)
    {
        // Fills the DP label, the countdown label, the DP count and the remaining time for the
        // caller. It is meant to be called repeatedly, and it resyncs on its own.
        TimeSpan t = m_RepairTime;
        float sub = Time.unscaledTime - m_PrevSyncTime;
        // The countdown only moves while DP is below max. At max, the stored span is reported
        // unchanged.
        if (m_TryNum < m_MaxDP)
        {
            // Clamps to zero instead of going negative once more time has passed than was left.
            if (t.TotalSeconds - sub < 0.0)
            {
                t = new TimeSpan();
            }
            else
            {
                // Elapsed time is truncated to whole seconds. For example, 90 s stored with 12.7 s
                // elapsed gives 78 s.
                t = t.Subtract(new TimeSpan(0, 0, 0, (int)sub));
            }
        }

        cnt = string.Format(StringTable.GetStringTable(2987), m_TryNum);
        // The hours value is prefixed with a red colour tag and a white tag is appended after the
        // string. The format string from table entry 2988 supplies the layout for hours, minutes
        // and seconds.
        time = string.Format(StringTable.GetStringTable(2988) + "[FFFFFF]", "[FF0000]" + t.Hours, t.Minutes, t.Seconds);

        timespan = t;
        dp = m_TryNum;
        // Resyncs only when DP is below max, no request is pending, and at least half a second has
        // passed since the last sync. The half-second gap keeps the same displayed second from
        // firing repeated requests.
        if (m_TryNum < m_MaxDP && !m_UpdateInfoNow && sub >= 0.5)
        {
            // For example, 120 s left triggers a sync because 120 % 30 is 0, and reaching zero
            // always triggers one so the refreshed count picks up the recovered point.
            if (t.TotalSeconds % DP_SYNC_TIME == 0 || t.TotalSeconds <= 0)
            {
                StartCoroutine(GetNowTryState());
            }
        }
    }

    // 挑戦可能人数取得
    public static int GetMaxJoinMember(TechnicalBattleElement.Course in_course)
    {
        // Any course other than Single or Multi, such as Guild, returns 0. CreateRoom then still
        // gets 0 from this for that course.
        switch (in_course)
        {
            case TechnicalBattleElement.Course.Single:
                return SINGLE_MAX_JOIN_MEMBER;
            case TechnicalBattleElement.Course.Multi:
                return MULTI_MAX_JOIN_MEMBER;
            default:
                return 0;
        }
    }

    // 挑戦種類名を取得
    public static string GetCourseNameText(TechnicalBattleElement.Course course)
    {
        // Unlisted courses return an empty string.
        string name = string.Empty;
        switch (course)
        {
            case TechnicalBattleElement.Course.Single:
                name = StringTable.GetStringTable(3851);
                break;
            case TechnicalBattleElement.Course.Multi:
                name = StringTable.GetStringTable(3852);
                break;
            case TechnicalBattleElement.Course.Guild:
                name = StringTable.GetStringTable(3892); //ギルド
                break;
            default:
                break;
        }
        return name;
    }
    public List<string> GetRecruitTypeNameList(TechnicalBattleElement.Course selectCourse)
    {
        // Guild courses offer only the guild option. Other courses always offer "all", and add
        // party and guild only when Start found the player in one. GetRecruitType maps these names
        // back.
        var list = new List<string>();

        if(selectCourse == TechnicalBattleElement.Course.Guild)
        {
            // ギルドクラスは"ギルド"だけ区別
            list.Add(StringTable.GetStringTable(3884));
            return list;
        }

        // 全体
        list.Add(StringTable.GetStringTable(3882));

        // パーティーは条件で表示
        if(isParty)
        {
            list.Add(StringTable.GetStringTable(3883));
        }

        // ギルドは条件で表示
        if (isGuild)
        {
            // ギルドクラスは無いので、ギルド参加時は表示
            list.Add(StringTable.GetStringTable(3884));
        }

        return list;
    }
    public recruitType GetRecruitType(string courseName)
    {
        // Once the map exists, names it does not contain resolve to All.
        if (recruitTypeDic != null)
        {
            if (recruitTypeDic.ContainsKey(courseName))
            {
                return recruitTypeDic[courseName];
            }
            return recruitType.All;
        }
        // All three names are added regardless of party or guild membership, so every name
        // GetRecruitTypeNameList can return resolves on the first call too.
        recruitTypeDic = new Dictionary<string, recruitType>();
        // 全体
        recruitTypeDic.Add(StringTable.GetStringTable(3882), recruitType.All);
        // パーティーは条件で表示
        recruitTypeDic.Add(StringTable.GetStringTable(3883), recruitType.Party);
        // ギルドは条件で表示
        recruitTypeDic.Add(StringTable.GetStringTable(3884), recruitType.Guild);

        return  recruitTypeDic[courseName];

    }

    // ルール名を取得
    public static string GetRuleNameText(TechnicalBattleElement.Type type)
    {
        // Types without a case, here and in GetRuleDescText, yield an empty string.
        string name = string.Empty;
        switch (type)
        {
            case TechnicalBattleElement.Type.MaxTechScore:
                name = StringTable.GetStringTable(3854);
                break;
            case TechnicalBattleElement.Type.MaxTrick:
                name = StringTable.GetStringTable(3855);
                break;
            case TechnicalBattleElement.Type.MinTime:
                name = StringTable.GetStringTable(3856);
                break;
            case TechnicalBattleElement.Type.MinFloor:
                name = StringTable.GetStringTable(3857);
                break;
        }
        return name;
    }

    // ルール説明文を取得
    public static string GetRuleDescText(TechnicalBattleElement.Type type)
    {
        string desc = string.Empty;
        switch (type)
        {
            case TechnicalBattleElement.Type.MaxTechScore:
                desc = StringTable.GetStringTable(3858);
                break;
            case TechnicalBattleElement.Type.MaxTrick:
                desc = StringTable.GetStringTable(3859);
                break;
            case TechnicalBattleElement.Type.MinTime:
                desc = StringTable.GetStringTable(3860);
                break;
            case TechnicalBattleElement.Type.MinFloor:
                desc = StringTable.GetStringTable(3861);
                break;
        }
        return desc;
    }

    // 使用可能アイテム取得
    public IEnumerator GetBagItem()
    {
        // Both requests are started before either is awaited, so they run together. Both callbacks
        // append to the same list, giving inventory and garage items in one place, and the loop
        // then waits for each in turn.
        m_BagItemList.Clear();

        List<Coroutine> coroList = new List<Coroutine>();
        coroList.Add(CommonApi.GetInventoryItemListStart(delegate (InventoryListResponsePacket arg1)
        {
            m_BagItemList.AddRange(arg1.inBag);
        }));

        coroList.Add(CommonApi.ListupGarageStart(delegate (InventoryListResponsePacket.Bag[] arg1, int arg2)
        {
            m_BagItemList.AddRange(arg1);
        }));

        for (int coroIdx = 0; coroIdx < coroList.Count; ++coroIdx)
        {
            yield return coroList[coroIdx];
        }
    }

    // DP回復ウィンドウ生成
    public IEnumerator CreateDPRepairWindow(GameObject preWindow, bool isFailInDP, Action dst)
    {
        // If a repair item is already in the bag, both repair menus are built here with the item
        // picker hidden. Otherwise the caller's window is hidden and the player is offered a
        // purchase. Either way, this relies on GetBagItem having filled the bag beforehand.
        if (Inst.IsHaveRepairItem())
        {
            DPRepairMenu = CommonApi.CreateUi(GameConstants.UI_ROOT_PATH, "ui/TechBattle/TechBattleTryFailMenu").GetComponent<TechBattleTryFailMenu>();
            DPRepairItemSelectMenu = CommonApi.CreateUi(GameConstants.UI_ROOT_PATH, "ui/EvolutionDungeonMenu/EvolutionDungeonItemSelectMenu").GetComponent<EvolutionDungeonItemSelectMenu>();
            // Hidden until ChangeDPItemSelectWindow swaps it in.
            DPRepairItemSelectMenu.gameObject.SetActive(false);

            DPRepairMenu.transform.SetLocalPosZ(0.0f);
            DPRepairItemSelectMenu.transform.SetLocalPosZ(0.0f);

            // Starts with an empty Bag, meaning no item is chosen yet. ChangeDPReparMenu re-inits
            // with the picked item.
            DPRepairMenu.Init(new InventoryListResponsePacket.Bag(), isFailInDP);
            DPRepairMenu.dstFnc = dst;
            DPRepairMenu.PreWindow = preWindow;
        }
        else
        {
            preWindow.SetActive(false);

            while (OverlayUiPanelControl.isExist) yield return null;


            //課金or冒険ボーナス
            OkWindowExec.Create(delegate (bool flag)
            {
                // When the platform setting disables the shop, or the purchase fails, the caller's
                // window is restored and dst is called. A successful purchase opens the repair
                // menu with the bought item.
                if (!AvabelSetting.Instance.GetDataOnPlatform().IgnoreACShop)
                {
                    AcShopItemBuyMenu.Create((_res, _bag) =>
                    {
                        if (_res) Inst.CreateDPRepairWindow_UseItem(_bag);
                        else
                        {
                            preWindow.SetActive(true);
                            dst();
                        }
                    }, AvabelSetting.Instance.GetDataOnPlatform().ACShopItemIdDungeonPoint, IndividualWebItemBuyDialog.ProductSituationCodeType.dp_repair, StringTable.GetStringTable((StringTable.TableData)2996)); // DP回復
                }
                else
                {
                    preWindow.SetActive(true);
                    dst();
                }
            }, StringTable.GetStringTable(2996), StringTable.GetStringTable(2998));
        }
    }
    // 回復アイテム使用
    public void CreateDPRepairWindow_UseItem(InventoryListResponsePacket.Bag bag)
    {
        // Same menu setup as CreateDPRepairWindow, but preset with the given item. Its previous
        // window is the room select menu, and no dstFnc is assigned here.
        DPRepairMenu = CommonApi.CreateUi(GameConstants.UI_ROOT_PATH, "ui/TechBattle/TechBattleTryFailMenu").GetComponent<TechBattleTryFailMenu>();
        DPRepairItemSelectMenu = CommonApi.CreateUi(GameConstants.UI_ROOT_PATH, "ui/EvolutionDungeonMenu/EvolutionDungeonItemSelectMenu").GetComponent<EvolutionDungeonItemSelectMenu>();
        DPRepairItemSelectMenu.gameObject.SetActive(false);

        DPRepairMenu.transform.SetLocalPosZ(0.0f);
        DPRepairItemSelectMenu.transform.SetLocalPosZ(0.0f);

        DPRepairMenu.Init_UseItem(bag);

        DPRepairMenu.PreWindow = RoomSelectMenu.gameObject;

    }

    // ウィンドウ終了
    public void DeleteDPRepairWindow()
    {
        // Requires one of the repair window creators to have run first, since it dereferences both
        // menus. It shows the remembered window again before destroying the menus.
        DPRepairMenu.PreWindow.SetActive(true);
        Destroy(DPRepairMenu.gameObject);
        Destroy(DPRepairItemSelectMenu.gameObject);

        DPRepairMenu = null;
        DPRepairItemSelectMenu = null;
    }

    public void ChangeDPReparMenu(InventoryListResponsePacket.Bag item, bool isFailInDP)
    {
        // ChangeDPReparMenu and ChangeDPItemSelectWindow flip which of the two repair menus is
        // visible and re-init the shown one.
        DPRepairItemSelectMenu.gameObject.SetActive(false);
        DPRepairMenu.gameObject.SetActive(true);
        DPRepairMenu.Init(item, isFailInDP);
    }
    public void ChangeDPItemSelectWindow(bool isFailInDp)
    {
        DPRepairMenu.gameObject.SetActive(false);
        DPRepairItemSelectMenu.gameObject.SetActive(true);
        DPRepairItemSelectMenu.Init(isFailInDp);
    }

    // 挑戦存在一覧を取得
    public IEnumerator GetCreateDungeonList(Action<List<TechnicalBattleElement>> ret, TechnicalBattleElement.Course course, TechnicalBattleElement.Type type, bool isGetAll, bool isGetThisWeekRanking)
    {
        DateTime nowTime = default(DateTime);
        // Server time is converted to local time, and the battle data is then filtered as of that
        // moment.
        yield return CommonApi.GetServerTime(delegate (DateTime t)
        {
            nowTime = CommonUtilBase.GetTimeOnLocale(t);
        });
        List<TechnicalBattleElement> retlist = new List<TechnicalBattleElement>();
        List<TechnicalBattleElement> orglist = new List<TechnicalBattleElement>();

        if (isGetThisWeekRanking)
        {
            orglist = GlobalResources.instance.technicalBattleData.GetListForThisWeekRanking(course, type, nowTime);
        }
        else
        {
            orglist = GlobalResources.instance.technicalBattleData.GetList(course, type, nowTime);
        }

        // With isGetAll, only the shop filter applies. Otherwise the reincarnation minimum and the
        // unlock requirement are checked too.
        if (isGetAll)
        {
            for (int i = 0; i < orglist.Count; i++)
            {
                // A battle is kept when the NPC has shop number 0, the battle has shop_no 0, or
                // the NPC's shop list contains it. A null npcElement excludes every battle.
                if (npcElement == null || (npcElement.shopNo != 0 && orglist[i].shop_no != 0 && !npcElement.ContainShopNo(orglist[i].shop_no)))
                    continue;

                retlist.Add(orglist[i]);
            }
        }
        else
        {
            foreach (var elem in orglist)
            {
                if (npcElement == null || (npcElement.shopNo != 0 && elem.shop_no != 0 && !npcElement.ContainShopNo(elem.shop_no)))
                    continue;

                // The player's reincarnation count must be at least the battle's minimum.
                if (m_ChrStatResPacket.inReincarnationCount < elem.limit_reincarnation_count_min)
                    continue;

                // A nonzero disp_dungeon_id hides the battle until that id appears in the clear
                // list.
                if (elem.disp_dungeon_id != 0)
                {
                    if (m_ClearIDList.Contains(elem.disp_dungeon_id))
                    {
                        retlist.Add(elem);
                    }
                }
                else
                {
                    retlist.Add(elem);
                }
            }
        }

        // The result is passed through the callback rather than returned, because the server time
        // has to be awaited first.
        ret.Invoke(retlist);
    }
    // 1週前のランキング情報対象一覧を取得
    public IEnumerator GetLastWeekRankingList(Action<List<TechnicalBattleElement>> ret, TechnicalBattleElement.Course course, TechnicalBattleElement.Type type)
    {
        DateTime lastWeekTime = default(DateTime);
        List<TechnicalBattleElement> retlist = new List<TechnicalBattleElement>();
        yield return CommonApi.GetServerTime(delegate (DateTime t)
        {
            lastWeekTime = CommonUtilBase.GetTimeOnLocale(t);
        });

        // Shifts the server time back seven days, so the data lookup returns the battles that were
        // active a week earlier. No shop or clear filtering is applied.
        lastWeekTime = lastWeekTime.AddDays(-7);

        retlist = GlobalResources.instance.technicalBattleData.GetList(course, type, lastWeekTime);
        ret.Invoke(retlist);
    }

    // PVE最高記録情報対象一覧を取得
    public IEnumerator GetPastRankingDungeonList(Action<List<TechnicalBattleElement>> ret, TechnicalBattleElement.Course course, TechnicalBattleElement.Type type)
    {
        List<TechnicalBattleElement> retlist = new List<TechnicalBattleElement>();

        // Builds the list from last week's ranking entries, so UpdatePastBestScoreInfo must run
        // first. Ids not found in the battle data are skipped.
        foreach (var info in m_PastTotalBestScoreList)
        {
            var element = GlobalResources.instance.technicalBattleData.find(info.id);
            if (element != null)
            {
                if((int)course == element.course && (int)type == element.type)
                {
                    retlist.Add(element);
                }
            }
        }

        ret.Invoke(retlist);
        yield break;
    }

    // 目標スコア文字列取得
    public static string GetTargetScoreText(TechnicalBattleElement.Type type, int val)
    {
        string str = string.Empty;
        // Score types show the number plus a suffix. Every other type, MinFloor included, is
        // treated as whole seconds.
        if (type == TechnicalBattleElement.Type.MaxTechScore || type == TechnicalBattleElement.Type.MaxTrick)
        {
            str = val.ToString() + StringTable.GetStringTable(3863);
        }
        else
        {
            str = TechBattleManager.GetCountTimeTextFromInt(val);
        }

        return str;
    }
    // 目標スコア
    public static int GetTargetScore(int id)
    {
        // Returns the judge value of the highest rank entry. For example, ranks 1, 3 and 2 with
        // judges 100, 300 and 200 give 300. A rank must exceed 0 to be picked, and if no entry
        // qualifies the result is 0.
        int retVal = 0;

        List<TechnicalBattleRewardElement> list = GlobalResources.instance.technicalBattleRewardData.find(id);
        int tmp = 0;
        foreach (var elem in list)
        {
            if (tmp < elem.rank)
            {
                retVal = elem.judge;
                tmp = elem.rank;
            }
        }
        return retVal;
    }

    // スコア文字列取得
    public static string GetBestScoreText(TechnicalBattleElement.Type type, int score)
    {
        // Negative scores, such as the -1 returned by the lookups below when there is no record,
        // keep the placeholder. Unlike GetTargetScoreText, time scores here go through the
        // millisecond overload.
        string str = string.Empty;
        if (type == TechnicalBattleElement.Type.MaxTechScore || type == TechnicalBattleElement.Type.MaxTrick)
        {
            str = "--";
        }
        else
        {
            str = "--:--:--";
        }

        if (0 <= score)
        {
            if (type == TechnicalBattleElement.Type.MaxTechScore || type == TechnicalBattleElement.Type.MaxTrick)
            {
                str = score.ToString() + StringTable.GetStringTable(3863);
            }
            else
            {
                str = GetCountTimeText(score);
            }
        }

        return str;
    }
    // 自己ベストタイム取得
    public int GetMyBestScore(int id)
    {
        // -1 marks "no clear record" for GetBestScoreText.
        int BestScore = -1;
        var clearInfo = GetClearInfo(id);
        if (clearInfo != null)
        {
            BestScore = clearInfo.Value.best_score;
        }
        return BestScore;
    }

    // 世界ベストスコア文字列取得
    public int GetTotalBestScore(int id)
    {
        // Which field counts depends on the battle type: max_score for score types, min_score for
        // time and floor. It stays -1 when no entry matches, and the last matching entry wins.
        int BestScore = -1;
        foreach (var info in m_TotalBestScoreList)
        {
            if (info.id == id)
            {
                var tb = GlobalResources.instance.technicalBattleData.find(id);
                switch ((TechnicalBattleElement.Type)tb.type)
                {
                    case TechnicalBattleElement.Type.MaxTechScore:
                    case TechnicalBattleElement.Type.MaxTrick:
                        BestScore = info.max_score;
                        break;
                    case TechnicalBattleElement.Type.MinTime:
                    case TechnicalBattleElement.Type.MinFloor:
                        BestScore = info.min_score;
                        break;
                }
            }
        }

        return BestScore;
    }
    // 先週データ世界ベストスコア文字列取得
    public int GetPastTotalBestScore(int id)
    {
        // Same lookup as GetTotalBestScore, but over last week's list.
        int BestScore = -1;
        foreach (var info in m_PastTotalBestScoreList)
        {
            if (info.id == id)
            {
                var tb = GlobalResources.instance.technicalBattleData.find(id);
                switch ((TechnicalBattleElement.Type)tb.type)
                {
                    case TechnicalBattleElement.Type.MaxTechScore:
                    case TechnicalBattleElement.Type.MaxTrick:
                        BestScore = info.max_score;
                        break;
                    case TechnicalBattleElement.Type.MinTime:
                    case TechnicalBattleElement.Type.MinFloor:
                        BestScore = info.min_score;
                        break;
                }
            }
        }

        return BestScore;
    }

    // 挑戦ベルトデータ取得
    public TechnicalBattleClearInfo? GetClearInfo(int id)
    {
        // Returns null when the id was never cleared. If the id appears more than once, the last
        // matching entry is returned.
        TechnicalBattleClearInfo? data = null;
        foreach (TechnicalBattleClearInfo info in m_ClearInfoList)
        {
            if (info.id == id)
            {
                data = info;
            }
        }
        return data;
    }

    // 挑戦ベルト終了
    public void Close()
    {
        // Destroys the room select menu and this manager, and removes any connect dialog still
        // showing.
        RoomSelectMenu.gameObject.SetActive(false);
        GameObject.Destroy(RoomSelectMenu.gameObject);
        GameObject.Destroy(gameObject);
        CommonUtilBase.DeleteConnectDialog();
    }

    // 入場アイテムを持っているか確認
    public IEnumerator CheckHaveKeyItem(Action<bool> res, TechnicalBattleElement dungeonInfo, bool isRecruit)
    {
        // Passes immediately when the battle needs no key item, or when it consumes nothing and a
        // recruit is being made.
        if (dungeonInfo.key_Item == 0 || (dungeonInfo.consumeType == TechnicalBattleElement.ConsumeType.None && isRecruit))
        {
            res.Invoke(true);
            yield break;
        }

        var ele = GlobalResources.instance.itemData.find(dungeonInfo.key_Item);
        bool haveKeyItem = false;

        var itemList = Inst.BagItem;
        for (int i = 0; i < itemList.Count; i++)
        {
            // The first bag entry with the item's number decides. A locked item counts as not
            // held.
            if (itemList[i].itemNo == dungeonInfo.key_Item)
            {
                haveKeyItem = !itemList[i].locked;
                break;
            }
        }

        if (!haveKeyItem)
        {
            // Tells the player the named item is missing, waits for the window to go away, then
            // reports false.
            var okw = OkWindowExec.Create(delegate (bool arg1) { }, StringTable.GetStringTable(3013), string.Format(StringTable.GetStringTable(2978), ele.jpName));
            while (okw != null) yield return null;

            res.Invoke(false);
            yield break;
        }

        bool flag = false;
        // Reports the player's yes or no answer to using the item.
        YesNoExec ynw = YesNoExec.Create(delegate (bool arg1)
        {
            flag = arg1;
        },
        StringTable.GetStringTable(2046),
        string.Format(StringTable.GetStringTable(3878), ele.jpName));
        while (ynw) yield return null;

        res.Invoke(flag);
    }

    public bool CheckKeyItem(int keyItemID)
    {
        // Unlike CheckHaveKeyItem, this ignores the locked flag and shows no dialog.
        for (int i = 0; i < m_BagItemList.Count; ++i)
        {
            if (keyItemID == m_BagItemList[i].itemNo)
            {
                return true;
            }
        }
        return false;
    }

    public static IEnumerator CheckCreateRoom(Action<GameConstants.WindowResult> res, GameObject prevWnd, TechnicalBattleElement selectTechInfo, RoutineCampaignElement campaignElement, int startWaitTime, int limitLvLow, int limitLvHigh, bool isNotification, recruitType recruitType, bool isOverSupInspection, bool isOverLimitInspection)
    {
        // Checks run in a fixed order: level range, limit inspection, sup inspection, key item,
        // DP, then room creation. Each failure reports CANCEL and stops. When DP is short, res is
        // handed to the repair window as its dst callback instead of being called here.
        var campaignId = campaignElement == null ? 0 : campaignElement.id;

        if (Inst.PlayerLevel < limitLvLow || Inst.PlayerLevel > limitLvHigh)
        {
            // レベルが足りない
            var okw = OkWindowExec.Create(null, StringTable.GetStringTable(3894), StringTable.GetStringTable(3895));
            yield return new WaitWhile(() => okw);
            res.Invoke(GameConstants.WindowResult.CANCEL);
            yield break;
        }
        // A failed limit inspection only shows an information window and cancels. The player
        // cannot override it.
        if (!isOverLimitInspection)
        {
            var okw = OkWindowExec.Create(response => 
            {
            },
            StringTable.GetStringTable(2985),
            StringTable.GetStringTable(2984));
            while (okw) yield return null;
            res.Invoke(GameConstants.WindowResult.CANCEL);

            yield break;
        }

        bool confirm = false;

        // A failed sup inspection can still be overridden if the player answers yes.
        if (!isOverSupInspection)
        {
            // クリアに必要な強化値ではない(スパシ判定に失敗しました)
            yield return WarningSupInspection(response =>
            {
                confirm = response;
            });

            if (!confirm)
            {
                res.Invoke(GameConstants.WindowResult.CANCEL);
                yield break;
            }
        }

        // 鍵アイテム所持確認
        bool isPossessionKeyItem = false;
        // isRecruit is false here, so a battle that consumes nothing is still checked when it has
        // a key item.
        yield return Inst.CheckHaveKeyItem(isPossession =>
        isPossessionKeyItem = isPossession,
        selectTechInfo, false);
        if (!isPossessionKeyItem)
        {
            res.Invoke(GameConstants.WindowResult.CANCEL);
            yield break;
        }

        // The connect dialog shown here is removed on each exit path below it.
        CommonUtilBase.CreateConnectDialog();
        // dp確認
        int possessionDP = 0;
        yield return CommonApi.GetCharaStatusStart(status =>
        {
            possessionDP = status.inAdventurePoint;
        });

        // Campaign cost is floored. For example, cost 10 with magnification 1.25 gives 12.
        int targetDP = campaignElement == null ? selectTechInfo.cost_dp : Mathf.FloorToInt(selectTechInfo.cost_dp * campaignElement.dpMagnification);

        if (possessionDP < targetDP)
        {
            CommonUtilBase.DeleteConnectDialog();
            yield return Inst.CreateDPRepairWindow(prevWnd, true, () =>
            {
                res.Invoke(GameConstants.WindowResult.CANCEL);
            });

            yield break;
        }

        // Starts as Error, so if no result arrives the room counts as not created.
        ServerApiResult resultSever = ServerApiResult.Error;
        yield return CreateRoom(serverRes =>
        {
            resultSever = serverRes;
        }, selectTechInfo, startWaitTime, limitLvLow, limitLvHigh, recruitType, campaignId);
        CommonUtilBase.DeleteConnectDialog();

        if (ServerApiResult.GAMEAPIRESULT_OK != resultSever)
        {
            // 挑戦済み
            yield return TechBattleManager.Inst.StartCoroutine(GuildManager.CreateOkWindowTask(StringTable.GetStringTable(3894), StringTable.GetStringTable(3897)));
            res.Invoke(GameConstants.WindowResult.CANCEL);

            yield break;
        }

        // Only party-only or guild-only recruits are announced, each in its matching chat.
        if (isNotification && recruitType != TechBattleManager.recruitType.All)
        {
            var type = recruitType == TechBattleManager.recruitType.Party ? ChatType.PartyAll : ChatType.GuildAll;
            CommonApi.ChatSay(type, StringTable.GetStringTable(3893), 0);
        }

        // OK is reported only after the room is entered.
        Inst.EnteringRoom(() =>
        {
            res.Invoke(GameConstants.WindowResult.OK);
        });
    }

    public static IEnumerator CreateRoom(Action<ServerApiResult> res, TechnicalBattleElement selectTechInfo, int startWaitTime, int limitLvLow, int limitLvHigh, recruitType type, int campaignId)
    {
        // A participationNum of 0 means the course's default cap. Level bounds below are cast to
        // ushort, and the party and guild flags come from the recruit type. The reincarnation
        // range runs from 0 to the game maximum.
        var participationNum = selectTechInfo.participationNum == 0 ? GetMaxJoinMember((TechnicalBattleElement.Course)selectTechInfo.course) : selectTechInfo.participationNum;
        yield return CommonApi.TechnicalBattleMakeRoomStart(delegate (ServerApiResult result)
        {
            res(result);
        }, selectTechInfo.map_no, participationNum, selectTechInfo.limit_time, startWaitTime
        , string.Empty, string.Empty, selectTechInfo.id, (ushort)limitLvLow, (ushort)limitLvHigh, type == recruitType.Party, type == recruitType.Guild, limit_rein_min: 0, limit_rein_max: ReincarnationUtilBase.GetReincarnationCountMax(), campaignId: campaignId);
    }

    public void EnteringRoom(Action dst)
    {
        StartCoroutine(EnteringRoomTask(dst));
    }

    public static IEnumerator EnteringRoomTask(Action dst)
    {
        CommonUtilBase.CreateConnectDialog();
        TechBattleRoomController.isAuthorFirstEnter = true;
        // Records the current channel field before the map is switched.
        NetManager.inst.LastEnteredFieldNo = NetManager.inst.channelFieldNo;

        long room = 0L;

        // Only the room id from the callback is used. If the callback never sets it, room stays 0
        // when the map entry is requested.
        yield return CommonApi.TechnicalBattleListRoomStart(delegate (long id, PvpRoomInfo[] infos)
        {
            room = id;
        }, 0);

        CommonUtilBase.DeleteConnectDialog();

        CommonApi.PvpEnterMap(room);

        if (dst != null) dst();
    }

    private static IEnumerator WarningSupInspection(Action<bool> res)
    {
        // Nullable so that the loop waits for an actual answer rather than just for the window to
        // exist.
        bool? isFlag = null;

        string msg = StringTable.GetStringTable(3899);

        var ynw = YesNoExec.Create(delegate (bool arg1)
        {
            isFlag = arg1;
        },
        StringTable.GetStringTable(3900),
        msg);
        while (isFlag == null) yield return null;

        res(isFlag.Value);
    }
    #endregion

    public bool IsHaveRepairItem()
    {
        List<int> repairItemIdList = new List<int>();
        // Rebuilds the repair item id list from constants on every call, skipping entries whose
        // first value is null. The search then covers only the bag as last filled by GetBagItem,
        // returning true on the first match.
        List<ConstElement> elestions = GlobalResources.instance.constData.FindList(GameConstants.DUNGEON_POINT_REPAIR_ITEM);
        if (elestions != null)
        {
            for (int i = 0; i < elestions.Count; i++)
            {
                if (elestions[i].value[0] != null)
                {
                    repairItemIdList.Add(int.Parse(elestions[i].value[0]));
                }
            }
        }

        foreach (var item in m_BagItemList)
        {
            foreach (var repairId in repairItemIdList)
            {
                if (repairId == item.itemNo)
                {
                    return true;
                }
            }
        }

        return false;
    }
}
