/*
 * Builds the first window of the flow, where a bonus skill is picked for changing. Every step
 * works on the window made by CreateWindow, so that step must run first. Skills are filled in
 * later, when the list load calls back. Back deletes the window and reports false through the
 * factory's finished callback. Change hides the window and opens the skill type window for the
 * selected item.
 */
namespace ReincarnationBonusSkillChange
{
    public class SkillSelectWindowBuilder : ISkillSelectWindowBuilder
    {
        private UIFactory m_factory;

        private SkillSelectWindow m_window;

        public SkillSelectWindowBuilder(UIFactory factory)
        {
            m_factory = factory;
        }

        public void CreateWindow()
        {
            m_window = SkillSelectWindow.Create();
        }

        public void SetTitleText()
        {
            m_window.SetTitleText(m_factory.use_item_name);
        }

        public void SetSkills()
        {
            var skill_list_acquisition = m_factory.operations.leaning_bonus_skill_list_acquisition;
            skill_list_acquisition.UpdateStart(() =>
            {
                // If no window exists when the load returns, the loaded list is not applied.
                if (m_window == null) {
                    return;
                }
                m_window.SetSkills(skill_list_acquisition.skill_items);
            });
        }

        public void SetBackButtonCommand()
        {
            m_window.SetBackButtonCommand(() =>
            {
                if (m_window != null) {
                    m_window.Delete();
                }
                m_factory.finished(false);
            });
        }

        public void SetChangeButtonCommand()
        {
            m_window.SetChangeButtonCommand(() =>
            {
                if (m_window != null) {
                    m_window.Hide();
                }
                // The window is only hidden, not deleted, so UIFactory can show the same instance
                // again when Back is pressed in the type window.
                m_factory.CreateSkillTypeSelectWindow(m_window.select_skill_item_id);
            });
        }

        public SkillSelectWindow GetWindow()
        {
            return m_window;
        }
    }
}
