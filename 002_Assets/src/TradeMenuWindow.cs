/*
 * Runs the trade menu window, which switches between a send panel and a receive panel and offers a
 * course shop button and a close button. Start shows a connect dialog while it loads course info,
 * the equipped items and the first panel. It also checks whether a merchant guild style is in
 * effect and keeps the answer in static fields that the static properties expose. Clicks run one
 * at a time through OnClickTask, guarded by a flag and by the visible panel's update state.
 * Destroying the window restores the avatar preview it hid, clears the static style values and
 * reports true through the callback. Static helpers also fetch trade listings and compute the
 * commission rate for a price.
 */
using System;
using System.Linq;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

//トレードのメニューウィンドウを表示するクラス
public class TradeMenuWindow : UiPanelControl
{
    private enum TradeMode
    {
        Transmission,
        Receive,
    }

#region SerializeField

    [SerializeField]
    private UILabel TitleLabel;
    [SerializeField]
    private UILabel TransmissionButtonLabel;
    [SerializeField]
    private UILabel ReceiveButtonLabel;
    [SerializeField]
    private UILabel CloseButtonLabel;
    [SerializeField]
    private UILabel CourseButtonLabel;

    [SerializeField]
    private UISlicedSprite TransmissionButtonBack;
    [SerializeField]
    private UISlicedSprite ReceiveButtonBack;
    [SerializeField]
    private GameObject CourseButton;

    [SerializeField]
    GameObject SendWindowObj;
    [SerializeField]
    TradeSendStateWindow SendState;
    [SerializeField]
    GameObject ReceiveWindowObj;
    [SerializeField]
    TradeReceiveStateWindow ReceiveState;

#endregion

#region private

    GameObject StAvatarPreviewObj;

    private EquipElementData[] m_equipElementData;
    private UIFocusableComponent m_FocusCom;

    /// <summary>
    /// True while a click task runs; OnChildClick drops clicks until it is cleared.
    /// </summary>
    private bool m_isPushButton = false;

    private Action<bool> result;
    
    private readonly Color32 SELECT_COLOR = new Color32(153, 255, 51, 255);
    /// <summary>
    /// Set just before the close button destroys the window, and read through isClose.
    /// </summary>
    private bool m_close = false;
    /// <summary>
    /// True while the course shop opened from this window is in progress.
    /// </summary>
    private bool m_acShop = false;

    /// <summary>
    /// Panel currently shown; GetFocusObjList reads it to pick whose focus items to add.
    /// </summary>
    private TradeMode numMode;

#endregion

#region property

    public bool IsPushButton{
        get{return m_isPushButton;}
    }

    public bool isClose{
        get{return m_close;}
    }

    public bool isAcShop{
        get{return m_acShop;}
    }

#endregion

#region Field プロパティ用フィールド郡

    /// <summary>
    /// Shared across instances. The flag is null until Start's style check finishes and again after
    /// any window is destroyed. The two effect values start at 0 but become null after a destroy.
    /// </summary>
    private static bool? m_guild_style_merchant_use = null;
    private static float? m_effect_value1 = 0;
    private static float? m_effect_value2 = 0;
    
#endregion

#region プロパティ

    public static bool? IsUsingGuildStyleMerchant {

        get { return TradeMenuWindow.m_guild_style_merchant_use; }
    }
    public static float? UseGuildStyleEffect1 {

        get { return TradeMenuWindow.m_effect_value1; }
    }
    public static float? UseGuildStyleEffect2 {

        get { return TradeMenuWindow.m_effect_value2; }
    }
#endregion

#region StaticMethods

    /// <summary>
    /// Fetches the player's own listings and passes the first entry that has an owner and a request
    /// display number of 0. It passes null when the list is null or empty or has no such entry, and
    /// calls the callback once either way.
    /// </summary>
    public static IEnumerator GetApplyingTradeInfo(Action<TradeListResponse.TradeDisplayInfo?> info)
    {
        TradeListResponse.TradeDisplayInfo[] Infos = new TradeListResponse.TradeDisplayInfo[0];

        yield return CommonApi.TradeListStart(delegate(TradeListResponse.TradeDisplayInfo[] infos, bool in_exist) {
            Infos = infos;
        }, TradeListRequest.ListType.OWN, null);

        if(Infos == null || Infos.Length <= 0){
            info(null);
            yield break;
        }

        for(int i = 0; i < Infos.Length; ++i){
            if(Infos[i].owner_player_no != 0){
                if(Infos[i].request_display_no == 0){
                    info(Infos[i]);
                    yield break;
                }
            }
        }
        info(null);
    }

