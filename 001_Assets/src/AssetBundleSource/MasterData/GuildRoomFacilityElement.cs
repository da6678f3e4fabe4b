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

    public GuildRoomFarmLevelUpElement GetLevelUpTableInExp(int exp)
    {
        return GlobalResources.instance.guildRoomFarmLevelUpData.FindInExp(this.level_up_table, exp);
    }

    public GuildRoomFarmLevelUpElement GetLevelUpTableInLevel(int level)
    {
        return GlobalResources.instance.guildRoomFarmLevelUpData.FindInLevel(this.level_up_table, level);
    }

    public bool is_permanent_open
    {
        get {
            return type == (int)GuildRoomFacilityData.FacilityType.kGuardianRoom;
        }
    }

    public int GetSectionID(int farm_kind)
    {
        switch (farm_kind)
        {
            case (int)GuildRoomFarmCropElement.farm_kind.kFarm:
                return farm_table;
            case (int)GuildRoomFarmCropElement.farm_kind.kFish:
                return fish_table;
            case (int)GuildRoomFarmCropElement.farm_kind.kMine:
                return mine_table;
            case (int)GuildRoomFarmCropElement.farm_kind.kTree:
                return tree_table;
            default:
                break;
        }
        return 0;
    }
}
