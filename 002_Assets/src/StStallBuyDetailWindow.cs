/*
 * Drives the street-stall buy detail panel for one auction listing. Init fills in the price, the
 * player's money, the lock icon and the ticket notice from an AuctionDisplayInfo, loads the item
 * description and then the seller's name, and only then hands focus to the panel. The user can
 * switch between a detail tab and a 3D avatar preview, rotate the preview by dragging, open the
 * seller's profile, or press OK to buy. Buying is a chain of coroutines: an optional passphrase
 * dialog, a confirm window, an optional premium-ticket check, then a server buy call whose result
 * code picks a result dialog, with one follow-up call for unlisted codes. While these steps run,
 * m_isUpdatingDesc and IsBuyItemTaskExec make OnChildClick ignore clicks, and the manager's
 * back-key flag is off during a purchase until a result dialog closes.
 */
using UnityEngine;
using System.Collections;
using System;
using Network;
using System.Collections.Generic;

/// <summary>
/// Panel component that gets child click and drag events through the UiPanelControl overrides,
/// which dispatch on the child GameObject's name.
/// </summary>
public class StStallBuyDetailWindow : UiPanelControl
{
    private const string BLUE_COLOR = "[4CCCFF]";

    /// <summary>
    /// Sprite names for the Detail and Preview tab backgrounds. The chosen tab gets SELECT_SPRITE
    /// and the other gets NON_SELECT_SPRITE.
    /// </summary>
    private const string NON_SELECT_SPRITE = "windowFrameBlack";
    private const string SELECT_SPRITE     = "windowFrameWhite";
    private const string DARK_SPRITE       = "windowFrameBlack";

    private readonly Color32 NON_SELECT_COLOR = new Color32(255, 255, 255, 255);
    /// <summary>
    /// Tint for the chosen tab. ClickOK compares m_PreviewButtonBack.color with it to tell whether
    /// the preview tab is open, so the tab colour also records which view is showing.
    /// </summary>
    private readonly Color32 SELECT_COLOR = new Color32(84, 255, 0, 80);

    [SerializeField] private ItemDescPanel m_ItemDescPanel;
    /// <summary>
    /// Item bar whose name, parameter, icon and frame values BuyItem copies into the confirm window
    /// and the first success message.
    /// </summary>
    [SerializeField] private DispItemBarBase m_DispItemBar;
    [SerializeField] private UILabel m_SellerLabel;
    [SerializeField] private UILabel m_TotalPriceLabel;
    [SerializeField] private UILabel m_HaveMoneyLabel;
    /// <summary>
    /// Lock icon, shown only when the listing has a password.
    /// </summary>
    [SerializeField] private UISlicedSprite m_KeySprite;
    [SerializeField] private UILabel m_TitleLabel;

    [SerializeField] private GameObject m_PreviewButton;
    [SerializeField] private UISlicedSprite m_PreviewButtonBack;

    [SerializeField] private GameObject m_DetailButton;
    [SerializeField] private UISlicedSprite m_DetailButtonBack;

    [SerializeField] private GameObject m_BuyButton;

    [SerializeField] private GameObject m_DetailRoot;

    [SerializeField] private GameObject m_PrevRoot;
    /// <summary>
    /// Avatar preview. Start moves it under m_PrevRoot, and ClickOK hides and restores its model
    /// around the purchase dialogs.
    /// </summary>
    [SerializeField] private AvatarPreview m_PrevControl;
    [SerializeField] private Camera m_PrevCam;
    /// <summary>
    /// Its position and scale set the preview camera's viewport in Start.
    /// </summary>
    [SerializeField] private UISlicedSprite m_PrevBack;
    [SerializeField] private UISlicedSprite m_BuyButtonBack;
    [SerializeField] private UILabel m_BuyButtonLabel;
    [SerializeField] private UILabel m_NonEquipMsg;
    [SerializeField] private UILabel m_DetailLabel;
    [SerializeField] private UILabel m_PreviewLabel;
    [SerializeField] private UILabel m_SellerNameLabel;
    [SerializeField] private UILabel m_TotalPriceNameLabel;
    [SerializeField] private UILabel m_HaveMoneyNameLabel;

    /// <summary>
    /// Hidden in Awake. Init shows it only for listings with premium_buyer_flg set.
    /// </summary>
    [SerializeField] private UILabel m_TicketAlertLabel;

    private const int CAM_HEIGHT = 160; // 高さ

    /// <summary>
    /// Listing currently shown. Init sets it and ItemNone resets it. DescSet, GetPCInfo,
    /// CreateSellerProfile and BuyItem all read it.
    /// </summary>
    private AuctionDisplayInfo m_DetailItemInfo;
    /// <summary>
    /// Master item data for the listing's item_no. The preview, the gender check in PrevButtonOnOff
    /// and the shortcut update after a purchase use it.
    /// </summary>
    private ItemElement m_ItemInfo = null;
    /// <summary>
    /// Result of the last DescSet callback. BuyItem passes its attribute and slot data to the
    /// confirm window. OnChildClick refuses OK while m_isUpdatingDesc is set, so this is not read
    /// in the middle of an update.
    /// </summary>
    private ItemDescription.ItemDescInfo m_ItemDescInfo;
    private float m_attDeltaTime = 0;
    private UIFocusableComponent m_FocusCom;

