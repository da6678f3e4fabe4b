/*
 * Builds the element selection window. CreateWindow must come first, because each later step uses
 * m_window. Choosing an element bar hides this window and asks the factory for a mob list filtered
 * by that bar's element type. The back button also hides this window and returns to the menu
 * through the factory.
 */
namespace MobBook
{
    public class ElementSelectWindowBuilder : IElementSelectWindowBuilder
    {
        private ElementSelectWindow m_window = null;
        private UIFactory m_factory = null;

        public ElementSelectWindowBuilder(UIFactory factory)
        {
            m_factory = factory;
        }

        public void CreateWindow()
        {
            m_window = ElementSelectWindow.Create();
        }

        public void SetElementBarCommand()
        {
            m_window.SetElementBarCommand
            (
                (ElementBar.BarMetaData meta_data) =>
                {
                    if (m_window != null)
                    {
                        // This window is only hidden, not deleted as the mob list and menu windows
                        // are.
                        m_window.Hide();
                    }
                    // The bar's metadata supplies the element type that the new mob list will be
                    // filtered by.
                    m_factory.CreateElementFilterMobListWindow(meta_data.element_type);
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

        public void SetElements()
        {
            var acquisition = m_factory.operations.element_list_acquisition;
            // The element list from the factory's acquisition object is passed to the window
            // without any filtering here.
            m_window.SetElements(acquisition.elements);
        }

        public ElementSelectWindow GetWindow()
        {
            return m_window;
        }
    }
}
