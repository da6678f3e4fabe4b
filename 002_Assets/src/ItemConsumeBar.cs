/*
 * Draws one ItemConsumeInfo as a list bar: icon, frame, name, parameters, lock and equip marks,
 * element icon, and separate stack and work counts. Data arrives in one of two ways. Assigning
 * MetaData only stores the info and sets a flag, so LateUpdate draws it once; otherwise a caller
 * uses one of the SetInfo overloads directly. SetInfoEx draws the base item and then, for items
 * with per-item data, fetches weapon or armor details that overwrite the name, parameters, element
 * icon and slot icons. IsSelected swaps the background, and IsDark dims the bar and turns off its
 * collider.
 */
using System;
using System.Collections.Generic;

using UnityEngine;
using System.Collections;

public class ItemConsumeBar : BarBase
{
    static readonly Color NON_SELECT_COLOR = new Color32( 255, 255, 255, 255 );
    const string NON_SELECT_SPRITE = "windowFrameBlack";

    static readonly Color SELECT_COLOR = new Color32( 84, 255, 0, 80 );
    const string SELECT_SPRITE = "windowFrameWhite";

    const string NORAML_ITEM_WAKU = "waku"; // 基本 枠
    const string AVATER_ITEM_WAKU = "waku_blue"; // アバター枠

    [SerializeField]
    UILabel m_InventoryLabelOption;
    [SerializeField]
    UILabel m_NameLabel;

    [SerializeField]
    UISprite m_IconSprite;
    [SerializeField]
    UISprite m_IconWaku;

    [SerializeField]
    UILabel m_StackCount;
    [SerializeField]
    UILabel m_WorkCount;

    [SerializeField]
    UIGrid m_RankRoot;
    [SerializeField]
    UILabel m_ParamLabel;

    [SerializeField]
    UISprite m_BackSprite;

    [SerializeField]
    UILabel m_Emark;
    [SerializeField]
    UISprite m_ElementIcon;    // 属性アイコンID

    [SerializeField]
    UISprite m_KeySprite;

    [SerializeField]    // ドラッグ用コライダー
    BoxCollider m_collider;

    /// <summary>
    /// The info this bar stands for. Several property setters below write into it so it matches
    /// what is shown.
    /// </summary>
    ItemConsumeInfo m_ConsumeInfo;

    public ItemBarCommonParts CommonParts;

    /// <summary>
    /// Set by the MetaData setter and cleared in LateUpdate. Several assignments in one frame
    /// therefore lead to a single redraw using the last value.
    /// </summary>
    bool metadata_seted;

    /// <summary>
    /// The setter casts to ItemConsumeInfo, so any other type throws. Reading returns a copy, so
    /// callers must assign it back after changing it.
    /// </summary>
    public override object MetaData {
        get { return m_ConsumeInfo; }
        set {
            m_ConsumeInfo = (ItemConsumeInfo)value;
            metadata_seted = true;
        }
    }

    protected string NameLabelText {
        get { return m_NameLabel.text; }
        set { m_NameLabel.text = value; }
    }

    protected int? ItemWorkCount {
        get {
            int result;
            if (int.TryParse( m_StackCount.text, out result )) { return result; }
            return null;
        }

        // Setting null clears the work label and stores 0 as work_amount.
        set {
            m_WorkCount.text = value.HasValue ? string.Empty + value.Value : string.Empty;
            m_ConsumeInfo.work_amount = value.HasValue ? value.Value : 0;
        }
    }

    protected bool EmarkVisible {
        get { return m_Emark.enabled; }
        // Keeps is_equipping in the stored info equal to whether the mark is shown.
        set {
            m_Emark.enabled = value;
            m_ConsumeInfo.is_equipping = value;
        }
    }


    /// <summary>
    /// An empty or null value hides the icon, and nothing happens when no icon is assigned. Reading
    /// gives the sprite name only while the icon is shown.
    /// </summary>
    private string ElementIconPath {
        get { return m_ElementIcon.enabled ? m_ElementIcon.spriteName : string.Empty; }
        set {
            if (m_ElementIcon != null) {
                if (string.IsNullOrEmpty( value )) {
                    m_ElementIcon.enabled = false;
                }
                else {
                    m_ElementIcon.enabled = true;
                    m_ElementIcon.spriteName = value;
                }
            }
        }
    }

