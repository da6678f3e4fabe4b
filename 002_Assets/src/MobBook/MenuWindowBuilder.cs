/*
 * Builds the top menu window of the mob book. CreateWindow must come first, because every setter
 * registers a handler on m_window. Each of the four button handlers deletes the menu before
 * handing control to the factory. The field, race and element buttons open the matching select
 * window. Close calls finished on the factory instead of opening another window.
 */
namespace MobBook
{
    public class MenuWindowBuilder : IMenuWindowBuilder
    {
        private MenuWindow m_window = null;
        private UIFactory m_factory = null;
        
        public MenuWindowBuilder(UIFactory factory)
        {
            m_factory = factory;
        }
        
        public void CreateWindow()
        {
            m_window = MenuWindow.Create();
        }
        
        public void SetFieldButtonCommand()
        {
            // The field button leads to field selection. From there a field bar opens a field
            // filtered mob list.
            m_window.SetFieldButtonCommand
                (() =>
                    {
                        if (m_window != null)
                        {
                            m_window.Delete();
                        }
                        // The menu is already deleted at this point, so the field select window
                        // replaces it.
                        m_factory.CreateFieldSelectWindow();
                    }
                );
        }
        
        public void SetRaceButtonCommand()
        {
            // Race selection is created only through the factory. No race builder logic appears
            // here.
            m_window.SetRaceButtonCommand
                (() =>
                    {
                        if (m_window != null)
                        {
                            m_window.Delete();
                        }
                        m_factory.CreateRaceSelectWindow();
                    }
                );
        }
        
        public void SetElementButtonCommand()
        {
            // The element button leads to element selection. From there an element bar opens an
            // element filtered mob list.
            m_window.SetElementButtonCommand
                (() =>
                    {
                        if (m_window != null)
                        {
                            m_window.Delete();
                        }
                        m_factory.CreateElementSelectWindow();
                    }
                );
        }
        
        public void SetCloseButtonCommand()
        {
            // Close is the only handler that opens no other window.
            m_window.SetCloseButtonCommand
                (() =>
                    {
                        if (m_window != null)
                        {
                            m_window.Delete();
                        }
                        // After the menu is deleted, finished is called on the factory, and no mob
                        // book window is left from this builder.
                        m_factory.finished();
                    }
                );
        }
        
        public MenuWindow GetWindow()
        {
            return m_window;
        }
    }
}
