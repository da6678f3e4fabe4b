/*
 * Runs the skill type builder steps in a fixed order; the window is created first, and its change
 * manager is set before the skill list is filled.
 */
namespace ReincarnationBonusSkillChange
{
    public class SkillTypeSelectWindowDirector
    {
        public SkillTypeSelectWindow Create(ISkillTypeSelectWindowBuilder builder)
        {
            builder.CreateWindow();

            builder.SetSkillTypeChangeManager();

            builder.SetSkills();

            builder.SetBackButtonCommand();

            builder.SetUseItemName();

            builder.SetSkillTypeChangeFinished();

            return builder.GetWindow();
        }
    }
}
