/*
 * Builds the model room menu. The window receives the go-model-room manager and lists model rooms
 * once the list acquisition calls back. Its buttons open the housing, permission and room change
 * menus, and Close hands over the factory's finished callback.
 */
namespace MyRoom
{
    public class ModelRoomMenuWindowBuilder : IModelRoomMenuWindowBuilder
    {
        private UIFactory m_factory;
        private ModelRoomMenuWindow m_window;

        public ModelRoomMenuWindowBuilder(UIFactory factory)
        {
            m_factory = factory;
        }

        public void CreateWindow()
        {
            m_window = ModelRoomMenuWindow.Create();
        }

        public void SetGoModelRoomManager()
        {
            m_window.SetGoModelRoomManager(m_factory.operations.go_model_room_manager);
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

        public void SetRoomChangeButtonCommand()
        {
            m_window.SetRoomChangeButtonCommand(() =>
            {
                m_factory.CreateRoomChangeMenuWindow();
            });
        }

        public void SetCloseButtonCommand()
        {
            m_window.SetCloseButtonCommand(m_factory.finished);
        }

        public void SetModelRooms()
        {
            var model_room_list = m_factory.operations.model_room_list_acquisition;

            model_room_list.UpdateStart(() =>
            {
                // Applies the model rooms only when a window is held. This is the same guard that
                // the other builders write as an early return.
                if (m_window != null)
                {
                    m_window.SetModelRooms(model_room_list.model_rooms);
                }
            });
        }

        public ModelRoomMenuWindow GetWindow()
        {
            return m_window;
        }
    }
}
