/*
 * Loads help book entries from a binary master file and looks them up by help number.
 * create(bytes) wraps the bytes in a stream. create(stream) clears the old data, reads a versioned
 * header and a count, and then reads each record in turn. For non-Japanese languages the name and
 * text are replaced from the string table.
 */
using System.Diagnostics;
using Avabel;

public class HelpBookData : ICreate
{
	public int element_count;
	public HelpBookElement[] elements;

	public HelpBookData()
	{
		element_count = 0;
		elements = null;
	}

	public bool Create(byte[] bytes)
	{
		return create(bytes, bytes.Length);
	}

	// 配列を指定してデータ生成
	public bool create(byte[] bytes, int size)
	{
		ByteArrayInputStream bis = new ByteArrayInputStream(bytes, size);
		if (bis == null)
		{
			return false;
		}

		bool bRes = create(bis);

		bis = null;

		return bRes;
	}

	// 指定ストリームからデータを生成
	public bool create(InputStream ist)
	{
		// Old entries are cleared first, so a reload replaces them rather than appending; with a
		// count of zero or less, elements stays null.
		dispose();

		FileDataInputStream dis = new FileDataInputStream(ist);

		short version;
		dis.readHeader(out version);

		element_count = dis.readInt();

		if (0 < element_count)
		{
			elements = new HelpBookElement[element_count];
		}

		for (int i = 0; i < element_count; i++)
		{
			dis.seekElementAt(i);

			HelpBookElement element = elements[i] = new HelpBookElement();
			element.helpNo = dis.readByte();
			element.helpItemName = dis.readUtf8Len1();
			element.contentText = dis.readUtf8Len2();
			element.released = (dis.readByte() == 1);
			// Only version 2 and later records carry the URL priority flag and the URL; older ones
			// leave both at their defaults.
			if(version >= 2)
			{
				element.isPriorityURL = dis.readByte() == 1;
				element.url = dis.readUtf8Len2();
			}
			
			if (StringTable.languageType != LanguageType.Japanese)
			{
				string strValue;
				// Keys are "HelpBook", then the number, then _1 for the name or _2 for the text,
				// e.g. HelpBook3_1; a missing key keeps the file's value.
				if (StringTable.XlsDataDictionary.TryGetValue("HelpBook"+element.helpNo + "_1", out strValue))
				{
					element.helpItemName = strValue;
				}
				if (StringTable.XlsDataDictionary.TryGetValue("HelpBook" + element.helpNo + "_2", out strValue))
				{
					element.contentText = strValue;
				}
			}
		}

		return true;
	}

	// 削除処理
	public void dispose()
	{
		if (elements != null)
		{
			for (int i = 0; i < element_count; i++)
			{
				if (elements[i] != null)
				{
					elements[i] = null;
				}
			}
			elements = null;
			element_count = 0;
		}
	}

	/// <summary>
	/// A linear search returns the first entry with that number, or null when there is none or
	/// nothing is loaded.
	/// </summary>
	public HelpBookElement find(byte helpNo)
	{
		for (int i = 0; i < element_count; i++)
		{
			if (elements[i].helpNo == helpNo)
			{
				return elements[i];
			}
		}
		return null;
	}
}

[DebuggerDisplay("Id = {helpNo}, Name = {helpItemName}")]
public class HelpBookElement
{
	public byte helpNo;

	public string helpItemName;

	public string contentText;

	public bool released;

	public bool isPriorityURL;

	public string url;
}
