/*
 * Shows a guild window where the player picks item amounts to hand over, either toward a guardian
 * facility's experience or to a guardian, with the mode chosen by whichever static Create overload
 * built it. Start, a coroutine, fetches the bag, the equipped list and the garage from the server.
 * It totals each wanted item's usable count and builds one GuildGuardianDeliverBar per wanted
 * item. Clicks and the back key do nothing until m_IsClickDisable is cleared at the end of Start.
 * After that, OK sends the bars' amounts through ClickOKFacilities or ClickOKEmploy and shows the
 * result, and SetFocus wires cursor movement between the bar arrows and the two buttons.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class GuildGuardianDeliverWindow : UiPanelControl
{
    // ----------------------------------------
    // Unity spector settings.

    [SerializeField]
    private UILabel m_TitleLabel;
    [SerializeField]
    private UILabel m_DescLabel;
    [SerializeField]
    private UILabel m_CloseButtonLabel;
    [SerializeField]
    private UILabel m_OKButtonLabel;
    [SerializeField]
    private GameObject m_Employ;
    [SerializeField]
    private UILabel m_EmployLabel;
    [SerializeField]
    private GameObject m_Facilities;
    [SerializeField]
    private UILabel m_FacilitiesLabel;
    [SerializeField]
    private UILabel m_FacilitiesExpLabel;
    [SerializeField]
    private UILabel m_FacilitiesExpNumLabel;
    [SerializeField]
    private ScrollBarPanel m_BarScrollPanel;

    /// <summary>
    /// Per-item tally built in Start. amount_have sums unlocked stacks from bag and garage,
    /// skipping equipped bag items. amount_max and amount_delive are only filled in guardian mode,
    /// from the guardian's requirement and the server's already-delivered record, so the bar's
    /// starting amount can be capped.
    /// </summary>
    public class ItemInfo
    {
        public int item_no;
        public int amount_delive;
        public int amount_max;

        public int amount_have;

        public ItemInfo()
        {
            item_no = 0;
            amount_delive = 0;
            amount_max = 0;
            amount_have = 0;
        }
    }

    /// <summary>
    /// Filled by the scroll panel's callback in Start and read by Update, the OK handlers and the
    /// focus setup; Start only creates bars while this list is still empty.
    /// </summary>
    List<GuildGuardianDeliverBar> m_BarList;
    /// <summary>
    /// Set in Awake, cleared once Start has finished loading, and set again for the length of a
    /// click task; while true, OnBackKey and OnChildClick return at once.
    /// </summary>
    bool m_IsClickDisable;
    /// <summary>
    /// True for facility experience mode, false for guardian mode; Start, Update and OnClickTask
    /// each branch on it.
    /// </summary>
    bool m_IsFacilities;

    GuildGuardianElement m_GuardianElem;
    /// <summary>
    /// Server delivery records kept only when their guardian matches m_GuardianElem.id.
    /// </summary>
    List<GuardianDeliveData> m_DeliveDataList;

    GuildGuardianFacilityElement m_FacilitiesElem;
    /// <summary>
    /// Facility experience passed to Create; Update adds the bars' experience to it to work out
    /// what is still needed.
    /// </summary>
    long m_FacilitiesExpLong;
    /// <summary>
    /// Recomputed every frame by Update and also read by ClickOKFacilities to decide whether to add
    /// the level-up line.
    /// </summary>
    int m_FacilitiesAddExp;
    /// <summary>
    /// Experience table entries for the facility's type; empty in guardian mode, which keeps Update
    /// from running its facility branch.
    /// </summary>
    List<GuildGuardianFacilityExpElement> m_FacilityExpList;

    UIFocusableComponent m_FocusCom;

    /// <summary>
    /// Facility mode: the fields are set right after the prefab is created, so Start already sees
    /// them on its first run.
    /// </summary>
    public static GuildGuardianDeliverWindow Create(GuildGuardianFacilityElement facilitiesElem, long facilitiesExp)
    {
        GameObject obj = CommonApiBase.CreateUi(GameConstants.UI_ROOT_PATH, "ui/GuildWindow/GuildGuardianDeliverWindow");
        GuildGuardianDeliverWindow deliverWnd = obj.GetComponent<GuildGuardianDeliverWindow>();
        deliverWnd.m_FacilitiesElem = facilitiesElem;
        deliverWnd.m_FacilitiesExpLong = facilitiesExp;
        deliverWnd.m_IsFacilities = true;
        return deliverWnd;
    }

    /// <summary>
    /// Guardian mode; if guardianElem is null, Start skips both branches and creates no bars.
    /// </summary>
    public static GuildGuardianDeliverWindow Create(GuildGuardianElement guardianElem)
    {
        GameObject obj = CommonApiBase.CreateUi(GameConstants.UI_ROOT_PATH, "ui/GuildWindow/GuildGuardianDeliverWindow");
        GuildGuardianDeliverWindow deliverWnd = obj.GetComponent<GuildGuardianDeliverWindow>();
        deliverWnd.m_GuardianElem = guardianElem;
        deliverWnd.m_IsFacilities = false;
        return deliverWnd;
    }
    
    /// <summary>
    /// The lists are created here so Update and Start never touch a null list, and all fixed label
    /// texts come from the string table.
    /// </summary>
    protected override void Awake()
    {
        base.Awake();
        m_BarList = new List<GuildGuardianDeliverBar>();
        m_DeliveDataList = new List<GuardianDeliveData>();
        m_FacilityExpList = new List<GuildGuardianFacilityExpElement>();
        m_TitleLabel.text = StringTable.GetStringTable((StringTable.TableData)4344);
        m_DescLabel.text = StringTable.GetStringTable((StringTable.TableData)4345);
        m_OKButtonLabel.text = StringTable.GetStringTable((StringTable.TableData)4348);
        m_CloseButtonLabel.text = StringTable.GetStringTable((StringTable.TableData)2);
        m_EmployLabel.text = StringTable.GetStringTable((StringTable.TableData)4347);
        m_FacilitiesLabel.text = StringTable.GetStringTable((StringTable.TableData)4347);
        m_FacilitiesExpLabel.text = StringTable.GetStringTable((StringTable.TableData)4346);
        // Keeps clicks off until Start has loaded the data and created the bars.
        m_IsClickDisable = true;
    }

    void Delete()
    {
        Destroy(gameObject);
    }

    IEnumerator Start()
    {
        // Only one of the two info panels is shown; the experience number label stays blank until
        // Update writes it.
        if (m_IsFacilities)
        {
            m_Employ.SetActive(false);
            m_Facilities.SetActive(true);
            m_FacilitiesExpNumLabel.text = string.Empty;
        }
        else
        {
            m_Employ.SetActive(true);
            m_Facilities.SetActive(false);
        }

        // The connect dialog covers three requests that run one after another, since each yield
        // waits for the previous request to finish.
        CommonUtilBase.CreateConnectDialog();

        InventoryListResponsePacket inventoryPacket = null;
        yield return CommonApi.GetInventoryItemListStart((InventoryListResponsePacket obj) =>
        {
            inventoryPacket = obj;
        });

        EquipListResponsePacket equipListPacket = null;
        yield return NetManager.inst.ExchangePacket<EquipListResponsePacket>((EquipListResponsePacket obj) =>
        {
            equipListPacket = obj;
        }, new EquipListRequestPacket());

        // Starts as an empty array so the garage loops run zero times if the callback never
        // assigns it.
        InventoryListResponsePacket.Bag[] garageItems = new InventoryListResponsePacket.Bag[0];
        yield return CommonApi.ListupGarageStart((InventoryListResponsePacket.Bag[] obj, int cap) =>
        {
            garageItems = obj;
        });

        CommonUtilBase.DeleteConnectDialog();

        if (m_IsFacilities)
        {
            m_FacilityExpList = GlobalResources.instance.guildGuardianFacilityExpData.find(m_FacilitiesElem.type);
            List<ItemInfo> itemDeliveList = new List<ItemInfo>();
            foreach (GuildGuardianFacilityExpElement expElem in m_FacilityExpList)
            {
                // Entries with item_no 0 name no item and get no bar.
                if (expElem.item_no != 0)
                {
                    ItemInfo addInfo = new ItemInfo();
                    addInfo.item_no = expElem.item_no;
                    addInfo.amount_delive = 0;
                    itemDeliveList.Add(addInfo);
                }
            }

            // Only unlocked bag stacks whose unique number is not in the equipped list count.
            // Example: an unlocked, unequipped bag stack of item 5 with count 3, plus an unlocked
            // garage stack of item 5 with count 2, gives amount_have 5.
            for (int inv_idx = 0; inv_idx < inventoryPacket.inBagItemCount; inv_idx++)
            {
                if (inventoryPacket.inBag[inv_idx].locked)
                {
                    continue;
                }

                bool bEquip = false;
                for (int equip_idx = 0; equip_idx < equipListPacket.inEquipItemList.Length; equip_idx++)
                {
                    if (equipListPacket.inEquipItemList[equip_idx] == inventoryPacket.inBag[inv_idx].itemUniqueNo)
                    {
                        bEquip = true;
                        break;
                    }
                }
                if (bEquip)
                {
                    continue;
                }

                // The break adds the count to the first matching entry only, so a duplicated
                // item_no in the table leaves later duplicates at zero.
                foreach (ItemInfo info in itemDeliveList)
                {
                    if (info.item_no == inventoryPacket.inBag[inv_idx].itemNo)
                    {
                        info.amount_have += inventoryPacket.inBag[inv_idx].itemCount;
                        break;
                    }
                }
            }

            // Garage stacks are skipped only when locked; no equipment check is made for them.
            for (int garage_idx = 0; garage_idx < garageItems.Length; garage_idx++)
            {
                if (garageItems[garage_idx].locked)
                {
                    continue;
                }
                foreach (ItemInfo info in itemDeliveList)
                {
                    if (info.item_no == garageItems[garage_idx].itemNo)
                    {
                        info.amount_have += garageItems[garage_idx].itemCount;
                        break;
                    }
                }
            }

            if (m_BarList.Count == 0)
            {
                // One bar per collected item. In facility mode each bar starts at everything the
                // player holds of that item, and the second callback hands back the created bars.
                m_BarScrollPanel.CreateAndSetBar<GuildGuardianDeliverBar>((GuildGuardianDeliverBar bar, int idx) =>
                {
                    bar.gameObject.name = "Bar";
                    int deliveAmount = itemDeliveList[idx].amount_have;
                    bar.SetParameter(itemDeliveList[idx].item_no, deliveAmount);
                }, (List<GuildGuardianDeliverBar> list) =>
                {
                    m_BarList = list;
                }, itemDeliveList.Count, GuildGuardianDeliverBar.ResPath, this);
            }
        }
        else if (m_GuardianElem != null)
        {
            // A second request fetches every delivery record, which is then filtered to this
            // guardian.
            CommonUtilBase.CreateConnectDialog();

            m_DeliveDataList.Clear();
            yield return CommonApi.GuildGuardianGetDelive((GuardianDeliveData[] data) =>
            {
                for (int data_idx = 0; data_idx < data.Length; data_idx++)
                {
                    if (data[data_idx].guardian == m_GuardianElem.id)
                    {
                        m_DeliveDataList.Add(data[data_idx]);
                    }
                }
            });

            CommonUtilBase.DeleteConnectDialog();

            List<ItemInfo> itemDeliveList = new List<ItemInfo>();

            // For each required item, amount_max is the required amount and amount_delive is the
            // amount from the first matching record, or 0 when none matches.
            for (int item_idx = 0; item_idx < m_GuardianElem.items.Length; item_idx++)
            {
                if (m_GuardianElem.items[item_idx].no != 0)
                {
                    ItemInfo addInfo = new ItemInfo();
                    addInfo.item_no = m_GuardianElem.items[item_idx].no;
                    addInfo.amount_max = m_GuardianElem.items[item_idx].amount;
                    foreach (GuardianDeliveData data in m_DeliveDataList)
                    {
                        if (data.item_no == m_GuardianElem.items[item_idx].no)
                        {
                            addInfo.amount_delive = data.amout;
                            break;
                        }
                    }
                    itemDeliveList.Add(addInfo);
                }
            }

            for (int inv_idx = 0; inv_idx < inventoryPacket.inBagItemCount; inv_idx++)
            {
                if (inventoryPacket.inBag[inv_idx].locked)
                {
                    continue;
                }

                bool bEquip = false;
                for (int equip_idx = 0; equip_idx < equipListPacket.inEquipItemList.Length; equip_idx++)
                {
                    if (equipListPacket.inEquipItemList[equip_idx] == inventoryPacket.inBag[inv_idx].itemUniqueNo)
                    {
                        bEquip = true;
                        break;
                    }
                }
                if (bEquip)
                {
                    continue;
                }

                foreach (ItemInfo info in itemDeliveList)
                {
                    if (info.item_no == inventoryPacket.inBag[inv_idx].itemNo)
                    {
                        info.amount_have += inventoryPacket.inBag[inv_idx].itemCount;
                        break;
                    }
                }
            }

            for (int garage_idx = 0; garage_idx < garageItems.Length; garage_idx++)
            {
                if (garageItems[garage_idx].locked)
                {
                    continue;
                }
                foreach (ItemInfo info in itemDeliveList)
                {
                    if (info.item_no == garageItems[garage_idx].itemNo)
                    {
                        info.amount_have += garageItems[garage_idx].itemCount;
                        break;
                    }
                }
            }

            if (m_BarList.Count == 0)
            {
                m_BarScrollPanel.CreateAndSetBar<GuildGuardianDeliverBar>((GuildGuardianDeliverBar bar, int idx) =>
                {
                    bar.gameObject.name = "Bar";
                    // The start value is the smaller of what is held and what is still missing.
                    // Example: max 10 and delivered 4 leave 6, so holding 20 starts at 6 and
                    // holding 3 starts at 3.
                    int deliveAmount = Mathf.Min(itemDeliveList[idx].amount_have, itemDeliveList[idx].amount_max - itemDeliveList[idx].amount_delive);
                    bar.SetParameter(itemDeliveList[idx].item_no, deliveAmount);
                }, (List<GuildGuardianDeliverBar> list) =>
                {
                    m_BarList = list;
                }, itemDeliveList.Count, GuildGuardianDeliverBar.ResPath, this);
            }
        }

        // Set Button Component.
        m_OKButtonLabel.transform.parent.gameObject.AddComponent<UiComponentControl>().panelControll = this;
        // Both buttons are the labels' parent objects; each gets a UiComponentControl whose
        // panelControll is this window, and OnClickTask tells them apart by the object names
        // CloseButton and OKButton.
        m_CloseButtonLabel.transform.parent.gameObject.AddComponent<UiComponentControl>().panelControll = this;

        // Unlocked only now, because the OK handlers and SetFocus read m_BarList, which is filled
        // above.
        m_IsClickDisable = false;

        // SetFocus selects the first bar's up arrow, so it has to run after the bars exist.
        SetFocus();

        yield break;
    }

    /// <summary>
    /// Closes the window unless loading or a click task is still in progress.
    /// </summary>
    public override void OnBackKey()
    {
        if (m_IsClickDisable)
        {
            return;
        }
        Delete();
    }

    public override void OnChildClick(GameObject component)
    {
        if (m_IsClickDisable)
        {
            return;
        }
        // The coroutine runs on CommonUtilBase rather than on this component, because the OK case
        // deactivates this gameObject, and Unity stops coroutines hosted on an inactive object.
        CommonUtilBase.StartCoroutine(OnClickTask(component));
    }

    IEnumerator OnClickTask(GameObject component)
    {
        // Locks further clicks while this task runs; names other than the two buttons fall through
        // and unlock again.
        m_IsClickDisable = true;

        switch (component.name)
        {
            // 閉じる.
            case "CloseButton":
                {
                    Delete();
                    yield break;
                }
            // 届ける.
            case "OKButton":
                {
                    // The window is hidden while the request and the result message box run, then
                    // reshown just before it is destroyed.
                    gameObject.SetActive(false);

                    if (m_IsFacilities)
                    {
                        yield return CommonUtilBase.StartCoroutine(ClickOKFacilities());
                    }
                    else
                    {
                        yield return CommonUtilBase.StartCoroutine(ClickOKEmploy());
                    }

                    gameObject.SetActive(true);

                    Delete();
                    yield break;
                }
        }

        m_IsClickDisable = false;

        yield break;
    }

    /// <summary>
    /// Every frame in facility mode, sums each bar's amount times the item's experience for the
    /// facility type and shows the added and remaining experience. Example: exp_long 1000, current
    /// 700, and two items at 50 each add 100 and leave 200; adding 400 would clamp the remainder to
    /// 0.
    /// </summary>
    void Update()
    {
        if (m_IsFacilities && m_BarList != null && m_FacilityExpList.Count > 0)
        {
            m_FacilitiesAddExp = 0;
            foreach (GuildGuardianDeliverBar bar in m_BarList)
            {
                // The first table entry with the bar's item number supplies the experience; bars
                // with no matching entry add nothing.
                foreach (GuildGuardianFacilityExpElement elem in m_FacilityExpList)
                {
                    if (bar.ItemNo == elem.item_no)
                    {
                        m_FacilitiesAddExp += elem.GetExp(m_FacilitiesElem.type) * bar.ItemAmount;
                        break;
                    }
                }
            }

            long needLong = m_FacilitiesElem.exp_long - (m_FacilitiesExpLong + m_FacilitiesAddExp);
            if (needLong < 0)
            {
                needLong = 0;
            }

            string strNeed = string.Format(StringTable.GetStringTable((StringTable.TableData)4386), needLong);
            m_FacilitiesExpNumLabel.text = m_FacilitiesAddExp.ToString() + "Exp\n" + strNeed + "Exp";
        }
    }

    /// <summary>
    /// Gathers every bar with a positive amount into three parallel arrays, with the facility type
    /// repeated for each item, and sends them in a single request.
    /// </summary>
    IEnumerator ClickOKFacilities()
    {
        List<int> itemNos = new List<int>();
        List<int> amounts = new List<int>();
        List<int> types = new List<int>();

        string msg = string.Empty;
        string title = string.Empty;
        foreach (GuildGuardianDeliverBar bar in m_BarList)
        {
            if (bar.ItemAmount <= 0)
            {
                continue;
            }
            itemNos.Add(bar.ItemNo);
            amounts.Add(bar.ItemAmount);
            types.Add(m_FacilitiesElem.type);
        }

        // With nothing picked, no request is sent, and the message box gets an empty title.
        if (itemNos.Count <= 0)
        {
            msg = StringTable.GetStringTable((StringTable.TableData)4358);
        }
        else
        {
            CommonUtilBase.CreateConnectDialog();

            // Preset to a failure code so that a callback that never fires is shown as an error.
            ServerApiResult result = ServerApiResult.NET_ERR_USER_INCORRECT;
            yield return CommonApi.GuildGuardianFacilityUp((ServerApiResult res) =>
            {
                result = res;
            }, itemNos.ToArray(), amounts.ToArray(), types.ToArray());

            CommonUtilBase.DeleteConnectDialog();

            // The append-limit result counts as success with an extra line. The level-up line uses
            // the total Update last computed: current plus added experience reaching exp_long.
            if (result == ServerApiResult.GAMEAPIRESULT_OK || result == ServerApiResult.GA_GUILD_GUARDIAN_APPEND_LIMIT)
            {
                msg = string.Format(StringTable.GetStringTable((StringTable.TableData)4356), m_FacilitiesElem.name);
                if (m_FacilitiesExpLong + m_FacilitiesAddExp >= m_FacilitiesElem.exp_long)
                {
                    string lv_msg = StringTable.GetStringTable((StringTable.TableData)4357);
                    msg += "\n" + lv_msg;
                }
                if (result == ServerApiResult.GA_GUILD_GUARDIAN_APPEND_LIMIT)
                {
                    string limit = StringTable.GetStringTable((StringTable.TableData)4385);
                    msg += "\n" + limit;
                }
                title = StringTable.GetStringTable((StringTable.TableData)4355);
            }
            else
            {
                // Any other result gets the generic system text and no title.
                msg = StringTable.SystemUI1;
            }
        }

        // Waits for the message box before returning, so OnClickTask destroys the window only
        // after the box has finished.
        yield return CommonApiBase.MessageBoxStart(() =>
        {
        }, title, msg, true);

        yield break;
    }

    /// <summary>
    /// Sends one request per bar with a positive amount, strictly one after another, and reports
    /// success if at least one of them succeeded.
    /// </summary>
    IEnumerator ClickOKEmploy()
    {
        string msg = string.Empty;
        bool isSetItem = false;
        // Checks up front whether any bar has an amount, so no connect dialog or request happens
        // when nothing is picked.
        foreach (GuildGuardianDeliverBar bar in m_BarList)
        {
            if (bar.ItemAmount > 0)
            {
                // 届けられるアイテムあり.
                isSetItem = true;
                break;
            }
        }

        if (!isSetItem)
        {
            msg = StringTable.GetStringTable((StringTable.TableData)4358);
        }
        else
        {
            CommonUtilBase.CreateConnectDialog();

            bool isSuccess = false;         // 送信した届けられたアイテムが1つ以上ある.
            // Set when any reply is the append-limit result, so the limit line is added once
            // however many items hit it.
            bool isLimit = false;

            foreach (GuildGuardianDeliverBar deliveBar in m_BarList)
            {
                if (deliveBar.ItemAmount <= 0)
                {
                    continue;
                }

                ServerApiResult result = ServerApiResult.NET_ERR_USER_INCORRECT;    // ダミー.
                yield return CommonApi.GuildGuardianDelive((ServerApiResult res) =>
                {
                    result = res;
                }, deliveBar.ItemNo, deliveBar.ItemAmount, m_GuardianElem.id);

                // A failed item neither stops the loop nor resets isSuccess set by an earlier
                // item.
                if (result == ServerApiResult.GAMEAPIRESULT_OK || result == ServerApiResult.GA_GUILD_GUARDIAN_APPEND_LIMIT)
                {
                    // 一つでも成功すればOK.
                    isSuccess = true;
                    if (result == ServerApiResult.GA_GUILD_GUARDIAN_APPEND_LIMIT)
                    {
                        isLimit = true;
                    }
                }
            }

            CommonUtilBase.DeleteConnectDialog();

            if (isSuccess)
            {
                // リリース状態に関わらず名前は名前.
                string name = m_GuardianElem.name;

                // リリースしていないモンスターは名前を空として取ってくるので、モンスターデータから名前を持ってくる.
                if (!m_GuardianElem.rare)
                {
                    // The monster is looked up by mob_no; if no entry is found, the element's own
                    // name is kept.
                    Monster mon = GlobalResources.instance.monsterData.find(m_GuardianElem.mob_no);
                    if (mon != null)
                    {
                        name = mon.monster_jname;
                    }
                }
                msg = string.Format(StringTable.GetStringTable((StringTable.TableData)4356), name);
                if (isLimit)
                {
                    string limit = StringTable.GetStringTable((StringTable.TableData)4385);
                    msg += "\n" + limit;
                }
            }
            else
            {
                msg = StringTable.SystemUI1;
            }
        }

        // Unlike the facility path, this message box has no title argument.
        yield return CommonApiBase.MessageBoxStart(msg, true);

        yield break;
    }

    // ------------------------------------------------------------
    // フォーカス.
    void SetFocus()
    {
        // The focusable objects are each bar's two arrows followed by OK and Close. Cancel moves
        // the cursor to Close rather than closing the window, and the first bar's up arrow is
        // selected at the end.
        m_FocusCom = UIFocusableComponent.CreateAndSetFocus(GetFocusObjList().ToArray(), UIFocusableComponent.OperationMode.Cursor, this.gameObject);
        m_FocusCom.onCancelKeyAction = () =>
        {
            // Canceで閉じるボタンへ移動.
            m_FocusCom.SelectObject(m_CloseButtonLabel.transform.parent.gameObject, false);
        };
        m_FocusCom.enableDisabledColMove = true;
        m_FocusCom.SetScrollBarSeachNum = 3;

        SetFocusLink();

        m_FocusCom.SelectObject(m_BarList[0].GetUpArrow, false);
    }
    /// <summary>
    /// Order: up and down arrow of bar 0, then of bar 1, and so on, then OK, then Close.
    /// </summary>
    List<GameObject> GetFocusObjList()
    {
        List<GameObject> objList = new List<GameObject>();
        for(int idx = 0; idx < m_BarList.Count; ++idx)
        {
            objList.Add(m_BarList[idx].GetUpArrow);
            objList.Add(m_BarList[idx].GetDownArrow);
        }
        objList.Add(m_OKButtonLabel.transform.parent.gameObject);
        objList.Add(m_CloseButtonLabel.transform.parent.gameObject);
        return objList;
    }
    /// <summary>
    /// Each link gives an object, the objects before and after it in its column, and twice the
    /// other object of its row. Up arrows form one column closed by Close, and down arrows another
    /// closed by OK. Example with three bars: Close, bar 0, bar 1, bar 2, then back to Close.
    /// </summary>
    void SetFocusLink()
    {
        GameObject okObj = m_OKButtonLabel.transform.parent.gameObject;
        GameObject closeObj = m_CloseButtonLabel.transform.parent.gameObject;
        int lastIdx = m_BarList.Count - 1;
        // The first and last bars need their own links because their outer neighbours are the
        // buttons rather than another bar.
        if (m_BarList.Count > 1)
        {
            m_FocusCom.AddItemLinkElem(new UIFocusableItemLinkElem(m_BarList[0].GetUpArrow, closeObj, m_BarList[1].GetUpArrow, m_BarList[0].GetDownArrow, m_BarList[0].GetDownArrow));
            m_FocusCom.AddItemLinkElem(new UIFocusableItemLinkElem(m_BarList[0].GetDownArrow, okObj, m_BarList[1].GetDownArrow, m_BarList[0].GetUpArrow, m_BarList[0].GetUpArrow));
            for (int i = 1; i < m_BarList.Count - 1; ++i)
            {
                m_FocusCom.AddItemLinkElem(new UIFocusableItemLinkElem(m_BarList[i].GetUpArrow, m_BarList[i - 1].GetUpArrow, m_BarList[i + 1].GetUpArrow, m_BarList[i].GetDownArrow, m_BarList[i].GetDownArrow));
                m_FocusCom.AddItemLinkElem(new UIFocusableItemLinkElem(m_BarList[i].GetDownArrow, m_BarList[i - 1].GetDownArrow, m_BarList[i + 1].GetDownArrow, m_BarList[i].GetUpArrow, m_BarList[i].GetUpArrow));
            }
            m_FocusCom.AddItemLinkElem(new UIFocusableItemLinkElem(m_BarList[lastIdx].GetUpArrow, m_BarList[lastIdx - 1].GetUpArrow, closeObj, m_BarList[lastIdx].GetDownArrow, m_BarList[lastIdx].GetDownArrow));
            m_FocusCom.AddItemLinkElem(new UIFocusableItemLinkElem(m_BarList[lastIdx].GetDownArrow, m_BarList[lastIdx - 1].GetDownArrow, okObj, m_BarList[lastIdx].GetUpArrow, m_BarList[lastIdx].GetUpArrow));
        }
        else
        {
            // With one bar, both column neighbours of the up arrow are Close, and both column
            // neighbours of the down arrow are OK.
            m_FocusCom.AddItemLinkElem(new UIFocusableItemLinkElem(m_BarList[lastIdx].GetUpArrow, closeObj, closeObj, m_BarList[lastIdx].GetDownArrow, m_BarList[lastIdx].GetDownArrow));
            m_FocusCom.AddItemLinkElem(new UIFocusableItemLinkElem(m_BarList[lastIdx].GetDownArrow, okObj, okObj, m_BarList[lastIdx].GetUpArrow, m_BarList[lastIdx].GetUpArrow));
        }
        // Close sits between the last and first up arrows and OK between the last and first down
        // arrows, and each button's sideways neighbour is the other button.
        m_FocusCom.AddItemLinkElem(new UIFocusableItemLinkElem(closeObj, m_BarList[lastIdx].GetUpArrow, m_BarList[0].GetUpArrow, okObj, okObj));
        m_FocusCom.AddItemLinkElem(new UIFocusableItemLinkElem(okObj, m_BarList[lastIdx].GetDownArrow, m_BarList[0].GetDownArrow, closeObj, closeObj));
    }
}
