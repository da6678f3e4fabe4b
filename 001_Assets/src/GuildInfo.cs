/*
 * Defines a guild's state record and a level-up condition record whose condType picks which of its
 * fields apply. GuildInfo gathers identity, level and experience, leader, per-facility and
 * per-ability upgrade levels and delivery points; GuildLevelUpCheckInfo pairs the condition with a
 * title string.
 */
using System;

/// <summary>
/// ギルド情報.
/// </summary>
public struct GuildInfo
{
    public bool enable;
    public int guild_no;               //< ギルドCHARACTER NO.
    public string name;           //< ギルド名称.
    public int lv;
    public int exp;
    public int leader_no;              //< リーダー番号.
    public string message;            //< ギルドメッセージ.
    public int garage_lv;              //< ギルド倉庫強化レベル.
    public int extend_member_lv;       //< ギルド人員拡張強化レベル.
    public int ability_power_lv;       //< ギルド攻撃力強化レベル.
    public int ability_guard_lv;       //< ギルド防御力強化レベル.
    public int ability_dex_lv;         //< ギルド命中強化レベル.
    public int ability_int_lv;         //< ギルド魔法攻撃強化レベル.
    public int ability_men_lv;         //< ギルドガード強化レベル.
    public int ability_mhp_lv;         //< ギルドHP強化レベル.
    public int ability_msp_lv;         //< ギルドSP強化レベル.
    public int ability_facility_lv;    //< ギルド施設強化レベル.
    public int ability_gardian_lv;     //< ギルドガーディアン開放レベル.
    public long deliveryPoint;           //< ギルド配送ポイント.
    public long guild_inspection;
    public long create_date;
}

public struct GuildLevelUpCheckInfo
{
    /// <summary>
    /// Enum values start at 1, so a default-initialised struct holds 0, which matches neither
    /// MEMBER nor SKILL_LEARN.
    /// </summary>
    public GuildLevelUpCondType condType;
    public int member_cnt;//condType == MEMBERの場合向けの条件
    public int[] skillarray;//condType == SKILL_LEARNの場合向けの条件
    public int skill_learn_cnt;//condType == SKILL_LEARNの場合向けの条件
    public String wordingTitle;
}

public enum GuildLevelUpCondType
{
    MEMBER = 1,
    SKILL_LEARN = 2,
}
