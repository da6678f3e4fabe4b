/*
 * Shows the details of one creation recipe and runs the confirmation and request flow for creating
 * its products. SetInfo is the entry point and must run before anything else. It reads the recipe,
 * resolves product and material item data, fills the labels, gathers owned material stacks per
 * recipe row into MaterialItemizes, and computes createMax. CreateCheckExec is then started as a
 * coroutine. It checks money and materials, picks a selection, single or multiple confirmation
 * window, and ends in ItemCreateExec or MultipleItemCreateExec. Those send the server request and
 * return control to the select window through OnBackKey. The select window reference,
 * MaterialItemizes, m_recipe, currentMoney, createMax and m_create_ok_Flag are shared by all of
 * these steps.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class CreateItemDetailWindow : UiPanelControl
{
    #region const
    /// <summary>
    /// Cap on the total counted for one material row; MaterialInfoGet stops adding stacks once
    /// allNum reaches it and trims the last stack to fit.
    /// </summary>
    private readonly int MATERIAL_MAX_NUM = 999;                 // 一つの素材で所持できる最大数
    private readonly float MATERIAL_LABEL_LENGTH_MAX = 300.0f;   // 素材ラベルの最大値
    #endregion

    #region member

    /**
     * @brief 所持素材の構造体
     */
    public struct MaterialInfo
    {
        /// <summary>
        /// Quantity taken from this inventory stack; it may be less than the stack holds when the
        /// MATERIAL_MAX_NUM cap cuts it.
        /// </summary>
        public int  num;          /// 所持数
        public long uniqueID;     /// 素材IDのアイテム

        public MaterialInfo( int in_num, long in_uniqueID )
        {
            num = in_num;
            uniqueID = in_uniqueID;
        }
    };

    /**
     * @brief 素材毎の情報
     */
    public class MaterialItemize
    {
        /// 素材に対して所持している数
        public int allNum;
        /// 該当の素材
        public ItemElement materialItemElement;
        /// 素材IDが一致するアイテムの情報
        public List<MaterialInfo> materialInfos = new List<MaterialInfo>();

        public MaterialItemize()
        {
        }

        /// <summary>
        /// Linear scan of this row's chosen stacks; IsUsedMaterialItem calls it on every row so
        /// that one equipment unique ID is not chosen for two rows.
        /// </summary>
        public bool IsUsed( long in_uniqueID )
        {
            foreach ( MaterialInfo info in materialInfos )
            {
                if ( info.uniqueID == in_uniqueID ) return true;
            }
            return false;
        }
    }

    [SerializeField] UILabel TitleLabel;           // Title

    [SerializeField] UILabel CostLabel;            // Cost
    [SerializeField] UILabel CostTextLabel;        // Costテキスト

    [SerializeField] UILabel UnitLabel;            // 単位

    [SerializeField] UILabel ProductItemLabel;     // アイテム
    [SerializeField] UILabel ProbabilityLabel;     // 確率
    [SerializeField] UILabel ProductItemTextLabel; // アイテムラベルテキスト
    [SerializeField] UILabel ProbabilityTextLabel; // 確率ラベルテキスト
    [SerializeField] UILabel ProductDetailLabel;   // 詳細テキスト
    [SerializeField] GameObject ProductDetailWindow;  // 生成後アイテム一覧ブロック

    [SerializeField] UILabel NeedMaterialLabel;    // 必要素材
    [SerializeField] UILabel NumMaterialLabel;     // 所持素材数
    [SerializeField] UILabel NeedMaterialTextLabel;// 必要素材テキスト
    [SerializeField] UILabel NumMaterialTextLabel; // 所持素材テキスト
    [SerializeField] GameObject MaterialDetailWindow;  // 素材ブロック

    [SerializeField] UILabel playerMoneyLabel;     // 所持金
    /// <summary>
    /// Snapshot of the player's money taken in SetInfo; CalculateCreateMax and CreateCheckExec
    /// compare against this value, not a live one.
    /// </summary>
    private int currentMoney;                      // 所持金（数字のみ）
    [SerializeField] UILabel playerMoneyTextLabel; // 所持金ラベルテキスト
    [SerializeField] UILabel playerMoneyUnitLabel; // 所持金単位ラベル

    [SerializeField] UIDraggablePanel _productItemDragPanel;    //生成後アイテム一覧ドラッグパネル
    private UIDraggablePanel productItemDragPanel
    {
        get { return _productItemDragPanel; }
    }

    [SerializeField] UIDraggablePanel _needMaterialDragPanel;   //素材ドラッグパネル
    private UIDraggablePanel needMaterialDragPanel
    {
        get { return _needMaterialDragPanel; }
    }

    private ClientRecipesElement m_recipe = null;
    private ItemElement[] productItemElements = null;                           // 生成アイテム
    private ItemElement[] materials = null;                                     // 素材はItemElement
    /// <summary>
    /// Cleared and rebuilt on each SetInfo call through InfoInit and SetMaterialLabels, so it only
    /// reflects the most recently shown recipe.
    /// </summary>
    private List<MaterialItemize> MaterialItemizes = null;                      // 素材毎の情報

    private CreateItemSelectWindow selectWindow;
    /// <summary>
    /// True after InfoInit and set false by SetMaterialLabels as soon as any row lacks its needed
    /// count; CreateCheckExec reads it to choose between the creation path and the shortage
    /// message.
    /// </summary>
    private bool m_create_ok_Flag = true;

    /// <summary>
    /// Upper bound for how many times the recipe can be created; -1 means not computed yet, which
    /// CalculateCreateMax relies on as its starting sentinel.
    /// </summary>
    private int createMax = -1;
    /// <summary>
    /// Upper limit read from constant data in Awake, with 100 used when no value is found;
    /// CalculateCreateMax clamps createMax to it.
    /// </summary>
    private int constCreateMax = -1;

    /// <summary>
    /// Fills the fixed caption labels from the string table once, creates the empty
    /// MaterialItemizes list that SetInfo later clears, and reads the multiple-creation limit.
    /// </summary>
    protected override void Awake()
    {
        base.Awake();

        ProductItemTextLabel.text = StringTable.GetStringTable(StringTable.TableData.CREATE_WINDOW_LABEL_PRODUCT_ITEM);    //「生成アイテム」
        ProbabilityTextLabel.text = StringTable.GetStringTable(StringTable.TableData.CREATE_WINDOW_LABEL_PROBABILITY);      //「確率」
        NeedMaterialTextLabel.text = StringTable.GetStringTable(StringTable.TableData.CREATE_WINDOW_TEXT_NEED_MATERIAL);    //「必要素材」
        NumMaterialTextLabel.text = StringTable.GetStringTable(StringTable.TableData.CREATE_WINDOW_TEXT_NUM_MATERIAL);      //「所持素材」
        ProductDetailLabel.text = StringTable.GetStringTable(StringTable.TableData.CREATE_WINDOW_LABEL_PRODUCT_DETAIL);     //「詳細」
        CostTextLabel.text = StringTable.GetStringTable(StringTable.TableData.CREATE_WINDOW_TEXT_NEED_MONEY);                //「必要ゼニー」
        playerMoneyTextLabel.text = StringTable.GetStringTable(StringTable.TableData.L_STATUS_WINDOW_ZENY_TEXT_TITLE);       //「Zeny」

        MaterialItemizes = new List<MaterialItemize>();

        int? temp = GlobalResources.instance.constData.GetIntValueTry(GameConstants.MULTIPLE_CREATE_ITEM_MAX);
        // GetIntValueTry returns a nullable int, so a missing constant falls back to 100 instead
        // of failing.
        constCreateMax = (temp == null) ? 100 : (int)temp;
    }

    public List<MaterialItemize> GetMaterialItemizes()
    {
        return MaterialItemizes;
    }

    /**
     * @brief 生成ウィンドウを表示する
     */
    public static CreateItemDetailWindow Create( CreateItemSelectWindow in_selectWindow )
    {
        GameObject gameObject =
            CommonApi.CreateUi( GameConstants.UI_ROOT_PATH, "ui/CreateWindow/CreateNpcItemDetailWindow" );

        CreateItemDetailWindow window = gameObject.GetComponent<CreateItemDetailWindow>();
        window.selectWindow = in_selectWindow;

        return window;
    }

    /**
     * @brief 表示する情報の設定
     */
    public void SetInfo( ClientRecipesElement in_recipeEle )
    {
        if ( !CreateWindowManager.m_inst.LoadEndFlag )
        {
            NeedMaterialLabel.text = StringTable.GetStringTable(StringTable.TableData.NOTE_6);     //「素材情報を取得できませんでした。\n\n再度、お試し下さい。」
            NumMaterialLabel.text = string.Empty;
        }
        
        // The recipe is kept because every later step, including the retries from the confirmation
        // window callbacks, reads its material and product arrays again.
        m_recipe = in_recipeEle;

        TitleLabel.text = m_recipe.recipe_name;

        UnitLabel.text = "G";
        CostLabel.text = CommonUtil.GetTextOfMoneyAmount(m_recipe.create_cost, false);
        currentMoney = SceneManager.fieldPlayerManager.GetMyPlayer().GetComponent<PlayerController>().playerStatus.money;
        // The money label is coloured with NGUI markup: red when the creation cost exceeds the
        // money held, white otherwise. For example, a cost of 500 with 300 held shows the amount
        // in red.
        if ( m_recipe.create_cost > currentMoney )
        {
            playerMoneyLabel.text = "[FF0000]" + CommonUtil.GetTextOfMoneyAmount(currentMoney, false);    // 不足
            playerMoneyUnitLabel.text = "[FF0000]G";
        }
        else
        {
            playerMoneyLabel.text = "[FFFFFF]" + CommonUtil.GetTextOfMoneyAmount(currentMoney, false);    // 充分
            playerMoneyUnitLabel.text = "[FFFFFF]G";
        }

        // Counts product entries up to the first one with item_no <= 0. Any entries after that gap
        // are not shown, so the arrays are treated as zero-terminated.
        int count = 0;
        foreach( var product in m_recipe.createProductInfos )
        {
            if ( product.item_no <= 0 ) break;
            count++;
        }
        productItemElements = new ItemElement[count];

        for ( int i = 0; i < count; ++i )
        {
            productItemElements[i] = GlobalResources.instance.itemData.find( m_recipe.createProductInfos[i].item_no );
        }

        // Material rows end at the first row whose item_no or need_count is not positive. The
        // length of materials, and so the number of MaterialItemizes, comes from this count.
        count = 0;
        foreach ( var material in m_recipe.createMaterialInfos )
        {
            if ( material.item_no <= 0 || material.need_count <= 0 ) break;
            count++;
        }
        materials = new ItemElement[count];

        for ( int i = 0; i < materials.Length; ++i )
        {
            materials[i] = GlobalResources.instance.itemData.find( m_recipe.createMaterialInfos[i].item_no );
        }

        // 後から使用
        ProductItemLabel.text = string.Empty;
        // Both product labels are cleared here because SetProductLabels only appends to them with
        // +=.
        ProbabilityLabel.text = string.Empty;
        // Reset to the -1 sentinel so that CalculateCreateMax can set a fresh value instead of
        // only lowering the previous recipe's result.
        createMax = -1;

        // Order matters: InfoInit must clear MaterialItemizes before SetMaterialLabels adds one
        // entry per row, and CalculateCreateMax needs the filled allNum values.
        SetProductLabels();
        InfoInit();
        SetMaterialLabels();
        CalculateCreateMax();
    }

    /**
     * @brief 生成情報の表示
     */
    private void SetProductLabels()
    {
        // Each product adds one line to both labels. The label's line height is measured before
        // and after appending, so rows that wrap can be lined up with padding.
        for ( int i = 0; i < productItemElements.Length; ++i )
        {
            //ラベル位置用
            int count = Mathf.FloorToInt( ProductItemLabel.relativeSize.y );

            //現在設定中の生成アイテム等情報
            ClientRecipesElement.CreateProductInfo product = m_recipe.createProductInfos[i];
            ItemElement productItemElement = GlobalResources.instance.itemData.find( product.item_no );
            // The amount is shown as a single number when min and max are equal, otherwise as a
            // range, for example "2～5".
            string productValueText = ( product.min_num == product.max_num ?
                                       product.min_num.ToString() : product.min_num + "～" + product.max_num );

            ProductItemLabel.text += productItemElements[i].jpName +
                                    GetItemRankText( productItemElement ) + "×" + productValueText + "\n";
            ProbabilityLabel.text += product.probability + "%\n";

            // value is how many display lines this product added. If a name wraps onto 3 lines,
            // value is 3, and 2 extra newlines are appended to ProbabilityLabel so the next
            // percentage stays level with the next item.
            int value = Mathf.FloorToInt( ProductItemLabel.relativeSize.y ) - count;

            //表示しているアイテムが一行より多い時
            if ( value >= 2 )
            {
                // ※3行以下の場合「\n」由来の改行で除外
                for ( int j = 0; j < ( value - 1 ); ++j )
                {
                    ProbabilityLabel.text += "\n";
                }
            }
        }
        // Called after all lines are appended so the scroll panel fits the final label size.
        productItemDragPanel.ResetPosition();
    }

    // 素材情報の表示
    public void SetMaterialLabels()
    {
        // 素材分だけ表示
        for ( int i = 0; i < materials.Length; ++i )
        {
            // ラベル位置調整用
            int count = Mathf.FloorToInt( NeedMaterialLabel.relativeSize.y );

            // 初期化
            MaterialItemizes.Add( new MaterialItemize() );

            // 素材ごとに振り分け
            MaterialInfoGet( materials[i], i );

            // 所持数が必要数に達しているか
            bool enough = MaterialItemizes[i].allNum >= m_recipe.createMaterialInfos[i].need_count;

            // Both branches build the same text and differ only in the colour prefix: white when
            // enough is held, red when short. The level and rank parts are empty for items that
            // are not equipment.
            NeedMaterialLabel.text += enough ?
                "[FFFFFF]" + materials[i].jpName + GetItemLevelText( materials[i], m_recipe.createMaterialInfos[i].item_level ) +
                GetItemRankText( materials[i] ) + "×" + m_recipe.createMaterialInfos[i].need_count + "\n" :
                "[FF0000]" + materials[i].jpName + GetItemLevelText( materials[i], m_recipe.createMaterialInfos[i].item_level ) +
                GetItemRankText( materials[i] ) + "×" + m_recipe.createMaterialInfos[i].need_count + "\n";

            NumMaterialLabel.text += enough ?
                "[FFFFFF]" + MaterialItemizes[i].allNum.ToString() + "\n" :
                "[FF0000]" + MaterialItemizes[i].allNum.ToString() + "\n";

            // Same line-alignment padding as in SetProductLabels, here padding the held-count
            // column to match the wrapped material name.
            int value = Mathf.FloorToInt( NeedMaterialLabel.relativeSize.y ) - count;

            //表示しているアイテムが一行より多い時
            if ( value >= 2 )
            {
                // ※3行以下の場合「\n」由来の改行で除外
                for ( int j = 0; j < ( value - 1 ); ++j )
                {
                    NumMaterialLabel.text += "\n";
                }
            }

            // 足りない素材が出た場合生成を「出来ない」状態に
            if ( !enough ) m_create_ok_Flag = false;
        }
        needMaterialDragPanel.ResetPosition();
    }

    /// <summary>
    /// Takes the smallest of three limits on the creation count: held material divided by the need
    /// per item number, money divided by cost, and constCreateMax. Example: 7 held with 3 needed
    /// gives 2, 500 money with a cost of 200 gives 2, and the cap of 100 leaves createMax at 2.
    /// </summary>
    private void CalculateCreateMax()
    {
        // Needs are summed per item number, so two recipe rows that both ask for the same item
        // divide the held amount by their combined need.
        Dictionary<int, int> itemNeedNo = new Dictionary<int, int>();
        for ( int i = 0; i < m_recipe.createMaterialInfos.Length; ++i )
        {
            if ( m_recipe.createMaterialInfos[i].item_no <= 0 ) continue;

            if ( itemNeedNo.ContainsKey( m_recipe.createMaterialInfos[i].item_no ) )
            {
                itemNeedNo[m_recipe.createMaterialInfos[i].item_no] += m_recipe.createMaterialInfos[i].need_count;
            }
            else
            {
                itemNeedNo[m_recipe.createMaterialInfos[i].item_no] = m_recipe.createMaterialInfos[i].need_count;
            }
        }

        int tempMax = 0;
        // Every MaterialItemize divides its own allNum by the summed need for its item number. A
        // zero quotient makes createMax 0.
        for ( int i = 0; i < MaterialItemizes.Count; ++i )
        {
            tempMax = MaterialItemizes[i].allNum / itemNeedNo[MaterialItemizes[i].materialItemElement.itemNo];

            if ( createMax < 0 || createMax > tempMax ) createMax = tempMax;
        }

        // 所持金
        if ( m_recipe.create_cost > 0 )
        {
            tempMax = currentMoney / m_recipe.create_cost;

            if ( createMax < 0 || createMax > tempMax ) createMax = tempMax;
        }

        // 生成アイテムの最大値
        if (constCreateMax < createMax) createMax = constCreateMax;
    }

    /**
     * @brief 素材レベルの文字列を返します
     *        @attension 装備品以外はLvを加工しない
     * @param [in] material     素材
     * @param [in] minLevel     最低レベル
     * @return  素材のレベル文字列
     */
    private string GetItemLevelText( ItemElement material, int minLevel )
    {
        if (0 < minLevel) {
            if ( material.itemKind == (byte)ItemElementBase.NewItemKind.WEAPON ||
                (material.itemKind == (byte)ItemElementBase.NewItemKind.ARMOR && material.itemsubKind != 4 && material.itemsubKind != 42) )
            {
                return "Lv" + minLevel;
            }
        }
        return string.Empty;
    }

    /**
     * @brief 素材レアリティを返します
     *        @attension 装備品以外はレアリティを加工しない
     * @param [in] material     素材
     * @return  素材のレアリティ文字列
     */
    private string GetItemRankText( ItemElement material )
    {
        if ( material.itemKind == (byte)ItemElementBase.NewItemKind.WEAPON ||
            (material.itemKind == (byte)ItemElementBase.NewItemKind.ARMOR && material.itemsubKind != 4 && material.itemsubKind != 42) )
        {
            return StringTable.GetStringTable(StringTable.TableData.RARITY) + material.itemLv;
        }
        return string.Empty;
    }

    /**
     * @brief 表示する素材情報の取得
     * @param [in] ele              素材情報
     * @param [in] materialIndex    素材配列の要素番号
     */
    private void MaterialInfoGet( ItemElement ele, int materialIndex )
    {
        bool isCheckItemLevel = ( CreateWindowManager.m_inst.createType != CreateWindowManager.CreateType.SKILL );
        InventoryListResponsePacket.Bag[] matItems = 
            CreateWindowManager.m_inst.GetMaterialItems( ele.itemNo, m_recipe.createMaterialInfos[materialIndex].item_level, isCheckItemLevel, true );

        for ( int j = 0; j < matItems.Length; ++j )
        {
            // Once the row has MATERIAL_MAX_NUM counted, the remaining stacks are ignored.
            if ( MaterialItemizes[materialIndex].allNum >= MATERIAL_MAX_NUM ) break;

            // For weapons and armor a stack is one unique item. Items already chosen for an
            // earlier row are skipped, and the candidate is replaced by the least-upgraded unused
            // one.
            if ( ele.itemKind == (byte)ItemElementBase.NewItemKind.WEAPON || ele.itemKind == (byte)ItemElementBase.NewItemKind.ARMOR )
            {
                // 既に素材として選択しているか
                if ( IsUsedMaterialItem( matItems[j].itemUniqueNo ) ) continue;

                matItems[j] = GetMinLevelItem( ele.itemKind, matItems[j], matItems );
            }

            int num = matItems[j].itemCount;
            // Trims the last stack so the total lands exactly on the cap. Example: 995 already
            // counted plus a stack of 10 gives 10 - (1005 - 999) = 4, so allNum becomes 999.
            if ( MaterialItemizes[materialIndex].allNum + num > MATERIAL_MAX_NUM )
            {
                num -= ( MaterialItemizes[materialIndex].allNum + num ) - MATERIAL_MAX_NUM;
            }
            
            MaterialInfo materialInfo = new MaterialInfo(num, matItems[j].itemUniqueNo);
            MaterialItemizes[materialIndex].materialInfos.Add( materialInfo );
            MaterialItemizes[materialIndex].allNum += num;

            // 装備品は以降素材を見ない
            if ( ele.itemKind == (byte)ItemElementBase.NewItemKind.WEAPON || ele.itemKind == (byte)ItemElementBase.NewItemKind.ARMOR )
            {
                // Only one unique item is recorded for an equipment row, and allNum becomes the
                // number of matching bags returned, including bags already taken by other rows.
                MaterialItemizes[materialIndex].allNum = matItems.Length;
                break;
            }
        }

        // Set after the loop so that it is filled even when no stacks were found.
        // CalculateCreateMax and CreateCheckExec read it without a null check.
        MaterialItemizes[materialIndex].materialItemElement = ele;
    }

    // 素材情報の初期化
    private void InfoInit()
    {
        // ラベル
        NeedMaterialLabel.text = string.Empty;
        NumMaterialLabel.text = string.Empty;

        m_create_ok_Flag = true;

        // 素材ごとの要素削除
        for ( int i = 0; i < MaterialItemizes.Count; ++i )
        {
            MaterialItemizes[i].materialInfos.Clear();
            MaterialItemizes[i] = null;
        }
        MaterialItemizes.Clear();
    }

    /**
     * @brief 表示の切り替え
     * @param [in] enable   表示するか
     */
    private void WindowOnOff( bool enable )
    {
        // Only direct children are visited; SetActiveRecursively is passed each child, so deeper
        // levels are left to that helper.
        for ( int i = 0; i < transform.childCount; ++i )
        {
            GameObject obj = transform.GetChild( i ).gameObject;

            CommonUtil.SetActiveRecursively( obj, enable );
        }
    }

    /// <summary>
    /// Decides whether any weapon or armor row still has another unused candidate, which means the
    /// player should pick the item to use. flags[i] marks those rows, and the method returns true
    /// if at least one row is marked.
    /// </summary>
    private bool isMaterialSelect(out bool[] flags)
    {
        flags = new bool[materials.Length];

        bool ret = false;
        long[]  uniqueIds = new long[materials.Length];
        bool isCheckItemLevel = ( CreateWindowManager.m_inst.createType != CreateWindowManager.CreateType.SKILL );

        for(int i = 0;i < materials.Length;i++ )
        {
            // Rows that are neither weapon nor armor, and armor that is a jewel, are left with
            // flag false and uniqueIds[i] = 0.
            if (!materials[i].isWeapon && (!materials[i].isArmor || materials[i].isJewel)) continue;

            long maxUpgradeID = 0;
            InventoryListResponsePacket.Bag[] matItems = 
                CreateWindowManager.m_inst.GetMaterialItems(materials[i].itemNo, m_recipe.createMaterialInfos[i].item_level, isCheckItemLevel, false);

            // First pass: for each equipment row it finds the unused item with the lowest upgrade
            // count and records its unique ID in uniqueIds[i]. The "<" test keeps the first item
            // found when counts tie.
            if( materials[i].itemKind == (byte)ItemElementBase.NewItemKind.WEAPON )
            {
                ItemInfoWeaponResponsePacket[] weaponItems = new ItemInfoWeaponResponsePacket[matItems.Length];
                for ( int j = 0; j < matItems.Length; ++j )
                {
                    weaponItems[j] = CreateWindowManager.m_inst.GetWeaponUniqueInfo( matItems[j].itemUniqueNo );
                }

                int? upgradeCount = null;
                foreach ( ItemInfoWeaponResponsePacket info in weaponItems )
                {
                    bool isUsed = IsUsedItem( uniqueIds, info.inUniqueNo );
                    if ( !isUsed )
                    {
                        if ( upgradeCount == null || upgradeCount > info.inUpgradeCount )
                        {
                            maxUpgradeID = info.inUniqueNo;
                            upgradeCount = info.inUpgradeCount;
                        }
                    }
                }
                // どの素材も強化回数全て同値
                if ( upgradeCount == null || maxUpgradeID <= 0 ) continue;
            }
            else if( materials[i].itemKind == (byte)ItemElementBase.NewItemKind.ARMOR )
            {
                ItemInfoClothingResponsePacket[] armorItems = new ItemInfoClothingResponsePacket[matItems.Length];
                for ( int j = 0; j < matItems.Length; ++j )
                {
                    armorItems[j] = CreateWindowManager.m_inst.GetArmorUniqueInfo( matItems[j].itemUniqueNo );
                }

                int? upgradeCount = null;
                foreach ( ItemInfoClothingResponsePacket info in armorItems )
                {
                    bool isUsed = IsUsedItem( uniqueIds, info.inUniqueNo );
                    if ( !isUsed )
                    {
                        if ( upgradeCount == null || upgradeCount > info.inUpgradeCount )
                        {
                            maxUpgradeID = info.inUniqueNo;
                            upgradeCount = info.inUpgradeCount;
                        }
                    }
                }
                // どの素材も強化回数全て同値
                if ( upgradeCount == null || maxUpgradeID <= 0 ) continue;
            }

            uniqueIds[i] = maxUpgradeID;
        }


        // Second pass: for each equipment row it counts matching items that are not among the IDs
        // picked in the first pass. Any leftover item means there is a choice, so the row is
        // flagged.
        for ( int i = 0; i < materials.Length; ++i )
        {
            if (!materials[i].isWeapon && (!materials[i].isArmor || materials[i].isJewel)) continue;

            int count = 0;
            InventoryListResponsePacket.Bag[] matItems =
                CreateWindowManager.m_inst.GetMaterialItems( materials[i].itemNo, m_recipe.createMaterialInfos[i].item_level, isCheckItemLevel, false );

            foreach ( InventoryListResponsePacket.Bag item in matItems )
            {
                if ( !IsUsedItem( uniqueIds, item.itemUniqueNo ) )
                {
                    ++count;
                }
            }
            
            // 装備品の所持数が生成に必要な素材より大きければフラグを変更
            if( 0 < count )
            {
                flags[i] = true;
                ret = true;
                // The first chosen entry of a flagged row is replaced with an empty MaterialInfo
                // of count 0 and ID 0, so that the selection window receives the row without a
                // preset item.
                MaterialItemizes[i].materialInfos[0] = new MaterialInfo(0, 0);
            }
        }

        return ret;
    }

    /// <summary>
    /// Returns true when every product whose item data is found is a jewel. Products not found in
    /// item data are ignored, and an empty product list also gives true.
    /// </summary>
    private bool isJewelOnly()
    {
        foreach ( var item in m_recipe.createProductInfos )
        {
            ItemElement element = GlobalResources.instance.itemData.find( item.item_no );
            // 宝石以外
            if ( element != null && !element.isJewel ) return false;
        }

        return true;
    }

    /// <summary>
    /// Zero and negative IDs are skipped so that the unfilled slots of the uniqueIds array never
    /// count as a match.
    /// </summary>
    private bool IsUsedItem(long[] ids, long in_id)
    {
        foreach (var id in ids)
        {
            if (id <= 0) continue;

            if (id == in_id) return true;
        }
        return false;
    }

    /**
     * @brief 現在所持している素材で最小強化素材を探す
     */
    private InventoryListResponsePacket.Bag GetMinLevelItem( byte itemKind, InventoryListResponsePacket.Bag in_bag, InventoryListResponsePacket.Bag[] bags )
    {
        InventoryListResponsePacket.Bag resultItem = in_bag;
        int upgradeCount = 0;
        if ( itemKind == (byte)ItemElementBase.NewItemKind.WEAPON )
        {
            upgradeCount = CreateWindowManager.m_inst.GetWeaponUniqueInfo( in_bag.itemUniqueNo ).inUpgradeCount;
        }
        else if ( itemKind == (byte)ItemElementBase.NewItemKind.ARMOR )
        {
            upgradeCount = CreateWindowManager.m_inst.GetArmorUniqueInfo( in_bag.itemUniqueNo ).inUpgradeCount;
        }

        // With a single bag there is nothing to compare, so in_bag is returned as it is.
        if ( bags.Length > 1 )
        {
            CreateWindowManager mgr = CreateWindowManager.m_inst;

            foreach ( InventoryListResponsePacket.Bag item in bags )
            {
                // 指定素材と同じ素材はパス
                if ( item.itemUniqueNo == in_bag.itemUniqueNo ) continue;

                // 既に素材として選択しているか
                if ( IsUsedMaterialItem( item.itemUniqueNo ) ) continue;

                int temp = 0;
                if ( itemKind == (byte)ItemElementBase.NewItemKind.WEAPON )
                {
                    temp = CreateWindowManager.m_inst.GetWeaponUniqueInfo( item.itemUniqueNo ).inUpgradeCount;
                }
                else if ( itemKind == (byte)ItemElementBase.NewItemKind.ARMOR )
                {
                    temp = CreateWindowManager.m_inst.GetArmorUniqueInfo( item.itemUniqueNo ).inUpgradeCount;
                }

                // 強化回数が少ない || 指定素材が装備していて、今回の素材が未装備
                if ( upgradeCount > temp || ( mgr.IsEquip( resultItem.itemUniqueNo ) && !mgr.IsEquip( item.itemUniqueNo ) ) )
                {
                    // On the equipped-to-unequipped switch the lower bound also moves to the new
                    // bag's count, even when that count is higher than before.
                    upgradeCount = temp;
                    resultItem = item;
                }
            }
        }

        return resultItem;
    }

    /**
     * @brief   素材として使用しているUniqueIDの在処理
     */
    private bool IsUsedMaterialItem(long itemUniqueNo)
    {
        foreach ( MaterialItemize itemize in MaterialItemizes )
        {
            if ( itemize.IsUsed( itemUniqueNo ) ) return true;
        }
        return false;
    }

    /**
     * @brief 生成するかの最終確認処理
     */
    public IEnumerator CreateCheckExec(System.Action<bool> result)
    {
        yield return null;
        
        // Uses the money snapshot from SetInfo, so money gained or spent after the window opened
        // is not reflected here.
        if ( m_recipe.create_cost > currentMoney )
        {
            OkWindowExec.Create(
                ( res ) =>
                {
                    result( false );
                }, StringTable.GetStringTable( StringTable.TableData.CREATE_WINDOW_WINDOW_TEXT_TITLE ), 
                StringTable.GetStringTable(StringTable.TableData.CREATE_WINDOW_TEXT_NO_MONEY));      //「料金が足りません」
            yield break;
        }

        // 素材の所持数が素材が揃っているか
        if ( m_create_ok_Flag )
        {
            foreach ( var itemize in MaterialItemizes )
            {
                // Equipment rows keep only items that are not currently equipped. If none remain,
                // creation stops with the "unequip first" message.
                if( itemize.materialItemElement.isEquipItem )
                {
                    List<MaterialInfo> matList = itemize.materialInfos.FindAll(
                        delegate( MaterialInfo arg ) { return !CreateWindowManager.m_inst.IsEquip( arg.uniqueID ); } );

                    // 装備品の素材がない時
                    if (matList.Count == 0)
                    {
                        OkWindowExec.Create(
                            (res) =>
                                {
                                    result(false);
                                }, StringTable.GetStringTable( StringTable.TableData.CREATE_WINDOW_WINDOW_TEXT_TITLE ), 
                            StringTable.GetStringTable(StringTable.TableData.CREATE_WINDOW_TEXT_UNEQUIP_MATERIAL));   //「生成に使用するには\n装備を外す必要があります」
                        yield break;
                    }

                    // アバターの場合優先順位適用
                    if (itemize.materialItemElement.isAvatar)
                    {
                        // For avatar items the row's list is replaced by the unequipped subset, so
                        // later steps such as UsedMaterialID and the selection window only see
                        // unequipped items.
                        itemize.materialInfos = matList;
                    }
                }
            }

            bool[] flags;
            if ( isMaterialSelect(out flags) )
            {
                // 選択確認ウィンドウを表示
                CreateMaterialSelectWindow.Create(
                    (GameConstants.WindowResult res) =>
                    {
                        // Back re-shows both windows and reruns SetInfo, which rebuilds
                        // MaterialItemizes, since isMaterialSelect and the avatar filter changed
                        // it.
                        if ( res == GameConstants.WindowResult.Back )
                        {
                            gameObject.SetActive( true );
                            selectWindow.gameObject.SetActive( true );
                            SetInfo( m_recipe );
                        }
                        else if ( res == GameConstants.WindowResult.CREATE_OK )
                        {
                            selectWindow.CloseExec( GameConstants.WindowResult.CREATE_OK );
                        }
                        else
                        {
                            // Any other result re-shows the windows, refreshes the data and
                            // restarts this check. Both windows are hidden only when that nested
                            // check reports true.
                            gameObject.SetActive( true );
                            selectWindow.gameObject.SetActive( true );
                            SetInfo( m_recipe );

                            StartCoroutine( CreateCheckExec(
                                ( c_res ) =>
                                {
                                    if ( c_res )
                                    {
                                        selectWindow.gameObject.SetActive( false );
                                        gameObject.SetActive( false );
                                    }
                                } ) );
                        }
                    }, m_recipe, MaterialItemizes, productItemElements, flags );
            }
            else
            {
                if ( isJewelOnly() )
                {
                    // A createMax of exactly 1 skips the count selection. Any other value,
                    // including 0 or -1, goes through CreateMultiple, whose count window has an
                    // upper bound of createMax.
                    if ( createMax == 1 )
                    {
                        yield return CreateSingle( result );
                    }
                    else
                    {
                        yield return CreateMultiple( result );
                    }
                    yield break;
                }
                else
                {
                    // 最終確認ウィンドウ表示
                    CreateCheckWindow.Create(
                        ( res ) =>
                        {
                            if ( res == GameConstants.WindowResult.Back )
                            {
                                gameObject.SetActive( true );
                                selectWindow.gameObject.SetActive( true );
                            }
                            else if ( res == GameConstants.WindowResult.CREATE_OK )
                            {
                                selectWindow.CloseExec( GameConstants.WindowResult.CREATE_OK );
                            }
                            else
                            {
                                gameObject.SetActive( true );
                                selectWindow.gameObject.SetActive( true );
                                SetInfo( m_recipe );

                                StartCoroutine( CreateCheckExec(
                                    ( c_res ) =>
                                    {
                                        if ( c_res )
                                        {
                                            selectWindow.gameObject.SetActive( false );
                                            gameObject.SetActive( false );
                                        }
                                    } ) );
                            }
                        }, MaterialItemizes, m_recipe, productItemElements );
                }
            }

            // Reached after the selection or final check window has been opened, so true here
            // means a confirmation window is up, not that the item was created.
            result( true ); // 生成確認
        }
        else // 素材不足
        {
            OkWindowExec.Create(
                ( res ) =>
                {
                    result( false );
                }, StringTable.GetStringTable( StringTable.TableData.CREATE_WINDOW_WINDOW_TEXT_TITLE ), 
                StringTable.GetStringTable(StringTable.TableData.CREATE_WINDOW_TEXT_NECESSARY_MATERIAL)); //「素材が足りません」
        }
    }

    /// <summary>
    /// Moves both windows to (10000, 0) while a yes/no dialog is shown, then polls until the dialog
    /// deactivates itself and destroys it. Yes runs ItemCreateExec; no puts the saved positions
    /// back and reports false.
    /// </summary>
    private IEnumerator CreateSingle( System.Action<bool> result )
    {
        Vector3 selectWinPos = selectWindow.transform.position;
        Vector3 detailWinPos = transform.position;
        Vector3 tempPos = new Vector3( 10000, 0 );
        selectWindow.transform.position = transform.position = tempPos;

        bool isCreate = false;
        YesNoWindow yesnoWindow = YesNoWindow.Create(
            ( res ) =>
            {
                isCreate = res;
            } );
        yesnoWindow.SetText( StringTable.GetStringTable( StringTable.TableData.CREATE_WINDOW_WINDOW_TEXT_CREATE_TITLE ),
            string.Format( StringTable.GetStringTable(StringTable.TableData.CREATE_WINDOW_TEXT_PRODUCTION_CONFIRMATION), m_recipe.recipe_name ) +
            "\n\n" + StringTable.GetStringTable(StringTable.TableData.NOTE_8));    //「生成を開始しますか？」「※作成中はゲームに\n戻れません」
        yesnoWindow.SetButtonText( StringTable.GetStringTable(StringTable.TableData.CREATE_WINDOW_TEXT_CREATE), StringTable.GetStringTable(StringTable.TableData.BACK) );

        while( yesnoWindow.gameObject.activeSelf )
        {
            yield return null;
        }
        Destroy( yesnoWindow.gameObject );

        if ( isCreate )
        {
            yield return ItemCreateExec();
        }
        else
        {
            transform.position = detailWinPos;
            selectWindow.transform.position = selectWinPos;
            result( false );
        }
    }
    
    /// <summary>
    /// Same window moving as CreateSingle, but asks for a count through CheckCreateCount and only
    /// proceeds when the player confirmed with a positive count.
    /// </summary>
    private IEnumerator CreateMultiple( System.Action<bool> result )
    {
        Vector3 selectWinPos = selectWindow.transform.position;
        Vector3 detailWinPos = transform.position;
        Vector3 tempPos = new Vector3( 10000, 0 );
        selectWindow.transform.position = transform.position = tempPos;

        bool isCreate = false;
        int createCnt = 0;

        yield return CheckCreateCount(
            ( b, cnt ) =>
            {
                createCnt = cnt;
                isCreate = b;
            } );

        if ( 0 < createCnt && isCreate )
        {
            yield return MultipleItemCreateExec( createCnt );
        }
        else
        {
            transform.position = detailWinPos;
            selectWindow.transform.position = selectWinPos;
            result( false );
        }
    }

    /**
     * @brief 生成数を指定して生成するか確認をする
     * @param [in,out] ret 生成するかと生成する数を返します
     * @param [in]     defaultCount 生成する数のデフォルト値
     */
    private IEnumerator CheckCreateCount( System.Action<bool, int> ret, int defaultCount = 1 )
    {
        bool isCreate = false;
        int createCnt = 0;

        // Needs are summed per item number so the preview lists each item once. Example: two rows
        // needing 2 and 1 of the same item show a single line with 3 per creation.
        Dictionary<int, int> materialItemDic = new Dictionary<int, int>();
        foreach ( var item in m_recipe.createMaterialInfos )
        {
            if ( item.item_no <= 0 ) continue;

            if ( materialItemDic.ContainsKey( item.item_no ) )
            {
                materialItemDic[item.item_no] += item.need_count;
            }
            else
            {
                materialItemDic[item.item_no] = item.need_count;
            }
        }

        // 作成数 : デフォルト値と仮定して素材を表示
        string message = string.Empty;
        foreach ( var item in materialItemDic )
        {
            ItemElement itemEle = GlobalResources.instance.itemData.find( item.Key );
            if ( itemEle != null )
            {
                message += string.Format( "{0} x {1}\n", itemEle.jpName, item.Value * defaultCount );
            }
        }
        // The cost preview is multiplied by the count and formatted with thousands separators; a
        // cost of 200 at count 4 shows "800G".
        message += string.Format( "{0:#,0}G\n", m_recipe.create_cost * defaultCount );

        CountWindow window = CountWindow.Create(
            ( res, cnt ) =>
            {
                createCnt = cnt;
                isCreate = res;
            }, StringTable.GetStringTable( StringTable.TableData.CREATE_WINDOW_WINDOW_TEXT_CREATE_TITLE ),
            string.Format( StringTable.GetStringTable( StringTable.TableData.CREATE_WINDOW_TEXT_NEED_MESSAGE ), message ),
            StringTable.GetStringTable( StringTable.TableData.CREATE_WINDOW_TEXT_NUM ), StringTable.GetStringTable( StringTable.TableData.CREATE_WINDOW_TEXT_CREATE ), StringTable.GetStringTable(StringTable.TableData.BACK),
            1, createMax, defaultCount);

        // Rebuilds the preview each time the count changes. Example: with 3 of an item needed, a
        // count of 4 shows that item "x 12".
        window.ChangeFunc = ( cnt ) =>
        {
            message = string.Empty;
            foreach ( var item in materialItemDic )
            {
                ItemElement itemEle = GlobalResources.instance.itemData.find( item.Key );
                if ( itemEle != null )
                {
                    message += string.Format( "{0} x {1}\n", itemEle.jpName, item.Value * cnt );
                }
            }
            message += string.Format( "{0:#,0}G\n", m_recipe.create_cost * cnt );

            window.MessageLabel = string.Format( StringTable.GetStringTable( StringTable.TableData.CREATE_WINDOW_TEXT_NEED_MESSAGE ), message );
        };

        // The count window signals that it is done by deactivating itself; the callback has
        // already stored the result by then, and the window is destroyed here.
        while ( window.gameObject.activeSelf )
        {
            yield return null;
        }
        Destroy( window.gameObject );

        if ( isCreate )
        {
            YesNoWindow yesnoWindow = YesNoWindow.Create(
                ( res ) =>
                {
                    isCreate = res;
                } );
            yesnoWindow.SetText( StringTable.GetStringTable( StringTable.TableData.CREATE_WINDOW_WINDOW_TEXT_CREATE_TITLE ),
                string.Format( StringTable.GetStringTable( StringTable.TableData.CREATE_WINDOW_TEXT_AFFIRM_MESSAGE ), m_recipe.recipe_name, createCnt ) +
                "\n\n" + StringTable.GetStringTable( StringTable.TableData.NOTE_8 ) );    //「生成を開始しますか？」「※作成中はゲームに\n戻れません」
            yesnoWindow.SetButtonText( StringTable.GetStringTable( StringTable.TableData.CREATE_WINDOW_TEXT_CREATE ), StringTable.GetStringTable(StringTable.TableData.BACK) );

            while ( yesnoWindow.gameObject.activeSelf )
            {
                yield return null;
            }
            Destroy( yesnoWindow.gameObject );

            // 「戻る」選択時再帰処理
            if ( !isCreate )
            {
                // The nested call's result replaces the local values, so ret receives the outcome
                // of the last round the player went through.
                yield return CheckCreateCount(
                    ( create, cnt ) =>
                    {
                        isCreate = create;
                        createCnt = cnt;
                    }, createCnt );
            }
        }

        ret( isCreate, createCnt );
    }

    /// <summary>
    /// Builds the unique ID list sent for a single creation. For each row it adds entries in order
    /// until their counts reach that row's need_count. Example: need 5 with stacks of 3, 3 and 3
    /// adds the first two, since the count goes 0, 3, 6 and the loop stops.
    /// </summary>
    private long[] UsedMaterialID()
    {
        List<long> itemIDs = new List<long>();
        for ( int i = 0; i < MaterialItemizes.Count; ++i )
        {
            // Index i matches createMaterialInfos[i] only because MaterialItemizes was built in
            // material row order.
            int count = 0;
            foreach ( var item in MaterialItemizes[i].materialInfos )
            {
                if ( count >= m_recipe.createMaterialInfos[i].need_count ) break;

                count += item.num;
                itemIDs.Add( item.uniqueID );
            }
        }

        return itemIDs.ToArray();
    }

    // 生成処理
    IEnumerator ItemCreateExec()
    {
        CreationResponsePacket resPacket = null;
        long[] usedID = UsedMaterialID();

        CommonUtil.CreateConnectDialog();
        // 生成処理
        yield return CommonApi.CreationStart(
            ( res ) =>
            {
                resPacket = res;
            }, m_recipe.recipe_no, usedID, new int[0] );

        bool isError = false;
        // resPacket is read right after the request coroutine finishes, so the callback is
        // expected to have set it by then.
        switch( resPacket.result )
        {
            case ServerApiResult.GAMEAPIRESULT_OK:
                ItemElement ele = GlobalResources.instance.itemData.find(resPacket.item_no );

                List<long> itemNoList = new List<long>();
                //使用した素材のuniqueNoをショートカットからﾄﾘﾑ
                foreach( MaterialItemize itemize in MaterialItemizes )
                {
                    if ( itemize.materialItemElement.isShortCut == 1 )
                    {
                        foreach (MaterialInfo info in itemize.materialInfos )
                        {
                            itemNoList.Add( info.uniqueID );
                        }
                    }
                }
                if ( itemNoList.Count > 0 )
                {
                    yield return ShortCutManager.m_inst.ItemShortCutUpdate( itemNoList.ToArray() );
                }
               
                if ( ele != null )
                {
                    yield return CreateWindowManager.m_inst.InitExec();
                    CommonUtil.DeleteConnectDialog();

                    OkWindowExec okwindow = null;
                    string resultMessage = string.Empty;
                    // The created count shown is always 1 in this single-creation path.
                    resultMessage = string.Format( StringTable.GetStringTable(StringTable.TableData.CREATE_WINDOW_TEXT_CREATE_MESSAGE), m_recipe.recipe_name, 1 );
                    if ( resPacket.created_in_garage )
                    {
                        resultMessage += "\n\n" + StringTable.GetStringTable(StringTable.TableData.CREATE_WINDOW_TEXT_CREATE_MESSAGE_GARAGE);  //"生成アイテムは倉庫に転送されています。"
                    }
                    okwindow = OkWindowExec.Create(
                         ( res ) =>
                         {
                             selectWindow.OnBackKey();
                         }, StringTable.GetStringTable(StringTable.TableData.CREATE_WINDOW_WINDOW_TEXT_CREATE_TITLE), resultMessage );
                    CreateWindowManager.m_inst.isCreateItem = true;
                }
                else
                {
                    CommonUtil.DeleteConnectDialog();
                    yield return GuildManager.CreateOkWindowTask( StringTable.GetStringTable( StringTable.TableData.CREATE_WINDOW_WINDOW_TEXT_TITLE ), 
                        StringTable.GetStringTable(StringTable.TableData.CREATE_WINDOW_TEXT_CREATE_ERROR_MESSAGE) );    //「生成に失敗しました」
                    isError = true;
                }
                break;

            case ServerApiResult.NG_CREATE_RECIPE:
            case ServerApiResult.NG_RECIPE_NOT_FOUND:
                CommonUtil.DeleteConnectDialog();
                yield return GuildManager.CreateOkWindowTask( StringTable.GetStringTable( StringTable.TableData.CREATE_WINDOW_WINDOW_TEXT_TITLE ), 
                    StringTable.GetStringTable(StringTable.TableData.CREATE_WINDOW_TEXT_CREATE_SKILL_LOST) );    //「入力したスキルは削除されています。\nスキルウィンドウを開きなおしてください。」
                isError = true;
                break;

            default:
                CommonUtil.DeleteConnectDialog();
                yield return GuildManager.CreateOkWindowTask( StringTable.GetStringTable( StringTable.TableData.CREATE_WINDOW_WINDOW_TEXT_TITLE ),
                    StringTable.GetStringTable(StringTable.TableData.CREATE_WINDOW_TEXT_CREATE_ERROR_MESSAGE) );      //「生成に失敗しました」
                isError = true;
                break;
        }

        // Every failure branch ends here and returns to the select window; on success this is left
        // to the result window's callback.
        if ( isError ) selectWindow.OnBackKey();
    }

    /**
     * @brief 生成処理
     * @param [in] createCnt   生成する数
     */
    private IEnumerator MultipleItemCreateExec( int createCnt )
    {
        CreationListResponsePacket resPacket = null;
        List<List<long>> usedID = MultiCreateUsedMaterialID( createCnt );

        CommonUtil.CreateConnectDialog();
        // 生成処理
        CreatinListRequest repuest = new CreatinListRequest( CreatinListRequest.CreationMode.Npc, m_recipe.recipe_no );
        for ( int i = 0; i < createCnt; ++i )
        {
            repuest.Add( usedID[i].ToArray(), new MinimumItemInfo[0], false, new int[0] );
        }
        yield return CommonApi.CreationStart(
            ( res ) =>
            {
                resPacket = res;
            }, repuest );

        bool isIntoGarage = false;                          // 倉庫に入っているか判定
        string resultMessage = string.Empty;                // 生成できたアイテム名
        // The item is looked up once from the packet's top-level item_no and used to judge every
        // result in the list.
        ItemElement ele = GlobalResources.instance.itemData.find(resPacket.item_no );
        bool isError = false;
        int successCount = 0;
        foreach ( var createResponce in resPacket.list )
        {
            // After the first error no further results are counted, even if later ones succeeded.
            if ( isError ) break;
            switch ( createResponce.result )
            {
                case ServerApiResult.GAMEAPIRESULT_OK:
                    if ( ele != null )
                    {
                        if ( createResponce.created_in_garage )
                        {
                            isIntoGarage = true;
                        }
                        CreateWindowManager.m_inst.isCreateItem = true;
                        ++successCount;
                    }
                    else
                    {
                        CommonUtil.DeleteConnectDialog();
                        isError = true;
                        yield return GuildManager.CreateOkWindowTask( StringTable.GetStringTable( StringTable.TableData.CREATE_WINDOW_WINDOW_TEXT_TITLE ),
                            StringTable.GetStringTable(StringTable.TableData.CREATE_WINDOW_TEXT_CREATE_ERROR_MESSAGE) );  //「生成に失敗しました」
                    }
                    break;

                case ServerApiResult.NG_CREATE_RECIPE:
                case ServerApiResult.NG_RECIPE_NOT_FOUND:
                    CommonUtil.DeleteConnectDialog();
                    isError = true;
                    yield return GuildManager.CreateOkWindowTask( StringTable.GetStringTable( StringTable.TableData.CREATE_WINDOW_WINDOW_TEXT_TITLE ),
                         StringTable.GetStringTable(StringTable.TableData.CREATE_WINDOW_TEXT_CREATE_SKILL_LOST) ); //「入力したスキルは削除されています。\nスキルウィンドウを開きなおしてください。」
                    break;

                default:
                    CommonUtil.DeleteConnectDialog();
                    isError = true;
                    yield return GuildManager.CreateOkWindowTask( StringTable.GetStringTable( StringTable.TableData.CREATE_WINDOW_WINDOW_TEXT_TITLE ),
                         StringTable.GetStringTable(StringTable.TableData.CREATE_WINDOW_TEXT_CREATE_ERROR_MESSAGE) ); //「生成に失敗しました」
                    break;
            }
        }

        yield return CreateWindowManager.m_inst.InitExec();

        CommonUtil.DeleteConnectDialog();

        List<long> itemNoList = new List<long>();
        //使用した素材のuniqueNoをショートカットからﾄﾘﾑ
        foreach( MaterialItemize itemize in MaterialItemizes )
        {
            if( itemize.materialItemElement.isShortCut == 1 )
            {
                foreach (MaterialInfo info in itemize.materialInfos )
                {
                    itemNoList.Add( info.uniqueID );
                }
            }
        }
        if ( itemNoList.Count > 0 )
        {
            yield return ShortCutManager.m_inst.ItemShortCutUpdate( itemNoList.ToArray() );
        }

        // The message reports how many creations succeeded. With none, the method goes straight
        // back to the select window; any error message has already been shown in the loop.
        if ( successCount > 0 )
        {
            resultMessage = string.Format( StringTable.GetStringTable(StringTable.TableData.CREATE_WINDOW_TEXT_CREATE_MESSAGE), m_recipe.recipe_name, successCount );
            if ( isIntoGarage )
            {
                resultMessage = string.Format( "{0}\n\n{1}", resultMessage, StringTable.GetStringTable(StringTable.TableData.CREATE_WINDOW_TEXT_CREATE_MESSAGE_GARAGE) );    //"生成アイテムは倉庫に転送されています。"
            }

            OkWindowExec okwindow = null;
            okwindow = OkWindowExec.Create(
                 ( res ) =>
                 {
                     selectWindow.OnBackKey();
                 }, StringTable.GetStringTable(StringTable.TableData.CREATE_WINDOW_WINDOW_TEXT_CREATE_TITLE), resultMessage );
        }
        else
        {
            selectWindow.OnBackKey();
        }
    }

    /**
     * @brief 複数回の生成用素材IDの作成
     * @param [in] createCnt   生成する数
     */
    private List<List<long>> MultiCreateUsedMaterialID(int createCnt)
    {
        List<List<long>> retIds = new List<List<long>>();
        for ( int i = 0; i < createCnt; ++i )
        {
            List<long> ids = new List<long>();
            retIds.Add( ids );
        }

        // 生成素材ごとの総数のディクショナリ
        Dictionary<int, int> itemNeedNos = new Dictionary<int, int>();
        // itemNos keeps the first-seen order of item numbers, so materials are filled in recipe
        // order.
        List<int> itemNos = new List<int>();
        foreach ( var item in m_recipe.createMaterialInfos )
        {
            if ( item.item_no <= 0 ) continue;

            if ( itemNeedNos.ContainsKey( item.item_no ) )
            {
                itemNeedNos[item.item_no] += item.need_count;
            }
            else
            {
                itemNeedNos[item.item_no] = item.need_count;
                itemNos.Add( item.item_no );
            }
        }

        int needNo = 0;
        foreach ( int itemNo in itemNos )
        {
            int groupIndex = 0;
            needNo = itemNeedNos[itemNo];

            // This lookup always asks for level 1 with the level check on, unlike MaterialInfoGet,
            // which passes the row's own item_level.
            InventoryListResponsePacket.Bag[] matItems =
                CreateWindowManager.m_inst.GetMaterialItems( itemNo, 1, true, false );
            // 頭からn回分のソースを集める
            for ( int i = 0; i < matItems.Length; ++i )
            {
                int itemNum = 0;
                while ( true )
                {
                    retIds[groupIndex].Add( matItems[i].itemUniqueNo );
                    // itemNum is the amount still missing for a group that is partly filled, or 0
                    // when the group starts fresh. It decides how much is deducted from the stack
                    // below.
                    itemNum = ( needNo != itemNeedNos[itemNo] ) ? needNo : 0;
                    needNo -= matItems[i].itemCount;
                    if ( needNo <= 0 )
                    {
                        needNo = itemNeedNos[itemNo];
                        ++groupIndex;
                    }

                    // A fresh group takes a full need from the stack; a partly filled group takes
                    // only the rest it was missing. The stack is left once it is used up or all
                    // groups are complete.
                    matItems[i].itemCount -= ( itemNum > 0 ) ? itemNum : itemNeedNos[itemNo];
                    if ( matItems[i].itemCount <= 0 || groupIndex >= createCnt ) break;
                }
                // needNo carries over between stacks, so a group left partly filled by one stack
                // is completed from the next.
                if ( groupIndex >= createCnt ) break;
            }
        }
        return retIds;
    }

    // 子ボタンのクリックイベント
    public override void OnChildClick( GameObject component )
    {
        switch ( component.name )
        {
            case "DetailButton":    // 詳細ボタン
                selectWindow.gameObject.SetActive( false );
                gameObject.SetActive( false );
                SkillProductItemDetailWindow.Create(
                    ( res ) =>
                    {
                        gameObject.SetActive( true );
                        selectWindow.gameObject.SetActive( true );
                    }, productItemElements, m_recipe.recipe_name);
                break;
        }
    }

    /**
     * @brief ウィンドウのフォーカスリストを返す
     * @return  フォーカスリスト
     */
    public List<GameObject> GetFocusObjList()
    {
        // Returns the product block, the material block and the parent of the detail label, in
        // that order.
        List<GameObject> listData = new List<GameObject>();
        listData.Add( ProductDetailWindow );
        listData.Add( MaterialDetailWindow );
        listData.Add( ProductDetailLabel.transform.parent.gameObject );
        return listData;
    }
    #endregion
}