    /// <summary>
    /// True from the start of DescSet until its callback runs. Clicks are ignored during that time.
    /// </summary>
    private bool m_isUpdatingDesc = false;

    /// <summary>
    /// Normalised viewport used for the first ResetPreviewCamera call in Start. The rect computed
    /// from m_PrevBack at the end of Start replaces it.
    /// </summary>
    private readonly Rect m_PrevCameraRect = new Rect(0.520f, 0.1375f, 0.300f, 0.65f);

    /// <summary>
    /// Set while the passphrase dialog, the buy coroutine or the seller profile is open, so
    /// OnChildClick ignores clicks.
    /// </summary>
    private bool _IsBuyItemTaskExec;
    public  bool IsBuyItemTaskExec { get { return _IsBuyItemTaskExec; } set { _IsBuyItemTaskExec = value; } }

    /// <summary>
    /// Write-only switch for the preview camera. It does nothing when no preview control is
    /// assigned.
    /// </summary>
    public bool PrevCameraActive
    {
        set
        {
            if(m_PrevControl != null)
            {
                m_PrevControl.CameraActive = value;
            }
        }
    }

    /// <summary>
    /// SetFocus builds the focus component from the button list before any listing is shown. Init
    /// later refreshes its parts once the description is loaded.
    /// </summary>
    protected override void Awake()
    {
        base.Awake();
        SetFocus();

        m_TicketAlertLabel.enabled = false;

        _IsBuyItemTaskExec = false;
        m_isUpdatingDesc = false;
    }

    /// <summary>
    /// ClickOK and BuyItem run on this component, so deactivating the panel stops them before they
    /// can clear the flag. Clearing it here keeps a reopened panel from ignoring every click.
    /// </summary>
    private void OnDisable()
    {
        _IsBuyItemTaskExec = false;
    }

    /// <summary>
    /// Labels are filled once here. Init does not call SetText again.
    /// </summary>
    private void Start()
    {
        SetText();

        m_PrevControl.transform.parent = m_PrevRoot.transform;
        m_PrevControl.ResetRootPos();
        m_PrevControl.ResetModelTransform();
        m_PrevControl.ResetPreviewCamera(m_PrevCameraRect);

        // Converts the preview background's lower-left corner from UI units to a 0..1 screen
        // fraction. For example, with UIRootWidth 960, panel x 0, background x 200 and width 300,
        // the corner is at 50, and (50 + 480) / 960 gives x ≈ 0.552 and width 300 / 960 = 0.3125.
        float x = (transform.localPosition.x + (m_PrevBack.transform.localPosition.x - m_PrevBack.transform.localScale.x/2f) + GameSystemBase.UIRootWidth / 2f) / GameSystemBase.UIRootWidth;
        float width = m_PrevBack.transform.localScale.x / GameSystemBase.UIRootWidth;
        float y = (transform.localPosition.y + (m_PrevBack.transform.localPosition.y - m_PrevBack.transform.localScale.y/2f) + GameSystemBase.UIRootHeight / 2f) / GameSystemBase.UIRootHeight;
        float height = m_PrevBack.transform.localScale.y / GameSystemBase.UIRootHeight;

        m_PrevControl.ResetPreviewCamera(new Rect(x,y,width,height));
    }

    /// <summary>
    /// Coroutine that resets the panel for a new listing. It re-enables the buy button that
    /// ItemNone may have greyed, selects the Detail tab, decides whether Preview is allowed from
    /// the item kind, then waits for the description and the seller name before giving focus.
    /// </summary>
    public IEnumerator Init(AuctionDisplayInfo auc_info)
    {
        m_DetailItemInfo = auc_info;
        m_ItemInfo = GlobalResources.instance.itemData.find(m_DetailItemInfo.item_no);

        m_TotalPriceLabel.text = CommonUtil.GetTextOfMoneyAmount(m_DetailItemInfo.unitprice, true) + "G";
        m_HaveMoneyLabel.text = CommonUtil.GetTextOfMoneyAmount(StreetStallManager.inst.HaveMoney, false) + "G";
        m_NonEquipMsg.enabled = false;

        if (auc_info.has_password)
        {
            m_KeySprite.enabled = true;
        }
        else
        {
            m_KeySprite.enabled = false;
        }

        m_TicketAlertLabel.enabled = auc_info.premium_buyer_flg;

        m_BuyButtonBack.color   = Color.white;
        m_BuyButton.GetComponent<Collider>().enabled = true;
        m_BuyButtonLabel.color = Color.white;

        // Greys the Preview button first. The switch below turns it back on only for kinds that
        // support a preview.
        PrevButtonOnOff(false);

        m_PrevRoot.SetActive(false);

        m_DetailButtonBack.spriteName = SELECT_SPRITE;
        m_DetailButtonBack.color = SELECT_COLOR;
        m_DetailButton.GetComponent<Collider>().enabled = true;

        m_DetailRoot.SetActive(true);
        m_SellerLabel.transform.parent.gameObject.SetActive(true);

        ItemElement ele = GlobalResources.instance.itemData.find(m_DetailItemInfo.item_no);
        // Weapons and both avatar kinds allow a preview. Armor allows one unless its itemsubKind
        // is 4 or 42. Any other kind leaves Preview greyed.
        switch (ele.itemKind)
        {
            case (byte)ItemElementBase.NewItemKind.WEAPON:
            case (byte)ItemElementBase.NewItemKind.AVATAR_WEAPON:
            case (byte)ItemElementBase.NewItemKind.AVATAR_ARMOR:
                PrevButtonOnOff(true);
                break;
            case (byte)ItemElementBase.NewItemKind.ARMOR:
                if ((ele.itemsubKind != 4) && (ele.itemsubKind != 42))
                {
                    PrevButtonOnOff(true);
                }
                break;
        }

        // Avatar items open straight into the preview tab. ClickPreview also starts the model.
        if (ele.isAvatar)
        {
            ClickPreview();
        }

        // DescSet returns the Coroutine started on this component, so the seller lookup starts
        // only after the description callback has run.
        yield return DescSet();
        yield return GetPCInfo();

        UIFocusManager.RequestFocus(m_FocusCom);
        // The focus list is rebuilt after the description is set, so it includes the objects
        // m_ItemDescPanel reports for the new text.
        m_FocusCom.SetParts(GetFocusObjList(), true);
    }

