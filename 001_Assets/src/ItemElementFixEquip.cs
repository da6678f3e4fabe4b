/*
 * Loads records that pair an item number with a buff id, and works out each item's element through
 * the buff extension table. Create fills the element array once per load, and Find scans that
 * array linearly. The element's helpers all start from GetElementType, so grouping and icon choice
 * both depend on buffExData in GlobalResources being loaded.
 */
using System;

/// <summary>
/// 属性固定装備のマスタデータ
/// </summary>
public class ItemElementFixEquipData : MasterData<ItemElementFixEquipElement>
{
	public ItemElementFixEquipData() : base() { }
	protected override void Create(FileDataInputStream dis, short version, int element_count)
	{
		ItemElementFixEquipElement[] ar = this.elements = new ItemElementFixEquipElement[element_count];
		for (int idx = 0; idx < element_count; ++idx)
		{
			// Seek to each record before reading it, then read the item number (int) and the buff
			// id (short) in the file's field order.
			dis.seekElementAt(idx);
			ItemElementFixEquipElement e = ar[idx] = new ItemElementFixEquipElement();
			e.item_no = dis.readInt();
			e.buff_id = dis.readShort();
		}
	}

	/// <summary>
	/// 指定アイテム番号のアイテムを検索
	/// </summary>
	/// <param name="item_no"></param>
	/// <returns></returns>
	public ItemElementFixEquipElement Find(int item_no)
	{
		ItemElementFixEquipElement ret = null;
        ItemElementFixEquipElement[] array = this.elements;
		if( array == null ) return null;
		
		// 見つからない場合は-1
		int index = Array.FindIndex(array, (element) => element.item_no == item_no);
		if(0 <= index) ret = array[index];
		
		return ret;
	}
}

public class ItemElementFixEquipElement
{
	public int item_no;
	public short buff_id;
	
	/// <summary>
	/// 属性タイプを返す
	/// </summary>
	/// <returns></returns>
	public ElementType GetElementType()
	{
		// Stays Unattributed1 when the buff has no list or its list is empty.
		ElementType result = ElementType.Unattributed1;
		
		BuffExElementList list = GlobalResources.instance.buffExData.find(this.buff_id);
		if(list != null)
		{
			foreach(BuffExElement elem in list.list)
			{
				// Only the first entry counts, and the byte cast keeps the low eight bits of
				// effect_value before it becomes an ElementType.
				result = (ElementType)(byte)elem.effect_value;
				break;
			}
		}
		
		return result;
	}
	
	/// <summary>
	/// 同じ属性グループか？
	/// </summary>
	/// <param name="element_type"></param>
	/// <returns></returns>
	public bool IsSameGroupElement(ElementType element_type)
	{
		ElementType self_element_type = this.GetElementType();
		// Groups match on the last decimal digit: for example, values 12 and 2 both give 2, so
		// they count as the same group.
		return (byte)self_element_type % 10 == (byte)element_type % 10;
	}

	/// <summary>
	/// 属性アイコンの取得
	/// </summary>
	/// <returns></returns>
	public string GetElementIconPath()
	{
		ElementType self_element_type = this.GetElementType();
		switch((ElementType)(((byte)self_element_type) % 10))
		{
			case ElementType.Fire1:  return "element_f_1";
			case ElementType.Water1: return "element_f_2";
			case ElementType.Wind1:  return "element_f_3";
			case ElementType.Earth1: return "element_f_4";
			case ElementType.Light1: return "element_f_5";
			case ElementType.Dark1:  return "element_f_6";
			default: break;
		}
		return string.Empty;
	}
}
