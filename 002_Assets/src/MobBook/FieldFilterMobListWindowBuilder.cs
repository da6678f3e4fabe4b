/*
 * Builds the mob list window filtered to one field id. CreateWindow must run first, since every
 * step uses m_window. The title is looked up from global field data, and the field filter is
 * applied to the factory's acquisition object before its mobs are shown. The back button deletes
 * this window and asks the factory for the field select window.
 */
namespace MobBook
{
    public class FieldFilterMobListWindowBuilder : IMobListWindowBuilder
    {
        private MobListWindow m_window = null;
        private UIFactory m_factory = null;
        private int m_field_id;

        public FieldFilterMobListWindowBuilder(UIFactory factory, int field_id)
        {
            m_factory = factory;
            m_field_id = field_id;
        }

        public void CreateWindow()
        {
            m_window = MobListWindow.Create();
        }

        public void SetLeftTitleText()
        {
            // If no field matches m_field_id, the title is left as the window had it.
            var element = GlobalResources.instance.fieldData.find(m_field_id);
            if (element != null)
            {
                m_window.SetLeftTitleText(element.field_jname);
            }
        }

        public void SetMobs()
        {
            var acquisition = m_factory.operations.filtering_field_mob_list_acquisition;
            // The filter must run before mobs is read, or the window would get a list not narrowed
            // to this field.
            acquisition.FilteringField(m_field_id);
            m_window.SetMobs(acquisition.mobs);
        }

        public void SetBackButtonCommand()
        {
            m_window.SetBackButtonCommand
            (
                () =>
                {
                    if (m_window != null)
                    {
                        m_window.Delete();
                    }
                    // This runs after the delete, so the list window is gone before field
                    // selection is rebuilt.
                    m_factory.CreateFieldSelectWindow();
                }
            );
        }

        public MobListWindow GetWindow()
        {
            return m_window;
        }
    }
}
