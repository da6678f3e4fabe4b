/*
 * Pairs the player's own trade listing (applyingTradeInfo) with another listing
 * (requestTradeInfo), and lets the player execute the trade, cancel their listing or leave. Create
 * instantiates the prefab and Init stores both TradeDisplayInfo records, opens a
 * TradePartnerContentWindow for the other side, fills the labels and starts InfoUpdate to fill the
 * item bars. Clicks go through OnChildClick into OnClickTask: Enter confirms, calls
 * TradeExchangeStart and then CompleteExec; Interruption runs InterruptionCoroutine and then
 * InterruptionExec; Back closes. Every closing path invokes the stored result callback and
 * destroys both this window and partnerContent, so the two objects are hidden, shown and removed
 * together.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class TradeEstablishedWindow : UiPanelControl
{
    [SerializeField]
    private UILabel TitleLabel;
    [SerializeField]
    private UILabel EnterButtonLabel;
    [SerializeField]
    private UILabel InterruptionButtonLabel;
    [SerializeField]
    private UILabel BackButtonLabel;
    [SerializeField]
    private UILabel ItemTextLabel;
    [SerializeField]
    private UILabel SumTextLabel;
    [SerializeField]
    private UILabel AddressLabel;
    [SerializeField]
    private UILabel SumLabel;
    /// <summary>
    /// One bar per slot of the player's own offer; a bar's position in this array is its slot index
    /// into applyingTradeInfo.itemS, and TradeItemBar.Index hands it back to SelectExec.
    /// </summary>
    [SerializeField]
    private TradeItemBar[] selectItemBar;

    private TradePartnerContentWindow partnerContent;
    /// <summary>
    /// The player's own listing: its items and money fill the bars and the sum label, and its
    /// display_no and exchange_display_no are sent on completion or cancellation. After a
    /// successful exchange it is replaced with data fetched from the server.
    /// </summary>
    private TradeListResponse.TradeDisplayInfo applyingTradeInfo;
    /// <summary>
    /// The paired listing: its display_no goes to TradeExchangeStart, and its items and money make
    /// up the text shown on completion.
    /// </summary>
    private TradeListResponse.TradeDisplayInfo requestTradeInfo;
    /// <summary>
    /// Must match the name of SelectExec, because TradeItemBar.OnClick calls the method by name
    /// with SendMessage; renaming the method without changing this string leaves bar clicks
    /// unanswered.
    /// </summary>
    private readonly string SELECT_METHOD_NAME = "SelectExec";
    private readonly Color32 OFF_BUTTON_COLOR = new Color32(121, 121, 121, 255);

    private UIFocusableComponent m_FocusCom;
    /// <summary>
    /// Receives NO when the player backs out, and YES on each path that ends after a server
    /// request, error paths included.
    /// </summary>
    private Action<GameConstants.WindowResult> result;

    /// <summary>
    /// Loads the prefab under the UI root and initialises it; the caller gets the window back but
    /// learns the outcome only through res.
    /// </summary>
    public static TradeEstablishedWindow Create(Action<GameConstants.WindowResult> res, TradeListResponse.TradeDisplayInfo info, TradeListResponse.TradeDisplayInfo req_info, string partnerName, int partnerPlayerNo)
    {
        var ui = CommonApiBase.CreateUi(GameConstants.UI_ROOT_PATH, "ui/TradeWindow/TradeEstablishedWindow").GetComponent<TradeEstablishedWindow>();

        ui.Init(res, info, req_info, partnerName, partnerPlayerNo);

        return ui;
    }

    private void Init(Action<GameConstants.WindowResult> res, TradeListResponse.TradeDisplayInfo sent_info, TradeListResponse.TradeDisplayInfo req_info, string partnerName, int partnerPlayerNo)
    {
        result = res;
        applyingTradeInfo = sent_info;
        requestTradeInfo = req_info;

        // The partner window is created first so that it already exists when SetFocus, at the end
        // of Init, collects its focus objects through GetFocusObjList.
        partnerContent = TradePartnerContentWindow.Create(requestTradeInfo, StringTable.GetStringTable(StringTable.TableData.TRADE_RECEIVE_CONTENT_MES_NOITEM), partnerName, partnerPlayerNo, this.gameObject);

        TitleLabel.text = StringTable.GetStringTable(StringTable.TableData.TRADE_TITLE_TRADECONCLUSION); 
        EnterButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.TRADE_APPLY_BUTTON_EXECUTION);
        InterruptionButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.TRADE_APPLY_BUTTON_INTERRUPTION);
		BackButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.TRADE_APPLY_BUTTON_BACK);
        ItemTextLabel.text = StringTable.GetStringTable(StringTable.TableData.TRADE_MY_CONTENT_TITLE_ITEMLIST);
        SumTextLabel.text = StringTable.GetStringTable(StringTable.TableData.TRADE_MY_CONTENT_TITLE_SUM_PRICE);
        // The bars are filled in a coroutine because weapon items need a server lookup first; the
        // labels set above appear at once while the bars fill in.
        StartCoroutine(InfoUpdate());

        SetFocus();
    }

    private IEnumerator InfoUpdate()
    {
        AddressLabel.text = PlayerController.inst.fieldPlayer.playerName;
        // Shows the net amount: for money 10000 and commission_amount 500, the value 9500 is
        // formatted and followed by "G".
        SumLabel.text = CommonUtil.GetTextOfMoneyAmount(applyingTradeInfo.money - applyingTradeInfo.commission_amount, true) + "G";

        MinimumItemInfo[] itemInfos = applyingTradeInfo.itemS;
        // A bar gets an item only if its slot exists in itemS, has a positive item number and
        // amount, and the item is found in itemData; every other bar is emptied and disabled. With
        // five bars and two listed items, bars 2 to 4 are turned off.
        for (int i = 0; i < selectItemBar.Length; i++)
        {
            if (i < itemInfos.Length && itemInfos[i].item_no > 0 && itemInfos[i].item_amount > 0)
            {
                var ele = GlobalResources.instance.itemData.find(itemInfos[i].item_no);
                if (ele != null)
                {
                    // Bag is a value type (it is used as Bag?), so the weapon lambda below writes
                    // to this captured local, and SetBag sees that write only because it runs
                    // after the yield has finished.
                    var bag = new InventoryListResponsePacket.Bag();
                    bag.itemUniqueNo = itemInfos[i].item_uid;
                    bag.itemNo = itemInfos[i].item_no;
                    bag.itemCount = itemInfos[i].item_amount;
                    bag.locked = false;
                    if (ele.isWeapon)
                    {
                        Action<long, ItemInfoWeaponResponsePacket> action = (uid, res) =>
                        {
                            bag.uneven_reduce = res.weapon_type;
                        };
                        // Waits for the weapon lookup so that bag already holds uneven_reduce when
                        // it is passed to SetBag.
                        yield return CommonUtil.GetWeaponUniqueInfoInAuction(itemInfos[i].item_uid, 0, action);
                    }
                    selectItemBar[i].SetBag(bag, bag.itemCount);
                    // Only filled bars get a receiver; empty bars keep none, and ButtonOffMode
                    // also disables their colliders.
                    selectItemBar[i].SetEventReceiver(this.gameObject, SELECT_METHOD_NAME);
                    // The bar sends Index to SelectExec, so Index must equal i for
                    // selectItemBar[index] to find this bar again.
                    selectItemBar[i].Index = i;
                }
                else
                {
                    selectItemBar[i].SetBag(null, 0);
                    selectItemBar[i].SetLabel(string.Empty, string.Empty);
                    selectItemBar[i].ButtonOffMode(OFF_BUTTON_COLOR);
                }
            }
            else
            {
                selectItemBar[i].SetBag(null, 0);
                selectItemBar[i].SetLabel(string.Empty, string.Empty);
                selectItemBar[i].ButtonOffMode(OFF_BUTTON_COLOR);
            }
        }
    }

    private void SelectExec(int index)
    {
        var bag = selectItemBar[index].Bag;
        // An empty bar has no bag, so its click does nothing.
        if (bag == null)
        {
            return;
        }

        // Both windows are hidden while the detail window is open and shown again from its close
        // callback, so the player comes back to this screen as it was.
        partnerContent.gameObject.SetActive(false);
        this.gameObject.SetActive(false);
        TradeItemDetailWindow.Create((res) =>
        {
            this.gameObject.SetActive(true);
            partnerContent.gameObject.SetActive(true);
            return;
        }, bag.Value);
    }

    /// <summary>
    /// Asks the server to finish the executed trade and deliver its goods; to_garage selects
    /// delivery to the garage, and mess_text and item_text are passed on to the result window. On a
    /// bag-side failure the method calls itself once with to_garage true, so the goods go to the
    /// garage instead.
    /// </summary>
    private IEnumerator CompleteExec(bool to_garage, string mess_text, string item_text)
    {
        // The connecting dialog stays up until one of the branches below removes it; the retry
        // branch starts another attempt without removing it.
        CommonUtilBase.CreateConnectDialog();

        yield return CommonApi.TradeDownloaddStart((s_res) =>
        {
            // On success both windows are hidden behind TradeResultWindow, whose close callback
            // reports YES and destroys them.
            if (s_res == ServerApiResult.GAMEAPIRESULT_OK)
            {
                CommonUtilBase.DeleteConnectDialog();
                partnerContent.gameObject.SetActive(false);
                this.gameObject.SetActive(false);
                TradeResultWindow.Create((res2) =>
                {
                    // Only delivery to the bag changes what the player carries, so item shortcuts
                    // and quest target info are refreshed only in that case.
                    if (!to_garage)
                    {
                        CommonUtilBase.StartCoroutine(ShortCutManager.m_inst.AllItemShortCutUpdate());
                        CommonUtilBase.StartCoroutine(SceneManager.questProgressManager.UpdateTargetInfo());
                    }

                    result(GameConstants.WindowResult.YES);
                    Destroy(partnerContent.gameObject);
                    Destroy(this.gameObject);
                }, 
                StringTable.GetStringTable(StringTable.TableData.TRADE_WINDOW_COMPLETE_TITLE),
                StringTable.GetStringTable(StringTable.TableData.TRADE_WINDOW_COMPLETE_MESSAGE),
                mess_text, item_text);
            }
            else if (!to_garage && (s_res == ServerApiResult.ITEM_BADFULL || s_res == ServerApiResult.ITEM_BONEMAX || s_res == ServerApiResult.ADDITEM_FAILED))
            {
                // ITEM_BADFULL, ITEM_BONEMAX or ADDITEM_FAILED on a bag delivery triggers a second
                // attempt to the garage, using the garage message. It cannot repeat, because
                // to_garage is true on that second call.
                StartCoroutine(CompleteExec(true, StringTable.GetStringTable(StringTable.TableData.TRADE_WINDOW_COMPLETE_MESSAGE_GARAGE), item_text));
            }
            else if (to_garage && s_res == ServerApiResult.ITEM_BADFULL)
            {
                // A full garage on the garage attempt ends the trade with an error window, and
                // result still receives YES.
                CommonUtilBase.DeleteConnectDialog();
                partnerContent.gameObject.SetActive(false);
                this.gameObject.SetActive(false);
                OkWindowExec.Create((res2) =>
                {
                    result(GameConstants.WindowResult.YES);
                    Destroy(partnerContent.gameObject);
                    Destroy(this.gameObject);
                }, StringTable.GetStringTable(StringTable.TableData.TRADE_WINDOW_COMPLETE_ERROR_TITLE),
                StringTable.GetStringTable(StringTable.TableData.TRADE_WINDOW_COMPLETE_MESSAGE_GARAGE_FULL));
            }
            else if(s_res == ServerApiResult.GAMEAPIRESULT_INVAILD_PARAMETER)
            {
                // An invalid-parameter reply ends the trade with the invalid message.
                CommonUtilBase.DeleteConnectDialog();
                partnerContent.gameObject.SetActive(false);
                this.gameObject.SetActive(false);
                OkWindowExec.Create((res2) =>
                {
                    result(GameConstants.WindowResult.YES);
                    Destroy(partnerContent.gameObject);
                    Destroy(this.gameObject);
                }, StringTable.GetStringTable(StringTable.TableData.TRADE_WINDOW_COMPLETE_ERROR_TITLE),
                StringTable.GetStringTable(StringTable.TableData.TRADE_WINDOW_COMPLETE_MESSAGE_INVALID));
            }
            else
            {
                // Any other code ends the trade with an error window: ITEM_COST_BADFULL shows the
                // garage-full text, and every other code shows the invalid text.
                CommonUtilBase.DeleteConnectDialog();
                partnerContent.gameObject.SetActive(false);
                this.gameObject.SetActive(false);
                OkWindowExec.Create((res2) =>
                {
                    result(GameConstants.WindowResult.YES);
                    Destroy(partnerContent.gameObject);
                    Destroy(this.gameObject);
                }, StringTable.GetStringTable(StringTable.TableData.TRADE_WINDOW_COMPLETE_ERROR_TITLE),
                s_res == ServerApiResult.ITEM_COST_BADFULL ? StringTable.GetStringTable(StringTable.TableData.TRADE_WINDOW_GARAGE_FULL) :
                                                             StringTable.GetStringTable(StringTable.TableData.TRADE_WINDOW_COMPLETE_MESSAGE_INVALID));
            }
        },
        applyingTradeInfo.display_no, applyingTradeInfo.exchange_display_no, to_garage);
    }

    /// <summary>
    /// Follows the same flow as CompleteExec but cancels the listing in info and returns its goods,
    /// using the interruption titles and messages; it has no separate invalid-parameter branch.
    /// </summary>
    private IEnumerator InterruptionExec(TradeListResponse.TradeDisplayInfo info, bool to_garage, string mess_text, string item_text)
    {
        CommonUtilBase.CreateConnectDialog();

        yield return CommonApi.TradeDownloaddStart((s_res) =>
        {
            if (s_res == ServerApiResult.GAMEAPIRESULT_OK)
            {
                CommonUtilBase.DeleteConnectDialog();
                partnerContent.gameObject.SetActive(false);
                this.gameObject.SetActive(false);
                TradeResultWindow.Create((res2) =>
                {
                    if (!to_garage)
                    {
                        CommonUtilBase.StartCoroutine(ShortCutManager.m_inst.AllItemShortCutUpdate());
                        // Each returned item in a non-empty slot (item_no above 0) is reported to
                        // the quest tracker with its amount, instead of the full target refresh
                        // done on completion.
                        for (int j = 0; j < info.itemS.Length; j++)
                        {
                            if (info.itemS[j].item_no > 0)
                            {
                                SceneManager.questProgressManager.SetTargetItemInfo(info.itemS[j].item_no, info.itemS[j].item_amount);
                            }
                        }
                    }
                    result(GameConstants.WindowResult.YES);
                    Destroy(partnerContent.gameObject);
                    Destroy(this.gameObject);
                },
                StringTable.GetStringTable(StringTable.TableData.TRADE_WINDOW_INTERRUPTION_TITLE),
                StringTable.GetStringTable(StringTable.TableData.TRADE_WINDOW_INTERRUPTION_MESSAGE),
                mess_text, item_text);
            }
            else if (!to_garage && (s_res == ServerApiResult.ITEM_BADFULL || s_res == ServerApiResult.ITEM_BONEMAX || s_res == ServerApiResult.ADDITEM_FAILED))
            {
                // Makes the same one-time garage retry as CompleteExec.
                StartCoroutine(InterruptionExec(info, true, StringTable.GetStringTable(StringTable.TableData.TRADE_WINDOW_INTERRUPTION_MESSAGE_GARAGE), item_text));
            }
            else if (to_garage && s_res == ServerApiResult.ITEM_BADFULL)
            {
                CommonUtilBase.DeleteConnectDialog();
                partnerContent.gameObject.SetActive(false);
                this.gameObject.SetActive(false);
                OkWindowExec.Create((res2) =>
                {
                    result(GameConstants.WindowResult.YES);
                    Destroy(partnerContent.gameObject);
                    Destroy(this.gameObject);
                }, StringTable.GetStringTable(StringTable.TableData.TRADE_WINDOW_INTERRUPTION_ERROR_TITLE),
                StringTable.GetStringTable(StringTable.TableData.TRADE_WINDOW_COMPLETE_MESSAGE_GARAGE_FULL));
            }
            else
            {
                CommonUtilBase.DeleteConnectDialog();
                partnerContent.gameObject.SetActive(false);
                this.gameObject.SetActive(false);
                // For errors other than a full garage, ITEM_COST_BADFULL shows the garage-full
                // text and every other code shows the interruption garage-full text.
                OkWindowExec.Create((res2) =>
                {
                    result(GameConstants.WindowResult.YES);
                    Destroy(partnerContent.gameObject);
                    Destroy(this.gameObject);
                }, StringTable.GetStringTable(StringTable.TableData.TRADE_WINDOW_INTERRUPTION_ERROR_TITLE),
                s_res == ServerApiResult.ITEM_COST_BADFULL ? StringTable.GetStringTable(StringTable.TableData.TRADE_WINDOW_GARAGE_FULL) :
                                                             StringTable.GetStringTable(StringTable.TableData.TRADE_WINDOW_INTERRUPTION_MESSAGE_GARAGE_FULL));
            }
        },
        info.display_no, info.exchange_display_no, to_garage);
    }

    public override void OnChildClick(GameObject component)
    {
        // Clicks are handled in a coroutine so that the Enter path can wait for the confirm dialog
        // and the server calls.
        StartCoroutine(OnClickTask(component));
    }

    protected virtual IEnumerator OnClickTask(GameObject component)
    {
        // Dispatches on the clicked object's name, so the button objects must be named
        // EnterButton, InterruptionButton and BackButton.
        switch (component.name)
        {
            case "EnterButton":
                // When trading is blocked for the current language, only a notice is shown and the
                // window reappears after it closes; no request is sent.
                if (GameConstants.CheckAccountTradeBlockLang(StringTable.languageType))
                {
                    {
                        this.gameObject.SetActive(false);
                        OkWindowExec.Create(f => { this.gameObject.SetActive(true); },
                        StringTable.GetStringTable(StringTable.TableData.TRADE_WINDOW_LIMIT_ACCOUNT_TITLE),
                        StringTable.GetStringTable(StringTable.TableData.TRADE_WINDOW_LIMIT_ACCOUNT_MESSAGE));
                    }
                    break;
                }

                bool yes_no = false;
                var res_window = YesNoExec.Create(res => { yes_no = res; }, StringTable.GetStringTable(StringTable.TableData.TRADE_RECEIVE_CONTENT_MES_NOITEM), StringTable.GetStringTable(StringTable.TableData.TRADE_TITLE_SURE));
                // Polls once per frame until res_window no longer evaluates true; by then the
                // callback has stored the player's choice in yes_no.
                while (res_window)
                {
                    yield return null;
                }

                if (yes_no)
                {
                    CommonUtilBase.CreateConnectDialog();

                    // Starts as GAMEAPIRESULT_FAIL, so the request counts as failed unless the
                    // callback reports otherwise.
                    ServerApiResult s_res = ServerApiResult.GAMEAPIRESULT_FAIL;
                    yield return CommonApi.TradeExchangeStart((res) => { s_res = res; }, applyingTradeInfo.display_no, requestTradeInfo.display_no);

                    if (s_res == ServerApiResult.GAMEAPIRESULT_OK)
                    {
                        // Reloads the player's listing so that CompleteExec sends the server's
                        // current display_no and exchange_display_no; if nothing comes back, the
                        // old record is kept.
                        yield return TradeMenuWindow.GetApplyingTradeInfo(info => { if (info.HasValue) { applyingTradeInfo = info.Value; } });

                        string item_text = string.Empty;
                        // item_text lists what the player receives from the paired listing: one
                        // line per known item made of its name, the weapon type text, " x " and
                        // the amount. The listing's money follows, net of commission: money 3000
                        // with commission 150 gives 2850 before "G".
                        var itemInfo = requestTradeInfo.itemS;
                        foreach (var itemInfos in itemInfo)
                        {
                            var ele = GlobalResources.instance.itemData.find(itemInfos.item_no);
                            if (ele != null)
                            {
                                string uniqueText = string.Empty;
                                yield return CommonUtil.GetWeaponType(new Action<string>(arg =>
                                {
                                    uniqueText = arg;
                                }), itemInfos.item_uid, ele.isWeapon);

                                item_text += ele.jpName + uniqueText + " x " + itemInfos.item_amount + "\n";
                            }
                        }

                        if (requestTradeInfo.money > 0)
                        {
                            item_text += CommonUtil.GetTextOfMoneyAmount(requestTradeInfo.money - requestTradeInfo.commission_amount, false) + "G";
                        }

                        // Starts with delivery to the bag; CompleteExec switches to the garage
                        // itself if needed.
                        yield return CompleteExec(false, string.Empty, item_text);
                    }
                    else
                    {
                        // A failed exchange closes the window with the invalid message and still
                        // reports YES.
                        CommonUtilBase.DeleteConnectDialog();
                        partnerContent.gameObject.SetActive(false);
                        this.gameObject.SetActive(false);
                        OkWindowExec.Create((res) =>
                        {
                            result(GameConstants.WindowResult.YES);
                            Destroy(partnerContent.gameObject);
                            Destroy(this.gameObject);
                        }, StringTable.GetStringTable(StringTable.TableData.TRADE_WINDOW_COMPLETE_ERROR_TITLE),
                        StringTable.GetStringTable(StringTable.TableData.TRADE_WINDOW_COMPLETE_MESSAGE_INVALID));
                    }
                }
                break;
            case "InterruptionButton":
                // Unlike Enter, this path does not wait for the confirm dialog: the cancellation
                // starts from its callback, only on yes, and OnClickTask ends at once.
                YesNoExec.Create(res =>
                {
                    if (res)
                    {
                        StartCoroutine(InterruptionCoroutine());
                    }
                },
                StringTable.GetStringTable(StringTable.TableData.TRADE_WINDOW_INTERRUPTION_TITLE),
                StringTable.GetStringTable(StringTable.TableData.TRADE_WINDOW_INTERRUPTION_CONFIRM_MESSAGE)
                );
                break;
            case "BackButton":
                // Leaving reports NO and destroys both windows without any server call.
                result(GameConstants.WindowResult.NO);
                Destroy(partnerContent.gameObject);
                Destroy(this.gameObject);
                break;
            default:
                break;
        }

        yield break;
    }

    /// <summary>
    /// Builds the text of the goods returned on cancellation from the bars as displayed (those with
    /// a bag and a positive count). It adds a line for the premium tickets used and then the listed
    /// money, and passes the text to InterruptionExec.
    /// </summary>
    private IEnumerator InterruptionCoroutine()
    {
        string text = string.Empty;
        int premium_count = 0;
        for (int i = 0; i < selectItemBar.Length; i++)
        {
            if (selectItemBar[i].Bag == null || selectItemBar[i].SelectItemCount <= 0)
            {
                continue;
            }

            var ele = GlobalResources.instance.itemData.find(selectItemBar[i].Bag.Value.itemNo);
            if (ele != null)
            {
                string uniqueText = string.Empty;
                yield return CommonUtil.GetWeaponType(new Action<string>(arg =>
                {
                    uniqueText = arg;
                }), selectItemBar[i].Bag.Value.itemUniqueNo, ele.isWeapon);

                text += ele.jpName + uniqueText + " x " + selectItemBar[i].SelectItemCount + "\n";
            }

            // A premium flag is counted only for bars that passed the check above. For example,
            // flags true, false, true with bars 0 and 2 filled give premium_count 2, shown as a
            // single ticket line "name x 2".
            if (applyingTradeInfo.used_premium_flgS.Length > i && applyingTradeInfo.used_premium_flgS[i] == true)
            {
                premium_count++;
            }
        }

        if (premium_count > 0)
        {
            // The ticket line needs a known ticket item number and its item data; without them the
            // count is left out of the text.
            if (StreetStallManager.inst.PremiumTicketItemNo != null)
            {
                var ele = GlobalResources.instance.itemData.find(StreetStallManager.inst.PremiumTicketItemNo.Value);
                if (ele != null)
                {
                    text += ele.jpName + " x " + premium_count + "\n";
                }
            }
        }

        if (applyingTradeInfo.money > 0)
        {
            // The money is shown as listed, without subtracting commission_amount.
            text += CommonUtil.GetTextOfMoneyAmount(applyingTradeInfo.money, false) + "G";
        }

        yield return InterruptionExec(applyingTradeInfo, false, string.Empty, text);
    }

    public override void OnBackKey()
    {
        // While OverlayUiPanelControl.isExist is true, the back key leaves this window open;
        // otherwise it behaves like BackButton.
        if (OverlayUiPanelControl.isExist)
        {
            return;
        }
        result(GameConstants.WindowResult.NO);

        Destroy(partnerContent.gameObject);
        Destroy(this.gameObject);
    }

    private void SetFocus()
    {
        m_FocusCom = UIFocusableComponent.CreateAndSetFocus(GetFocusObjList().ToArray(),
            UIFocusableComponent.OperationMode.Cursor, this.gameObject);
    }

    public List<GameObject> GetFocusObjList()
    {
        // Focus order is the item bars, then the Enter, Interruption and Back buttons, then the
        // partner window's objects. Each button is taken as its label's parent, so each label must
        // sit directly under its button.
        List<GameObject> newList = new List<GameObject>();

        foreach (TradeItemBar bar in selectItemBar)
        {
            newList.Add(bar.gameObject);
        }

        newList.Add(EnterButtonLabel.transform.parent.gameObject);
        newList.Add(InterruptionButtonLabel.transform.parent.gameObject);
        newList.Add(BackButtonLabel.transform.parent.gameObject);

        newList.AddRange(partnerContent.GetFocusObjList());

        return newList;
    }

}