    /// <summary>
    /// Builds an inventory Bag from the listing's unique number, item number and uneven_type, and
    /// asks ItemDescription to describe it against the manager's m_CompareItem. Everything visible
    /// is filled in the callback, including the count from first_item_count. m_isUpdatingDesc is
    /// cleared only there, so clicks stay blocked until the description arrives.
    /// </summary>
    private Coroutine DescSet()
    {
        m_isUpdatingDesc = true;

        ItemElement ele = GlobalResources.instance.itemData.find(m_DetailItemInfo.item_no);

        var info = new InventoryListResponsePacket.Bag();
        info.itemUniqueNo = m_DetailItemInfo.item_uid;
        info.itemNo = m_DetailItemInfo.item_no;
        info.uneven_reduce = m_DetailItemInfo.uneven_type;

        return StartCoroutine(
            ItemDescription.SetDescription(info, StreetStallManager.inst.m_CompareItem,
                (arg1) =>
            {
                m_ItemDescInfo = arg1;
                m_attDeltaTime = 0;
                AtlasResources.inst.SetItemSpriteAtlas(m_DispItemBar.IconSprite, arg1.iconPath);

                m_ItemDescPanel.DescText = arg1.desc;

                // Shows the non-equip notice when the described item reports isEquip false.
                m_NonEquipMsg.enabled = arg1.isEquip == false;

                m_DispItemBar.SetItemDescInfo(arg1, ele);

                m_DispItemBar.ItemCountLabel.text = m_DetailItemInfo.first_item_count.ToString();

                m_isUpdatingDesc = false;

            }, true));
    }

    /// <summary>
    /// Looks up the seller's profile by owner_no and writes the character name into the seller
    /// label.
    /// </summary>
    private IEnumerator GetPCInfo()
    {
        yield return CommonApi.GetCharacterProfileStart( (obj) =>
                {
                    m_SellerLabel.text = obj.character_name;
                },
                m_DetailItemInfo.owner_no
        );
    }

    /// <summary>
    /// Opens the seller's profile for listings with a positive owner_no. The buy window is hidden
    /// and clicks are blocked until the profile's first callback restores both.
    /// </summary>
    private IEnumerator CreateSellerProfile()
    {
        if (m_DetailItemInfo.owner_no <= 0)
        {
            yield break;
        }

        IsBuyItemTaskExec = true;
        StreetStallManager.inst.BuyWindowVisible(false);

        yield return CommonUtilBase.StartCoroutine(FriendProfileExec.Create((res) =>
        {
            IsBuyItemTaskExec = false;
            StreetStallManager.inst.BuyWindowVisible(true);
        }, (prof) =>
        {//通信OK時にコールバックされます
        }, m_DetailItemInfo.owner_no));
    }
    
    /// <summary>
    /// Fills fixed labels from the manager's numbered text dictionary, its TEXT_KEY texts and the
    /// StringTable.
    /// </summary>
    private void SetText()
    {
        var mane = StreetStallManager.inst;

        m_SellerNameLabel.text = mane.m_TextDict[114];
        m_TotalPriceNameLabel.text = mane.m_TextDict[115];
        m_BuyButtonLabel.text = mane.m_TextDict[116];
        m_DetailLabel.text = mane.GetText(StreetStallManager.TEXT_KEY.BID_DETAIL);
        m_PreviewLabel.text = mane.GetText(StreetStallManager.TEXT_KEY.BID_PREVIEW);
        m_TitleLabel.text = mane.m_TextDict[113];
        m_NonEquipMsg.text = mane.GetText(StreetStallManager.TEXT_KEY.BID_NONEQ);
        m_TicketAlertLabel.text = StringTable.GetStringTable(StringTable.TableData.STREET_STALL_TICKET_ALERT);

        m_HaveMoneyNameLabel.text = StringTable.GetStringTable(StringTable.TableData.SHOP_HAVE_MONEY);
    }

