/*
 * Builds an element selection window by running the builder's steps in a fixed order, then returns
 * the built window.
 */
using UnityEngine;

namespace MobBook
{
    //============================================================
    /// <summary>
    /// Element種別選択ウィンドウディレクター
    /// </summary>
    public class ElementSelectWindowDirector
    {
        public ElementSelectWindowDirector()
        {
        }
        
        public ElementSelectWindow Create( IElementSelectWindowBuilder builder )
        {
            // The window must exist first, because every later step configures it.
            builder.CreateWindow();
            builder.SetElementBarCommand();
            builder.SetBackButtonCommand();
            builder.SetElements();

            return builder.GetWindow();
        }
    }
}
