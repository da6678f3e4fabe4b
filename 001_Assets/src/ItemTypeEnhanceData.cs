/*
 * Loads an item-type enhancement table from a byte buffer and looks rows up by id. Create wraps
 * the bytes in a ByteArrayInputStream, and create(InputStream) first clears any earlier table
 * through dispose. It then reads a header and an element count, seeks to each element in turn and
 * reads eight ints into it: id, type and three cost id/count pairs. find scans the loaded array,
 * so it only returns rows after create has run; create and dispose keep element_count and elements
 * in step.
 */
using UnityEngine;

public class ItemTypeEnhanceData : Avabel.ICreate
{
	public int element_count;
	public ItemTypeEnhanceElement[] elements;

	public ItemTypeEnhanceData()
	{
		this.element_count = 0;
		this.elements = null;
	}

	public bool Create(byte[] bytes)
	{
		// The whole buffer length is passed as the readable size.
		return this.create(bytes, bytes.Length);
	}

	public bool create(byte[] bytes, int size)
	{
		ByteArrayInputStream bais = new ByteArrayInputStream(bytes, size);
		if(bais == null) {
			return false;
		}

		bool res = this.create(bais);

		bais = null;

		return res;
	}

	public bool create(InputStream ist)
	{
		// dispose()
		this.dispose();
		
		// open
		FileDataInputStream dis = new FileDataInputStream(ist);
		short version;
		dis.readHeader(out version);
		
		// read count
		this.element_count = dis.readInt();
		// With a count of zero or less, elements stays null after dispose, the loop body never
		// runs, and find returns null for every id.
		if(this.element_count > 0) {
			this.elements = new ItemTypeEnhanceElement[this.element_count];
		}
		
		// settings
		for(int i = 0; i < this.element_count; ++i) {
			// Called before each element's reads, in index order from 0 to count-1.
			dis.seekElementAt(i);
			ItemTypeEnhanceElement elem = this.elements[i] = new ItemTypeEnhanceElement();
			
			elem.id = dis.readInt();
			elem.type = dis.readInt();
			// The three cost objects already exist because the element constructor creates them,
			// so only their fields are set here.
			elem.cost_item1.id = dis.readInt();
			elem.cost_item1.num = dis.readInt();
			elem.cost_item2.id = dis.readInt();
			elem.cost_item2.num = dis.readInt();
			elem.cost_item3.id = dis.readInt();
			elem.cost_item3.num = dis.readInt();
		}
		
		return true;
	}

	public void dispose()
	{
		if(this.elements != null) {
			for(int i = 0; i < this.element_count; ++i) {
				if(this.elements[i] != null) {
					this.elements[i] = null;
				}
			}
			this.elements = null;
			this.element_count = 0;
		}
	}

	public ItemTypeEnhanceElement find(int _id)
	{
		// Ids of zero or below return null without scanning, so a default row with id 0 is never
		// matched.
		if(_id <= 0) {
			return null;
		}
		
		// Returns the first match, so with duplicate ids any later row with that id is never
		// returned.
		for(int i = 0; i < this.element_count; ++i) {
			if(this.elements[i].id == _id) {
				return this.elements[i];
			}
		}
		
		return null;
	}
}

public class TypeEnhanceCostItemInfo
{
	public int id;		// アイテムID
	public int num;		// 消費数

	public TypeEnhanceCostItemInfo()
	{
		id = 0;
		num = 0;
	}

	public override string ToString ()
	{
		// For example, id 5 and num 3 give "5*3".
		return string.Format ("{0}*{1}", this.id, this.num);
	}
}

public class ItemTypeEnhanceElement
{
	public int id;			// 武器ID
	public int type;		// 属性(MonsterRaceElement.MONSTER_RACE IDでキャスト)
	public TypeEnhanceCostItemInfo cost_item1;	// 消費アイテム1
	public TypeEnhanceCostItemInfo cost_item2;	// 消費アイテム2
	public TypeEnhanceCostItemInfo cost_item3;	// 消費アイテム3

	public ItemTypeEnhanceElement()
	{
		this.id = 0;
		this.type = 0;
		this.cost_item1 = new TypeEnhanceCostItemInfo();
		this.cost_item2 = new TypeEnhanceCostItemInfo();
		this.cost_item3 = new TypeEnhanceCostItemInfo();
	}

	public override string ToString()
	{
		return string.Format("id:{0} type:{1} cost_item1:[{2}] cost_item2:[{3}] cost_item3:[{4}]\n",
			this.id,
			(MonsterRaceElement.MONSTER_RACE)this.type,
			this.cost_item1.ToString(),
			this.cost_item2.ToString(),
			this.cost_item3.ToString()
		);
	}
}
