/*
 * Lets the player compose an outgoing trade by choosing a recipient, items per bar, optional
 * premium tickets and an amount of money, then submitting it. Create calls Init to set labels and
 * reset the bars, and Unity's Start then loads the player's money and premium ticket stock behind
 * a connect dialog. A tap on a bar goes through SelectExec and ItemSelectWindowCreateTask, which
 * keep filled bars packed at the front, and SumInputSubmit parses the amount and previews the
 * commission. The apply button validates the input and asks for confirmation, then runs
 * CheckValuableItem and TradeApplyExec, which uploads the trade and closes the window through the
 * result callback.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

//====================================================================================
/// <summary>
/// トレード内容選択画面
/// </summary>
//====================================================================================
public class TradeContentSelectWindow : UiPanelControl
{
    //==========================================
    // Members
    //==========================================
    #region public_members

    [SerializeField] private UILabel TitleLabel;
    [SerializeField] private UILabel ApplyButtonLabel;
    [SerializeField] private UILabel CancelButtonLabel;

    [SerializeField] private UILabel AddressTextLabel;
    [SerializeField] private UILabel ItemTextLabel;
    [SerializeField] private UILabel SumTextLabel;

    /// <summary>
    /// Shows the player's current money once Start has loaded the status.
    /// </summary>
    [SerializeField] private UILabel OwnManeyLabel;
    [SerializeField] private UILabel OwnManeyTextLabel;

    /// <summary>
    /// Hidden until a premium ticket is in use; ItemSelectWindowCreateTask shows it with the ticket
    /// name and count.
    /// </summary>
    [SerializeField] private UILabel PremiumTextLabel;
    /// <summary>
    /// Commission preview set by SumInputSubmit; hidden when the commission is not positive or the
    /// amount is invalid.
    /// </summary>
    [SerializeField] private UILabel CommissionLabel;

    /// <summary>
    /// Doubles as the recipient display; after a selection it holds the recipient's name, which the
    /// success message also uses.
    /// </summary>
    [SerializeField] private UILabel AddressInputLabel;

    /// <summary>
    /// Money input; SumInputSubmit rewrites its text in formatted form, while the parsed number is
    /// kept in sumValue.
    /// </summary>
    [SerializeField] private InputCheck SumInput;
    /// <summary>
    /// Hint shown while no valid amount is entered; hidden when the input is tapped.
    /// </summary>
    [SerializeField] private UILabel m_SumTapMsgLabel;
    /// <summary>
    /// G suffix, shown only beside a valid amount.
    /// </summary>
    [SerializeField] private UILabel m_GLabel;
    [SerializeField] private TradeItemBar[] selectItemBar;

    #endregion

    //==========================================
    // Privates
    //==========================================
    #region private_members

    private readonly string SELECT_METHOD_NAME = "SelectExec";

    /// <summary>
    /// Recipient's character number; zero or less means none is chosen, which ApplyButton rejects.
    /// </summary>
    private int sendPlayerNo = 0;
    /// <summary>
    /// Last parsed amount; it is negative after invalid input, which ApplyButton treats the same as
    /// no money.
    /// </summary>
    private int sumValue = 0;

    /// <summary>
    /// Tickets owned, loaded in Start; m_UsePremiumTicketCount tracks how many the current
    /// selection uses, and the difference decides whether SelectExec offers the premium choice.
    /// </summary>
    private int m_PremiumTicketCount = 0;
    private int m_UsePremiumTicketCount = 0;
    /// <summary>
    /// Ticket item element used for the label text; it stays null when the ticket item number is
    /// unknown, which keeps PremiumTextLabel hidden.
    /// </summary>
    private ItemElement m_PremiumTicketEle = null;
    /// <summary>
    /// Platform setting; when true the premium choice is never offered.
    /// </summary>
    private bool m_IgnorePremiumTrade = false;

    UIFocusableComponent m_FocusCom;

    #endregion

    //==========================================
    // Delegates
    //==========================================
    #region public_delegates

    #endregion

    //==========================================
    // Delegates
    //==========================================
    #region private_delegates

    private Action<GameConstants.WindowResult> result;

    #endregion

    //==========================================
    // Override & Interfaces to super or I/F
    // Awake, Start, Update, main & other...
    //==========================================
    #region Override & Interfaces to super or I/F

    #endregion

    //==========================================
    // Publics　function
    //==========================================
    #region public_function

    /// <summary>
    /// ウィンドウ生成
    /// </summary>
    /// <param name="res"></param>
    public static TradeContentSelectWindow Create(Action<GameConstants.WindowResult> res)
    {
        // Instantiates the prefab under the UI root; Init runs here, before Unity calls Start, so
        // labels and bars are set up before loading begins.
        var tradeContentSelectWindow = CommonApiBase.CreateUi(GameConstants.UI_ROOT_PATH,
        "ui/TradeWindow/TradeContentSelectWindow").GetComponent<TradeContentSelectWindow>();

        tradeContentSelectWindow.Init(res);

        return tradeContentSelectWindow;
    }

    #endregion

    //==========================================
    // Privates function
    //　(Coroutines, override and static as well)
    //==========================================
    #region private_function

    //==========================================

    /// <summary>
    /// コンポーネント初期化
    /// </summary>
    private void Init(Action<GameConstants.WindowResult> res)
    {
        result = res;

        TitleLabel.text = StringTable.GetStringTable(StringTable.TableData.STRING_TABLE_ID_LABEL_WORDING_ID_3121);
        ApplyButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.STRING_TABLE_ID_LABEL_WORDING_ID_3122);
        CancelButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.STRING_TABLE_ID_LABEL_WORDING_ID_2);
        AddressTextLabel.text = StringTable.GetStringTable(StringTable.TableData.STRING_TABLE_ID_LABEL_WORDING_ID_3123);
        ItemTextLabel.text = StringTable.GetStringTable(StringTable.TableData.STRING_TABLE_ID_LABEL_WORDING_ID_3124);
        SumTextLabel.text = StringTable.GetStringTable(StringTable.TableData.STRING_TABLE_ID_LABEL_WORDING_ID_3125);
        // A colon is appended after the own-money caption.
        OwnManeyTextLabel.text = StringTable.GetStringTable(StringTable.TableData.STRING_TABLE_ID_LABEL_WORDING_ID_1730_WOKIMOTI) + ":";

        // The premium and commission lines start hidden until a ticket is used or an amount is
        // entered.
        PremiumTextLabel.enabled = false;
        CommissionLabel.enabled = false;

        AddressInputLabel.text = StringTable.GetStringTable(StringTable.TableData.STRING_TABLE_ID_LABEL_WORDING_ID_3127);
        SumInput.text = string.Empty;
        SumInput.defaultText = string.Empty;

        // All bars start empty and non-premium, with Index and the event receiver set once, so
        // every bar, filled or not, forwards taps to SelectExec.
        for (int i = 0; i < selectItemBar.Length; i++)
        {
            selectItemBar[i].Index = i;
            selectItemBar[i].SetEventReceiver(this.gameObject, SELECT_METHOD_NAME);
            selectItemBar[i].SetBag(null, 0);
            selectItemBar[i].IsPremium = false;
        }

        // Read once per window from the settings for the current platform.
        m_IgnorePremiumTrade = AvabelSetting.Instance.GetDataOnPlatform().IgnorePremiumTrade;

        m_SumTapMsgLabel.text = StringTable.GetStringTable(StringTable.TableData.STRING_TABLE_ID_LABEL_WORDING_ID_3129);
        m_GLabel.enabled = false;

        SetFocus();
    }

    /// <summary>
    /// Unity runs this coroutine after Init. The connect dialog covers both loads: the status
    /// packet exchange, after which the player's money is shown, and the premium ticket count.
    /// Until it finishes m_PremiumTicketCount is 0, so taps on bars before then skip the premium
    /// choice.
    /// </summary>
    private IEnumerator Start()
    {
        CommonUtil.CreateConnectDialog();

        yield return NetManager.inst.ExchangePacket<ChrStatResponsePacket>
        (
            (ChrStatResponsePacket res) =>
            {
                OwnManeyLabel.text = CommonUtil.GetTextOfMoneyAmount(PlayerController.inst.playerStatus.money, false) + "G";
            },
            new ChrStatRequestPacket()
        );

        // The loaded count and the ticket item number are read from StreetStallManager right after
        // this completes.
        yield return StreetStallManager.inst.LoadPremiumTicketCount();

        m_PremiumTicketCount = StreetStallManager.inst.PremiumTicketCount;
        if (StreetStallManager.inst.PremiumTicketItemNo != null)
        {
            m_PremiumTicketEle = GlobalResources.instance.itemData.find(StreetStallManager.inst.PremiumTicketItemNo.Value);
        }

        CommonUtil.DeleteConnectDialog();
    }

    /// <summary>
    /// Handles a tap on a bar: it collects the bags of all other bars to pass to the selection
    /// window, hides this window, and either asks for the listing type first or goes straight to
    /// item selection.
    /// </summary>
    private void SelectExec(int index)
    {
        var bar = selectItemBar[index];
        var bag = bar.Bag;

        var selectItems = new List<InventoryListResponsePacket.Bag>();
        for (int i = 0; i < selectItemBar.Length; i++)
        {
            if (i != index)
            {
                if (selectItemBar[i].Bag != null)
                {
                    selectItems.Add(selectItemBar[i].Bag.Value);
                }
            }
        }

        gameObject.SetActive(false);

        bool isPremium = false;
        // The type choice appears only while unused tickets remain (for example 3 owned and 1 in
        // use leaves 2) and the platform does not ignore premium trades.
        if (m_PremiumTicketCount - m_UsePremiumTicketCount > 0 &&
            m_IgnorePremiumTrade == false)
        {
            TradeExhibitTypeSelectWindow.Create((TradeExhibitTypeSelectWindow.ClickEvent eve) =>
            {
                // Back from the type choice only shows this window again and selects nothing.
                if (eve == TradeExhibitTypeSelectWindow.ClickEvent.Back)
                {
                    gameObject.SetActive(true);
                    return;
                }

                isPremium = eve == TradeExhibitTypeSelectWindow.ClickEvent.Premium;
                ItemSelectWindowCreateTask(index, bar, bag, selectItems.ToArray(), isPremium);

            }, m_UsePremiumTicketCount);
        }
        else
        {
            ItemSelectWindowCreateTask(index, bar, bag, selectItems.ToArray(), isPremium);
        }
    }

    /// <summary>
    /// Opens the bag selection for one bar. On OK with an item, the item goes into the first empty
    /// bar before index, or else into the tapped bar, so filled bars stay packed from index 0. On
    /// OK with no item, the bars after index shift one place left and the last bar is cleared. The
    /// second callback adds the window's ticket use to m_UsePremiumTicketCount.
    /// </summary>
    private void ItemSelectWindowCreateTask(int index, TradeItemBar tgtBar, InventoryListResponsePacket.Bag? s_Item, InventoryListResponsePacket.Bag[] s_Items, bool isPremium)
    {
        AttachItemSelectBagWindow.Create((res, selectItem, count) =>
        {
            // Reactivated for every result, including cancel.
            gameObject.SetActive(true);

            if (res == GameConstants.WindowResult.OK)
            {
                if (selectItem != null)
                {
                    bool next = false;
                    // Example: with bars 0 and 1 empty and bar 3 tapped, the item is placed in bar
                    // 0.
                    for (int i = 0; i < index; i++)
                    {
                        if (selectItemBar[i].Bag == null)
                        {
                            next = true;
                            selectItemBar[i].SetBag(selectItem, count);
                            break;
                        }
                    }

                    if (!next)
                    {
                        tgtBar.SetBag(selectItem, count);
                    }
                }
                else
                {
                    // Removal example with 4 bars and index 1: bar 1 takes bar 2, bar 2 takes bar
                    // 3, and bar 3 gets the null item.
                    for (int i = index + 1; i < selectItemBar.Length; i++)
                    {
                        selectItemBar[i - 1].SetBag(selectItemBar[i].Bag, selectItemBar[i].SelectItemCount);
                    }

                    selectItemBar[selectItemBar.Length - 1].SetBag(selectItem, count);
                }
            }
        }
        , (use) =>
        {
            // use is added as given; the label shows the total only while it is positive and the
            // ticket element is known.
            m_UsePremiumTicketCount += use;

            if (m_UsePremiumTicketCount > 0 && m_PremiumTicketEle != null)
            {
                PremiumTextLabel.text = string.Format(StringTable.GetStringTable(StringTable.TableData.STRING_TABLE_ID_LABEL_WORDING_ID_3177), m_PremiumTicketEle.jpName, m_UsePremiumTicketCount);
                PremiumTextLabel.enabled = true;
            }
            else
            {
                PremiumTextLabel.enabled = false;
            }
        }
        , s_Item, s_Items, isPremium);
    }

    /// <summary>
    /// Builds two parallel arrays, one entry per filled bar with a positive count, and uploads them
    /// with the recipient and amount. Premium bars take ticket unique numbers from the bag first
    /// and then from the garage, using local counters so the manager's data is not changed. A bar
    /// with no ticket left, or a non-premium bar, gets 0.
    /// </summary>
    private IEnumerator TradeApplyExec()
    {
        List<MinimumItemInfo> pay_itemS = new List<MinimumItemInfo>();
        List<long> premium_ids = new List<long>();

        var bag_ticket = StreetStallManager.inst.PremiumTicket_Bag;
        var garage_ticket = StreetStallManager.inst.PremiumTicket_Garage;
        int bag_ticket_cnt = bag_ticket != null ? bag_ticket.Value.itemCount : 0;
        int garage_ticket_cnt = garage_ticket != null ? garage_ticket.Value.itemCount : 0;

        for (int i = 0; i < selectItemBar.Length; i++)
        {
            if (selectItemBar[i].Bag != null && selectItemBar[i].SelectItemCount > 0)
            {
                MinimumItemInfo item = new MinimumItemInfo();

                item.item_uid = selectItemBar[i].Bag.Value.itemUniqueNo;
                item.item_no = selectItemBar[i].Bag.Value.itemNo;
                item.item_amount = selectItemBar[i].SelectItemCount;
                pay_itemS.Add(item);

                // Example: 1 ticket in the bag, 2 in the garage and three premium bars give the
                // bag ticket's number once, then the garage ticket's number twice.
                if (selectItemBar[i].IsPremium)
                {
                    if (bag_ticket != null && bag_ticket_cnt > 0)
                    {
                        premium_ids.Add(bag_ticket.Value.itemUniqueNo);
                        bag_ticket_cnt--;
                    }
                    else if (garage_ticket != null && garage_ticket_cnt > 0)
                    {
                        premium_ids.Add(garage_ticket.Value.itemUniqueNo);
                        garage_ticket_cnt--;
                    }
                    else
                    {
                        premium_ids.Add(0);
                    }
                }
                else
                {
                    premium_ids.Add(0);
                }
            }
        }

        // Every result hides the window and ends with result(OK) and Destroy once its dialog
        // closes; only the succeeded result updates shortcuts and quest progress.
        yield return CommonApi.TradeFirstUploadStart((res) =>
        {
            gameObject.SetActive(false);

            if (res == ServerApiResult.TradeInterruptSucceeded)
            {
                OkWindowExec.Create((ok) =>
                {
                    CommonUtil.StartCoroutine(ShortCutManager.m_inst.AllItemShortCutUpdate());

                    // Negative amounts record each item given away.
                    for (int i = 0; i < pay_itemS.Count; i++)
                    {
                        // クエスト進行状況を更新
                        SceneManager.questProgressManager.SetTargetItemInfo(pay_itemS[i].item_no, -pay_itemS[i].item_amount);
                    }

                    result(GameConstants.WindowResult.OK);
                    Destroy(gameObject);
                }, StringTable.GetStringTable(StringTable.TableData.STRING_TABLE_ID_LABEL_WORDING_ID_3130), string.Format(StringTable.GetStringTable(StringTable.TableData.STRING_TABLE_ID_LABEL_WORDING_ID_3132), AddressInputLabel.text));

            }
            else if (res == ServerApiResult.TradeNotConditionError || res == ServerApiResult.TradeBallancingFailed)
            {
                OkWindowExec.Create((ok) =>
                {
                    result(GameConstants.WindowResult.OK);
                    Destroy(gameObject);
                }, StringTable.GetStringTable(StringTable.TableData.STRING_TABLE_ID_LABEL_WORDING_ID_3133), StringTable.GetStringTable(StringTable.TableData.STRING_TABLE_ID_LABEL_WORDING_ID_3135));
            }
            else
            {
                OkWindowExec.Create((ok) =>
                {
                    result(GameConstants.WindowResult.OK);
                    Destroy(gameObject);
                }, StringTable.GetStringTable(StringTable.TableData.STRING_TABLE_ID_LABEL_WORDING_ID_3133), StringTable.GetStringTable(StringTable.TableData.STRING_TABLE_ID_LABEL_WORDING_ID_3134));
            }
        }, sendPlayerNo, false, sumValue, pay_itemS.ToArray(), premium_ids.ToArray());
    }

    public override void OnChildClick(GameObject component)
    {
        StartCoroutine(OnClickTask(component));
    }
    /// <summary>
    /// ボタンクリック時のコルーチン
    /// </summary>
    /// <param name="component"></param>
    /// <returns></returns>
    protected virtual IEnumerator OnClickTask(GameObject component)
    {

        // Dispatch is by the clicked object's name.
        switch (component.name)
        {
            case "AddressInput":
                CommonUtil.SetActiveRecursively(gameObject, false);

                // The current recipient is passed in; the choice is applied only when the window
                // returns true with a friend, and this window is reactivated either way.
                MailAddressSelectWindow.Create((bool res, FriendInfo? info) =>
                {
                    if (res && info != null)
                    {
                        sendPlayerNo = info.Value.inCharaNo;
                        AddressInputLabel.text = info.Value.inCharaName;
                    }

                    CommonUtil.SetActiveRecursively(gameObject, true);
                }, sendPlayerNo, true);
                break;

            case "ApplyButton":
                // Validation checks the recipient first, then the content.
                if (sendPlayerNo <= 0)
                {
                    OkWindowExec.Create((ok) => { }, StringTable.GetStringTable(StringTable.TableData.STRING_TABLE_ID_LABEL_WORDING_ID_3133), StringTable.GetStringTable(StringTable.TableData.STRING_TABLE_ID_LABEL_WORDING_ID_3136));
                    yield break;
                }
                else if (selectItemBar[0].Bag == null && sumValue <= 0)
                {
                    // An empty first bar means no items, because bars are packed from index 0;
                    // with no positive amount either, there is nothing to trade.
                    OkWindowExec.Create((ok) => { }, StringTable.GetStringTable(StringTable.TableData.STRING_TABLE_ID_LABEL_WORDING_ID_3133), StringTable.GetStringTable(StringTable.TableData.STRING_TABLE_ID_LABEL_WORDING_ID_3156));
                    yield break;
                }
                else
                {
                    YesNoExec.Create((res) =>
                    {
                        if (res)
                        {
                            // Confirmation leads to the valuable-item check, which then submits.
                            StartCoroutine(CheckValuableItem());
                        }
                    }
                    , StringTable.GetStringTable(StringTable.TableData.STRING_TABLE_ID_LABEL_WORDING_ID_3130)
                    , StringTable.GetStringTable(StringTable.TableData.STRING_TABLE_ID_LABEL_WORDING_ID_3131));
                    break;
                }
            case "CancelButton":
                ClickCancelButton();
                break;

            case "SumInput":
                // Tapping the amount field hides its hint.
                m_SumTapMsgLabel.enabled = false;
                break;
        }

        yield break;
    }

    /// <summary>
    /// Looks up full details of each selected item from the bag inventory and runs the
    /// valuable-item finder on them. If any are found, the player must confirm before
    /// TradeApplyExec runs; otherwise it runs directly.
    /// </summary>
    private IEnumerator CheckValuableItem()
    {
        FullItemInfo[] items = new FullItemInfo[0];

        List<long> item_uids = new List<long>();
        List<int> item_amounts = new List<int>();

        // Uses the same filter as TradeApplyExec, so uids and amounts line up by index.
        foreach (var v in selectItemBar)
        {
            if (v.Bag == null || v.SelectItemCount <= 0)
                continue;

            item_uids.Add(v.Bag.Value.itemUniqueNo);
            item_amounts.Add(v.SelectItemCount);
        }

        CommonUtil.CreateConnectDialog();

        yield return CommonUtil.ConvertUniqueIdsToFullItemInfos(item_uids.ToArray(), InventoryType.BAG, (FullItemInfo[] result) =>
        {
            // Amounts are copied by position, which assumes the result keeps the order and length
            // of item_uids; the selected count replaces whatever amount the lookup returned.
            for (int index = result.Length - 1; index >= 0; --index)
            {
                result[index].item_amount = item_amounts[index];
            }

            var director = new ItemFinderDirector();
            var finder = director.Create(new ValuableItemFinderBuilder());

            // items is assigned inside the callback and read after the yield, once the lookup
            // coroutine has completed.
            items = finder.FindItems(result);
        });

        CommonUtil.DeleteConnectDialog();

        if (items.Length > 0)
        {
            CommonUtil.CreateValuableItemConfirmationWindow((result) =>
            {
                if (result == ValuableItemConfirmationResult.kConfirmationOK)
                {
                    StartCoroutine(TradeApplyExec());
                }
            }, StringTable.GetStringTable(StringTable.TableData.STRING_TABLE_ID_LABEL_WORDING_ID_3144), StringTable.GetStringTable(StringTable.TableData.STRING_TABLE_ID_LABEL_WORDING_ID_4496), String.Empty, StringTable.GetStringTable(StringTable.TableData.STRING_TABLE_ID_LABEL_WORDING_ID_3122), items, gameObject);
        }
        else
        {
            StartCoroutine(TradeApplyExec());
        }
    }

    private void ClickCancelButton()
    {
        result(GameConstants.WindowResult.CANCEL);
        Destroy(gameObject);
    }

    /// <summary>
    /// Submit events matter only for the amount field.
    /// </summary>
    public override void OnChildSubmit(GameObject component)
    {
        switch (component.name)
        {
            case "SumInput":
                SumInputSubmit(component);
                break;
        }
    }

    //====================================================================================
    /// <summary>
    /// バックキー
    /// </summary>
    //====================================================================================
    public override void OnBackKey()
    {
        // Ignored while an overlay panel is open.
        if (OverlayUiPanelControl.isExist) return;
        result(GameConstants.WindowResult.CANCEL);
        Destroy(gameObject);
    }

    private void SetFocus()
    {
        m_FocusCom = UIFocusableComponent.CreateAndSetFocus(GetFocusObjList().ToArray(), UIFocusableComponent.OperationMode.Cursor, gameObject);
    }

    /// <summary>
    /// Focus order: recipient field, bars in array order, amount field, then the apply and cancel
    /// buttons, reached through their labels' parents.
    /// </summary>
    public List<GameObject> GetFocusObjList()
    {
        List<GameObject> objList = new List<GameObject>();

        objList.Add(AddressInputLabel.transform.parent.gameObject);

        foreach (var obj in selectItemBar)
        {
            objList.Add(obj.gameObject);
        }

        objList.Add(SumInput.gameObject);
        objList.Add(ApplyButtonLabel.transform.parent.gameObject);
        objList.Add(CancelButtonLabel.transform.parent.gameObject);

        return objList;
    }

    /// <summary>
    /// Parses the entered amount with the player's money as an argument, rewrites the field as
    /// formatted text, and previews the commission; empty or invalid input clears the field,
    /// restores the hint and hides the commission and G labels.
    /// </summary>
    private void SumInputSubmit(GameObject conpnent)
    {
        if (SumInput.text.ToCharArray().Length == 0)
        {
            SumInput.text = string.Empty;
            m_SumTapMsgLabel.enabled = true;
            CommissionLabel.enabled = false;
            m_GLabel.enabled = false;
            return;
        }

        var own_sum = PlayerController.inst.playerStatus.money;
        // StringToInt receives -1 and the player's money along with the text; a negative result is
        // handled as invalid just below.
        sumValue = CommonUtil.StringToInt(-1, own_sum, SumInput.text);
        SumInput.text = CommonUtil.GetTextOfMoneyAmount(sumValue, false);

        if (sumValue < 0)
        {
            SumInput.text = string.Empty;
            m_SumTapMsgLabel.enabled = true;
            CommissionLabel.enabled = false;
            m_GLabel.enabled = false;
            return;
        }

        // The commission is the amount times the rate for that amount, truncated to int; a
        // merchant guild style then removes a fraction of it. Example with a rate of 0.05 and an
        // effect of 0.2: 10000 gives 500, minus 100, so 400.
        SumInput.text = CommonUtil.GetTextOfMoneyAmount(sumValue, false);

        //手数料の計算
        int commission_value = (int)(sumValue * TradeMenuWindow.GetCommissionPer(sumValue));
        //ギルドスタイルによる効果
        if (TradeMenuWindow.IsUsingGuildStyleMerchant != null)
        {
            // The reduction applies only when both nullable values are set and the merchant flag
            // is true.
            if (TradeMenuWindow.UseGuildStyleEffect2 != null)
            {
                if (TradeMenuWindow.IsUsingGuildStyleMerchant.Value)
                {
                    commission_value -= (int)(commission_value * TradeMenuWindow.UseGuildStyleEffect2.Value);
                }
            }
        }

        // A zero commission hides the label; for example 10 at a rate of 0.05 gives 0.5, which
        // truncates to 0.
        if (commission_value > 0)
        {
            CommissionLabel.enabled = true;
            CommissionLabel.text = string.Format(StringTable.GetStringTable(StringTable.TableData.STRING_TABLE_ID_LABEL_WORDING_ID_1848), CommonUtil.GetTextOfMoneyAmount(commission_value, false));
        }
        else
        {
            CommissionLabel.enabled = false;
        }

        // The G suffix is shown only after a valid amount.
        m_GLabel.enabled = true;
    }

    #endregion
}
