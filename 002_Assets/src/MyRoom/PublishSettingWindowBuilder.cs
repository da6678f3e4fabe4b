/*
 * Builds the publish setting window with the shared publish setting manager. It has the same menu
 * buttons as the permission menu: housing, permission, room change and model room, plus Close
 * through the factory's finished callback. It also has a Back button, and Permission and Back both
 * open the permission menu.
 */
using UnityEngine;


namespace MyRoom
{
    public class PublishSettingWindowBuilder : IPublishSettingWindowBuilder
    {
        private PublishSettingWindow m_window;
        private UIFactory m_factory;

        public PublishSettingWindowBuilder(UIFactory factory)
        {
            m_factory = factory;
        }

        public void CreateWindow()
        {
            m_window = PublishSettingWindow.Create();
        }

        public void SetPublishSettingManager()
        {
            m_window.SetPublishSettingManager(m_factory.operations.publish_setting_manager);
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

        public void SetBackButtonCommand()
        {
            m_window.SetBackButtonCommand(() =>
            {
                // Goes to the same place as the permission button.
                m_factory.CreatePermissionMenuWindow();
            });
        }

        public PublishSettingWindow GetWindow()
        {
            return m_window;
        }
    }
    
}
