/*
 * Runs a dungeon menu scene that picks and enters evolution dungeons. Start gathers the player's
 * dungeon points, cleared dungeons, sub-bag state and pet storage counts. If any sub-bag is
 * listed, it sends the player through a bag window and removes itself. Otherwise it builds five
 * windows. Only one window is visible at a time, tracked by m_NowWindow, and the Change methods
 * hide it before showing the next. The windows reach back through the static Instance.
 * IsTryDungeon filters dungeons against the clear list and m_NowTime, so GetClearDungeonList and
 * GetNowTime must finish before UpdateTryDungeonList.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;

public class EvolutionDungeonMenuManager :MonoBehaviour {

    //ダンジョンポイントを同期する時間
    private const float SYNC_TIME = 30.0f;

    /// <summary>
    /// The five windows stay null until CreateWindow runs, so every Change, close and back method
    /// needs CreateWindow to have finished.
    /// </summary>
    private EvolutionDungeonMainMenu m_MainMenu;
    private EvolutionDungeonDetailMenu m_DetailMenu;
    private EvolutionDungeonRecruitMenu m_RecruitMenu;
    private EvolutionDungeonTryFailMenu m_TryFailMenu;
    private EvolutionDungeonItemSelectMenu m_RepairItemSelect;

    /// <summary>
    /// Time until points are fully restored. GetNowTryState sets it and TimeUpdate counts it down
    /// from m_PrevSyncTime.
    /// </summary>
    private TimeSpan m_RepairTime;
    /// <summary>
    /// Time.unscaledTime at the last successful sync; TimeUpdate measures elapsed time from here.
    /// </summary>
    private float m_PrevSyncTime;
    /// <summary>
    /// Current dungeon points, copied from inAdventurePoint; TimeUpdate compares it with MaxDP.
    /// </summary>
    private int m_TryNum;
    /// <summary>
    /// The window currently shown; each Change method hides it first, then replaces it.
    /// </summary>
    private GameObject m_NowWindow;
    /// <summary>
    /// Server time used by IsTryDungeon for weekday and start/end checks; it stays at default until
    /// GetNowTime completes.
    /// </summary>
    private DateTime m_NowTime;

    /// <summary>
    /// True while a GetNowTryState request is pending, so TimeUpdate does not start a second one.
    /// </summary>
    private bool m_UpdateInfoNow = false;

    private List<PvpRoomInfo> m_RecruitInfoList;
    private List<EvolutionDungeonElement> m_TryDungeonInfoList;
    private List<InventoryListResponsePacket.Bag> m_BagItemList;
    private List<DungeonClearInfo> m_ClearDungeonInfoList;
    private int m_MaxDP;
    /// <summary>
    /// Minutes per restored point, because GetNowTryState applies it with TimeSpan.FromMinutes.
    /// </summary>
    private int m_DPRepairTime;
    private bool m_isDPRepairNow;

    /// <summary>
    /// Pet storage counts, filled during Start and read only by isPetBoxEmpty.
    /// </summary>
    private int m_pet_cur_amount;
    private int m_pet_max_amount;

    public virtual NPCElement npcElement { get; set; }

    public int MaxDP
    {
        get { return m_MaxDP; }
    }

    public int DPRepairTime
    {
        get { return m_DPRepairTime; }
    }

    public List<DungeonClearInfo> ClearDungeonInfoList
    {
        get { return m_ClearDungeonInfoList; }
    }

    public List<PvpRoomInfo> RecruitInfoList
    {
        get { return m_RecruitInfoList; }
    }

    public List<EvolutionDungeonElement> TryDungeonInfoList
    {
        get { return m_TryDungeonInfoList; }
    }

    public List<InventoryListResponsePacket.Bag> BagItemList
    {
        get { return m_BagItemList; }
    }

    public int TryNum
    {
        get { return m_TryNum; }
    }

    public TimeSpan RepairTime
    {
        get { return m_RepairTime; }
    }

    public DateTime NowTime
    {
        get { return m_NowTime; }
    }

    public bool isPetBoxEmpty
    {
        // True when storage has free space, not when it holds nothing: 3 of 5 gives true, 5 of 5
        // gives false.
        get { return m_pet_cur_amount < m_pet_max_amount; }
    }

    /// <summary>
    /// Set in Awake and cleared in each teardown path, so Instance is null once the menu is gone.
    /// </summary>
    private static EvolutionDungeonMenuManager inst;
    public static EvolutionDungeonMenuManager Instance
    {
        get { return inst; }
    }

    private void Awake()
    {
        inst = this;
        // These two flags are restored in AllClose and in Start's bag branch.
        SceneManager.invalidGamePlay = true;
        UIManager.MainUIVisible = false;
        m_PrevSyncTime = 0;
        m_TryDungeonInfoList = new List<EvolutionDungeonElement>();
        m_RecruitInfoList = new List<PvpRoomInfo>();
        m_BagItemList = new List<InventoryListResponsePacket.Bag>();
        m_ClearDungeonInfoList = new List<DungeonClearInfo>();

        // int.Parse throws if either constant's first value is not an integer, which stops the
        // menu from starting.
        m_MaxDP = int.Parse(GlobalResources.instance.constData.Find(GameConstants.DP_MAX).value[0]);
        m_DPRepairTime = int.Parse(GlobalResources.instance.constData.Find(GameConstants.DP_REPAIR_TIME).value[0]);
    }

    /// <summary>
    /// Runs as a coroutine so each server request finishes before the next one starts. The connect
    /// dialog covers the whole sequence.
    /// </summary>
    private IEnumerator Start()
    {
        CommonUtilBase.CreateConnectDialog();

        yield return GetNowTryState();

        yield return GetClearDungeonList();

        bool is_trasure_remain = false;
        // Any listed bag counts, whatever it contains.
        yield return CommonApi.ListupSubBagStart((in_bags,cap) => { is_trasure_remain = in_bags.Length != 0; }, InventoryType.TraLog);    // ( trasureBox に限らず）宝物袋を持っているか

        yield return CommonApi.PetGetBoxAmountStart((now, max) => { m_pet_cur_amount = now; m_pet_max_amount = max; });   // ペット格納庫

        if (is_trasure_remain)
        {
            CommonUtilBase.DeleteConnectDialog();

            GameObject o = CommonApiBase.CreateUi("UI Root (2D)", "ui/PlayerTower/EditTowerMember/OKWindow");
            OKWindow okw = o.AddComponent<OKWindow>();
            okw.SetButtonText(StringTable.GetStringTable(StringTable.TableData.System_Button_ok));
            okw.SetText(StringTable.GetStringTable(StringTable.TableData.FailGetMailtTitle), StringTable.GetStringTable(StringTable.TableData.FailGetTreasureText));
            okw.SetModal();
            // The OK window deactivates itself when closed; until then the coroutine waits a frame
            // at a time.
            while (o.activeSelf)
            {
                yield return null;
            }
            DestroyImmediate(o);

            GameObject go = EvolutionBagWindow.Create((res) => { }).gameObject;
            // Unity's null check on a destroyed object ends this loop once the bag window destroys
            // itself.
            while (go)
            {
                yield return null;
            }

            // CreateWindow never ran in this branch, so only the manager itself is torn down.
            inst = null;
            Destroy(gameObject);
            SceneManager.invalidGamePlay = false;
            UIManager.MainUIVisible = true;
        }
        else
        {
            // The main menu's Init is awaited inside CreateWindow before the connect dialog is
            // removed.
            yield return CreateWindow();
            CommonUtilBase.DeleteConnectDialog();
        }
    }

    /// <summary>
    /// The main menu is shown and initialised first. The other four are created inactive and reset
    /// to the root origin until a Change method shows them.
    /// </summary>
    private IEnumerator CreateWindow()
    {
        m_MainMenu = CommonApiBase.CreateUi("UI Root (2D)", "ui/EvolutionDungeonMenu/EvolutionDungeonMainMenu").GetComponent<EvolutionDungeonMainMenu>();
        m_NowWindow = m_MainMenu.gameObject;
        m_MainMenu.gameObject.transform.localPosition = new Vector3(0, 0, 0);
        yield return m_MainMenu.Init();

        m_DetailMenu = CommonApiBase.CreateUi("UI Root (2D)", "ui/EvolutionDungeonMenu/EvolutionDungeonDetailMenu").GetComponent<EvolutionDungeonDetailMenu>();
        m_DetailMenu.gameObject.SetActive(false);
        m_DetailMenu.gameObject.transform.localPosition = new Vector3(0, 0, 0);

        m_RecruitMenu = CommonApiBase.CreateUi("UI Root (2D)", "ui/EvolutionDungeonMenu/EvolutionDungeonRecruitMenu").GetComponent<EvolutionDungeonRecruitMenu>();
        m_RecruitMenu.gameObject.SetActive(false);
        m_RecruitMenu.gameObject.transform.localPosition = new Vector3(0, 0, 0);

        m_TryFailMenu = CommonApiBase.CreateUi("UI Root (2D)", "ui/EvolutionDungeonMenu/EvolutionDungeonTryFailMenu").GetComponent<EvolutionDungeonTryFailMenu>();
        m_TryFailMenu.gameObject.SetActive(false);
        m_TryFailMenu.gameObject.transform.localPosition = new Vector3(0, 0, 0);

        m_RepairItemSelect = CommonApiBase.CreateUi("UI Root (2D)", "ui/EvolutionDungeonMenu/EvolutionDungeonItemSelectMenu").GetComponent<EvolutionDungeonItemSelectMenu>();
        m_RepairItemSelect.gameObject.SetActive(false);
        m_RepairItemSelect.gameObject.transform.localPosition = new Vector3(0, 0, 0);
    }

    public void ChangeMainWindow(bool isBack)
    {
        m_NowWindow.SetActive(false);
        m_MainMenu.gameObject.SetActive(true);

        // isBack keeps the main menu's existing contents; any other call starts Init again without
        // waiting for it.
        if (!isBack)
            StartCoroutine(m_MainMenu.Init());

        m_MainMenu.isRepairButton();

        m_NowWindow = m_MainMenu.gameObject;
    }

    public void ChangeDetailWindow(EvolutionDungeonElement ele)
    {
        m_NowWindow.SetActive(false);
        m_DetailMenu.gameObject.SetActive(true);
        m_DetailMenu.Init(ele);
        m_NowWindow = m_DetailMenu.gameObject;
    }

    public void ChangeRecruitWindow(PvpRoomInfo room)
    {
        m_NowWindow.SetActive(false);
        m_RecruitMenu.gameObject.SetActive(true);
        m_RecruitMenu.Init(room);
        m_NowWindow = m_RecruitMenu.gameObject;
    }

    public void ChangeTryFailWindow(EvolutionDungeonItemBar bar, GameObject prevWindow, bool isFailInDP)
    {
        // This hides the caller's window rather than m_NowWindow, because the caller may be the
        // visible window or the repair selection.
        prevWindow.SetActive(false);

        // When arriving from the repair item selection, PreWindow is left unchanged.
        // ReturnFailWindow then goes back past the selection to the window that opened it.
        if (m_NowWindow != m_RepairItemSelect.gameObject)
        {
            m_TryFailMenu.PreWindow = prevWindow;
        }

        m_TryFailMenu.gameObject.SetActive(true);

        if (bar == null)
        {
            // With no item bar, an empty Bag is passed so Init always gets an item.
            m_TryFailMenu.Init(new InventoryListResponsePacket.Bag(), isFailInDP);
        }
        else
        {
            m_TryFailMenu.Init(bar.Item, isFailInDP);
        }

        m_NowWindow = m_TryFailMenu.gameObject;

    }

    public void ChangeDPRepairUseWindow(InventoryListResponsePacket.Bag bag)
    {
        m_NowWindow.SetActive(false);
        m_TryFailMenu.gameObject.SetActive(true);
        m_TryFailMenu.Init_UseItem(bag);
        // PreWindow is set so ReturnFailWindow can restore the window that was visible before this
        // one.
        m_TryFailMenu.PreWindow = m_NowWindow;
        m_NowWindow = m_TryFailMenu.gameObject;
    }

    public void ReturnFailWindow()
    {
        m_NowWindow.SetActive(false);
        // This depends on PreWindow having been set by one of the two fail-window methods.
        m_TryFailMenu.PreWindow.SetActive(true);
        m_NowWindow = m_TryFailMenu.PreWindow;
    }

    public void ChangeRepairItemSelect(bool isMsg)
    {
        m_NowWindow.SetActive(false);
        m_NowWindow = m_RepairItemSelect.gameObject;
        m_NowWindow.SetActive(true);
        // Init runs after activation, so the selection window is already visible when it fills
        // itself.
        m_RepairItemSelect.Init(isMsg);

    }

    /// <summary>
    /// Destroys every window and the manager, then undoes the flags set in Awake.
    /// </summary>
    public void AllClose()
    {
        Destroy(m_MainMenu.gameObject);
        Destroy(m_DetailMenu.gameObject);
        Destroy(m_RecruitMenu.gameObject);
        Destroy(m_TryFailMenu.gameObject);
        Destroy(m_RepairItemSelect.gameObject);
        inst = null;
        Destroy(gameObject);
        SceneManager.invalidGamePlay = false;
        UIManager.MainUIVisible = true;
    }

    public IEnumerator UpdateBagItem()
    {
        // The list is emptied first because both requests below append to it.
        m_BagItemList.Clear();

        List<Coroutine> coroList = new List<Coroutine>();

        // Both requests start at once and are awaited one after the other. The list combines
        // inventory items and garage items, in the order the callbacks complete.
        coroList.Add(
        CommonApi.GetInventoryItemListStart(arg1 =>
        {
            m_BagItemList.AddRange(arg1.inBag);
        })
        );

        coroList.Add(
        CommonApi.ListupGarageStart((arg1, arg2) =>
        {
            m_BagItemList.AddRange(arg1);
        })
        );


        for (int coroIdx = 0; coroIdx < coroList.Count; coroIdx++)
        {
            yield return coroList[coroIdx];
        }
    }

    public void UpdateTryDungeonList()
    {
        // The list is not cleared here, so each call appends the matching dungeons again.
        var list = GlobalResources.instance.evoDungeonData.findList(check =>
        {
            return IsTryDungeon(check);
        });

        m_TryDungeonInfoList.AddRange(list);
    }

    /** ダンジョンの屋台を指定している場合に、
     */
    private bool CheckShopNo(NPCElement npcElement, EvolutionDungeonElement dataElement)
    {
        // A check passes when there is no NPC, the NPC has no shop number, or the dungeon has
        // none. Only when both have one must the NPC contain the dungeon's number.
        if (npcElement == null)
        {
            return true;
        }

        // NPCが屋台判定でない
        if (npcElement.shopNo == 0)
        {
            return true;
        }

        // ダンジョンが屋台判定でない
        if (dataElement.shop_no == 0)
        {
            return true;
        }

        return npcElement.ContainShopNo(dataElement.shop_no);
    }

    /// <summary>
    /// The checks run in order: shop, locale, hidden, offline-only, prerequisite clears, weekday,
    /// start/end window, and reincarnation minimum. The first failure returns false.
    /// </summary>
    private bool IsTryDungeon(EvolutionDungeonElement ele)
    {
        if (!CheckShopNo(npcElement, ele))
        {
            return false;
        }

        if (!ele.isPermitLocale)
        {
            return false;
        }

        if (ele.hide == 1)
        {
            return false;
        }

        if (ele.OfflineOnly)
        {
            return false;
        }

        //ダンジョンをクリアしているかどうか
        foreach (int key_dungeon_no in ele.key_dungeon_id)
        {
            // Zero entries in key_dungeon_id are ignored. Every other entry must appear as a
            // mission_no in the clear list.
            if (key_dungeon_no == 0)
                continue;

            bool isClear = false;

            foreach (DungeonClearInfo info in m_ClearDungeonInfoList)
            {
                if (info.mission_no == key_dungeon_no)
                {
                    isClear = true;
                }
            }

            if (!isClear)
                return false;
        }

        //時間制ダンジョンだったら
        if (ele.week != EvolutionDungeonElement.Week.None)
        {
            //今日が対象だったら
            EvolutionDungeonElement.Week nowWeek = (EvolutionDungeonElement.Week)(int)(m_NowTime.DayOfWeek + 1);

            if (ele.week != nowWeek)
            {
                return false;
            }
        }

        //開始日時と終了日時
        DateTime startDay = new DateTime();
        DateTime endDay = new DateTime();
        bool isStart = true;
        bool isEnd = true;

        if (!string.IsNullOrEmpty(ele.start_time))
        {
            // With a date but no time, the start is midnight of that date. A malformed value makes
            // ParseExact throw.
            string hms = string.IsNullOrEmpty(ele.start_time_hm) ? "0:00" : ele.start_time_hm;
            startDay = DateTime.ParseExact(ele.start_time + " " + hms, "yyyyMMdd H:mm", CultureInfo.InvariantCulture);
        }
        else if (!string.IsNullOrEmpty(ele.start_time_hm))
        {
            // With only a time, the date is taken from m_NowTime, so the window repeats every day.
            string hmd = string.Format("{0:0000}/{1}/{2} {3}", m_NowTime.Year, m_NowTime.Month, m_NowTime.Day, ele.start_time_hm);
            startDay = DateTime.ParseExact(hmd, "yyyy/M/d H:mm", CultureInfo.InvariantCulture);
        }
        else
        {
            isStart = false;
        }

        if (!string.IsNullOrEmpty(ele.end_time))
        {
            string hms = string.IsNullOrEmpty(ele.end_time_hm) ? "0:00" : ele.end_time_hm;
            endDay = DateTime.ParseExact(ele.end_time + " " + hms, "yyyyMMdd H:mm", CultureInfo.InvariantCulture);
        }
        else if (!string.IsNullOrEmpty(ele.end_time_hm))
        {
            string hmd = string.Format("{0:0000}/{1}/{2} {3}", m_NowTime.Year, m_NowTime.Month, m_NowTime.Day, ele.end_time_hm);
            endDay = DateTime.ParseExact(hmd, "yyyy/M/d H:mm", CultureInfo.InvariantCulture);
        }
        else
        {
            isEnd = false;
        }

        // The start is inclusive and the end exclusive: with start 10:30 and end 12:00, 10:30 is
        // open and 12:00 is closed.
        if (isStart && startDay > m_NowTime)
        {
            return false;
        }
        if (isEnd && endDay <= m_NowTime)
        {
            return false;
        }

        // Players below the dungeon's minimum reincarnation count cannot try it.
        if (PlayerController.inst.playerStatus.reincarnationCount < ele.limit_reincarnation_count_min)
        {
            return false;
        }

        return true;

    }

    public IEnumerator GetNowTryState()
    {
        m_UpdateInfoNow = true;

        yield return NetManager.inst.ExchangePacket<ChrStatResponsePacket>(obj =>
        {
            m_TryNum = obj.inAdventurePoint;
            // Each point still missing after the one already healing adds DPRepairTime minutes.
            // With MaxDP 5, 2 points and 30 minutes, that gives (5-1-2)*30 = 60 minutes plus
            // inAdventureHealTime. The value is clamped to 0 at or above max.
            int calcNum = (MaxDP - 1 - m_TryNum) * DPRepairTime;
            if (calcNum < 0) calcNum = 0;

            m_RepairTime = obj.inAdventureHealTime + TimeSpan.FromMinutes(calcNum);

            // Recording the sync time lets TimeUpdate count down from this response.
            m_PrevSyncTime = Time.unscaledTime;

            m_UpdateInfoNow = false;

        }, new ChrStatRequestPacket());
    }

    /// <summary>
    /// Writes the point count and the remaining time into the two ref strings, and starts a resync
    /// when needed.
    /// </summary>
    public void TimeUpdate(ref string cnt, ref string time)
    {

        TimeSpan span = m_RepairTime;

        float nowTime = Time.unscaledTime - m_PrevSyncTime;

        // Below max, elapsed whole seconds are subtracted and the result never drops under zero.
        // At max, the stored span is shown as is.
        if (m_TryNum < MaxDP)
        {
            if ((span.TotalSeconds - nowTime) < 0)
            {
                span = new TimeSpan(0);
            }
            else
            {
                span = span.Subtract(new TimeSpan(0, 0, 0, (int)nowTime));
            }

        }

        cnt = string.Format(StringTable.GetStringTable(StringTable.TableData.DungeonTryCount), m_TryNum);

        // Only the Hours component is printed; any whole days in the span are not shown.
        time = string.Format(StringTable.GetStringTable(StringTable.TableData.DungeonTryTime) + "[FFFFFF]",
            "[FF0000]" + span.Hours, span.Minutes, span.Seconds);

        if (m_TryNum < MaxDP && !m_UpdateInfoNow)
        {
            // The 0.5 s guard stops a new request right after a sync, while the same boundary
            // value is still showing.
            if (nowTime >= 0.5f)
            {
                // A resync happens when the remaining total seconds fall on a multiple of 30 (for
                // example 90) or reach zero.
                if (span.TotalSeconds % SYNC_TIME == 0 || span.TotalSeconds <= 0)
                {
                    StartCoroutine(GetNowTryState());
                }
            }
        }
    }

    /// <summary>
    /// Opens the dungeon select menu with the same NPC, then destroys every window and the manager.
    /// </summary>
    public void BackDungeonSelect()
    {
        GameObject go = CommonApiBase.CreateUi(GameConstants.UI_ROOT_PATH, "ui/RundomDungeon/DungeonSelectMenu");
        DungeonSelectMenu dungeonSelectMenu = go.GetComponent<DungeonSelectMenu>();
        dungeonSelectMenu.npcElement = npcElement;
        Destroy(m_MainMenu.gameObject);
        Destroy(m_DetailMenu.gameObject);
        Destroy(m_RecruitMenu.gameObject);
        Destroy(m_TryFailMenu.gameObject);
        Destroy(m_RepairItemSelect.gameObject);
        inst = null;
        Destroy(gameObject);
    }

    /// <summary>
    /// The answer comes back through res. It reads BagItemList, so UpdateBagItem should have
    /// finished first.
    /// </summary>
    public IEnumerator CheckHaveKeyItem(Action<bool> res, EvolutionDungeonElement dungeonInfo, bool isRecruit)
    {
        //  以下の場合は挑戦時に鍵アイテムが不要
        //  ・キーアイテムがない
        //  ・挑戦時にキーアイテムを使用しない　かつ　募集時（キーアイテムの有無確認が不必要なため）

        if (dungeonInfo.key_item_no == 0 || (dungeonInfo.consumeType == EvolutionDungeonElement.ConsumeType.UserChallenge && isRecruit))
        {
            res(true);
            yield break;
        }

        ItemElement ele = GlobalResources.instance.itemData.find(dungeonInfo.key_item_no);

        bool isHaveKeyItem = false;
        List<InventoryListResponsePacket.Bag> itemList = EvolutionDungeonMenuManager.Instance.BagItemList;
        for (int i = 0; i < itemList.Count; i++)
        {
            if (itemList[i].itemNo == dungeonInfo.key_item_no)
            {
                isHaveKeyItem = true;
                break;
            }
        }

        // Without the key item, an OK dialog explains what is needed and the answer is false once
        // it closes.
        if (!isHaveKeyItem)
        {
            OkWindowExec okw = OkWindowExec.Create((arg1) => { }, StringTable.GetStringTable(StringTable.TableData.DungeonSelect_No_Item), string.Format(StringTable.GetStringTable(StringTable.TableData.Dungeon_Suru_Need_Item_Text), ele.jpName));
            while (okw != null)
            {
                yield return null;
            }
            res(false);
            yield break;
        }

        bool isReturn = false;
        // With the key item, the player confirms its use; declining gives false.
        YesNoExec ynw = YesNoExec.Create((arg1) => { isReturn = arg1; }, StringTable.GetStringTable(StringTable.TableData.DungeonSelect_Message_Title), string.Format(StringTable.GetStringTable(StringTable.TableData.Dungeon_Kagi_Use_Text), ele.jpName));

        while (ynw != null)
        {
            yield return null;
        }

        if (!isReturn)
        {
            res(false);
            yield break;
        }

        res(true);
        yield break;
    }

    /// <summary>
    /// Returns true if any bag entry's item number matches a repair item ID from the constant
    /// table.
    /// </summary>
    public bool IsHaveRepairItem()
    {
        //インベントリに回復アイテムがあるか
        List<int> repairIDList = new List<int>();
        List<ConstElement> constList = GlobalResources.instance.constData.FindList(GameConstants.DUNGEON_POINT_REPAIR_ITEM);
        if (constList != null)
        {
            for (int a = 0; a < constList.Count; a++)
            {
                // Entries whose first value is null are skipped; a non-numeric value makes
                // int.Parse throw.
                if (constList[a].value[0] != null)
                {
                    repairIDList.Add(int.Parse(constList[a].value[0]));
                }
            }
        }

        foreach (InventoryListResponsePacket.Bag inv in BagItemList)
        {
            foreach (int i in repairIDList)
            {
                if (i == inv.itemNo)
                {
                    return true;
                }
            }
        }

        return false;

    }

    public IEnumerator GetNowTime()
    {
        yield return CommonApi.GetServerTime((arg1) =>
        {
            // The raw server reply is converted by OfficialPvMenuManager.GetServerTime before
            // being stored for IsTryDungeon.
            DateTime now = OfficialPvMenuManager.GetServerTime(arg1);
            m_NowTime = now;
        });
    }

    public IEnumerator GetClearDungeonList()
    {
        yield return CommonApi.DungeonGetClearListStart((arg1) =>
        {
            // Entries are appended without clearing, so calling this again repeats earlier
            // entries.
            foreach (var info in arg1)
            {
                m_ClearDungeonInfoList.Add(info);
            }
        });
    }
}
