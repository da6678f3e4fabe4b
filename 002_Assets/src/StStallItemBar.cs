/*
 * Shows one inventory item as a row in the street-stall lists. SetItemInfo fills the icon, frame,
 * name and count, and marks the row as equipped or not tradable. For weapons and armor it also
 * starts a coroutine that fetches per-instance details. The coroutine first checks the weapon or
 * clothing dictionary passed to Init; if the item is missing, it sends an item info request, polls
 * each frame until the matching response arrives, then caches it in that dictionary so later
 * lookups skip the request. ChangeNormalBar and NotSell switch the row between its white palette
 * and a greyed palette for equipped items. Init must run before SetItemInfo, because the equip
 * lists and dictionaries come from it.
 */
using System.Collections;
using UnityEngine;

public class StStallItemBar : MonoBehaviour
{
	private const string FILL_SLOT_ICON = "Jewel_yellow";

	private const string EMPTY_SLOT_ICON = "Jewel_space";

	[SerializeField]
	private UISprite m_ElementIcon;

	/// <summary>
	/// Equip mark colour on a greyed row; NORMAL_RED is its colour on a normal row.
	/// </summary>
	private readonly Color32 DARK_RED = new Color32(128, 0, 0, byte.MaxValue);

	private readonly Color32 NORMAL_RED = new Color32(byte.MaxValue, 80, 80, byte.MaxValue);

	/// <summary>
	/// Frame sprite names: WAKU_BLUE for avatar weapons and armor, WAKU_WHITE for every other kind.
	/// </summary>
	private readonly string WAKU_WHITE = "waku";

	private readonly string WAKU_BLUE = "waku_blue";

	[SerializeField]
	private UILabel m_NameInput;

	[SerializeField]
	private UILabel m_CountInput;

	[SerializeField]
	private UILabel m_EffectInputLabel;

	private InventoryListResponsePacket.Bag m_Item;

	private GameObject m_IconImage;

	private GameObject m_Back;

	private GameObject m_EMark;

	/// <summary>
	/// True when the item's unique number appears in the equip list matching its kind; IsEMark
	/// reads it to show the mark and grey the row.
	/// </summary>
	private bool m_isEquip;

	/// <summary>
	/// Set from the item table when isTrade equals 1.
	/// </summary>
	private bool m_isNotAuction;

	/// <summary>
	/// Reset to 0 by Awake and SetItemInfo; only the property setter changes it otherwise.
	/// </summary>
	private int m_BuildCount;

	[SerializeField]
	private UISprite m_IconWaku;

	/// <summary>
	/// Caches received from the caller through Init; fetched responses are added so the next lookup
	/// for the same unique number skips the server.
	/// </summary>
	private CompactDictionary<long, ItemInfoWeaponResponsePacket> m_WeaponDict;

	private CompactDictionary<long, ItemInfoClothingResponsePacket> m_ClothDict;

	/// <summary>
	/// Source of inEquipItemList and avatarItemList, which decide m_isEquip.
	/// </summary>
	private EquipListResponsePacket m_EquipList;

	[SerializeField]
	private UILabel m_SlashLabel;

	[SerializeField]
	private UIGrid m_RankRoot;

	protected ItemBarCommonParts CommonParts;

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

	public bool IsEquip
	{
		get
		{
			return m_isEquip;
		}
		set
		{
			m_isEquip = value;
		}
	}

	public bool IsNotAuction
	{
		get
		{
			return m_isNotAuction;
		}
		set
		{
			m_isNotAuction = value;
		}
	}

	public int BuildCount
	{
		get
		{
			return m_BuildCount;
		}
		set
		{
			m_BuildCount = value;
		}
	}

	public InventoryListResponsePacket.Bag Item
	{
		get
		{
			return m_Item;
		}
		set
		{
			// Setting Item runs the full SetItemInfo refresh rather than just storing the value.
			SetItemInfo(value);
		}
	}