    /// <summary>
    /// Dispatches on the clicked child's name. Every click is dropped while the description is
    /// loading, the manager's search task is running, or a buy, passphrase or profile task is open.
    /// </summary>
    public override void OnChildClick(GameObject component)
    {
        if(m_isUpdatingDesc || StreetStallManager.inst.IsUpdateSearchTask || IsBuyItemTaskExec)
        {
            return;
        }

        switch (component.name)
        {
            case "SellerObject":
                CommonUtilBase.StartCoroutine(CreateSellerProfile());
                break;
            case "DetailButton":
                ClickDetail();
                break;
            case "PreviewButton":
                ClickPreview();
                break;
            case "OKButton":
                StartCoroutine(ClickOK());
                break;
        }
    }

    /// <summary>
    /// Entry point for the OK button. It turns the back key off, hides the preview model while
    /// dialogs are open, asks for the passphrase when the listing has one, then runs BuyItem and
    /// restores the preview if the Preview tab is still selected.
    /// </summary>
    private IEnumerator ClickOK()
    {
        string inputPass = null;   // 合言葉
        StreetStallManager.inst.ChangeBuyBackKeyFlag(false);

        // The model is hidden only when the Preview tab is the selected one, judged by its
        // background tint.
        if (m_PrevControl.PreviewModel != null && m_PreviewButtonBack.color == SELECT_COLOR)
        {
            // プレビューモデル破棄状態にしておく
            m_PrevControl.PreviewModel.gameObject.SetActive(false);
        }
        // 合い言葉が必要
        if (m_DetailItemInfo.has_password)
        {
            // 合言葉入力ダイアログ生成
            StStallPassInputWindow passInput = CommonApiBase.CreateUi("UI Root (2D)", "ui/StreetStall/StStallPassInputWindow").GetComponent<StStallPassInputWindow>();

            passInput.SetModal();

            // Blocks other clicks while the modal passphrase window is open. The loop ends when
            // the window deactivates itself.
            IsBuyItemTaskExec = true;
            // ダイアログ処理待ち
            while (passInput.gameObject.activeSelf)
            {
                yield return null;
            }
            IsBuyItemTaskExec = false;

            // 入力結果受け取る
            inputPass = passInput.AnswerPass;
            bool isOK = passInput.IsOK;

            // ダイアログ破棄
            GameObject.DestroyImmediate(passInput.gameObject);
            passInput = null;

            // On cancel, the model is reactivated and restarted and the back key is turned back on
            // before leaving without buying.
            if (!isOK)
            {
                // 取消
                if (m_PrevControl.PreviewModel != null)
                {
                    m_PrevControl.PreviewModel.gameObject.SetActive(true);
                    m_PrevControl.PreviewStart(m_ItemInfo);
                }
                StreetStallManager.inst.ChangeBuyBackKeyFlag(true);
                yield break;
            }
        }
        IsBuyItemTaskExec = true;
        yield return BuyItem(m_DetailItemInfo, inputPass);
        IsBuyItemTaskExec = false;
        if (m_PrevControl.PreviewModel != null && m_PreviewButtonBack.color == SELECT_COLOR)
        {
            m_PrevControl.PreviewModel.gameObject.SetActive(true);
            m_PrevControl.PreviewStart(m_ItemInfo);
        }
    }

