/*
 * Guild skill master data, held in a dictionary keyed by skill number through the DataDicAbstract
 * base. Create passes the bytes to the base loader along with three callbacks: ReadKey reads the
 * key as an int, ReadElement reads a full skill record, and KeyGet takes the key back out of an
 * element. After reading, non-Japanese languages overwrite the skill name and description from the
 * string table. Lookups go through the base FindInternal, either by skill number or by a predicate
 * on effect kind and effect level.
 */
using UnityEngine;
using Avabel;

//----------------------------------------------------------------
public class GuildSkillData : Avabel.DataDicAbstract<int, GuildSkillElement>
{
    //------------------------------------------------------------
    public GuildSkillData()
    {
    }
    //------------------------------------------------------------
    public override bool Create(byte[] bytes)
    {
        // The callbacks tie this type's record layout to the base loader; KeyGet has to return the
        // same number the record's key stands for, or lookups by skill number miss.
        return Create(bytes, ReadKey, ReadElement, KeyGet);
    }
    private int KeyGet(GuildSkillElement element)
    {
        return element.skill_no;
    }
    private int ReadKey(BinaryStreamReader reader)
    {
        return reader.ReadInt();
    }
    private GuildSkillElement ReadElement(BinaryStreamReader reader)
    {
        GuildSkillElement element = new GuildSkillElement();

        // Fields are read in the stored layout order with fixed widths (int, short, byte);
        // reordering a line or changing a width misaligns every field after it.
        element.skill_no = reader.ReadInt();
        element.skill_name = reader.ReadShortString();
        element.cost_point = reader.ReadInt();
        element.effect_kind = reader.ReadShort();
        element.effect_level = reader.ReadByte();
        element.effect_value = reader.ReadInt();
        element.skill_description = reader.ReadString();
        element.icon_path = reader.ReadShortString();
        element.skill_type = reader.ReadByte();
        element.use_cost_point = reader.ReadInt();
        element.available_loguin_num = reader.ReadByte();
        element.effect_time = reader.ReadInt();
        element.learn_guild_lv = reader.ReadInt();

        if (StringTable.languageType != LanguageType.Japanese)
        {
            string texData;
            // Keys are built from the skill number, "_1" for the name and "_2" for the
            // description; skill 5 uses "GuildSkills5_1". A missing key keeps the text read from
            // the data.
            if (StringTable.XlsDataDictionary.TryGetValue("GuildSkills" + element.skill_no + "_1", out texData))
            {
                element.skill_name = texData;
            }
            if (StringTable.XlsDataDictionary.TryGetValue("GuildSkills" + element.skill_no + "_2", out texData))
            {
                element.skill_description = texData;
            }
        }

        return element;
    }
    //------------------------------------------------------------
    public GuildSkillElement find(int in_skill_no)
    {
        // Looks the skill up by its skill_no key.
        return FindInternal(in_skill_no);
    }
    public GuildSkillElement find(short in_kind, byte in_level)
    {
        // Matches on both effect kind and effect level, so the same effect at different levels
        // maps to different skills.
        return FindInternal(ele => ele.effect_kind == in_kind && ele.effect_level == in_level);
    }
}

//----------------------------------------------------------------
[System.Diagnostics.DebuggerDisplay("Id = {skill_no}, Name = {skill_name}")]
public class GuildSkillElement
{
    /// <summary>
    /// Short-backed like effect_kind; values run from GARAGE = 1 to GUARDIAN = 19.
    /// </summary>
    public enum SkillKind : short
    {
        GARAGE = 1,         // ギルド倉庫
        CAPACITY_EXPANSION, // ギルドキャパ拡張
        GUILD_POWER,        // ギルドパワー
        GUILD_GUARD,        // ギルドガード
        DEX_UP,             // DEX上昇
        INT_UP,             // INT上昇
        MEN_UP,             // MEN上昇
        MHP_UP,             // MHP上昇
        MSP_UP,             // MSP上昇
        AC_STR_UP,          // ACステ（強化）
        AC_VIT_UP,          // ACステ（体力）
        AC_INT_UP,          // ACステ（知力）
        AC_MEN_UP,          // ACステ（精神力）
        AC_DEX_UP,          // ACステ（器用）
        AC_EXP_UP,          // EXP上昇
        AC_JEXP_UP,         // JEXP上昇
        AC_DROP_UP,         // ドロップ→レア
        FACILITY,           // ギルド研究
        GUARDIAN,           // ギルド守護神
    }

    /// <summary>
    /// Declared as int while skill_type is stored as a byte, so comparisons need a cast.
    /// </summary>
    public enum SkillType : int
    {
        Active = 1, //アクティブ　バフ
        Passive = 2,    //パッシブ
    }

    //------------------------------------------------------------
    public GuildSkillElement()
    {
        // Strings start empty rather than null, so a default element can be displayed or compared
        // without null checks.
        skill_no = 0;
        skill_name = string.Empty;
        cost_point = 0;
        effect_kind = 0;
        effect_level = 0;
        effect_value = 0;
        skill_description = string.Empty;
        icon_path = string.Empty;
        skill_type = 0;
        use_cost_point = 0;
        available_loguin_num = 0;
        effect_time = 0;
        learn_guild_lv = 0;
    }
    //------------------------------------------------------------
    public int skill_no;
    public string skill_name;
    public int cost_point;
    public short effect_kind;
    public byte effect_level;
    public int effect_value;
    public string skill_description;
    public string icon_path;
    public byte skill_type;
    public int use_cost_point;
    public byte available_loguin_num;
    public int effect_time;
    public int learn_guild_lv;
}
