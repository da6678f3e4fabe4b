/*
 * Supplies new instances of the bonus skill list loader, the skill type list loader and the skill
 * type change manager, so that Operations.CreateOperations can fill its three slots.
 */
namespace ReincarnationBonusSkillChange
{
    public class OperationFactory : IOperationFactory
    {
        public ILeaningSkillListAcquisition CreateLeaningBonusSkillListAcquisition()
        {
            return new LeaningBonusSkillListAcquisition();
        }

        public ISkillTypeListAcquisition CreateSkillTypeListAcquisition()
        {
            return new SkillTypeListAcquisition();
        }

        public ISkillTypeChangeManager CreateSkillTypeChangeManager()
        {
            return new SkillTypeChangeManager();
        }
    }
}
