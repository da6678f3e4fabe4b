/*
 * Draws one row of the shop box list: item icon, name, count, effect, rank and element icon, or an
 * empty slot. Assigning ShopItemInfo fills the row, falling back to SetOffMode when the entry is
 * unusable, and ChangeColor switches between the selected and normal frame.
 */
using UnityEngine;

public class ShopBoxItemBar : MonoBehaviour
{
	[SerializeField]
	private UILabel m_ItemNameLabel;

	[SerializeField]
	private UILabel m_ItemNumLabel;

	[SerializeField]
	private UILabel m_ItemEffectLabel;

	[SerializeField]
	private UISprite m_Background;

	[SerializeField]
	private UIGrid m_RankRoot;

	[SerializeField]
	private UISprite m_ElementIcon;

	[SerializeField]
	private Transform m_ItemIconRoot;

	private ShopBoxWindow.ShopBoxItemInfo m_ShopItemInfo;

	private int m_ItemRank;

	private bool m_IsOffMode;

	protected ItemBarCommonParts CommonParts;

	private ItemIcon m_itemIcon;

	public UILabel ItemNameLabel
	{
		get
		{
			return m_ItemNameLabel;
		}
	}

	public ShopBoxWindow.ShopBoxItemInfo ShopItemInfo
	{
		get
		{
			return m_ShopItemInfo;
		}
		set
		{
			m_ShopItemInfo = value;
			// An entry with no element, no count or no mail id is shown as an empty slot, and
			// IsOffMode then reports true.
			if (m_ShopItemInfo.element == null || m_ShopItemInfo.item_count <= 0 || m_ShopItemInfo.mail_id <= 0)
			{
				SetOffMode();
				return;
			}
			m_IsOffMode = false;
			m_ItemNumLabel.enabled = true;
			m_ItemEffectLabel.enabled = true;
			// The element icon starts hidden and is shown only for weapons and armor that have a
			// fixed element icon path.
			m_ElementIcon.enabled = false;
			ItemElement element = m_ShopItemInfo.element;
			ItemElementBase.NewItemKind itemKind = (ItemElementBase.NewItemKind)element.itemKind;
			m_itemIcon.SetItemInfo(element);
			m_ItemNameLabel.text = element.jpName;
			m_ItemNumLabel.text = m_ShopItemInfo.item_count.ToString();
			m_ItemEffectLabel.text = ItemBagUIManager.ItemEffectGet(element);
			m_RankRoot.gameObject.SetActive(true);
			CommonParts.SetInfo(element);
			if (element.itemKind == (byte)ItemElementBase.NewItemKind.WEAPON || (element.itemKind == (byte)ItemElementBase.NewItemKind.ARMOR && element.itemsubKind != 4 && element.itemsubKind != 42))
			{
				CommonParts.SetSlotIcon(element.slot_cap);
				string fixElementIconPath = element.GetFixElementIconPath();
				if (!string.IsNullOrEmpty(fixElementIconPath))
				{
					m_ElementIcon.enabled = true;
					m_ElementIcon.spriteName = fixElementIconPath;
				}
			}
			// Pets replace the item icon with the pet's own icon when its data is found.
			if (element.isPet)
			{
				PetsElement petsElement = GlobalResources.instance.petsData.find(element.generalValue1);
				if (petsElement != null)
				{
					m_itemIcon.SetPetIcon(petsElement);
				}
			}
		}
	}

	public bool IsOffMode
	{
		get
		{
			return m_IsOffMode;
		}
	}

	private void Awake()
	{
		CommonParts.GetRankIcon(m_RankRoot);
		m_itemIcon = ItemIcon.Create(m_ItemIconRoot);
	}

	public void ChangeColor(bool isSelect)
	{
		if (isSelect)
		{
			m_Background.spriteName = "windowFrameWhite";
			// Selected rows use a white frame tinted green at about 31% opacity (alpha 80 of 255);
			// normal rows use the black frame with no tint.
			m_Background.color = new Color32(84, byte.MaxValue, 0, 80);
		}
		else
		{
			m_Background.spriteName = "windowFrameBlack";
			m_Background.color = new Color32(byte.MaxValue, byte.MaxValue, byte.MaxValue, byte.MaxValue);
		}
	}

	/// <summary>
	/// Clears the name to the EMPTY string-table text, hides count, effect, element icon and rank,
	/// and resets the frame colour.
	/// </summary>
	public void SetOffMode()
	{
		ChangeColor(false);
		m_ItemNameLabel.text = StringTable.GetStringTable(StringTable.TableData.EMPTY);
		m_itemIcon.SetNonItemIcon();
		m_ItemNumLabel.enabled = false;
		m_ItemEffectLabel.enabled = false;
		m_ElementIcon.enabled = false;
		m_RankRoot.gameObject.SetActive(false);
		m_IsOffMode = true;
	}
}
