/// <summary>
/// Holds detail stats for one weapon item: unique number, upgrade count, min and max ATK and MATK,
/// element, slots, weapon type and experience values. ReadResponse decodes them in a fixed order,
/// with weapon_type as a single byte after the two slot ints. adjusted_exp and exp are read only
/// when bytes remain, so a shorter reply leaves them at earlier values. Slot item numbers use their
/// own one-byte count, separate from slot_cap. SetInfo copies the same fields from a Bag, such as
/// one filled by ReadV2, sharing its slot_item_no array.
/// </summary>
public class ItemInfoWeaponResponsePacket : ResponsePacket
{
	public long inUniqueNo;

	public int inUpgradeCount;

	public int inMinATK;

	public int inMaxATK;

	public int inMinMATK;

	public int inMaxMATK;

	public int adjusted_exp;

	public int element_no;

	public int slot_cap;

	public int[] slot_item_no;

	public int slot_cnt;

	public byte weapon_type;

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

	public ItemInfoWeaponResponsePacket()
	{
	}

	public override bool ReadResponse(BinaryInputStream response)
	{
		inUniqueNo = response.ReadLongLong();
		inUpgradeCount = response.ReadInt();
		inMinATK = response.ReadInt();
		inMaxATK = response.ReadInt();
		inMinMATK = response.ReadInt();
		inMaxMATK = response.ReadInt();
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
		weapon_type = response.ReadByte();
		if (!response.EndOfStream())
		{
			exp = response.ReadInt();
		}
		return true;
	}

	public void SetInfo(ref InventoryListResponsePacket.Bag bag)
	{
		inUniqueNo = bag.itemUniqueNo;
		inUpgradeCount = bag.upgrade_count;
		inMinATK = bag.min_atk;
		inMaxATK = bag.max_atk;
		inMinMATK = bag.min_magatk;
		inMaxMATK = bag.max_magatk;
		exp = bag.exp;
		element_no = bag.element;
		slot_cap = bag.slot_cap;
		slot_item_no = bag.slot_item_no;
		slot_cnt = bag.slot_cnt;
		weapon_type = bag.weapon_type;
		adjusted_exp = bag.adjusted_exp;
	}
}
