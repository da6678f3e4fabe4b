/// <summary>
/// Holds detail stats for one defence-stat item: unique number, upgrade count, DEF, MDEF, element,
/// slots and experience values. ReadResponse decodes them in a fixed order. adjusted_exp and exp
/// are read only when bytes remain, so a shorter reply leaves them at their earlier values. Slot
/// item numbers come from a one-byte count read separately from slot_cap. SetInfo instead copies
/// the same fields from a Bag such as one filled by ReadV2, and it shares that Bag's slot_item_no
/// array rather than copying it.
/// </summary>
public class ItemInfoClothingResponsePacket : ResponsePacket
{
	public long inUniqueNo;

	public int inUpgradeCount;

	public int inDEF;

	public int inMDEF;

	public int adjusted_exp;

	public int element_no;

	public int[] slot_item_no;

	public int slot_cap;

	public int slot_cnt;

	private int exp;

	public int Exp
	{
		get
		{
			return exp;
		}
		set
		{
			exp = value;
		}
	}

	public ItemInfoClothingResponsePacket()
	{
	}
	
	public override bool ReadResponse(BinaryInputStream response)
	{
		inUniqueNo = response.ReadLongLong();
		inUpgradeCount = response.ReadInt();
		inDEF = response.ReadInt();
		inMDEF = response.ReadInt();
		if (!response.EndOfStream())
		{
			adjusted_exp = response.ReadInt();
		}
		element_no = response.ReadInt();
		byte slotCount = response.ReadByte();
		slot_item_no = new int[slotCount];
		for (int i = 0; i < slot_item_no.Length; i++)
		{
			slot_item_no[i] = response.ReadInt();
		}
		slot_cap = response.ReadInt();
		slot_cnt = response.ReadInt();
		if (!response.EndOfStream())
		{
			exp = response.ReadInt();
		}
		return true;
	}

	public void SetInfo(ref InventoryListResponsePacket.Bag info)
	{
		inUniqueNo = info.itemUniqueNo;
		inUpgradeCount = info.upgrade_count;
		inDEF = info.def;
		inMDEF = info.magdef;
		exp = info.exp;
		element_no = info.element;
		slot_item_no = info.slot_item_no;
		slot_cap = info.slot_cap;
		slot_cnt = info.slot_cnt;
		adjusted_exp = info.adjusted_exp;
	}
}