	private void Awake()
	{
		m_Back = base.transform.Find("Back").gameObject;
		m_IconImage = base.transform.Find("Image").gameObject;
		m_EMark = base.transform.Find("EMark").gameObject;
		// The equip mark stays hidden until SetItemInfo finds the item in an equip list.
		CommonUtilBase.SetActiveRecursively(m_EMark, false);
		m_isEquip = false;
		m_BuildCount = 0;
		m_isNotAuction = false;
		// Rank icons are collected once here; SetItemInfo and SetNonName only reset them.
		CommonParts.GetRankIcon(m_RankRoot, m_SlashLabel);
		m_ElementIcon.enabled = false;
	}

	public void Init(CompactDictionary<long, ItemInfoWeaponResponsePacket> weapon, CompactDictionary<long, ItemInfoClothingResponsePacket> cloth, EquipListResponsePacket packet)
	{
		m_WeaponDict = weapon;
		m_ClothDict = cloth;
		m_EquipList = packet;
	}

	public void SetItemInfo(InventoryListResponsePacket.Bag in_Item)
	{
		m_Item = in_Item;
		// A bar can be filled again with another item, so everything tied to the previous one is
		// reset first; ChangeNormalBar undoes any greying left by NotSell.
		m_isEquip = false;
		m_isNotAuction = false;
		CommonUtilBase.SetActiveRecursively(m_EMark, false);
		ChangeNormalBar();
		m_EffectInputLabel.text = string.Empty;
		m_CountInput.text = string.Empty;
		m_BuildCount = 0;
		m_ElementIcon.enabled = false;
		ItemElement itemElement = GlobalResources.instance.itemData.find(m_Item.itemNo);
		UISprite component = m_IconImage.GetComponent<UISprite>();
		// The icon atlas is chosen from the item's icon path, and the frame reuses that same atlas
		// so its sprite name resolves there.
		AtlasResources.inst.SetItemSpriteAtlas(component, itemElement.iconPath);
		m_IconWaku.atlas = component.atlas;
		if (itemElement.itemKind == (byte)ItemElementBase.NewItemKind.AVATAR_ARMOR || itemElement.itemKind == (byte)ItemElementBase.NewItemKind.AVATAR_WEAPON)
		{
			m_IconWaku.spriteName = WAKU_BLUE;
		}
		else
		{
			m_IconWaku.spriteName = WAKU_WHITE;
		}
		m_NameInput.text = itemElement.jpName;
		m_CountInput.text = m_Item.itemCount.ToString();
		CommonParts.Reset();
		// Only weapons and armor load detail text; other kinds show just name and count.
		switch (itemElement.itemKind)
		{
		case (byte)ItemElementBase.NewItemKind.WEAPON:
			StartCoroutine(SetWeaponInfo());
			break;
		case (byte)ItemElementBase.NewItemKind.ARMOR:
			StartCoroutine(SetClothingInfo());
			break;
		}
		if (itemElement.isTrade == 1)
		{
			m_isNotAuction = true;
		}
		else
		{
			m_isNotAuction = false;
		}
		m_isEquip = false;
		// Weapons and armor are checked against the main equip list and return, while avatar kinds
		// are checked against the avatar list; any other kind never counts as equipped.
		if (itemElement.itemKind == (byte)ItemElementBase.NewItemKind.WEAPON || itemElement.itemKind == (byte)ItemElementBase.NewItemKind.ARMOR)
		{
			long[] inEquipItemList = m_EquipList.inEquipItemList;
			foreach (long num in inEquipItemList)
			{
				if (num == m_Item.itemUniqueNo)
				{
					m_isEquip = true;
					// Runs once per matching entry; a repeated entry just repeats the same
					// marking.
					IsEMark();
				}
			}
			return;
		}
		if (itemElement.itemKind != (byte)ItemElementBase.NewItemKind.AVATAR_WEAPON && itemElement.itemKind != (byte)ItemElementBase.NewItemKind.AVATAR_ARMOR)
		{
			return;
		}
		long[] avatarItemList = m_EquipList.avatarItemList;
		foreach (long num2 in avatarItemList)
		{
			if (num2 == m_Item.itemUniqueNo)
			{
				m_isEquip = true;
				IsEMark();
			}
		}
	}

