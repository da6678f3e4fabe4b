/*
 * Loads a versioned binary table of transport entries, each with an id, a map id and a price, and
 * takes each entry's display name from the field table. Create(byte[]) reads the global field
 * data, so that table must be loaded first; the overload that takes a FieldData lets a caller pass
 * another table. Higher versions append unlock quest ids, a shop number and cost_dp. FindAll
 * filters the loaded array by shop number or by any predicate.
 */
using System;
using UnityEngine;
using Avabel;

/// <summary>
/// Main塔料金データ
/// </summary>
public class MainTowerTransportData : Avabel.ICreate
{
public int						element_count;
public MainTowerTransportElement[]		elements;

public MainTowerTransportData()
{
	element_count	= 0;
	elements 		= null;
}

public bool Create(byte[] bytes)
{
    return create(bytes,
                  bytes.Length,
                  GlobalResources.instance.fieldData);
}

public bool create(byte[] bytes, int size, FieldData fieldData)
/// リソースクラスのデータ読み込み
{
	ByteArrayInputStream b_ist = new ByteArrayInputStream(bytes, size);

	if (b_ist == null)
	{
		return false;
	}

	bool ret_flag = create(b_ist, fieldData);

	b_ist = null;

	return ret_flag;
}

public bool create(InputStream ist, FieldData fieldData)
/// リソースクラスの生成
{
	dispose();
	
	FileDataInputStream	dis = new FileDataInputStream(ist);

	short version;
	dis.readHeader(out version);

	element_count	= dis.readInt();

	if ( element_count > 0 )
	{
		elements 		= new MainTowerTransportElement[element_count];
	}
    
    for (int element_index = 0; element_index < element_count; ++element_index)
    {
		dis.seekElementAt(element_index);
		
        // 変数にエレメントポインタを格納する
		MainTowerTransportElement element_pointer = elements[element_index] = new MainTowerTransportElement();

        element_pointer.transportId = dis.readInt();
        element_pointer.mapId = dis.readInt();
		element_pointer.price		= dis.readInt();

		// When the map id has no field entry, name keeps the empty string set by the element
		// constructor.
		var fieldElement = fieldData.find(element_pointer.mapId);
		if (fieldElement != null)
		{
			element_pointer.name = fieldElement.field_jname;
		}

		// The version gates are cumulative: a version 3 file carries every field, while a version
		// 0 file leaves the quest ids, shop_no and cost_dp at zero.
		if (version >= 1)
		{
			element_pointer.unlock_quest_id1 = dis.readInt();
			element_pointer.unlock_quest_id2 = dis.readInt();
		}

        if (version >= 2)
        {
            element_pointer.shop_no = dis.readInt();
        }

		if (version >= 3)
		{
			element_pointer.cost_dp = dis.readShort();
		}
    }

	return	true;
}

public void dispose()
/// リソースクラスの破棄
{
	if ( elements != null )
	{
		for ( int element_index = 0; element_index < element_count; ++element_index)
		{
			if ( elements[element_index] != null )
			{
				// 各エレメントのポインタを削除する
				elements[element_index] = null;
			}
		}

		elements 		= null;
		element_count	= 0;
	}
}

public MainTowerTransportElement[] FindAll(int shop_no)
{
    // Array.FindAll returns a new array, which is empty when nothing matches; elements loaded
    // without version 2 data have shop_no 0, so all of them match a query for 0.
    return System.Array.FindAll(elements, element => (element.shop_no == shop_no));
}

public MainTowerTransportElement[] FindAll(Predicate<MainTowerTransportElement> match)
{
    return Array.FindAll(elements, match);
}
}

public class MainTowerTransportElement
{
public int transportId;
public int mapId;
public string name;
public int price;
public short cost_dp;
public int unlock_quest_id1;
public int unlock_quest_id2;
public int shop_no;

public MainTowerTransportElement()
{
    transportId = 0;
    mapId = 0;
    name = string.Empty;
    price = 0;
    cost_dp = 0;
    unlock_quest_id1 = 0;
    unlock_quest_id2 = 0;
    shop_no = 0;
}
}
