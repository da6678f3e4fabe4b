/*
 * Builds a race selection window by running the builder's steps in a fixed order, then returns the
 * built window.
 */
using UnityEngine;

namespace MobBook
{
    //============================================================
    /// <summary>
    /// Race種族選択ウィンドウディレクター
    /// </summary>
    public class RaceSelectWindowDirector
    {
        public RaceSelectWindowDirector()
        {
        }
        
        public RaceSelectWindow Create( IRaceSelectWindowBuilder builder )
        {
            // The window must exist first, because every later step configures it.
            builder.CreateWindow();
            builder.SetRaceBarCommand();
            builder.SetBackButtonCommand();
            builder.SetRaces();

            return builder.GetWindow();
        }
    }
}
