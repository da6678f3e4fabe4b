/*
 * Fills one item row in the UI: name, count, parameter text, rank and slot parts, element icon and
 * an item icon. Awake sets up the rank parts and creates the ItemIcon, so the icon properties and
 * setters need Awake to have run. The SetItemInfo variants, SetShopCoinInfo and SetGachaTicketInfo
 * clear the row with Reset first, then fill it. Weapon and cloth details come back through a
 * callback from CommonUtil, which writes the same fields.
 */
using System.Collections;
using UnityEngine;

public class DispItemBarBase : MonoBehaviour
{
	private const string NML_ITEM_WAKU = "waku";

	private const string BLUE_ITEM_WAKU = "waku_blue";

	private const string FILL_SLOT_ICON = "Jewel_yellow";

	private const string EMPTY_SLOT_ICON = "Jewel_space";

	[SerializeField]
	protected UILabel m_NameLabel;

	[SerializeField]
	private UILabel m_ItemCount;

	[SerializeField]
	private UIGrid m_RankRoot;

	[SerializeField]
	private UILabel m_ParamLabel;

	[SerializeField]
	private UILabel m_SlashLabel;

	[SerializeField]
	private UISprite m_BackSprite;

	[SerializeField]
	private UISprite m_ElementIcon;

	[SerializeField]
	private GameObject m_ItemIconRoot;

	/// <summary>
	/// Created in Awake. IconSprite, IconWaku and every icon setter go through it.
	/// </summary>
	private ItemIcon m_ItemIcon;

	public ItemBarCommonParts CommonParts;

	/// <summary>
	/// Indexed by race number. Index 0 holds an empty name, and ElementIconPath hides the icon on
	/// an empty name.
	/// </summary>
	public static string[] RaceIconPash = new string[]
	{
		string.Empty,
		"tribe_type1",
		"tribe_type2",
		"tribe_type3",
		"tribe_type4",
		"tribe_type5",
		"tribe_type6",
		"tribe_type7",
		"tribe_type8"
	};

	public UILabel NameLabel
	{
		get
		{
			return m_NameLabel;
		}
		set
		{
			m_NameLabel = value;
		}
	}

	public UISprite IconSprite
	{
		get
		{
			return m_ItemIcon.itemSprite;
		}
		set
		{
			m_ItemIcon.itemSprite = value;
		}
	}

	public UISprite IconWaku
	{
		get
		{
			return m_ItemIcon.frameSprite;
		}
		set
		{
			m_ItemIcon.frameSprite = value;
		}
	}

	public UILabel ItemCountLabel
	{
		get
		{
			return m_ItemCount;
		}
		set
		{
			m_ItemCount = value;
		}
	}

	public UILabel ParamLabel
	{
		get
		{
			return m_ParamLabel;
		}
		set
		{
			m_ParamLabel = value;
		}
	}

	public UIGrid RankIconRoot
	{
		get
		{
			return m_RankRoot;
		}
		set
		{
			m_RankRoot = value;
		}
	}

	public UISprite ElementIcon
	{
		get
		{
			return m_ElementIcon;
		}
		set
		{
			m_ElementIcon = value;
		}
	}

	public string ElementIconPath
	{
		get
		{
			return m_ElementIcon.spriteName;
		}
		// An empty name hides the icon. Any other name shows it, so a single assignment both picks
		// and toggles the icon.
		set
		{
			m_ElementIcon.spriteName = value;
			if (value != string.Empty)
			{
				m_ElementIcon.enabled = true;
			}
			else
			{
				m_ElementIcon.enabled = false;
			}
		}
	}

	private void Awake()
	{
		// Runs before ItemIcon.Create, so the rank root and slash label are in place before any
		// setter is called.
		CommonParts.GetRankIcon(m_RankRoot, m_SlashLabel);
		if (m_ElementIcon != null)
		{
			m_ElementIcon.enabled = false;
		}
		m_ItemIcon = ItemIcon.Create(m_ItemIconRoot.transform);
	}

