using System;

/// <summary>
/// ギルド修得スキル情報.
/// </summary>
public struct GuildSkillInfo
{
    public int skill_no;               //< スキル番号
    public DateTime enable_time;  //< 有効期限.
}
