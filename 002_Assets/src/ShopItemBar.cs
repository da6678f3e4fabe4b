/*
 * Drives one row of a shop item list, showing an item's name, count, price, effect text, rank and
 * slot icons and element icon. SetItemInfo fills the row from either an inventory stack or the
 * master item table. SetWeaponUniqueInfo and SetClothingUniqueInfo then add per-instance data
 * taken from response packets. Awake must run before any other call, because it caches the labels
 * and creates the item icon. The dark and normal colour schemes are shared by the equip,
 * selectability and isDark paths, so whichever of these is called last decides how the row looks.
 */
using UnityEngine;

public class ShopItemBar : MonoBehaviour
{
	private readonly Color32 NON_SELECT_COLOR = new Color32(255, 255, 255, 255);

	/// <summary>
	/// Semi-transparent green (alpha 80 of 255) that Select(true) puts on the backing frame.
	/// </summary>
	private readonly Color32 SELECT_COLOR = new Color32(84, 255, 0, 80);

	private readonly Color32 DARK_RED = new Color32(128, 0, 0, 255);

	private readonly Color32 NORMAL_RED = new Color32(255, 80, 80, 255);

	/// <summary>
	/// Value 1 is the weapon type that SetWeaponUniqueInfo skips when appending a type name, and
	/// the one SetWeakWeapon looks up.
	/// </summary>
	private const int WEAK_TYPE = 1;

	private const string NON_SELECT_SPRITE = "windowFrameBlack";

	private const string SELECT_SPRITE = "windowFrameWhite";

	private const string FILL_SLOT_ICON = "Jewel_yellow";

	private const string EMPTY_SLOT_ICON = "Jewel_space";

	public GameObject m_NameInput;

	public GameObject m_CountInput;

	public GameObject m_PriceInput;

	[SerializeField]
	private GameObject m_EffectInputLabel;

	public int m_ItemNo;

	public long m_UniqueNo;

	public int m_Count;

	public int m_Price;

	public int m_Payment;

	public int m_ReleaseCharaNo;

	private GameObject m_EMark;

	private bool m_isEquip;

	/// <summary>
	/// Set when an element icon is shown, and cleared only by Awake and Clear, so
	/// SwitchStatusDetail can bring the icon back after hiding it.
	/// </summary>
	private bool m_isElemant;

	private UILabel m_NameLabel;

	private UILabel m_CountLabel;

	private UILabel m_PriceLabel;

	private UILabel m_EffectLabel;

	[SerializeField]
	private UISlicedSprite m_Back;

	[SerializeField]
	private UILabel m_SlashLabel;

	[SerializeField]
	private UIGrid m_RankRoot;

	[SerializeField]
	private UISprite m_ElementIcon;

	[SerializeField]
	private UILabel m_DisableSelectLabel;

	[SerializeField]
	private GameObject m_ItemIconRoot;

	public int m_Type;

	/// <summary>
	/// Null when the row was filled from master data. The two unique-info methods read .Value for
	/// monster_type, which throws on null, so they need a row filled from a stack.
	/// </summary>
	public InventoryListResponsePacket.Bag? m_ItemStack;

	protected ItemBarCommonParts CommonParts;

	public bool m_GuildPointGet;

	private ItemIcon m_ItemIcon;

	/// <summary>
	/// Write-only switch: it recolours the row but leaves m_isEquip and the E mark unchanged.
	/// </summary>
	public bool isDark
	{
		set
		{
			if (value)
			{
				this.ChangeDarkBar();
			}
			else
			{
				this.ChangeNormalBar();
			}
		}
	}

	/// <summary>
	/// Recolours the row but does not show or hide the E mark; IsEquipMark does both.
	/// </summary>
	public bool IsEquip
	{
		get
		{
			return this.m_isEquip;
		}
		set
		{
			this.m_isEquip = value;
			if (!value)
			{
				this.ChangeNormalBar();
			}
			else
			{
				this.ChangeDarkBar();
			}
		}
	}

	public int Price
	{
		get
		{
			return this.m_Price;
		}
	}

	public int Payment
	{
		get
		{
			return this.m_Payment;
		}
	}

