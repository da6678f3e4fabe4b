/*
 * A selectable equipment bar that fills its inner item bar whenever metadata is assigned. The
 * metadata holds the bag entry and optional weapon or clothing details, and the upgrade count
 * decides whether the item is shown or a no-item message appears.
 */
using UnityEngine;

public class EquipEvolutionEquipSelectBar : HighlightBarBase
{
	public class BarMetaData
	{
		public InventoryListResponsePacket.Bag item_info;

		public ItemInfoWeaponResponsePacket weapon_info;

		public ItemInfoClothingResponsePacket clothing_info;

		public bool is_equipped;

		public bool is_InCase;

		/// <summary>
		/// Takes the upgrade count from the weapon info first, then from the clothing info, and
		/// gives 0 when neither is set.
		/// </summary>
		public int item_level
		{
			get
			{
				if (weapon_info != null)
				{
					return weapon_info.inUpgradeCount;
				}
				if (clothing_info != null)
				{
					return clothing_info.inUpgradeCount;
				}
				return 0;
			}
		}
	}

	[SerializeField]
	private ItemBarBase m_item_bar;

	private BarMetaData m_meta_data;

	public override object MetaData
	{
		get
		{
			return m_meta_data;
		}
		set
		{
			m_meta_data = (BarMetaData)value;
			// With level 0, which includes having no weapon or clothing info, the bar shows the
			// no-item text instead.
			if (m_meta_data.item_level > 0)
			{
				m_item_bar.SetItem(m_meta_data.item_info);
				if (m_meta_data.weapon_info != null)
				{
					m_item_bar.SetWeaponUniqueInfo(m_meta_data.item_info, m_meta_data.weapon_info);
				}
				if (m_meta_data.clothing_info != null)
				{
					m_item_bar.SetClothUniqueInfo(m_meta_data.item_info, m_meta_data.clothing_info);
				}
				m_item_bar.KeySprite.enabled = m_meta_data.item_info.locked;
				m_item_bar.Emark.enabled = m_meta_data.is_equipped;
				if (m_meta_data.item_info.locked)
				{
					m_item_bar.ChangeDark();
				}
				if (m_meta_data.is_InCase)
				{
					m_item_bar.SetItemIconPath("crysta");
				}
			}
			else
			{
				m_item_bar.NoItemModeAndSetText(StringTable.GetStringTable(StringTable.TableData.MES_INFO_NO_ITEM));
			}
		}
	}
}
