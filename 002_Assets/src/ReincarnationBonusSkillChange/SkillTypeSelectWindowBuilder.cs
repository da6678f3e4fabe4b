/*
 * Builds the second window, which lists the skill types for the one target skill item chosen in
 * the first window. The target id given at construction goes to the change manager and to the
 * skill type list loader. The type list is read right after Update returns and is handed to the
 * window at once. Back deletes this window and shows the first window again, while a finished
 * change deletes it and reports true.
 */
namespace ReincarnationBonusSkillChange
{
    public class SkillTypeSelectWindowBuilder : ISkillTypeSelectWindowBuilder
    {
        private UIFactory m_factory;

        private SkillTypeSelectWindow m_window;

        private int m_target_skill_item_id;

        public SkillTypeSelectWindowBuilder(UIFactory factory, int target_skill_item_id)
        {
            m_factory = factory;
            m_target_skill_item_id = target_skill_item_id;
        }

        public void CreateWindow()
        {
            m_window = SkillTypeSelectWindow.Create();
        }

        public void SetSkillTypeChangeManager()
        {
            m_window.SetSkillTypeChangeManager(m_factory.operations.skill_type_change_manager, m_target_skill_item_id);
        }

        public void SetSkills()
        {
            var skill_type_list_acquisition = m_factory.operations.skill_type_list_acquisition;
            // The shared list loader is given this window's item id before Update, because its
            // skill_items are read straight afterwards.
            skill_type_list_acquisition.skill_item_id = m_target_skill_item_id;
            skill_type_list_acquisition.Update();
            m_window.SetSkills(skill_type_list_acquisition.skill_items);
        }

        public void SetBackButtonCommand()
        {
            m_window.SetBackButtonCommand(() =>
            {
                if (m_window != null) {
                    m_window.Delete();
                }
                // Returns to the cached first window rather than a new one, because UIFactory
                // reuses the hidden instance.
                m_factory.CreateSkillSelectWindow();
            });
        }

        public void SetUseItemName()
        {
            m_window.SetUseItemName(m_factory.use_item_name);
        }

        public void SetSkillTypeChangeFinished()
        {
            m_window.SetSkillTypeChangeFinished(() =>
            {
                if (m_window != null) {
                    m_window.Delete();
                }
                m_factory.finished(true);
            });
        }

        public SkillTypeSelectWindow GetWindow()
        {
            return m_window;
        }
    }
}
