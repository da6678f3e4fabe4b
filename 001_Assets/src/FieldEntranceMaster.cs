/*
 * Reads binary records of field entrances (field number, entrance number, position and facing
 * angle) into a DataListAbstract keyed on field_no, where each key maps to a list of elements.
 * find then picks one entrance out of a field's list, and findMapNoList returns that whole list.
 */
using System.Collections.Generic;
using Avabel;

public class FieldEntranceData : DataListAbstract< int, FieldEntranceElement >
{
	public FieldEntranceData() {}

	/// <summary>
	/// Hands the key reader, element reader and key selector to the base class, which uses them to
	/// build the per-field lists.
	/// </summary>
	public override bool Create(byte[] bytes ) { return Create( bytes, ReadKey, ReadElement, KeyGet ); }

	private int KeyGet( FieldEntranceElement element )
	{
		return element.field_no;
	}

	private int ReadKey( BinaryStreamReader reader )
	{
		return reader.ReadInt();
	}

	private FieldEntranceElement ReadElement( BinaryStreamReader reader )
	{
		var element = new FieldEntranceElement();
		// 読込
		{
			// The reads must stay in this order and with these widths, because the reader moves
			// forward through the bytes.
			element.field_no = reader.ReadInt();
			element.field_entrance_no = reader.ReadByte();
			element.position_x = reader.ReadFloat();
			element.position_y = reader.ReadFloat();
			element.position_z = reader.ReadFloat();
			element.angle = reader.ReadFloat();
		}
		return element;
	}
	/// <summary>
	/// Scans the field's list in order and returns the first entry whose entrance byte matches, or
	/// null when none matches.
	/// </summary>
	public FieldEntranceElement find( int in_field_no, byte in_entrance_no )
	{
		List<FieldEntranceElement> findResult = FindInternal( in_field_no );
		for( int index = 0; index < findResult.Count; index++ )
		{
			if( findResult[index].field_entrance_no == in_entrance_no )
			{
				return findResult[ index ];
			}
		}
		return null;
	}
	public List<FieldEntranceElement> findMapNoList( int fieldNo )
	{
		return FindInternal( fieldNo );
	}
}



// Helperエレメントクラスを作成
public class FieldEntranceElement
{
	// 移動の種類 (入り口IDで指定)
	public enum Change_Type : byte
	{
		WARP = 0,	// ワープ: 既定の入り口
	}

	// フィールドID
	public int field_no;
	// 入り口ID
	public byte field_entrance_no;
	
	// ポジションX座標
	public float position_x;
	// ポジションY座標
	public float position_y;
	// ポジションZ座標
	public float position_z;
	// 向き
	public float angle;
}
