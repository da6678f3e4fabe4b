/*
 * Loads a binary table of custom NPC appearances into an array and finds entries by id. The
 * byte-array overloads wrap the bytes in a stream and pass it to the stream overload. That
 * overload clears old rows, reads a header version and an element count, then seeks to each
 * element and fills a new CustomNPCElement field by field. Row 0 supplies the fallback values for
 * later rows: blank animations and out-of-range byte flags take row 0's value, and row 0's fields
 * are passed to each numeric read.
 */
using System;
using Avabel;

public class CustomNPCData : ICreate
{
	/// <summary>
	/// Starts empty so Find works before any load; Dispose resets to an empty array as well.
	/// </summary>
	private CustomNPCElement[] m_elements = new CustomNPCElement[0];

	public bool Create(byte[] bytes)
	{
		return Create(bytes, bytes.Length);
	}

	public bool Create(byte[] bytes, int size)
	{
		ByteArrayInputStream byteArrayInputStream = new ByteArrayInputStream(bytes, size);
		if (byteArrayInputStream == null)
		{
			return false;
		}
		bool result = Create(byteArrayInputStream);
		byteArrayInputStream = null;
		return result;
	}

	public bool Create(InputStream ist)
	{
		// Old rows are dropped first. A count of zero or less leaves the table empty and skips the
		// loop.
		Dispose();
		FileDataInputStream fileDataInputStream = new FileDataInputStream(ist);
		fileDataInputStream.readHeader(out var version);
		int num = fileDataInputStream.readInt();
		if (num > 0)
		{
			m_elements = new CustomNPCElement[num];
		}
		for (int i = 0; i < num; i++)
		{
			fileDataInputStream.seekElementAt(i);
			// The row is stored before any field is read. So for row 0, every m_elements[0]
			// fallback refers to this new element and its constructor defaults: 0 for ints,
			// "cm_standby", and true for both sheathing flags.
			CustomNPCElement customNPCElement = (m_elements[i] = new CustomNPCElement());
			customNPCElement.id = fileDataInputStream.readInt();
			// The string after the id is read and discarded to stay aligned with the next field.
			fileDataInputStream.readUtf8Len1();
			customNPCElement.face = fileDataInputStream.readUtf8Len1AsInt(m_elements[0].face);
			customNPCElement.skin_color = fileDataInputStream.readUtf8Len1AsInt(m_elements[0].skin_color);
			customNPCElement.hair = fileDataInputStream.readUtf8Len1AsInt(m_elements[0].hair);
			customNPCElement.hair_color = fileDataInputStream.readUtf8Len1AsInt(m_elements[0].hair_color);
			customNPCElement.head_item = fileDataInputStream.readUtf8Len1AsInt(m_elements[0].head_item);
			customNPCElement.tops_item = fileDataInputStream.readUtf8Len1AsInt(m_elements[0].tops_item);
			customNPCElement.bottoms_item = fileDataInputStream.readUtf8Len1AsInt(m_elements[0].bottoms_item);
			customNPCElement.right_weapon_item = fileDataInputStream.readUtf8Len1AsInt(m_elements[0].right_weapon_item);
			customNPCElement.left_weapon_item = fileDataInputStream.readUtf8Len1AsInt(m_elements[0].left_weapon_item);
			customNPCElement.accessory1_item = fileDataInputStream.readUtf8Len1AsInt(m_elements[0].accessory1_item);
			customNPCElement.accessory2_item = fileDataInputStream.readUtf8Len1AsInt(m_elements[0].accessory2_item);
			customNPCElement.base_animation = fileDataInputStream.readUtf8Len1();
			if (string.IsNullOrEmpty(customNPCElement.base_animation))
			{
				customNPCElement.base_animation = m_elements[0].base_animation;
			}
			for (int j = 0; j < 4; j++)
			{
				customNPCElement.add_animations[j] = fileDataInputStream.readUtf8Len1();
			}
			// Two more strings are skipped so the version 1 bytes are read from the right place.
			fileDataInputStream.readUtf8Len1();
			fileDataInputStream.readUtf8Len1();
			// Each byte uses 0 or 1 directly, and 2 or more takes row 0's value. For example, a
			// sheathing byte of 1 gives true, while 7 copies row 0's flag.
			if (version >= 1)
			{
				int num2 = fileDataInputStream.readByteAsInt();
				if (num2 >= 2)
				{
					num2 = m_elements[0].sex;
				}
				customNPCElement.sex = num2;
				num2 = fileDataInputStream.readByteAsInt();
				if (num2 >= 2)
				{
					num2 = (m_elements[0].is_sheathing_right_weapon ? 1 : 0);
				}
				customNPCElement.is_sheathing_right_weapon = num2 == 1;
				num2 = fileDataInputStream.readByteAsInt();
				if (num2 >= 2)
				{
					num2 = (m_elements[0].is_sheathing_left_weapon ? 1 : 0);
				}
				customNPCElement.is_sheathing_left_weapon = num2 == 1;
			}
			// Files older than version 2 leave pet_id and add_character_scale at 0.
			if (version >= 2)
			{
				customNPCElement.pet_id = fileDataInputStream.readUtf8Len1AsInt(m_elements[0].pet_id);
				customNPCElement.add_character_scale = fileDataInputStream.readUtf8Len1AsFloat(m_elements[0].add_character_scale);
			}
		}
		return true;
	}

	public void Dispose()
	{
		m_elements = new CustomNPCElement[0];
	}

	/// <summary>
	/// Linear search that returns the first row with a matching id, or null.
	/// </summary>
	public CustomNPCElement Find(int id)
	{
		int num = Array.FindIndex(m_elements, (CustomNPCElement element) => element.id == id);
		if (0 <= num)
		{
			return m_elements[num];
		}
		return null;
	}
}
