/*
 * Loads a table of recycle entries from a data stream and looks rows up by id or by base item with
 * a linear scan.
 */
using UnityEngine;
using Avabel;

public class AvatarRecycle2Data : MasterData<AvatarRecycle2Element>
{
    public enum SearchType
    {
        eID, eBASE_ITEM_NO
    }

	public AvatarRecycle2Data() : base() { }

	public new AvatarRecycle2Element[] elements { get{ return base.elements; } }

	/// <summary>
	/// Each row is read after seeking to its own index. The reads must follow the file's field
	/// order: int, int, byte, byte, short, int. The version argument is not used.
	/// </summary>
	protected override void Create(FileDataInputStream dis, short version, int element_count)
	{
		AvatarRecycle2Element[] elms;
		base.elements = elms = new AvatarRecycle2Element[element_count];
		for (int i = 0; i < element_count; i++)
		{
			dis.seekElementAt(i);
			AvatarRecycle2Element elm = elms[i] = new AvatarRecycle2Element();
			elm.id = dis.readInt();
			elm.base_item = dis.readInt(); 
			elm.material_category = dis.readByte();
			elm.material_sub_category = dis.readByte();
			elm.cost_amount = dis.readShort();
			elm.create_item = dis.readInt();
		}
		return;
	}
	/// <summary>
	/// Returns the first match in array order, so with duplicate keys the earliest row wins. Null
	/// rows are skipped. It returns null when nothing is loaded or nothing matches.
	/// </summary>
	public AvatarRecycle2Element find( int value, SearchType search_type = SearchType.eID )
	{
		AvatarRecycle2Element[] elm = elements;
		if( elm == null ) return null;
		
		foreach( AvatarRecycle2Element ar2 in elm )
		{
			if( ar2 == null ) continue;
			switch(search_type)
			{
		        case SearchType.eID :
					if( ar2.id == value )
						return ar2;
					break;
				case SearchType.eBASE_ITEM_NO:
					if( ar2.base_item == value )
						return ar2;
					break;
				default:
					break;
			}
		}
		return null;
	}
	
}
