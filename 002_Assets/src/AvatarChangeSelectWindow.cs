/*
 * Lists the player's items for one avatar part category in a scrolling list of reused bars. A
 * click asks the controller to open the equip or remove confirmation for that item.
 * ChangePartsCategory picks the category, sizes the list and fills the bars, and scrolling refills
 * them through UpdateAvatarBar. The equipped mark and the click handling both account for
 * composite armor in the TOP slot, which can count as the equipped item for head, under and
 * accessory categories. An empty category shows a single placeholder bar instead.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class AvatarChangeSelectWindow : UiPanelControl
{
    /// <summary>
    /// This prefab is used both for the list's bars and for the empty-category placeholder.
    /// </summary>
    readonly String AVATR_CHANGE_BAR_PREFAB_PATH = "ui/AvatarChangeWindow/AvatarChangeBar";

   	/// <summary>
    /// 装備Boxペットウィンドウのタイトル
    /// </summary>
    [UnityEngine.SerializeField]
    private UILabel m_TitleLabel;

    [UnityEngine.SerializeField]
    private ScrollBarPanelInfo scrollBarPanel;

	/// <summary>
	/// Pooled bars; each scroll rewrites their contents instead of creating new bars.
	/// </summary>
	private ScrollBarList<AvatarChangeBar> barList;

    /// <summary>
    /// The category shown. Awake sets it to RIGHT, and ChangePartsCategory changes it after that.
    /// </summary>
    private EquipListResponsePacket.AvatarParts currentSelectParts;

    /// <summary>
    /// Must be assigned before ChangePartsCategory or any scroll, since filling the bars reads
    /// ctrl's item dictionary and current selection.
    /// </summary>
    public EquipSetAvatarPartsController ctrl { set; get; }
    /// <summary>
    /// The placeholder for an empty category, kept so the next category change can destroy it.
    /// </summary>
    private AvatarChangeBar notExsitBar = null;

    /// <summary>
    /// Requires at least one bar in the list.
    /// </summary>
    public GameObject TopObject { get { return barList.list[0].gameObject; } }
    public ScrollBarList<AvatarChangeBar> avatarBarList { get { return barList; } }

    /// <summary>
    /// Awake
    /// </summary>
    protected override void Awake()
    {
        base.Awake();

		this.barList = new ScrollBarList<AvatarChangeBar>();

		barList.Initialize(scrollBarPanel);
		// Bar clicks and scroll events both route back to this window; the scroll callback
		// receives the new top index.
		this.barList.BarClickFunc = this.ChangeEquipWindow;

		this.scrollBarPanel.BarScrollFunc = this.UpdateAvatarBar;

        // 静的メッセージ
        m_TitleLabel.text = StringTable.GetStringTable((StringTable.TableData)2263);

        currentSelectParts = EquipListResponsePacket.AvatarParts.RIGHT;
    }

    void UpdateAvatarBar(int startIndex)
    {
        //表示アイテムに装備アイテムを設定.
        var list = ctrl.AvatarItemDic[currentSelectParts];
        // An empty category leaves the bars untouched; ChangePartsCategory shows the placeholder
        // for that case.
        if (list.Count <= 0)
            return;

        var equipUID = GetEquipUIDSelectedCategory(currentSelectParts);

        // Bars are filled in order, one list entry each, from startIndex. For example, with
        // startIndex 3 and five bars, entries 3 to 7 are shown.
        foreach (AvatarChangeBar bar in this.barList.list)
        {
            ItemElement item = GlobalResources.instance.itemData.find(list[startIndex].itemNo);
            CommonUtilBase.SetActiveRecursively(bar.gameObject, true);
            //アイコン設定
            AtlasResources.inst.SetItemSpriteAtlas(bar.Icon, item.iconPath);
            bar.UID = list[startIndex].itemUniqueNo;
            bar.Item = item;
            bar.Label.text = item.jpName;
            //==装備中アイテムにマーク
            if (equipUID != 0)
            {
                if (list[startIndex].itemUniqueNo == equipUID)
                {
                    bar.EMark.enabled = true;
                }
                else
                {
                    bar.EMark.enabled = false;
                }
            }
            else
            {
                bar.EMark.enabled = false;
            }

            // Each bar is reset to equippable first, then set to the result of the accessory check
            // for this category.
            bar.ChnageEquipMode(true);
            bool isEquip = ctrl.IsEquipableAccessory(item, currentSelectParts);
            bar.ChnageEquipMode(isEquip);

            startIndex++;
        }
    }

    private long GetEquipUIDSelectedCategory(EquipListResponsePacket.AvatarParts kind)
    {
        var avatarItemList = ctrl.Mane.CurrentSelectedAvatarList;

        // Starts from the value stored in the current category's own slot.
        var not_compositeUID = avatarItemList[(int)currentSelectParts];

        // Head, under and accessory categories return the TOP id when the top's kind covers them.
        // Every other category returns the slot value directly.
        switch (kind)
        {
            case EquipListResponsePacket.AvatarParts.HEAD:
            case EquipListResponsePacket.AvatarParts.UNDER:
            case EquipListResponsePacket.AvatarParts.ACCESSARY1:
            case EquipListResponsePacket.AvatarParts.ACCESSARY2:
            case EquipListResponsePacket.AvatarParts.ACCESSARY3:
            case EquipListResponsePacket.AvatarParts.ACCESSARY4:
                var topUID = avatarItemList[(int)EquipListResponsePacket.AvatarParts.TOP];

                //トップスが選ばれていなかったら、ベースの装備(弓、武器、盾など)を返す
                if (topUID == 0)
                    return not_compositeUID;

                //先にBagItemList入っているアイテムから鎖帷子トップを検索
                foreach (var bag in ctrl.AvatarItemDic[EquipListResponsePacket.AvatarParts.TOP])
                {
                    // Only the bag matching the TOP id is inspected, and the loop ends after it.
                    if (bag.itemUniqueNo != topUID)
                        continue;

                    var item = GlobalResources.instance.itemData.find(bag.itemNo);
                    if (item == null) 
                        continue;

                    // For example, if the category is HEAD and the top's sub-kind includes head
                    // equipment, the TOP id is returned, so the list entry with that id gets the
                    // mark.
                    if ((kind == EquipListResponsePacket.AvatarParts.HEAD) && ctrl.IsCompositeEquipIncludingHeadEquip(item.itemsubKind))
                    {
                        not_compositeUID = avatarItemList[(int)EquipListResponsePacket.AvatarParts.TOP];
                    }
                    else if ((kind == EquipListResponsePacket.AvatarParts.UNDER) && ctrl.IsCompositeEquipIncludingUnderEquip(item.itemsubKind))
                    {
                        not_compositeUID = avatarItemList[(int)EquipListResponsePacket.AvatarParts.TOP];
                    }
                    else if (kind == EquipListResponsePacket.AvatarParts.ACCESSARY3 ||
                        kind == EquipListResponsePacket.AvatarParts.ACCESSARY4 ||
                        kind == EquipListResponsePacket.AvatarParts.ACCESSARY1 ||
                        kind == EquipListResponsePacket.AvatarParts.ACCESSARY2)
                    {
                        //保留装備時の見栄え害すためここでは取得しない.
                        if (item.isCompositeALL)
                            not_compositeUID = avatarItemList[(int)EquipListResponsePacket.AvatarParts.TOP];
                    }
                    break;
                }
                break;
        }

        return not_compositeUID;
    }

    private void CreateNotExistBar()
    {
        // Created at most once until ChangePartsCategory destroys it.
        if (notExsitBar == null)
        {
            notExsitBar = CommonApiBase.CreateUi(this.scrollBarPanel.BarRoot.name, AVATR_CHANGE_BAR_PREFAB_PATH, true).GetComponent<AvatarChangeBar>();
            notExsitBar.NotExist(StringTable.GetStringTable((StringTable.TableData)2268));
            barList.AddBar(notExsitBar);
            // The scroll position is reset after the placeholder is added.
            barList.ScrollReset();
        }
    }

    /// <summary>
    /// 子要素クリック時イベントハンドラ
    /// </summary>
    /// <param name="component">クリックされたGameObject</param>
    public override void OnChildClick(GameObject component)
    {
        switch (component.name)
        {
            case "AvatarChangeBar":
                ChangeEquipWindow(component);
                break;
        }
    }

    /// <summary>
    /// クリック:装備変更ウィンドウを開く
    /// </summary>
    private void ChangeEquipWindow( GameObject go )
    {
        AvatarChangeBar bar = go.GetComponent<AvatarChangeBar>();

		//装備不可ならクリック処理無視
		if (bar.UID == 0 || bar.IsEquip==false) { return; }

        var avatarItemList = ctrl.Mane.CurrentSelectedAvatarList;

        //鎖帷子かどうか
        switch (currentSelectParts)
        {
            //頭、鎖帷子などをクリック時
            case EquipListResponsePacket.AvatarParts.HEAD:
            case EquipListResponsePacket.AvatarParts.UNDER:
            case EquipListResponsePacket.AvatarParts.ACCESSARY1:
            case EquipListResponsePacket.AvatarParts.ACCESSARY2:
            case EquipListResponsePacket.AvatarParts.ACCESSARY3:
            case EquipListResponsePacket.AvatarParts.ACCESSARY4:
                // Composite armor in these categories is handled through the TOP slot.
                if (bar.Item.isCompositeArmor)
                {
                    var topUID = avatarItemList[(int)EquipListResponsePacket.AvatarParts.TOP];
                    //トップスが未選択の状態なら鎖帷子の保留処理中
                    if (topUID == 0 || topUID != bar.UID)
                    {
                        ctrl.SwitchAvatarPreview(AvatarChangeEquipWindow.WindowMode.Equip,
                                                    bar.Item,
                                                    bar.UID,
                                                    EquipListResponsePacket.AvatarParts.TOP);
                        return;
                    }

                    // When this item is already the TOP item, its entry is found in the TOP list
                    // and the confirmation opens in Remove mode. If no entry or no item data is
                    // found, control falls through to the general case below.
                    foreach (var i in ctrl.AvatarItemDic[EquipListResponsePacket.AvatarParts.TOP])
                    {
                        //トップス装備IDを取得(装備外しで必要)
                        if (i.itemUniqueNo != topUID) 
                            continue;

                        var topItem = GlobalResources.instance.itemData.find(i.itemNo);
                        if (topItem == null)
                            break;

                        ctrl.SwitchAvatarPreview( AvatarChangeEquipWindow.WindowMode.Remove,
                                                    topItem,
                                                    topUID,
                                                    EquipListResponsePacket.AvatarParts.TOP );
                        return;
                    }
                    break;
                }
                break;
            default: break;
        }

        // Otherwise the mark decides the mode: a marked bar opens Remove, an unmarked one opens
        // Equip, both targeting the current category.
        AvatarChangeEquipWindow.WindowMode tempEquipState = bar.EMark.enabled ? AvatarChangeEquipWindow.WindowMode.Remove : AvatarChangeEquipWindow.WindowMode.Equip;
        ctrl.SwitchAvatarPreview( tempEquipState, bar.Item, bar.UID, currentSelectParts );
    }

    /// <summary>
    /// 戻るキー押下時
    /// </summary>
    public override void OnBackKey()
    {
    }

    /// <param name="kind">装備カテゴリー</param>
    public void ChangePartsCategory(EquipListResponsePacket.AvatarParts kind)
    {
        // Any placeholder left from the previous category is destroyed first.
        if (this.notExsitBar != null)
        {
            barList.DestroyBar(notExsitBar);
            notExsitBar = null;
        }

		this.currentSelectParts = kind;

		List<InventoryListResponsePacket.Bag> list = this.ctrl.AvatarItemDic[this.currentSelectParts];

		// The bar space is sized to the entry count before any bars are filled.
		this.barList.SetBarSpaceSize(AVATR_CHANGE_BAR_PREFAB_PATH, list.Count);

		if (list.Count <= 0)
		{
			CreateNotExistBar ();
			return;
		}
		else
		{
			// Filling from the list's current top index keeps the bars in step with the scroll
			// position.
			this.UpdateAvatarBar (this.scrollBarPanel.BarRoot.topIndex);
		}
	}

    public List<GameObject> GetFocusObjList()
    {
        return barList.GetFocusList();
    }

    public void SetFocusLink(UIFocusableComponent focusCom, GameObject left, GameObject right)
    {
		foreach(AvatarChangeBar bar in barList.list)
		{
			// Each bar links only sideways, to the given right and left objects, with its first
			// two slots left empty.
			focusCom.AddItemLinkElem(new UIFocusableItemLinkElem(bar.gameObject, null, null, right, left));
		}
    }
}
