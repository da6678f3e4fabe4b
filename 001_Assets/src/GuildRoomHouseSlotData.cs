/*
 * Loads guild room house slot records from a binary master file and finds them by id. Loading uses
 * the same steps as the recipe table: the bytes are wrapped in a stream, the old array is dropped,
 * a header and count are read, and each record is read after seeking to its index. Find scans
 * linearly and returns the first record with a matching id.
 */
using UnityEngine;

public class GuildRoomHouseSlotData : Avabel.ICreate
{
    /// <summary>
    /// Empty until loaded. dispose sets it to null, and a zero or negative count leaves it null, so
    /// elements can return null and Find then returns null.
    /// </summary>
    GuildRoomHouseSlotElement[] m_elements = new GuildRoomHouseSlotElement[0];

    public GuildRoomHouseSlotData()
    {
    }

    public GuildRoomHouseSlotElement[] elements
    {
        get { return m_elements; }
    }

    public bool Create(byte[] bytes)
    {
        return create(bytes, bytes.Length);
    }

    public bool create(byte[] bytes, int size)
    {
        ByteArrayInputStream bain = new ByteArrayInputStream(bytes, size);
        if (bain == null)
        {
            return false;
        }
        bool result = create(bain);
        bain = null;
        return result;
    }

    public bool create(InputStream ist)
    {
        dispose();

        FileDataInputStream dis = new FileDataInputStream(ist);
        short version;
        dis.readHeader(out version);
        int element_count = dis.readInt();
        if (element_count > 0)
        {
            m_elements = new GuildRoomHouseSlotElement[element_count];
        }

        for (int i = 0; i < element_count; i++)
        {
            // Fields are read in file order (id, default_open, need_level, guild_point), so moving
            // any read shifts every later value.
            dis.seekElementAt(i);
            GuildRoomHouseSlotElement element = m_elements[i] = new GuildRoomHouseSlotElement();

            element.id = dis.readInt();
            element.default_open = dis.readInt();
            element.need_level = dis.readInt();
            element.guild_point = dis.readInt();
        }

        return true;
    }

    public void dispose()
    {
        if (m_elements != null)
        {
            for (int i = m_elements.Length - 1; i >= 0; i--)
            {
                if (m_elements[i] != null)
                {
                    m_elements[i] = null;
                }
            }

            m_elements = null;
        }
    }

    public GuildRoomHouseSlotElement Find(int id)
    {
        if (m_elements != null)
        {
            foreach (GuildRoomHouseSlotElement element in m_elements)
            {
                if (element.id == id)
                {
                    return element;
                }
            }
        }

        return null;
    }
}

public class GuildRoomHouseSlotElement
{
    public int id;
    public int default_open;
    public int need_level;
    public int guild_point;

    public GuildRoomHouseSlotElement()
    {
    }
}
