/*
 * Parses a full inventory listing from a binary stream: a frame count, then a fixed record per
 * item, then the inventory type, owner and weight limit, and after that optional extension
 * sections that each patch chosen items by array index. Each extension section is read only while
 * bytes remain, so a shorter payload leaves the later fields at their defaults. find_by_uid then
 * searches the parsed array.
 */
using System;

public class InventoryFullListResponsePacket : ResponsePacket
{
	public int inBagFrameCount;
	public FullItemInfo[] inBag = new FullItemInfo[0];
	public InventoryType type;
	public int owner_no;
	public int weight_limit;

	public InventoryFullListResponsePacket()
	{
	}

	public override bool ReadResponse(BinaryInputStream response)
	{
		inBagFrameCount = response.ReadShortAsInt();
		// The item count sets the array length, and every index-keyed section below must use
		// indices under this count or the array access throws.
		inBag = new FullItemInfo[response.ReadShortAsInt()];
		for (int i = 0; i < inBag.Length; i++)
		{
			inBag[i].item_uid = response.ReadLongLong();
			inBag[i].item_no = response.ReadInt();
			inBag[i].item_amount = response.ReadShort();
			inBag[i].build_lv = response.ReadByte();
			// Fields not carried in the fixed record are reset here, so an item left out of the
			// released-character section keeps 0.
			inBag[i].build_exp = 0;
			inBag[i].locked = response.ReadBool();
			inBag[i].uneven_reduce = response.ReadByte();
			inBag[i].released_character_no = 0;
		}
		type = (InventoryType)response.ReadByte();
		owner_no = response.ReadInt();
		weight_limit = response.ReadInt();
		// The element and slot sections share one end-of-stream check, so both are read or neither
		// is; each slot entry reads as many ints as its slot_amount, for example 3 slots read 3
		// ints.
		if (!response.EndOfStream())
		{
			int count = response.ReadShortAsInt();
			for (int i = 0; i < count; i++)
			{
				int index = response.ReadShortAsInt();
				inBag[index].element_item_no = response.ReadInt();
			}
			count = response.ReadShortAsInt();
			for (int i = 0; i < count; i++)
			{
				int index = response.ReadShortAsInt();
				inBag[index].slot_capcity = response.ReadByte();
				inBag[index].slot_amount = response.ReadByte();
				inBag[index].extend_item_noS = new int[inBag[index].slot_amount];
				for (int slot = 0; slot < inBag[index].slot_amount; slot++)
				{
					inBag[index].extend_item_noS[slot] = response.ReadInt();
				}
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
				int statusCount = response.ReadShortAsInt();
				inBag[index].additional_status_array = new InventoryListResponsePacket.AdditionalStatus_New[statusCount];
				for (int j = 0; j < statusCount; j++)
				{
					inBag[index].additional_status_array[j].status_type = (InventoryListResponsePacket.RandomStatusType)response.ReadInt();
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
				// For listed items this overwrites the byte-sized build_lv read in the fixed
				// record with a four-byte value.
				inBag[index].build_lv = response.ReadInt();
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
	/// Returns a copy of the first item whose uid matches, or null when none does; uid 0 returns
	/// null without searching, so an item stored with uid 0 can't be found.
	/// </summary>
	public FullItemInfo? find_by_uid(long item_uid)
	{
		if (item_uid == 0)
		{
			return null;
		}
		int index = Array.FindIndex(inBag, (FullItemInfo obj) => obj.item_uid == item_uid);
		return (index >= 0) ? new FullItemInfo?(inBag[index]) : null;
	}
}