    /// <summary>
    /// Selection is read back from the background sprite name rather than stored separately.
    /// </summary>
    public override bool IsSelected {
        get { return m_BackSprite.spriteName == SELECT_SPRITE; }
        set {
            if (value) {
                m_BackSprite.spriteName = SELECT_SPRITE;
                m_BackSprite.color = SELECT_COLOR;
            }
            else {
                m_BackSprite.spriteName = NON_SELECT_SPRITE;
                m_BackSprite.color = NON_SELECT_COLOR;
            }
        }
    }

    /// <summary>
    /// Dark means not interactive. The collider is disabled, and the text, icons and shared parts
    /// turn gray while the equip mark turns dark red.
    /// </summary>
    public bool IsDark {
        get { return !m_collider.enabled; }
        set {
            m_collider.enabled = !value;
            if (m_Emark != null) m_Emark.color = value ? new Color32( 128, 0, 0, 255 ) : Color.red;
            Color color = value ? Color.gray : Color.white;
            m_NameLabel.color = color;
            if (m_ParamLabel != null) m_ParamLabel.color = color;
            if (m_KeySprite != null) m_KeySprite.color = color;

            CommonParts.ChangeColor( color );
            m_IconSprite.color = color;
            m_IconWaku.color = color;
            if (m_StackCount != null) m_StackCount.color = color;
            if (m_WorkCount != null) m_WorkCount.color = color;
            if (m_InventoryLabelOption != null) m_InventoryLabelOption.color = color;
        }
    }

    /// <summary>
    /// The bar starts with no element icon, equip mark or lock mark until data is applied.
    /// </summary>
    protected virtual void Awake() {
        CommonParts.GetRankIcon( m_RankRoot, null );
        ElementIconPath = string.Empty;

        //アチーブメント用
        if (m_Emark != null) {
            m_Emark.enabled = false;
        }

        if (m_KeySprite != null) {
            m_KeySprite.enabled = false;
        }
    }

    //Startでは呼び出しタイミングが遅く、メモリ確保に失敗することがあるのでLateUpdateに変更
    void LateUpdate() {
        if (metadata_seted) {
            // The flag is cleared first, so another redraw happens only after a new MetaData
            // assignment.
            metadata_seted = false;
            SetInfo( m_ConsumeInfo );
        }
    }

    /// <summary>
    /// Clears labels, the element icon and the equip mark, and replaces the stored info with a
    /// default one. The icon sprite, frame and lock mark are left as they were.
    /// </summary>
    public void Reset() {
        m_ConsumeInfo = new ItemConsumeInfo();
        m_NameLabel.text = string.Empty;
        if (m_ParamLabel != null) m_ParamLabel.text = string.Empty;
        if (m_StackCount != null) m_StackCount.text = string.Empty;
        if (m_WorkCount != null) m_WorkCount.text = string.Empty;
        if (m_InventoryLabelOption != null) m_InventoryLabelOption.text = string.Empty;
        CommonParts.Reset();

        if (m_ElementIcon != null) {
            m_ElementIcon.enabled = false;
        }

        //アチーブメント用
        if (m_Emark != null) {
            m_Emark.enabled = false;
        }
    }