	/// <summary>
	/// 実際にオークション購入処理を行う
	/// </summary>
	/// <param name="in_Item">In item.</param>
    private IEnumerator BuyItem(AuctionDisplayInfo in_Item, string pass)
    {
	    // Turns the back key off again, because BuyItem is the step that talks to the server.
	    StreetStallManager.inst.ChangeBuyBackKeyFlag(false);

        // マネージャに入れとくと便利
        StreetStallManager mane = StreetStallManager.inst;

        // 購入確認ウィンドウ開く
        StStallBuyConfirmWindow confWindow = CommonApiBase.CreateUi(GameConstants.UI_ROOT_PATH, "ui/StreetStall/StStallBuyConfirmWindow", false).GetComponent<StStallBuyConfirmWindow>();

        // Set by the confirm window's callback. The loop below waits for the window to be
        // destroyed before reading it.
        bool isConf = false;
        confWindow.Init(
            (arg1) =>
            {
                isConf = arg1;
            },
            m_DispItemBar.NameLabel.text,
            m_TotalPriceLabel.text,
            m_DispItemBar.ParamLabel.text,
            m_DetailItemInfo.current_item_count.ToString(),
            m_DispItemBar.IconSprite.spriteName,
            m_DispItemBar.IconWaku.spriteName,
            m_DispItemBar.CommonParts.ItemRank,
            m_DispItemBar.CommonParts.TotalSlot,
            m_ItemDescInfo.attribute,
            m_DetailItemInfo);

        // スロット
        confWindow.DispBar.CommonParts.SetSlotIcon(m_ItemDescInfo);

        // Unity's bool conversion on a destroyed Object is false, so this waits until the confirm
        // window has closed itself.
        while (confWindow)
        {
            yield return null;
        }

        if(isConf == false)
        {
            yield break;
        }

        // Premium-buyer listings also need the ticket confirmation. A false result ends the
        // purchase here.
        if (m_DetailItemInfo.premium_buyer_flg) {
            
            // 出品と同じチケットを持っているかチェック
            bool isTicketCheck = false;
            yield return TicketCheck((ticketRes) =>
            {
                isTicketCheck = ticketRes;
            });
            
            if (!isTicketCheck) {
                yield break;
            }
        }

        // 購入
        ServerApiResult resCode = ServerApiResult.Unknown;
        // A connect dialog covers the first buy request.
        CommonUtilBase.CreateConnectDialog();
        if (m_DetailItemInfo.premium_buyer_flg) {

            // 購入者プレミアム出品は購入者プレミア限定出品チケットチェックをする
            long ticketUID = 0;
            // PremiumTicketUID is nullable. When it is null, 0 is sent as the ticket id.
            if (StreetStallManager.inst.PremiumTicketUID != null) {
                ticketUID = (long)StreetStallManager.inst.PremiumTicketUID;
            }
            // The fourth argument is false on this first request and true on the follow-up request
            // further down.
            yield return CommonApi.AuctionBuyStart((obj) =>
            {
                resCode = obj;
            }, in_Item.display_no, in_Item.current_item_count, false, pass, ticketUID);
        }
        else
        {
            yield return CommonApi.AuctionBuyStart((obj) =>
            {
                resCode = obj;
            }, in_Item.display_no, in_Item.current_item_count, false, pass);
        }
        CommonUtilBase.DeleteConnectDialog();

        string itemName = string.Empty;         // 項目名

        // エラーの場合
        if (resCode == ServerApiResult.BuyOverTime)
        {
            // 購入しようとしたが、すでに商品の出品時間を越えてる
            GameObject okWindow = CommonApiBase.CreateUi("UI Root (2D)", "ui/PlayerTower/EditTowerMember/OKWindow");

            var okWindowComponent = okWindow.AddComponent<OKWindow>();
            okWindowComponent.SetModal();
            okWindowComponent.SetText(mane.GetText(StreetStallManager.TEXT_KEY.BPI_DIALOG_TITLE), mane.GetText(StreetStallManager.TEXT_KEY.BPI_DIALOG_MSG));

            // ダイアログ処理待ち
            while (okWindow.activeSelf)
            {
                yield return null;
            }

            // ダイアログ破棄
            GameObject.DestroyImmediate(okWindow);

            StreetStallManager.inst.ChangeBuyBackKeyFlag(true);
            yield break;
        }
        if (resCode == ServerApiResult.BuySuccess)
        {
            itemName = m_DispItemBar.NameLabel.text;

            // 数量が変わるかもしれないのでここで入れる
            SceneManager.questProgressManager.SetTargetItemInfo(in_Item.item_no, in_Item.current_item_count);

            // 成功 ダイアログ出す
            GameObject okWindow = CommonApiBase.CreateUi("UI Root (2D)", "ui/PlayerTower/EditTowerMember/OKWindow");

            var okWindowComponent = okWindow.AddComponent<OKWindow>();
            okWindowComponent.SetText(mane.m_TextDict[120],
                string.Format(mane.m_TextDict[121], itemName, in_Item.current_item_count) + "\n");

            // ダイアログ処理待ち
            while (okWindow.activeSelf)
            {
                yield return null;
            }

            // ダイアログ破棄
            GameObject.DestroyImmediate(okWindow);

            // アイテム系なら倉庫アイテムショートカットの更新
            if (m_ItemInfo.itemKind == (byte)ItemElementBase.NewItemKind.USE)
			{
				yield return ShortCutManager.m_inst.ItemShortCutUpdate(m_ItemInfo.itemNo);
			}

            StreetStallManager.inst.ChangeBuyBackKeyFlag(true);
            // Called after each result dialog except the time-out, not-found and ticket-error
            // paths.
            StreetStallManager.inst.ChangeFirstSelect();
            yield break;
        }
        else if (resCode == ServerApiResult.BuyNotExist)
        {
            // 購入しようとしたが、売却済みor取消済み
            GameObject okWindow = CommonApiBase.CreateUi("UI Root (2D)", "ui/PlayerTower/EditTowerMember/OKWindow");

            var okWindowComponent = okWindow.AddComponent<OKWindow>();
            okWindowComponent.SetText(mane.m_TextDict[122], mane.m_TextDict[123]);

            // ダイアログ処理待ち
            while (okWindow.activeSelf)
            {
                yield return null;
            }

            StreetStallManager.inst.ChangeBuyBackKeyFlag(true);

            // ダイアログ破棄
            GameObject.DestroyImmediate(okWindow);
            yield break;
        }
        else if (resCode == ServerApiResult.SearchPremiumTicketError)
        {
            // チケットチェックエラーの場合は一覧更新する。
            GameObject okWindow = CommonApiBase.CreateUi("UI Root (2D)", "ui/PlayerTower/EditTowerMember/OKWindow");
            
            var okWindowComponent = okWindow.AddComponent<OKWindow>();
            okWindowComponent.SetText(mane.m_TextDict[122], mane.m_TextDict[124]);
            
            // ダイアログ処理待ち
            while (okWindow.activeSelf) {
                yield return null;
            }
            
            // ダイアログ破棄
            GameObject.DestroyImmediate(okWindow);

            StreetStallManager.inst.ChangeBuyBackKeyFlag(true);
            StreetStallManager.inst.ChangeBuySearch(true);
            yield break;
        }

        // 確認なしで再実行する
        if (m_DetailItemInfo.premium_buyer_flg)
        {
            // 購入者プレミアム出品は購入者プレミア限定出品チケットチェックをする
            long ticketUID = 0;
            if (StreetStallManager.inst.PremiumTicketUID != null)
            {
                ticketUID = (long)StreetStallManager.inst.PremiumTicketUID;
            }
            yield return CommonApi.AuctionBuyStart((obj) =>
            {
                resCode = obj;
            }, in_Item.display_no, in_Item.current_item_count, true, pass, ticketUID);
        }
        else
        {
            yield return CommonApi.AuctionBuyStart((obj) =>
            {
                resCode = obj;
            }, in_Item.display_no, in_Item.current_item_count, true, pass);
        }

        switch (resCode)
        {
            case ServerApiResult.BuySuccess:
                ItemElement item = GlobalResources.instance.itemData.find(in_Item.item_no);
                itemName = item.jpName;

                // && binds tighter than ||, so this means any WEAPON, or ARMOR whose itemsubKind
                // is not 4. A non-zero build_count of 3 turns a name N into "N Lv3".
                if (item.itemKind == (byte)ItemElementBase.NewItemKind.WEAPON
                    || item.itemKind == (byte)ItemElementBase.NewItemKind.ARMOR && item.itemsubKind != 4)
                {
                    if (in_Item.build_count != 0)
                    {
                        // 強化値を付ける
                        itemName = itemName + " Lv" + in_Item.build_count;
                    }
                }

                // 成功 ダイアログ出す
                GameObject okWindow2 = CommonApiBase.CreateUi("UI Root (2D)", "ui/PlayerTower/EditTowerMember/OKWindow");

                var okWindowComponent2 = okWindow2.AddComponent<OKWindow>();
                // This message uses the master-data name and first_item_count (with a newline
                // appended), then adds a red line (NGUI colour tag FF0000) from text key 125.
                okWindowComponent2.SetText(mane.m_TextDict[120],
                    string.Format(mane.m_TextDict[121], itemName, in_Item.first_item_count + "\n")
                    + "\n" + "[" + "FF0000" + "]" + mane.m_TextDict[125]);

                // ダイアログ処理待ち
                while (okWindow2.activeSelf)
                {
                    yield return null;
                }

                // ダイアログ破棄
                GameObject.DestroyImmediate(okWindow2);

                StreetStallManager.inst.ChangeBuyBackKeyFlag(true);
                StreetStallManager.inst.ChangeFirstSelect();
                yield break;

            case ServerApiResult.SearchPremiumTicketError:
                // チケットチェックエラーの場合は一覧更新する。
                GameObject okWindow3 = CommonApiBase.CreateUi("UI Root (2D)", "ui/PlayerTower/EditTowerMember/OKWindow");

                var okWindowComponent3 = okWindow3.AddComponent<OKWindow>();
                okWindowComponent3.SetText(mane.m_TextDict[122], mane.m_TextDict[124]);

                // ダイアログ処理待ち
                while (okWindow3.activeSelf) {
                    yield return null;
                }

                // ダイアログ破棄
                GameObject.DestroyImmediate(okWindow3);

                StreetStallManager.inst.ChangeBuyBackKeyFlag(true);
                StreetStallManager.inst.ChangeBuySearch(true);

                yield break;

            // These three codes fall through to one shared error message from text key 126.
            case ServerApiResult.BuyErrCause:
                // 姿、銀行使用不可アイテム、装備中（装備中購入チェック）
            case ServerApiResult.BuySeller:
                // 自分の買い物中断
            case ServerApiResult.BuyMoney:
                // お金不足の再チェック（二人購入時）

                // エラーだったので、とりあえずエラーだけ出す
                GameObject okWindow = CommonApiBase.CreateUi("UI Root (2D)", "ui/PlayerTower/EditTowerMember/OKWindow");

                var okWindowComponent = okWindow.AddComponent<OKWindow>();
                okWindowComponent.SetText(mane.m_TextDict[122], mane.m_TextDict[126]);

                // ダイアログ処理待ち
                while (okWindow.activeSelf)
                {
                    yield return null;
                }

                // ダイアログ破棄
                GameObject.DestroyImmediate(okWindow);

                StreetStallManager.inst.ChangeBuyBackKeyFlag(true);
                StreetStallManager.inst.ChangeFirstSelect();

                yield break;

            // Any other code shows the generic buy-error string and breaks to the shared ending
            // below, which restores the back key and resets the selection.
            default:
                // 購入しようとしたが、売却済みor取消済み
                GameObject okWindow4 = CommonApiBase.CreateUi("UI Root (2D)", "ui/PlayerTower/EditTowerMember/OKWindow");

                var okWindowComponent4 = okWindow4.AddComponent<OKWindow>();
                okWindowComponent4.SetText(mane.m_TextDict[122],
                                           StringTable.GetStringTable(StringTable.TableData.STREET_STALL_BUY_ERROR));

                // ダイアログ処理待ち
                while (okWindow4.activeSelf)
                {
                    yield return null;
                }

                // ダイアログ破棄
                GameObject.DestroyImmediate(okWindow4);

                break;
        }

        StreetStallManager.inst.ChangeBuyBackKeyFlag(true);
        StreetStallManager.inst.ChangeFirstSelect();
        yield break;
    }

