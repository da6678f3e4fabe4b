/*
 * Holds the furniture object the sensor picked; UIClient.SetFurnitureObject writes it and
 * WindowFactory reads it when building windows.
 */
using UnityEngine;

namespace FurnitureControl
{
    public class SelectFurnitureObjectManager : ISelectFurnitureObjectManager
    {
        private GuildRoomEdit.FurnitureObject m_furniture_object;

        public GuildRoomEdit.FurnitureObject furniture_object { get { return m_furniture_object; } set { m_furniture_object = value; } }
    }
}
