/*
 * Loads a table mapping shop numbers to URL strings from binary data and returns the URL for a
 * shop number. The byte overloads wrap the bytes in a stream. The stream overload clears old data,
 * reads the header and count, then seeks to each element and reads its shop number and string.
 */
using Avabel;

public class NPCUrlData : ICreate
{
	public int element_count;

	public NPCUrlElement[] elements;

	public NPCUrlData()
	{
		element_count = 0;
		elements = null;
	}

	public bool Create(byte[] bytes)
	{
		return create(bytes, bytes.Length);
	}

	public bool create(byte[] bytes, int size)
	{
		ByteArrayInputStream byteArrayInputStream = new ByteArrayInputStream(bytes, size);
		if (byteArrayInputStream == null)
		{
			return false;
		}
		bool result = create(byteArrayInputStream);
		byteArrayInputStream = null;
		return result;
	}

	public bool create(InputStream ist)
	{
		dispose();
		FileDataInputStream fileDataInputStream = new FileDataInputStream(ist);
		fileDataInputStream.readHeader(out var version);
		element_count = fileDataInputStream.readInt();
		// A count of zero or less leaves elements null and skips the loop.
		if (element_count > 0)
		{
			elements = new NPCUrlElement[element_count];
		}
		for (int i = 0; i < element_count; i++)
		{
			fileDataInputStream.seekElementAt(i);
			elements[i].shopNo = fileDataInputStream.readInt();
			elements[i].url = fileDataInputStream.readUtf8Len1();
		}
		return true;
	}

	/// <summary>
	/// Does nothing when nothing is loaded. Otherwise it clears each entry, then nulls the array
	/// and zeroes the count.
	/// </summary>
	public void dispose()
	{
		if (elements != null)
		{
			for (int i = 0; i < element_count; i++)
			{
				elements[i].shopNo = 0;
				elements[i].url = null;
			}
			elements = null;
			element_count = 0;
		}
	}

	/// <summary>
	/// Linear scan that returns the first matching URL, or null when there is no match or nothing
	/// is loaded.
	/// </summary>
	public string Find(int shopNo)
	{
		for (int i = 0; i < element_count; i++)
		{
			if (elements[i].shopNo == shopNo)
			{
				return elements[i].url;
			}
		}
		return null;
	}
}
