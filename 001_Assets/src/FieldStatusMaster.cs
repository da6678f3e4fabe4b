/*
 * Reads a list of field ids from a binary master and answers whether a given field is in it.
 * create resets the table, reads the header and row count, and stores one id per row;
 * IsAdjustStatusField then scans that list.
 */
using UnityEngine;

public class FieldStatusData : Avabel.ICreate
{
	private FieldStatusElement[]	m_elements	= new FieldStatusElement[0];



	public FieldStatusData()
	{
	}

	public FieldStatusElement[]	elements {
		get { return m_elements; }
	}

	#region カスタム作成

	public bool Create( byte[] bytes )
	{
		return create( bytes, bytes.Length );
	}

	public bool create( byte[] bytes, int size )
	{
		ByteArrayInputStream ist = new ByteArrayInputStream( bytes, size );
		if( null == ist ) return false;
		bool result = create( ist );
		ist = null;
		return result;
	}

	public bool create( InputStream ist )
	{
		// Rows from an earlier load are cleared first. With a zero count the table stays empty,
		// because the array is only replaced when the count is positive.
		dispose();
		FileDataInputStream dis = new FileDataInputStream( ist );

		short version;
		dis.readHeader( out version );

		// 件数を取得
		int element_count = dis.readInt();
		if( element_count > 0 )
		{
			m_elements = new FieldStatusElement[ element_count ];
		}

		// データを読み込む
		for( int i = 0; i < element_count; i++ )
		{
			dis.seekElementAt( i );
			// Writes through the elements property, which returns the same array as m_elements.
			FieldStatusElement element = elements[ i ] = new FieldStatusElement();

			element.field_id = dis.readInt();
		}

		return true;
	}

	public void dispose()
	{
		if( m_elements != null )
		{
			// Slots are nulled before the array is swapped for an empty one, so m_elements is
			// non-null after this call.
			for( int i = m_elements.Length -1 ; 0 <= i ; i-- )
			{
				if( m_elements[ i ] != null )
				{
					m_elements[ i ] = null;
				}
			}
			m_elements = new FieldStatusElement[0];
		}
	}

	/// <summary>
	/// 指定したフィールドIDがステータスに干渉するかどうか.
	/// </summary>
	public bool IsAdjustStatusField( int field_id )
	{
		if( m_elements == null ) return false;

		// Linear scan; the first row with the id makes the result true.
		foreach( var element in m_elements )
		{
			if( element.field_id == field_id )
				return true;
		}
		return false;
	}

	#endregion
}

// Elementクラスを作成
public class FieldStatusElement
{
	public int field_id;
}