	public string EffectText
	{
		get
		{
			if (this.m_EffectLabel == null)
			{
				return string.Empty;
			}
			return this.m_EffectLabel.text;
		}
	}

	public bool GuildPointGet
	{
		set
		{
			this.m_GuildPointGet = value;
		}
	}

	/// <summary>
	/// Needs a child named "EMark" that carries a UILabel, since both colour methods fetch that
	/// label on every call.
	/// </summary>
	private void Awake()
	{
		this.m_EMark = base.transform.Find("EMark").gameObject;
		this.m_EMark.SetActive(false);
		this.m_isEquip = false;
		this.m_isElemant = false;
		this.m_NameLabel = this.m_NameInput.GetComponent<UILabel>();
		this.m_CountLabel = this.m_CountInput.GetComponent<UILabel>();
		this.m_PriceLabel = this.m_PriceInput.GetComponent<UILabel>();
		this.m_EffectLabel = this.m_EffectInputLabel.GetComponent<UILabel>();
		this.CommonParts.GetRankIcon(this.m_RankRoot, this.m_SlashLabel);
		this.m_ElementIcon.enabled = false;
		this.m_ItemIcon = ItemIcon.Create(this.m_ItemIconRoot.transform);
	}

	/// <summary>
	/// Master-data shortcut: no stack, unique number 0, no guild style, release character 0 and
	/// type 0.
	/// </summary>
	public void SetItemInfo(int in_ItemNo, int in_Count)
	{
		this.SetItemInfo(null, in_ItemNo, 0L, in_Count, false, 0f, 0, 0);
	}

	public void SetItemInfo(InventoryListResponsePacket.Bag? in_stack, int in_ItemNo, long in_UniqueNo, int in_Count, bool in_usingGuildStyle, float in_style_effect, int releaseCharaNo, int type)
	{
		this.m_ElementIcon.enabled = false;
		this.m_ItemNo = in_ItemNo;
		this.m_UniqueNo = in_UniqueNo;
		this.m_Count = in_Count;
		this.m_ReleaseCharaNo = releaseCharaNo;
		this.m_Type = type;
		this.m_ItemStack = in_stack;
		// Clears rank and slot visuals left from a previous item before this one is drawn.
		this.CommonParts.Reset();
		ItemElement itemElement;
		if (in_stack == null)
		{
			itemElement = GlobalResources.instance.itemData.find(this.m_ItemNo);
		}
		else
		{
			itemElement = in_stack.Value.itemElement;
		}
		ItemElementFixEquipElement elementFixEquipElement = itemElement.GetElementFixEquipElement();
		if (elementFixEquipElement != null)
		{
			this.m_ElementIcon.spriteName = elementFixEquipElement.GetElementIconPath();
			this.m_isElemant = true;
			this.m_ElementIcon.enabled = true;
		}
		if (itemElement.isEquipUniqueInfo)
		{
			if (in_stack != null)
			{
				this.CommonParts.SetInfoEx(in_stack.Value);
			}
			else
			{
				this.CommonParts.SetInfo(itemElement, itemElement.slot_cap, 0);
			}
		}
		// Kinds other than weapon and armour leave the effect label as it was.
		switch ((ItemElementBase.NewItemKind)itemElement.itemKind)
		{
		case ItemElementBase.NewItemKind.WEAPON:
		{
			string text = string.Empty;
			// Unique number 0 means stats come from master data. For unique items the label is
			// blanked here and SetWeaponUniqueInfo fills it later.
			if (this.m_UniqueNo == 0L)
			{
				text += CommonUtil.GetWeaponParamText(null, itemElement, null);
			}
			this.m_EffectLabel.text = text;
			break;
		}
		case ItemElementBase.NewItemKind.ARMOR:
		{
			string text2 = string.Empty;
			if (this.m_UniqueNo == 0L)
			{
				text2 += CommonUtil.GetClothParamText(null, itemElement);
			}
			this.m_EffectLabel.text = text2;
			break;
		}
		}
		this.m_ItemIcon.SetItemInfo(itemElement);
		// A nonzero count shows the count and prices at the sell price. A zero count hides the
		// count field and uses the buy price.
		if (this.m_Count != 0)
		{
			this.m_CountLabel.text = this.m_Count.ToString();
			this.m_Price = itemElement.sellPrice;
			this.m_Payment = itemElement.paymentValue;
			if (in_usingGuildStyle)
			{
				// Replaces the sell price with the style-adjusted price for a quantity of 1.
				this.m_Price = ShopUtil.CalcUsingStyleSellPrice(in_style_effect, itemElement.sellPrice, 1);
			}
		}
		else
		{
			this.m_CountInput.SetActive(false);
			this.m_Price = itemElement.buyPrice;
			this.m_Payment = itemElement.paymentValue;
		}
		this.m_NameLabel.text = itemElement.jpName;
		// Guild-point shops show the payment value with "GP". Other shops show m_Price with "G",
		// or with "C" on a WvW world, e.g. price 1500 gives the money text of 1500 followed by
		// "G".
		if (this.m_GuildPointGet)
		{
			this.m_PriceLabel.text = CommonUtil.GetTextOfMoneyAmount(this.m_Payment, false) + "GP";
		}
		else
		{
			string text3 = "G";
			if (GameConstants.IsWvWServer(ServerInfo.currentServerInfo.worldNo))
			{
				text3 = "C";
			}
			this.m_PriceLabel.text = CommonUtil.GetTextOfMoneyAmount(this.m_Price, false) + text3;
		}
	}