    /// <summary>
    /// Reports through result whether a premium ticket may be spent. It loads the ticket count
    /// first. With none, it shows either an info dialog or an offer to open the paid shop, then
    /// reports false. Otherwise it asks the user to confirm spending one. result is called once on
    /// every path that finishes.
    /// </summary>
    private IEnumerator TicketCheck(Action<bool> result)
    {
        // 購入者プレミア限定出品販売チケットの所持枚数取得
        CommonUtilBase.CreateConnectDialog();
        yield return StreetStallManager.inst.LoadPremiumTicketCount();
        CommonUtilBase.DeleteConnectDialog();

        if (StreetStallManager.inst.PremiumTicketCount <= 0) {
            // 購入者プレミア限定出品チケットがなければAC課金ショップに飛ばす

            if (AvabelSetting.Instance.GetDataOnPlatform().IgnoreACShop) {
                // AC課金ショップを除外できるプラットフォームでは案内のみ表示する
                OkWindowExec okwExec = OkWindowExec.Create((okRes) =>
                {
                }, StringTable.GetStringTable(StringTable.TableData.PREMIUM_TICKET_SHORTAGE_TITLE), StringTable.GetStringTable(StringTable.TableData.PREMIUM_TICKET_GET_CAPTION));

                while (okwExec)
                {
                    yield return null;
                }

            } else {
                bool isGoShop = false;
                YesNoExec yesNoExec = YesNoExec.Create((isYes) =>
                {
                    isGoShop = isYes;
                }, StringTable.GetStringTable(StringTable.TableData.PREMIUM_TICKET_SHORTAGE_TITLE), StringTable.GetStringTable(StringTable.TableData.PREMIUM_TICKET_GET_CAPTION));

                yesNoExec.SetButtonText("[FFFF00]" + StringTable.GetStringTable(StringTable.TableData.AUCTION_GOTO_ACSHOP_BUTTON), StringTable.GetStringTable(StringTable.TableData.COMMON_CANCEL));

                while (yesNoExec)
                {
                    yield return null;
                }

                if (isGoShop)
                {
                    // Hides the buy menu while the paid shop is open and waits until the shop
                    // object is destroyed before showing the menu again and hiding the main UI.
                    StreetStallManager.inst.ScreenInOutItemBuyMenu(false);
                    GameObject obj = PaidShop.PaidShopManager.Create((res) =>
                    {

                    }, PaidShop.PaidShopCategory.ItemGacha, AvabelSetting.Instance.GetDataOnPlatform().ACShopGachaIdAuction).gameObject;

                    while (obj != null)
                    {
                        yield return null;
                    }

                    StreetStallManager.inst.ScreenInOutItemBuyMenu(true);
                    UIManager.MainUIVisible = false;
                }
            }
            result(false);
            yield break;
        }

        string itemName = string.Empty;
        ItemElement itemElem = null;
        // PremiumTicketItemNo is nullable. The name stays empty when it is null or the item is not
        // in master data.
        if (StreetStallManager.inst.PremiumTicketItemNo != null) {
            itemElem = GlobalResources.instance.itemData.find((int)StreetStallManager.inst.PremiumTicketItemNo);
            if (itemElem != null) {
                itemName = itemElem.jpName;
            }
        }
        bool isBuyOK = false;
        int ticketNum = StreetStallManager.inst.PremiumTicketCount;
        YesNoExec yesno = YesNoExec.Create((isYes) =>
        {
            isBuyOK = isYes;
        }, StringTable.GetStringTable(StringTable.TableData.PREMIUM_TICKET_USE_TITLE), string.Format("{0}\n[{1}]{2}:{3}→{4}", StringTable.GetStringTable(StringTable.TableData.PREMIUM_TICKET_USE_MESSAGE), "FF0000", itemName, ticketNum, ticketNum - 1));
        
        while (yesno) {
            yield return null;
        }
        
        if (!isBuyOK) {
            result(false);
            yield break;
        }

        result(true);
        yield break;
    }

