/*
 * Loads the guild room house level table from a binary stream and answers lookups by exact level
 * or by experience reached. Loading follows the same path as the category table: dispose, read
 * header and count, then seek to each record and read six integers. The array is only reachable
 * through FindInLevel and FindInExp, since the elements property is private. FindInExp returns the
 * record with the highest experience threshold not above the given value.
 */
using UnityEngine;

public class GuildRoomHouseLevelUpData : Avabel.ICreate
{
    /// <summary>
    /// Becomes null, not empty, after a load whose count is zero or less, because dispose clears it
    /// first; both finders then return null.
    /// </summary>
    GuildRoomHouseLevelUpElement[] m_elements = new GuildRoomHouseLevelUpElement[0];
    public GuildRoomHouseLevelUpData()
    {
    }

    private GuildRoomHouseLevelUpElement[] elements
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
        // Clears previous records before reading so a reload starts from nothing.
        dispose();

        FileDataInputStream dis = new FileDataInputStream(ist);
        short version;
        dis.readHeader(out version);
        int element_count = dis.readInt();
        if (element_count > 0)
        {
            m_elements = new GuildRoomHouseLevelUpElement[element_count];
        }

        for (int i = 0; i < element_count; i++)
        {
            dis.seekElementAt(i);
            GuildRoomHouseLevelUpElement element = m_elements[i] = new GuildRoomHouseLevelUpElement();

            // Six integers per record in this fixed order; changing the order misreads every later
            // field.
            element.level = dis.readInt();
            element.exp = dis.readInt();
            element.stone_max = dis.readInt();
            element.wood_max = dis.readInt();
            element.use_gp_max = dis.readInt();
            element.floor_obj_max = dis.readInt();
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
    /// <summary>
    /// Returns the first record whose level equals the argument, or null if none does.
    /// </summary>
    public GuildRoomHouseLevelUpElement FindInLevel(int level)
    {
        if (m_elements != null)
        {
            foreach (GuildRoomHouseLevelUpElement element in m_elements)
            {
                if (element.level == level)
                {
                    return element;
                }
            }
        }

        return null;
    }
    /// <summary>
    /// Keeps any record whose exp is at most the given exp and at least the best so far; with
    /// thresholds 0, 100 and 300, an exp of 250 returns the 100 record, and on equal thresholds the
    /// later record wins.
    /// </summary>
    public GuildRoomHouseLevelUpElement FindInExp(int exp)
    {
        if (m_elements != null)
        {
            // The starting candidate is a fresh element, so when no record qualifies (for example,
            // a negative exp against thresholds from 0) the caller gets this default at level 1,
            // not null.
            GuildRoomHouseLevelUpElement ret = new GuildRoomHouseLevelUpElement();
            foreach (GuildRoomHouseLevelUpElement element in m_elements)
            {
                if (element.exp <= exp && element.exp >= ret.exp)
                {
                    ret = element;
                }
            }
            return ret;
        }

        return null;
    }
}

public class GuildRoomHouseLevelUpElement
{
    /// <summary>
    /// Level 1 is what FindInExp reports when no loaded record qualifies.
    /// </summary>
    public int level = 1;
    public int exp;
    public int stone_max;
    public int wood_max;
    public int use_gp_max;
    public int floor_obj_max;

    public GuildRoomHouseLevelUpElement()
    {
    }
}
