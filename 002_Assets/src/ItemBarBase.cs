/*
 * Displays one inventory bag entry as a row: icon, name, parameter text, count, rank icons and
 * optional element, key, E and R marks, on top of ScrollBarBase. SetItem and the
 * SetItemInfoByItemNo coroutine first call Reset, then look up the master item by itemNo, fill the
 * icon and CommonParts, and branch on item kind to fill the name and parameter text. The weapon
 * and armor unique-info paths fill the same widgets through CommonUtil callbacks, and those
 * callbacks also set m_isElemant. NoItemMode turns the row into a placeholder, and Update then
 * keeps its collider off until NormalMode clears the flag. ChangeDark and ChangeNormal tint every
 * widget, and SwitchStatusDetail switches between parameter text and rank/element display.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class ItemBarBase : ScrollBarBase
{
	/// <summary>
	/// The bag entry most recently shown; Reset replaces it with the default value.
	/// </summary>
	public InventoryListResponsePacket.Bag ItemInfo
	{
		get
		{
			return this.m_ItemInfo;
		}
		set
		{
			this.m_ItemInfo = value;
		}
	}

	/// <summary>
	/// Prefab path that Create loads.
	/// </summary>
	public static string ResPath
	{
		get
		{
			return "ui/Common/ItemBarBase";
		}
	}

	public UISprite KeySprite
	{
		get
		{
			return this.m_KeySprite;
		}
		set
		{
			this.m_KeySprite = value;
		}
	}

	public ItemInfoWeaponResponsePacket WeaponUniqueInfo
	{
		get
		{
			return this.m_WeaponUniqueInfo;
		}
		set
		{
			this.m_WeaponUniqueInfo = value;
		}
	}

	public UILabel Emark
	{
		get
		{
			return this.m_Emark;
		}
	}

	public ItemInfoClothingResponsePacket ClothUniqueInfo
	{
		get
		{
			return this.m_ClothUniqueInfo;
		}
		set
		{
			this.m_ClothUniqueInfo = value;
		}
	}

	public bool IsNoneBar
	{
		get
		{
			return this.m_isNoneItem;
		}
		set
		{
			this.m_isNoneItem = value;
		}
	}

	/// <summary>
	/// Forwards to the ItemIcon built in Awake, so using this before Awake runs throws a
	/// NullReferenceException.
	/// </summary>
	public UISprite IconSprite
	{
		get
		{
			return this.itemIcon.itemSprite;
		}
		set
		{
			this.itemIcon.itemSprite = value;
		}
	}

	public UISprite IconWaku
	{
		get
		{
			return this.itemIcon.frameSprite;
		}
		set
		{
			this.itemIcon.frameSprite = value;
		}
	}

	public UILabel ItemCountLabel
	{
		get
		{
			return this.m_ItemCount;
		}
		set
		{
			this.m_ItemCount = value;
		}
	}

	public UILabel ParamLabel
	{
		get
		{
			return this.m_ParamLabel;
		}
		set
		{
			this.m_ParamLabel = value;
		}
	}

	public UIGrid RankIconRoot
	{
		get
		{
			return this.m_RankRoot;
		}
		set
		{
			this.m_RankRoot = value;
		}
	}

	public UISprite ElementIcon
	{
		get
		{
			return this.m_ElementIcon;
		}
		set
		{
			this.m_ElementIcon = value;
		}
	}

	public UILabel Rmark
	{
		get
		{
			return this.m_RegisterMark;
		}
	}

	public string ExAttr1 { get; set; }

	public string ExAttr2 { get; set; }

	/// <summary>
	/// Sets up defaults before any Set call. Flags and cached packets are cleared, CommonParts gets
	/// the rank grid and slash label, optional marks are hidden, and the ItemIcon is created. Only
	/// the optional widgets are null-checked; m_ItemIconRoot and CommonParts must be assigned.
	/// </summary>
	protected virtual void Awake()
	{
		this.m_isNoneItem = false;
		this.m_isElemant = false;
		this.m_WeaponUniqueInfo = null;
		this.m_ClothUniqueInfo = null;
		this.CommonParts.GetRankIcon(this.m_RankRoot, this.m_SlashLabel);
		if (this.m_ElementIcon != null)
		{
			this.m_ElementIcon.enabled = false;
		}
		if (this.m_Emark != null)
		{
			this.m_Emark.enabled = false;
		}
		if (this.m_KeySprite != null)
		{
			this.m_KeySprite.enabled = false;
		}
		if (this.m_RegisterMark != null)
		{
			this.m_RegisterMark.enabled = false;
		}
		// Every method that touches itemIcon relies on this having run.
		this.itemIcon = ItemIcon.Create(this.m_ItemIconRoot.transform);
	}

	/// <summary>
	/// Instantiates the prefab at ResPath under the UI root and returns its ItemBarBase component.
	/// </summary>
	public static ItemBarBase Create()
	{
		GameObject gameObject = CommonApiBase.CreateUi(GameConstants.UI_ROOT_PATH, ItemBarBase.ResPath, true);
		return gameObject.GetComponent<ItemBarBase>();
	}

	protected virtual void Start()
	{
		base.GetPanelRange();
	}

	/// <summary>
	/// Runs every frame while the row is a placeholder, so enabling m_collider elsewhere without
	/// NormalMode is undone on the next frame.
	/// </summary>
	protected virtual void Update()
	{
		if (!this.m_isNoneItem)
		{
			return;
		}
		this.m_collider.enabled = false;
	}

	/// <summary>
	/// Restores the param label, rank grid and collider and leaves placeholder state. Element icon
	/// and marks stay hidden until a Set or unique-info call shows them again.
	/// </summary>
	public virtual void NormalMode()
	{
		if (this.m_ParamLabel != null)
		{
			this.m_ParamLabel.enabled = true;
		}
		if (this.m_RankRoot != null)
		{
			this.m_RankRoot.gameObject.SetActive(true);
		}
		this.m_collider.enabled = true;
		this.m_isNoneItem = false;
	}

	/// <summary>
	/// ChangeNormal runs first so a darkened row returns to normal colours before becoming a
	/// placeholder. The name is then set to the ITEM_BAR_NONE table string, which
	/// NoItemModeAndSetText and NotExistItem overwrite.
	/// </summary>
	public virtual void NoItemMode()
	{
		this.ChangeNormal();
		this.m_isNoneItem = true;
		this.itemIcon.NonItemState();
		this.m_NameLabel.text = StringTable.GetStringTable(StringTable.TableData.ITEM_BAR_NONE);
		if (this.m_ParamLabel != null)
		{
			this.m_ParamLabel.enabled = false;
		}
		if (this.m_RankRoot != null)
		{
			this.m_RankRoot.gameObject.SetActive(false);
		}
		this.m_collider.enabled = false;
		if (this.m_ItemCount != null)
		{
			this.m_ItemCount.text = string.Empty;
		}
		if (this.m_Emark != null)
		{
			this.m_Emark.enabled = false;
		}
		if (this.m_KeySprite != null)
		{
			this.m_KeySprite.enabled = false;
		}
		if (this.m_ElementIcon != null)
		{
			this.m_ElementIcon.enabled = false;
		}
		if (this.m_RegisterMark != null)
		{
			this.m_RegisterMark.enabled = false;
		}
	}

	public void NoItemModeAndSetText(string msg)
	{
		this.NoItemMode();
		this.m_NameLabel.text = msg;
	}

	/// <summary>
	/// With true, shows the parameter text and hides rank icons and element icon; with false, does
	/// the reverse. Nothing changes for placeholders or when the parameter text is empty.
	/// m_ParamLabel and m_RankRoot must be assigned here, because unlike elsewhere they are not
	/// null-checked.
	/// </summary>
	public void SwitchStatusDetail(bool isViewStatus)
	{
		if (this.m_isNoneItem || string.IsNullOrEmpty(this.m_ParamLabel.text))
		{
			return;
		}
		this.m_ParamLabel.enabled = isViewStatus;
		// The element icon is only toggled when the last unique-info callback found an element
		// path.
		if (this.m_isElemant)
		{
			this.m_ElementIcon.enabled = !isViewStatus;
		}
		this.m_RankRoot.gameObject.SetActive(!isViewStatus);
	}

	/// <summary>
	/// Swaps the background to the selected sprite and tint; ChangeNormalColor swaps back.
	/// </summary>
	public void ChangeSelectColor()
	{
		this.m_BackSprite.spriteName = this.SELECT_SPRITE;
		this.m_BackSprite.color = this.SELECT_COLOR;
	}

	public void ChangeNormalColor()
	{
		this.m_BackSprite.spriteName = this.NON_SELECT_SPRITE;
		this.m_BackSprite.color = this.NON_SELECT_COLOR;
	}

	/// <summary>
	/// Coroutine that must be started with StartCoroutine. When isGetUniqueInfo is true for a
	/// weapon or most armor, it yields on CommonUtil's unique-info routine, and that callback sets
	/// name, parameter text, cached packet and element icon. Otherwise master-data name and generic
	/// parameter text are used. The count label is written only after any yield returns.
	/// </summary>
	public IEnumerator SetItemInfoByItemNo(InventoryListResponsePacket.Bag item, bool isGetUniqueInfo)
	{
		this.Reset();
		this.m_ItemInfo = item;
		ItemElement ele = GlobalResources.instance.itemData.find(item.itemNo);
		this.itemIcon.SetItemInfo(ele);
		this.CommonParts.SetInfoEx(item);
		// itemKind is stored as a byte, so the enum is cast for the comparison.
		if (ele.itemKind == (byte)ItemElementBase.NewItemKind.WEAPON)
		{
			if (isGetUniqueInfo)
			{
				yield return CommonUtil.GetWeaponUniqueInfo(item, delegate(CommonUtilBase.WeaponUniqueInfos arg1)
				{
					this.m_WeaponUniqueInfo = arg1.wepPacket;
					this.m_NameLabel.text = arg1.name;
					if (this.m_ParamLabel != null)
					{
						this.m_ParamLabel.text = arg1.param;
					}
					if (this.m_ElementIcon != null)
					{
						if (arg1.ElementIconPath != string.Empty)
						{
							this.m_ElementIcon.enabled = true;
							this.m_ElementIcon.spriteName = arg1.ElementIconPath;
							this.m_isElemant = true;
						}
						else
						{
							this.m_ElementIcon.enabled = false;
							this.m_isElemant = false;
						}
					}
				});
			}
			else
			{
				this.m_NameLabel.text = ele.jpName;
				if (this.m_ParamLabel != null)
				{
					// Clearing and then appending leaves only the generic weapon parameter text.
					this.m_ParamLabel.text = string.Empty;
					this.m_ParamLabel.text += CommonUtil.GetWeaponParamText(null, ele, null);
				}
			}
		}
		else if (ele.itemKind == (byte)ItemElementBase.NewItemKind.ARMOR)
		{
			// Armor with sub-kind 4 or 42 always takes the master-data branch, even when unique
			// info is requested.
			if (isGetUniqueInfo && ele.itemsubKind != 4 && ele.itemsubKind != 42)
			{
				yield return CommonUtil.GetClothUniqueInfo(item, delegate(CommonUtilBase.ClothUniqueInfos arg1)
				{
					this.m_ClothUniqueInfo = arg1.clothPacket;
					this.m_NameLabel.text = arg1.name;
					if (this.m_ParamLabel != null)
					{
						this.m_ParamLabel.text = arg1.param;
					}
					if (this.m_ElementIcon != null)
					{
						if (arg1.ElementIconPath != string.Empty)
						{
							this.m_ElementIcon.enabled = true;
							this.m_ElementIcon.spriteName = arg1.ElementIconPath;
							this.m_isElemant = true;
						}
						else
						{
							this.m_ElementIcon.enabled = false;
							this.m_isElemant = false;
						}
					}
				});
			}
			else
			{
				this.m_NameLabel.text = ele.jpName;
				if (this.m_ParamLabel != null)
				{
					this.m_ParamLabel.text = CommonUtil.GetClothParamText(null, ele);
				}
			}
		}
		else if (ele.itemKind == (byte)ItemElementBase.NewItemKind.AVATAR_WEAPON || ele.itemKind == (byte)ItemElementBase.NewItemKind.AVATAR_ARMOR)
		{
			this.m_NameLabel.text = ele.jpName;
			if (this.m_ParamLabel != null)
			{
				this.m_ParamLabel.text = string.Empty;
			}
		}
		else
		{
			this.m_NameLabel.text = ele.jpName;
			if (this.m_ParamLabel != null)
			{
				this.m_ParamLabel.text = string.Empty;
			}
		}
		if (this.m_ItemCount != null)
		{
			this.m_ItemCount.text = item.itemCount.ToString();
		}
		yield break;
	}

	/// <summary>
	/// Synchronous, master-data-only version of SetItemInfoByItemNo; it never fetches unique info
	/// or shows the element icon. m_ItemInfo is assigned again after Reset because Reset sets it
	/// back to default.
	/// </summary>
	public void SetItem(InventoryListResponsePacket.Bag item)
	{
		this.m_ItemInfo = item;
		this.Reset();
		this.m_ItemInfo = item;
		ItemElement ele = GlobalResources.instance.itemData.find(item.itemNo);
		this.itemIcon.SetItemInfo(ele);
		this.CommonParts.SetInfoEx(item);
		if (ele.itemKind == (byte)ItemElementBase.NewItemKind.WEAPON)
		{
			this.m_NameLabel.text = ele.jpName;
			if (this.m_ParamLabel != null)
			{
				this.m_ParamLabel.text = string.Empty;
				this.m_ParamLabel.text += CommonUtil.GetWeaponParamText(null, ele, null);
			}
		}
		else if (ele.itemKind == (byte)ItemElementBase.NewItemKind.ARMOR)
		{
			// Armor names get the NGUI colour tag [00FF00] (green) when fixing_owner_flg is set.
			// Otherwise they get it when a character name is found for released_character_no, or
			// when the item counts as enhanced.
			if (ele.fixing_owner_flg)
			{
				this.m_NameLabel.text = "[00FF00]" + ele.jpName;
			}
			else
			{
				string text = string.Empty;
				if (CommonUtil.GetUnlockEquipLvItemCharaNameFromCharaNo(this.m_ItemInfo.released_character_no) != string.Empty || CommonUtil.GetItemTypeEnhanced(this.m_ItemInfo))
				{
					text = "[00FF00]";
				}
				this.m_NameLabel.text = text + ele.jpName;
			}
			if (this.m_ParamLabel != null)
			{
				// Reset emptied the label, so this append gives just the armor parameter text.
				this.m_ParamLabel.text += CommonUtil.GetClothParamText(null, ele);
			}
		}
		else if (ele.itemKind == (byte)ItemElementBase.NewItemKind.AVATAR_WEAPON || ele.itemKind == (byte)ItemElementBase.NewItemKind.AVATAR_ARMOR)
		{
			this.m_NameLabel.text = ele.jpName;
			if (this.m_ParamLabel != null)
			{
				this.m_ParamLabel.text = string.Empty;
			}
		}
		else
		{
			this.m_NameLabel.text = ele.jpName;
			if (this.m_ParamLabel != null)
			{
				this.m_ParamLabel.text = string.Empty;
			}
		}
		if (this.m_ItemCount != null)
		{
			this.m_ItemCount.text = item.itemCount.ToString();
		}
	}

	public void SetItemIcon(ItemElement itemInfo)
	{
		this.itemIcon.SetItemInfo(itemInfo);
	}

	public void SetItemIconPath(string path)
	{
		this.itemIcon.SetIcon(path);
	}

	/// <summary>
	/// Caches the given weapon packet, then builds name, parameter text, element icon and slot
	/// icons from it through the CommonUtil callback.
	/// </summary>
	public void SetWeaponUniqueInfo(InventoryListResponsePacket.Bag bag, ItemInfoWeaponResponsePacket wepPacket)
	{
		this.m_WeaponUniqueInfo = wepPacket;
		CommonUtil.GetWeaponUniqueInfo(bag, wepPacket, delegate(CommonUtilBase.WeaponUniqueInfos arg1)
		{
			this.m_NameLabel.text = arg1.name;
			if (this.m_ParamLabel != null)
			{
				this.m_ParamLabel.text = arg1.param;
			}
			if (this.m_ElementIcon != null)
			{
				if (arg1.ElementIconPath != string.Empty)
				{
					this.m_ElementIcon.enabled = true;
					this.m_ElementIcon.spriteName = arg1.ElementIconPath;
					this.m_isElemant = true;
				}
				else
				{
					this.m_ElementIcon.enabled = false;
					this.m_isElemant = false;
				}
			}
			this.CommonParts.SetSlotIcon(arg1);
		}, true);
	}

	/// <summary>
	/// Same display result as the packet overload, but calls the NotSever variant and takes the
	/// cached packet from the callback result.
	/// </summary>
	public void SetWeaponUniqueInfo(InventoryListResponsePacket.Bag bag)
	{
		CommonUtil.GetWeaponUniqueInfoNotSever(bag, delegate(CommonUtilBase.WeaponUniqueInfos arg1)
		{
			this.m_WeaponUniqueInfo = arg1.wepPacket;
			this.m_NameLabel.text = arg1.name;
			if (this.m_ParamLabel != null && this.m_ParamLabel != null)
			{
				this.m_ParamLabel.text = arg1.param;
			}
			if (this.m_ElementIcon != null)
			{
				if (arg1.ElementIconPath != string.Empty)
				{
					this.m_ElementIcon.enabled = true;
					this.m_ElementIcon.spriteName = arg1.ElementIconPath;
					this.m_isElemant = true;
				}
				else
				{
					this.m_ElementIcon.enabled = false;
					this.m_isElemant = false;
				}
			}
			this.CommonParts.SetSlotIcon(arg1);
		}, true);
	}

	/// <summary>
	/// Uses only the packet inside the precomputed info; the display text is rebuilt by the packet
	/// overload.
	/// </summary>
	public void SetWeaponUniqueInfo(InventoryListResponsePacket.Bag bag, CommonUtilBase.WeaponUniqueInfos wepUniInfo)
	{
		this.SetWeaponUniqueInfo(bag, wepUniInfo.wepPacket);
	}

	/// <summary>
	/// Armor counterpart of the weapon packet overload: caches the packet and fills name, parameter
	/// text, element icon and slot icons from the callback.
	/// </summary>
	public void SetClothUniqueInfo(InventoryListResponsePacket.Bag bag, ItemInfoClothingResponsePacket clothPacket)
	{
		this.m_ClothUniqueInfo = clothPacket;
		CommonUtil.GetClothUniqueInfo(bag, clothPacket, delegate(CommonUtilBase.ClothUniqueInfos arg1)
		{
			this.m_NameLabel.text = arg1.name;
			if (this.m_ParamLabel != null)
			{
				this.m_ParamLabel.text = arg1.param;
			}
			if (this.m_ElementIcon != null)
			{
				if (arg1.ElementIconPath != string.Empty)
				{
					this.m_ElementIcon.enabled = true;
					this.m_ElementIcon.spriteName = arg1.ElementIconPath;
					this.m_isElemant = true;
				}
				else
				{
					this.m_ElementIcon.enabled = false;
					this.m_isElemant = false;
				}
			}
			this.CommonParts.SetSlotIcon(arg1);
		}, true);
	}

	/// <summary>
	/// Calls the NotSever variant and caches the clothing packet taken from the callback result.
	/// </summary>
	public void SetClothUniqueInfo(InventoryListResponsePacket.Bag bag)
	{
		CommonUtil.GetClothUniqueInfoNotSever(bag, delegate(CommonUtilBase.ClothUniqueInfos arg1)
		{
			this.m_ClothUniqueInfo = arg1.clothPacket;
			this.m_NameLabel.text = arg1.name;
			if (this.m_ParamLabel != null)
			{
				this.m_ParamLabel.text = arg1.param;
			}
			if (this.m_ElementIcon != null)
			{
				if (arg1.ElementIconPath != string.Empty)
				{
					this.m_ElementIcon.enabled = true;
					this.m_ElementIcon.spriteName = arg1.ElementIconPath;
					this.m_isElemant = true;
				}
				else
				{
					this.m_ElementIcon.enabled = false;
					this.m_isElemant = false;
				}
			}
			this.CommonParts.SetSlotIcon(arg1);
		}, true);
	}

	public void SetClothUniqueInfo(InventoryListResponsePacket.Bag bag, CommonUtilBase.ClothUniqueInfos clothInfo)
	{
		this.SetClothUniqueInfo(bag, clothInfo.clothPacket);
	}

	/// <summary>
	/// Clears per-item content: cached packets, texts, ItemInfo, CommonParts, icon state, and the
	/// element, E and R marks. It does not change colours, the collider, KeySprite, m_isNoneItem or
	/// m_isElemant, so a placeholder row stays a placeholder until NormalMode.
	/// </summary>
	public void Reset()
	{
		this.m_WeaponUniqueInfo = null;
		this.m_ClothUniqueInfo = null;
		this.m_NameLabel.text = string.Empty;
		if (this.m_ParamLabel != null)
		{
			this.m_ParamLabel.text = string.Empty;
		}
		if (this.m_ItemCount != null)
		{
			this.m_ItemCount.text = string.Empty;
		}
		this.m_ItemInfo = default(InventoryListResponsePacket.Bag);
		this.CommonParts.Reset();
		this.itemIcon.NormalState();
		if (this.m_ElementIcon != null)
		{
			this.m_ElementIcon.enabled = false;
		}
		if (this.m_Emark != null)
		{
			this.m_Emark.enabled = false;
		}
		if (this.m_RegisterMark != null)
		{
			this.m_RegisterMark.enabled = false;
		}
	}

	/// <summary>
	/// Placeholder that shows a reason instead of an icon. Its name label is re-pivoted to Center
	/// and moved to local (0, 0, -1), and neither NormalMode nor Reset moves it back.
	/// </summary>
	public void NotExistItem(string reason)
	{
		this.NoItemMode();
		this.itemIcon.SetIconEnable(false);
		this.m_NameLabel.text = reason;
		this.m_NameLabel.pivot = UIWidget.Pivot.Center;
		this.m_NameLabel.transform.localPosition = new Vector3(0f, 0f, -1f);
	}

	/// <summary>
	/// Greys out every widget, but the E and R marks get dark red (128, 0, 0) so they remain
	/// distinct. ChangeNormal restores white, and red for those marks.
	/// </summary>
	public virtual void ChangeDark()
	{
		this.m_NameLabel.color = Color.gray;
		if (this.m_ParamLabel != null)
		{
			this.m_ParamLabel.color = Color.gray;
		}
		if (this.m_Emark != null)
		{
			this.m_Emark.color = new Color32(128, 0, 0, byte.MaxValue);
		}
		if (this.m_KeySprite != null)
		{
			this.m_KeySprite.color = Color.gray;
		}
		if (this.m_ElementIcon != null)
		{
			this.m_ElementIcon.color = Color.gray;
		}
		this.CommonParts.ChangeColor(Color.gray);
		this.itemIcon.SetDarkColor();
		if (this.m_ItemCount != null)
		{
			this.m_ItemCount.color = Color.gray;
		}
		if (this.m_RegisterMark != null)
		{
			this.m_RegisterMark.color = new Color32(128, 0, 0, byte.MaxValue);
		}
	}

	public virtual void ChangeNormal()
	{
		this.m_NameLabel.color = Color.white;
		if (this.m_ParamLabel != null)
		{
			this.m_ParamLabel.color = Color.white;
		}
		if (this.m_Emark != null)
		{
			this.m_Emark.color = Color.red;
		}
		if (this.m_KeySprite != null)
		{
			this.m_KeySprite.color = Color.white;
		}
		if (this.m_ElementIcon != null)
		{
			this.m_ElementIcon.color = Color.white;
		}
		this.CommonParts.ChangeColor(Color.white);
		this.itemIcon.SetNormalColor();
		if (this.m_ItemCount != null)
		{
			this.m_ItemCount.color = Color.white;
		}
		if (this.m_RegisterMark != null)
		{
			this.m_RegisterMark.color = Color.red;
		}
	}

	public void SetItemIconEnable(bool isEnable)
	{
		this.itemIcon.SetIconEnable(isEnable);
	}

	public void SetNonAvatarIcon()
	{
		this.itemIcon.SetNonAvatarIcon();
	}

	public const string NO_ITEM_ICON_NAME = "skill";

	public const string NML_ITEM_WAKU = "waku";

	public const string BLUE_ITEM_WAKU = "waku_blue";

	[SerializeField]
	protected UILabel m_ItemCount;

	[SerializeField]
	protected UIGrid m_RankRoot;

	[SerializeField]
	protected UILabel m_ParamLabel;

	[SerializeField]
	protected UILabel m_SlashLabel;

	[SerializeField]
	protected UISprite m_BackSprite;

	[SerializeField]
	protected UILabel m_Emark;

	[SerializeField]
	protected UISprite m_ElementIcon;

	[SerializeField]
	protected UISprite m_KeySprite;

	[SerializeField]
	protected UILabel m_RegisterMark;

	[SerializeField]
	protected GameObject m_ItemIconRoot;

	/// <summary>
	/// Current bag entry; SetItem's armor branch reads released_character_no from it.
	/// </summary>
	protected InventoryListResponsePacket.Bag m_ItemInfo;

	/// <summary>
	/// Placeholder flag read by Update, which holds the collider off, and by SwitchStatusDetail,
	/// which then does nothing.
	/// </summary>
	protected bool m_isNoneItem;

	/// <summary>
	/// Set only by unique-info callbacks when an element icon path is present; SwitchStatusDetail
	/// uses it to decide whether to toggle m_ElementIcon.
	/// </summary>
	protected bool m_isElemant;

	protected ItemInfoWeaponResponsePacket m_WeaponUniqueInfo;

	protected ItemInfoClothingResponsePacket m_ClothUniqueInfo;

	protected string m_ExAttr1;

	protected string m_ExAttr2;

	/// <summary>
	/// Shared rank, extra-info, slot-icon and colour helper; Awake, Reset, the Set methods and the
	/// colour methods call it without a null check.
	/// </summary>
	public ItemBarCommonParts CommonParts;

	/// <summary>
	/// Created in Awake under m_ItemIconRoot; handles icon sprite, frame, placeholder state and
	/// dark/normal tint.
	/// </summary>
	protected ItemIcon itemIcon;
}
