/*
 * Loads a table that pairs a UI id with a help book id and looks entries up by UI id. Create wraps
 * the bytes in a stream. create(InputStream) clears old data, reads the header and count, then
 * seeks to each element and reads its two bytes.
 */
using System;
using UnityEngine;
using Avabel;

public class ContentInviteData : ICreate
{
	int						element_count;
	ContentInviteElement[]	elements;

	public ContentInviteData () {
		element_count	= 0;
		elements		= null;
	}

	public bool Create(byte[] bytes) {
		return create( bytes, bytes.Length );
	}
	public bool create(byte[] bytes, int size)
	{
		ByteArrayInputStream b = new ByteArrayInputStream(bytes, size);
		if(b == null) {
			return false;
		}
		bool r = create(b);
		b = null;
		return r;
	}

	public bool create(InputStream ist)
	{
		dispose();
		FileDataInputStream dis = new FileDataInputStream(ist);

		short version;
		dis.readHeader(out version);

		element_count = dis.readInt();
		if(element_count>0) {
			elements = new ContentInviteElement[element_count];
		}

		for( int i=0; i<element_count; i++ ) {
			dis.seekElementAt(i);
			// Elements are structs, so these writes go straight into the array slot.
			elements[i].ui_id			= dis.readByte();
			elements[i].help_book_id	= dis.readByte();
		}

		return true;
	}

	public void dispose()
	{
		if( elements != null )
		{
			for( int i=0; i<element_count; i++ ) {
				elements[i].ui_id = 0;
				elements[i].help_book_id = 0;
			}
			elements = null;
			element_count = 0;
		}
	}
	
	public ContentInviteElement? Find(UiWindowNameEnum uiid)
	{
		return Find((short)uiid);
	}

	public ContentInviteElement? Find(short uiid)
	{
		if ( elements == null ) {
			return null;
		}

		// Returns the first element whose ui_id equals the id; the result is null when nothing is
		// loaded or nothing matches.
		int indx = Array.FindIndex( elements, item => item.ui_id == uiid );
		if ( indx < 0 ) {
			return null;
		}

		return elements[indx];
	}
}
public struct ContentInviteElement
{
	public byte	ui_id;
	public byte	help_book_id;

	public bool isEnable {
		// An entry counts as enabled only when its help book id is nonzero.
		get { return help_book_id != 0; }
	}
}
