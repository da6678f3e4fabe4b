/*
 * Holds the data needed to deliver one quest target item when copies of it sit in several bag and
 * garage slots. The constructor takes the target, its item definition and the matching bag and
 * garage entries, and read-only properties expose them. Further properties take the name, icon and
 * equipment kind flags from the item definition. The nested BagUniqueInfo pairs one slot entry
 * with its weapon or cloth details and a back reference to the owning info. The constructor leaves
 * the list of BagUniqueInfo null, so it is filled later through the BagUniqueInfoList setter.
 */
using System.Collections.Generic;

namespace QuestUtilInfo
{
	/// <summary>
	/// 納品クエスト情報
	/// マルチスロット用
	/// </summary>
	public class FinishItemMultiSlotInfo
	{
		private QuestTargetInfo m_target = null;
		private ItemElement m_itemElement = null;
		private List<InventoryListResponsePacket.Bag> m_bag_items = null;		//同じアイテムをバッグの複数枠から検索
		private List<InventoryListResponsePacket.Bag> m_garage_items = null;	//同じアイテムをガレージの複数枠から検索
		private List<BagUniqueInfo> m_bagUniqueInfo = null;		//bag情報(アイテム固有情報込み)
		
		/// <summary>
		/// コンストラクタ
		/// </summary>
		/// <param name="_target">納品クエスト指定アイテム</param>
		/// <param name="_itemElement">指定アイテムの情報</param>
		/// <param name="_bag_items">バッグにある指定アイテム情報リスト</param>
		/// <param name="_garage_items">ガレージにある指定アイテム情報リスト</param>
		public FinishItemMultiSlotInfo(QuestTargetInfo _target, ItemElement _itemElement, List<InventoryListResponsePacket.Bag> _bag_items, List<InventoryListResponsePacket.Bag> _garage_items)
		{
			m_target = _target;
			m_itemElement = _itemElement;
			m_bag_items = _bag_items;
			m_garage_items = _garage_items;
		}

		/// <summary>
		/// アイテム情報
		/// </summary>
		public ItemElement ItemElement
		{
			get { return m_itemElement;}
		}
		
		/// <summary>
		/// バッグアイテム情報
		/// </summary>
		public List<InventoryListResponsePacket.Bag> BagItems
		{
			get { return m_bag_items;}
		}
		
		/// <summary>
		/// ガレージアイテム情報
		/// </summary>
		public List<InventoryListResponsePacket.Bag> GarageItems
		{
			get { return m_garage_items;}
		}
		
		/// <summary>
		/// Bagの情報(アイテム固有情報込み)
		/// </summary>
		public List<BagUniqueInfo> BagUniqueInfoList
		{
			get { return m_bagUniqueInfo;}
			set { m_bagUniqueInfo = value;}
		}

		public string ItemName
		{
			// These getters read straight from the item definition, so they throw if the
			// constructor received a null ItemElement.
			get{ return m_itemElement.jpName; }
		}
		
		public string IconPath
		{
			get{ return m_itemElement.iconPath; }
		}
		
		public byte ItemKind
		{
			get{ return m_itemElement.itemKind; }
		}
		
		public bool isWeapon
		{
			get{ return m_itemElement.isWeapon; }
		}
		
		public bool isArmor
		{
			get{ return m_itemElement.isArmor; }
		}
		
		public bool isAvatar
		{
			// An item counts as avatar when it is either an avatar weapon or avatar armor.
			get{ return m_itemElement.isAvatarWeapon || m_itemElement.isAvatarArmor; }
		}
		
		public bool isEquip
		{
			// Combines the three flags above, so an avatar armor piece counts as equipment even
			// when isArmor is false.
			get{ return isWeapon || isArmor || isAvatar; }
		}

		public override string ToString()
		{
			// Builds one line for the target, then one line per slot tagged (I) for bag or (G) for
			// garage. For example, two bag slots and one garage slot give four lines. Both lists
			// must be non-null, or the foreach throws.
			string _str = string.Empty;
			
			_str += m_target.ToString() + "\n";
			
			foreach(InventoryListResponsePacket.Bag _item in m_bag_items)
			{
				_str += " uid(I):" + _item.itemUniqueNo + "\n";
			}
			
			foreach(InventoryListResponsePacket.Bag _item in m_garage_items)
			{
				_str += " uid(G):" + _item.itemUniqueNo + "\n";
			}
			
			return _str;
		}
		
		
		
