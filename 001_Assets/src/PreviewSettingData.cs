/*
 * Parses camera preview settings from a versioned binary stream into an array and finds one by id.
 * create(InputStream) drops any earlier array first, so each load replaces the previous settings.
 */
using Avabel;
using UnityEngine;

public class PreviewSettingData : ICreate
{
	public PreviewSettingElement[] elements;

	//#####################################################
	public bool Create(byte[] bytes)
	{
		return this.create( bytes, bytes.Length );
	}

	//#####################################################
	public bool create(byte[] bytes, int size)
	{
		ByteArrayInputStream ist = new ByteArrayInputStream(bytes , size);
		if( ist == null )
		{
			return false;
		}
		bool result = this.create( ist );
		ist = null;
		return result;
	}
	//#####################################################
	public bool create( InputStream ist )
	{
		// The old array is dropped first, so a failed or empty load does not leave earlier
		// settings behind.
		this.dispose();
		
		FileDataInputStream dis = new FileDataInputStream( ist );
		short version;
		dis.readHeader( out version );

		int element_count = dis.readInt();
		// With zero records, elements stays null after dispose, and Find then returns null for
		// every id.
		if(element_count > 0)
		{
			this.elements = new PreviewSettingElement[element_count];
		}
		
		for(int index = 0 ; index < element_count ; ++index)
        {
			// シーク
			dis.seekElementAt( index );
            
			PreviewSettingElement element = elements[index] = new PreviewSettingElement();
			element.id 					= dis.readInt();
			element.is_orthographic 	= dis.readBool();
			element.view_size 			= dis.readFloat();
			element.camera_position = new Vector3(
				dis.readFloat(),
				dis.readFloat(),
				dis.readFloat()
			);
			element.camera_rotation = new Vector3(
				dis.readFloat(),
				dis.readFloat(),
				dis.readFloat()
			);

			// ズーム制限バージョンアップ
			if( version >= 1 )
			{
				element.DollyInLimit = dis.readFloat();
				element.DollyOutLimit = dis.readFloat();
			}
		}
		
		return true;
	}

	//#####################################################
	public void dispose()
	{
		if(this.elements != null)
		{
			for(int index = this.elements.Length - 1 ; index >= 0 ; --index)
			{
				if(this.elements[index] != null)
				{
					this.elements[index] = null;
				}
			}
			this.elements = null;
		}
	}
	
	//#####################################################
	public PreviewSettingElement Find(int id)
	{
		if(this.elements != null)
		{
			foreach(var check in this.elements)
			{
				if( check.id == id )
				{
					return check;
				}
			}
		}
		return null;
	}
}
