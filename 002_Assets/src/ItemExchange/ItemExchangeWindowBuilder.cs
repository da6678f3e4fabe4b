/*
 * Builds an item exchange window one step at a time from the operations that the UIFactory holds.
 * CreateWindow must run before any other step because each step acts on m_window. GetWindow hands
 * back the result.
 */
using UnityEngine;

namespace ItemExchange {
    public class ItemExchangeWindowBuilder : IItemExchangeWindowBuilder {
        private ItemExchangeWindow m_window;
        private UIFactory m_factory;

        public ItemExchangeWindowBuilder(UIFactory factory) {
            m_factory = factory;
        }

        public void CreateWindow() {
            m_window = ItemExchangeWindow.Create();
        }

        public void SetItemListAcquisition() {
            m_window.SetItemListAcquisition(m_factory.operations.item_list_acquisition);
        }

        public void SetItemExchangeManager() {
            m_window.SetItemExchangeManager(m_factory.operations.item_exchange_manager);
        }

        public void SetTitleText() {
            m_window.SetTitleText(m_factory.operations.category_list_acquisiton.title_text);
        }

        public void SetCategories() {
            m_window.SetCategories(m_factory.operations.category_list_acquisiton.categories);
        }

        public void SetCloseButtonCommand() {
            // Deletes the window only if it still exists, then always calls the factory's finished
            // callback, so the factory is told even when the window is already gone.
            m_window.SetCloseButtonCommand(() => {
                if (m_window != null) m_window.Delete();
                m_factory.finished();
            });
        }

        public void SetHelpBookElement() {
            m_window.SetHelpBookElement();
        }

        public ItemExchangeWindow GetWindow() {
            return m_window;
        }
    }
}