	/// <summary>
	/// Returns a value snapshot, so later edits to the row do not change it.
	/// </summary>
	public ShopItemBar.SHOP_ITEM GetShopItem()
	{
		return new ShopItemBar.SHOP_ITEM
		{
			m_Count = this.m_Count,
			m_ItemNo = this.m_ItemNo,
			m_UniqueNo = this.m_UniqueNo
		};
	}

	/// <summary>
	/// Turns the row into a white-text placeholder with no item. The effect label is not cleared,
	/// so SwitchStatusDetail can still show the rank root again.
	/// </summary>
	public void SetNone(string text)
	{
		this.ChangeNormalBar();
		this.m_ItemIcon.NonItemState();
		this.m_DisableSelectLabel.text = text;
		this.m_DisableSelectLabel.color = Color.white;
		this.m_DisableSelectLabel.enabled = true;
		this.m_NameInput.GetComponent<UILabel>().text = string.Empty;
		this.m_PriceInput.GetComponent<UILabel>().text = string.Empty;
		this.m_CountInput.GetComponent<UILabel>().text = string.Empty;
		this.m_EMark.gameObject.SetActive(false);
		this.m_RankRoot.gameObject.SetActive(false);
	}

	/// <summary>
	/// Applies m_isEquip to both the E mark and the colours. OnEnable calls it so a re-enabled row
	/// matches its equip state.
	/// </summary>
	public void IsEquipMark()
	{
		if (this.m_isEquip)
		{
			this.m_EMark.SetActive(true);
			this.ChangeDarkBar();
		}
		else
		{
			this.m_EMark.SetActive(false);
			this.ChangeNormalBar();
		}
	}

	private void OnEnable()
	{
		this.IsEquipMark();
	}

