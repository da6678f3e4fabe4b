/*
 * Runs the builder's steps in a fixed order, creating the client first, then setting each manager
 * in turn. It returns the assembled UIClient, and the builder decides what each step injects.
 */
using UnityEngine;

namespace FurnitureControl
{
    public class UIClientDirector
    {
        public UIClient Create(UIClientBuilder builder)
        {
            builder.CreateUIClient();
            builder.SetSelectFurnitureManager();
            builder.SetRemovalManager();
            builder.SetEditManager();
            builder.SetMoveManager();
            builder.SetWarehouseManager();
            builder.SetPlacementAccessoryManager();
            builder.SetStatusManager();
            builder.SetRotateAccessoryManager();
            return builder.GetUIClient();
        }
    }
}
