/*
 * Shows the details of a pending trade and lets the player withdraw it or close the window. Create
 * instantiates the prefab and calls Init, which sets the fixed labels, starts InfoUpdate to fill
 * the partner, amount and item bars from the trade info, and builds the cursor focus list. The
 * interruption button asks for confirmation, then InterruptionCoroutine writes a summary of items,
 * premium tickets and money and passes it to InterruptionExec. InterruptionExec calls the server
 * and may retry once with the garage flag set. Each path that closes the window reports through
 * the stored result callback and destroys the game object.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

//====================================================================================
/// <summary>
/// トレード合意画面
/// </summary>
//====================================================================================
public class TradeApplyingCheckWindow : UiPanelControl
{
    //==========================================
    // Members
    //==========================================
    #region public_members

    [SerializeField] private UILabel TitleLabel;
    /// <summary>
    /// The parent of this label is added to the focus list as the interruption button.
    /// </summary>
    [SerializeField] private UILabel InterruptionButtonLabel;
    [SerializeField] private UILabel BackButtonLabel;

    [SerializeField] private UILabel ItemTextLabel;
    [SerializeField] private UILabel AddressTextLabel;
    [SerializeField] private UILabel PlayerNoTextLabel;
    [SerializeField] private UILabel SumTextLabel;
    [SerializeField] private UILabel TextLabel;
    [SerializeField] private UILabel AddressLabel;
    [SerializeField] private UILabel PlayerNoLabel;
    [SerializeField] private UILabel SumLabel;

    /// <summary>
    /// One bar per trade slot; InfoUpdate fills bar i from itemS[i], and InterruptionCoroutine
    /// relies on that same index to read used_premium_flgS[i].
    /// </summary>
    [SerializeField] private TradeItemBar[] selectItemBar;

    #endregion

    //==========================================
    // Privates
    //==========================================
    #region private_members

    private readonly string SELECT_METHOD_NAME = "SelectExec";
    /// <summary>
    /// Grey tint passed to ButtonOffMode for bars that hold no item.
    /// </summary>
    private readonly Color32 OFF_BUTTON_COLOR = new Color32(121, 121, 121, 255);

    // トレード情報
    private TradeListResponse.TradeDisplayInfo applyingTradeInfo;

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
    public static TradeApplyingCheckWindow Create(Action<GameConstants.WindowResult> res
                                                , TradeListResponse.TradeDisplayInfo info
                                                , string title
                                                , string text
                                                , string sentPlayerName
                                                , int sentPlayerNo)
    {
        // Instantiates the prefab under the UI root and takes its TradeApplyingCheckWindow
        // component; Init must run before the window is used because it stores the result callback
        // that the close paths invoke.
        var tradeApplyingCheckWindow = CommonApiBase.CreateUi(GameConstants.UI_ROOT_PATH,
        "ui/TradeWindow/TradeApplyingCheckWindow").GetComponent<TradeApplyingCheckWindow>();

        tradeApplyingCheckWindow.Init(res, info, title, text, sentPlayerName, sentPlayerNo);

        return tradeApplyingCheckWindow;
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
    private void Init(Action<GameConstants.WindowResult> res, TradeListResponse.TradeDisplayInfo info
                                                            , string title
                                                            , string text
                                                            , string sentPlayerName
                                                            , int playerNo)
    {
        // Stored so OnClickTask, OnBackKey and the dialogs opened by InterruptionExec can report
        // back to the caller.
        result = res;
        TitleLabel.text = title;
        InterruptionButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.STRING_TABLE_ID_LABEL_WORDING_ID_3138);
        BackButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.STRING_TABLE_ID_LABEL_WORDING_ID_1);
        PlayerNoTextLabel.text = StringTable.GetStringTable(StringTable.TableData.STRING_TABLE_ID_LABEL_WORDING_ID_3120);
        AddressTextLabel.text = StringTable.GetStringTable(StringTable.TableData.STRING_TABLE_ID_LABEL_WORDING_ID_3123);
        ItemTextLabel.text = StringTable.GetStringTable(StringTable.TableData.STRING_TABLE_ID_LABEL_WORDING_ID_3124);
        SumTextLabel.text = StringTable.GetStringTable(StringTable.TableData.STRING_TABLE_ID_LABEL_WORDING_ID_3125);

        // CoRoutine
        StartCoroutine(InfoUpdate(info, text, sentPlayerName, playerNo));

        // Focus is built right after InfoUpdate starts; the bars are the prefab's own objects, so
        // the focus list does not depend on the coroutine having finished.
        SetFocus();
    }

    /// <summary>
    /// Fills the partner, number, message and amount labels, then populates each item bar from the
    /// matching entry of info.itemS, pausing for weapon lookups, so bars may be filled over several
    /// frames.
    /// </summary>
    private IEnumerator InfoUpdate(TradeListResponse.TradeDisplayInfo info
                                 , string text
                                 , string sentPlayerName
                                 , int playerNo)
    {
        // Kept for InterruptionCoroutine, which reads money and used_premium_flgS from it when
        // building the summary.
        applyingTradeInfo = info;
        AddressLabel.text = sentPlayerName;
        // Groups thousands; for example 1234567 becomes 1,234,567 under a culture that uses
        // commas.
        PlayerNoLabel.text = String.Format("{0:#,0}", playerNo);
        // The caller's text is a format string whose {0} placeholder receives the partner name.
        TextLabel.text = String.Format(text, sentPlayerName);
        // Shows the amount after commission: money 1000 and commission_amount 50 pass 950 to the
        // formatter, followed by a G suffix.
        SumLabel.text = CommonUtil.GetTextOfMoneyAmount(applyingTradeInfo.money - applyingTradeInfo.commission_amount, true) + "G";

        var itemInfos = applyingTradeInfo.itemS;

        for (int i = 0; i < selectItemBar.Length; i++)
        {
            // A slot counts as filled only if itemS has an entry at this index with a positive
            // item number and amount; a shorter itemS array leaves the remaining bars empty.
            if (i < itemInfos.Length && itemInfos[i].item_no > 0 && itemInfos[i].item_amount > 0)
            {
                // An item number missing from the item table is handled like an empty slot in the
                // else branch below.
                ItemElement ele = GlobalResources.instance.itemData.find(itemInfos[i].item_no);
                if (ele != null)
                {
                    // The bag is built from the trade entry rather than from the inventory, and is
                    // left unlocked.
                    InventoryListResponsePacket.Bag bag = new InventoryListResponsePacket.Bag();
                    bag.itemUniqueNo = itemInfos[i].item_uid;
                    bag.itemNo = itemInfos[i].item_no;
                    bag.itemCount = itemInfos[i].item_amount;
                    bag.locked = false;

                    if (ele.isWeapon)
                    {
                        // For weapons the coroutine waits for the lookup before SetBag runs, so
                        // the weapon_type that the callback writes into bag.uneven_reduce is part
                        // of what the bar receives; the lambda captures the local bag variable
                        // itself.
                        yield return CommonUtil.GetWeaponUniqueInfoInAuction(itemInfos[i].item_uid, 0, (uid, res) =>
                        {
                            bag.uneven_reduce = res.weapon_type;
                        });
                    }

                    selectItemBar[i].SetBag(bag, bag.itemCount);
                    // Only filled bars get the event receiver, so taps reach SelectExec by the
                    // name held in SELECT_METHOD_NAME; Index tells SelectExec which bar was
                    // tapped.
                    selectItemBar[i].SetEventReceiver(gameObject, SELECT_METHOD_NAME);
                    selectItemBar[i].Index = i;
                }
                else
                {
                    // Empty slot: clear the bag and labels and grey the bar out.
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

    /// <summary>
    /// Asks the server to interrupt the trade identified by display_no and exchange_display_no. On
    /// success it shows the result window. On an illegal-state, not-owned or illegal-parameter
    /// answer with to_garage false, it calls itself again with to_garage true and a notice text.
    /// Any other answer shows an OK window. mess_text and item_text are used only by the success
    /// dialog.
    /// </summary>
    private IEnumerator InterruptionExec(TradeListResponse.TradeDisplayInfo info, bool to_garage, string mess_text, string item_text)
    {
        yield return CommonApi.TradeDownloaddStart((s_res) =>
        {
            if (s_res == ServerApiResult.TradeInterruptSucceeded)
            {
                // The window is hidden, not destroyed, so the result dialog's callback can still
                // use result and gameObject.
                CommonUtil.SetActiveRecursively(gameObject, false);
                TradeResultWindow.Create((res2) =>
                {
                    if (!to_garage)
                    {
                        // Skipped when the garage flag is set.
                        CommonUtil.StartCoroutine(ShortCutManager.m_inst.AllItemShortCutUpdate());
                    }
                    result(GameConstants.WindowResult.OK);
                    // Unity defers Destroy to the end of the frame, so the quest update loop below
                    // still runs.
                    Destroy(gameObject);

                    for (int i = 0; i < info.itemS.Length; i++)
                    {
                        // Positive amounts are reported for every entry with an item number, taken
                        // from the trade info rather than from the bars.
                        if (info.itemS[i].item_no > 0)
                        {
                            SceneManager.questProgressManager.SetTargetItemInfo(info.itemS[i].item_no, info.itemS[i].item_amount);
                        }
                    }
                }
                , StringTable.GetStringTable(StringTable.TableData.STRING_TABLE_ID_LABEL_WORDING_ID_3159)
                , StringTable.GetStringTable(StringTable.TableData.STRING_TABLE_ID_LABEL_WORDING_ID_3162)
                , mess_text
                , item_text);
            }
            else
            {
                // A first attempt that fails with one of these three results is retried once with
                // to_garage true; the retry cannot recurse again because this branch requires
                // to_garage to be false.
                if (!to_garage && (s_res == ServerApiResult.TradeInterruptIllegalStat
                            || s_res == ServerApiResult.TradeInterruptNotOwned
                            || s_res == ServerApiResult.TradeInterruptIllegalParameter))
                {
                    StartCoroutine(InterruptionExec(info, true, StringTable.GetStringTable(StringTable.TableData.STRING_TABLE_ID_LABEL_WORDING_ID_3163), item_text));
                }
                else
                {
                    // An illegal state after the garage retry gets its own message; every other
                    // failure shares the dialog below.
                    if (to_garage && s_res == ServerApiResult.TradeInterruptIllegalStat)
                    {
                        CommonUtil.SetActiveRecursively(gameObject, false);
                        OkWindowExec.Create((res2) =>
                        {
                            result(GameConstants.WindowResult.OK);
                            Destroy(gameObject);
                        }, StringTable.GetStringTable(StringTable.TableData.STRING_TABLE_ID_LABEL_WORDING_ID_3170), StringTable.GetStringTable(StringTable.TableData.STRING_TABLE_ID_LABEL_WORDING_ID_3164));
                    }
                    else
                    {
                        // The message depends on whether the server reported possession space
                        // over; all other results share one text.
                        CommonUtil.SetActiveRecursively(gameObject, false);
                        OkWindowExec.Create((res2) =>
                        {
                            result(GameConstants.WindowResult.OK);
                            Destroy(gameObject);
                        }, StringTable.GetStringTable(StringTable.TableData.STRING_TABLE_ID_LABEL_WORDING_ID_3170),
                        s_res == ServerApiResult.TradeInterruptPosessionSpaceOver
                        ? StringTable.GetStringTable(StringTable.TableData.STRING_TABLE_ID_LABEL_WORDING_ID_3173)
                        : StringTable.GetStringTable(StringTable.TableData.STRING_TABLE_ID_LABEL_WORDING_ID_3171));
                    }
                }
            }
        }, info.display_no, info.exchange_display_no, to_garage);
    }

    /// <summary>
    /// Opens the detail window for a tapped bar and hides this window until the detail window
    /// reports back; bars without a bag do nothing.
    /// </summary>
    private void SelectExec(int index)
    {
        var selectItemBag = selectItemBar[index].Bag;
        if (selectItemBag == null)
        {
            return;
        }
        // Deactivates only this object; the detail window's callback reactivates it whatever
        // result it returns.
        gameObject.SetActive(false);

        TradeItemDetailWindow.Create((GameConstants.WindowResult res) =>
        {
            gameObject.SetActive(true);
        }, selectItemBag.Value);
    }

    public override void OnChildClick(GameObject component)
    {
        // Clicks are handled in a coroutine; OnClickTask itself never waits, so it completes in
        // the frame it starts.
        StartCoroutine(OnClickTask(component));
    }

    /// <summary>
    /// ボタンクリック時のコルーチン
    /// </summary>
    /// <param name="component"></param>
    /// <returns></returns>
    protected virtual IEnumerator OnClickTask(GameObject component)
    {

        // Dispatch is by the clicked object's name, so renaming a button in the prefab disables
        // its case.
        switch (component.name)
        {
            case "InterruptionButton":
                // The interruption starts only after the player confirms; a No answer leaves the
                // window open.
                YesNoExec.Create((res) =>
                {
                    if (res)
                    {
                        StartCoroutine(InterruptionCoroutine());
                    }
                }
                , StringTable.GetStringTable(StringTable.TableData.STRING_TABLE_ID_LABEL_WORDING_ID_3159)
                , StringTable.GetStringTable(StringTable.TableData.STRING_TABLE_ID_LABEL_WORDING_ID_3160));
                break;

            case "BackButton":
                // Back cancels without any server call.
                result(GameConstants.WindowResult.CANCEL);
                Destroy(gameObject);
                break;
        }

        yield break;
    }

    /// <summary>
    /// Builds the item summary shown after a successful interruption: one line per filled bar as
    /// name, weapon type and x count, then a premium ticket line, then the money. It then hands the
    /// summary to InterruptionExec with to_garage false.
    /// </summary>
    private IEnumerator InterruptionCoroutine()
    {
        string text = String.Empty;
        int premium_count = 0;

        for (int i = 0; i < selectItemBar.Length; i++)
        {
            if (selectItemBar[i].Bag != null && selectItemBar[i].SelectItemCount > 0)
            {
                ItemElement ele = GlobalResources.instance.itemData.find(selectItemBar[i].Bag.Value.itemNo);
                if (ele != null)
                {
                    string type = string.Empty;
                    // GetWeaponType is awaited for every item, with isWeapon telling it whether a
                    // type applies; the callback stores the suffix in type before the line is
                    // appended.
                    yield return CommonUtil.GetWeaponType((arg) => { type = arg; }, selectItemBar[i].Bag.Value.itemUniqueNo, ele.isWeapon);
                    text += ele.jpName + type + " x " + selectItemBar[i].SelectItemCount + "\n";
                }

                // Flags are read by bar index, which matches itemS because InfoUpdate filled bar i
                // from itemS[i]; a shorter flag array counts as no premium. The flag is counted
                // even when the item is missing from the table.
                if (applyingTradeInfo.used_premium_flgS.Length > i &&
                    applyingTradeInfo.used_premium_flgS[i])
                {
                    premium_count++;
                }
            }
        }

        // Premium tickets share one line; for example two flagged bars add the ticket name
        // followed by x 2, provided the ticket item number is known and found in the table.
        if (premium_count > 0)
        {
            if (StreetStallManager.inst.PremiumTicketItemNo != null)
            {
                ItemElement ele = GlobalResources.instance.itemData.find(StreetStallManager.inst.PremiumTicketItemNo.Value);
                if (ele != null)
                {
                    text += ele.jpName + " x " + premium_count + "\n";
                }
            }
        }

        // Money is appended last, without a newline, and only when positive.
        if (applyingTradeInfo.money > 0)
        {
            text += CommonUtil.GetTextOfMoneyAmount(applyingTradeInfo.money, false) + "G";
        }

        yield return InterruptionExec(applyingTradeInfo, false, String.Empty, text);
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
    /// Cursor focus order: item bars in array order, then the interruption and back buttons,
    /// reached as the parents of their labels.
    /// </summary>
    public List<GameObject> GetFocusObjList()
    {
        List<GameObject> objList = new List<GameObject>();

        foreach (var obj in selectItemBar)
        {
            objList.Add(obj.gameObject);
        }

        objList.Add(InterruptionButtonLabel.transform.parent.gameObject);
        objList.Add(BackButtonLabel.transform.parent.gameObject);

        return objList;
    }

    #endregion
}
