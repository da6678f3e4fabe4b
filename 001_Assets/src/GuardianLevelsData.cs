/*
 * Loads the guardian level table and answers lookups by accumulated experience or by level. Create
 * fills the base elements array in file order. find and findFromLevel only read that array, and
 * getMaxStatusPoint reads its last row.
 */
using Avabel;
using System;
using System.Collections.Generic;

public class GuardianLevelsData : MasterData<GuardianLevelsElement>
{
	public GuardianLevelsData()
	{
	}

    protected override void Create(FileDataInputStream dis, short version, int element_count)
    {
        GuardianLevelsElement[] array = this.elements = new GuardianLevelsElement[element_count];
        for (int i = 0; i < element_count; i++)
        {
            dis.seekElementAt(i);
            GuardianLevelsElement ele = array[i] = new GuardianLevelsElement();
            ele.level = dis.readShort();
            ele.exp = dis.readInt();
            ele.point = dis.readInt();
        }
    }

    public GuardianLevelsElement find(int exp)
    {
        GuardianLevelsElement[] list = this.elements;
        if (list == null)
        {
            return null;
        }
        
        // Sorts a copy by exp, highest first, so the first row with exp at or below the given
        // value is the highest level reached. With rows at exp 0, 100 and 300, an exp of 250
        // returns the row at 100. The stored array keeps its order, and an exp below every row
        // gives null.
        List<GuardianLevelsElement> sortedList = new List<GuardianLevelsElement>(list);
        sortedList.Sort(delegate(GuardianLevelsElement ele,GuardianLevelsElement ele2) {
            return ele2.exp - ele.exp;
        });

        return sortedList.Find(delegate(GuardianLevelsElement ele) {
            return ele.exp <= exp;
        });
    }

    public GuardianLevelsElement findFromLevel(int level)
    {
        GuardianLevelsElement[] list = this.elements;
        if (list == null)
        {
            return null;
        }

        foreach (GuardianLevelsElement ele in list)
        {
            if (ele.level == level)
            {
                return ele;
            }
        }
        return null;
    }

    public int getMaxStatusPoint() {
        // Takes the last row in file order as the maximum, so it relies on the table ending with
        // its top level.
        GuardianLevelsElement ele = this.elements[this.elements.Length - 1];
        if(ele != null) {
            return ele.point;
        }
        return 0;
    }
}
