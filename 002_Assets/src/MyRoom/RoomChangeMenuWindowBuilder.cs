/*
 * Builds the room change menu. Rooms are pushed in when the change room list acquisition calls
 * back, and clicking a room bar opens a room change window for that bar. Buy opens the room
 * purchase window, whose Cancel returns here. The housing, permission and model room buttons open
 * those menus, and Close hands over the factory's finished callback.
 */
namespace MyRoom
{
    public class RoomChangeMenuWindowBuilder : IRoomChangeMenuWindowBuilder
    {
        private RoomChangeMenuWindow m_window;
        private UIFactory m_factory;

        public RoomChangeMenuWindowBuilder(UIFactory factory)
        {
            m_factory = factory;
        }

        public void CreateWindow()
        {
            m_window = RoomChangeMenuWindow.Create();
        }

        public void SetHousingButtonCommand()
        {
            m_window.SetHousingButtonCommand(() =>
            {
                m_factory.CreateHousingMenuWindow();
            });
        }

        public void SetPermissionButtonCommand()
        {
            m_window.SetPermissionButtonCommand(() =>
            {
                m_factory.CreatePermissionMenuWindow();
            });
        }

        public void SetModelRoomButtonCommand()
        {
            m_window.SetModelRoomButtonCommand(() =>
            {
                m_factory.CreateModelRoomMenuWindow();
            });
        }

        public void SetCloseButtonCommand()
        {
            m_window.SetCloseButtonCommand( m_factory.finished );
        }

        public void SetRooms()
        {
            var room_list = m_factory.operations.change_room_list_acquisition;

            room_list.UpdateStart(() =>
            {
                if (m_window == null)
                {
                    // Skips filling when no window is held at callback time.
                    return;
                }

                m_window.SetRooms(room_list.rooms);
            });
        }

        public void SetRoomBarCommand()
        {
            m_window.SetRoomBarCommand(( meta_data ) =>
           {
               // Forwards the metadata of the clicked bar to CreateRoomChangeWindow.
               m_factory.CreateRoomChangeWindow(meta_data);
           });
        }

        public void SetRoomBuyButtonCommand()
        {
            m_window.SetRoomBuyButtonCommand(() =>
            {
                m_factory.CreateRoomBuyWindow();
            });
        }

        public RoomChangeMenuWindow GetWindow()
        {
            return m_window;
        }
    }
    
}
