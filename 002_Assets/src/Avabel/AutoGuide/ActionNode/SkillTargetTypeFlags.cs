namespace Avabel.AutoGuide.ActionNode
{
    /// <summary>
    /// Who a skill may be used on by the auto guide (SkillElement.auto_skill_target).
    /// </summary>
    [System.Flags]
    public enum SkillTargetTypeFlags
    {
        SELF = 1,
        PLAYER = 2,
        BOTH = SELF | PLAYER,
    }
}
