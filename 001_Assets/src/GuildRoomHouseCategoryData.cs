/*
 * Loads guild room house category records from a binary stream into an array and looks them up by
 * category number or by name. Create wraps the bytes in a ByteArrayInputStream and passes it to
 * create(InputStream). That method first clears the old records through dispose, then reads a
 * header version and a record count, seeks to each record and fills one element from fixed fields.
 * Files of version 1 or later also carry a name, and non-Japanese languages replace it from the
 * string table. The Find methods scan the array in order and return the first match.
 */
using System;
using UnityEngine;

public class GuildRoomHouseCategoryData : Avabel.ICreate
{
    /// <summary>
    /// Starts as an empty array, so elements is non-null before any load; after a load with a count
    /// of zero or less it stays null, because dispose has already cleared it.
    /// </summary>
    GuildRoomHouseCategoryElement[] m_elements = new GuildRoomHouseCategoryElement[0];

    public GuildRoomHouseCategoryData()
    {
    }

    public GuildRoomHouseCategoryElement[] elements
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
        // Drops the previous records so a reload never mixes old and new entries.
        dispose();

        FileDataInputStream dis = new FileDataInputStream(ist);
        short version;
        dis.readHeader(out version);
        int element_count = dis.readInt();
        if (element_count > 0)
        {
            m_elements = new GuildRoomHouseCategoryElement[element_count];
        }

        for (int i = 0; i < element_count; i++)
        {
            // Each record is read after repositioning the reader to index i rather than relying on
            // where the previous record's reads ended.
            dis.seekElementAt(i);
            GuildRoomHouseCategoryElement element = m_elements[i] = new GuildRoomHouseCategoryElement();

            element.category = dis.readInt();
            element.key_item_id = dis.readInt();
            element.need_level = dis.readInt();
            // Dates are stored as "yyyyMMdd" text; an empty or unparseable string leaves the date
            // null, which callers see as no limit set.
            string readStr = dis.readUtf8Len1();
            DateTime readDate;
            if (!string.IsNullOrEmpty(readStr) && DateTime.TryParseExact(readStr, "yyyyMMdd", null, System.Globalization.DateTimeStyles.None, out readDate))
            {
                element.start_date = readDate;
            }
            readStr = dis.readUtf8Len1();
            if (!string.IsNullOrEmpty(readStr) && DateTime.TryParseExact(readStr, "yyyyMMdd", null, System.Globalization.DateTimeStyles.None, out readDate))
            {
                element.end_date = readDate;
            }
            element.material_wood = dis.readInt();
            element.material_stone = dis.readInt();
            // Version 0 files carry no name, so name stays null unless a translation below fills
            // it, and Find(string) cannot match such records.
            if (version >= 1)
            {
                element.name = dis.readUtf8Len1();
            }
            if (StringTable.languageType != LanguageType.Japanese)
            {
                string texData;
                // Tries the category zero-padded to nine digits first, then unpadded; category 12
                // looks up "GuildRoomHouseCategory000000012_1", then "GuildRoomHouseCategory12_1",
                // and the first hit becomes the name.
                if (StringTable.XlsDataDictionary.TryGetValue("GuildRoomHouseCategory" + string.Format("{0:000000000}", element.category) + "_1", out texData)
                    || StringTable.XlsDataDictionary.TryGetValue("GuildRoomHouseCategory" + element.category + "_1", out texData))
                {
                    element.name = texData;
                }
            }
        }

        return true;
    }

    public void dispose()
    {
        if (m_elements != null)
        {
            // Clears each slot from last to first, then releases the array itself.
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
    /// Returns null when nothing is loaded or no category matches; with duplicate categories the
    /// earliest record wins.
    /// </summary>
    public GuildRoomHouseCategoryElement Find(int category)
    {
        if (m_elements != null)
        {
            foreach (GuildRoomHouseCategoryElement element in m_elements)
            {
                if (element.category == category)
                {
                    return element;
                }
            }
        }

        return null;
    }
    /// <summary>
    /// Compares with ordinary string equality against the name as loaded, so after translation the
    /// caller must pass the name in the current language.
    /// </summary>
    public GuildRoomHouseCategoryElement Find(string name)
    {
        if (m_elements != null)
        {
            foreach (GuildRoomHouseCategoryElement element in m_elements)
            {
                if (element.name == name)
                {
                    return element;
                }
            }
        }

        return null;
    }
}



public class GuildRoomHouseCategoryElement
{
    public int category;
    public int key_item_id;
    public int need_level;
    /// <summary>
    /// Nullable so that a missing or unparseable date in the data stays distinguishable from a real
    /// date.
    /// </summary>
    public DateTime? start_date;
    public DateTime? end_date;
    public int material_wood;
    public int material_stone;
    public string name;

    public GuildRoomHouseCategoryElement()
    {
    }
}
