/*
 * Builds the permission menu. Approved characters are pushed in when the approved list acquisition
 * calls back, and Edit opens the edit window, which receives that same acquisition. Publish
 * Setting opens a window whose Back returns here. The housing, room change and model room buttons
 * open those menus, and Close hands over the factory's finished callback.
 */
using UnityEngine;


namespace MyRoom
{
    public class PermissionMenuWindowBuilder : IPermissionMenuWindowBuilder
    {
        private PermissionMenuWindow m_window;
        private UIFactory m_factory;

        public PermissionMenuWindowBuilder(UIFactory factory)
        {
            m_factory = factory;
        }

        public void CreateWindow()
        {
            m_window = PermissionMenuWindow.Create();
        }

        public void SetHousingButtonCommand()
        {
            m_window.SetHousingButtonCommand(() =>
            {
                m_factory.CreateHousingMenuWindow();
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

        public void SetPermissionCharacters()
        {
            var approved_character_list = m_factory.operations.approved_list_acquisition;

            approved_character_list.UpdateStart(() => 
            {
                // Skips filling when no window is held at callback time.
                if (m_window == null)
                {
                    return;
                }

                m_window.SetPermissionCharacters(approved_character_list.approved_characters);
            });
        }

        public void SetEditButtonCommand()
        {
            m_window.SetEditButtonCommand(() =>
            {
                // The edit window's Back builds a new permission menu through the factory.
                m_factory.CreatePermissionEditWindow();
            });
        }

        public void SetPublishSettingButtonCommand()
        {
            m_window.SetPublishSettingButtonCommand(() =>
            {
                m_factory.CreatePublishSettingWindow();
            });
        }

        public PermissionMenuWindow GetWindow()
        {
            return m_window;
        }
    }
    
}
