/*
 * Shows the evolution recipes for one selected piece of equipment as a paged list of reusable
 * bars, with a right window for the chosen recipe's materials, owned counts, cost and button
 * state. Assigning selected_item loads the recipes and each recipe's equipment material
 * candidates, so it has to happen before Init, which uses the recipe count for paging. Init fills
 * the inventory list, builds the bars once, waits for the bonus list and the player's money, then
 * calls UpdateBar. UpdateBar selects the first bar and calls UpdateRightWindow, which counts
 * materials through GetItemCount and enables or greys the buttons. Clicks arrive in OnChildClick
 * by object name and are handed to EquipEvolutionMenuManager, together with the selected bar and
 * the per-material candidate lists.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using UnityEngine;

/// <summary>
/// 武器進化画面
/// </summary>
public class EquipEvolutionMenu : UiPanelControl
{
    // ページ当たりのアイテムバー数
    static readonly int PAGE_BAR_NUM = 10;

    // 選択アイテムの表示バー
    [SerializeField] EquipEvolutionDispBar m_DispBar;
    // ページコントロールバー
    [SerializeField] BarPageControl m_BarPageCtrl;
    // スクロールパネル
    [SerializeField] ScrollBarPanel m_ScrollBarPanel;
    // 進化に必要なアイテム情報
    [SerializeField] EquipEvolutionMatDisp m_ItemMatPanel;

    // 左ウィンドウのタイトルラベル
    [SerializeField] UILabel m_LeftTitleLabel;
    // 左ウィンドウのメッセージラベル
    [SerializeField] UILabel m_LeftMessageLabel;
    // 左ウィンドウの補足情報
    [SerializeField] UILabel m_LeftExplanationLabel;

    // 右ウィンドウのタイトルラベル
    [SerializeField] UILabel m_RightTitleLabel;

    // もどるボタンのラベル
    [SerializeField] UILabel m_CloseButtonLabel;
    // ショップに行くボタンのラベル
    [SerializeField] UILabel m_ShopButtonLabel;
    // 進化する！ボタンのラベル
    [SerializeField] UILabel m_EvolutionButtonLabel;
    // 進化する！ボタンのラベルのスプライト
    [SerializeField] UISprite m_EvolutionButtonSprite;

    // 必要な金額ラベル
    [SerializeField] UILabel m_CostLabel;
    // 必要な金額の値
    [SerializeField] UILabel m_CostValLabel;
    // 素材の種類と数
    [SerializeField] UILabel m_MatInfoLabel;
    // 所持の数
    [SerializeField] UILabel m_haveCountLabel;
    // 進化するの条件
    [SerializeField] UILabel m_EvolutionStateLabel;
    // 前提武器の進化経過の数
    [SerializeField] CountInput m_CountInput;
    /// <summary>
    /// Filled by the level_save_item_no setter with the item's name, or cleared when the number is
    /// not found.
    /// </summary>
    [SerializeField] UILabel m_LevelSaveItemNameLabel;

    // 条件付き進化ラベル
    [SerializeField] UILabel m_CompEvoLabel;
    // 条件付き進化スプライト
    [SerializeField] UISprite m_CompEvoSprite;

    // 武器バーリスト
    List<ItemBarBase> m_ItemBarList;

    // 現在版武器リスト
    ClientRecipesElement[] m_recipe_elements = new ClientRecipesElement[0];

    /// <summary>
    /// One array per recipe, at the same index as m_recipe_elements, holding the weapon and armor
    /// elements for that recipe's materials; GetItemCount receives the entry for the recipe index.
    /// </summary>
    List<ItemElement[]> m_item_elements = new List<ItemElement[]>();

    // 素材ごとの選択候補の武器・防具リスト
    List<List<InventoryListResponsePacket.Bag>> selectedAdditionalWeaponItems = new List<List<InventoryListResponsePacket.Bag>>();

    // 所持アイテムリスト(フィールドに置いている予備含む)
    List<InventoryListResponsePacket.Bag> m_AllItemList;

    // 所持金額
    int m_MyMoney;

    // 現在選択中の武器バー
    ItemBarBase m_NowSelectBar;

    // 　時間表示用時間カウント
    float m_DeltaTime;

    // バックキー無効フラグ
    bool m_isBackKey;

    // スライムボーナス延長中か
    bool m_IsBonusTime;

    // スライムボーナスの残り時間
    int m_RemainingBonusTime;

    // スライムボーナスの進化情報(RecipeNo)
    CompactDictionary<int, CreationBonusInfo> m_BonusDict;

    // 武器進化経過するアイテム
    int m_LevelSaveItemNo;

    // フォーカス処理
    private UIFocusableComponent m_FocusCom;
    /// <summary>
    /// Second focus group covering the material panel, the count input and both evolution buttons;
    /// it stays disabled until submit is pressed on an item bar and is disabled again on cancel.
    /// </summary>
    private UIFocusableComponent m_RightFocusCom;

    // 逆進化にて使用する
    private int m_LevelSaveItemCnt;

    // 現在選択中の武器情報
    private EquipEvolutionEquipSelectBar.BarMetaData m_selected_item;
    /// <summary>
    /// Assigning reloads m_recipe_elements and m_item_elements at once, so the bars and page count
    /// built in Init reflect the item set here.
    /// </summary>
    public EquipEvolutionEquipSelectBar.BarMetaData selected_item { set { m_selected_item = value; LoadRecipeItemData(); } }

    // メモ用
    bool isWeaponMaterialDeplicate = false;

    /// <summary>
    /// 装備品進化情報
    /// </summary>
    public struct EvolutionRecipeInfo
    {
        /// <summary>
        /// The inventory entry shown on the selected bar.
        /// </summary>
        public InventoryListResponsePacket.Bag item;
        public ClientRecipesElement ele;
        /// <summary>
        /// Holds the same list object as m_AllItemList, not a copy, so later changes to that
        /// field's contents show here.
        /// </summary>
        public List<InventoryListResponsePacket.Bag> allItemList;
        public string nameLabel;
        public string paramLabel;
        /// <summary>
        /// Level-save item stacks and the amount taken from each, gathered by CreateEquipEvoInfo
        /// from the count input.
        /// </summary>
        public List<MinimumItemInfo> bonusItemList;
        /// <summary>
        /// Set only for weapons, from uneven_reduce; other kinds keep the default 0.
        /// </summary>
        public int type;
        public string attIconName;
        /// <summary>
        /// The slot fields are zero and empty for anything that is neither a weapon nor a
        /// non-shield armor.
        /// </summary>
        public int slotCap;
        public int slotCnt;
        public List<int> slotList;
    }

    /// <summary>
    /// 現在表示している武器IDにかかわるレシピ情報の取得
    /// </summary>
    void LoadRecipeItemData()
    {
        // Looks up every recipe for the selected item's number; an empty result leads UpdateBar
        // into its no-recipe branch.
        m_recipe_elements = GlobalResources.instance.clientRecipesData.FindAll(m_selected_item.item_info.itemNo);

        ItemData itemData = GlobalResources.instance.itemData;

        m_item_elements.Clear();

        List<ItemElement> list = new List<ItemElement>();

        // Builds one material-candidate array per recipe, so m_item_elements ends up with exactly
        // as many entries as m_recipe_elements, including empty arrays.
        for (int i = 0; i < m_recipe_elements.Length; i++)
        {
            // Starts at index 1, the same first material index UpdateRightWindow uses when it
            // lists materials.
            for (int j = 1; j < m_recipe_elements[i].createMaterialInfos.Length; j++)
            {
                // Entries with item number 0 are skipped here, whereas UpdateRightWindow stops
                // listing at the first such entry.
                if (m_recipe_elements[i].createMaterialInfos[j].item_no != 0)
                {
                    ItemElement ele = itemData.find(m_recipe_elements[i].createMaterialInfos[j].item_no);
                    if (ele.isWeapon || ele.isArmor)
                    {
                        // Only weapon or armor materials add candidates: all elements that findAll
                        // returns for the material's item number under
                        // itemData.hasUpperItemsLevel.
                        ItemElement[] weapons = itemData.findAll(ele.itemNo, itemData.hasUpperItemsLevel).ToArray();
                        list.AddRange(weapons);
                    }
                }
            }
            // ToArray takes a snapshot before the shared list is cleared for the next recipe, so
            // the arrays do not alias each other.
            m_item_elements.Add(list.ToArray());
            list.Clear();
        }
    }

    /// <summary>
    /// 進化経過に使用するアイテムNoの設定
    /// </summary>
    public int level_save_item_no
    {
        // Stores the number that CreateEquipEvoInfo matches against inventory stacks and shows its
        // name; an unknown number leaves the label empty.
        set
        {
            m_LevelSaveItemNo = value;
            ItemElement ele = GlobalResources.instance.itemData.find(value);
            string name = string.Empty;
            if (ele != null)
                name = ele.jpName;
            m_LevelSaveItemNameLabel.text = name;
        }
    }

    /// <summary>
    /// Awake
    /// </summary>
    protected override void Awake()
    {
        // Runs the base panel setup before any child buttons are wired.
        base.Awake();

        // Starts empty; Init builds the bars only while the list is empty, so they are created
        // once and reused for every page.
        m_ItemBarList = new List<ItemBarBase>();
        m_AllItemList = new List<InventoryListResponsePacket.Bag>(); ;

        // [もどる]ボタン
        var closebtn = m_CloseButtonLabel.transform.parent.gameObject;
        // Each button's parent object gets a UiComponentControl pointing back at this panel;
        // OnChildClick then dispatches on names such as "CloseButton" and "EvolutionButton".
        UiComponentControl closebtn_ctrl = closebtn.AddComponent<UiComponentControl>();
        closebtn_ctrl.panelControll = this;

        // [ショップに行く]ボタン
        var shopbtn = m_ShopButtonLabel.transform.parent.gameObject;
        UiComponentControl shopbtn_ctrl = shopbtn.AddComponent<UiComponentControl>();
        shopbtn_ctrl.panelControll = this;

        // [進化するボタン]
        var evolbtn = m_EvolutionButtonLabel.transform.parent.gameObject;
        UiComponentControl evolbtn_ctrl = evolbtn.AddComponent<UiComponentControl>();
        evolbtn_ctrl.panelControll = this;

        // [条件付き進化する]
        var comevolbtn = m_CompEvoLabel.transform.parent.gameObject;
        UiComponentControl comevolbtn_ctrl = comevolbtn.AddComponent<UiComponentControl>();
        comevolbtn_ctrl.panelControll = this;

        m_DeltaTime = 0f;

        // Back key is allowed by default; Init turns it off while network requests run.
        m_isBackKey = true;
        m_BonusDict = new CompactDictionary<int, CreationBonusInfo>();

        // SetText runs before the shop-button check, and it skips the shop label only if that
        // label is already null.
        SetText();

        // On platforms that ignore the shop, the button object is destroyed and the label nulled,
        // which makes SetText and GetFocusObjList leave it out.
        if(AvabelSetting.Instance.GetDataOnPlatform().IgnoreACShop && m_ShopButtonLabel.transform.parent.gameObject != null)
        {
            Destroy(m_ShopButtonLabel.transform.parent.gameObject);
            m_ShopButtonLabel = null;
        }

        // フォーカスの設定
        SetFocus();
    }

    /// <summary>
    /// テキストの設定
    /// </summary>
    void SetText()
    {
        // Fills the fixed captions from the string table; none of them depend on the selected
        // recipe.
        m_LeftTitleLabel.text = StringTable.GetStringTable(StringTable.TableData.Equip_EvolutionMessage1);
        m_LeftMessageLabel.text = StringTable.GetStringTable(StringTable.TableData.Equip_EvolutionMessage2);
        m_LeftExplanationLabel.text = StringTable.GetStringTable(StringTable.TableData.Equip_EvolutionMessage3);
        m_MatInfoLabel.text = StringTable.GetStringTable(StringTable.TableData.Equip_EvolutionDescMatInfo);
        m_haveCountLabel.text = StringTable.GetStringTable(StringTable.TableData.Equip_EvolutionHaveCount);
        m_CostLabel.text = StringTable.GetStringTable(StringTable.TableData.Equip_EvolutionCost);
        m_CloseButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.COMMON_BACK);
        if (m_ShopButtonLabel != null)
        {
            m_ShopButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.Shop_GoToShop);
        }
        m_EvolutionButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.Equip_Evolution);
        m_CompEvoLabel.text = StringTable.GetStringTable(StringTable.TableData.Equip_Evolution_Conditional);
    }

    /// <summary>
    /// 武器バー作成
    /// </summary>
    void CreateBar()
    {
        // Creates PAGE_BAR_NUM (10) bars; UpdateBar refills and hides these same bars on every
        // page change instead of creating new ones.
        for (int i = 0; i < PAGE_BAR_NUM; i++)
        {
            // 武器リストバーの生成
            GameObject bar = CommonApiBase.CreateUi(GameConstants.UI_ROOT_PATH, "ui/Common/ItemBarBase", true);
            ItemBarBase bar_ctrl = bar.GetComponent<ItemBarBase>();
            m_ScrollBarPanel.AddBar(bar_ctrl.gameObject, this);
            m_ItemBarList.Add(bar_ctrl);
            // The count label is hidden because every bar shows the same item, differing only by
            // recipe.
            bar_ctrl.ItemCountLabel.enabled = false;

            // Each bar carries a ClientRecipeContainer holding its recipe and absolute index, read
            // back by ClickItemBar.
            bar.AddComponent<ClientRecipeContainer>();
        }

        // 一番初めのバーに初期化
        m_NowSelectBar = m_ItemBarList[0];
        m_ScrollBarPanel.ScrollReset(false);
    }

    /// <summary>
    /// Update
    /// </summary>
    void Update()
    {
        // m_DeltaTime counts seconds since Init last reset it; CalcBonusTime subtracts it from the
        // remaining bonus time each frame.
        m_DeltaTime += Time.deltaTime;
        CalcBonusTime();
    }

    /// <summary>
    /// ボーナス時間計算
    /// </summary>
    void CalcBonusTime()
    {
        // The countdown runs only when the shown recipe is in m_BonusDict.
        if (!m_IsBonusTime)
            return;

        // Example: 3700 s remaining and 100.6 s elapsed gives 3700 - 100 = 3600, shown as
        // "01:00:00"; a negative difference is clamped so the label stops at "00:00:00".
        int sabun = m_RemainingBonusTime - Mathf.FloorToInt(m_DeltaTime);
        if (sabun < 0)
            sabun = 0;

        TimeSpan ts = new TimeSpan(0, 0, sabun);
        string timestr = ts.ToString();

        // The bracketed hex codes switch the label's text color, red for the countdown and back to
        // white afterwards.
        m_EvolutionStateLabel.text = "[FF0000]" + string.Format(StringTable.GetStringTable(StringTable.TableData.Equip_EvolutionCost3), timestr) + "[FFFFFF]";
    }
    /// <summary>
    /// 初期化
    /// </summary>
    public IEnumerator Init(int level_save_item_count, List<InventoryListResponsePacket.Bag> baglist, List<InventoryListResponsePacket.Bag> garagelist, bool isInCase)
    {
        // Upper bound for the level-save count input, applied per recipe in UpdateRightWindow.
        m_LevelSaveItemCnt = level_save_item_count;

        // Reuses the list when present so CreateEquipEvoInfo's earlier references see the
        // refreshed contents.
        if (m_AllItemList == null)
            m_AllItemList = new List<InventoryListResponsePacket.Bag>();
        else
            m_AllItemList.Clear();
        // Bag items come first and garage items after; CreateEquipEvoInfo takes level-save stacks
        // in this order.
        m_AllItemList.AddRange(baglist);
        m_AllItemList.AddRange(garagelist);

        // アイテムバー作成
        if (m_ItemBarList.Count == 0)
            CreateBar();

        // Connection dialog stays up across both requests and is removed once the bars are filled.
        CommonUtilBase.CreateConnectDialog();

        // Back key is disabled so the panel cannot close mid-request; it is re-enabled at the end.
        m_isBackKey = false;

        // Caches bonus info by recipe number for IsBonusTime; the dictionary is cleared first so
        // stale entries from an earlier Init do not remain.
        yield return CommonApi.GetCreationBonusListStart_WaitDialog((CreationBonusInfo[] arg1) =>
        {
            // ボーナス進化情報をキャッシュ
            m_BonusDict.Clear();
            foreach (CreationBonusInfo info in arg1)
            {
                m_BonusDict.Add(info.recipe_no, info);
            }
        }, EquipEvolutionMenuManager.Inst.ConnectCancelAction
        );

        // Money is needed before UpdateBar because UpdateRightWindow compares it with the recipe
        // cost.
        yield return CommonApi.GetCharaStatusStart_WaitDialog((ChrStatResponsePacket obj) =>
        {
            m_MyMoney = obj.inHaveMoney;
        }, EquipEvolutionMenuManager.Inst.ConnectCancelAction
        );

        // Page count rounds up and never goes below 1: 10 recipes give 1 page, 11 give 2, and 0
        // gives 1 so bar 0 can show the no-item state.
        m_BarPageCtrl.NowPage = 1;
        int recipe_count = m_recipe_elements.Length;
        if (recipe_count % PAGE_BAR_NUM == 0 && recipe_count != 0)
            m_BarPageCtrl.MaxPage = recipe_count / PAGE_BAR_NUM;
        else
            m_BarPageCtrl.MaxPage = recipe_count / PAGE_BAR_NUM + 1;
        // Page changes rebuild the bars; the page argument is ignored because UpdateBar reads
        // NowPageAsIdx itself.
        m_BarPageCtrl.UpdateFunc = (int arg1) =>
        {
            UpdateBar();
        };
        // Runs after both requests so the first bar's right window uses the current money and
        // bonus data.
        UpdateBar();

        CommonUtilBase.DeleteConnectDialog();

        // Zeroed so the bonus countdown is measured from the moment the data has loaded.
        m_DeltaTime = 0f;

        m_CountInput.MinCnt = 0;

        m_isBackKey = true;
        //フォーカス対象リストの更新/初期化
        m_FocusCom.SetParts(GetFocusObjList(), true);
    }

    /// <summary>
    /// 子ボタンクリックイベント
    /// </summary>
    /// <param name="component">イベントフックコンポーネント</param>
    public override void OnChildClick(GameObject component)
    {
        // Dispatch is by GameObject name, so renaming a button object in the prefab silently
        // disables its handler.
        switch (component.name)
        {
            case "EvolutionCompButton":         // 条件付き武器進化ボタン
                // The collider's enabled state, set in UpdateRightWindow or UpdateBar, is the
                // gate; clicks on a greyed button are ignored.
                if (!m_CompEvoLabel.transform.parent.GetComponent<Collider>().enabled) return;   // 素材が揃っていない
                ClickEvolutionButton(false);
                break;
            case "EvolutionButton":             // 武器進化ボタン
                if (!m_EvolutionButtonLabel.transform.parent.GetComponent<Collider>().enabled) return;   // 素材が揃っていない
                ClickEvolutionButton(true);
                break;
            case "CloseButton":                 // 閉じるボタン
                ClickCloseButton();
                break;
            case "ShopButton":                  // ショップに行くボタン
                // Run as a coroutine because it waits for the shop window to close.
                StartCoroutine(ClickShopButton());
                break;
            case "ItemBarBase":                 // アイテムバー
                ClickItemBar(component);
                break;
            default:
                break;
        }
    }

    /// <summary>
    /// バックキークリックイベント
    /// </summary>
    public override void OnBackKey()
    {
        // Ignored while Init has requests in flight.
        if (m_isBackKey)
            ClickCloseButton();
    }

    /// <summary>
    /// 閉じるボタンが押された際の処理
    /// </summary>
    private void ClickCloseButton()
    {
        // Closing returns to the manager's selection window rather than deactivating this panel
        // directly.
        EquipEvolutionMenuManager.Inst.ChangeSelectWindow();
    }

    /// <summary>
    ///ショップに行くボタンクリック処理
    /// </summary>
    IEnumerator ClickShopButton()
    {
        // Also guarded here because the shop button is destroyed only in Awake.
        if (AvabelSetting.Instance.GetDataOnPlatform().IgnoreACShop)
            yield break;
        // The panel is moved 5000 units along x while the shop is open and put back at its saved
        // position once it closes.
        var pos = gameObject.transform.localPosition;
        var tmp_pos = pos;
        tmp_pos.x += 5000;
        gameObject.transform.localPosition = tmp_pos;

        var obj = PaidShop.PaidShopManager.Create((GameConstants.WindowResult res) => { }, PaidShop.PaidShopCategory.ItemGacha, AvabelSetting.Instance.GetDataOnPlatform().ACShopGachaIdEquipEvolution).gameObject;

        // Polls each frame until the shop object is destroyed, which Unity's overloaded null check
        // reports as null.
        while (obj != null)
        {
            yield return null;
        }

        gameObject.transform.localPosition = pos;

        // The main UI is hidden after returning from the shop.
        UIManager.MainUIVisible = false;
    }

    /// <summary>
    /// 進化ボタンクリック処理
    /// </summary>
    /// <param name="isNormal">通常進化かどうか</param>
    void ClickEvolutionButton(bool isNormal)
    {
        // Both buttons first check whether the recipe needs equipment materials; if so they go to
        // material selection, passing false for the normal button and true for the conditional
        // one, otherwise normal goes to confirmation and conditional to the success-item menu.
        EvolutionRecipeInfo evo_info = CreateEquipEvoInfo();

        if (isNormal)
        {
            if (EquipEvolutionMenuManager.Inst.IsMaterialInEquipItem(evo_info.ele))
            {
                EquipEvolutionMenuManager.Inst.ChangeMatEquipItemSelect(evo_info, false, evo_info.ele, m_NowSelectBar.ItemInfo, selectedAdditionalWeaponItems, isWeaponMaterialDeplicate);
            }
            else
            {
                EquipEvolutionMenuManager.Inst.ChangeConfirmMenu(evo_info, false);
            }
        }
        else
        {
            if (EquipEvolutionMenuManager.Inst.IsMaterialInEquipItem(evo_info.ele))
            {
                EquipEvolutionMenuManager.Inst.ChangeMatEquipItemSelect(evo_info, true, evo_info.ele, m_NowSelectBar.ItemInfo, selectedAdditionalWeaponItems, isWeaponMaterialDeplicate);
            }
            else
            {
                EquipEvolutionMenuManager.Inst.ChangeSuccessItemMenu(evo_info);
            }
        }
    }

    /// <summary>
    /// 装備品進化情報作成処理
    /// </summary>
    /// <returns>装備品進化情報</returns>
    EvolutionRecipeInfo CreateEquipEvoInfo()
    {
        // Collects everything the follow-up menus need from the selected bar, the display bar and
        // the count input.
        EvolutionRecipeInfo info = new EvolutionRecipeInfo();

        // The recipe comes from the selected bar's container, so it matches the bar last clicked
        // or auto-selected.
        ClientRecipesElement ele = m_NowSelectBar.GetComponent<ClientRecipeContainer>().recipe_element;

        List<MinimumItemInfo> bonus_list = new List<MinimumItemInfo>();

        // Takes cnt level-save items from unlocked stacks in list order. Example: cnt 5 with
        // stacks of 3 and 4 gives entries of 3 and 2; cnt 0 gives an empty list.
        int cnt = m_CountInput.NowCnt;

        int calc_cnt = 0;
        foreach (InventoryListResponsePacket.Bag item in m_AllItemList)
        {
            if (cnt == 0)
                break;
            if (item.itemNo == m_LevelSaveItemNo && !item.locked)
            {
                int get_cnt = 0;
                for (int j = 0; j < item.itemCount; j++)
                {
                    calc_cnt++;
                    get_cnt++;
                    if (cnt <= calc_cnt)
                    {
                        // Setting j to itemCount ends the inner loop right after the item that
                        // reaches cnt.
                        j = item.itemCount;
                    }
                }

                MinimumItemInfo info2 = new MinimumItemInfo();
                info2.item_no = item.itemNo;
                info2.item_uid = item.itemUniqueNo;
                info2.item_amount = get_cnt;

                bonus_list.Add(info2);
                // Stops scanning once enough items are gathered, so later stacks are not touched.
                if (cnt <= calc_cnt)
                {
                    break;
                }
            }
        }

        info.item = m_NowSelectBar.ItemInfo;
        info.ele = ele;
        info.allItemList = m_AllItemList;
        info.nameLabel = m_DispBar.NameLabel.text;
        info.paramLabel = m_DispBar.ParamLabel.text;
        info.bonusItemList = bonus_list;
        info.attIconName = string.Empty;

        // The item kind picks the source of slot and element data: weapon info, cloth info, or
        // none.
        ItemElement element = GlobalResources.instance.itemData.find(info.item.itemNo);

        // 武器　強化　個別情報
        if (element.itemKind == (int)ItemElementBase.NewItemKind.WEAPON)
        {
            // Only weapons carry this value into type.
            info.type = m_NowSelectBar.ItemInfo.uneven_reduce;

            info.slotCap = m_NowSelectBar.WeaponUniqueInfo.slot_cap;
            info.slotCnt = m_NowSelectBar.WeaponUniqueInfo.slot_cnt;
            info.slotList = new List<int>();
            foreach (int slot in m_NowSelectBar.WeaponUniqueInfo.slot_item_no)
            {
                info.slotList.Add(slot);
            }

            // Element icon for the weapon, using the fixed element first when the item has one.
            info.attIconName = GetElementSpriteName(element, m_NowSelectBar.WeaponUniqueInfo.element_no);
        }
        // 装備品　強化　個別情報
        else if (element.itemKind == (int)ItemElementBase.NewItemKind.ARMOR &&
            element.itemsubKind != (int)ItemElementBase.NewItemSubKind.SHIELD &&
            element.itemsubKind != (int)ItemElementBase.NewItemSubKind.SHIELDEVOLUTION)
        {
            info.slotCap = m_NowSelectBar.ClothUniqueInfo.slot_cap;
            info.slotCnt = m_NowSelectBar.ClothUniqueInfo.slot_cnt;
            info.slotList = new List<int>();
            foreach (int slot in m_NowSelectBar.ClothUniqueInfo.slot_item_no)
            {
                info.slotList.Add(slot);
            }
            info.attIconName = GetElementSpriteName(element, m_NowSelectBar.ClothUniqueInfo.element_no);
        }
        else
        {
            info.slotCap = 0;
            info.slotCnt = 0;
            info.slotList = new List<int>();
        }

        return info;
    }

    /// <summary>
    /// 属性情報スプライト名の取得
    /// </summary>
    /// <param name="itemEle">アイテム情報</param>
    /// <param name="elemetNo">属性ID</param>
    /// <returns> スプライト名 </returns>
    string GetElementSpriteName(ItemElement itemEle, int elemetNo)
    {
        // 武器装備品属性固定であるかを取得
        ItemElementFixEquipElement fixElement = itemEle.GetElementFixEquipElement();
        // A fixed element overrides the stored element number.
        if (fixElement != null)
        {
            return fixElement.GetElementIconPath();
        }
        // default(ElementType) is treated as no element, giving an empty sprite name.
        ElementType element = CommonUtil.GetElemntType(elemetNo);
        if (element != default(ElementType))
        {
            return CommonUtil.GetElementIconName(element);
        }
        return string.Empty;
    }

    /// <summary>
    /// 武器バークリック処理
    /// </summary>
    /// <param name="component">イベントフックコンポーネント</param>
    void ClickItemBar(GameObject component)
    {
        // Swaps the highlight from the old bar to the clicked one; a bar without a container only
        // changes color.
        ItemBarBase bar = component.GetComponent<ItemBarBase>();
        m_NowSelectBar.ChangeNormalColor();
        m_NowSelectBar = bar;
        m_NowSelectBar.ChangeSelectColor();
        ClientRecipeContainer container = component.GetComponent<ClientRecipeContainer>();
        if (container != null)
        {
            // Passes the container's absolute recipe index, which also indexes m_item_elements.
            UpdateRightWindow(m_selected_item, container.recipe_element, container.Index);
        }
    }

    /// <summary>
    /// アイテムバーの更新
    /// </summary>
    void UpdateBar()
    {
        // Absolute recipe index of the first bar on this page; page index 1 covers recipes 10 to
        // 19, and bars past the end are hidden.
        int i = m_BarPageCtrl.NowPageAsIdx * PAGE_BAR_NUM;
        bool flag = true;
        // When true, each visible bar's icon is swapped for the "crysta" icon path.
        bool isInCase = EquipEvolutionMenuManager.Inst.selectItemInCase;
        foreach (ItemBarBase bar in m_ItemBarList)
        {
            if (i < m_recipe_elements.Length)
            {
                bar.gameObject.SetActive(true);

                // All visible bars show the same selected item; only the recipe held in their
                // container differs.
                bar.SetItem(m_selected_item.item_info);
                if (m_selected_item.weapon_info != null)
                {
                    bar.SetWeaponUniqueInfo(m_selected_item.item_info, m_selected_item.weapon_info);
                }
                if (m_selected_item.clothing_info != null)
                {
                    bar.SetClothUniqueInfo(m_selected_item.item_info, m_selected_item.clothing_info);
                }

                // 装備中者
                bar.Emark.enabled = EquipEvolutionMenuManager.Inst.CheckEquipItem(m_selected_item.item_info.itemUniqueNo);

                // 預かり所の場合
                if (isInCase)
                    bar.SetItemIconPath("crysta");

                // Adds the container if missing, so bars without one still work.
                ClientRecipeContainer container = bar.gameObject.GetComponent<ClientRecipeContainer>();
                if (container == null)
                    container = bar.gameObject.AddComponent<ClientRecipeContainer>();

                container.recipe_element = m_recipe_elements[i];
                // Stored as the absolute index across pages, not the position on the page.
                container.Index = i;

                // Only the first visible bar on the page is auto-selected and drives the right
                // window.
                if (flag)
                {
                    // Selecting again after resetting the old bar keeps the highlight when the old
                    // and new bar are the same object.
                    bar.ChangeSelectColor();
                    m_NowSelectBar.ChangeNormalColor();
                    m_NowSelectBar = bar;
                    m_NowSelectBar.ChangeSelectColor();
                    UpdateRightWindow(m_selected_item, m_recipe_elements[i], i);
                    flag = false;
                }
                else
                {
                    bar.ChangeNormalColor();
                }
            }
            else
            {
                bar.gameObject.SetActive(false);
            }
            i++;
        }

        // 進化できるレシピがない場合
        if (m_recipe_elements.Length == 0)
        {
            // With no recipes, bar 0 stays visible in no-item mode and both evolution buttons are
            // greyed with their colliders off, which blocks OnChildClick.
            m_ItemBarList[0].gameObject.SetActive(true);
            m_ItemBarList[0].ChangeNormalColor();
            m_ItemBarList[0].NoItemMode();

            m_EvolutionButtonLabel.color = Color.gray;
            m_EvolutionButtonSprite.color = Color.gray;
            m_EvolutionButtonLabel.transform.parent.GetComponent<Collider>().enabled = false;

            m_CompEvoLabel.color = Color.gray;
            m_CompEvoSprite.color = Color.gray;
            m_CompEvoLabel.transform.parent.GetComponent<Collider>().enabled = false;
            // 右ウィンドウの情報を"情報なし"にする
            SetNoneItemInfo();
        }

        // Scroll goes back to the top after each rebuild.
        m_ScrollBarPanel.ScrollReset(false);
    }

    /// <summary>
    /// 右ウィンドウの更新
    /// </summary>
    /// <param name="item"> 選択された武器の情報 </param>
    /// <param name="recipe_element"> 武器のレシピ情報 </param>
    /// <param name="index"> 選択された武器のインデックス </param>
    void UpdateRightWindow(EquipEvolutionEquipSelectBar.BarMetaData item, ClientRecipesElement recipe_element, int index)
    {
        // Title and display bar show the item being evolved, not the recipe result.
        ItemElement ele = GlobalResources.instance.itemData.find(item.item_info.itemNo);
        m_RightTitleLabel.text = ele.jpName;

        m_DispBar.SetItem(item.item_info);
        if (item.weapon_info != null)
        {
            m_DispBar.SetWeaponUniqueInfo(item.item_info, item.weapon_info);
        }
        if (item.clothing_info != null)
        {
            m_DispBar.SetClothUniqueInfo(item.item_info, item.clothing_info);
        }

        // Appends "/" plus the upgrade cap, except for accessories.
        m_DispBar.NameLabel.text += ele.isAccessory ? string.Empty : "/" + ele.upgMaxLv;
        m_DispBar.ItemCountLabel.text = string.Empty;
        if (EquipEvolutionMenuManager.Inst.selectItemInCase)
            m_DispBar.SetItemIconPath("crysta");

        // Evolution starts allowed; any short material, duplicate shortfall or insufficient money
        // clears it.
        bool flag = true;
        m_ItemMatPanel.DescText = string.Empty;
        m_ItemMatPanel.CountLabel.text = string.Empty;

        //このレシピを使った際の予備データを消去
        for (int i = 0; i < selectedAdditionalWeaponItems.Count; i++)
        {
            // Candidate lists are rebuilt from scratch; GetItemCount appends one list per material
            // row in order, matching the row order shown.
            selectedAdditionalWeaponItems[i].Clear();
        }
        selectedAdditionalWeaponItems.Clear();

        //重複部分素材の判定
        int materialNo = 0;
        int materialNumber = 0;
        // Reports a duplicated material number and the total required of it; that material's owned
        // count is later checked against this total as well.
        isWeaponMaterialDeplicate = recipe_element.isMaterialDuplicate(out materialNo, out materialNumber);


        // Starts at index 1 and stops at the first zero item number, so only the leading non-empty
        // materials are listed and counted.
        for (int i = 1; i < recipe_element.createMaterialInfos.Length; i++)
        {
            ClientRecipesElement.CreateMaterialInfo matinfo = recipe_element.createMaterialInfos[i];

            if (matinfo.item_no == 0)
                break;

            // Height before appending; the growth after appending shows how many lines the new
            // description wrapped into.
            int beforeItemMatPanel = Mathf.FloorToInt(m_ItemMatPanel.Desc.relativeSize.y);
            ItemElement ele2 = GlobalResources.instance.itemData.find(matinfo.item_no);
            if (matinfo.item_level == 0)
            {
                m_ItemMatPanel.DescText += string.Format(StringTable.GetStringTable(StringTable.TableData.Equip_EvolutionMatInfo1), ele2.jpName, matinfo.need_count);
            }
            else
            {
                // Level is shown as item_level / 10 with integer division; 50 shows as 5 and 55
                // also as 5.
                m_ItemMatPanel.DescText += string.Format(StringTable.GetStringTable(StringTable.TableData.Equip_EvolutionMatInfo2), ele2.jpName, matinfo.item_level / 10, matinfo.need_count);
            }

            // Each count line ends with one newline.
            int itemcnt = GetItemCount(matinfo, index, m_item_elements[index]);
            m_ItemMatPanel.CountLabel.text += string.Format("{0}\n", itemcnt);
            // Example: height going from 2 to 4 gives 2, so one extra newline is added and the
            // next count lines up with the next material.
            int enableCnt = Mathf.FloorToInt(m_ItemMatPanel.Desc.relativeSize.y) - beforeItemMatPanel;

            if (enableCnt >= 2)
            {
                for (int k = 0; k < enableCnt - 1; k++)
                {
                    m_ItemMatPanel.CountLabel.text += "\n";
                }
            }

            // Any material below its required count blocks evolution.
            if (itemcnt < matinfo.need_count)
                flag = false;

            //重複素材がある場合の判定
            if (isWeaponMaterialDeplicate && materialNo == matinfo.item_no)
            {
                // For the duplicated material, owned count must also cover the combined
                // requirement.
                if (itemcnt < materialNumber)
                {
                    flag = false;
                }
            }
        }

        // Cost text is set whether or not evolution is possible.
        m_CostValLabel.text = string.Format("{0}G", CommonUtil.GetTextOfMoneyAmount(recipe_element.create_cost, false));

        if (m_MyMoney < recipe_element.create_cost)
            flag = false;

        // Normal evolution needs all checks; conditional evolution also needs CheckSuccessItem and
        // is greyed otherwise.
        if (flag)
        {
            m_EvolutionButtonLabel.transform.parent.GetComponent<Collider>().enabled = true;
            m_EvolutionButtonSprite.color = Color.white;
            m_EvolutionButtonLabel.color = Color.white;

            m_EvolutionStateLabel.text = StringTable.GetStringTable(StringTable.TableData.Equip_EvolutionCost1);

            bool checkSuccessItem = EquipEvolutionMenuManager.Inst.CheckSuccessItem(item.item_info.itemNo);
            Color cl = checkSuccessItem ? Color.white : Color.gray;
            m_CompEvoLabel.color = cl;
            m_CompEvoSprite.color = cl;
            m_CompEvoLabel.transform.parent.GetComponent<Collider>().enabled = checkSuccessItem;
        }
        else
        {
            m_EvolutionButtonLabel.transform.parent.GetComponent<Collider>().enabled = false;
            m_EvolutionButtonSprite.color = Color.gray;
            m_EvolutionButtonLabel.color = Color.gray;

            m_EvolutionStateLabel.text = StringTable.GetStringTable(StringTable.TableData.Equip_EvolutionCost2);

            m_CompEvoLabel.color = Color.gray;
            m_CompEvoSprite.color = Color.gray;
            m_CompEvoLabel.transform.parent.GetComponent<Collider>().enabled = false;
        }

        //ボーナス進化期間中かを判定
        IsBonusTime((bool arg1, int arg2) =>
        {
            m_IsBonusTime = arg1;
            m_RemainingBonusTime = arg2;
        }, recipe_element.recipe_no);

        // During a bonus, the countdown replaces the state text set above in either branch.
        if (m_IsBonusTime)
        {
            int sabun = m_RemainingBonusTime - Mathf.FloorToInt(m_DeltaTime);
            if (sabun < 0)
                sabun = 0;

            TimeSpan ts = new TimeSpan(0, 0, sabun);
            string timestr = ts.ToString();

            m_EvolutionStateLabel.text = "[FF0000]" + string.Format(StringTable.GetStringTable(StringTable.TableData.Equip_EvolutionCost3), timestr) + "[FFFFFF]";
        }

        // 進化経過値初期化
        m_CountInput.MinCnt = 0;
        // Example for the max below: level 5 with 10 saved gives max 4; level 10 with 10 gives 9;
        // level 20 with 10 gives 10.
        m_CountInput.NowCnt = 0;
        int lv = item.item_level;
        //レベルよりも上限経過値が小さい場合は上限経過値に合わせる
        if (lv <= m_LevelSaveItemCnt)
            m_CountInput.MaxCnt = lv - 1;
        else
            m_CountInput.MaxCnt = m_LevelSaveItemCnt;
    }

    /// <summary>
    /// ボーナス進化期間中かどうかを取得
    /// </summary>
    /// <param name="dst"> 雑用。ここに結果を入れて返してくるただの出力引数 </param>
    /// <param name="recipe_no"> 武器のレシピ番号 </param>
    void IsBonusTime(Action<bool, int> dst, int recipe_no)
    {
        // Reports not in bonus with 0 seconds when the recipe has no entry.
        bool bonus = false;
        int remaining = 0;

        if (m_BonusDict.ContainsKey(recipe_no))
        {
            bonus = true;

            CreationBonusInfo info = m_BonusDict[recipe_no];
            // Remaining time as cached in Init, truncated to whole seconds.
            remaining = (int)info.rest_time.TotalSeconds;
        }

        dst(bonus, remaining);
    }

    /// <summary>
    /// 武器情報なしウィンドウの情報を設定
    /// </summary>
    void SetNoneItemInfo()
    {
        // Clears every recipe-dependent field and sets the count range to 0 to 0.
        m_RightTitleLabel.text = StringTable.GetStringTable(StringTable.TableData.COMMON_NONE_ITEM);
        m_DispBar.NameLabel.text = StringTable.GetStringTable(StringTable.TableData.COMMON_NONE_ITEM);
        m_DispBar.ParamLabel.text = string.Empty;
        m_DispBar.ItemCountLabel.text = string.Empty;
        m_DispBar.CommonParts.Reset();
        m_EvolutionStateLabel.text = string.Empty;
        m_CostValLabel.text = string.Empty;

        m_ItemMatPanel.DescText = string.Empty;
        m_ItemMatPanel.CountLabel.text = string.Empty;

        m_CountInput.MinCnt = 0;
        m_CountInput.MaxCnt = 0;
    }

    /// <summary>
    /// Pairs a source index with a material element.
    /// </summary>
    struct materialExtraction
    {
        public int originIndex;
        public ItemElement material;
        public materialExtraction(int _originIndex, ItemElement _material)
        {
            originIndex = _originIndex;
            material = _material;
        }
    }

    //アイテム所持数取得
    int GetItemCount(ClientRecipesElement.CreateMaterialInfo matinfo, int index, ItemElement[] matWeapons)
    {
        // Sums item counts of usable owned stacks for one material, and records same-name
        // equipment candidates in selectedAdditionalWeaponItems.
        int ret = 0;

        List<InventoryListResponsePacket.Bag> selectedAdditionalWeaponList = new List<InventoryListResponsePacket.Bag>();

        //所持しているアイテム
        ItemElement element = GlobalResources.instance.itemData.find(matinfo.item_no);
        // Candidates are matched by display name, so every element sharing the material's name
        // counts, whatever its item number.
        List<ItemElement> same_name_item = new List<ItemElement>();
        for (int i = 0; i < matWeapons.Length; i++)
        {
            if (matWeapons[i].jpName == element.jpName)
            {
                same_name_item.Add(matWeapons[i]);
            }
        }

        // 所持判定
        foreach (InventoryListResponsePacket.Bag item in m_AllItemList)
        {
            // アイテム関連じゃないならスルー
            if (!element.isWeapon && !element.isArmor)
            {
                if (item.itemNo != matinfo.item_no)
                    continue;
            }
            //フォーカス中のアイテムはスルー
            if (item.locked || m_NowSelectBar.ItemInfo.itemUniqueNo == item.itemUniqueNo)
                continue;

            //素材が武器・防具の場合の判定
            if (element.isWeapon || element.isArmor)
            {
                // Equipment matches when its number is in the same-name list; it is added as a
                // candidate here, before the arousal, monster and level checks below, so the
                // candidate list can include entries not counted in ret.
                bool material_is_weaponarmor = false;
                for (int i = 0; i < same_name_item.Count; i++)
                {
                    if (item.itemNo == same_name_item[i].itemNo)
                    {
                        material_is_weaponarmor = true;
                        // 同名武器を候補に登録
                        selectedAdditionalWeaponList.Add(item);
                    }
                }

                if (!material_is_weaponarmor)
                    continue;
            }

            //改造済みの武器をスルー
            if (item.arousal_count.HasValue && item.arousal_count.Value > 0)
                continue;

            //モンスター渡しの時の判定
            if (item.monster_type != (int)InventoryListResponsePacket.MonsterFlag.NO)
                continue;

            //レベルが素材指定以上なら
            if (matinfo.item_level == 0 || EquipEvolutionMenuManager.Inst.GetItemLevel(item.itemUniqueNo) >= matinfo.item_level)
                ret += item.itemCount;

        }
        if (selectedAdditionalWeaponList.Count != 0)
        {
            // Candidates are ordered by ascending item number.
            selectedAdditionalWeaponList.Sort((InventoryListResponsePacket.Bag a, InventoryListResponsePacket.Bag b) => { return a.itemNo - b.itemNo; });
        }

        // Added even when empty so the list index stays aligned with the material row.
        selectedAdditionalWeaponItems.Add(selectedAdditionalWeaponList);

        return ret;
    }

    /// <summary>
    /// Two cursor groups: the left list and buttons, and the right material area, which is switched
    /// on from the left and off by cancel.
    /// </summary>
    void SetFocus()
    {
        //通常パネルフォーカス設定
        m_FocusCom = UIFocusableComponent.CreateAndSetFocus(GetFocusObjList().ToArray(), UIFocusableComponent.OperationMode.Cursor, gameObject);
        //フォーカスの追加設定(武器アイテムの時ののみ、素材群に移動)
        m_FocusCom.onSubmitKeyAction = (GameObject obj) =>
        {
            // Submitting on an item bar moves input to the right group and resets its selection.
            if (obj != null)
            {
                switch (obj.name)
                {
                    case "ItemBarBase":
                        m_RightFocusCom.enabled = true;
                        m_RightFocusCom.SelectReset();
                        break;
                }
            }
        };

        //素材群フォーカス設定
        m_RightFocusCom = UIFocusableComponent.CreateAndSetFocus(GetRightFocusObjList().ToArray(), UIFocusableComponent.OperationMode.Cursor, gameObject);
        // Cancel disables only the right group, leaving the left group to handle input.
        m_RightFocusCom.onCancelKeyAction = () => { m_RightFocusCom.enabled = false; };
        m_RightFocusCom.enabled = false;
    }

    //フォーカスリストの取得
    List<GameObject> GetFocusObjList()
    {
        // Focus order: the bars, then the page controls, then the shop button if it still exists,
        // then close.
        List<GameObject> tmpList = new List<GameObject>();

        //武器リストのフォーカスオブジェクトを追加
        foreach (var item in m_ItemBarList)
        {
            tmpList.Add(item.gameObject);
        }
        //バーページフォーカスオブジェクトを追加
        tmpList.AddRange(m_BarPageCtrl.GetFocusObjList());
        if (m_ShopButtonLabel != null)
        {
            tmpList.Add(m_ShopButtonLabel.transform.parent.gameObject);
        }
        tmpList.Add(m_CloseButtonLabel.transform.parent.gameObject);

        return tmpList;
    }

    //素材群フォーカスリストの取得
    List<GameObject> GetRightFocusObjList()
    {
        // Order: material drag area, count input controls, normal evolution button, conditional
        // evolution button.
        List<GameObject> tmpList = new List<GameObject>();
        //素材群を追加
        tmpList.Add(m_ItemMatPanel.transform.Find("DragCol").gameObject);
        //進化経過値調整バーを追加
        tmpList.AddRange(m_CountInput.GetFocusObjList());
        //進化ボタンフォーカスオブジェクトを追加
        tmpList.Add(m_EvolutionButtonLabel.transform.parent.gameObject);
        //条件付進化ボタンフォーカスオブジェクト追加
        tmpList.Add(m_CompEvoLabel.transform.parent.gameObject);

        return tmpList;
    }
}