    /// <summary>
    /// Switches to the Detail tab. The preview model is left as is; only m_PrevRoot is deactivated.
    /// </summary>
    private void ClickDetail()
    {
        m_PreviewButtonBack.spriteName = NON_SELECT_SPRITE;
        m_PreviewButtonBack.color = NON_SELECT_COLOR;
        m_DetailButtonBack.spriteName = SELECT_SPRITE;
        m_DetailButtonBack.color = SELECT_COLOR;
        m_SellerLabel.transform.parent.gameObject.SetActive(true);

        m_DetailRoot.SetActive(true);

        m_PrevRoot.SetActive(false);
    }

    /// <summary>
    /// Switches to the Preview tab. It reactivates a model that ClickOK may have hidden and
    /// restarts the preview for m_ItemInfo every time, so m_ItemInfo must already be set.
    /// </summary>
    private void ClickPreview()
    {
        m_PreviewButtonBack.spriteName = SELECT_SPRITE;
        m_PreviewButtonBack.color = SELECT_COLOR;
        m_DetailButtonBack.spriteName = NON_SELECT_SPRITE;
        m_DetailButtonBack.color = NON_SELECT_COLOR;

        m_DetailRoot.SetActive(false);
        m_SellerLabel.transform.parent.gameObject.SetActive(false);
        m_PrevRoot.SetActive(true);
        if(m_PrevControl.PreviewModel != null && !m_PrevControl.PreviewModel.gameObject.activeSelf)
        {
            m_PrevControl.PreviewModel.gameObject.SetActive(true);
        }
        m_PrevControl.PreviewStart(m_ItemInfo);
    }