	public InventoryListResponsePacket.Bag GetItem()
	{
		return m_Item;
	}

	private IEnumerator SetWeaponInfo()
	{
		ItemElement ele = GlobalResources.instance.itemData.find(m_Item.itemNo);
		// Unique number 0 means no specific instance, so generic parameters from the item table
		// are appended without any request.
		if (m_Item.itemUniqueNo == 0L)
		{
			m_EffectInputLabel.text += CommonUtil.GetWeaponParamText(null, ele);
			yield break;
		}
		ItemInfoWeaponResponsePacket value = null;
		if (m_WeaponDict.TryGetValue(m_Item.itemUniqueNo, out value))
		{
			SetWeaponUniqueInfo(value);
			yield break;
		}
		value = null;
		// Responses are filtered by packet type and unique number, so replies about other items
		// are ignored.
		NetManager.inst.SendPacket(new ItemInfoRequestPacket(m_Item.itemUniqueNo));
		PacketRecieveHandler eve = delegate(PacketType paketType, ResponsePacket packet)
		{
			if (paketType == PacketType.PACKET_TYPE_ITEMINFO_WEAPON && ((ItemInfoWeaponResponsePacket)packet).inUniqueNo == m_Item.itemUniqueNo)
			{
				value = (ItemInfoWeaponResponsePacket)packet;
			}
		};
		NetManager.inst.packetRecieveEvent += eve;
		// Polls once per frame until the handler stores a matching response.
		while (value == null)
		{
			yield return null;
		}
		// The handler is removed before the result is used, so it stops inspecting further
		// packets.
		NetManager.inst.packetRecieveEvent -= eve;
		SetWeaponUniqueInfo(value);
		ItemInfoWeaponResponsePacket value2 = null;
		// Checked again because another bar using the same dictionary may have cached this item
		// while this one waited, and Add on an existing key would throw.
		if (!m_WeaponDict.TryGetValue(m_Item.itemUniqueNo, out value2))
		{
			m_WeaponDict.Add(m_Item.itemUniqueNo, value);
		}
	}

	private IEnumerator SetClothingInfo()
	{
		ItemElement ele = GlobalResources.instance.itemData.find(m_Item.itemNo);
		if (m_Item.itemUniqueNo == 0L)
		{
			m_EffectInputLabel.text += CommonUtil.GetClothParamText(null, ele);
			yield break;
		}
		ItemInfoClothingResponsePacket value = null;
		if (m_ClothDict.TryGetValue(m_Item.itemUniqueNo, out value))
		{
			SetClothingUniqueInfo(value);
			yield break;
		}
		// Same flow as SetWeaponInfo, using the clothing packet type and the clothing dictionary.
		NetManager.inst.SendPacket(new ItemInfoRequestPacket(m_Item.itemUniqueNo));
		PacketRecieveHandler eve = delegate(PacketType paketType, ResponsePacket packet)
		{
			if (paketType == PacketType.PACKET_TYPE_ITEMINFO_CLOTHING && ((ItemInfoClothingResponsePacket)packet).inUniqueNo == m_Item.itemUniqueNo)
			{
				value = (ItemInfoClothingResponsePacket)packet;
			}
		};
		NetManager.inst.packetRecieveEvent += eve;
		while (value == null)
		{
			yield return null;
		}
		NetManager.inst.packetRecieveEvent -= eve;
		SetClothingUniqueInfo(value);
		ItemInfoClothingResponsePacket value2 = null;
		if (!m_ClothDict.TryGetValue(m_Item.itemUniqueNo, out value2))
		{
			m_ClothDict.Add(m_Item.itemUniqueNo, value);
		}
	}

