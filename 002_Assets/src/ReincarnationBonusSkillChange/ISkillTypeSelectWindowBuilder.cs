/*
 * Declares the steps a director calls, in order, to assemble a skill type selection window and
 * return it.
 */
namespace ReincarnationBonusSkillChange
{
    public interface ISkillTypeSelectWindowBuilder
    {
        void CreateWindow();

        void SetSkillTypeChangeManager();

        void SetSkills();

        void SetBackButtonCommand();

        void SetUseItemName();

        void SetSkillTypeChangeFinished();

        SkillTypeSelectWindow GetWindow();
    }
}
