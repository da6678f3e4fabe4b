/*
 * Decodes the server's inventory listing from a BinaryInputStream into an array of Bag structs.
 * Read handles a layout with a fixed block per item (unique number, item number, count), followed
 * by up to seven optional sections. Each section is a short count of entries, each a short index
 * plus values that patch an item already read. ReadV2 handles a versioned, paged layout in which
 * each item carries all its fields inline, and higher versions append more fields. ReadResponse
 * calls Read and records the new array's length as the item count.
 */
using System;

public class InventoryListResponsePacket : ResponsePacket
{
	/// <summary>
	/// Values are cast directly from an int in the stream, so declaration order sets each code:
	/// STATUS_TYPE_MIN_ATK is 0 and MOVE_SPEED is 16. Reordering the members changes how data
	/// decodes.
	/// </summary>
	public enum RandomStatusType
	{
		STATUS_TYPE_MIN_ATK,
		STATUS_TYPE_MAX_ATK,
		STATUS_TYPE_MIN_MATK,
		STATUS_TYPE_MAX_MATK,
		STATUS_TYPE_DEF,
		STATUS_TYPE_MDEF,
		STATUS_TYPE_STR,
		STATUS_TYPE_VIT,
		STATUS_TYPE_INT,
		STATUS_TYPE_MEN,
		STATUS_TYPE_DEX,
		STATUS_TYPE_HP,
		STATUS_TYPE_SP,
		HP_POWER,
		SP_POWER,
		ACTIVE_RATIO,
		MOVE_SPEED
	}
	
	public enum TRADE_STATE
	{
		NONE,
		NOMAL,
		LIMIT,
		FORBIT
	}
	
	// monster_type の値(モンスター渡しでない)
	public enum MonsterFlag
	{
		NO = 0
	}
	
	/// <summary>
	/// One random bonus stat on an item, read as an int type followed by an int value.
	/// </summary>
	public struct AdditionalStatus_New
	{
		public RandomStatusType status_type;
		public int status_value;
	}
	
	/// <summary>
	/// Per-item record. Fields absent from the received layout keep their defaults (0, false,
	/// null); for example, arousal_count stays null unless its section lists the item.
	/// </summary>
	public struct Bag
	{
		public long itemUniqueNo;
		public int itemNo;
		public int itemCount;
		public bool locked;
		public int released_character_no;
		public int uneven_reduce;
		public byte? arousal_count;
		public int monster_type;
		public int type_release_character_no;
		public AdditionalStatus_New[] additional_status_array;
		public int tradeState;
		
		public int index;
		public ItemElement itemElement;
		
		public int upgrade_count;
		public int min_atk;
		public int max_atk;
		public int min_magatk;
		public int max_magatk;
		public int def;
		public int magdef;
		public int adjusted_exp;
		public int exp;
		public int element;
		public byte weapon_type;
		public int slot_cap;
		public int slot_cnt;
		public int[] slot_item_no;
		public bool enable_mail_attach;
		public bool enable_trade;
		public bool enable_syvodex;
		public byte cash_type;
	}
	
	public int inBagFrameCount;
	public int inBagItemCount;
	
	/// <summary>
	/// Starts as an empty array so inBag.Length is usable before any response has been read.
	/// </summary>
	public Bag[] inBag = new Bag[0];
	
	public InventoryListResponsePacket()
	{
	}
	
	public override bool ReadResponse(BinaryInputStream response)
	{
		// Read replaces inBag, so the count is taken from the new array afterwards.
		bool result = Read(out inBagFrameCount, out inBag, response);
		inBagItemCount = inBag.Length;
		return result;
	}
	
