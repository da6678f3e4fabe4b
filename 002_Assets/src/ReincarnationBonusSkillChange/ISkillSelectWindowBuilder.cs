namespace ReincarnationBonusSkillChange
{
    public interface ISkillSelectWindowBuilder
    {
        void CreateWindow();

        void SetTitleText();

        void SetSkills();

        void SetBackButtonCommand();

        void SetChangeButtonCommand();

        SkillSelectWindow GetWindow();
    }
}
