/*
 * Loads guild guardian facility rows, indexes them by their type value, and returns them by number
 * or as a type group ordered by experience. Create rebuilds both the elements array and
 * elementsTypeDictionary on each load, adding rows to their type list in file order. find scans
 * the array, and GetListFromType copies one group and sorts the copy.
 */
using Avabel;
using System.Collections.Generic;
using System;

public class GuildGuardianFacilityData : MasterData<GuildGuardianFacilityElement>
{
    public Dictionary<int, List<GuildGuardianFacilityElement>> elementsTypeDictionary;

    public GuildGuardianFacilityData()
    {
    }

    protected override void Create(FileDataInputStream dis, short version, int element_count)
    {
        GuildGuardianFacilityElement[] array = this.elements = new GuildGuardianFacilityElement[element_count];
        this.elementsTypeDictionary = new Dictionary<int, List<GuildGuardianFacilityElement>>();

        for (int i = 0; i < element_count; i++)
        {
            dis.seekElementAt(i);
            GuildGuardianFacilityElement ele = array[i] = new GuildGuardianFacilityElement();
            ele.no = dis.readInt();
            ele.name = dis.readUtf8Len1();
            ele.rank = dis.readInt();
            ele.check_skill_type = dis.readInt();
            ele.check_skill_lv = dis.readInt();
            // exp_long first receives a 32-bit value. From version 1, a 64-bit field read after
            // text overwrites it.
            ele.exp_long = dis.readInt();
            ele.type = dis.readInt();
            ele.value = dis.readInt();
            ele.text = dis.readUtf8Len1();
            if (version >= 1) {
                ele.exp_long = dis.readLongLong();
            }

            string stringTableText;
            // Suffix _1 replaces name and _2 replaces text, for example GuildGuardianFacility12_1
            // for no 12.
            if(StringTable.languageType != LanguageType.Japanese)
            {
                if(StringTable.XlsDataDictionary.TryGetValue("GuildGuardianFacility" + ele.no + "_1", out stringTableText)) {
                    ele.name = stringTableText;
                }
                if(StringTable.XlsDataDictionary.TryGetValue("GuildGuardianFacility" + ele.no + "_2", out stringTableText)) {
                    ele.text = stringTableText;
                }
            }

            // Creates the list the first time a type appears.
            if(!this.elementsTypeDictionary.ContainsKey(ele.type)) {
                List<GuildGuardianFacilityElement> pushTargetList = new List<GuildGuardianFacilityElement>();
                this.elementsTypeDictionary[ele.type] = pushTargetList;
            }
            this.elementsTypeDictionary[ele.type].Add(ele);
        }
    }

    public GuildGuardianFacilityElement find(int no)
    {
        GuildGuardianFacilityElement[] list = this.elements;
        if (list == null)
        {
            return null;
        }

        foreach (GuildGuardianFacilityElement ele in list)
        {
            if (ele.no == no)
            {
                return ele;
            }
        }
        return null;
    }

    /// <summary>
    /// An unknown type gets a new empty list. A known type returns a copy sorted by exp_long
    /// ascending, so callers can change it without touching the dictionary. Explicit comparisons
    /// are used because subtracting two longs would not fit the int result.
    /// </summary>
    public List<GuildGuardianFacilityElement> GetListFromType(int type) {
        if(!this.elementsTypeDictionary.ContainsKey(type)) {
            return new List<GuildGuardianFacilityElement>();
        }
        List<GuildGuardianFacilityElement> list = new List<GuildGuardianFacilityElement>(this.elementsTypeDictionary[type]);
        list.Sort(delegate(GuildGuardianFacilityElement ele,GuildGuardianFacilityElement ele2) {
            if(ele.exp_long > ele2.exp_long) {
                return 1;
            } else if(ele.exp_long < ele2.exp_long) {
                return -1;
            }
            return 0;
        });
        return list;
    }
}