	/// <summary>
	/// Call after SetItemInfo; the parameter text is appended to whatever the effect label already
	/// holds.
	/// </summary>
	public void SetWeaponUniqueInfo(ItemElement item_element, ItemInfoWeaponResponsePacket packet)
	{
		this.m_EffectLabel.text += CommonUtil.GetWeaponParamText(packet, null, null);
		if (this.m_Type != 1)
		{
			WeaponTypeElement weaponTypeElement = GlobalResources.instance.wepTypeData.find(this.m_Type);
			this.m_NameLabel.text += weaponTypeElement.name;
		}
		// e.g. name "Sword" with inUpgradeCount 3 becomes "Sword Lv3".
		if (packet.inUpgradeCount != 0)
		{
			UILabel nameLabel = this.m_NameLabel;
			nameLabel.text = nameLabel.text + " Lv" + packet.inUpgradeCount;
		}
		string unlockEquipLvItemCharaNameFromCharaNo = CommonUtil.GetUnlockEquipLvItemCharaNameFromCharaNo(this.m_ReleaseCharaNo);
		// Wraps the name in colour tags: green for unlockable or enhanced items, then back to
		// white.
		if (unlockEquipLvItemCharaNameFromCharaNo != string.Empty || (this.m_ItemStack != null && CommonUtil.GetItemTypeEnhanced(this.m_ItemStack.Value)))
		{
			this.m_NameLabel.text = "[00FF00]" + this.m_NameLabel.text + "[FFFFFF]";
		}
		// A master slot capacity of 0 forces the slot count to 0, whatever the packet says.
		this.CommonParts.SetSlotIcon(packet, this.m_ItemStack.Value.monster_type, (item_element != null && item_element.slot_cap == 0) ? 0 : packet.slot_cap);
		// A fixed element from the item takes priority; otherwise the icon comes from the packet's
		// element number, and an empty name hides the icon.
		string fixElementIconPath = item_element.GetFixElementIconPath();
		if (string.IsNullOrEmpty(fixElementIconPath))
		{
			fixElementIconPath = CommonUtil.GetElementIconName(packet.element_no);
		}
		if (fixElementIconPath != string.Empty)
		{
			this.m_ElementIcon.enabled = true;
			this.m_isElemant = true;
			this.m_ElementIcon.spriteName = fixElementIconPath;
		}
		else
		{
			this.m_ElementIcon.enabled = false;
		}
	}

	/// <summary>
	/// Replaces the effect text with the master item's stats, computed against weapon type 1.
	/// </summary>
	public void SetWeakWeapon()
	{
		this.m_EffectLabel.text = string.Empty;
		WeaponTypeElement weaponTypeElement = GlobalResources.instance.wepTypeData.find(1);
		ItemElement itemElement = GlobalResources.instance.itemData.find(this.m_ItemNo);
		this.m_EffectLabel.text += CommonUtil.GetWeaponParamText(null, itemElement, weaponTypeElement);
	}

	/// <summary>
	/// Accessories get empty effect text, which also makes SwitchStatusDetail do nothing for them.
	/// </summary>
	public void SetArmor()
	{
		this.m_EffectLabel.text = string.Empty;
		ItemElement itemElement = GlobalResources.instance.itemData.find(this.m_ItemNo);
		this.m_EffectLabel.text += ((!itemElement.isAccessory) ? CommonUtil.GetClothParamText(null, itemElement) : string.Empty);
	}

	/// <summary>
	/// Unlike the weapon version, this replaces the effect text instead of appending to it.
	/// Accessories get no text and no Lv suffix.
	/// </summary>
	public void SetClothingUniqueInfo(ItemElement item_element, ItemInfoClothingResponsePacket packet)
	{
		string text = string.Empty;
		text += CommonUtil.GetClothParamText(packet, null);
		if (item_element.itemsubKind != (byte)ItemElementBase.NewItemSubKind.ACCESSORY)
		{
			this.m_EffectLabel.text = text;
			if (packet.inUpgradeCount != 0)
			{
				UILabel nameLabel = this.m_NameLabel;
				nameLabel.text = nameLabel.text + " Lv" + packet.inUpgradeCount;
			}
		}
		else
		{
			this.m_EffectLabel.text = string.Empty;
		}
		string unlockEquipLvItemCharaNameFromCharaNo = CommonUtil.GetUnlockEquipLvItemCharaNameFromCharaNo(this.m_ReleaseCharaNo);
		if (unlockEquipLvItemCharaNameFromCharaNo != string.Empty || (this.m_ItemStack != null && CommonUtil.GetItemTypeEnhanced(this.m_ItemStack.Value)))
		{
			this.m_NameLabel.text = "[00FF00]" + this.m_NameLabel.text + "[FFFFFF]";
		}
		this.CommonParts.SetSlotIcon(packet, this.m_ItemStack.Value.monster_type, (item_element.slot_cap != 0) ? packet.slot_cap : 0);
		string fixElementIconPath = item_element.GetFixElementIconPath();
		if (string.IsNullOrEmpty(fixElementIconPath))
		{
			fixElementIconPath = CommonUtil.GetElementIconName(packet.element_no);
		}
		if (fixElementIconPath != string.Empty)
		{
			this.m_ElementIcon.enabled = true;
			this.m_isElemant = true;
			this.m_ElementIcon.spriteName = fixElementIconPath;
		}
		else
		{
			this.m_ElementIcon.enabled = false;
		}
	}

