/*
 * A builder that fills a race selection window. Choosing a race bar hides this window and asks the
 * factory for a list filtered by that bar's race id. The back button hides it and returns to the
 * menu. The races shown come from the shared race list in the factory's operations.
 */
namespace MobBook
{
    //============================================================
    /// <summary>
    /// Race種別選択ウィンドウビルダー
    /// </summary>
    public class RaceSelectWindowBuilder : IRaceSelectWindowBuilder
    {
        private RaceSelectWindow m_window;
        private UIFactory m_factory;

        public RaceSelectWindowBuilder( UIFactory factory )
        {
            m_factory = factory;
        }
        
        public void CreateWindow()
        {
            m_window = RaceSelectWindow.Create();
        }
        
        public void SetRaceBarCommand()
        {
            // The callback receives the clicked bar's metadata, and its byte id goes straight to
            // the filtered list window.
            m_window.SetRaceBarCommand( (RaceBar.BarMetaData meta_data) =>
            {
                if( m_window != null )
                {
                    // Hidden rather than deleted, unlike the list window's back action.
                    m_window.Hide();
                }
                m_factory.CreateRaceFilterMobListWindow( meta_data.id );
            } );
        }
        
        public void SetBackButtonCommand()
        {
            m_window.SetBackButtonCommand( () =>
            {
                if( m_window != null )
                {
                    m_window.Hide();
                }
                m_factory.CreateMenuWindow();
            });
        }

        public void SetRaces()
        {
            // This reads whatever races the shared acquisition holds. UIClient calls its Update
            // before the menu is created.
            IRaceListAcquisition races = m_factory.operations.race_list_acquisition;
            m_window.SetRaces( races.races );
        }

        public RaceSelectWindow GetWindow()
        {
            return m_window;
        }
    }
}
