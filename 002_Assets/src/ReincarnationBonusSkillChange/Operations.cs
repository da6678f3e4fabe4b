/*
 * Holds the three operation objects that the window builders reach through UIFactory.operations.
 * CreateOperations fills all three from a factory in one call, and each later call replaces them
 * with whatever the factory returns.
 */
namespace ReincarnationBonusSkillChange
{
    public class Operations
    {
        public ILeaningSkillListAcquisition leaning_bonus_skill_list_acquisition { get; set; }
        
        public ISkillTypeListAcquisition skill_type_list_acquisition { get; set;  }

        public ISkillTypeChangeManager skill_type_change_manager { get; set; }

        public void CreateOperations(IOperationFactory factory)
        {
            leaning_bonus_skill_list_acquisition = factory.CreateLeaningBonusSkillListAcquisition();
            skill_type_list_acquisition = factory.CreateSkillTypeListAcquisition();
            skill_type_change_manager = factory.CreateSkillTypeChangeManager();
        }
    }
}
