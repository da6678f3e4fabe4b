/*
 * Loads fort master records from a versioned binary stream and answers lookups by fort number or
 * by field number. Create(byte[]) wraps the bytes in a stream. The stream overload clears any
 * earlier data, reads the header version and element count, then reads each element. Later
 * versions add more fields. For languages other than Japanese, a string table entry can replace
 * each fort name. The lookup methods scan the elements in order.
 */
using UnityEngine;


/// <summary>
/// 砦マスターデータ。
/// </summary>
public class SiegeFortsData : Avabel.ICreate
{
	public int element_count;
	public SiegeFortsElement[] elements;
	
	public SiegeFortsData()
	{
	  	element_count=0;
	  	elements = null;      // elements		
	}
	
	public bool Create(byte[] bytes)
	{
		return create(bytes, bytes.Length);
	}
	
	public bool create( byte[] bytes , int size )
	{
		ByteArrayInputStream ist = new ByteArrayInputStream( bytes , size );
		if (ist == null) {
			return false;
		}
												
		bool result = create(ist);				
		ist = null;
		return result;
	}
	
	/// <summary>
	/// ファイルからのデータ読込.
	/// </summary>
	public bool create(InputStream ist)
	{

    	short version;
    	// The earlier contents are cleared first, so a reload replaces the old records instead of
    	// mixing with them.
    	dispose();                                                    // <- 解放
    	
    	FileDataInputStream dis = new FileDataInputStream( ist );
    	dis.readHeader(out version);
    	
    	// element_count
    	element_count		= dis.readInt();
    	
        // With a count of zero or less, elements stays null. The loop below does not run, and Find
        // and FindFort bound their loops by element_count.
        if (element_count > 0)
        {
            elements = new SiegeFortsElement[element_count];
        }
		
		// 要素単位で読み込み.
		for ( int i=0; i<element_count; i++ )
		{
			dis.seekElementAt(i);
		
			// 1要素読み込み.
			var ele = elements[i] = new SiegeFortsElement();
			ele.fort_no			= dis.readInt();
			ele.fort_name		= dis.readUtf8Len1();
			// The number of ints read here comes from the length of the element's own
			// fort_field_no array, not from the stream.
			for( int j=0; j<ele.fort_field_no.Length; ++j)
			{
				ele.fort_field_no[j] = dis.readInt();
			}
			// Each version adds fields on top of the ones before it. For example, a version 3 file
			// reads box item 0, released field 0, shop_no and box items 1 to 4. It skips released
			// fields 1 to 4 and the icon path, which keep the element's initial values.
			if( version >= 1 )
			{
				// 宝箱アイテム.
				ele.box_item_id[0] = dis.readInt();
			}
			if( version >= 2 )
			{
				// 解放後フィールド.
				ele.released_field_no[0] = dis.readInt();
			}
			if( version >= 3 )
			{
				// ショップ.
				ele.shop_no		= dis.readInt();
				// 宝箱アイテム.
				ele.box_item_id[1] = dis.readInt();
				ele.box_item_id[2] = dis.readInt();
				ele.box_item_id[3] = dis.readInt();
				ele.box_item_id[4] = dis.readInt();
			}
			if( version >= 4 )
			{
				// 解放後フィールド.
				ele.released_field_no[1] = dis.readInt();
				ele.released_field_no[2] = dis.readInt();
				ele.released_field_no[3] = dis.readInt();
				ele.released_field_no[4] = dis.readInt();
			}
			if( version >= 5 )
			{
				// オーナーアイコンパス.
				ele.owner_icon_path = dis.readUtf8Len1();
			}

			string strRetParam;
			// The lookup key is built from the fort number; for fort_no 7 it is "SiegeForts7_1".
			if(StringTable.languageType != LanguageType.Japanese && StringTable.XlsDataDictionary.TryGetValue("SiegeForts"+ele.fort_no+"_1", out strRetParam))
			{
				ele.fort_name = strRetParam;
			}
		}
		
		
		return true;
	}
	
	/// <summary>
	/// メモリを開放します。
	/// </summary>
	public void dispose()
	{
		if( elements != null)
		{
			// Each slot is set to null before the array is dropped and the count is reset to zero.
			for( int i=0; i<element_count; i++)
			{
				if( elements[i] != null)
				{
					elements[i] = null;
				}
			}
			elements = null;                  // elements
			element_count = 0;
		}
	}
	
	public SiegeFortsElement Find( int fort_no )
	{
		for ( int i=0; i<element_count; i++)	    	
		{
			if( elements[i].fort_no == fort_no)
			{
				return elements[i];
			}
		}
	  	return null;
	}

	/// <summary>
	/// 指定の解放フィールドから、砦を検索。
	/// </summary>
	/// <param name="released_field_no">解放フィールド.</param>
	public SiegeFortsElement FindFort( int released_field_no)
	{
		// フィールドを指定していない場合は、nullを返す.
		if( released_field_no == 0 )
		{
			// A field number of zero means no field is given, so null is returned without
			// scanning.
			return null;
		}
		// 所属な砦を検索.
		for ( int i=0; i<element_count; i++)
		{
			// The first fort that has the number in any released slot is returned.
			for (int j=0; j<elements[i].released_field_no.Length; ++j)
			{
				if (elements[i].released_field_no[j] == released_field_no)
				{
					return elements[i];
				}
			}
		}
		return null;
	}

	/// <summary>
	/// 砦攻城戦フィールド判定.
	/// </summary>
	/// <param name="fieldNo">フィールド番号.</param>
	public bool IsFortField(int fieldNo)
	{
		// フィールドを指定していない場合は、falseを返す.
		if (fieldNo == 0)
		{
			return false;
		}
		// 所属な砦を検索.
		foreach ( var element in elements)
		{
			// A field counts as a fort field if it appears in either the fort's own fields or its
			// released fields.
			foreach (var dungeonNo in element.fort_field_no)
			{
				if (fieldNo == dungeonNo)
				{
					return true;
				}
			}

			foreach (var fieldNoData in element.released_field_no)
			{
				if (fieldNoData == fieldNo)
				{
					return true;
				}
			}
		}
		return false;
	}
}
