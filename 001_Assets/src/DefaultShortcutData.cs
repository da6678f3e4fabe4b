/*
 * Loads default shortcut entries from a binary table into DefaultShortcutElement objects. Create
 * wraps the bytes in a stream. create(InputStream) clears old data, reads the header and count,
 * then seeks to and reads each element.
 */
using Avabel;


/// <summary>
/// デフォルト ショートカットデータファイル。
/// </summary>
public class DefaultShortcutData : ICreate
{
	public int					element_count;
	public DefaultShortcutElement[]	elements;

	public DefaultShortcutData() {
		element_count=0;
		elements=null;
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
		dis.readHeader( out version );

		element_count = dis.readInt();
		// With a count of zero or less the array stays null after dispose, and the loop reads
		// nothing.
		if(element_count>0) {
			elements = new DefaultShortcutElement[element_count];
		}

		for( int i=0; i<element_count; i++ ) {
			dis.seekElementAt(i);
			elements[i] = new DefaultShortcutElement();
			elements[i].index = dis.readByte();
			elements[i].kind = dis.readByte();
			elements[i].id = dis.readInt();

			// Only version 1 and later carry emoId; for older data it stays 0.
			if (version >= 1) {
				elements[i].emoId = dis.readInt();
			}
		}
		return true;
	}

	public void dispose()
	{
		// Does nothing when no elements are loaded; otherwise it zeroes index, kind and id, but
		// not emoId, before dropping the array.
		if( elements != null ) {
			for( int i=0; i<element_count; i++ ) {
				elements[i].index=0;
				elements[i].kind=0;
				elements[i].id=0;
			}
			elements = null;
			element_count=0;
		}
	}
	
}

public class DefaultShortcutElement : IShortcutElement, IEmotionShortcutElement
{
	public byte index { get; set; }
	public byte kind { get; set; }
	public int id { get; set; }
	public int emoId { get; set; }
}