	public void IsEMark()
	{
		// Equipped items also get the greyed NotSell palette. The else branch hides the mark
		// without restoring colours; SetItemInfo restores them through ChangeNormalBar.
		if (m_isEquip)
		{
			CommonUtilBase.SetActiveRecursively(m_EMark, true);
			NotSell();
		}
		else
		{
			CommonUtilBase.SetActiveRecursively(m_EMark, false);
		}
	}

	private void SellJudge()
	{
		if (m_isNotAuction)
		{
		}
	}

	private void OnEnable()
	{
	}

	public void SetWeaponUniqueInfo(ItemInfoWeaponResponsePacket packet)
	{
		// The callback fills the name, effect text and element icon; an empty ElementIconPath
		// hides the icon.
		CommonUtil.GetWeaponUniqueInfo(m_Item, packet, delegate(CommonUtil.WeaponUniqueInfos arg1)
		{
			m_NameInput.text = arg1.name;
			m_EffectInputLabel.text = arg1.param;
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
		// Rank display is set from the item table entry after the callback request.
		ItemElement info = GlobalResources.instance.itemData.find(m_Item.itemNo);
		CommonParts.SetInfo(info);
	}

	public void SetClothingUniqueInfo(ItemInfoClothingResponsePacket packet)
	{
		CommonUtil.GetClothUniqueInfo(m_Item, packet, delegate(CommonUtil.ClothUniqueInfos arg1)
		{
			m_NameInput.text = arg1.name;
			m_EffectInputLabel.text = arg1.param;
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
		ItemElement info = GlobalResources.instance.itemData.find(m_Item.itemNo);
		CommonParts.SetInfo(info);
	}

	/// <summary>
	/// Turns the bar into an empty placeholder entry. It uses text 132, the "waku" frame and
	/// "skill" icon from item_atlas1, and hides the count. itemNo is set to 0 so the stored item no
	/// longer refers to a real item.
	/// </summary>
	public void SetNonName()
	{
		ChangeNormalBar();
		m_EffectInputLabel.text = string.Empty;
		StreetStallManager inst = StreetStallManager.inst;
		m_NameInput.text = inst.m_TextDict[132];
		m_IconWaku.atlas = AtlasResources.inst.item_atlas1;
		m_IconWaku.spriteName = "waku";
		UISprite component = m_IconImage.GetComponent<UISprite>();
		component.atlas = AtlasResources.inst.item_atlas1;
		component.spriteName = "skill";
		m_isEquip = false;
		m_isNotAuction = false;
		CommonUtilBase.SetActiveRecursively(m_EMark, false);
		// SetItemInfo sets the count text but does not activate this object again.
		CommonUtilBase.SetActiveRecursively(m_CountInput.gameObject, false);
		m_Item.itemNo = 0;
		CommonParts.Reset();
		m_ElementIcon.enabled = false;
	}

	private void NotSell()
	{
		// Greyed palette for items that cannot be put up for sale; the equip mark turns DARK_RED.
		m_Back.GetComponent<UISprite>().color = Color.black;
		m_NameInput.color = Color.gray;
		m_CountInput.color = Color.gray;
		m_EffectInputLabel.color = Color.gray;
		m_IconImage.GetComponent<UISprite>().color = Color.gray;
		m_IconWaku.color = Color.gray;
		m_EMark.GetComponent<UILabel>().color = DARK_RED;
		RankIconsColorChange(Color.gray);
		m_ElementIcon.color = Color.gray;
	}

	private void ChangeNormalBar()
	{
		// Normal palette, the inverse of NotSell.
		m_Back.GetComponent<UISprite>().color = Color.white;
		m_NameInput.color = Color.white;
		m_CountInput.color = Color.white;
		m_EffectInputLabel.color = Color.white;
		m_IconImage.GetComponent<UISprite>().color = Color.white;
		m_IconWaku.color = Color.white;
		m_EMark.GetComponent<UILabel>().color = NORMAL_RED;
		RankIconsColorChange(Color.white);
		m_ElementIcon.color = Color.white;
	}

	private void RankIconsColorChange(Color32 color)
	{
		CommonParts.ChangeColor(color);
	}
}
