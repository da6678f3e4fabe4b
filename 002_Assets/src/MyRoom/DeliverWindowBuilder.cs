/*
 * Builds the delivery window. It hands the window the shared deliver manager, fills it with
 * deliverable items once the item list acquisition calls back, and makes Cancel return to the
 * recipe select window. The recipe id that both objects work on is set by the recipe window's
 * deliver button before this window is created.
 */
using UnityEngine;


namespace MyRoom
{
    public class DeliverWindowBuilder : IDeliverWindowBuilder
    {
        private DeliverWindow m_window;
        private UIFactory m_factory;

        public DeliverWindowBuilder(UIFactory factory)
        {
            m_factory = factory;
        }

        public void CreateWindow()
        {
            m_window = DeliverWindow.Create();
        }

        public void SetDeliverManager()
        {
            m_window.SetDeliverManager(m_factory.operations.deliver_manager);
        }

        public void SetDeliverItems()
        {
            var deliver_item_list = m_factory.operations.deliver_item_list_acquisition;

            deliver_item_list.UpdateStart(() =>
            {
                // Skips filling when no window is held at the time the list update calls back.
                if (m_window == null)
                {
                    return;
                }

                m_window.SetDeliverItems(deliver_item_list.deliver_items);
            });
        }

        public void SetCancelButtonCommand()
        {
            m_window.SetCancelButtonCommand(() =>
            {
                m_factory.CreateRecipeSelectWindow();
            });
        }

        public DeliverWindow GetWindow()
        {
            return m_window;
        }
    }
    
}