	public static bool Read(out int inBagFrameCount, out Bag[] inBag, BinaryInputStream response)
	{
		inBag = null;
		inBagFrameCount = response.ReadInt();
		// A negative count is clamped to 0; for example, -3 gives an empty array and the loop is
		// skipped.
		int inBagItemCount = Math.Max(0, response.ReadInt());
		inBag = new Bag[inBagItemCount];
		for (int i = 0; i < inBagItemCount; i++)
		{
			inBag[i].itemUniqueNo = response.ReadLongLong();
			inBag[i].itemNo = response.ReadInt();
			inBag[i].itemCount = response.ReadInt();
		}
		
		// Each optional section is read only if bytes remain, and the sections come in a fixed
		// order. A stream that ends after the lock section therefore leaves all later fields at
		// their defaults.
		if (!response.EndOfStream())
		{
			int count = response.ReadShortAsInt();
			for (int i = 0; i < count; i++)
			{
				// Indices are positions in inBag; an index outside 0..Length-1 throws
				// IndexOutOfRangeException.
				int index = response.ReadShortAsInt();
				inBag[index].locked = true;
			}
		}
		if (!response.EndOfStream())
		{
			int count = response.ReadShortAsInt();
			for (int i = 0; i < count; i++)
			{
				int index = response.ReadShortAsInt();
				inBag[index].released_character_no = response.ReadInt();
			}
		}
		if (!response.EndOfStream())
		{
			int count = response.ReadShortAsInt();
			for (int i = 0; i < count; i++)
			{
				int index = response.ReadShortAsInt();
				inBag[index].uneven_reduce = response.ReadByte();
			}
		}

		if (!response.EndOfStream())
		{
			int count = response.ReadShortAsInt();
			for (int i = 0; i < count; i++)
			{
				int index = response.ReadShortAsInt();
				inBag[index].arousal_count = response.ReadByte();
			}
		}
		if (!response.EndOfStream())
		{
			int count = response.ReadShortAsInt();
			for (int i = 0; i < count; i++)
			{
				int index = response.ReadShortAsInt();
				inBag[index].monster_type = response.ReadInt();
				inBag[index].type_release_character_no = response.ReadInt();
			}
		}
		if (!response.EndOfStream())
		{
			int count = response.ReadShortAsInt();
			for (int i = 0; i < count; i++)
			{
				int index = response.ReadShortAsInt();
				// Each listed item gets a fresh array sized by its own short count; items that are
				// not listed keep a null array.
				int statusCount = response.ReadShortAsInt();
				inBag[index].additional_status_array = new AdditionalStatus_New[statusCount];
				for (int j = 0; j < statusCount; j++)
				{
					inBag[index].additional_status_array[j].status_type = (RandomStatusType)response.ReadInt();
					inBag[index].additional_status_array[j].status_value = response.ReadInt();
				}
			}
		}
		if (!response.EndOfStream())
		{
			int count = response.ReadShortAsInt();
			for (int i = 0; i < count; i++)
			{
				int index = response.ReadShortAsInt();
				inBag[index].tradeState = response.ReadInt();
			}
		}
		return true;
	}
	
	/// <summary>
	/// Reads one page of a split listing and returns its page index and page total. Every item's
	/// fields arrive inline in one record, so no index patching is needed.
	/// </summary>
	public static bool ReadV2(out int inBagFrameCount, out Bag[] inBag, out int inMaxSplit, out int splitIdx, BinaryInputStream response)
	{
		inBag = null;
		
		// The layout version gates the trailing blocks below: 3 adds stats and slots, 4 adds the
		// mail and trade flags, 5 adds enable_syvodex and cash_type.
		int version = response.ReadShortAsInt();
		inBagFrameCount = response.ReadInt();
		int inBagItemCount = Math.Max(0, response.ReadInt());
		splitIdx = Math.Max(0, response.ReadInt());
		inMaxSplit = Math.Max(0, response.ReadInt());
		// This page's item count, not the total read just above, sizes the array.
		int inBagNum = Math.Max(0, response.ReadInt());
		inBag = new Bag[inBagNum];
		for (int i = 0; i < inBagNum; i++)
		{
			inBag[i].itemUniqueNo = response.ReadLongLong();
			inBag[i].itemNo = response.ReadInt();
			inBag[i].itemCount = response.ReadInt();
			// Lock state arrives as a short, and only the value 1 means locked.
			inBag[i].locked = response.ReadShortAsInt() == 1;
			inBag[i].released_character_no = response.ReadInt();
			inBag[i].uneven_reduce = response.ReadByte();
			inBag[i].arousal_count = response.ReadByte();
			inBag[i].monster_type = response.ReadInt();
			inBag[i].type_release_character_no = response.ReadInt();
			int statusCount = response.ReadShortAsInt();
			inBag[i].additional_status_array = new AdditionalStatus_New[statusCount];
			for (int j = 0; j < statusCount; j++)
			{
				inBag[i].additional_status_array[j].status_type = (RandomStatusType)response.ReadInt();
				inBag[i].additional_status_array[j].status_value = response.ReadInt();
			}
			inBag[i].tradeState = response.ReadInt();
			
			if (version >= 3)
			{
				inBag[i].upgrade_count = response.ReadInt();
				inBag[i].min_atk = response.ReadInt();
				inBag[i].max_atk = response.ReadInt();
				inBag[i].min_magatk = response.ReadInt();
				inBag[i].max_magatk = response.ReadInt();
				inBag[i].def = response.ReadInt();
				inBag[i].magdef = response.ReadInt();
				inBag[i].adjusted_exp = response.ReadInt();
				inBag[i].element = response.ReadInt();
				inBag[i].weapon_type = response.ReadByte();
				inBag[i].exp = response.ReadInt();
				inBag[i].slot_cap = response.ReadInt();
				inBag[i].slot_cnt = response.ReadInt();
				// The array holds one int per slot_cap, regardless of slot_cnt; for example,
				// slot_cap 3 reads three ints.
				inBag[i].slot_item_no = new int[inBag[i].slot_cap];
				for (int slot = 0; slot < inBag[i].slot_cap; slot++)
				{
					inBag[i].slot_item_no[slot] = response.ReadInt();
				}
			}

			if (version >= 4)
			{
				inBag[i].enable_mail_attach = response.ReadBool();
				inBag[i].enable_trade = response.ReadBool();
			}
			if (version >= 5)
			{
				inBag[i].enable_syvodex = response.ReadBool();
				inBag[i].cash_type = response.ReadByte();
			}
		}

		return true;
	}
}
