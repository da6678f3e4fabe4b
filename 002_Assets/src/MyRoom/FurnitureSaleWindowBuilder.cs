/*
 * Builds the furniture sale window. The sale manager is assigned through a property and the
 * preview factory is handed over. The stored furnitures and the money amount are both pushed in
 * from acquisition callbacks instead of the acquisitions being handed over. Back returns to the
 * housing menu.
 */
using UnityEngine;


namespace MyRoom
{
    public class FurnitureSaleWindowBuilder : IFurnitureSaleWindowBuilder
    {
        private FurnitureSaleWindow m_window;
        private UIFactory m_factory;

        public FurnitureSaleWindowBuilder(UIFactory factory)
        {
            m_factory = factory;
        }

        public void CreateWindow()
        {
            m_window = FurnitureSaleWindow.Create();
        }

        public void SetSaleManager()
        {
            m_window.sale_manager = m_factory.operations.furniture_sale_manager;
        }

        public void SetFurnitureStatusPreviewInfoFactory()
        {
            m_window.SetFurnitureStatusPreviewInfoFactory(m_factory.operations.furniture_status_preview_info_factory);
        }

        public void SetFurnitures()
        {
            // Uses the garage furniture acquisition, not the furniture list acquisition that the
            // list window uses.
            var furniture_list = m_factory.operations.garage_furniture_acquisition;

            furniture_list.UpdaetStart(() =>
            {
                if (m_window == null)
                {
                    return;
                }

                m_window.SetFurnitures(furniture_list.furnitures);
            });
        }

        public void SetBackButtonCommand()
        {
            m_window.SetBackButtonCommand(() =>
            {
                m_factory.CreateHousingMenuWindow();
            });
        }

        public void SetPossessionMoney()
        {
            var possession_money = m_factory.operations.possession_money_acquisition;

            possession_money.UpdateStart(() =>
            {
                if (m_window == null)
                {
                    return;
                }

                // Passes the amount as a value, so the window shows the figure from this update.
                m_window.SetGP(possession_money.possession_money);
            });
        }

        public FurnitureSaleWindow GetWindow()
        {
            return m_window;
        }
    }
}
