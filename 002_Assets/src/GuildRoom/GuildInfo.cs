/*
 * Plain data holders for guild room state: guild GP, facilities, rental slots, materials with bag
 * and warehouse counts, furniture with attached accessories, and production status. Facility and
 * Furniture look up their table rows in GlobalResources by id on every read, without caching.
 */
namespace GuildRoom
{
	public class GuildInfo 
	{
		public long gp;
	}

	public class Facility
	{
		public int id;
		public int exp;

		public GuildRoomFacilityElement facility_element
		{
			get
			{
				// The lookup runs each time the property is read.
				return GlobalResources.instance.guildRoomFacilityData.Find(id);
			}
		}
	}

	/**
	 * 施設関連情報クラス
	 */
	public class FacilityRentalInfo
	{
		public Facility facility;
		public int frame_index;
		public System.TimeSpan rest_time;
		public bool is_open;

		public bool is_permanent_open
		{
			get
			{
				// facility must be set before this is read.
				GuildRoomFacilityElement facility_element = facility.facility_element;
				if(facility_element != null)
				{
					return facility_element.is_permanent_open;
				}
				else
				{
					return false;
				}
			}
		}

		public bool is_rest_time_more_one_day
		{
			get
			{
				// Whole days are truncated. For example, 23 hours 59 minutes gives 0, which is
				// false, and 1.5 days gives 1, which is true.
				return ((int)rest_time.TotalDays) >= 1;
			}
		}

		public bool is_empty
		{
			get
			{
				// A slot counts as empty once its time has run out, or when its facility id is 0,
				// whatever the time.
				return rest_time.TotalSeconds <= 0 || facility.id == 0;
			}
		}
	}

	/**
	 * 素材関連情報クラス
	 */
	public class MaterialInfo 
	{
		public int stone_amount;			// 石材の所持数
		public int wood_amount;				// 木材の所持数
		public Key[] bag_items;				// 所持品の個数情報
		public Key[] warehouse_items;		// 倉庫内の個数情報

		public int GetItemAmountInBag(int item_id)
		{
			return GetItemAmount(bag_items, item_id);
		}

		public int GetItemAmountInWarehouse(int item_id)
		{
			return GetItemAmount(warehouse_items, item_id);
		}

		public int GetItemAmountAll(int item_id)
		{
			// Sums the bag and warehouse counts. Both arrays must be assigned, because the lookup
			// reads them directly.
			return GetItemAmountInBag(item_id) + GetItemAmountInWarehouse(item_id);
		}

		private int GetItemAmount(Key[] keys, int item_id)
		{
			int amount = 0;
			// Only the first entry with a matching id counts. A missing id gives 0.
			int key_index = System.Array.FindIndex(keys, (key)=>{
				return key.item_id == item_id;
			});
			if(key_index >= 0)
			{
				amount = keys[key_index].amount;
			}
			return amount;
		}
	}

	public class Key
	{
		public int item_id;
		public int amount;
	}

	public class Furniture
	{
		public int id;
		public long uid;
		/// <summary>
		/// Starts as an empty list, so a new instance reports zero accessories.
		/// </summary>
		public System.Collections.Generic.List<Accessory> accessorys = new System.Collections.Generic.List<Accessory>();

		public FurnitureElement furniture_element
		{
			get
			{
				return GlobalResources.instance.furnitureData.Find(id);
			}
		}

		public ItemElement item_element
		{
			get
			{
				// Uses the same id as the furniture table, here for the item table.
				return GlobalResources.instance.itemData.find(id);
			}
		}

		public int GetAccessoryCount()
		{
			return accessorys.Count;
		}
	}

	public class Accessory
	{
		public Furniture furniture;
		public int placement_no;
		public long parent_uid;
		public int angle;
	}

	/**
	 * 生産施設の状態を簡易的に表すクラス
	 */
	public class ProductionSituation
	{
		public int frame_index;				// 生産施設のフレームのインデックス番号
		public int recipe_id;				// 生産中に消費しているレシピのID
		public System.DateTime finish_time;	// 生産終了時刻
		public bool is_open;				// 施設が使用可能かどうかのフラグ
	}
}
