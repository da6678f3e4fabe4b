/*
 * Holds per-map fixed camera settings read from a binary master and serves them by map id. create
 * clears previous data, reads a version header and a row count, and fills each row with a
 * distance, angle limits and a run speed. Depending on the version, it also fills distance limits
 * and a default angle. IsFixedCameraMap, GetFixedCameraSetting and GetPlayerRunSpeed then search
 * the rows by mapId.
 */
using UnityEngine;
using System;

public class FixedCameraSettingsData : Avabel.ICreate
{
	public Int32						element_count;
	public FixedCameraSettingsElement[]	elements;
	
	public FixedCameraSettingsData()
	{
		element_count = 0;
		elements      = null;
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

	public void dispose()
	{
		if( elements != null )
		{
			// The clearing loop is bounded by element_count, so element_count has to stay equal to
			// the array length. playerRunSpeed is not reset here.
			for( int i=0; i<element_count; i++ )
			{
				elements[i].mapId    = 0;
				elements[i].distance = 0;
				elements[i].angleMin = 0;
				elements[i].angleMax = 0;
				elements[i].distanceMin = 0;
				elements[i].distanceMax = 0;
				elements[i].defaultAngle = 0;
			}
			elements      = null;
			element_count = 0;
		}
	}

	public bool create( InputStream ist )
	{
		dispose();
		FileDataInputStream dis = new FileDataInputStream( ist );

		Int16 version = 0;
		dis.readHeader( out version );
		
		//件数を取得
		element_count = dis.readInt();
		// With a zero or negative count, elements stays null, and the search loops bounded by
		// element_count do nothing.
		if( element_count > 0 )
		{
			elements = new FixedCameraSettingsElement[ element_count ];
		}
		
		//データを読み込む
		for( int i=0; i<element_count; i++ )
		{
			dis.seekElementAt( i );
			elements[i].mapId    = dis.readInt();
			elements[i].distance = dis.readFloat();
			elements[i].angleMin = dis.readFloat();
			elements[i].angleMax = dis.readFloat();
			// Older versions lack some fields. Before version 1 the run speed falls back to 4.9,
			// before version 2 the distance limits are 0, and before version 3 defaultAngle is not
			// read and keeps the value of the newly created slot.
			if (version >= 1) {
				elements[i].playerRunSpeed = dis.readFloat();
			} else {
				elements[i].playerRunSpeed = 4.9f;
			}
			if (version >= 2) {
				elements[i].distanceMin = dis.readFloat();
				elements[i].distanceMax = dis.readFloat();
			} else {
				elements[i].distanceMin = 0.0f;
				elements[i].distanceMax = 0.0f;
			}
			if (version >= 3) {
				elements[i].defaultAngle = dis.readFloat();
			}
		}
		return true;
	}

	public Boolean IsFixedCameraMap( Int32 fieldNumber )
	{
		// データからフィールド番号が一致する場所を探す。
		Int32 i;
		for(i=0; i<element_count; i++)
		{
			if (elements[i].mapId == fieldNumber){
				// あったらtrueを返します。
				return true;
			}
		}
		
		// 全て探してなかったらfalse
		return false;
	}
	
	public void GetFixedCameraSetting( Int32 fieldNumber, ref Single distance, ref Single angleMin, ref Single angleMax, ref Single distanceMin, ref Single distanceMax, ref Single defaltAngle)
	{
		// データからフィールド番号が一致する場所を探す。
		Int32 i;
		// The loop does not stop at a match, so when several rows share a mapId the last one
		// supplies the values. With no match, the ref arguments keep the caller's values.
		for(i=0; i<element_count; i++)
		{
			if (elements[i].mapId == fieldNumber) {
				// あったら出力引数にそれぞれ値をセット。
				distance = elements[i].distance;
				angleMin = elements[i].angleMin;
				angleMax = elements[i].angleMax;
				distanceMin = elements[i].distanceMin;
				distanceMax = elements[i].distanceMax;
				defaltAngle = elements[i].defaultAngle;
			}
		}
	}
	
	public Single GetPlayerRunSpeed( Int32 fieldNumber )
	{
		// Falls back to 4.9, the same default used for rows before version 1, when no row matches
		// or no data is loaded.
		if (elements != null) {
			foreach (FixedCameraSettingsElement element in elements) {
				if (element.mapId == fieldNumber) {
					return element.playerRunSpeed;
				}
			}
		}
		
		// Playerのデフォルトの移動速度
		return 4.9f;
	}
	#endregion
}
