/// <summary>
/// Holds one parsed menu entry for a WvW control object, plus two helpers for its type-specific
/// numbers. WvWControlObjectMenuElement stores the raw type byte and exposes boolean properties
/// that compare it against CONTROL_MENU_TYPE members. Which fields carry meaningful values depends
/// on that type, so most fields of any given entry stay at their defaults. Heal entries carry a
/// WvWControlHealInfo that turns spent crystals and a rank into a point amount, and add-MHP entries
/// use three AddStatusInfo slots.
/// </summary>
public class AddStatusInfo
{
    public int add_max;
    public int occupy_time;
    public int cost;

    public AddStatusInfo()
    {
        this.add_max = 0;
        this.occupy_time = 0;
        this.cost = 0;
    }

    public override string ToString()
    {
        // Joins add_max, occupy_time and cost with colons, e.g. 5:60:0; the element's ToString
        // embeds three of these strings.
        return string.Format( "{0}:{1}:{2}", add_max, occupy_time, cost );
    }
}

/// <summary>
/// A pair of rates read from a heal entry's text columns; only the constructor sets them, and there
/// are no setters.
/// </summary>
public class WvWControlHealInfo
{
    private double heal_rate;
    private double heal_rank_rate;
    public WvWControlHealInfo( double heal_rate, double heal_rank_rate )
    {
        this.heal_rate = heal_rate;
        this.heal_rank_rate = heal_rank_rate;
    }

    public double HealRate
    {
        get
        {
            return heal_rate;
        }
    }

    public double HealRankRate
    {
        get
        {
            return heal_rank_rate;
        }
    }

    /// <summary>
    /// Scales crystals by the base rate, adds HealRankRate for each rank step, then truncates
    /// toward zero. With use_crystal 10, HealRate 1.5, rank_id 2 and HealRankRate 0.1, the result
    /// is (int)(10 * 1.5 * 1.2) = 18. A rank_id of 0 gives just use_crystal * HealRate.
    /// </summary>
    public int GetHealPoint( int rank_id, int use_crystal )
    {
        return (int)(use_crystal * HealRate * (1 + rank_id * HealRankRate));
    }
}

public class WvWControlObjectMenuElement
{
    public int object_control_id;
    /// <summary>
    /// Raw CONTROL_MENU_TYPE value; the is... properties and ToString read it, and the loader's
    /// switch on it decides which fields below get filled.
    /// </summary>
    public byte type;
    public bool enable_obelisk;
    public bool enable_gatedef;
    public bool enable_core;
    public AddStatusInfo[] add_info;
    public int charge_min;
    public int charge_max;
    public int charge_interval;
    public int summon_need_cost;
    public int summon_rule;
    public int summon_rule_option;
    public int add_defmdef_need_cost;
    public int add_defmdef_occupy_time;
    public int add_defmdef_num;
    public int createWeaponID;
    public int createWeaponObjID;


    public int id;
    public string skill_name;
    public string skill_explain;
    public string icon_name;
    /// <summary>
    /// Stays null unless assigned; the loader assigns it only for HEAL entries.
    /// </summary>
    WvWControlHealInfo healInfo;
    int wvw_move_id;

    public WvWControlObjectMenuElement()
    {
        // Always three pre-created slots, so ADD_MHP parsing and ToString can index 0 to 2 without
        // null checks; the strings also start empty rather than null.
        add_info = new AddStatusInfo[ 3 ];
        for ( int i = 0; i < add_info.Length; i++ )
        {
            add_info[ i ] = new AddStatusInfo();
        }

        skill_name = string.Empty;
        skill_explain = string.Empty;
        icon_name = string.Empty;
    }

    public WvWControlHealInfo HealInfo
    {
        get
        {
            return healInfo;
        }
        set
        {
            healInfo = value;
        }
    }

    public int WvWMoveId
    {
        get
        {
            return wvw_move_id;
        }
        set
        {
            wvw_move_id = value;
        }
    }

    /// <summary>
    /// Each is... property compares the byte with one enum member; members such as CLEANING or the
    /// DOPING levels have no property and must be compared against type directly.
    /// </summary>
    public bool isHealMenu
    {
        get
        {
            return type == (byte)CONTROL_MENU_TYPE.HEAL;
        }
    }

    public bool isAddMHPMenu
    {
        get
        {
            return type == (byte)CONTROL_MENU_TYPE.ADD_MHP;
        }
    }

    public bool isChargeMenu
    {
        get
        {
            return type == (byte)CONTROL_MENU_TYPE.CHARGE;
        }
    }

