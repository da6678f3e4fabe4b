/*
 * Drives the two-window flow for changing a reincarnation bonus skill's type. It holds what both
 * builders share: the operations, the use item name and the finished callback. The skill select
 * window is built once, cached and shown again on later requests, while a new skill type window is
 * built on each call. A finish that goes through the wrapped callback deletes the cached first
 * window before the result is passed on.
 */
using UnityEngine;

namespace ReincarnationBonusSkillChange
{
    public class UIFactory
    {
        private Operations m_operations;

        private System.Action<bool> m_finished;

        private string m_use_item_name;

        private SkillSelectWindow m_skill_select_window;

        public UIFactory(System.Action<bool> finished)
        {
            // Client終了のフィックス
            m_finished = (bool result) =>
            {
                // The first window is only hidden while the type window is open, so it is deleted
                // here before the caller receives the result.
                if (m_skill_select_window != null) {
                    m_skill_select_window.Delete();
                }
                finished(result);
            };
        }

        public Operations operations
        {
            get { return m_operations; }
            set { m_operations = value; }
        }

        public System.Action<bool> finished
        {
            get { return m_finished; }
            set { m_finished = value; }
        }

        public string use_item_name
        {
            get { return m_use_item_name; }
            set { m_use_item_name = value; }
        }

        public SkillSelectWindow CreateSkillSelectWindow()
        {
            if (m_skill_select_window == null)
            {
                SkillSelectWindowDirector director = new SkillSelectWindowDirector();
                m_skill_select_window = director.Create(new SkillSelectWindowBuilder(this));
            }
            m_skill_select_window.Show();
            return m_skill_select_window;
        }

        public SkillTypeSelectWindow CreateSkillTypeSelectWindow(int target_skill_item_id)
        {
            var director = new SkillTypeSelectWindowDirector();
            return director.Create(new SkillTypeSelectWindowBuilder(this, target_skill_item_id));
        }
    }
}
