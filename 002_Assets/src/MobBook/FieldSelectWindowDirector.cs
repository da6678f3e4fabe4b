/*
 * Builds a field selection window by running the builder's steps in a fixed order, then returns
 * the built window.
 */
using UnityEngine;

namespace MobBook
{
    //============================================================
    /// <summary>
    /// Field種別選択ウィンドウディレクター
    /// </summary>
    public class FieldSelectWindowDirector
    {
        public FieldSelectWindowDirector()
        {
        }
        
        public FieldSelectWindow Create( IFieldSelectWindowBuilder builder )
        {
            // The window must exist first, because every later step configures it.
            builder.CreateWindow();
            builder.SetFieldBarCommand();
            builder.SetBackButtonCommand();
            builder.SetFields();

            return builder.GetWindow();
        }
    }
}