    /// <summary>
    /// Draws the base data at once. Only when asked for, and when the master data marks the item as
    /// having unique equip info, it shows the base parameter text and waits for the weapon or armor
    /// lookup, whose callback overwrites the display. Other item kinds keep the base display.
    /// </summary>
    public IEnumerator SetInfoEx( InventoryType inventory_type, InventoryListResponsePacket.Bag bag, bool isGetUniqueInfo ) {

        //  とりあえず元となるアイテムを取得
        ItemElement total = GlobalResources.instance.itemData.find( bag.itemNo );

        //  ベースのステータスが取れなければ個体データは見ない
        SetInfo( inventory_type, bag );
        if (isGetUniqueInfo && total.isEquipUniqueInfo) {
            if (m_ParamLabel != null) m_ParamLabel.text = CommonUtil.FormatItemParam( total );

            if (total.itemKind == (byte)ItemElementBase.NewItemKind.WEAPON) {
                yield return CommonUtil.GetWeaponUniqueInfo( bag, ( arg1 ) =>
                {
                    //  名称書き換え
                    m_NameLabel.text = arg1.name;
                    if (m_ParamLabel != null) m_ParamLabel.text = arg1.param;
                    ElementIconPath = arg1.ElementIconPath;

                    CommonParts.SetSlotIcon( arg1 );
                } );
            }
            else if (total.itemKind == (byte)ItemElementBase.NewItemKind.ARMOR) {
                yield return CommonUtil.GetClothUniqueInfo( bag, new System.Action<CommonUtilBase.ClothUniqueInfos>( ( arg1 ) =>
                {
                    //  名称書き換え
                    m_NameLabel.text = arg1.name;
                    if (m_ParamLabel != null) m_ParamLabel.text = arg1.param;
                    ElementIconPath = arg1.ElementIconPath;

                    CommonParts.SetSlotIcon( arg1 );
                } ) );
            }
        }
    }

    /// <summary>
    /// Resets first, so nothing from a previous item remains. Both count labels show the bag count,
    /// and the equip mark is cleared.
    /// </summary>
    public void SetInfo( InventoryType inventory_type, InventoryListResponsePacket.Bag bag ) {
        ItemElement item = GlobalResources.instance.itemData.find( bag.itemNo );

        Reset();
        m_ConsumeInfo = new ItemConsumeInfo( inventory_type, bag );

        CommonParts.SetInfoEx( bag );

        m_NameLabel.text = item.jpName;
        AtlasResources.inst.SetItemSpriteAtlas( m_IconSprite, item.iconPath );
        m_IconWaku.atlas = m_IconSprite.atlas;
        m_IconWaku.spriteName = item.isAvatar ? AVATER_ITEM_WAKU : NORAML_ITEM_WAKU;
        m_KeySprite.enabled = bag.locked;

        //アチーブメント用
        EmarkVisible = false;
        ElementIconPath = string.Empty;

        if (m_ParamLabel != null) m_ParamLabel.text = CommonUtil.FormatItemParam( item );
        if (m_StackCount != null) m_StackCount.text = string.Empty + bag.itemCount;
        if (m_WorkCount != null) m_WorkCount.text = string.Empty + bag.itemCount;
        if (m_InventoryLabelOption != null) m_InventoryLabelOption.text = string.Empty + inventory_type;
    }

    /// <summary>
    /// Unlike the bag overload, this does not call Reset; it overwrites each field it draws. The
    /// stack label shows the full stack and the work label shows work_amount, so an info with stack
    /// amount 5 and work_amount 3 shows 5 and 3.
    /// </summary>
    public void SetInfo( ItemConsumeInfo info ) {
        ItemElement item = GlobalResources.instance.itemData.find( info.stack.item_no );

        m_ConsumeInfo = info;

        CommonParts.SetInfoEx( info.stack, 0 );

        m_NameLabel.text = CommonUtil.FormatItemName( item, info.stack );
        AtlasResources.inst.SetItemSpriteAtlas( m_IconSprite, item.iconPath );
        m_IconWaku.atlas = m_IconSprite.atlas;
        m_IconWaku.spriteName = item.isAvatar ? AVATER_ITEM_WAKU : NORAML_ITEM_WAKU;
        m_KeySprite.enabled = info.stack.locked;

        //アチーブメント用
        EmarkVisible = info.is_equipping;
        ElementIconPath = CommonUtil.GetElementIconName( info.stack.element_item_no );

        if (m_ParamLabel != null) m_ParamLabel.text = CommonUtil.FormatItemParam( item, info.stack );
        if (m_StackCount != null) m_StackCount.text = string.Empty + info.stack.item_amount;
        if (m_WorkCount != null) m_WorkCount.text = string.Empty + info.work_amount;
        if (m_InventoryLabelOption != null) m_InventoryLabelOption.text = string.Empty + info.inventory_type;
    }

}