    /// <summary>
    /// Fetches the responses for one display number and passes the first entry whose
    /// request_display_no equals it, or null when no entry matches.
    /// </summary>
    public static IEnumerator GetRequestTradeInfo(Action<TradeListResponse.TradeDisplayInfo?> request, long display_no)
    {
        long[] ids = new long[]{display_no};
        TradeListResponse.TradeDisplayInfo? req = null;

        yield return CommonApi.TradeListStart(delegate(TradeListResponse.TradeDisplayInfo[] infos,bool e) {
            for(int i = 0; i < infos.Length; ++i){
                if(display_no == infos[i].request_display_no){
                    req = infos[i];
                    break;
                }
            }
        }, TradeListRequest.ListType.RESPONS_OF, ids);

        request(req);
    }

#endregion

#region global property

    //コミッション算出
    public static double GetCommissionPer(int price)
    {
        // Builds a sorted threshold table from every TradeCommission constant, with value[1] as
        // the upper price bound and value[2] as the percent. Parse throws on non-numeric text, and
        // Add throws on a repeated bound.
        SortedDictionary<int, int> dic = new SortedDictionary<int, int>();
        List<ConstElement> list = new List<ConstElement>();
        
        foreach (ConstElement element in GlobalResources.instance.constData.elements)      {
            if(element.const_name == "TradeCommission"){
                list.Add(element);
            }
        }
        
        foreach(ConstElement element in list){
            int number = Int32.Parse(element.value[1]);
            int per = Int32.Parse(element.value[2]);
            dic.Add(number, per);
        }

        int commision = -1;
        // Takes the percent of the smallest bound at or above the price. With rows 1000→5, 10000→3
        // and -1→10, the keys sort as -1, 1000, 10000, so a price of 500 gets 5. The loop matches
        // the -1 row only for prices of -1 or less.
        foreach (KeyValuePair<int, int> pair in dic)
        {
            if (price <= pair.Key){
                commision = pair.Value;
                break;
            }
        }

        // Prices above every bound use the row keyed -1, so the table needs one.
        if(commision == -1){
            commision = dic[-1];
        }

        dic.Clear();
        list.Clear();
        dic = null;
        list = null;

        // Turns the percent into a fraction rounded to two places, so 5 becomes 0.05.
        return Math.Round((commision/100.0f), 2, MidpointRounding.AwayFromZero);
    }

#endregion

#region delegate method

    public static TradeMenuWindow Create(Action<bool> res)
    {
        TradeMenuWindow obj;
        obj = CommonApiBase.CreateUi(GameConstants.UI_ROOT_PATH, "ui/TradeWindow/TradeMenuWindow").
            GetComponent<TradeMenuWindow>();

        // OnDestroy calls this callback, so it has to be set before the window can be destroyed.
        obj.result = res;

        return obj;
    }

    protected override void Awake() 
    {
        base.Awake();
        this.m_isPushButton = false;

        this.TitleLabel.text = StringTable.GetStringTable(StringTable.TableData.GUILD_TRADE_MENU_TITLE);
        this.TransmissionButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.GUILD_TRADE_SEND);
        this.ReceiveButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.GUILD_TRADE_RECEIVE);
        this.CloseButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.COMON_BTN_CLOSE);
        this.CourseButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.GUILD_TRADE_COURCE);
        
        // Hides the scene's avatar preview while the menu is open; OnDestroy shows it again.
        this.StAvatarPreviewObj = GameObject.Find("AvatarPreview");
        if(this.StAvatarPreviewObj!=null){
            this.StAvatarPreviewObj.SetActive(false);
        }

        // The course button appears only when the user is not on all course types and the platform
        // does not skip the AC shop.
        this.CourseButton.SetActive(!MyPageCourseInfo.IsCouseType_All_(AccountInfo.inst.user_course_types) && 
                                    !AvabelSetting.Instance.GetDataOnPlatform().IgnoreACShop);
        SetFocus();
    }

    IEnumerator Start()
    {
        CommonUtilBase.CreateConnectDialog();

        if(this.SendState != null)
            yield return this.SendState.GetCourseInfo();

        yield return this.EquipDataGet();

        // Starts on the receive panel when CheckAccountTradeBlockLang is true for the current
        // language, otherwise on the send panel.
        yield return this.SetTradeMode(GameConstants.CheckAccountTradeBlockLang(StringTable.languageType) ? TradeMode.Receive : TradeMode.Transmission);

        // Records whether the style is in use (result code 16) and its two effect values for the
        // static properties.
        yield return CommonApi.GuildStyleUseCheckStart(delegate(int _result, int _style_no, float _effect_value1, float _effect_value2 ) { 
                                TradeMenuWindow.m_guild_style_merchant_use = (_result == 16);
                                TradeMenuWindow.m_effect_value1 = _effect_value1;
                                TradeMenuWindow.m_effect_value2 = _effect_value2;
                                return;
                            }, 2);

        CommonUtilBase.DeleteConnectDialog();
    }

