/*
 * Runs a crafting window that pairs a recipe's material slots with concrete inventory items and
 * then asks the server to craft. SetInfo puts materials whose flag is set ahead of the rest, and
 * each set of bars, selections and candidate lists follows that new order; SortedIndexDict maps
 * each original slot index to its new position. Clicking a bar calls SelectExec by name, which
 * shows either the bag window of candidates or a read-only detail window; the bag window reports
 * choices back through MaterialSet. On Yes, the choices are written into the shared
 * MaterialItemize list, the used unique IDs are collected and sent, and every exit path reports
 * through the result callback and destroys this window and both sub-windows.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class CreateMaterialSelectWindow : UiPanelControl
{
    [SerializeField]
    private UILabel TitleLabel;
    [SerializeField]
    private UILabel CostLabel;
    [SerializeField]
    private UILabel YesLabel;
    [SerializeField]
    private UILabel NoLabel;
    [SerializeField]
    private UILabel CostTextLabel;
    [SerializeField]
    private UILabel UnitLabel;
    [SerializeField]
    private UILabel NeedMaterialTextLabel;
    [SerializeField]
    private UIGrid Grid;
    [SerializeField]
    private UIDraggablePanel parentDraggablePanel;

    [SerializeField]
    private UILabel ProductItemLabel;
    [SerializeField]
    private UILabel ProbabilityLabel;
    [SerializeField]
    private UILabel ProductItemTextLabel;
    [SerializeField]
    private UILabel ProbabilityTextLabel;
    [SerializeField]
    private GameObject ProductDetailWindow;

    [SerializeField]
    private UILabel playerMoneyLabel;
    [SerializeField]
    private UILabel playerMoneyTextLabel;
    [SerializeField]
    private UILabel playerMoneyUnitLabel;

    /// <summary>
    /// One bar per entry of materials, in the same order, so barList[n] and materials[n] describe
    /// the same slot.
    /// </summary>
    List<CreateMaterialBar> barList;
    /// <summary>
    /// Chosen unique ID per selectable material, indexed by reordered position; it has one entry
    /// for each flagged material only, and 0 means nothing chosen yet.
    /// </summary>
    long[] SelectItemIdArray = null;
    /// <summary>
    /// Method name each bar uses to call back into this object, so renaming SelectExec breaks bar
    /// clicks unless this string changes too.
    /// </summary>
    readonly string SELECT_METHOD_NAME = "SelectExec";
    readonly float WINDOW_HALF_SIZE = 200;

    GameObject MaterialBarPrefab;

    /// <summary>
    /// Materials after reordering: flagged (selectable) ones first, then fixed ones, each group
    /// keeping its original order.
    /// </summary>
    CreateItemDetailWindow.MaterialItemize[] materials;
    ClientRecipesElement m_recipe;
    ItemElement[] productItems;
    bool[] changeItemFlags;

    /// <summary>
    /// Set while a creation request is running so OnBackKey cannot close the window mid-request.
    /// </summary>
    bool isBackKey;

    /// <summary>
    /// Pairs a bag entry with the weapon detail response fetched for the same unique ID.
    /// </summary>
    public struct WeaponItemInfo
    {
        public InventoryListResponsePacket.Bag bag;
        public ItemInfoWeaponResponsePacket effect;
    }

    /// <summary>
    /// Pairs a bag entry with the clothing detail response fetched for the same unique ID.
    /// </summary>
    public struct ArmorItemInfo
    {
        public InventoryListResponsePacket.Bag bag;
        public ItemInfoClothingResponsePacket effect;
    }

    /// <summary>
    /// One candidate array per selectable material of that kind, appended in bar order;
    /// GetInfoCount turns a bar index into a slot here.
    /// </summary>
    List<WeaponItemInfo[]> WeaponItemInfoArrays;
    List<ArmorItemInfo[]> ArmorItemInfoArrays;

    List<CreateItemDetailWindow.MaterialItemize> MaterialItemizeList;
    /// <summary>
    /// Maps original material index to reordered position, as computed by
    /// GetMaterialDataAfterIndex.
    /// </summary>
    CompactDictionary<int, int> SortedIndexDict;
    MaterialSelectItemBagWindow selectBagWindow;

    /// <summary>
    /// Receives exactly one outcome before the window destroys itself: Execute, No_Functon, CANCEL
    /// or SubCancel.
    /// </summary>
    Action<GameConstants.WindowResult> result = null;

    CreateSelectedItemDetailWindow detailWindow;

    UIFocusableComponent m_FocusCom;

    /// <summary>
    /// Instantiates the window prefab, so Awake has already created the lists and sub-windows by
    /// the time SetInfo runs here.
    /// </summary>
    public static CreateMaterialSelectWindow Create(
        Action<GameConstants.WindowResult> res,
        ClientRecipesElement recipeEle,
        List<CreateItemDetailWindow.MaterialItemize> materialItemize,
        ItemElement[] in_productItems,
        bool[] flags)
    {
        CreateMaterialSelectWindow window = CommonApiBase.CreateUi(GameConstants.UI_ROOT_PATH, "ui/CreateWindow/CreateNpcMaterialSelectWindow").GetComponent<CreateMaterialSelectWindow>();
        window.result = res;
        window.SetInfo(recipeEle, materialItemize, in_productItems, flags);
        return window;
    }

    /// <summary>
    /// Sets fixed label texts, loads the bar prefab, creates the collections SetInfo fills, and
    /// builds both sub-windows before SetFocus, which needs their focus lists.
    /// </summary>
    protected override void Awake()
    {
        base.Awake();
        TitleLabel.text = StringTable.GetStringTable((StringTable.TableData)2308);
        YesLabel.text = StringTable.GetStringTable((StringTable.TableData)2305);
        NoLabel.text = StringTable.GetStringTable((StringTable.TableData)2306);
        ProductItemTextLabel.text = StringTable.GetStringTable((StringTable.TableData)2320);
        ProbabilityTextLabel.text = StringTable.GetStringTable((StringTable.TableData)2321);
        NeedMaterialTextLabel.text = StringTable.GetStringTable((StringTable.TableData)2325);
        playerMoneyTextLabel.text = StringTable.GetStringTable((StringTable.TableData)2346);

        MaterialBarPrefab = (GameObject)Resources.Load("ui/CreateWindow/CreateMaterialBar");
        barList = new List<CreateMaterialBar>();

        WeaponItemInfoArrays = new List<WeaponItemInfo[]>();
        ArmorItemInfoArrays = new List<ArmorItemInfo[]>();

        MaterialItemizeList = new List<CreateItemDetailWindow.MaterialItemize>();
        SortedIndexDict = new CompactDictionary<int, int>();

        // The detail window starts hidden; SelectExec decides which of the two sub-windows is
        // visible.
        selectBagWindow = MaterialSelectItemBagWindow.Create(this);
        detailWindow = CreateSelectedItemDetailWindow.Create();
        detailWindow.gameObject.SetActive(false);

        SetFocus();
    }

    /// <summary>
    /// Returns where slot in_index lands once flagged slots are moved ahead of unflagged ones. A
    /// flagged slot moves back by the number of unflagged slots before it; an unflagged slot moves
    /// forward by the number of flagged slots after it. With flags [F,T,F,T], slot 3 gives 3-2=1,
    /// slot 1 gives 0, slot 0 gives 0+2=2 and slot 2 gives 2+1=3.
    /// </summary>
    int GetMaterialDataAfterIndex( int in_index, bool[] flags)
    {
        int after_index = in_index;
        if (flags[in_index])
        {
            for(int i = 0; i < flags.Length; i++)
            {
                if((in_index > i) && (flags[i] == false))
                {
                    after_index--;
                }
            }
        }
        else
        {
            for (int i = in_index; i < flags.Length; i++)
            {
                if (flags[i])
                {
                    after_index++;
                }
            }
        }

        return after_index;
    }

    /// <summary>
    /// Expects flags to have no more entries than materialItemize, and each unflagged entry to have
    /// at least one materialInfo, whose first unique ID becomes the fixed item shown on its bar.
    /// </summary>
    public void SetInfo(ClientRecipesElement recipe, List<CreateItemDetailWindow.MaterialItemize> materialItemize, ItemElement[] in_productItems, bool[] flags)
    {
        YesLabel.text = StringTable.GetStringTable((StringTable.TableData)2305);
        CostTextLabel.text = StringTable.GetStringTable((StringTable.TableData)2300);
        UnitLabel.text = "G";
        CostLabel.text = CommonUtil.GetTextOfMoneyAmount(recipe.create_cost);

        // Shows the local player's current money beside the cost so the two can be compared.
        int playerMoney = SceneManager.fieldPlayerManager.GetMyPlayer().GetComponent<PlayerController>().playerStatus.money;
        playerMoneyLabel.text = CommonUtil.GetTextOfMoneyAmount(playerMoney);

        m_recipe = recipe;

        productItems = in_productItems;
        ProductItemLabel.text = string.Empty;
        ProbabilityLabel.text = string.Empty;
        SetProductLabels();

        MaterialItemizeList = materialItemize;
        changeItemFlags = flags;
        List<long> NotChangeItemIdList = new List<long>();

        List<CreateItemDetailWindow.MaterialItemize> changeItemList = new List<CreateItemDetailWindow.MaterialItemize>();
        List<CreateItemDetailWindow.MaterialItemize> NotChangeItemList = new List<CreateItemDetailWindow.MaterialItemize>();
        // Splits slots into flagged and unflagged lists and records each slot's reordered
        // position; the unflagged IDs list lines up with the unflagged slots in order.
        for ( int i = 0; i < changeItemFlags.Length; i++)
        {
            if (changeItemFlags[i] )
            {
                changeItemList.Add(MaterialItemizeList[i]);
            }
            else
            {
                NotChangeItemList.Add(MaterialItemizeList[i]);
                NotChangeItemIdList.Add(MaterialItemizeList[i].materialInfos[0].uniqueID);
            }

            int count = GetMaterialDataAfterIndex(i, changeItemFlags);
            SortedIndexDict.Add(i, count);

        }

        // Flagged count is taken before appending, so it marks the boundary between selectable and
        // fixed entries in materials.
        int changeCount = changeItemList.Count;
        changeItemList.AddRange(NotChangeItemList);
        materials= changeItemList.ToArray();

        changeItemList.Clear();
        NotChangeItemList.Clear();

        // Only selectable slots get a selection entry; MaterialInfoCreate sets each one to 0 when
        // its bar is made.
        SelectItemIdArray = new long[changeCount];
        for (int i = 0; i < materials.Length; i++)
        {
            if (i < changeCount)
            {
                CreateChangeMaterialBar(materials[i].materialItemElement, i);
            }
            else
            {
                // materials[i] for i at or past changeCount is the (i-changeCount)-th unflagged
                // slot, matching its ID entry.
                CreateNotChangeMaterialBar(materials[i].materialItemElement, materials[i].allNum , NotChangeItemIdList[i- changeCount], i);
            }
        }

        Grid.Reposition();
        // Opens the first bar's view, which assumes at least one material exists.
        SelectExec(0);
        return;
    }

    /// <summary>
    /// Builds two parallel columns, product text and probability, reading
    /// m_recipe.createProductInfos by the same index as productItems. A single count is shown when
    /// min equals max, otherwise as a min～max range.
    /// </summary>
    private void SetProductLabels()
    {
        for (int i = 0; i < productItems.Length; i++)
        {
            // Label height before this entry is appended, in lines, so the growth caused by this
            // entry can be measured.
            int size = Mathf.FloorToInt(ProductItemLabel.relativeSize.y);
            var createProductInfo = m_recipe.createProductInfos[i];

            string itemNumText = createProductInfo.min_num == createProductInfo.max_num ?
                createProductInfo.min_num.ToString() :
                createProductInfo.min_num + "～" + createProductInfo.max_num;

            ProductItemLabel.text += productItems[i].jpName + "×" + itemNumText + "\n";
            ProbabilityLabel.text += createProductInfo.probability + "%\n";
            //2行目以降が見切れ補修
            int mod_count = Mathf.FloorToInt(ProductItemLabel.relativeSize.y) - size;
            // When an entry grows the product label by two or more lines, the probability column
            // gets that many lines minus one as extra newlines; for example, 3 lines of growth
            // adds 2.
            if (mod_count >= 2)
            {
                for (int j = 0; j < mod_count -1; j++)
                {
                    ProbabilityLabel.text += "\n";
                }
            }
        }

        //1行以内判定
        if ((ProductItemLabel.relativeSize.y * ProductItemLabel.transform.localScale.y) <= (ProductDetailWindow.transform.localScale.y - 10))
        {
            // The label's scaled height is compared with the window height less a margin of 10,
            // and the collider is enabled only when the text is taller than that.
            ProductDetailWindow.GetComponent<Collider>().enabled = false;
        }
        else
        {
            ProductDetailWindow.GetComponent<Collider>().enabled = true;
        }
    }

    /// <summary>
    /// Builds a bar whose item the player must pick; dragging the bar scrolls the parent panel, and
    /// clicks call SELECT_METHOD_NAME on this object with the bar index.
    /// </summary>
    private void CreateChangeMaterialBar(ItemElement ele, int index)
    {
        GameObject barObj = CommonApiBase.CreatePreUI(MaterialBarPrefab, Grid.transform);

        if (barObj != null)
        {
            var dragPanel = barObj.AddComponent<UIDragPanelContents>();
            dragPanel.draggablePanel = parentDraggablePanel;
            var bar = barObj.GetComponent<CreateMaterialBar>();
            bar.SetInfo(gameObject, SELECT_METHOD_NAME, StringTable.GetStringTable((StringTable.TableData)2309), ele, index, WINDOW_HALF_SIZE);
            bar.isChangeItemFlg = true;
            // Bars are added in materials order, keeping barList aligned with materials as long as
            // every bar is created.
            barList.Add(bar);

            // Appends this slot's candidate list; since selectable bars come first, the arrays
            // fill in the same order GetInfoCount assumes.
            MaterialInfoCreate(ele, bar, index);
        }
    }
    /// <summary>
    /// Builds a bar for a fixed item: shows how many the recipe needs against possessionNum, and
    /// for weapons or armor also shows details of the fixed item when it is found in the bag.
    /// </summary>
    private void CreateNotChangeMaterialBar(ItemElement ele, int possessionNum, long uniqueID, int index)
    {
        GameObject barObj = CommonApiBase.CreatePreUI(MaterialBarPrefab, Grid.transform);

        if (barObj != null)
        {
            var dragPanel = barObj.AddComponent<UIDragPanelContents>();
            dragPanel.draggablePanel = parentDraggablePanel;
            var bar = barObj.GetComponent<CreateMaterialBar>();

            // Falls back to 1 when the recipe lists no material with this item number.
            int needCount = GetMaterialNeedCount(ele);
            var item = CreateWindowManager.m_inst.GetItemInfo(uniqueID);
            // The flag passed to the bar is true only when the item is found and either has an
            // unlock-equip chara name or is of an enhanced item type.
            bool rrityBase = (item != null) && ((CommonUtil.GetUnlockEquipLvItemCharaName(item.Value) != string.Empty) 
                || (CommonUtil.GetItemTypeEnhanced(item.Value) == true));

            bar.SetInfo(gameObject, SELECT_METHOD_NAME, ele, index, needCount, possessionNum, WINDOW_HALF_SIZE , rrityBase);
            bar.isChangeItemFlg = false;
            barList.Add(bar);

            if (ele.itemKind == (int)ItemElement.NewItemKind.WEAPON)
            {
                if (item != null)
                {
                    WeaponItemInfo info = new WeaponItemInfo();
                    info.bag = item.Value;
                    info.effect = CreateWindowManager.m_inst.GetWeaponUniqueInfo(uniqueID);
                    bar.SetWeaponInfo(info, ele, possessionNum);
                }
            }
            else if (ele.itemKind == (int)ItemElement.NewItemKind.ARMOR)
            {
                if (item != null)
                {
                    ArmorItemInfo info = new ArmorItemInfo();
                    info.bag = item.Value;
                    info.effect = CreateWindowManager.m_inst.GetArmorUniqueInfo(uniqueID);
                    bar.SetArmorInfo(info, ele, possessionNum);
                }
            }
        }
    }
    
    /// <summary>
    /// Gathers the items that could fill one selectable slot and stores them as weapon or armor
    /// info; slots of any other kind add no array.
    /// </summary>
    void MaterialInfoCreate(ItemElement material, CreateMaterialBar bar, int index)
    {
        bool isConsistentItemLevel = true;
        // Skill crafting asks for candidates without requiring a consistent item level.
        if (CreateWindowManager.m_inst.createType == CreateWindowManager.CreateType.SKILL)
        {
            isConsistentItemLevel = false;
        }

        // Reverse lookup from reordered position back to the original slot, needed because recipe
        // material infos are indexed by original order; an unmatched value yields key 0.
        int materialIndex = SortedIndexDict.FirstOrDefault(x => x.Value == index).Key;
        var items = CreateWindowManager.m_inst.GetMaterialItems(material.itemNo, m_recipe.createMaterialInfos[materialIndex].item_level, isConsistentItemLevel);
        if (material.itemKind == (int)ItemElement.NewItemKind.WEAPON)
        {
            List<WeaponItemInfo> infoList = new List<WeaponItemInfo>();
            foreach (var item in items)
            {
                // Items already listed in any material entry are left out, so one physical item
                // cannot be offered for two slots.
                if (IsUsedMaterialItem(item.itemUniqueNo) == false)
                {
                    WeaponItemInfo info = new WeaponItemInfo();
                    info.bag = item;
                    info.effect = CreateWindowManager.m_inst.GetWeaponUniqueInfo(item.itemUniqueNo);
                    infoList.Add(info);
                }
            }
            WeaponItemInfoArrays.Add(infoList.ToArray());
        }
        else if (material.itemKind == (int)ItemElement.NewItemKind.ARMOR)
        {
            List<ArmorItemInfo> infoList = new List<ArmorItemInfo>();
            foreach (var item in items)
            {
                if (IsUsedMaterialItem(item.itemUniqueNo) == false)
                {
                    ArmorItemInfo info = new ArmorItemInfo();
                    info.bag = item;
                    info.effect = CreateWindowManager.m_inst.GetArmorUniqueInfo(item.itemUniqueNo);
                    infoList.Add(info);
                }
            }
            ArmorItemInfoArrays.Add(infoList.ToArray());
        }

        // 0 marks the slot as unchosen; the Yes button refuses to proceed while any entry is 0 or
        // below.
        SelectItemIdArray[index] = 0;
    }

    /// <summary>
    /// True when any material entry in the list already reports this unique number as used.
    /// </summary>
    bool IsUsedMaterialItem( long itemUniqueNo)
    {
        foreach( CreateItemDetailWindow.MaterialItemize item in MaterialItemizeList)
        {
            if( item.IsUsed(itemUniqueNo))
            {
                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// Runs the manager's fetch as a coroutine owned by this object and forwards the response to
    /// res; the returned Coroutine can be yielded by the caller.
    /// </summary>
    public Coroutine WeaponUniqueInfoGet(Action<ItemInfoWeaponResponsePacket> res, long uniqueID)
    {
        return StartCoroutine(CreateWindowManager.weaponUniqueInfoGet(
            (ItemInfoWeaponResponsePacket in_res) =>
            {
                res(in_res);
            }, uniqueID));
    }

    /// <summary>
    /// Clothing counterpart of WeaponUniqueInfoGet with the same forwarding behaviour.
    /// </summary>
    Coroutine ArmorUniqueInfoGet(Action<ItemInfoClothingResponsePacket> res, long uniqueID)
    {
        return StartCoroutine(CreateWindowManager.armorUniqueInfoGet(
            (ItemInfoClothingResponsePacket in_res) =>
            {
                res(in_res);
            }, uniqueID));
    }

    /// <summary>
    /// in_no is a reordered position; selectable bars open the candidate bag window, while fixed
    /// bars show the read-only detail window instead, and only one of the two is visible.
    /// </summary>
    public void SelectExec(int in_no)
    {
        ItemElement materiEle = materials[in_no].materialItemElement;

        CreateMaterialBar bar = barList[in_no];
        if (bar.isChangeItemFlg)
        {
            selectBagWindow.gameObject.SetActive(true);
            detailWindow.gameObject.SetActive(false);
            if (materiEle.itemKind == (int)ItemElement.NewItemKind.WEAPON)
            {
                int index = GetInfoCount(in_no, MaterialSelectItemBagWindow.SelectType.Weapon);
                // The selection array object itself is passed, not a copy, together with the slot
                // index.
                selectBagWindow.SetInfo(WeaponItemInfoArrays[index], in_no, SelectItemIdArray);
            }
            else
            {
                int index = GetInfoCount(in_no, MaterialSelectItemBagWindow.SelectType.Armor);
                selectBagWindow.SetInfo(ArmorItemInfoArrays[index], in_no, SelectItemIdArray);
            }
        }
        else
        {
            selectBagWindow.gameObject.SetActive(false);
            detailWindow.gameObject.SetActive(true);
            detailWindow.SetInfo(materiEle);
        }

        // Every bar is told which index is selected so each can set its own background.
        foreach (CreateMaterialBar b in barList)
        {
            b.BackColorCheck(in_no);
        }

        // The visible sub-window changed, so the focus list is rebuilt to include its parts.
        UpdateFocus();
    }

    /// <summary>
    /// Counts materials of the given kind before materialIndex. Since selectable materials sit
    /// first, for a selectable index this equals its slot in the weapon or armor candidate arrays;
    /// with materials [weapon, armor, weapon], index 2 maps to weapon slot 1.
    /// </summary>
    int GetInfoCount(int materialIndex, MaterialSelectItemBagWindow.SelectType type)
    {
        int count = 0;
        for( int i = 0; i < materialIndex; i++)
        {
            if( type == MaterialSelectItemBagWindow.SelectType.Weapon)
            {
                if( materials[i].materialItemElement.itemKind == (int)ItemElement.NewItemKind.WEAPON)
                {
                    count++;
                }
            }
            else
            {
                if (materials[i].materialItemElement.itemKind == (int)ItemElement.NewItemKind.ARMOR)
                {
                    count++;
                }
            }
        }

        return count;
    }

    /// <summary>
    /// Stores the chosen unique ID for a selectable slot, then refreshes its bar with the chosen
    /// item's info and the candidate count.
    /// </summary>
    public void MaterialSet( int materialIndex , long selectUniqueID , MaterialSelectItemBagWindow.SelectType type )
    {
        SelectItemIdArray[materialIndex] = selectUniqueID;

        CreateMaterialBar bar = barList[materialIndex];
        if (type == MaterialSelectItemBagWindow.SelectType.Weapon)
        {
            var weaponInfos = WeaponItemInfoArrays[GetInfoCount(materialIndex, type)];
            var effect = GetWeaponInfo(weaponInfos, selectUniqueID);
            if (effect != null)
            {
                // If the ID is not among the candidates the bar keeps its old display, though the
                // ID is still stored.
                bar.SetWeaponInfo(effect.Value, materials[materialIndex].materialItemElement, weaponInfos.Length);
            }
        }
        else
        {
            var armorInfos = ArmorItemInfoArrays[GetInfoCount(materialIndex, type)];
            var effect = GetArmorInfo(armorInfos, selectUniqueID);
            if (effect != null)
            {
                bar.SetArmorInfo(effect.Value, materials[materialIndex].materialItemElement, armorInfos.Length);
            }
        }

        // Re-runs the selection view so the bag window and bar colours reflect the new choice.
        SelectExec(materialIndex);
    }

    private WeaponItemInfo? GetWeaponInfo(WeaponItemInfo[] array, long uniqueID)
    {
        foreach (var w in array)
        {
            if (w.bag.itemUniqueNo == uniqueID)
            {
                return w;
            }
        }
        return null;
    }

    private ArmorItemInfo? GetArmorInfo(ArmorItemInfo[] array, long uniqueID)
    {
        foreach (var a in array)
        {
            if (a.bag.itemUniqueNo == uniqueID)
            {
                return a;
            }
        }
        return null;
    }

    /// <summary>
    /// First recipe material with the same item number wins; 1 is returned when none matches.
    /// </summary>
    int GetMaterialNeedCount(ItemElement ele)
    {
        foreach(var m in m_recipe.createMaterialInfos)
        {
            if( m.item_no == ele.itemNo)
            {
                return m.need_count;
            }
        }

        return 1;
    }

    /// <summary>
    /// Writes each chosen ID into the shared material list before creation. Only equipment kinds
    /// with exactly one materialInfo are touched, and only when the slot's reordered position is
    /// below the selection count, meaning it is selectable; fixed slots keep their existing info.
    /// With flags [F,T], slot 1 maps to 0 and is overwritten while slot 0 maps to 1 and is left
    /// alone.
    /// </summary>
    void SetRecipeMaterialItemize()
    {
        for (int i=0;i< MaterialItemizeList.Count; i++)
        {
            switch ((ItemElement.NewItemKind)MaterialItemizeList[i].materialItemElement.itemKind)
            {
                case ItemElement.NewItemKind.WEAPON:
                case ItemElement.NewItemKind.ARMOR:
                case ItemElement.NewItemKind.ACCESSORY:
                case ItemElement.NewItemKind.EQUIP_ACCESSORY:
                    if (MaterialItemizeList[i].materialInfos.Count > 0)
                    {
                        if (MaterialItemizeList[i].materialInfos.Count <= 1)
                        {
                            int index = SortedIndexDict[i];
                            if (index < SelectItemIdArray.Length)
                            {
                                MaterialItemizeList[i].materialInfos[0] = new CreateItemDetailWindow.MaterialInfo(1, SelectItemIdArray[index]);
                            }
                        }
                    }
                    break;
            }
        }
    }

    /// <summary>
    /// Turns every direct child of this window on or off, including their descendants.
    /// </summary>
    private void WindowOnOff(bool enable)
    {
        for (int i = 0; i < transform.childCount; i++)
        {
            GameObject obj = transform.GetChild(i).gameObject;
            CommonUtil.SetActiveRecursively(obj, enable);
        }
    }

    /// <summary>
    /// Collects unique IDs per original slot k, taking infos in order until their summed num
    /// reaches that slot's need_count in the recipe. The check runs before each add, so with need 3
    /// and nums 2,2,1 the first two IDs are taken (2, then 4) and the third is skipped.
    /// </summary>
    long[] UsedMaterialID()
    {
        List<long> uniqueIDs = new List<long>();

        for (int k = 0; k < MaterialItemizeList.Count; k++)
        {
            int count = 0;
            foreach (CreateItemDetailWindow.MaterialInfo info in MaterialItemizeList[k].materialInfos)
            {
                if (count >= m_recipe.createMaterialInfos[k].need_count)
                {
                    break;
                }
                count += info.num;
                uniqueIDs.Add(info.uniqueID);
            }
        }
        return uniqueIDs.ToArray();
    }

    /// <summary>
    /// Sends the creation request and handles its result; every branch clears the connect dialog
    /// and ends by reporting through result and destroying the windows, either directly or from the
    /// success window's callback.
    /// </summary>
    IEnumerator ItemCreateExec()
    {
        // Blocks the back key until the request and its follow-up dialogs finish.
        isBackKey = true;


        CreationResponsePacket resPacket= null;
        var usedID = UsedMaterialID();
        // Sends the recipe number and the used material IDs; the last argument is an empty int
        // array.
        yield return CommonApi.CreationStart((res) =>
        {
            resPacket = res;
        },m_recipe.recipe_no, usedID, new int[0]);

        switch (resPacket.result)
        {
            //ゴールド不足
            case ServerApiResult.LackOfGold:
                CommonUtil.DeleteConnectDialog();
                yield return GuildManager.CreateOkWindowTask(StringTable.GetStringTable((StringTable.TableData)2302), StringTable.GetStringTable((StringTable.TableData)2319));
                result(GameConstants.WindowResult.CANCEL);
                Destroy(selectBagWindow.gameObject);
                Destroy(detailWindow.gameObject);
                Destroy(gameObject);
                break;
            //製作成功
            case ServerApiResult.CreateSucceed:
                // The created item's definition is looked up by item number; a missing entry falls
                // to the generic error path below.
                var ele = GlobalResources.instance.itemData.find(resPacket.item_no);
                List<long> itemNoList = new List<long>();
                // Every unique ID of materials flagged with isShortCut == 1 is gathered so the
                // shortcut manager can update them after the craft.
                foreach (var info in MaterialItemizeList)
                {
                    if (info.materialItemElement.isShortCut == 1)
                    {
                        foreach (var mInfo in info.materialInfos)
                        {
                            itemNoList.Add(mInfo.uniqueID);
                        }
                    }
                }
                if (itemNoList.Count > 0)
                {
                    yield return ShortCutManager.m_inst.ItemShortCutUpdate(itemNoList.ToArray());
                }

                if (ele != null)
                {
                    // Crafting data is re-initialised before the success window is shown.
                    yield return CreateWindowManager.m_inst.InitExec();
                    CommonUtil.DeleteConnectDialog();
                    selectBagWindow.gameObject.SetActive(false);
                    detailWindow.gameObject.SetActive(false);
                    // The windows are hidden rather than destroyed here; the success window's
                    // callback destroys them. Deactivating this object stops its coroutines at
                    // their next yield, so the rest of this branch must not yield.
                    gameObject.SetActive(false);
                    var success = CreateSuccessWindow.Create(
                        (res) =>
                        {
                            if (res == GameConstants.WindowResult.Execute)
                            {
                                result(GameConstants.WindowResult.Execute);
                                Destroy(selectBagWindow.gameObject);
                                Destroy(detailWindow.gameObject);
                                Destroy(gameObject);
                            }
                            else
                            {
                                result(GameConstants.WindowResult.No_Functon);
                                Destroy(selectBagWindow.gameObject);
                                Destroy(detailWindow.gameObject);
                                Destroy(gameObject);
                            }
                        });
                    // Items created in the garage get an extra third line in the message, wrapped
                    // in the colour tag [FF0000].
                    if (resPacket.created_in_garage == true)
                    {
                        success.LabelSet(StringTable.GetStringTable((StringTable.TableData)2316), StringTable.GetStringTable((StringTable.TableData)2317) + "\n\n" +
                            "[FF0000]" + StringTable.GetStringTable((StringTable.TableData)2318), ele, resPacket.amount);
                        success.WindowReposition();
                    }
                    else
                    {
                        success.LabelSet(StringTable.GetStringTable((StringTable.TableData)2316), StringTable.GetStringTable((StringTable.TableData)2317), ele, resPacket.amount);
                        success.WindowReposition();
                    }

                    // Hides the one-more button when the manager reports another craft of this
                    // recipe is not possible.
                    bool isOneMore = CreateWindowManager.m_inst.CheckOnMoreCreate(m_recipe);
                    if (isOneMore == false)
                    {
                        success.OneMoreButtonOff();
                    }
                }
                else
                {
                    CommonUtil.DeleteConnectDialog();
                    yield return GuildManager.CreateOkWindowTask(StringTable.GetStringTable((StringTable.TableData)2302), StringTable.GetStringTable((StringTable.TableData)1176));
                    result(GameConstants.WindowResult.CANCEL);
                    Destroy(selectBagWindow.gameObject);
                    Destroy(detailWindow.gameObject);
                    Destroy(gameObject);
                }

                break;
            case ServerApiResult.AfterError:
                CommonUtil.DeleteConnectDialog();
                yield return GuildManager.CreateOkWindowTask(StringTable.GetStringTable((StringTable.TableData)2302), StringTable.GetStringTable((StringTable.TableData)2319));
                result(GameConstants.WindowResult.CANCEL);
                Destroy(selectBagWindow.gameObject);
                Destroy(detailWindow.gameObject);
                Destroy(gameObject);
                break;
            //それ以外
            default:
                CommonUtil.DeleteConnectDialog();
                yield return GuildManager.CreateOkWindowTask(StringTable.GetStringTable((StringTable.TableData)2302), StringTable.GetStringTable((StringTable.TableData)1176));
                result(GameConstants.WindowResult.CANCEL);
                Destroy(selectBagWindow.gameObject);
                Destroy(detailWindow.gameObject);
                Destroy(gameObject);

                break;
        }
        isBackKey = false;
    }

    /// <summary>
    /// Dispatches by the clicked child's name through a coroutine so dialogs can be awaited.
    /// </summary>
    public override void OnChildClick(GameObject component)
    {
        StartCoroutine(OnClickTask(component));
    }

    IEnumerator OnClickTask(GameObject component)
    {
        switch (component.name)
        {
            case "YesButton":
                {
                    // Every selectable slot needs an ID above 0; an empty selection array passes
                    // this check.
                    foreach (var id in SelectItemIdArray)
                    {
                        if (id <= 0)
                        {
                            yield return GuildManager.CreateOkWindowTask(StringTable.GetStringTable((StringTable.TableData)2314), StringTable.GetStringTable((StringTable.TableData)2315));
                            yield break;
                        }
                    }
                    // Selections are written into the shared material list before the
                    // confirmation, so they stay written even if the player then declines.
                    SetRecipeMaterialItemize();
                    string diaMsg = StringTable.GetStringTable((StringTable.TableData)2313);
                    // Recipes with taking set show a different confirmation message.
                    if (m_recipe.taking )
                    {
                        diaMsg = StringTable.GetStringTable((StringTable.TableData)2343);
                    }
                    bool yes_no_Flag = false;

                    yield return GuildManager.CreateYesNoWindowTask((bool flag) =>
                            {
                                yes_no_Flag = flag;
                            },
                            StringTable.GetStringTable((StringTable.TableData)2304),
                            diaMsg);

                    if (yes_no_Flag)
                    {
                        yield return ItemCreateExec();
                    }
                }
                break;

            // Cancelling reports SubCancel and destroys the window with both sub-windows.
            case "NoButton":
                result(GameConstants.WindowResult.SubCancel);
                Destroy(selectBagWindow.gameObject);
                Destroy(detailWindow.gameObject);
                Destroy(gameObject);
                break;
        }
    }
    /// <summary>
    /// Ignored while an overlay panel exists or a creation request is running; otherwise it behaves
    /// like the No button.
    /// </summary>
    public override void OnBackKey()
    {
        if (OverlayUiPanelControl.isExist || isBackKey) return;
        result(GameConstants.WindowResult.SubCancel);
        Destroy(selectBagWindow.gameObject);
        Destroy(detailWindow.gameObject);
        Destroy(gameObject);
    }

    /// <summary>
    /// Replaces the focus parts with this window's, the bag window's and the detail window's
    /// current objects, in that order.
    /// </summary>
    private void UpdateFocus()
    {
        List<GameObject> list = new List<GameObject>();
        list.AddRange(GetFocusObjList());
        list.AddRange(selectBagWindow.GetFocusObjList());
        list.AddRange(detailWindow.GetFocusObjList());
        m_FocusCom.SetParts(list, false);
    }

    /// <summary>
    /// Must run after both sub-windows exist; bars are not created yet here, and UpdateFocus adds
    /// them once SelectExec runs.
    /// </summary>
    private void SetFocus()
    {
        List<GameObject> list = new List<GameObject>();
        list.AddRange(GetFocusObjList());
        list.AddRange(selectBagWindow.GetFocusObjList());
        list.AddRange(detailWindow.GetFocusObjList());
        m_FocusCom = UIFocusableComponent.CreateAndSetFocus(list.ToArray(), UIFocusableComponent.OperationMode.Cursor, gameObject);

        // The cancel key moves the cursor onto the No button instead of closing the window.
        m_FocusCom.onCancelKeyAction = delegate (){
            m_FocusCom.SelectObject(NoLabel.transform.parent.gameObject);
        };
    }

    /// <summary>
    /// Focus order: product detail panel, then bars in display order, then the Yes and No buttons,
    /// which are the parents of their labels.
    /// </summary>
    private List<GameObject> GetFocusObjList()
    {
        List<GameObject> list = new List<GameObject>();
        list.Add(ProductDetailWindow);
        foreach (var bar in barList)
        {
            list.Add(bar.gameObject);
        }
        list.Add(YesLabel.transform.parent.gameObject);
        list.Add(NoLabel.transform.parent.gameObject);
        return list;
    }
}
