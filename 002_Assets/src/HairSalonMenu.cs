/*
 * Runs the hair salon screen, where the player previews and buys changes to hair type, hair color,
 * face type and skin color. Awake builds one HairSalonCategory per category and the focus
 * handlers. Start loads cleared quests, money and owned items, clones the player's avatar, builds
 * the bars, and then calls ClickReset to select the current look. Clicking a bar stores that
 * category's choice, refreshes prices and the OK button, and rebuilds the preview model from the
 * clone. OK or a makeup stone sends all four IDs to the server; on success the screen reloads
 * through Init or closes. The flags m_isProcessing, avatarUpdating and isBackKey block input while
 * dialogs, network calls or model loads are running.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class HairSalonMenu : UiPanelControl
{
    /// <summary>
    /// Number of reusable bar slots per page; UpdateBar also uses it to turn a page index into the
    /// first element index.
    /// </summary>
    public const int MAX_BAR_NUM = 10;
    static readonly Color32 SELECT_COLOR = new Color32(84, 255, 0, 128);

    /// <summary>ヘアサロンのカテゴリ列挙型</summary>
    public enum SalonCategory
    {
        /// <summary>髪型</summary>
        HairType,
        /// <summary>髪色</summary>
        HairColor,
        /// <summary>顔</summary>
        FaceType,
        /// <summary>肌色</summary>
        SkinColor,
        /// <summary>
        /// Used as the array length for the per-category arrays, so each value before it is an
        /// index. ChangeHairTask reads indexes 0 to 3 in this order.
        /// </summary>
        ENUM_COUNT,
        /// <summary>未設定</summary>
        NONE = -1,
    }

    /// <summary>
    /// Money from the last ChrStat response; IsMoney compares the sum of changed prices against it.
    /// </summary>
    int haveMoney = 0;
    List<HairSalonBar> m_HairSalonBarList = null;
    /// <summary>
    /// Chooses whether the preview keeps the player's head item: when true UpdateAvatar copies the
    /// real headId, when false it sets headId to 0.
    /// </summary>
    bool m_IsHead = false;
    /// <summary>
    /// Bar highlighted on the visible page. Page changes reset it, and it is set again only if that
    /// category's selected element is on the new page.
    /// </summary>
    HairSalonBar m_NowSelectBar = null;
    /// <summary>
    /// IDs of quests cleared at least once, filled in Start and passed to every category when its
    /// element list is built.
    /// </summary>
    HashSet<int> m_QuestClearNoList = null;
    /// <summary>
    /// Holds the name of the CategorySort method; each category bar gets this string as the
    /// callback to invoke on this object when it is selected.
    /// </summary>
    const string EVENT_METHOD_NAME = "CategorySort";
    const string CATEGORY_BAR_RESOURCE = "ui/ItemBag/CategoryBar";
    SalonCategory m_SelectSalonCategory = SalonCategory.HairType;
    /// <summary>
    /// Bag and garage entries together. The same item number can appear in several entries, and
    /// IsHaveItem adds them up.
    /// </summary>
    List<InventoryListResponsePacket.Bag> m_ItemList = null;
    /// <summary>
    /// Clone of the player's avatar that UpdateAvatar changes for the preview, so the real avatar
    /// changes only after the server accepts.
    /// </summary>
    AvatarDisplay m_AvaDisp = null;
    /// <summary>
    /// Back-key gate. It is cleared during network calls, model loads and dialogs and set again
    /// when they finish.
    /// </summary>
    private bool isBackKey = false;

    [SerializeField] UILabel m_MsgLabel;
    [SerializeField] UILabel m_HeadOnOffLabel;
    [SerializeField] ScrollBarPanel m_ScrollBarPanel;
    [SerializeField] UILabel m_CancelLabel;
    [SerializeField] BarPageControl m_BarPageCtrl;
    [SerializeField] UISprite m_HeadOnOffSprite;

    [SerializeField] GameObject m_helpBookButton;

    // CategoryBar
    [SerializeField] UILabel m_SalonCategoryButtonLabel;
    [SerializeField] UIGrid m_SalonCategoryGrid;
    [SerializeField] TweenScale m_SalonCategoryTweenScale;
    [SerializeField] BoxCollider m_SalonCategoryCollider;
    /// <summary>
    /// Fixed at one slot per category. Awake allocates it again, and CreateCategoryBar fills it in
    /// Start.
    /// </summary>
    CategoryBar[] m_SalonCategoryBarArray = new CategoryBar[(int)SalonCategory.ENUM_COUNT];

    [SerializeField] UILabel m_ResetButtonLabel;
    [SerializeField] UILabel m_HaveMoneyLabel;
    [SerializeField] UILabel m_HaveMoneyValLabel;
    [SerializeField] UILabel m_SumMoneyLabel;
    [SerializeField] UILabel m_SumMoneyValLabel;
    [SerializeField] UILabel m_OKButtonLabel;
    [SerializeField] UISprite m_OKButtonSprite;
    [SerializeField] ScrollBarPanel m_PriceScrollBarPanel;
    [SerializeField] UISprite m_StoneBuyButtonSprite;
    [SerializeField] UILabel m_StoneBuyButtonLabel;
    List<HairSalonPriceBar> m_HairSalonPriceBarList = null;

    /// <summary>
    /// Per-category selection, change and price state. Everything else indexes it by
    /// (int)SalonCategory.
    /// </summary>
    HairSalonCategory[] m_SalonCategoryDataArray = null;

    [SerializeField] GameObject m_zoomInButtonObj;
    [SerializeField] TweenScale m_zoomInTween;
    [SerializeField] GameObject m_zoomOutButtonObj;
    [SerializeField] TweenScale m_zoomOutTween;

    /// <summary>
    /// True while a stone dialog from StoneBuyTask is open. During that time the full-screen
    /// collider is enabled to swallow clicks, and its "Collider" click must not toggle the category
    /// list.
    /// </summary>
    bool m_BuyStoneNow = false;
    /// <summary>
    /// Set while ClickCancel runs, so neither the cancel button nor the back key can start a second
    /// one.
    /// </summary>
    bool isCanceled { get; set; }

    HelpBookElement m_helpBookElement = null;

    UIFocusableComponent m_FocusCom;
    UIFocusableComponent m_CatFocus;

    /// <summary>
    /// While true, OnChildClick ignores every click. It starts true in Awake and becomes false once
    /// Start's ClickReset finishes.
    /// </summary>
    bool m_isProcessing;

    //-----------------------------------------------------------------
    // 初期化.
    //-----------------------------------------------------------------
    public static HairSalonMenu Create()
    {
        // Instantiates the panel prefab under the UI root; Awake and then Start run on the new
        // object.
        var obj = CommonApiBase.CreateUi(GameConstants.UI_ROOT_PATH, "ui/HairSalonMenu/HairSalonMenu");
        HairSalonMenu retObj = obj.GetComponent<HairSalonMenu>();

        retObj.gameObject.transform.localPosition = Vector3.zero;

        return retObj;
    }

    protected override void Awake()
    {
        base.Awake();
        isBackKey = true;
        //ベース
        m_ItemList = new List<InventoryListResponsePacket.Bag>();
        m_QuestClearNoList = new HashSet<int>();
        m_HairSalonBarList = new List<HairSalonBar>();
        m_HairSalonPriceBarList = new List<HairSalonPriceBar>();
        m_IsHead = false;
        m_SelectSalonCategory = SalonCategory.HairType;
        m_NowSelectBar = null;
        // Keeps clicks blocked until Start has built the lists and ClickReset has selected the
        // current look.
        m_isProcessing = true;

        m_SalonCategoryBarArray = new CategoryBar[(int)SalonCategory.ENUM_COUNT];

        // UiComponentControl付与.
        m_HeadOnOffLabel.transform.parent.gameObject.AddComponent<UiComponentControl>().panelControll = this;
        m_CancelLabel.transform.parent.gameObject.AddComponent<UiComponentControl>().panelControll = this;
        m_OKButtonLabel.transform.parent.gameObject.AddComponent<UiComponentControl>().panelControll = this;
        m_ResetButtonLabel.transform.parent.gameObject.AddComponent<UiComponentControl>().panelControll = this;
        m_SalonCategoryButtonLabel.transform.parent.gameObject.AddComponent<UiComponentControl>().panelControll = this;
        m_SalonCategoryCollider.gameObject.AddComponent<UiComponentControl>().panelControll = this;
        m_StoneBuyButtonLabel.transform.parent.gameObject.AddComponent<UiComponentControl>().panelControll = this;
        m_helpBookButton.AddComponent<UiComponentControl>().panelControll = this;
        m_zoomInButtonObj.AddComponent<UiComponentControl>().panelControll = this;
        m_zoomOutButtonObj.AddComponent<UiComponentControl>().panelControll = this;

        // Starts with the zoom-in tween reversed and zoom-out played. StartZoomOut leaves the pair
        // in this same state.
        m_zoomInTween.Play(false);
        m_zoomOutTween.Play(true);

        // OK and stone-buy stay unclickable until SetRightInfo finds a change it can enable them
        // for.
        m_OKButtonSprite.transform.parent.GetComponent<Collider>().enabled = false;
        m_StoneBuyButtonSprite.transform.parent.GetComponent<Collider>().enabled = false;

        // On platforms flagged IgnoreACShop the stone-buy button is hidden, and SetRightInfo never
        // re-enables it.
        if (AvabelSetting.Instance.GetDataOnPlatform().IgnoreACShop)
        {
            m_StoneBuyButtonSprite.transform.parent.gameObject.SetActive(false);
        }

        SetText();

        m_BarPageCtrl.MaxPage = 1;
        m_BarPageCtrl.NowPage = 1;
        // Runs on each page turn: it refills the ten slots for the new page and highlights the
        // slot showing the current category's selected element, if it is on that page. The lambda
        // reads m_SalonCategoryDataArray only when called, after the array is filled below.
        m_BarPageCtrl.UpdateFunc = (nowPage) =>
        {
            //中身を更新
            UpdateBar();
            //選択状態をクリア
            m_NowSelectBar = null;
            //もし選択中のものがあったら、ハイライト黄色に変更
            foreach (var it in m_HairSalonBarList)
            {
                if (it.SalonElement == m_SalonCategoryDataArray[(int)m_SelectSalonCategory].SelectElement)
                {
                    it.ChangeColor(true);
                    m_NowSelectBar = it;
                    break;
                }
            }
        };

        // Creates one category object per enum value 0 to ENUM_COUNT-1.
        m_SalonCategoryDataArray = new HairSalonCategory[(int)SalonCategory.ENUM_COUNT];
        for (int i = 0; i < m_SalonCategoryDataArray.Length; i++)
        {
            m_SalonCategoryDataArray[i] = new HairSalonCategory((SalonCategory)i);
        }

        SetHelpBookElement();

        // Must run in Awake because CreateCategoryBar and UpdateBar, called from Start, use
        // m_FocusCom and m_CatFocus. The bar lists are still empty here, so the focus lists are
        // filled in later.
        SetFocus();
    }

    /// <summary>
    /// 表示テキストをセット
    /// </summary>
    void SetText()
    {
        m_MsgLabel.text = StringTable.GetStringTable(StringTable.TableData.HAIRSALON_MESSAGE);
        m_HeadOnOffLabel.text = StringTable.GetStringTable(StringTable.TableData.HAIRSALON_HEAD_ON);
        m_HaveMoneyLabel.text = StringTable.GetStringTable(StringTable.TableData.HAIRSALON_HAVE_MONEY);
        m_SumMoneyLabel.text = StringTable.GetStringTable(StringTable.TableData.HAIRSALON_SUM_MONEY);
        m_CancelLabel.text = StringTable.GetStringTable(StringTable.TableData.COMMON_CANCEL);
        m_OKButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.HAIRSALON_CHANGE);
        m_ResetButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.HAIRSALON_RESET);
        m_SalonCategoryButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.HAIRSALON_HAIR_TYPE);
        m_StoneBuyButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.HAIRSALON_STONE_BUY);
    }

    /// <summary>
    /// ヘルプウィンドウをセット
    /// </summary>
    void SetHelpBookElement()
    {
        // The help button stays visible only when an enabled invite entry for this window leads to
        // a help book element.
        var ele = GlobalResources.instance.contentInviteData.Find(UiWindowNameEnum.HairSalonMenu);
        if (ele != null && ele.Value.isEnable)
        {
            m_helpBookElement = GlobalResources.instance.helpBookData.find(ele.Value.help_book_id);
        }
        // 対象の事前案内が存在しなければ、ボタンを非表示
        if (m_helpBookElement == null)
        {
            m_helpBookButton.SetActive(false);
        }
    }

    //-----------------------------------------------------------------
    // 処理関数.
    //-----------------------------------------------------------------
    /// <summary>
    /// 開始時のコルーチン
    /// </summary>
    IEnumerator Start()
    {
        // Back key is disabled until the whole setup sequence below has finished.
        isBackKey = false;
        //一度でもクリアしたクエスト番号
        yield return CommonApi.QuestClearListStart(
            (arg1) =>
            {
                // Only a found result fills the cleared-quest set; on any other result it stays
                // empty.
                if (arg1.result == ServerApiResult.found)
                {
                    foreach (var it in arg1.infoS)
                    {
                        m_QuestClearNoList.Add(it.quest_id);
                    }
                }
            }
        );

        //所持金情報取得
        yield return NetManager.inst.ExchangePacket<ChrStatResponsePacket>(
            (arg1) =>
            {
                haveMoney = arg1.inHaveMoney;
                // Formats with thousands separators and a G suffix, for example 1234567 becomes
                // "1,234,567G".
                m_HaveMoneyValLabel.text = string.Format("{0:#,0}G", arg1.inHaveMoney);
            }, new ChrStatRequestPacket());

        // Clones the avatar so preview edits never touch PlayerController's avatar.
        m_AvaDisp = (AvatarDisplay)PlayerController.inst.GetAvatar.Clone();

        // Owned items must be loaded before ClickReset, whose ClickBar call reaches IsHaveItem.
        yield return GetItemList();

        CreateCategoryBar();

        // Element lists must exist before CreateBar, because it uses ElementListCount to work out
        // the page count.
        CreateList();

        CreateBar();

        UpdateBar();

        // Price bars must exist before ClickReset, because SetRightInfo indexes
        // m_HairSalonPriceBarList by category.
        CreatePriceBar();

        // Selects each category's current setting. When any category has no selection, ClickReset
        // skips its dialog. It ends by setting m_isProcessing to false.
        yield return ClickReset();

        // Run last, after the avatar is known, to enable or grey out the head toggle.
        CheckHeadButton();
        isBackKey = true;
    }

    /// <summary>
    /// Reload after a successful change: it fetches items again, rebuilds the element lists from
    /// the updated data, clears selections and reselects the now-current look.
    /// </summary>
    IEnumerator Init()
    {
        isBackKey = false;
        CommonUtil.CreateConnectDialog();

        yield return GetItemList();

        CreateList();

        UpdateBar();

        // Drops every category's selection and the highlighted bar before ClickReset picks new
        // ones.
        foreach (var it in m_SalonCategoryDataArray)
        {
            it.SetSelectElement(null);
        }
        m_NowSelectBar = null;

        yield return ClickReset();

        CommonUtil.DeleteConnectDialog();
        isBackKey = true;
        // Refreshes the cursor targets with the rebuilt bars; UpdateBar passes false, this passes
        // true.
        m_FocusCom.SetParts(GetFocusObjList(), true);
    }

    void CreateList()
    {
        foreach (var it in m_SalonCategoryDataArray)
        {
            // Each category builds its selectable elements, with the cleared-quest set passed in.
            it.CreateElemntList(m_QuestClearNoList);
        }
    }

    /// <summary>
    /// 右上の金額バー生成
    /// </summary>
    void CreatePriceBar()
    {
        // Creates one price bar per category and binds bar idx to category idx, so list position
        // equals (int)SalonCategory.
        m_PriceScrollBarPanel.CreateAndSetBar<HairSalonPriceBar>(
            (bar, idx) => { bar.SetSalonCategory((SalonCategory)idx); },
            (list) => { m_HairSalonPriceBarList = list; },
            (int)SalonCategory.ENUM_COUNT, HairSalonPriceBar.RESOURCE_PATH, this);
    }

    /// <summary>
    /// ヘアサロンバー生成
    /// </summary>
    void CreateBar()
    {
        // Creates MAX_BAR_NUM slots that are reused on every page; Idx is the slot position 0 to
        // 9, not an element index.
        m_ScrollBarPanel.CreateAndSetBar<HairSalonBar>(
            (bar, idx) =>
            {
                bar.Idx = idx;
            },
            (list) => { m_HairSalonBarList = list; },
            //1ページ当たりの、最大表示数.
            MAX_BAR_NUM,
            //Resourcesから呼び出すprefabファイル名.
            "ui/HairSalonMenu/HairSalonBar", this);

        // Barの中身を生成した後、次ページ・前ページへのページ送りの最大数を判断
        m_BarPageCtrl.CalcMaxPage(m_SalonCategoryDataArray[(int)m_SelectSalonCategory].ElementListCount, MAX_BAR_NUM);
    }

    void UpdateBar()
    {
        // First element index for the page: page index 2 gives elements 20 to 29 across the ten
        // slots.
        int index = (m_BarPageCtrl.NowPageAsIdx * MAX_BAR_NUM);
        foreach (var it in m_HairSalonBarList)
        {
            // Each slot gets element index + slot from the selected category.
            m_SalonCategoryDataArray[(int)m_SelectSalonCategory].SetupBar(it, index);
            ++index;
        }
        m_ScrollBarPanel.ScrollReset(false);
        // Refreshes the focus targets, since the bar contents have changed.
        m_FocusCom.SetParts(GetFocusObjList(), false);
    }

    public override void OnChildClick(GameObject component)
    {
        // Drops clicks on disabled colliders and while a dialog, network task or model load is
        // running.
        if (!component.GetComponent<Collider>().enabled || m_isProcessing || avatarUpdating)
        {
            return;
        }

        // Dispatch goes by GameObject name, so renaming a prefab object silently disconnects its
        // button.
        switch (component.name)
        {
            case "HairSalonBar":
                ClickBar(component);
                break;
            case "HeadButton":
                ClickHeadButton();
                break;
            case "CancelButton":
                if (!isCanceled)
                {
                    // The isCanceled check keeps a repeated click from opening a second
                    // confirmation while ClickCancel is still running.
                    StartCoroutine(ClickCancel());
                }
                break;
            case "SalonCategoryButton":
                CategoryOpen();
                break;
            case "ZoomInButton":
                StartZoomIn();
                break;
            case "ZoomOutButton":
                StartZoomOut();
                break;
            case "OKButton":
                StartCoroutine(ClickOK());
                break;
            case "ResetButton":
                StartCoroutine(ClickReset());
                break;
            case "StoneBuyButton":
                ClickStoneBuyButton();
                break;
            case "HelpBookButton":
                ClickHelpBookButton();
                break;
            // Full-screen collider, enabled only while the category list is open, so a click
            // outside the list toggles it closed. While the stone dialog is open the same collider
            // just absorbs clicks.
            case "Collider":
                if (!m_BuyStoneNow)
                {
                    CategoryOpen();
                }
                break;
        }
    }

    public override void OnBackKey()
    {
        //キャンセル押下
        if (isBackKey && !isCanceled)
        {
            StartCoroutine(ClickCancel());
        }
    }

    public override void OnChildPress(GameObject component, bool isPressed)
    {
        switch (component.name)
        {
            case "RotCol":
                // Holding the rotation area sets IsRotate, and releasing it clears it.
                HairSalonManager.Instance.IsRotate = isPressed;
                break;
            default:
                break;
        }
    }

    /// <summary>拡大開始</summary>
    void StartZoomIn()
    {
        // The tweens flip only if the manager accepted the zoom, so the buttons stay in step with
        // the camera.
        if (HairSalonManager.Instance.StartZoomIn())
        {
            m_zoomInTween.Play(true);
            m_zoomOutTween.Play(false);
        }
    }

    /// <summary>縮小開始</summary>
    void StartZoomOut()
    {
        if (HairSalonManager.Instance.StartZoomOut())
        {
            m_zoomInTween.Play(false);
            m_zoomOutTween.Play(true);
        }
    }

    /// <summary>キャンセルボタン処理↑、確認ダイアログを続けて表示する</summary>
    IEnumerator ClickCancel()
    {
        m_isProcessing = true;
        isCanceled = true;
        // Closes straight away when nothing changed; otherwise closing waits for a yes in the
        // dialog.
        bool result = true;
        // 変更を行ったかどうかの確認
        bool isChenged = false;
        foreach (var it in m_SalonCategoryDataArray)
        {
            if (it.IsChanged)
            {
                isChenged = true;
                break;
            }
        }
        if (isChenged)
        {
            result = false;
            YesNoWindow ynw = YesNoWindow.Create((arg1) =>
            {
                result = arg1;
            });
            ynw.SetModal();
            ynw.SetButtonText(StringTable.GetStringTable(StringTable.TableData.COMMON_YES), StringTable.GetStringTable(StringTable.TableData.COMMON_NO));
            ynw.SetText(StringTable.GetStringTable(StringTable.TableData.COMMON_CANCEL), StringTable.GetStringTable(StringTable.TableData.HAIRSALON_CANCEL_CONFIRM));
            // Waits until the dialog deactivates itself. The null checks also end the wait if the
            // dialog object is gone.
            while (ynw != null && ynw.gameObject != null && ynw.gameObject.activeSelf)
            {
                yield return null;
            }
            if (ynw != null && ynw.gameObject != null)
            {
                DestroyImmediate(ynw.gameObject);
            }
        }

        // On no, the panel stays open and both flags are cleared below.
        if (result)
        {
            //終了関数
            yield return HairSalonManager.Instance.Close();
        }
        isCanceled = false;
        m_isProcessing = false;
    }

    /// <summary>リセットボタン処理</summary>
    IEnumerator ClickReset()
    {
        m_isProcessing = true;
        isBackKey = false;
        // 変更を行ったかどうかの確認
        bool isChenged = false;
        // isNonSelect is set when any category has no selected preview; in that case current
        // settings are applied without asking.
        bool isNonSelect = false;
        foreach (var it in m_SalonCategoryDataArray)
        {
            if (!isChenged && it.IsChanged)
            {
                isChenged = true;
            }
            if (!isNonSelect && !it.IsSelected) // 1つでもプレビューが未選択だったら確認を出して選択させる
            {
                isNonSelect = true;
            }
        }

        // ダイアログを出さないパターンは先に返す
        if (!isNonSelect && !isChenged)
        {
            isBackKey = true;
            m_isProcessing = false;
            yield break;
        }
        // The confirmation appears only when every category has a selection and at least one
        // differs from the current look.
        if (!isNonSelect)
        {
            bool result = false;
            // 現在変更中のアバター情報に戻しますがよろしいですか？
            YesNoWindow ynw = YesNoWindow.Create((arg1) =>
            {
                result = arg1;
            });
            ynw.SetModal();
            ynw.SetButtonText(StringTable.GetStringTable(StringTable.TableData.COMMON_YES), StringTable.GetStringTable(StringTable.TableData.COMMON_NO));
            ynw.SetText(StringTable.GetStringTable(StringTable.TableData.HAIRSALON_RESET), StringTable.GetStringTable(StringTable.TableData.HAIRSALON_RESET_CONFIRM));
            while (ynw.gameObject.activeSelf)
            {
                yield return null;
            }
            DestroyImmediate(ynw.gameObject);
            if (!result)
            {
                isBackKey = true;
                m_isProcessing = false;
                yield break;
            }
        }

        // 現在の状態に戻す処理
        foreach (var it in m_SalonCategoryDataArray)
        {
            // Each category selects the avatar's current setting again.
            it.SelectCurrentCharaSetting();
        }
        // Restores the page and slot index stored for the visible category; the index is a slot 0
        // to 9 on that page.
        int page = m_SalonCategoryDataArray[(int)m_SelectSalonCategory].BeforeSelectPage;
        int index = m_SalonCategoryDataArray[(int)m_SelectSalonCategory].BeforeSelectBarIndex;
        m_BarPageCtrl.NowPage = page;
        UpdateBar();
        // Cleared first so ClickBar does not return early when the target slot is already the
        // highlighted bar.
        m_NowSelectBar = null;
        // ClickBar stores the selection, refreshes prices and buttons and rebuilds the preview.
        ClickBar(m_HairSalonBarList[index].gameObject);
        isBackKey = true;
        m_isProcessing = false;
    }

    IEnumerator ClickOK()
    {
        yield return ChangeHairTask(false);
    }

    /// <summary>
    /// useMakeupStone true skips the confirmation dialog, because the stone flow has already asked.
    /// </summary>
    IEnumerator ChangeHairTask(bool useMakeupStone)
    {
        m_isProcessing = true;

        // 確認ダイアログ
        bool Result = false;
        if (useMakeupStone)
        {
            Result = true;
        }
        else
        {
            YesNoWindow ynW = YesNoWindow.Create((res) =>
            {
                Result = res;
            });
            ynW.SetModal();
            ynW.SetButtonText(StringTable.GetStringTable(StringTable.TableData.COMMON_OK), StringTable.GetStringTable(StringTable.TableData.COMMON_CANCEL));
            ynW.SetText(StringTable.GetStringTable(StringTable.TableData.HAIRSALON_CHANGE), StringTable.GetStringTable(StringTable.TableData.HAIRSALON_CHANGE_CONFIRM));
            while (ynW.gameObject.activeSelf)
            {
                yield return null;
            }
            DestroyImmediate(ynW.gameObject);
        }

        if (Result)
        {
            //髪型
            ushort HAIR_TYPE = (ushort)m_SalonCategoryDataArray[0].SendChangeID;

            //髪色ID
            byte HAIR_COLOR = (byte)m_SalonCategoryDataArray[1].SendChangeID;

            //目ID
            short FACE_TYPE = (short)m_SalonCategoryDataArray[2].SendChangeID;

            //肌の色
            byte SKIN_COLOR = (byte)m_SalonCategoryDataArray[3].SendChangeID;

            isBackKey = false;
            CommonUtil.CreateConnectDialog();

            //着せ替え通達
            ServerApiResult result = ServerApiResult.error;
            // Argument order here is hair type, hair color, skin color, face type, so skin comes
            // before face, unlike the array order.
            yield return CommonApi.HairSalonModify(
                (arg1) =>
                {
                    result = arg1;
                }, HAIR_TYPE, HAIR_COLOR, SKIN_COLOR, FACE_TYPE, useMakeupStone);

            if (result == ServerApiResult.found)
            {
                // After the server accepts, the choices go onto the real player avatar and the
                // player model is rebuilt.
                foreach (var it in m_SalonCategoryDataArray)
                {
                    it.SetupCharaModel(PlayerController.inst.GetAvatar);
                }
                var player = PlayerController.inst;
                yield return AvatarUtil.SetAvatarTask(player, player.GetAvatar, player.equip_weapon_category, player.dual_weapon_type, Config.GraphicConfig.QualityType.High);

                //帰ってきたら、ユーザーの所持金を再取得（画面上の表記を更新するため）.
                yield return NetManager.inst.ExchangePacket<ChrStatResponsePacket>(
                    (arg1) =>
                    {
                        haveMoney = arg1.inHaveMoney;
                        m_HaveMoneyValLabel.text = string.Format("{0:#,0}G", arg1.inHaveMoney);
                    }, new ChrStatRequestPacket());

                CommonUtil.DeleteConnectDialog();
                
                // まだ変更できそうだったら続けるか？確認ダイアログ
                {
                    YesNoWindow ynW = YesNoWindow.Create((res) =>
                    {
                        Result = res;
                    });
                    ynW.SetModal();
                    ynW.SetButtonText(StringTable.GetStringTable(StringTable.TableData.HAIRSALON_CONTINUE), StringTable.GetStringTable(StringTable.TableData.HAIRSALON_FINISH));
                    ynW.SetText(StringTable.GetStringTable(StringTable.TableData.HAIRSALON_CHANGE), StringTable.GetStringTable(StringTable.TableData.HAIRSALON_CONTINUE_CONFIRM));
                    while (ynW.gameObject.activeSelf)
                    {
                        yield return null;
                    }
                    DestroyImmediate(ynW.gameObject);
                    // 継続する
                    if (Result)
                    {
                        yield return Init();
                    }
                    else
                    {
                        //終了関数
                        yield return HairSalonManager.Instance.Close();
                    }
                }
            }
            else
            {
                // On any result other than found, an error dialog is shown and the previewed
                // selections stay in place.
                CommonUtil.DeleteConnectDialog();

                OKWindow okw = OKWindow.Create();
                okw.SetModal();
                okw.SetText(StringTable.GetStringTable(StringTable.TableData.COMMON_ERROR), StringTable.GetStringTable(StringTable.TableData.COMMON_ERROR));
                while (okw.gameObject.activeSelf)
                {
                    yield return null;
                }
                DestroyImmediate(okw.gameObject);
            }
        }
        // Reached on cancel, success or error, so input is always unblocked here.
        isBackKey = true;
        m_isProcessing = false;
    }

    /// <summary>ヘアサロンバー押下処理</summary>
    void ClickBar(GameObject obj)
    {
        HairSalonBar bar = obj.GetComponent<HairSalonBar>();

        // A second click on the highlighted bar does nothing, so the preview is not rebuilt.
        if (bar == m_NowSelectBar)
        {
            return;
        }

        //前回選択バーの選択状態を解除
        if (m_NowSelectBar != null)
        {
            m_NowSelectBar.ChangeColor(false);
        }

        //手箱を選択状態に
        bar.ChangeColor(true);

        //選択バーとしてクリックしたバーを代入
        m_NowSelectBar = bar;

        // Stores the clicked bar's element as this category's selection; other categories keep
        // theirs.
        m_SalonCategoryDataArray[(int)m_SelectSalonCategory].SetSelectElement(bar.SalonElement);

        // 左下とかを更新
        SetRightInfo();

        // Runs as a separate coroutine, and clicks stay blocked through avatarUpdating until the
        // model finishes.
        StartCoroutine(UpdateAvatar());
    }

    /// <summary>頭オンオフボタン押下処理</summary>
    void ClickHeadButton()
    {
        // The label shows the state the next click will switch to, and the flag is flipped after
        // it.
        if (!m_IsHead)
        {
            m_HeadOnOffLabel.text = StringTable.GetStringTable(StringTable.TableData.HAIRSALON_HEAD_OFF);
        }
        else
        {
            m_HeadOnOffLabel.text = StringTable.GetStringTable(StringTable.TableData.HAIRSALON_HEAD_ON);
        }

        m_IsHead = !m_IsHead;

        StartCoroutine(UpdateAvatar());
    }


    void ClickHelpBookButton()
    {
        if (m_helpBookElement == null)
        {
            return;
        }
        // 一度このUIを非表示にしてから...
        gameObject.SetActive(false);
        // ヘルプウィンドウを表示
        HelpContentExec.Create((res) =>
        {
            gameObject.SetActive(true);
        }, m_helpBookElement);
    }

    /// <summary>購入ボタン押下処理</summary>
    void ClickStoneBuyButton()
    {
        StartCoroutine(StoneBuyTask());
    }

    IEnumerator StoneBuyTask()
    {
        m_isProcessing = true;
        isBackKey = false;
        bool isHaveStone = false;
        int itemNo = 0;
        // The stone's item number comes from the first value of a constant entry. If the entry is
        // missing, itemNo stays 0, and int.Parse throws if the value is not an integer.
        var ele = GlobalResources.instance.constData.Find(GameConstants.HAIR_SALON_MAKEUP_STONE_NO);
        if (ele != null)
        {
            itemNo = int.Parse(ele.value[0]);
        }

        // メールか、アイテムボックスに対象のアイテムが存在しているか確認（存在すれば、メールの受領処理を行ってくる）
        yield return CheckHaveStoneItem((res) =>
        {
            isHaveStone = res;
        }, itemNo);

        // Turns on the full-screen collider and the m_BuyStoneNow guard until the dialog callback
        // below clears them. Until then m_isProcessing and isBackKey stay blocked too.
        m_BuyStoneNow = true;
        m_SalonCategoryCollider.enabled = true;
        // Without a stone the buy dialog opens. Only an OK result goes on to ChangeHairTask; NO
        // and HOME just unblock the panel.
        if (!isHaveStone)
        {
            // 化粧石が無かったその場で購入するかどうか確認
            HairSalonMakeupStoneBuyDialog.Create(
                (res) =>
            {
                m_BuyStoneNow = false;
                m_SalonCategoryCollider.enabled = false;
                isBackKey = true;
                m_isProcessing = false;
                switch (res)
                {
                    case GameConstants.WindowResult.OK:
                        // その場で購入してみた結果、成功していたら勝手に髪パッチが適応されてくる
                        StartCoroutine(ChangeHairTask(true));
                        break;
                    case GameConstants.WindowResult.NO:    // 購入数キャンセル
                        break;
                    case GameConstants.WindowResult.HOME:  // ルーメンショップへ
                        break;
                }
            });
        }
        else
        {
            // 化粧石があったらそもそも使うかしないか
            ItemElement element = GlobalResources.instance.itemData.find(itemNo);

            YesNoExec.Create((res) =>
            {
                m_BuyStoneNow = false;
                m_SalonCategoryCollider.enabled = false;
                isBackKey = true;
                m_isProcessing = false;
                if (res)
                {
                    StartCoroutine(ChangeHairTask(true));
                }
                else
                {
                    // 化粧石使わないでやめるってよ
                }
            },
                // いけふわ化粧石を使用しますか？
                StringTable.GetStringTable(StringTable.TableData.HAIRSALON_STONE_BUY),
                StringTable.GetStringTable(StringTable.TableData.HAIRSALON_STONE_USE_CONFIRM) + "\n\n" + element.jpName,
                true
            );
        }
    }

    /// <summary>
    /// 化粧石アイテムがあるかチェック
    /// </summary>
    IEnumerator CheckHaveStoneItem(System.Action<bool> result, int itemNo)
    {
        CommonUtil.CreateConnectDialog();
        MailInfo? mailInfo = null;

        // メールボックス（運営事務局）を検索
        yield return CommonApi.MailLoadListStart(
            (MailInfo[] dst) =>
            {
                foreach (var mail in dst)
                {
                    // Takes the first GM mail with an attachment of the stone's item number.
                    if (mail.appended_item_count > 0 && mail.appended_item_no == itemNo)
                    {
                        mailInfo = mail;
                        break;
                    }
                }
            },
            MailGroup.GmPerson
        );

        if (mailInfo != null)
        {
            // Claims one attached item from that mail and reports true; the claim result is not
            // checked.
            yield return CommonApi.MailGainItemStart(
                (res) =>
                {
                },
                MailGroup.GmPerson, mailInfo.Value.mail_no, 1
            );
            CommonUtil.DeleteConnectDialog();
            result(true);
            yield break;
        }
        else
        {
            // アイテムボックスで化粧石アイテムを検索
            bool inBag = false;
            // With no such mail, the bag inventory is searched for the same item number.
            yield return CommonApi.GetInventoryItemListStart(
                (arg1) =>
                {
                    foreach (var bag in arg1.inBag)
                    {
                        if (bag.itemNo == itemNo)
                        {
                            inBag = true;
                            break;
                        }
                    }
                }
            );
            if (inBag)
            {
                CommonUtil.DeleteConnectDialog();
                result(true);
                yield break;
            }
        }
        // Neither mail nor bag held the stone. The connect dialog is removed on each of the three
        // exit paths.
        CommonUtil.DeleteConnectDialog();
        result(false);
    }

    /// <summary>サロンカテゴリの変更処理</summary>
    void ChangeSalonCategory(SalonCategory selectSaconCategory)
    {
        var lastCategory = m_SalonCategoryDataArray[(int)m_SelectSalonCategory];

        //次回のカテゴリを代入.
        m_SelectSalonCategory = selectSaconCategory;

        var currentCategory = m_SalonCategoryDataArray[(int)m_SelectSalonCategory];

        //前回のカテゴリページ数・選択バーインデックス番を保持しておく
        int page = (m_NowSelectBar != null ? m_BarPageCtrl.NowPage : lastCategory.BeforeSelectPage);
        int index = (m_NowSelectBar != null ? m_NowSelectBar.Idx : lastCategory.BeforeSelectBarIndex);
        lastCategory.SetBeforeSelect(page, index);

        // The page is restored before CalcMaxPage and UpdateBar, so the new category opens on its
        // saved page and slot.
        m_BarPageCtrl.NowPage = currentCategory.BeforeSelectPage;
        m_BarPageCtrl.CalcMaxPage(currentCategory.ElementListCount, MAX_BAR_NUM);
        UpdateBar();
        // Highlights the saved slot directly; it indexes m_HairSalonBarList and assumes the slot
        // exists.
        m_NowSelectBar = m_HairSalonBarList[currentCategory.BeforeSelectBarIndex];
        m_HairSalonBarList[currentCategory.BeforeSelectBarIndex].ChangeColor(true);
        // カテゴリボタンの文字を更新
        m_SalonCategoryButtonLabel.text = GetSalonCategoryName(m_SelectSalonCategory);
    }

    /// <summary>
    /// While true, OnChildClick ignores clicks so that a second rebuild cannot start during a model
    /// load.
    /// </summary>
    bool avatarUpdating { get; set; }

    IEnumerator UpdateAvatar()
    {
        avatarUpdating = true;
        isBackKey = false;
        CommonUtil.CreateConnectDialog();

        var ava = m_AvaDisp;

        //頭外し
        if (m_IsHead)
        {
            // Head on copies the player's real head item into the preview; head off removes it
            // with headId 0.
            ava.headId = PlayerController.inst.GetAvatar.headId;
        }
        else
        {
            ava.headId = 0;
        }

        foreach (var it in m_SalonCategoryDataArray)
        {
            // Each category writes its currently selected element into the cloned avatar.
            it.SetupCharaModel(ava);
        }
        // アバターを設定（読み込みシーンではないため、読み込みスクリーンは使用しない）
        yield return AvatarUtil.SetAvatarTask(HairSalonManager.Instance.Model, ava, Config.GraphicConfig.QualityType.High);

        // 画面外判定でレンダリングが止まらないようにする
        var sMesh = HairSalonManager.Instance.Model.gameObject.GetComponentInChildren<SkinnedMeshRenderer>();
        if (sMesh != null)
        {
            // Tells Unity to keep updating the skinned mesh even when its bounds are off-camera.
            sMesh.updateWhenOffscreen = true;
        }

        CommonUtil.DeleteConnectDialog();
        isBackKey = true;
        avatarUpdating = false;
    }

    IEnumerator GetItemList()
    {
        // Cleared first because Init calls this again; bag entries are added, then garage entries.
        m_ItemList.Clear();
        yield return CommonUtil.GetBagAndGarageItemList(
            (List<InventoryListResponsePacket.Bag> bag, List<InventoryListResponsePacket.Bag> garage) =>
            {
                m_ItemList.AddRange(bag);
                m_ItemList.AddRange(garage);
            },
            false);
        yield break;
    }

    /// <summary>オンオフボタンのオブジェクトのアクティブ化状態独自チェック</summary>
    void CheckHeadButton()
    {
        // The head toggle works only when the player actually wears a head item (headId not 0).
        if (PlayerController.inst.GetAvatar.headId != 0)
        {
            m_HeadOnOffLabel.color = Color.white;
            m_HeadOnOffSprite.color = Color.white;
            m_HeadOnOffSprite.transform.parent.GetComponent<Collider>().enabled = true;
        }
        else
        {
            m_HeadOnOffLabel.color = Color.gray;
            m_HeadOnOffSprite.color = Color.gray;
            m_HeadOnOffSprite.transform.parent.GetComponent<Collider>().enabled = false;
        }
    }

    /// <summary>
    /// Called after each selection. It refreshes price bars, the stone-buy and OK buttons, and the
    /// total.
    /// </summary>
    void SetRightInfo()
    {
        bool isChange = false;
        foreach (var it in m_SalonCategoryDataArray)
        {
            // 金額情報を更新
            it.SetupPriceBarElement(m_HairSalonPriceBarList[(int)it.SalonCategory]);

            // isChange is true when any category's selection differs from the current look.
            if (!isChange && it.IsChanged)
            {
                isChange = true;
            }
        }

        // いけふわだったら購入ボタン通らない
        if (!AvabelSetting.Instance.GetDataOnPlatform().IgnoreACShop)
        {
            if (isChange)
            {
                m_StoneBuyButtonSprite.transform.parent.GetComponent<Collider>().enabled = true;
                m_StoneBuyButtonLabel.color = Color.white;
                m_StoneBuyButtonSprite.color = Color.white;
            }
            else
            {
                m_StoneBuyButtonSprite.transform.parent.GetComponent<Collider>().enabled = false;
                m_StoneBuyButtonLabel.color = Color.gray;
                m_StoneBuyButtonSprite.color = Color.gray;
            }
        }

        // 持ち物・所持金チェックは項目の情報処理が必要なのでここでやるようにした
        IsHaveItem((res, dic) =>
        {
            // OK is enabled only when the needed items are owned, the total is affordable and
            // something changed.
            if (res && IsMoney() && isChange)
            {
                m_OKButtonSprite.transform.parent.GetComponent<Collider>().enabled = true;
                m_OKButtonLabel.color = Color.white;
                m_OKButtonSprite.color = Color.white;
            }
            else
            {
                m_OKButtonSprite.transform.parent.GetComponent<Collider>().enabled = false;
                m_OKButtonLabel.color = Color.gray;
                m_OKButtonSprite.color = Color.gray;
            }
            foreach (var it in m_SalonCategoryDataArray)
            {
                // Each price bar gets the per-item enough/short map so it can mark missing items.
                it.SetupPriceBarItem(m_HairSalonPriceBarList[(int)it.SalonCategory], dic);
            }
        });
        // The total covers only changed categories, formatted like "1,500G".
        m_SumMoneyValLabel.text = string.Format("{0:#,0}G", GetSumMoney());
    }

    /// <summary>アイテムの所持数が十分化を判定</summary>
    void IsHaveItem(System.Action<bool, CompactDictionary<int, bool>> res)
    {
        CompactDictionary<int, int> itemDic = new CompactDictionary<int, int>();
        CompactDictionary<int, bool> result = new CompactDictionary<int, bool>();
        // 必要アイテムを整理
        foreach (var ha in m_SalonCategoryDataArray)
        {
            // Only changed categories with a nonzero item number need items.
            if (ha.SelectElement.ItemNo != 0 && ha.IsChanged)
            {
                if (itemDic.ContainsKey(ha.SelectElement.ItemNo))
                {
                    // If two categories need the same item, the later one's count replaces the
                    // earlier one; for example counts 1 then 2 for item 500 give 2.
                    itemDic[ha.SelectElement.ItemNo] = ha.SelectElement.ItemCount;
                }
                else
                {
                    itemDic.Add(ha.SelectElement.ItemNo, ha.SelectElement.ItemCount);
                }
            }
        }

        // 所持アイテム数と要求アイテム数を照合
        foreach (var itemNo in itemDic.Keys)
        {
            int count = 0;
            foreach (var item in m_ItemList)
            {
                if (item.itemNo == itemNo)
                {
                    // Adds up every bag and garage entry with this number: entries of 2 and 1 give
                    // 3.
                    count += item.itemCount;
                }
            }
            // Enough when required is at most owned: need 3, have 3 gives true; need 4, have 3
            // gives false.
            bool enough = !(itemDic[itemNo] > count);
            result.Add(itemNo, enough);
        }
        foreach (var enough in result.Values)
        {
            if (!enough)
            {
                res(false, result);
                return;
            }
        }
        res(true, result);
    }

    /// <summary>お金が十分あるか判定</summary>
    bool IsMoney()
    {
        int SumMoney = GetSumMoney();

        //もし所持金の方があるのなら、購入可能状態にする
        if (SumMoney <= haveMoney)
        {
            return true;
        }
        else { return false; }
    }

    /// <summary>下部に表示する変更料金の総額を算出しています</summary>
    int GetSumMoney()
    {
        int SumMoney = 0;
        foreach (var it in m_SalonCategoryDataArray)
        {
            // Unchanged categories add nothing, so with no changes the sum is 0.
            if (it.IsChanged)
            {
                SumMoney += it.SelectElement.Price;
            }
        }
        return SumMoney;
    }

    /// <summary>カテゴリバー生成関数（select画面とほぼ同じ）</summary>
    public void CreateCategoryBar()
    {
        // Loads the shared category bar prefab once and creates one bar per category.
        GameObject obj = (GameObject)Resources.Load(CATEGORY_BAR_RESOURCE);
        //ゲーム開始時に、スクロールバーオブジェクトを一件ずつ作る。
        for (int idx = 0; idx < m_SalonCategoryBarArray.Length; idx++)
        {
            m_SalonCategoryBarArray[idx] = CommonApiBase.CreatePreUI(obj, m_SalonCategoryGrid.transform).GetComponent<CategoryBar>();
            //格納するサロンバーの番号を記録しておく。
            m_SalonCategoryBarArray[idx].CategoryNo = idx;
            m_SalonCategoryBarArray[idx].CategoryName = GetSalonCategoryName((SalonCategory)idx);
            m_SalonCategoryBarArray[idx].transform.parent = m_SalonCategoryGrid.transform;
            m_SalonCategoryBarArray[idx].transform.localPosition = Vector3.zero;
            m_SalonCategoryBarArray[idx].transform.localScale = Vector3.one;
            // Selecting a bar calls the method named by EVENT_METHOD_NAME on this panel, with the
            // bar as argument.
            m_SalonCategoryBarArray[idx].eventReceiver = this.gameObject;
            m_SalonCategoryBarArray[idx].callWhenSelected = EVENT_METHOD_NAME;
        }

        m_SalonCategoryGrid.Reposition();

        // The list starts reset and hidden, and its collider is disabled; CategoryOpen toggles
        // both.
        m_SalonCategoryTweenScale.enabled = false;
        m_SalonCategoryTweenScale.Reset(false);
        CommonUtilBase.SetActiveRecursively(m_SalonCategoryTweenScale.gameObject, false);
        // The collider is sized to the whole UI root so a click anywhere outside the list reaches
        // it.
        m_SalonCategoryCollider.size = new Vector3(GameSystemBase.UIRootWidth, GameSystemBase.UIRootHeight, 0f);
        m_SalonCategoryCollider.enabled = false;

        m_SalonCategoryButtonLabel.text = GetSalonCategoryName(m_SelectSalonCategory);

        // Registers the bars as cursor targets now that the array holds them.
        m_CatFocus.SetParts(GetFocusCatList(), true);
    }

    /// <summary>カテゴリバーの選択時処理</summary>
    void CategorySort(CategoryBar bar)
    {
        // Toggles the list shut first, so picking the current category just closes it.
        CategoryOpen();

        if ((int)m_SelectSalonCategory == bar.CategoryNo)
        {
            return;
        }

        ChangeSalonCategory((SalonCategory)bar.CategoryNo);
    }

    /// <summary>カテゴリボタン押下時 表示アニメ処理</summary>
    public void CategoryOpen()
    {
        // Activates the list before toggling the tween, so it can animate in either direction.
        CommonUtilBase.SetActiveRecursively(m_SalonCategoryTweenScale.gameObject, true);
        m_SalonCategoryTweenScale.Toggle();
        // The collider's enabled flag is the list's open/closed state; the category focus follows
        // it.
        m_SalonCategoryCollider.enabled = !m_SalonCategoryCollider.enabled;
        m_CatFocus.gameObject.SetActive(m_SalonCategoryCollider.enabled);
    }

    /// <summary>開かれているカテゴリを閉じる際のアニメ</summary>
    public void CategoryTweenEnd()
    {
        // 閉じる場合
        if (!m_SalonCategoryCollider.enabled)
        {
            foreach (var it in m_SalonCategoryBarArray)
            {
                CommonUtilBase.SetActiveRecursively(it.gameObject, false);
            }
        }
    }

    /// <summary>カテゴリ番号から、記載テキストを取得</summary>
    string GetSalonCategoryName(SalonCategory salonKind)
    {
        switch (salonKind)
        {
            case SalonCategory.HairType:
                return StringTable.GetStringTable(StringTable.TableData.HAIRSALON_HAIR_TYPE);
            case SalonCategory.HairColor:
                return StringTable.GetStringTable(StringTable.TableData.HAIRSALON_HAIR_COLOR);
            case SalonCategory.FaceType:
                return StringTable.GetStringTable(StringTable.TableData.HAIRSALON_FACE_TYPE);
            case SalonCategory.SkinColor:
                return StringTable.GetStringTable(StringTable.TableData.HAIRSALON_SKIN_COLOR);
        }
        // NONE and ENUM_COUNT have no text and return an empty string.
        return string.Empty;
    }


    public static CharactorPartsInfo GetHairTypeInfo(int id)
    {
        // Linear search of the loaded list for the first entry with this id.
        return GlobalResources.instance.charaHairTypeList.Find(info => info.id == id);
    }

    public static CharactorColorInfo GetHairColorInfo(int id)
    {
        return GlobalResources.instance.charaHairColorList.Find(info => info.id == id);
    }

    public static CharactorPartsInfo GetFaceTypeInfo(int id)
    {
        return GlobalResources.instance.charaFaceTypeList.Find(info => info.id == id);
    }

    public static CharactorColorInfo GetSkinColorInfo(int id)
    {
        return GlobalResources.instance.charaSkinColorList.Find(info => info.id == id);
    }

    void SetFocus()
    {
        // Main cursor over the panel's buttons and bars. Submitting on the category button also
        // activates the category cursor.
        m_FocusCom = UIFocusableComponent.CreateAndSetFocus(GetFocusObjList().ToArray(), UIFocusableComponent.OperationMode.Cursor, this.gameObject);
        m_FocusCom.onSubmitKeyAction = (obj) =>
        {
            if(obj != null && obj.name == "SalonCategoryButton")
            {
                m_CatFocus.gameObject.SetActive(true);
            }
        };
        m_CatFocus = UIFocusableComponent.CreateAndSetFocus(GetFocusCatList().ToArray(), UIFocusableComponent.OperationMode.Cursor, this.gameObject);
        // Submitting in the category cursor hides it again; it starts hidden.
        m_CatFocus.onSubmitKeyAction = (obj) =>
        {
            m_CatFocus.gameObject.SetActive(false);
        };
        m_CatFocus.gameObject.SetActive(false);
    }
    /// <summary>
    /// フォーカス可能オブジェクトのリストを返す
    /// </summary>
    List<GameObject> GetFocusObjList()
    {
        // The objects are added in a fixed order: head, reset, category, bar slots, page controls,
        // price bars, cancel, stone buy, OK.
        List<GameObject> result = new List<GameObject>();
        result.Add(m_HeadOnOffLabel.transform.parent.gameObject);
        result.Add(m_ResetButtonLabel.transform.parent.gameObject);
        result.Add(m_SalonCategoryButtonLabel.transform.parent.gameObject);
        foreach(var it in m_HairSalonBarList)
        {
            result.Add(it.gameObject);
        }
        result.AddRange(m_BarPageCtrl.GetFocusObjList());
        foreach (var it in m_HairSalonPriceBarList)
        {
            result.Add(it.gameObject);
        }
        result.Add(m_CancelLabel.transform.parent.gameObject);
        result.Add(m_StoneBuyButtonLabel.transform.parent.gameObject);
        result.Add(m_OKButtonLabel.transform.parent.gameObject);
        return result;
    }

    /// <summary>
    /// カテゴリバーのリストを返却
    /// </summary>
    List<GameObject> GetFocusCatList()
    {
        List<GameObject> result = new List<GameObject>();
        foreach(var it in m_SalonCategoryBarArray)
        {
            // Null slots are skipped because SetFocus calls this in Awake, before
            // CreateCategoryBar fills the array.
            if(it != null)
            {
                result.Add(it.gameObject);
            }
        }
        return result;
    }
}
