/*
 * Loads item arousal records (item number, type, rank) through the base class. Its readers read
 * the count and then one record each, and item_no is passed as the key that FindFromItem looks up.
 */
using Avabel;

public class ItemArousalsData : DataDicAbstract<int, ItemArousalsElement>
{
	public ItemArousalsData() : base()
	{}
	
	public override bool Create(byte[] bytes)
	{
		return Create(bytes,
		              reader => reader.ReadInt(),
		              reader => new ItemArousalsElement
		              {
			              item_no = reader.ReadInt(),
			              type = reader.ReadShort(),
			              rank = reader.ReadByte()
		              },
		              element => element.item_no);
	}
	
	public ItemArousalsElement FindFromItem(int itemNo)
	{
		return FindInternal(itemNo);
	}
}

public class ItemArousalsElement
{
	public int item_no;
	public short type;
	public byte rank;
}