	/// <summary>
	/// Resets texts and flags but leaves colours, the count field's active state and the rank root
	/// as they were.
	/// </summary>
	public void Clear()
	{
		this.m_ItemIcon.NormalState();
		this.m_NameLabel.text = string.Empty;
		this.m_PriceLabel.text = string.Empty;
		this.m_CountLabel.text = string.Empty;
		this.m_EffectLabel.text = string.Empty;
		this.m_isEquip = false;
		this.m_isElemant = false;
		this.m_ElementIcon.enabled = false;
		this.m_ItemStack = null;
		this.m_DisableSelectLabel.enabled = false;
	}

	public void CountLabelOff()
	{
		this.m_CountLabel.gameObject.SetActive(false);
	}

	/// <summary>
	/// Also restores the E mark to NORMAL_RED and the shared rank/slot parts to white.
	/// </summary>
	private void ChangeNormalBar()
	{
		this.m_Back.color = Color.white;
		this.m_NameLabel.color = Color.white;
		this.m_EMark.GetComponent<UILabel>().color = this.NORMAL_RED;
		this.m_ItemIcon.SetNormalColor();
		this.m_EffectLabel.color = Color.white;
		this.m_CountLabel.color = Color.white;
		this.m_PriceLabel.color = Color.white;
		this.m_ElementIcon.color = Color.white;
		this.CommonParts.ChangeColor(Color.white);
	}

	/// <summary>
	/// Greys every label and the shared parts, and blackens the frame.
	/// </summary>
	private void ChangeDarkBar()
	{
		this.m_Back.color = Color.black;
		this.m_NameLabel.color = Color.gray;
		this.m_EMark.GetComponent<UILabel>().color = this.DARK_RED;
		this.m_ItemIcon.SetDarkColor();
		this.m_EffectLabel.color = Color.gray;
		this.m_CountLabel.color = Color.gray;
		this.m_PriceLabel.color = Color.gray;
		this.m_ElementIcon.color = Color.gray;
		this.CommonParts.ChangeColor(Color.gray);
	}

	public void EnableSelect()
	{
		this.ChangeNormalBar();
		this.m_DisableSelectLabel.enabled = false;
	}

	/// <summary>
	/// Greys the row and shows the reason in cyan. EnableSelect hides the label again.
	/// </summary>
	public void DisableSelect(string reason)
	{
		this.ChangeDarkBar();
		this.m_DisableSelectLabel.enabled = true;
		this.m_DisableSelectLabel.text = reason;
		this.m_DisableSelectLabel.color = Color.cyan;
	}

	/// <summary>
	/// Switches between the stats view and the price, rank and element view. It does nothing when
	/// the effect text is empty, so such rows stay on the price view.
	/// </summary>
	public void SwitchStatusDetail(bool isViewStatus)
	{
		if (string.IsNullOrEmpty(this.m_EffectLabel.text))
		{
			return;
		}
		this.m_EffectLabel.enabled = isViewStatus;
		this.m_PriceLabel.enabled = !isViewStatus;
		this.m_ElementIcon.enabled = (this.m_isElemant && !isViewStatus);
		this.m_RankRoot.gameObject.SetActive(!isViewStatus);
	}

	/// <summary>
	/// Changes only the frame sprite and tint; it reuses the same sprite names as the constants
	/// above.
	/// </summary>
	public void Select(bool _enable)
	{
		if (_enable)
		{
			this.m_Back.spriteName = "windowFrameWhite";
			this.m_Back.color = this.SELECT_COLOR;
		}
		else
		{
			this.m_Back.spriteName = "windowFrameBlack";
			this.m_Back.color = this.NON_SELECT_COLOR;
		}
	}

	/// <summary>
	/// Lightweight identity and quantity of a row's item, produced by GetShopItem.
	/// </summary>
	public struct SHOP_ITEM
	{
		public int m_ItemNo;

		public long m_UniqueNo;

		public int m_Count;
	}
}
