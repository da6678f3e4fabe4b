/*
 * Builds the permission edit window with the shared permission manager and the approved list
 * acquisition. The permission menu reads its characters from that same acquisition. The maximum
 * count is pushed in from the callback of the permission limit acquisition, and Back returns to
 * the permission menu.
 */
using UnityEngine;


namespace MyRoom
{
    public class PermissionEditWindowBuilder : IPermissionEditWindowBuilder
    {
        private PermissionEditWindow m_window;
        private UIFactory m_factory;

        public PermissionEditWindowBuilder(UIFactory factory)
        {
            m_factory = factory;
        }

        public void CreateWindow()
        {
            m_window = PermissionEditWindow.Create();
        }

        public void SetPermissionManager()
        {
            m_window.SetPermissionManager(m_factory.operations.permission_manager);
        }

        public void SetApprovedListAcquisition()
        {
            m_window.SetApprovedListAcquisition(m_factory.operations.approved_list_acquisition);
        }

        public void SetMaxCount()
        {
            var permission_limit = m_factory.operations.permission_limit_acquisition;

            permission_limit.UpdateStart(() =>
            {
                if (m_window == null)
                {
                    return;
                }

                // Passes max_friend_count to the window as its limit.
                m_window.SetMaxCount(permission_limit.max_friend_count);
            });
        }

        public void SetBackButtonCommand()
        {
            m_window.SetBackButtonCommand(() =>
            {
                m_factory.CreatePermissionMenuWindow();
            });
        }

        public PermissionEditWindow GetWindow()
        {
            return m_window;
        }
    }
    
}
