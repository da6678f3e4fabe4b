/*
 * Builds the menu window: it creates the window, then sets the field, race, element and close
 * button commands.
 */
using UnityEngine;

namespace MobBook
{
    //============================================================
    /// <summary>
    /// メニューウィンドウディレクター
    /// </summary>
    public class MenuWindowDirector
    {
        public MenuWindowDirector()
        {
        }
        
        public MenuWindow Create( IMenuWindowBuilder builder )
        {
            // Creation must come first, because each following call sets a command on that window.
            builder.CreateWindow();
            builder.SetFieldButtonCommand();
            builder.SetRaceButtonCommand();
            builder.SetElementButtonCommand();
            builder.SetCloseButtonCommand();

            return builder.GetWindow();
        }
    }
}
