/*
 * Lets the player choose which equippable items to carry, with a paged list of candidates from the
 * bag or the warehouse (garage) on one side and the chosen items on the other. Create builds the
 * window with a starting selection and a result callback. Start fetches inventory, garage and
 * equipped-item data, builds the bar pools and then draws through ItemBarUpdate, which every later
 * toggle, category change, page change, add and remove calls again. Clicks are routed by object
 * name through OnChildClick and OnClickTask, with m_isUpdateTask blocking overlapping clicks. OK
 * hands the selection to the callback, Back and the back key hand it null, and both then destroy
 * the window.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The same bar prefab is used on both sides, and clicks on bars are told apart only by the names
/// given to them in Start.
/// </summary>
public class WvWPrepareItemSelectWindow : UiPanelControl {

    /// <summary>
    /// Chooses the source list for the candidate side: BAG reads m_MyItemList and WAREHOUSE reads
    /// m_GarageItemList; the bag button flips between the two.
    /// </summary>
    public enum BAG_KIND{
        BAG = 0,
        WAREHOUSE,
    }

    /// <summary>
    /// Values up to SORT_FILTER are used as indexes into m_CategoryConvert, so their order must
    /// match the array built in GenerateCategoryPullDownButton; NUM_MAX is treated like ALL when
    /// filtering.
    /// </summary>
    enum CATEGORY {

        ALL = 0,
        WEAPON,
        ARMOR,
        AVATAR_WEAPON,
        AVATAR_ARMOR,
        SORT_FILTER,
        NUM_MAX
    }

    /// <summary>
    /// STATUS makes every visible bar show its status detail and BASIC turns that off.
    /// </summary>
    enum EQUIP_INFO {

        BASIC = 0,
        STATUS,
    }

	[SerializeField]
	UILabel			m_LeftTitleLabel = null;
	[SerializeField]
	UILabel			m_MsgLabel = null;
	[SerializeField]
	UILabel			m_OKButtonLabel = null;
	[SerializeField]
	UILabel			m_BackButtonLabel = null;
	[SerializeField]
	UILabel			m_RightTitleLabel = null;
	[SerializeField]
	GameObject		m_OKButton = null;

    [SerializeField]
    UILabel         m_BagNameLabel = null;
    [SerializeField]
    UILabel         m_BagButtonLabel = null;
    [SerializeField]
    UILabel         m_CategoryNameLabel = null;
    [SerializeField]
    UILabel         m_CategoryButtonLabel = null;

    [SerializeField]
    PullDownListButton m_PullDownButton = null;

    [SerializeField]
    UILabel         m_EquipInfoNameLabel = null;
    [SerializeField]
    UILabel         m_EquipInfoButtonLabel = null;

    [SerializeField]
    ScrollBarPanel m_BagBarScrollPanel = null;

    [SerializeField]
    ScrollBarPanel m_MatBarScrollPanel = null;

    [SerializeField]
    BarPageControl m_BarPageCtrl = null;

    [SerializeField]
    UISlicedSprite m_OKButtonSprite = null;

    /// <summary>
    /// Number of candidate bars built, and so the page size: page 3 shows candidate indexes 20 to
    /// 29.
    /// </summary>
    readonly int PAGE_MAX_BAR = 10;
    readonly string BAG_BAR_NAME = "BagBar";
    readonly string MAT_BAR_NAME = "MatBar";
    readonly string WORD_BAR_NAME = "WordBar";
    readonly string RES_PATH = "ui/WvW/WvWPrepareItemSelectBar";
    /// <summary>
    /// Starts at 20 and is replaced in Start by the constant-data value; it sets both the number of
    /// carry bars and the selection limit checked in SelectBagBar.
    /// </summary>
    int CARRY_ITEM_MAX = 20;

    /// <summary>
    /// Bar pools created once in Start; Delete sets both to null.
    /// </summary>
    List<ItemBarBase> m_BagBarList = null;
    List<ItemBarBase> m_MaterialBarList = null;

    /// <summary>
    /// Equipped items from the server, used to mark carry bars and to refuse removing an equipped
    /// item.
    /// </summary>
    EquipListResponsePacket m_EquipListPacket;

    List<InventoryListResponsePacket.Bag> m_MyItemList = null;
    List<InventoryListResponsePacket.Bag> m_GarageItemList = null;

	/// <summary>
	/// Per-item detail keyed by itemUniqueNo, filled in LoadPacket for bag and garage weapons and
	/// armor and looked up when a bar is drawn.
	/// </summary>
	CompactDictionary<long, ItemInfoWeaponResponsePacket> m_WeaponIndividualInfo = null;
    CompactDictionary<long, ItemInfoClothingResponsePacket> m_ArmorIndividualInfo = null;

    /// <summary>
    /// True while OnClickTask runs, including while its message boxes are open, so further clicks
    /// are dropped.
    /// </summary>
    bool m_isUpdateTask = false;

    BAG_KIND m_BagKind = BAG_KIND.BAG;
    CATEGORY m_CategoryKind = CATEGORY.ALL;
    EQUIP_INFO m_EquipInfoKind = EQUIP_INFO.BASIC;

    CategoryConvert[] m_CategoryConvert;

    /// <summary>
    /// The filtered candidates for the current source and category, rebuilt on every ItemBarUpdate.
    /// </summary>
    List<InventoryListResponsePacket.Bag> m_PageItemList = null;

    /// <summary>
    /// The current selection; it starts as a copy of the caller's list, and the same list object is
    /// handed back on OK.
    /// </summary>
    List<InventoryListResponsePacket.Bag> m_MaterialPageItemList = null;

    /// <summary>
    /// Receives null when the window is cancelled and the selection list when OK is pressed.
    /// </summary>
    System.Action<List<InventoryListResponsePacket.Bag>> m_Result;

    /// <summary>
    /// Instantiates the window prefab under the UI root and sets the selection and callback; Start
    /// runs on a later frame, so both are in place before Start reads them.
    /// </summary>
    public static WvWPrepareItemSelectWindow Create(System.Action<List<InventoryListResponsePacket.Bag>> result,
                                            List<InventoryListResponsePacket.Bag> carryItemList)
    {
        WvWPrepareItemSelectWindow myWindow = CommonApi.CreateUi(GameConstants.UI_ROOT_PATH, "ui/WvW/WvWPrepareItemSelectWindow").GetComponent<WvWPrepareItemSelectWindow>();
        myWindow.m_MaterialPageItemList = new List<InventoryListResponsePacket.Bag>(carryItemList);
        myWindow.m_Result = result;
        return myWindow;
    }

    /// <summary>
    /// Allocates the lists and lookup tables that Start, LoadPacket and ItemBarUpdate fill, and
    /// makes any page change redraw through ItemBarUpdate; the sort-filter settings made here are
    /// replaced by the saved ones in Start.
    /// </summary>
    protected override void Awake()
    {
        base.Awake();
        m_BarPageCtrl.NowPage = 1;
        m_MaterialBarList = new List<ItemBarBase>();
        m_BagBarList = new List<ItemBarBase>();
        m_MyItemList = new List<InventoryListResponsePacket.Bag>();
        m_GarageItemList = new List<InventoryListResponsePacket.Bag>();

        m_WeaponIndividualInfo = new CompactDictionary<long, ItemInfoWeaponResponsePacket>();
        m_ArmorIndividualInfo = new CompactDictionary<long, ItemInfoClothingResponsePacket>();
        m_PageItemList = new List<InventoryListResponsePacket.Bag>();
        m_BarPageCtrl.UpdateFunc = (page) =>
                                   {
                                       ItemBarUpdate();
                                   };

        m_bagSortFilterSettings = new ItemSortFilterWindow.SortFilterSettings();
        m_garageSortFilterSettings = new ItemSortFilterWindow.SortFilterSettings();
    }

    /// <summary>
    /// Removes all bars from both panels and destroys the window; callers run m_Result before this.
    /// </summary>
    void Delete () {
        m_BagBarScrollPanel.AllBarDestroy();
        m_MatBarScrollPanel.AllBarDestroy();
        this.m_BagBarList = null;
        this.m_MaterialBarList = null;
        Destroy (this.gameObject);
	}

	/// <summary>
	/// Runs in a fixed order: labels and saved settings, then a wait for all server data in
	/// LoadPacket, then the bar pools, focus, category pull-down and first draw, since each of
	/// those needs the bars or the data.
	/// </summary>
	IEnumerator Start () {

        int? carryItemNum = GlobalResources.instance.constData.GetIntValueTry("WvWCarryItemLimit");
        // A missing constant keeps the limit at 20.
        CARRY_ITEM_MAX = carryItemNum != null ? (int)carryItemNum : 20;

		// The clickable object is the label's parent; this component passes its clicks on to
		// OnChildClick.
		m_OKButtonLabel.transform.parent.gameObject.AddComponent<UiComponentControl>().panelControll = this;
		m_BackButtonLabel.transform.parent.gameObject.AddComponent<UiComponentControl>().panelControll = this;

        m_BagButtonLabel.transform.parent.gameObject.AddComponent<UiComponentControl>().panelControll = this;

        m_EquipInfoButtonLabel.transform.parent.gameObject.AddComponent<UiComponentControl>().panelControll = this;

		m_LeftTitleLabel.text = StringTable.GetStringTable(StringTable.TableData.TITLE_WVW_PREPARE_ITEM);
		m_RightTitleLabel.text = StringTable.GetStringTable(StringTable.TableData.SELECT_BAG_ITEM);
		// The message shows the carry limit read above.
		m_MsgLabel.text = string.Format(StringTable.GetStringTable(StringTable.TableData.PREPARE_WORD_BAR_MSG), CARRY_ITEM_MAX);
		m_OKButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.OK);
		m_BackButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.BACK);

        m_BagNameLabel.text = StringTable.GetStringTable(StringTable.TableData.BAG_KIND);
        m_BagButtonLabel.text = GetStringSelectBagKind(m_BagKind);
        m_CategoryNameLabel.text = StringTable.GetStringTable(StringTable.TableData.BAG_SORT_CATEGORY);

        // 機能ごとに切り替える必要なし。fieldと戦闘準備で統一。
        m_EquipInfoNameLabel.text = StringTable.GetStringTable(StringTable.TableData.EQUIP_INFO_BUTTON_NAME);
        m_EquipInfoButtonLabel.text = GetStringSelectEquipInfoKind(EQUIP_INFO.BASIC);

        // Saved settings for each source are loaded and then have all filters switched on, so the
        // sort-filter category starts by showing every item kind.
        m_bagSortFilterSettings = SortFilterUtil.LoadItemSortFilterSettings(SortFilterUtil.ItemSortFilterUI.Bag);
        m_bagSortFilterSettings.SetFilterAllON();

        m_garageSortFilterSettings = SortFilterUtil.LoadItemSortFilterSettings(SortFilterUtil.ItemSortFilterUI.GarageDrawer);
        m_garageSortFilterSettings.SetFilterAllON();

        yield return LoadPacket();

        // Bars are built only if the pools are still empty, and each gets the name OnClickTask
        // matches on.
        if(m_BagBarList.Count == 0)
		{
			m_BagBarScrollPanel.CreateAndSetBar<ItemBarBase>((bar, idx) => {
				bar.name = BAG_BAR_NAME;
			}, (list) => { 
				m_BagBarList = list;
			}, PAGE_MAX_BAR, RES_PATH, this);

		}
		if(m_MaterialBarList.Count == 0)
		{
			// One bar per allowed carry slot, so every chosen item has a bar.
			m_MatBarScrollPanel.CreateAndSetBar<ItemBarBase>((bar, idx) =>
			{
				bar.name = MAT_BAR_NAME;
			}, (list) => { 
				m_MaterialBarList = list;
			}, CARRY_ITEM_MAX, RES_PATH, this);
		}

		// Focus needs the bars to exist, and the pull-down fills m_CategoryConvert before
		// filtering may use it.
		SetFocus();
        GenerateCategoryPullDownButton();
		ItemBarUpdate();
	}

	/// <summary>
	/// Ignores clicks while an earlier click is still being handled.
	/// </summary>
	public override void OnChildClick(GameObject component) {
		if(m_isUpdateTask){
			return;
		}
		StartCoroutine (OnClickTask (component));
	}

	/// <summary>
	/// Dispatches on the clicked object's name; the flag stays set until the whole step, including
	/// any message box, has finished.
	/// </summary>
	IEnumerator OnClickTask(GameObject component)
	{
		m_isUpdateTask = true;
		switch (component.name)
		{
            case "BackButton":
                m_Result(null);
                Delete();
                break;

            case "OKButton":
                // Hands the live selection list to the caller before the window is destroyed.
                m_Result(m_MaterialPageItemList);
                Delete();
                break;

            case "BagButton":
                // Switching the source also resets the page to 1 and redraws.
                if (m_BagKind == BAG_KIND.BAG){
                    UpdateBagKindDetail(BAG_KIND.WAREHOUSE);
                }
                else{
                    UpdateBagKindDetail(BAG_KIND.BAG);
                }
                break;

            case "EquipInfoButton":
                if (m_EquipInfoKind == EQUIP_INFO.BASIC){
                    UpdateEquipInfoDetail(EQUIP_INFO.STATUS);
                }
                else{
                    UpdateEquipInfoDetail(EQUIP_INFO.BASIC);
                }
                break;

            // A candidate bar was clicked: try to add its item to the selection.
            case "BagBar":
                {
                    //アイテムリストにアイテムを追加
                    ItemBarBase selectBar = component.GetComponent<ItemBarBase>();
                    yield return CommonUtil.StartCoroutine(SelectBagBar(selectBar));
                }
                break;

            // A carry bar was clicked: an equipped item gets an error message and stays; any other
            // item is removed and both sides are redrawn, so it shows up again among the
            // candidates.
            case "MatBar":
                {
                    ItemBarBase selectBar = component.GetComponent<ItemBarBase>();
                    if (selectBar != null && !selectBar.IsNoneBar)
                    {
                        bool equipFlag = CommonUtil.CheckEquip(m_EquipListPacket, selectBar.ItemInfo.itemUniqueNo);
                        if (equipFlag)
                        {
                            yield return CommonApi.MessageBoxStart(StringTable.GetStringTable(StringTable.TableData.ITEM_REMOVE_ERROR), true);
                        }
                        else
                        {
                            m_MaterialPageItemList.Remove(selectBar.ItemInfo);
                            ItemBarUpdate();
                        }
                    }
                }
                break;
		}
		m_isUpdateTask = false;
		yield break;
    }

    /// <summary>
    /// Checks the carry limit before eligibility, so a full selection always gets the limit
    /// message.
    /// </summary>
    IEnumerator SelectBagBar(ItemBarBase selectBar)
    {
        if (selectBar != null && !selectBar.IsNoneBar)
        {
            // With the limit at 20 and 20 items already chosen, the add is refused here.
            if (m_MaterialPageItemList.Count >= CARRY_ITEM_MAX)
            {
                yield return CommonApi.MessageBoxStart(StringTable.GetStringTable(StringTable.TableData.ITEM_REMOVE_MAX), true);
                yield break;
            }

            if (!CheckBringing(selectBar.ItemInfo))
            {
                // Shows the not-equippable warning and stops without adding.
                yield return CommonApi.MessageBoxStart(()=>{}, StringTable.GetStringTable(StringTable.TableData.WVW_NONEQUIP_CAUTION), StringTable.GetStringTable(StringTable.TableData.GOTO_EQUIP), true);
                yield break;
            }

            m_MaterialPageItemList.Add(selectBar.ItemInfo);
            ItemBarUpdate();
        }
    }

    /// <summary>
    /// 装備可能かどうか、チェックボックスに残せるかチェック
    /// </summary>
    bool CheckBringing(InventoryListResponsePacket.Bag BringItem)
    {
        ItemElement content = GlobalResources.instance.itemData.find(BringItem.itemNo);
        // 存在しないアイテム
        if (content == null)
        {
            return false;
        }

        //装備可能な職業かどうか
        PlayerStatus myStatus = PlayerController.inst.playerStatus;
        // A missing arousal count is treated as 0.
        byte arousalCount = BringItem.arousal_count ?? 0;
        {
            if (!content.CheckEquipJobAllTree(myStatus.featureNo))
            {
                return false;
            }
        }

        // 刷り込み解除キャラ設定
        if (BringItem.released_character_no != 0)
        {
            //自分のキャラが刷り込み解除可能ではない、かつノンレアリティ装備制限を満たしていない場合
            if (BringItem.released_character_no != myStatus.charaNo)
            {
                if (arousalCount > 0)
                {
                    return false;
                }

                if (myStatus.level < content.equipLv)
                {
                    return false;
                }
            }
        }

        // 刷り込み解除制限設定をチェック
        if (BringItem.type_release_character_no != 0 && BringItem.type_release_character_no != myStatus.charaNo)
        {
            return false;
        }

        // 刷り込んでいないアイテム：装備制限
        if (BringItem.released_character_no == 0 && content.equipLv > myStatus.level)
        {
            return false;
        }

        return true;
    }

    /// <summary>
    /// Does the same as the Back button but does not check m_isUpdateTask.
    /// </summary>
    public override void OnBackKey ()
    {
        m_Result(null);
        Delete();
    }

    // アイテムバー表示更新
    void ItemBarUpdate()
    {
        m_PageItemList.Clear();

        // カテゴリデータ作成
        m_PageItemList = CreatePageItemList();

        // Index of the page's first candidate: page 2 with 10 bars starts at 10.
        int carryNum = (m_BarPageCtrl.NowPage - 1) * m_BagBarList.Count;

        //ページのアイテム実体を回してみたいにしていく
        for (int pageBarIdx = 0; pageBarIdx < m_BagBarList.Count; pageBarIdx++)
        {
            int pageItemIdx = pageBarIdx + carryNum;

            // Bars past the end of the list are hidden, so active bars always run from index 0 up
            // to the first hidden one.
            if (m_PageItemList.Count > pageItemIdx)
            {
                ItemElement content = GlobalResources.instance.itemData.find(m_PageItemList[pageItemIdx].itemNo);
                m_BagBarList[pageBarIdx].gameObject.SetActive(true);
                m_BagBarList[pageBarIdx].NormalMode();
                m_BagBarList[pageBarIdx].SetItem(m_PageItemList[pageItemIdx]);

                ItemInfoWeaponResponsePacket disguiseWeaponPacket = null;
                ItemInfoClothingResponsePacket disgiuseClothPacket = null;

                // Weapons, and armor other than accessories, get their per-item detail when it was
                // loaded.
                if (content.itemKind == (int)ItemElement.NewItemKind.WEAPON)
                {
					if (m_WeaponIndividualInfo.TryGetValue(m_PageItemList[pageItemIdx].itemUniqueNo, out disguiseWeaponPacket))
					{
						m_BagBarList[pageBarIdx].SetWeaponUniqueInfo(m_PageItemList[pageItemIdx], disguiseWeaponPacket);
					}
				}
                else if (content.itemKind == (int)ItemElement.NewItemKind.ARMOR && content.itemsubKind != (int)ItemElementBase.NewItemSubKind.ACCESSORY)
                {
					if (m_ArmorIndividualInfo.TryGetValue(m_PageItemList[pageItemIdx].itemUniqueNo, out disgiuseClothPacket))
					{
						m_BagBarList[pageBarIdx].SetClothUniqueInfo(m_PageItemList[pageItemIdx], disgiuseClothPacket);
					}
				}
            }
            else
            {
                m_BagBarList[pageBarIdx].gameObject.SetActive(false);
            }
        }

        // ページ内にアイテムが一つもない場合
        if (!m_BagBarList[0].gameObject.activeSelf)
        {
            m_BagBarList[0].gameObject.SetActive(true);
            m_BagBarList[0].NoItemMode();
        }

        // ページ数計算
        m_BarPageCtrl.CalcMaxPage(m_PageItemList.Count, m_BagBarList.Count);

        m_BagBarScrollPanel.ScrollReset(false);

        //装備しているかどうかしらべる
        for (int carryBarIdx = m_MaterialBarList.Count - 1; carryBarIdx >= 0; carryBarIdx--)
        {
            int carryItemIdx = m_MaterialBarList.Count - 1 - carryBarIdx;

            if (m_MaterialPageItemList.Count > carryItemIdx)
            {
                ItemElement content = GlobalResources.instance.itemData.find(m_MaterialPageItemList[carryItemIdx].itemNo);

                m_MaterialBarList[carryBarIdx].gameObject.SetActive(true);
                m_MaterialBarList[carryBarIdx].NormalMode();
                m_MaterialBarList[carryBarIdx].SetItem(m_MaterialPageItemList[carryItemIdx]);

                ItemInfoWeaponResponsePacket disguiseWeaponPacket = null;
                ItemInfoClothingResponsePacket disgiuseClothPacket = null;

                if (content.itemKind == (int)ItemElement.NewItemKind.WEAPON)
                {
					if (m_WeaponIndividualInfo.TryGetValue(m_MaterialPageItemList[carryItemIdx].itemUniqueNo, out disguiseWeaponPacket))
					{
						m_MaterialBarList[carryBarIdx].SetWeaponUniqueInfo(m_MaterialPageItemList[carryItemIdx], disguiseWeaponPacket);
					}
				}
				else if (content.itemKind == (int)ItemElement.NewItemKind.ARMOR && content.itemsubKind != (int)ItemElementBase.NewItemSubKind.ACCESSORY)
				{
					if (m_ArmorIndividualInfo.TryGetValue(m_MaterialPageItemList[carryItemIdx].itemUniqueNo, out disgiuseClothPacket))
					{
						m_MaterialBarList[carryBarIdx].SetClothUniqueInfo(m_MaterialPageItemList[carryItemIdx], disgiuseClothPacket);
					}
				}

                // The mark is shown for items that are currently equipped.
                m_MaterialBarList[carryBarIdx].Emark.enabled = CommonUtil.CheckEquip(m_EquipListPacket, m_MaterialPageItemList[carryItemIdx].itemUniqueNo);
            }
            else
            {
                m_MaterialBarList[carryBarIdx].gameObject.SetActive(false);
            }
        }

        // 所持アイテムが少なき場合
        if (m_MaterialPageItemList.Count < m_MaterialBarList.Count)
        {
            int carryBarIdx = m_MaterialBarList.Count - 1 - m_MaterialPageItemList.Count;
            m_MaterialBarList[carryBarIdx].gameObject.SetActive(true);
            m_MaterialBarList[carryBarIdx].NoItemModeAndSetText(StringTable.GetStringTable(StringTable.TableData.NO_EQUIP_ITEM_LIST));
        }

        m_MatBarScrollPanel.ScrollReset(false);

        // Newly filled bars take on the current basic or status mode.
        UpdateEquipInfoDetail(m_EquipInfoKind);
    }

    /// <summary>
    /// Builds the candidates from the current source by keeping items that pass the category test,
    /// can be equipped, are not jewels and are not already chosen, all in source order.
    /// </summary>
    List<InventoryListResponsePacket.Bag> CreatePageItemList()
    {
        List<InventoryListResponsePacket.Bag> dataList = new List<InventoryListResponsePacket.Bag>();
        ItemSortFilterWindow.SortFilterSettings settings = null;
        // Settings are picked only for the sort-filter category; the other categories never read
        // them.
        if (m_CategoryKind == CATEGORY.SORT_FILTER)
        {
            if (m_BagKind == BAG_KIND.BAG)
            {
                settings = m_bagSortFilterSettings;
            }
            else
            {
                settings = m_garageSortFilterSettings;
            }
        }

        List<InventoryListResponsePacket.Bag> pageList;

        if (m_BagKind == BAG_KIND.BAG){
            pageList = m_MyItemList;
        }
        else{
            pageList = m_GarageItemList;
        }

        //残すリストにあるアイテムを排除
        foreach (InventoryListResponsePacket.Bag pageDataItem in pageList)
        {
            ItemElement content = GlobalResources.instance.itemData.find(pageDataItem.itemNo);

            bool filterCategory = false;
            switch (m_CategoryKind)
            {
                case CATEGORY.NUM_MAX:
                case CATEGORY.ALL:
                    filterCategory = true;
                    break;

                case CATEGORY.SORT_FILTER:
                    if (settings.isEnableItemKindFilter(content))
                    {
                        filterCategory = true;
                    }
                    break;

                // Looks up the category's item kind by the enum's value and compares it with the
                // item's kind.
                default:
                    if ((int)m_CategoryConvert[(int)m_CategoryKind].itemElemKind == content.itemKind)
                    {
                        filterCategory = true;
                    }
                    break;
            }

            if (!filterCategory)
            {
                continue;
            }

            //取得したアイテムが装備可能なものでない場合は以下の処理終了させる
            if (!content.isEquipItem)
            {
                continue;
            }

            // 宝石は出さない
            if (content.isJewel)
            {
                continue;
            }

            //残すリストにすでにあるかを確認。あった場合処理終了。
            bool hasFlag = false;
            foreach (InventoryListResponsePacket.Bag carryDataItem in m_MaterialPageItemList)
            {
                if (carryDataItem.itemUniqueNo == pageDataItem.itemUniqueNo)
                {
                    hasFlag = true;
                    break;
                }
            }

            if (hasFlag)
            {
                continue;
            }

            dataList.Add(pageDataItem);
        }

        return dataList;
    }


    /// <summary>
    /// Unknown values give an empty label.
    /// </summary>
    string GetStringSelectBagKind(BAG_KIND _kind)
    {
        switch (_kind)
        {
            case BAG_KIND.BAG:
                return StringTable.GetStringTable(StringTable.TableData.BAG_KIND_BAG);
            case BAG_KIND.WAREHOUSE:
                return StringTable.GetStringTable(StringTable.TableData.BAG_KIND_WAREHOUSE);
        }
        return string.Empty;
    }

    /// <summary>
    /// Resets the page to 1 because the other source can have fewer pages.
    /// </summary>
    void UpdateBagKindDetail(BAG_KIND _kind)
    {
        m_BagKind = _kind;

        m_BagButtonLabel.text = GetStringSelectBagKind(m_BagKind);

        m_BarPageCtrl.NowPage = 1;

        ItemBarUpdate();
    }

    /// <summary>
    /// Links a category to the item kind it filters on and to its pull-down label; ALL and
    /// SORT_FILTER carry ASTERISK, which filtering does not use for them.
    /// </summary>
    struct CategoryConvert
    {
        public CategoryConvert(CATEGORY _category, ItemElementBase.NewItemKind _itemElemKind, string _name)
        {
            this.category = _category;
            this.itemElemKind = _itemElemKind;
            this.name = _name;
        }

        public CATEGORY category;
        public ItemElementBase.NewItemKind itemElemKind;
        public string name;
    }

    /// <summary>
    /// Fills m_CategoryConvert in enum order, gives its labels to the pull-down, and maps the
    /// chosen label back to a category by matching its text; if nothing matches, ALL is used.
    /// </summary>
    void GenerateCategoryPullDownButton()
    {
        m_CategoryConvert = new CategoryConvert[]
        {
            new CategoryConvert(CATEGORY.ALL,           ItemElementBase.NewItemKind.ASTERISK,                          StringTable.GetStringTable(StringTable.TableData.BAG_SORT_DEFAULT)),
            new CategoryConvert(CATEGORY.WEAPON,        ItemElementBase.NewItemKind.WEAPON,              StringTable.GetStringTable(StringTable.TableData.WEAPON)),
            new CategoryConvert(CATEGORY.ARMOR,         ItemElementBase.NewItemKind.ARMOR,                StringTable.GetStringTable(StringTable.TableData.ARMOR)),

            new CategoryConvert(CATEGORY.AVATAR_WEAPON, ItemElementBase.NewItemKind.AVATAR_WEAPON, StringTable.GetStringTable(StringTable.TableData.DISGUISE_WEAPON)),
            new CategoryConvert(CATEGORY.AVATAR_ARMOR,  ItemElementBase.NewItemKind.AVATAR_ARMOR,   StringTable.GetStringTable(StringTable.TableData.DISGUISE_ARMOR)),
            
            new CategoryConvert(CATEGORY.SORT_FILTER,   ItemElementBase.NewItemKind.ASTERISK,                          StringTable.GetStringTable(StringTable.TableData.SORT_FILTER_NAME)),
        };

        // カテゴリボタン
        List<string> itemList = new List<string>();
        foreach (CategoryConvert c in m_CategoryConvert){
            itemList.Add(c.name);
        }
        if (m_PullDownButton != null)
        {
            m_PullDownButton.Init(itemList, (str) => 
            {
                CATEGORY category = CATEGORY.ALL;
                foreach (CategoryConvert c in m_CategoryConvert){
                    if (c.name == str){
                        category = c.category;
                        break;
                    }
                }

                // A new category always starts at page 1.
                m_BarPageCtrl.NowPage = 1;

                m_CategoryKind = category;
                // Sort-filter opens the settings window and redraws only when that window returns;
                // other categories redraw at once.
                if (category == CATEGORY.SORT_FILTER){
                    SortFilterClick();
                }
                else{
                    ItemBarUpdate();
                }
            });

            // ソート＆フィルター画面から戻った場合、選択していた機能名で動作させるようにする
            m_PullDownButton.PermitSameSelect = true;
        }
    }

    /// <summary>
    /// Hides this window while the sort-filter window is open and passes it the settings of the
    /// current source; the callback shows this window again and applies the result.
    /// </summary>
    void SortFilterClick(){
        this.gameObject.SetActive(false);

        ItemSortFilterWindow.CreateWvWPrepareItemSelect((ret) => {
            this.gameObject.SetActive(true);
            ChangeSortFilter(ret);
        }, (m_BagKind == BAG_KIND.BAG) ? m_bagSortFilterSettings : m_garageSortFilterSettings, SortFilterUtil.ItemSortFilterUI.None);
    }

    /// <summary>
    /// Each source keeps its own settings, so switching between bag and warehouse keeps each one's
    /// filter.
    /// </summary>
    ItemSortFilterWindow.SortFilterSettings m_bagSortFilterSettings;
    ItemSortFilterWindow.SortFilterSettings m_garageSortFilterSettings;
    /// <summary>
    /// Stores the settings for the current source, shows their summary on the pull-down label and
    /// redraws.
    /// </summary>
    void ChangeSortFilter(ItemSortFilterWindow.SortFilterSettings settings){
        if (m_BagKind == BAG_KIND.BAG){
            m_bagSortFilterSettings = settings;
        }else{
            m_garageSortFilterSettings = settings;
        }

        m_PullDownButton.ButtonLabel.text = SortFilterUtil.GetCategoryLabelText(settings);

        ItemBarUpdate();
    }

    string GetStringSelectEquipInfoKind(EQUIP_INFO _kind)
    {
        switch (_kind)
        {
            case EQUIP_INFO.BASIC:
                return StringTable.GetStringTable(StringTable.TableData.EQUIP_INFO_BASIC);
            case EQUIP_INFO.STATUS:
                return StringTable.GetStringTable(StringTable.TableData.EQUIP_INFO_STATUS);
        }
        return string.Empty;
    }

    /// <summary>
    /// Candidate bars are visited from index 0 and carry bars from the last index, stopping at the
    /// first hidden bar, since both sides keep their active bars, placeholder included, in one
    /// unbroken run from those ends.
    /// </summary>
    void UpdateEquipInfoDetail(EQUIP_INFO _kind)
    {
        m_EquipInfoKind = _kind;

        m_EquipInfoButtonLabel.text = GetStringSelectEquipInfoKind(m_EquipInfoKind);

        for (int i = 0; i < m_BagBarList.Count; i++)
        {
            if (m_BagBarList[i].gameObject.activeSelf == false)
            {
                break;
            }

            m_BagBarList[i].SwitchStatusDetail(m_EquipInfoKind == EQUIP_INFO.STATUS);
        }

        for (int i = m_MaterialBarList.Count - 1; i >= 0; i--)
        {
            if (m_MaterialBarList[i].gameObject.activeSelf == false)
            {
                break;
            }

            m_MaterialBarList[i].SwitchStatusDetail(m_EquipInfoKind == EQUIP_INFO.STATUS);
        }
    }

    UIFocusableComponent m_FocusCom;

    /// <summary>
    /// Cursor navigation follows the order of the list below.
    /// </summary>
    void SetFocus(){
        m_FocusCom = UIFocusableComponent.CreateAndSetFocus(
            GetFocusObjList().ToArray(), 
            UIFocusableComponent.OperationMode.Cursor, 
            this.gameObject);
    }

    /// <summary>
    /// Order: source, category and detail buttons, candidate bars, page controls, carry bars, then
    /// OK and Back; hidden bars are included too.
    /// </summary>
    List<GameObject> GetFocusObjList(){
        List<GameObject> objList = new List<GameObject>();

        objList.Add(m_BagButtonLabel.transform.parent.gameObject);
        objList.Add(m_CategoryButtonLabel.transform.parent.gameObject);
        objList.Add(m_EquipInfoButtonLabel.transform.parent.gameObject);

        foreach (var bar in m_BagBarList){
            objList.Add(bar.gameObject);
        }
        objList.AddRange(m_BarPageCtrl.GetFocusObjList());
        foreach (var bar in m_MaterialBarList){
            objList.Add(bar.gameObject);
        }

        objList.Add(m_OKButtonLabel.transform.parent.gameObject);
        objList.Add(m_BackButtonLabel.transform.parent.gameObject);

        return objList;
    }

	/// <summary>
	/// Holds a connecting dialog open while it fetches character status, inventory, equipped items
	/// and garage contents in turn, then builds the per-item detail tables from the local entries
	/// without further requests.
	/// </summary>
	IEnumerator LoadPacket()
	{
		CommonUtil.CreateConnectDialog();

        // 保護されている装備も取得したいので内在化前メソッドではなくパケット取得
        ChrStatResponsePacket _chrResPacket = null;
        yield return NetManager.inst.ExchangePacket<ChrStatResponsePacket>((obj) => { _chrResPacket = obj; }, new ChrStatRequestPacket());

        InventoryListResponsePacket _resPacket = null;
        yield return CommonApi.GetInventoryItemListStart((obj) => { _resPacket = obj; });

        m_MyItemList.Clear();
        // Only the first inBagItemCount entries of inBag are copied.
        for (int i = 0; i < _resPacket.inBagItemCount; i++)
        {
            m_MyItemList.Add(_resPacket.inBag[i]);
        }

        // 装備中アイテム
        yield return NetManager.inst.ExchangePacket<EquipListResponsePacket>((obj) => m_EquipListPacket = obj, new EquipListRequestPacket());

        // ガレージ
        GarageListResponsePacket _garageResPacket = null;
        yield return CommonApi.ListupGarageStart((res) => { _garageResPacket = res; });

        m_GarageItemList.Clear();
        for (int i = 0; i < _garageResPacket.dataS.Length; i++)
        {
            m_GarageItemList.Add(_garageResPacket.dataS[i]);
        }

        // Cleared before refilling so reloading does not keep stale entries; accessories are
        // included here even though drawing skips them.
        m_WeaponIndividualInfo.Clear();
        m_ArmorIndividualInfo.Clear();

        foreach (InventoryListResponsePacket.Bag bag in m_MyItemList)
        {
            ItemElement content = GlobalResources.instance.itemData.find(bag.itemNo);
            if (content.itemKind == (int)ItemElement.NewItemKind.WEAPON)
            {
                m_WeaponIndividualInfo.Add(bag.itemUniqueNo, CommonUtil.GetDisguiseWeaponUniquePacket(bag));
            }
            else if (content.itemKind == (int)ItemElement.NewItemKind.ARMOR)
            {
				m_ArmorIndividualInfo.Add(bag.itemUniqueNo, CommonUtil.GetDisguiseClothUniquePacket(bag));
			}
		}

        foreach (InventoryListResponsePacket.Bag bag in m_GarageItemList)
        {
            ItemElement content = GlobalResources.instance.itemData.find(bag.itemNo);
            if (content.itemKind == (int)ItemElement.NewItemKind.WEAPON)
            {
                m_WeaponIndividualInfo.Add(bag.itemUniqueNo, CommonUtil.GetDisguiseWeaponUniquePacket(bag));
            }
            else if (content.itemKind == (int)ItemElement.NewItemKind.ARMOR)
            {
				m_ArmorIndividualInfo.Add(bag.itemUniqueNo, CommonUtil.GetDisguiseClothUniquePacket(bag));
			}
		}

        CommonUtil.DeleteConnectDialog();
	}

	/// <summary>
	/// Sends a detail request for one item, listens for a weapon reply with the same unique number,
	/// yields each frame until one arrives, unsubscribes and stores the reply.
	/// </summary>
	IEnumerator WeaponIndividualInfo_Add(long _uniqueNo)
	{
		ItemInfoWeaponResponsePacket _weaponRes = null;
		NetManager.inst.SendPacket(new ItemInfoRequestPacket(_uniqueNo));

		PacketRecieveHandler _handler = (PacketType packetType, ResponsePacket packet) => {
			if ((packet as ItemInfoWeaponResponsePacket) != null && (packet as ItemInfoWeaponResponsePacket).inUniqueNo == _uniqueNo){
				_weaponRes = packet as ItemInfoWeaponResponsePacket;
			}
		};

		NetManager.inst.packetRecieveEvent += _handler;
		while (_weaponRes == null) yield return null;
		NetManager.inst.packetRecieveEvent -= _handler;

		m_WeaponIndividualInfo.Add(_uniqueNo, _weaponRes);
	}

	/// <summary>
	/// Does the same as WeaponIndividualInfo_Add, but for clothing replies.
	/// </summary>
	IEnumerator ArmorIndividualInfo_Add(long _uniqueNo)
	{
		ItemInfoClothingResponsePacket _clothRes = null;
		NetManager.inst.SendPacket(new ItemInfoRequestPacket(_uniqueNo));

		PacketRecieveHandler _handler = (PacketType packetType, ResponsePacket packet) => {
			if ((packet as ItemInfoClothingResponsePacket) != null && (packet as ItemInfoClothingResponsePacket).inUniqueNo == _uniqueNo){
				_clothRes = packet as ItemInfoClothingResponsePacket;
			}
		};

		NetManager.inst.packetRecieveEvent += _handler;
		while (_clothRes == null) yield return null;
		NetManager.inst.packetRecieveEvent -= _handler;

		m_ArmorIndividualInfo.Add(_uniqueNo, _clothRes);
	}

    /// <summary>
    /// Works without a window: fetches the inventory and the equipped list and passes the callback
    /// the bag items that are equipped and are not jewels, in bag order.
    /// </summary>
    public static IEnumerator GetEquipItemList(System.Action<List<InventoryListResponsePacket.Bag>> retList)
    {
        InventoryListResponsePacket _resPacket = null;
        yield return CommonApi.GetInventoryItemListStart((obj) => { _resPacket = obj; });

        List<InventoryListResponsePacket.Bag> bagList = new List<InventoryListResponsePacket.Bag>();
        for (int i = 0; i < _resPacket.inBagItemCount; i++)
        {
            bagList.Add(_resPacket.inBag[i]);
        }

        // 装備中アイテム
        EquipListResponsePacket equipListPacket = null;
        yield return NetManager.inst.ExchangePacket<EquipListResponsePacket>((obj) => equipListPacket = obj, new EquipListRequestPacket());

        List<InventoryListResponsePacket.Bag> list = new List<InventoryListResponsePacket.Bag>();

        foreach (InventoryListResponsePacket.Bag bag in bagList)
        {
            ItemElement content = GlobalResources.instance.itemData.find(bag.itemNo);
            if (CommonUtil.CheckEquip(equipListPacket, bag.itemUniqueNo) && !content.isJewel)
            {
                list.Add(bag);
            }
        }

        retList(list);
    }
}