    public bool isPassMenu
    {
        get
        {
            return type == (byte)CONTROL_MENU_TYPE.PASS;
        }
    }

    public bool isTransportMenu
    {
        get
        {
            return type == (byte)CONTROL_MENU_TYPE.TRANSPORT;
        }
    }

    public bool isSpSummonLv1Menu
    {
        get
        {
            return type == (byte)CONTROL_MENU_TYPE.SP_SUMMON_LV1;
        }
    }

    public bool isSpSummonLv2Menu
    {
        get
        {
            return type == (byte)CONTROL_MENU_TYPE.SP_SUMMON_LV2;
        }
    }

    public bool isSpSummonLv3Menu
    {
        get
        {
            return type == (byte)CONTROL_MENU_TYPE.SP_SUMMON_LV3;
        }
    }

    public bool isAddDefMdefLv1Menu
    {
        get
        {
            return type == (byte)CONTROL_MENU_TYPE.ADD_DEF_MDEF_LV1;
        }
    }

    public bool isAddDefMdefLv2Menu
    {
        get
        {
            return type == (byte)CONTROL_MENU_TYPE.ADD_DEF_MDEF_LV2;
        }
    }

    public bool isAddDefMdefLv3Menu
    {
        get
        {
            return type == (byte)CONTROL_MENU_TYPE.ADD_DEF_MDEF_LV3;
        }
    }

    public bool isMove
    {
        get
        {
            return type == (byte)CONTROL_MENU_TYPE.MOVE;
        }
    }

    public bool isCreateWeapon
    {
        get
        {
            return type == (byte)CONTROL_MENU_TYPE.CREATE_WEAPON;
        }
    }

    public override string ToString()
    {
        // The enum casts print member names, or the bare number for a value with no member.
        return string.Format( "object_control_id:{0} type:{1} enable_obelisk:{2} enable_gatedef:{3} enable_core:{4}\nadd_info[0]:({5}) [1]:({6}) [2]:({7})\ncharge_min:{8} charge_max:{9} charge_interval:{10}\nsummon_need_cost:{11} summon_rule:{12} summon_rule_option:{13}\nadd_defmdef_need_cost:{14} add_defmdef_occupy_time:{15} add_defmdef_num:{16}\n",
            this.object_control_id,
            (CONTROL_MENU_TYPE)this.type,
            this.enable_obelisk,
            this.enable_gatedef,
            this.enable_core,
            add_info[ 0 ].ToString(),
            add_info[ 1 ].ToString(),
            add_info[ 2 ].ToString(),
            charge_min,
            charge_max,
            charge_interval,
            summon_need_cost,
            (SPECIAL_SUMMON_RULE)summon_rule,
            summon_rule_option,
            add_defmdef_need_cost,
            add_defmdef_occupy_time,
            add_defmdef_num
        );
    }

    /// <summary>
    /// The enum is byte-backed so its values fit the type field directly. The numbering does not
    /// follow feature groups: ADD_DEF_MDEF_LV1 is 4 but LV2 and LV3 are 10 and 11, so compare
    /// members, not ranges.
    /// </summary>
    public enum CONTROL_MENU_TYPE : byte
    {
        INVALID = 0,
        HEAL = 1,
        ADD_MHP = 2,
        CHARGE = 3,
        ADD_DEF_MDEF_LV1 = 4,
        PASS = 5,
        TRANSPORT = 6,
        SP_SUMMON_LV1 = 7,
        SP_SUMMON_LV2 = 8,
        SP_SUMMON_LV3 = 9,
        ADD_DEF_MDEF_LV2 = 10,
        ADD_DEF_MDEF_LV3 = 11,
        MOVE = 12,
        CREATE_WEAPON = 13,
        CLEANING = 14,
        PASS_FIELD = 15,
        WVW_MOVE_MOVE = 16,
        LIVES_RECOVERY = 17,
        INCREASE_MAX = 18,
        PASORD_SMON = 19,
        DOPING_LV1 = 20,
        DOPING_LV2 = 21,
        DOPING_LV3 = 22,
        APRAIL_DEFENCE_LV1 = 23,
        APRAIL_DEFENCE_LV2 = 24,
        APRAIL_DEFENCE_LV3 = 25,
    }

    /// <summary>
    /// Kept in summon_rule as an int parsed from text, so a missing or non-numeric column leaves 0,
    /// which is INVALID.
    /// </summary>
    public enum SPECIAL_SUMMON_RULE : int
    {
        INVALID = 0,
        NONE = 1,
        SCORE_RANK = 2,
        TOP_BEHIND_DOUBLE_SCORE = 3,
    }

}