		/// <summary>
		/// Bagから抽出した情報(アイテム固有情報込み)
		/// </summary>
		public class BagUniqueInfo
		{
			public FinishItemMultiSlotInfo BaseInfo;
			public InventoryListResponsePacket.Bag BagItem;
			public ItemInfo BagItemInfo;
			/// <summary>
			/// Records which of the two source lists BagItem came from.
			/// </summary>
			public bool isGarage;
			public CommonUtilBase.WeaponUniqueInfos weaponUniqueInfo;
			public CommonUtilBase.ClothUniqueInfos clothUniqueInfo;
			public ItemDescription.ItemDescInfo descInfo;
			
			public BagUniqueInfo(FinishItemMultiSlotInfo _baseInfo, InventoryListResponsePacket.Bag _bagItem, ItemInfo _bagItemInfo, bool _isGarage, CommonUtilBase.WeaponUniqueInfos _weaponUniqueInfo, CommonUtilBase.ClothUniqueInfos _clothUniqueInfo, ItemDescription.ItemDescInfo _descInfo)
			{
				BaseInfo = _baseInfo;
				BagItem = _bagItem;
				BagItemInfo = _bagItemInfo;
				isGarage = _isGarage;
				weaponUniqueInfo = _weaponUniqueInfo;
				clothUniqueInfo = _clothUniqueInfo;
				descInfo = _descInfo;
			}
			
			/// <summary>
			/// UniqueID, Locked and ItemCount read directly from BagItem, so they need a non-null
			/// slot entry.
			/// </summary>
			public long UniqueID
			{
				get{ return BagItem.itemUniqueNo; }
			}
			public bool Locked
			{
				get{ return BagItem.locked; }
			}
			public int ItemCount
			{
				get{ return BagItem.itemCount; }
			}
			public string ElementIconPath
			{
				get
				{
					// Weapon details win when both packets are present. The result is an empty
					// string when neither is present.
					if(weaponUniqueInfo.wepPacket != null)
					{
						return weaponUniqueInfo.ElementIconPath;
					}
					else if(clothUniqueInfo.clothPacket != null)
					{
						return clothUniqueInfo.ElementIconPath;
					}
					
					return string.Empty;
				}
			}
			public int[] SlotItemNo
			{
				get
				{
					// Uses the same order as SlotCap and SlotCnt: the weapon packet first, then
					// the cloth packet. Returns null when there is no item info or neither packet
					// exists.
					if(BagItemInfo != null)
					{
						if(BagItemInfo.weoinResPacket != null)
						{
							return BagItemInfo.weoinResPacket.slot_item_no;
						}
						else if(BagItemInfo.clothResPacket != null)
						{
							return BagItemInfo.clothResPacket.slot_item_no;
						}
					}
					
					return null;
				}
			}
			public int SlotCap
			{
				get
				{
					// Falls back to 0 when there is no weapon or cloth packet, so callers see no
					// slots rather than an error.
					if(BagItemInfo != null)
					{
						if(BagItemInfo.weoinResPacket != null)
						{
							return BagItemInfo.weoinResPacket.slot_cap;
						}
						else if(BagItemInfo.clothResPacket != null)
						{
							return BagItemInfo.clothResPacket.slot_cap;
						}
					}
					
					return 0;
				}
			}
			public int SlotCnt
			{
				get
				{
					// A count of 0 here also means the entry has neither packet, not only that no
					// slot is filled.
					if(BagItemInfo != null)
					{
						if(BagItemInfo.weoinResPacket != null)
						{
							return BagItemInfo.weoinResPacket.slot_cnt;
						}
						else if(BagItemInfo.clothResPacket != null)
						{
							return BagItemInfo.clothResPacket.slot_cnt;
						}
					}
					
					return 0;
				}
			}
		}
	}
}
