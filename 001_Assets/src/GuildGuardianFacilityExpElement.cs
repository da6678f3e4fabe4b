/// <summary>
/// Holds one item's experience values, one column per facility stat, in the order the table stores
/// them. GetExp maps an eType value passed as an int to the matching column, so type 3 returns
/// exp_def and type 7 returns exp_revival_gp. Any other value, UNKNOWN included, returns 0. The
/// constructor zeroes every column, and GuildGuardianFacilityExpData.find treats a 0 column as
/// giving no experience for that stat.
/// </summary>
public class GuildGuardianFacilityExpElement
{
    public int item_no;

    public int exp_hp;

    public int exp_atk;

    public int exp_matk;

    public int exp_def;

    public int exp_mdef;
    
    public int exp_cri;

    public int exp_cage;

    public int exp_revival_gp;

    public GuildGuardianFacilityExpElement()
    {
        this.item_no = 0;
        this.exp_hp = 0;
        this.exp_atk = 0;
        this.exp_matk = 0;
        this.exp_def = 0;
        this.exp_mdef = 0;
        this.exp_cri = 0;
        this.exp_cage = 0;
        this.exp_revival_gp = 0;
    }

    public int GetExp(int type)
    {
        if (type == (int)GuildGuardianFacilityElement.eType.HP) {
            return this.exp_hp;
        } else if(type == (int)GuildGuardianFacilityElement.eType.ATK) {
            return this.exp_atk;
        } else if(type == (int)GuildGuardianFacilityElement.eType.MATK) {
            return this.exp_matk;
        } else if(type == (int)GuildGuardianFacilityElement.eType.DEF) {
            return this.exp_def;
        } else if(type == (int)GuildGuardianFacilityElement.eType.MDEF) {
            return this.exp_mdef;
        } else if(type == (int)GuildGuardianFacilityElement.eType.CRI) {
            return this.exp_cri;
        } else if(type == (int)GuildGuardianFacilityElement.eType.CAGE) {
            return this.exp_cage;
        } else if(type == (int)GuildGuardianFacilityElement.eType.REVIVAL_GP) {
            return this.exp_revival_gp;
        }
        return 0;
    }
}
