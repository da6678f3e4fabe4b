/*
 * Loads guild room facility rows from a byte buffer, applies localized names and descriptions
 * outside Japanese, and looks up rows by id. The byte overloads wrap the buffer in a stream and
 * call create(InputStream). That method calls dispose first, so each load starts from an empty
 * array. Find and GetSectionID scan m_elements linearly, and GetSectionID passes the farm kind on
 * to the matching element.
 */
using Avabel;

public class GuildRoomFacilityData : ICreate
{
    /// <summary>
    /// Starts as an empty array rather than null, so Find and GetSectionID can loop before any
    /// load.
    /// </summary>
    private GuildRoomFacilityElement[] m_elements = new GuildRoomFacilityElement[0];

    public enum FacilityType
    {
        kGuardianRoom = 1,
        kFarm = 2,
    }

    public GuildRoomFacilityData()
    {
    }

    public GuildRoomFacilityElement[] elements
    {
        get {
            return m_elements;
        }
    }

	public bool Create(byte[] bytes)
	{
		return create(bytes, bytes.Length);
	}

	public bool create(byte[] bytes, int size)
	{
		var bis = new ByteArrayInputStream(bytes,size);
		if(bis == null) {return false;}
		bool res = create(bis);
		bis = null;
		return res;
	}

	public bool create(InputStream ist)
	{
		dispose();
		FileDataInputStream dis = new FileDataInputStream(ist);
		short version;
		dis.readHeader(out version);
		int element_count = dis.readInt();
		// For a count of zero or less, the empty array left by dispose stays in place and the loop
		// below does not run.
		if(element_count > 0) {
			this.m_elements = new GuildRoomFacilityElement[element_count];
		}
		for(int i=0; i<element_count; i++)
		{
            dis.seekElementAt(i);
            GuildRoomFacilityElement ele = this.elements[i] = new GuildRoomFacilityElement();
            ele.id = dis.readInt();
            ele.name = dis.readUtf8Len1();
            ele.type = dis.readInt();
            ele.field_no = dis.readInt();
            ele.level_up_table = dis.readInt();
            ele.min_rental_day = dis.readInt();
            ele.max_rental_day = dis.readInt();
            ele.cost = dis.readInt();
            ele.farm_table = dis.readInt();
            ele.fish_table = dis.readInt();
            ele.mine_table = dis.readInt();
            ele.tree_table = dis.readInt();
            // description is read only from version 1 on.
            if( version >= 1 ) ele.description = dis.readUtf8Len2();
            if(StringTable.languageType != LanguageType.Japanese) {
                string stringTableText;
                // Tries a nine-digit zero-padded key before the plain one; for id 7 that is
                // GuildRoomFacility000000007_1, then GuildRoomFacility7_1. Suffix _1 fills name
                // and _2 fills description.
                if(StringTable.XlsDataDictionary.TryGetValue("GuildRoomFacility" + string.Format("{0:000000000}", ele.id) + "_1", out stringTableText) ||
                    StringTable.XlsDataDictionary.TryGetValue("GuildRoomFacility" + ele.id + "_1", out stringTableText)) {
                    ele.name = stringTableText;
                }
                if(StringTable.XlsDataDictionary.TryGetValue("GuildRoomFacility" + string.Format("{0:000000000}", ele.id) + "_2", out stringTableText) ||
                    StringTable.XlsDataDictionary.TryGetValue("GuildRoomFacility" + ele.id + "_2", out stringTableText)) {
                    ele.description = stringTableText;
                }
            }
        }
        
        return true;
    }

    /// <summary>
    /// Clears each slot and then swaps in a new empty array, so the elements getter does not return
    /// null after this.
    /// </summary>
    public void dispose()
    {
        if (m_elements != null)
        {
            for (int i = m_elements.Length - 1; i >= 0; --i)
            {
                if (m_elements[i] != null)
                {
                    m_elements[i] = null;
                }
            }
            m_elements = new GuildRoomFacilityElement[0];
        }
    }
    
    public GuildRoomFacilityElement Find(int id)
    {
        foreach (GuildRoomFacilityElement info in m_elements)
        {
            if( info.id == id )
            {
                return info;
            }
        }

        return null;
    }

    /// <summary>
    /// Returns 0 when no row has the id. Otherwise the result comes from that element's own
    /// GetSectionID for the farm kind.
    /// </summary>
    public int GetSectionID(int id, int farm_kind)
    {
        foreach (GuildRoomFacilityElement info in m_elements)
        {
            if (info.id == id)
            {
                return info.GetSectionID(farm_kind);
            }
        }
        return 0;
    }
}
