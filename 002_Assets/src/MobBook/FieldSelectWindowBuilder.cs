/*
 * Builds the field selection window. CreateWindow must be called first, since every other step
 * uses m_window. Picking a field bar hides this window and asks the factory for a mob list
 * filtered by that bar's id. The back button also hides the window and returns to the menu, and
 * the field list comes unfiltered from the factory's acquisition object.
 */
namespace MobBook
{
    public class FieldSelectWindowBuilder : IFieldSelectWindowBuilder
    {
        private FieldSelectWindow m_window = null;
        private UIFactory m_factory = null;

        public FieldSelectWindowBuilder(UIFactory factory)
        {
            m_factory = factory;
        }

        public void CreateWindow()
        {
            m_window = FieldSelectWindow.Create();
        }

        public void SetFieldBarCommand()
        {
            m_window.SetFieldBarCommand
            (
                (FieldBar.BarMetaData meta_data) =>
                {
                    if (m_window != null)
                    {
                        // Hidden rather than deleted, the same as the element select window.
                        m_window.Hide();
                    }
                    // The bar's id is passed on as the field id that the mob list builder filters
                    // by.
                    m_factory.CreateFieldFilterMobListWindow(meta_data.id);
                }
            );
        }

        public void SetBackButtonCommand()
        {
            m_window.SetBackButtonCommand
            (
                () =>
                {
                    if (m_window != null)
                    {
                        m_window.Hide();
                    }
                    m_factory.CreateMenuWindow();
                }
            );
        }

        public void SetFields()
        {
            var acquisition = m_factory.operations.field_list_acquisition;
            m_window.SetFields(acquisition.fields);
        }

        public FieldSelectWindow GetWindow()
        {
            return m_window;
        }
    }
}