#endregion

    private IEnumerator SetTradeMode(TradeMode mode)
    {
        this.numMode = mode;

        // Swaps panels and highlights, waits for the new panel to refresh, then rebuilds focus,
        // because the focus list depends on numMode.
        if(this.numMode == TradeMode.Transmission){
            CommonUtilBase.SetActiveRecursively(this.ReceiveWindowObj, false);
            CommonUtilBase.SetActiveRecursively(this.SendWindowObj, true);
            this.TransmissionButtonBack.color = (Color)SELECT_COLOR;
            this.ReceiveButtonBack.color = Color.white;

            yield return this.SendState.InfoUpdate();
        }else{
            CommonUtilBase.SetActiveRecursively(this.SendWindowObj, false);
            CommonUtilBase.SetActiveRecursively(this.ReceiveWindowObj, true);
            this.ReceiveButtonBack.color = (Color)SELECT_COLOR;
            this.TransmissionButtonBack.color = Color.white;

            yield return this.ReceiveState.InfoUpdate();
        }
        ResetFocud();
    }

    //ボタンイベント
    public override void OnChildClick(GameObject component)
    {

        // Drops the click while the visible panel is updating its trade bar or another click task
        // is running.
        if((SendState.gameObject.activeSelf && SendState.IsTradeBarUpdating)||
            ReceiveState.gameObject.activeSelf && ReceiveState.IsTradeBarUpdating ||
            m_isPushButton){
            return;
        }
        StartCoroutine(OnClickTask(component));
    }

    protected virtual IEnumerator OnClickTask(GameObject component)
    {
        // Blocks further clicks until this task finishes, including any mode switch or shop visit
        // it waits on.
        this.m_isPushButton = true;

        switch(component.name)
		{
        case "TransmissionButton":
            // When the account cannot send in this language, the menu is hidden and an OK dialog
            // is shown instead. The dialog's callback reactivates the menu.
            if(GameConstants.CheckAccountTradeBlockLang(StringTable.languageType)){
                gameObject.SetActive(false);
                OkWindowExec.Create(delegate(bool res){ gameObject.SetActive(true); },
                     StringTable.GetStringTable(StringTable.TableData.GUILD_TRADE_REG_UI_NOT_GLOBAL_1),
                     StringTable.GetStringTable(StringTable.TableData.GUILD_TRADE_REG_UI_NOT_GLOBAL_2));
            }else{
                yield return this.SetTradeMode(TradeMode.Transmission);
            }
            break;
            
        case "ReceiveButton":
            yield return this.SetTradeMode(TradeMode.Receive);
			break;

		case "CourseButton":
            // Not allowed while SendState reports trade content. The window is moved 5000 units to
            // the right while the course page is open, and put back to its saved position
            // afterward.
            if(!AvabelSetting.Instance.GetDataOnPlatform().IgnoreACShop && !SendState.isTradeContent) {
                m_acShop = true;
				var save_pos = transform.position;
                transform.position = new Vector3(save_pos.x + 5000, save_pos.y, save_pos.z);
                yield return CommonUtilBase.StartCoroutine(PaidShop.PaidShopUtil.OpenCoursePageWithBilling (delegate(bool res) {
                    m_acShop = false;
                }));

                transform.position = save_pos;
            }
            break;

        case "CloseButton":
            // Closing is refused while the send panel has trade content.
            if(!SendState.isTradeContent) {
                m_close = true;
                GameObject.Destroy(gameObject);
            }
			break;
		}

        this.m_isPushButton = false;
    }

    /// <summary>
    /// Destroys with no checks, unlike the close button; OnDestroy still reports true.
    /// </summary>
    public override void OnBackKey()
    {
        GameObject.Destroy(gameObject);
    }

    /// <summary>
    /// Every path that destroys the window ends here, so the cleanup and result(true) happen once
    /// per window.
    /// </summary>
    private void OnDestroy(){
        this.m_isPushButton = false;

        if(this.StAvatarPreviewObj != null){
            this.StAvatarPreviewObj.SetActive(true);
        }

        m_equipElementData = null;
        
        // Resets the shared style state, so later readers see null rather than this window's
        // values.
        TradeMenuWindow.m_guild_style_merchant_use = null;
        TradeMenuWindow.m_effect_value1 = null;
        TradeMenuWindow.m_effect_value2 = null;

        result(true);
    }

    /// <summary>
    /// Builds one entry per equip slot by matching each equipped unique number against the
    /// inventory.
    /// </summary>
    private IEnumerator EquipDataGet()
    {
        //所持品一覧取得
        InventoryListResponsePacket.Bag[] bagItems = new InventoryListResponsePacket.Bag[0];
        yield return CommonApi.GetInventoryItemListStart((obj) => {
            bagItems = obj.inBag;
        });
        
        //装備一覧取得
        long[] equipArray = new long[0];
        yield return NetManager.inst.ExchangePacket<EquipListResponsePacket>((obj) => {
            equipArray = obj.inEquipItemList;
        }, new EquipListRequestPacket());

        // Parallel to equipArray; index i is the slot.
        m_equipElementData = new EquipElementData[equipArray.Length];

        int i = 0;
        foreach(var itemUniqueNo in equipArray)
        {
            // A slot with a positive unique number copies the matching bag item, and a number not
            // found in the bag leaves the slot at its default. Weapons and EQUIPMENT_000 items
            // also start a detail fetch that is not awaited, so their packets may arrive after
            // EquipDataGet has returned.
            if(itemUniqueNo > 0) {
                foreach(var bag in bagItems) {
                    if(itemUniqueNo == bag.itemUniqueNo) {
                        m_equipElementData[i].itemInfo = new ItemInfo(bag.itemUniqueNo, bag.itemNo, bag.itemCount);
                        m_equipElementData[i].equipElement = GlobalResources.instance.itemData.find(bag.itemNo);
                        m_equipElementData[i].uniqueID = bag.itemUniqueNo;
                        if(m_equipElementData[i].equipElement.itemKind == (byte)ItemElementBase.NewItemKind.WEAPON) {
                            this.SetWeaponUniqueInfo(bag.itemUniqueNo, i);
                        }else if(m_equipElementData[i].equipElement.itemKind == (byte)ItemElementBase.NewItemKind.EQUIPMENT_000){
                            this.SetClothUniqueInfo(bag.itemUniqueNo, i);
                        }
                    }
                }
            }else {
                // A zero or negative number marks an empty slot.
                m_equipElementData[i].itemInfo = null;
                m_equipElementData[i].equipElement = null;
                m_equipElementData[i].uniqueID = 0;
            }
            ++i;
        }
    }
    
    private Coroutine SetWeaponUniqueInfo(long uid, int index)
    {
        return StartCoroutine(CommonUtil.GetWeaponUniqueInfo(
            uid, delegate(long _uid, ItemInfoWeaponResponsePacket res){
                // Writes into the slot captured by index, so replies that arrive in any order land
                // in their own slot.
                m_equipElementData[index].itemInfo.weoinResPacket = res;
            }));
    }


    private Coroutine SetClothUniqueInfo(long uid, int index)
    {
        return StartCoroutine(CommonUtil.GetClothUniqueInfo(
            uid, delegate(long _uid, ItemInfoClothingResponsePacket res){
                m_equipElementData[index].itemInfo.clothResPacket = res;
            }));
    }

#region FocusComponent
    private void SetFocus()
    {
        m_FocusCom = UIFocusableComponent.CreateAndSetFocus(
                            GetFocusObjList().ToArray(), 
                            UIFocusableComponent.OperationMode.Cursor, 
                            this.gameObject);
    }

    private void ResetFocud()
    {
        // Replaces the focus parts with the list for the current mode.
        m_FocusCom.SetParts(GetFocusObjList(), false);
    }

    public List<GameObject> GetFocusObjList()
    {
        List<GameObject> objList = new List<GameObject>();
        // The four fixed buttons come first, each taken as the parent of its label, followed by
        // the visible panel's own items.
        objList.Add(TransmissionButtonLabel.transform.parent.gameObject);
        objList.Add(ReceiveButtonLabel.transform.parent.gameObject);
        objList.Add(CourseButtonLabel.transform.parent.gameObject);
        objList.Add(CloseButtonLabel.transform.parent.gameObject);
        if(numMode == TradeMode.Transmission){
            objList.AddRange(SendState.GetFocusObjList());
        }else{
            objList.AddRange(ReceiveState.GetFocusObjList());
        }
        return objList;
    }
#endregion
}
