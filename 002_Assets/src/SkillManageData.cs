/// <summary>
/// スキル管理データ
/// </summary>
public static class SkillManageData
{
    /// <summary>
    /// 習得操作なしで追加されるスキルの発動条件 (SkillItemElement.trigger)。SkillTrigger の未使用の番号
    /// </summary>
    public enum ADD_DATA_TRIGGER : byte
    {
        SKILL_CHARM = 29,       // スキルチャーム
        JOB_CHANGE = 30,        // 転職
        REINCARNATION = 31,     // 転生
    }
}
