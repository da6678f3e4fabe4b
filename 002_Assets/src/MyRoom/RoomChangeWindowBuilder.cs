/*
 * Builds the window for one room. The room's bar metadata is taken in the constructor and applied
 * in SetRoom. The window also receives the shared room change and room enter managers, and Cancel
 * returns to the room change menu.
 */
using UnityEngine;


namespace MyRoom
{
    public class RoomChangeWindowBuilder : IRoomChangeWindowBuilder
    {
        private RoomChangeWindow m_window;
        private UIFactory m_factory;
        private RoomBar.BarMetaData m_meta_data;

        public RoomChangeWindowBuilder(UIFactory factory, RoomBar.BarMetaData meta_data)
        {
            m_factory = factory;
            // Kept until SetRoom, which must run after CreateWindow.
            m_meta_data = meta_data;
        }

        public void CreateWindow()
        {
            m_window = RoomChangeWindow.Create();
        }

        public void SetRoomChangeManager()
        {
            m_window.SetRoomChangeManager(m_factory.operations.room_change_manager);
        }

        public void SetRoomEnterManager()
        {
            m_window.SetRoomEnterManager(m_factory.operations.room_enter_manager);
        }

        public void SetRoom()
        {
            m_window.SetRoom(m_meta_data);
        }

        public void SetCancelButtonCommand()
        {
            m_window.SetCancelButtonCommand(() =>
            {
                m_factory.CreateRoomChangeMenuWindow();
            });
        }

        public RoomChangeWindow GetWindow()
        {
            return m_window;
        }
    }
    
}
