namespace ReincarnationBonusSkillChange
{
    public interface IOperationFactory
    {
        ILeaningSkillListAcquisition CreateLeaningBonusSkillListAcquisition();

        ISkillTypeListAcquisition CreateSkillTypeListAcquisition();

        ISkillTypeChangeManager CreateSkillTypeChangeManager();
    }
}