	/// <summary>
	/// Resets the row to a placeholder "none" entry: empty param and count, the no-item name text,
	/// and the skill sprite and frame from item_atlas1.
	/// </summary>
	public void ItemNone()
	{
		m_ParamLabel.text = string.Empty;
		m_NameLabel.text = StringTable.GetStringTable(StringTable.TableData.SkillInfo_ItemNone);
		m_ItemCount.text = string.Empty;
		CommonParts.Reset();
		IconSprite.atlas = AtlasResources.inst.item_atlas1;
		IconWaku.atlas = AtlasResources.inst.item_atlas1;
		IconSprite.spriteName = "skill";
		IconWaku.spriteName = "waku";
		if (m_ElementIcon != null)
		{
			m_ElementIcon.enabled = false;
		}
	}

	/// <summary>
	/// The count is written after the three-argument SetItemInfo runs, because that overload clears
	/// m_ItemCount at its end.
	/// </summary>
	public void SetItemInfo(InventoryListResponsePacket.Bag item)
	{
		ItemElement element = GlobalResources.instance.itemData.find(item.itemNo);
		this.SetItemInfo(element, item, false);
		m_ItemCount.text = item.itemCount.ToString();
	}

	/// <summary>
	/// When item is given, CommonParts is filled from the bag data. Otherwise it is filled from the
	/// static element, and enable_pet_special takes effect only on that path.
	/// </summary>
	public void SetItemInfo(ItemElement ele, InventoryListResponsePacket.Bag? item = null, bool enable_pet_special = false)
	{
		this.Reset();
		m_ItemIcon.SetItemInfo(ele);
		m_NameLabel.text = ele.jpName;
		if (item != null)
		{
			CommonParts.SetInfoEx(item.Value);
		}
		else
		{
			CommonParts.SetInfo(ele, enable_pet_special);
		}
		// Only weapons and non-accessory armor get parameter text. Accessories, avatars and all
		// other items leave the label empty.
		if (ele.isWeapon)
		{
			m_ParamLabel.text = string.Empty;
			m_ParamLabel.text += CommonUtil.GetWeaponParamText(null, ele, null);
		}
		else if (ele.isArmor)
		{
			m_ParamLabel.text = ((!ele.isAccessory) ? CommonUtil.GetClothParamText(null, ele) : string.Empty);
		}
		else if (ele.isAvatar)
		{
			m_ParamLabel.text = string.Empty;
		}
		else
		{
			m_ParamLabel.text = string.Empty;
		}
		m_ItemCount.text = string.Empty;
	}

	/// <summary>
	/// The trailing true and the packet are passed through to CommonUtil. The callback writes the
	/// name, param, element icon and slot icons without calling Reset first.
	/// </summary>
	public virtual void SetWeaponUniInfo(InventoryListResponsePacket.Bag item, ItemInfoWeaponResponsePacket wepPacket)
	{
		CommonUtil.GetWeaponUniqueInfo(item, wepPacket, delegate(CommonUtilBase.WeaponUniqueInfos arg1)
		{
			m_NameLabel.text = arg1.name;
			m_ParamLabel.text = arg1.param;
			if (arg1.ElementIconPath != string.Empty)
			{
				m_ElementIcon.enabled = true;
				m_ElementIcon.spriteName = arg1.ElementIconPath;
			}
			else
			{
				m_ElementIcon.enabled = false;
			}
			CommonParts.SetSlotIcon(arg1);
		}, true);
	}

	/// <summary>
	/// Coroutine form: it yields whatever GetWeaponUniqueInfo returns, and the callback fills the
	/// row in the same way as the packet overload.
	/// </summary>
	public IEnumerator SetWeaponUniInfo(InventoryListResponsePacket.Bag item)
	{
		yield return CommonUtil.GetWeaponUniqueInfo(item, delegate(CommonUtilBase.WeaponUniqueInfos arg1)
		{
			m_NameLabel.text = arg1.name;
			m_ParamLabel.text = arg1.param;
			if (arg1.ElementIconPath != string.Empty)
			{
				m_ElementIcon.enabled = true;
				m_ElementIcon.spriteName = arg1.ElementIconPath;
			}
			else
			{
				m_ElementIcon.enabled = false;
			}
			CommonParts.SetSlotIcon(arg1);
		});
		yield break;
	}

