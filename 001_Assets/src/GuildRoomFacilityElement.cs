/// <summary>
/// Holds one guild room facility as public fields, including a separate table id for each of the
/// four seed kinds. Level-up lookups pass level_up_table to the shared guildRoomFarmLevelUpData,
/// and GetSectionID chooses one of the four table ids by seed kind.
/// </summary>
public class GuildRoomFacilityElement
{
    public int id;
    public string name;
    public int type;
    public int field_no;
    public int level_up_table;
    public int min_rental_day;
    public int max_rental_day;
    public int cost;
    public int farm_table;
    public int fish_table;
    public int mine_table;
    public int tree_table;
    public string description;

    public GuildRoomFacilityElement()
    {

    }

    /// <summary>
    /// The result comes wholly from FindInExp, which is given this facility's level_up_table
    /// together with exp.
    /// </summary>
    public GuildRoomFarmLevelUpElement GetLevelUpTableInExp(int exp)
    {
        return GlobalResources.instance.guildRoomFarmLevelUpData.FindInExp(this.level_up_table, exp);
    }

    public GuildRoomFarmLevelUpElement GetLevelUpTableInLevel(int level)
    {
        return GlobalResources.instance.guildRoomFarmLevelUpData.FindInLevel(this.level_up_table, level);
    }

    /// <summary>
    /// This is true only when type equals kGuardianRoom.
    /// </summary>
    public bool is_permanent_open
    {
        get {
            return type == (int)GuildRoomFacilityData.FacilityType.kGuardianRoom;
        }
    }

    /// <summary>
    /// Maps a kind constant to the matching table id; kindIdFish returns fish_table, and any
    /// unknown kind returns 0.
    /// </summary>
    public int GetSectionID(int farm_kind)
    {
        switch (farm_kind)
        {
            case GuildRoomSeedItemElement.kindIdFarm:
                return farm_table;
            case GuildRoomSeedItemElement.kindIdFish:
                return fish_table;
            case GuildRoomSeedItemElement.kindIdMine:
                return mine_table;
            case GuildRoomSeedItemElement.kindIdTree:
                return tree_table;
            default:
                break;
        }
        return 0;
    }
}
