/*
 * Loads guild room house recipe records from a binary master file and answers lookups on them.
 * Create wraps the bytes in a stream. create(InputStream) then drops the old array, reads a header
 * and a count, and for each index seeks to that record and reads eight fields in a fixed order.
 * Find, GetMadePossibleList and GetGPRange scan the array linearly, and each treats a null array
 * as having no match.
 */
using System.Collections.Generic;
using UnityEngine;

public class GuildRoomHouseRecipeData : Avabel.ICreate
{
    /// <summary>
    /// Starts as an empty array so lookups work before loading. dispose sets it to null.
    /// </summary>
    GuildRoomHouseRecipeElement[] m_elements = new GuildRoomHouseRecipeElement[0];

    public GuildRoomHouseRecipeData()
    {
    }

    public GuildRoomHouseRecipeElement[] elements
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
        // After this, m_elements is null. If the count read is zero or negative it stays null and
        // create still returns true, so Find returns null, GetMadePossibleList returns null and
        // GetGPRange returns false.
        dispose();

        FileDataInputStream dis = new FileDataInputStream(ist);
        short version;
        dis.readHeader(out version);
        int element_count = dis.readInt();
        if (element_count > 0)
        {
            m_elements = new GuildRoomHouseRecipeElement[element_count];
        }

        for (int i = 0; i < element_count; i++)
        {
            // Each record is read from its own seek position, so the reads below must follow the
            // file's field order exactly or every later field shifts.
            dis.seekElementAt(i);
            GuildRoomHouseRecipeElement element = m_elements[i] = new GuildRoomHouseRecipeElement();

            element.id = dis.readInt();
            element.category = dis.readInt();
            element.need_level = dis.readInt();
            element.gp_min = dis.readInt();
            element.gp_max = dis.readInt();
            element.create_item = dis.readInt();
            element.create_time = dis.readFloat();
            element.exp = dis.readInt();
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

    public GuildRoomHouseRecipeElement Find(int id)
    {
        if (m_elements != null)
        {
            foreach (GuildRoomHouseRecipeElement element in m_elements)
            {
                if (element.id == id)
                {
                    return element;
                }
            }
        }

        return null;
    }

    /// <summary>
    /// Returns null rather than an empty list when nothing is loaded. When data is loaded, an empty
    /// list means no recipe fits.
    /// </summary>
    public List<GuildRoomHouseRecipeElement> GetMadePossibleList(int category, int gp)
    {
        if (m_elements != null)
        {
            List<GuildRoomHouseRecipeElement> ret = new List<GuildRoomHouseRecipeElement>();
            foreach (GuildRoomHouseRecipeElement element in m_elements)
            {
                // Both bounds are inclusive: with gp_min 100 and gp_max 200, a gp of 100 or 200
                // matches.
                if (element.category == category && element.gp_min <= gp && element.gp_max >= gp)
                {
                    ret.Add(element);
                }
            }
            return ret;
        }

        return null;
    }

    /// <summary>
    /// Collects the smallest gp_min and largest gp_max over recipes of the category whose
    /// need_level is at most level. For example, recipes (50, 120) and (80, 300) give 50 and 300.
    /// Returns false with both outputs set to 0 when the array is null or no recipe qualifies.
    /// </summary>
    public bool GetGPRange(int category, int level, out int gp_min, out int gp_max)
    {
        bool isValid = true;
        gp_min = int.MaxValue;
        gp_max = 0;
        if (m_elements != null)
        {
            foreach (GuildRoomHouseRecipeElement element in m_elements)
            {
                if (element.category != category || element.need_level > level)
                {
                    continue;
                }
                if (gp_min > element.gp_min)
                {
                    gp_min = element.gp_min;
                }
                if (gp_max < element.gp_max)
                {
                    gp_max = element.gp_max;
                }
            }
        }
        else
        {
            gp_min = 0;
            isValid = false;
        }
        // The starting pair is still in place, so no recipe passed the category and level filter.
        if (gp_min == int.MaxValue && gp_max == 0)
        {
            isValid = false;
            gp_min = 0;
            gp_max = 0;
        }
        return isValid;
    }
}

public class GuildRoomHouseRecipeElement
{
    public int id;
    public int category;
    public int need_level;
    public int gp_min;
    public int gp_max;
    public int create_item;
    public float create_time;
    public int exp;

    public GuildRoomHouseRecipeElement()
    {
    }

    /// <summary>
    /// Looks up create_item in the global item table and returns that item's generalValue1, or 0
    /// when the item is not found. It is recomputed on every read.
    /// </summary>
    public int create_furniture_id { get {
            int result = 0;
            ItemElement ele = GlobalResources.instance.itemData.find(create_item);
            if (ele != null)
            {
                result = ele.generalValue1;
            }
            return result;
        } }
}