    /// <summary>
    /// Enables Preview only when isVisible is true and the item is Unisex or its gender minus one
    /// equals the player avatar's sex_no. For example, gender 2 matches sex_no 1. Otherwise the
    /// button is greyed and its collider disabled. It reads m_ItemInfo, which Init sets before
    /// calling it.
    /// </summary>
    private void PrevButtonOnOff(bool isVisible)
    {
        int myGender = NetManager.inst.mainPlayer.FieldPlayerCtrl.GetAvatar.sex_no;
        if ((m_ItemInfo.gender == (int)ItemGenderFlag.Unisex || m_ItemInfo.gender - 1 == myGender)
                && isVisible)
        {
            m_PreviewButton.GetComponent<Collider>().enabled = true;
            m_PreviewButtonBack.spriteName = NON_SELECT_SPRITE;
            m_PreviewButtonBack.color = NON_SELECT_COLOR;
            m_PreviewLabel.color = Color.white;
        }
        else
        {
            m_PreviewButton.GetComponent<Collider>().enabled = false;
            m_PreviewButtonBack.spriteName = NON_SELECT_SPRITE;
            m_PreviewButtonBack.color = Color.gray;
            m_PreviewLabel.color = Color.gray;
        }
    }

    /// <summary>
    /// Dragging the PrevBack child spins the model around Y against the horizontal drag. A drag of
    /// +10 lowers the angle by 10.
    /// </summary>
    public override void OnChildDrag(GameObject _component, Vector2 _delta)
    {
        switch (_component.name)
        {
            case "PrevBack":
                if (m_PrevControl != null)
                {
                    Vector3 temp = m_PrevControl.ModelAngle;
                    temp.y = temp.y - _delta.x;
                    m_PrevControl.ModelAngle = temp;
                }
                break;
        }
    }

    /// <summary>
    /// Clears the panel when no listing is selected. Text is blanked and all three buttons are
    /// greyed and made unclickable until the next Init re-enables them.
    /// </summary>
    public void ItemNone()
    {
        m_ItemDescPanel.DescText = string.Empty;
        m_SellerLabel.text = string.Empty;

        m_TotalPriceLabel.text = string.Empty;
        m_HaveMoneyLabel.text = string.Empty;

        m_DispItemBar.ItemNone();

        m_DetailItemInfo = default(AuctionDisplayInfo);

        m_PreviewButtonBack.color = Color.gray;
        m_PreviewButtonBack.spriteName = NON_SELECT_SPRITE;
        m_PreviewButton.GetComponent<Collider>().enabled = false;
        m_DetailButtonBack.color = Color.gray;
        m_DetailButtonBack.spriteName = NON_SELECT_SPRITE;
        m_DetailButton.GetComponent<Collider>().enabled = false;
        m_BuyButtonLabel.color = Color.gray;
        m_BuyButtonBack.color   = Color.gray;
        m_BuyButton.GetComponent<Collider>().enabled = false;
        m_KeySprite.enabled = false;
        m_NonEquipMsg.enabled = false;

        m_PrevRoot.SetActive(false);
    }

    /// <summary>
    /// Market-check mode hides the buy button entirely. ChangeNormalMode shows it again.
    /// </summary>
    public void ChangeCheckMarketMode()
    {
        m_BuyButton.SetActive(false);
    }

    public void ChangeNormalMode()
    {
        m_BuyButton.SetActive(true);
    }

    /// <summary>
    /// Stops the avatar preview when the panel is destroyed.
    /// </summary>
    private void OnDestroy()
    {
        m_PrevControl.PreviewEnd();
    }

    /// <summary>
    /// Creates the cursor-mode focus component over the panel's focusable objects.
    /// </summary>
    private void SetFocus()
    {
        // フォーカス移動処理
        m_FocusCom = UIFocusableComponent.CreateAndSetFocus(
            GetFocusObjList().ToArray(),
            UIFocusableComponent.OperationMode.Cursor,
            gameObject);

        // Cancel sends focus back to the item selection window.
        m_FocusCom.onCancelKeyAction = ()=>
        {
            // ひとつ前の画面にフォーカスを返す
            StreetStallManager.inst.ReqFocusBuyItemSelectWindow();
        };
    }

    /// <summary>
    /// フォーカス許可するゲームオブジェクトのリスト取得
    /// </summary>
    private List<GameObject> GetFocusObjList()
    {
        // Focus order is the Detail button, the Preview button, the description panel's scroll
        // objects, then the Buy button.
        List<GameObject> focusObjList = new List<GameObject>();

        // 詳細ボタン、プレビューへ
        focusObjList.Add(m_DetailButton);
        focusObjList.Add(m_PreviewButton);
        // 説明文のスクロール
        focusObjList.AddRange(m_ItemDescPanel.GetFocusObjList());
        // 購入ボタン
        focusObjList.Add(m_BuyButton);

        return focusObjList;
    }
}
