/*
 * Builds the room purchase window. The room buy manager, the purchasable room list acquisition and
 * the money acquisition are passed as objects for the window to use instead of being read here.
 * The housing, permission, room change and model room buttons open those menus, and Close hands
 * over the factory's finished callback. Cancel returns to the room change menu, whose Buy button
 * opens this window.
 */
namespace MyRoom
{
    public class RoomBuyWindowBuilder : IRoomBuyWindowBuilder
    {
        private RoomBuyWindow m_window;
        private UIFactory m_factory;

        public RoomBuyWindowBuilder(UIFactory factory)
        {
            m_factory = factory;
        }

        public void CreateWindow()
        {
            m_window = RoomBuyWindow.Create();
        }

        public void SetRoomBuyManager()
        {
            m_window.SetRoomBuyManager(m_factory.operations.room_buy_manager);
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

        public void SetModelRoomButtonCommand()
        {
            m_window.SetModelRoomButtonCommand(() =>
            {
                m_factory.CreateModelRoomMenuWindow();
            });
        }

        public void SetCloseButtonCommand()
        {
            m_window.SetCloseButtonCommand(m_factory.finished);
        }

        public void SetPurchaseRooms()
        {
            // No update is started here; the acquisition goes to the window as it is.
            m_window.SetPurchaseRooms(m_factory.operations.purchase_room_list_acquisition);
        }

        public void SetPossessionMoney()
        {
            m_window.SetPossessionMoney(m_factory.operations.possession_money_acquisition);
        }

        public void SetCancelButtonCommand()
        {
            m_window.SetCancelButtonCommand(() =>
            {
                m_factory.CreateRoomChangeMenuWindow();
            });
        }

        public RoomBuyWindow GetWindow()
        {
            return m_window;
        }
    }
}
