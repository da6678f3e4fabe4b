/*
 * Loads sheathe placement settings from a binary file and finds the entry for a pair of right and
 * left weapon categories. Create passes the whole array to create(bytes, size), which wraps it in
 * a stream for create(stream). That method first disposes any earlier data, then reads the header
 * and the element count. It then fills two slots per element, each with a category, storage name,
 * position, rotation and start time. Find adjusts the left weapon before it matches slot 0 against
 * the right weapon and slot 1 against the left.
 */
using UnityEngine;

public class SheatheSettingsData : Avabel.ICreate
{
    public int element_count;
    public SheatheSettingsElement[] elements;

    readonly int DUAL_TYPE_OFFSET = 150;

    public SheatheSettingsData()
    {
        element_count = 0;
        elements = null;      // elements

    }

    public bool Create(byte[] bytes)
    {
        return create(bytes, bytes.Length);
    }

    public bool create(byte[] bytes, int size)
    {
        ByteArrayInputStream ist = new ByteArrayInputStream(bytes, size);
        if (ist == null)
        {
            return false;
        }

        bool result = create(ist);
        ist = null;
        return result;
    }

    public bool create(InputStream ist)
    {
        short version;
        dispose();                                                    // <- 解放

        FileDataInputStream dis = new FileDataInputStream(ist);
        dis.readHeader(out version);

        // element_count
        element_count = dis.readInt();

        // A count of zero or below leaves elements null, and the loop below does not run.
        if (element_count > 0)
        {
            elements = new SheatheSettingsElement[element_count];
        }

        for (int i = 0; i < element_count; i++)
        {
            dis.seekElementAt(i);

            var ele = elements[i] = new SheatheSettingsElement();

            // SheatheData is a struct, so its fields are written through the array element itself;
            // copying it into a local variable first would change only the copy.
            for(int j = 0 ; j < ele.sheath_datas.Length ; ++j)
            {
                ele.sheath_datas[j].weaponCategoryNo = dis.readByte();
                ele.sheath_datas[j].storage_name = dis.readUtf8Len1();
                ele.sheath_datas[j].set_position.x = dis.readFloat();
                ele.sheath_datas[j].set_position.y = dis.readFloat();
                ele.sheath_datas[j].set_position.z = dis.readFloat();
                ele.sheath_datas[j].set_rotation.x = dis.readFloat();
                ele.sheath_datas[j].set_rotation.y = dis.readFloat();
                ele.sheath_datas[j].set_rotation.z = dis.readFloat();
                ele.sheath_datas[j].set_start_time = dis.readFloat();
            }
        }
        return true;
    }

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
            elements = null;                  // elements
            element_count = 0;

        }
    }

    public SheatheSettingsElement Find(byte r_wep,byte l_wep,byte dual_type)
    {
		if(l_wep == 52)
		{
			l_wep = 0;
		}


        // For example, r_wep 3, l_wep 52 and dual_type 1 search for the pair 3 and 0, and r_wep 3,
        // l_wep 7 and dual_type 0 also search for 3 and 0.
        if(dual_type == 0 && l_wep != 0)
		{
			l_wep = 0;
		}

    	for(int i = 0; i < element_count; i++)
    	{
            if(elements[i].sheath_datas[0].weaponCategoryNo == r_wep && elements[i].sheath_datas[1].weaponCategoryNo == l_wep)
    		{
    			return elements[i];
    		}
    	}
    	return null;
    }
}