	public virtual void SetClothUniInfo(InventoryListResponsePacket.Bag item, ItemInfoClothingResponsePacket clothPacket)
	{
		CommonUtil.GetClothUniqueInfo(item, clothPacket, delegate(CommonUtilBase.ClothUniqueInfos arg1)
		{
			m_NameLabel.text = arg1.name;
			m_ParamLabel.text = arg1.param;
			if (arg1.ElementIconPath != string.Empty)
			{
				m_ElementIcon.enabled = true;
				m_ElementIcon.spriteName = arg1.ElementIconPath;
			}
			else
			{
				m_ElementIcon.enabled = false;
			}
			CommonParts.SetSlotIcon(arg1);
		}, true);
	}

	/// <summary>
	/// Coroutine form for clothing. It mirrors SetWeaponUniInfo, using the cloth result type.
	/// </summary>
	public IEnumerator SetClothUniInfo(InventoryListResponsePacket.Bag item)
	{
		yield return CommonUtil.GetClothUniqueInfo(item, delegate(CommonUtilBase.ClothUniqueInfos arg1)
		{
			m_NameLabel.text = arg1.name;
			m_ParamLabel.text = arg1.param;
			if (arg1.ElementIconPath != string.Empty)
			{
				m_ElementIcon.enabled = true;
				m_ElementIcon.spriteName = arg1.ElementIconPath;
			}
			else
			{
				m_ElementIcon.enabled = false;
			}
			CommonParts.SetSlotIcon(arg1);
		});
		yield break;
	}

	/// <summary>
	/// A null ele hides the item icon but still sets the name, param, description and element icon
	/// from info.
	/// </summary>
	public void SetItemDescInfo(ItemDescription.ItemDescInfo info, ItemElement ele)
	{
		m_NameLabel.text = info.name;
		if (ele != null && ele.isAccessory)
		{
			// Clearing info.param here also means CommonParts.SetDescription gets the empty param
			// for accessories.
			info.param = string.Empty;
		}
		m_ParamLabel.text = info.param;
		if (ele == null)
		{
			m_ItemIcon.SetIconEnable(false);
		}
		else
		{
			m_ItemIcon.SetIconEnable(true);
			m_ItemIcon.SetItemInfo(ele);
		}
		CommonParts.SetDescription(info);
		if (!string.IsNullOrEmpty(info.attIconName))
		{
			m_ElementIcon.enabled = true;
			m_ElementIcon.spriteName = info.attIconName;
		}
		else
		{
			m_ElementIcon.enabled = false;
		}
	}

	/// <summary>
	/// Clears the text labels, CommonParts and the element icon. The item icon sprite is left as it
	/// was.
	/// </summary>
	private void Reset()
	{
		m_NameLabel.text = string.Empty;
		m_ParamLabel.text = string.Empty;
		m_ItemCount.text = string.Empty;
		CommonParts.Reset();
		if (m_ElementIcon != null)
		{
			m_ElementIcon.enabled = false;
		}
	}

	/// <summary>
	/// Uses the magic stone icon, with num as the count text.
	/// </summary>
	public void SetShopCoinInfo(int num)
	{
		this.Reset();
		m_NameLabel.text = StringTable.GetStringTable(StringTable.TableData.MagicShopCoin);
		m_ItemCount.text = num.ToString();
		m_ItemIcon.SetMagicStone();
	}

	public void SetGachaTicketInfo(int num)
	{
		this.Reset();
		m_NameLabel.text = StringTable.GetStringTable(StringTable.TableData.DrawingGachaTicket);
		m_ItemCount.text = num.ToString();
		m_ItemIcon.SetGachaTicket();
	}

	public void SetItemIcon(ItemElement item)
	{
		m_ItemIcon.SetItemInfo(item);
	}

	public void SetItemIconEnable(bool isEnable)
	{
		m_ItemIcon.SetIconEnable(isEnable);
	}

	public void SetItemIconPath(string path)
	{
		m_ItemIcon.SetIcon(path);
	}
}
