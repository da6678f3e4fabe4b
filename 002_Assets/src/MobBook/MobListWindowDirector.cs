/*
 * Builds a monster list window by running the builder's steps in a fixed order, then returns the
 * built window.
 */
using UnityEngine;

namespace MobBook
{
    //============================================================
    /// <summary>
    /// モンスターリストウィンドウディレクター
    /// </summary>
    public class MobListWindowDirector
    {
        public MobListWindowDirector()
        {
        }
        
        public MobListWindow Create( IMobListWindowBuilder builder )
        {
            // Creation comes first, because the title, list and back command are all set on that
            // window.
            builder.CreateWindow();
            builder.SetLeftTitleText();
            builder.SetMobs();
            builder.SetBackButtonCommand();

            return builder.GetWindow();
        }
    }
}
