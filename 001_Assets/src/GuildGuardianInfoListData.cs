/*
 * Loads per-mob display and stat data for guild guardians and looks up a row by mob number. Create
 * fills the array in file order. find returns the first row whose mob_no matches, or null when
 * none does or nothing is loaded.
 */
using Avabel;

public class GuildGuardianInfoListData : MasterData<GuildGuardianInfoListElement>
{
    public GuildGuardianInfoListData()
    {
    }
    
    protected override void Create(FileDataInputStream dis, short version, int element_count)
    {
        GuildGuardianInfoListElement[] array = this.elements = new GuildGuardianInfoListElement[element_count];
        for (int i = 0; i < element_count; i++)
        {
            dis.seekElementAt(i);
            GuildGuardianInfoListElement ele = array[i] = new GuildGuardianInfoListElement();
            ele.mob_no = dis.readInt();
            ele.cost_gp = dis.readInt();
            ele.y_correction = dis.readFloat();
            ele.scale = dis.readFloat();
            // The six stat floats exist only from version 1, so older rows keep the constructor
            // defaults of 0.
            if (version >= 1) {
                ele.hp = dis.readFloat();
                ele.atk = dis.readFloat();
                ele.matk = dis.readFloat();
                ele.def = dis.readFloat();
                ele.mdef = dis.readFloat();
                ele.cri = dis.readFloat();
            }
        }
    }

    public GuildGuardianInfoListElement find(int mob_no)
    {
        GuildGuardianInfoListElement[] list = this.elements;
        if (list == null) {
            return null;
        }

        foreach (GuildGuardianInfoListElement ele in list)
        {
            if (ele.mob_no == mob_no)
            {
                return ele;
            }
        }
        return null;
    }
}
