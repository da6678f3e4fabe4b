/*
 * Runs the skill select builder steps in a fixed order, creating the window first so every later
 * step has a window to configure.
 */
namespace ReincarnationBonusSkillChange
{
    public class SkillSelectWindowDirector
    {
        public SkillSelectWindow Create(ISkillSelectWindowBuilder builder)
        {
            builder.CreateWindow();

            builder.SetTitleText();

            builder.SetSkills();

            builder.SetBackButtonCommand();

            builder.SetChangeButtonCommand();

            return builder.GetWindow();
        }
    }
}
