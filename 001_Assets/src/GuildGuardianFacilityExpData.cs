/*
 * Loads a table that maps item numbers to the experience they give each facility stat, and returns
 * the items that give any experience for one stat. Create fills the array in file order, and find
 * reads it without changing it.
 */
using Avabel;
using System.Collections.Generic;

public class GuildGuardianFacilityExpData : MasterData<GuildGuardianFacilityExpElement>
{
    public GuildGuardianFacilityExpData()
    {
    }
    
    protected override void Create(FileDataInputStream dis, short version, int element_count)
    {
        GuildGuardianFacilityExpElement[] array = this.elements = new GuildGuardianFacilityExpElement[element_count];
        for (int i = 0; i < element_count; i++)
        {
            dis.seekElementAt(i);
            GuildGuardianFacilityExpElement ele = array[i] = new GuildGuardianFacilityExpElement();
            ele.item_no = dis.readInt();
            ele.exp_hp = dis.readInt();
            ele.exp_atk = dis.readInt();
            ele.exp_matk = dis.readInt();
            ele.exp_def = dis.readInt();
            ele.exp_mdef = dis.readInt();
            ele.exp_cri = dis.readInt();
            ele.exp_cage = dis.readInt();
            ele.exp_revival_gp = dis.readInt();
        }
    }

    /// <summary>
    /// Picks the exp column that matches the eType value; for example, type 1 checks exp_atk.
    /// Matching rows are kept in file order. A type outside 0 to 7, including UNKNOWN, or a table
    /// not yet loaded gives an empty list rather than null.
    /// </summary>
    public List<GuildGuardianFacilityExpElement> find(int type)
    {
        GuildGuardianFacilityExpElement[] list = this.elements;
        // A new list is built on every call, so changes a caller makes to it do not reach the
        // table.
        List<GuildGuardianFacilityExpElement> ret = new List<GuildGuardianFacilityExpElement>();
        if (list == null)
        {
            return ret;
        }

        // 経験値が0のものは省く
        if(type == (int)GuildGuardianFacilityElement.eType.HP) {
            // Each branch has the same shape and differs only in the column it tests. A new stat
            // would need both a branch here and a matching case in GetExp.
            foreach (GuildGuardianFacilityExpElement ele in list)
            {
                if (ele.exp_hp > 0)
                {
                    ret.Add(ele);
                }
            }
        } else if(type == (int)GuildGuardianFacilityElement.eType.ATK) {
            foreach (GuildGuardianFacilityExpElement ele in list)
            {
                if (ele.exp_atk > 0)
                {
                    ret.Add(ele);
                }
            }
        } else if(type == (int)GuildGuardianFacilityElement.eType.MATK) {
            foreach (GuildGuardianFacilityExpElement ele in list)
            {
                if (ele.exp_matk > 0)
                {
                    ret.Add(ele);
                }
            }
        } else if(type == (int)GuildGuardianFacilityElement.eType.DEF) {
            foreach (GuildGuardianFacilityExpElement ele in list)
            {
                if (ele.exp_def > 0)
                {
                    ret.Add(ele);
                }
            }
        } else if(type == (int)GuildGuardianFacilityElement.eType.MDEF) {
            foreach (GuildGuardianFacilityExpElement ele in list)
            {
                if (ele.exp_mdef > 0)
                {
                    ret.Add(ele);
                }
            }
        } else if(type == (int)GuildGuardianFacilityElement.eType.CRI) {
            foreach (GuildGuardianFacilityExpElement ele in list)
            {
                if (ele.exp_cri > 0)
                {
                    ret.Add(ele);
                }
            }
        } else if(type == (int)GuildGuardianFacilityElement.eType.CAGE) {
            foreach (GuildGuardianFacilityExpElement ele in list)
            {
                if (ele.exp_cage > 0)
                {
                    ret.Add(ele);
                }
            }
        } else if(type == (int)GuildGuardianFacilityElement.eType.REVIVAL_GP) {
            foreach (GuildGuardianFacilityExpElement ele in list)
            {
                if (ele.exp_revival_gp > 0)
                {
                    ret.Add(ele);
                }
            }
        }
        
        return ret;
    }
}
