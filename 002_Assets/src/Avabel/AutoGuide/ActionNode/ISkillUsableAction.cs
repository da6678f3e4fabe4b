namespace Avabel.AutoGuide.ActionNode
{
    /// <summary>
    /// A node that uses a skill by a simulated button input.
    /// </summary>
    public interface ISkillUsableAction
    {
        global::SkillInstance SimulateInputSkill { get; }
        FieldPlayerController SimulateInputSkillTarget { get; }
    }
}
