/*
 * Loads the monster race table from a versioned binary stream into an array of MonsterRaceElement
 * records. Outside Japanese it swaps in localized names, and it offers lookup by id and a filter
 * for records flagged for the mob book. Create(byte[]) wraps the bytes in a stream over their full
 * length and hands it to create(InputStream). That method calls dispose first, so a reload
 * replaces the previous table.
 */
using System;
using UnityEngine;

public class MonsterRaceData : Avabel.ICreate
{
    public int element_count;

    public MonsterRaceElement[] elements;

    public MonsterRaceData()
    {
    }

    public bool Create(byte[] bytes)
    {
        return this.create(bytes, bytes.Length);
    }

    public bool create(byte[] bytes, int size)
    {
        ByteArrayInputStream byteArrayInputStream = new ByteArrayInputStream(bytes, size);
        if (null == byteArrayInputStream)
        {
            return false;
        }
        bool result = this.create(byteArrayInputStream);
        byteArrayInputStream = null;
        return result;
    }

    public bool create(InputStream ist)
    {
        this.dispose();
        FileDataInputStream fileDataInputStream = new FileDataInputStream(ist);
        short version;
        fileDataInputStream.readHeader(out version);
        // A count of zero or less leaves elements null, since dispose has just cleared it, and the
        // loop below does not run.
        this.element_count = fileDataInputStream.readInt();
        if (this.element_count > 0)
        {
            this.elements = new MonsterRaceElement[this.element_count];
        }
        for (int i = 0; i < this.element_count; i++)
        {
            fileDataInputStream.seekElementAt(i);
            MonsterRaceElement monsterRaceElement = this.elements[i] = new MonsterRaceElement();
            monsterRaceElement.id = fileDataInputStream.readByte();
            monsterRaceElement.name = fileDataInputStream.readUtf8Len1();
            // Version 0 data has no mob book flag, so display_mobbook stays false for it.
            if (1 <= version)
            {
                monsterRaceElement.display_mobbook = fileDataInputStream.readBool();
            }
            if (LanguageType.Japanese != StringTable.languageType)
            {
                string value;
                // The id padded to six digits is tried first, then the plain id: for id 7 the keys
                // are MonsterRaces000007_1 and then MonsterRaces7_1. If neither key exists, the
                // name read from the file stays.
                if (StringTable.XlsDataDictionary.TryGetValue("MonsterRaces" + string.Format("{0:000000}", monsterRaceElement.id) + "_1", out value))
                {
                    monsterRaceElement.name = value;
                }
                else if (StringTable.XlsDataDictionary.TryGetValue("MonsterRaces" + monsterRaceElement.id + "_1", out value))
                {
                    monsterRaceElement.name = value;
                }
            }
        }
        return true;
    }

    public void dispose()
    {
        if (null != this.elements)
        {
            for (int i = 0; i < this.element_count; i++)
            {
                if (null != this.elements[i])
                {
                    this.elements[i] = null;
                }
            }
            this.elements = null;
            this.element_count = 0;
        }
    }

    /// <summary>
    /// Linear search that returns the first record whose id matches, or null when none does.
    /// </summary>
    public MonsterRaceElement find(byte value)
    {
        MonsterRaceElement[] array = this.elements;
        for (int i = 0; i < array.Length; i++)
        {
            MonsterRaceElement monsterRaceElement = array[i];
            if (monsterRaceElement != null)
            {
                if (monsterRaceElement.id == value)
                {
                    return monsterRaceElement;
                }
            }
        }
        return null;
    }

    public MonsterRaceElement[] GetDisplayMobBookElements()
    {
        return Array.FindAll(this.elements, (MonsterRaceElement element) => element.display_mobbook);
    }
}
