/*
 * A monster list window builder that limits the list to one race id given at construction. The
 * title uses the race name, and the mobs come from the shared race filter in the factory's
 * operations. The back button deletes this window and asks the factory for the race selection
 * window. The director must call CreateWindow before the other steps.
 */
using UnityEngine;

namespace MobBook
{
    //============================================================
    /// <summary>
    /// Race絞り込み型モンスターリストウィンドウビルダー
    /// </summary>
    public class RaceFilterMobListWindowBuilder : IMobListWindowBuilder
    {
        private MobListWindow m_window;
        private UIFactory m_factory;
        /// <summary>
        /// The race id is used both for the title lookup and for the filter.
        /// </summary>
        private byte m_race_id;

        public RaceFilterMobListWindowBuilder( UIFactory factory, byte race_id )
        {
            m_factory = factory;
            m_race_id = race_id;
        }
        
        public void CreateWindow()
        {
            m_window = MobListWindow.Create();
        }

        public void SetLeftTitleText()
        {
            MonsterRaceElement race = GlobalResources.instance.monsterRaceData.find( m_race_id );
            // An unknown race id leaves the title unset rather than failing.
            if( race != null )
            {
                m_window.SetLeftTitleText( race.name );
            }
        }

        public void SetMobs()
        {
            // This filter object is shared, so calling FilteringRace replaces the result any
            // earlier caller read from mobs.
            IFilteringRaceMobListAcquisition mobs = m_factory.operations.filtering_race_mob_list_acquisition;
            mobs.FilteringRace( m_race_id );
            m_window.SetMobs( mobs.mobs );
        }

        public void SetBackButtonCommand()
        {
            // This window is deleted on back, not hidden, so a new list window is built each time
            // a race is chosen.
            m_window.SetBackButtonCommand( () =>
            {
                if( m_window != null )
                {
                    m_window.Delete();
                }
                m_factory.CreateRaceSelectWindow();
            });
        }

        public MobListWindow GetWindow()
        {
            return m_window;
        }
    }
}
