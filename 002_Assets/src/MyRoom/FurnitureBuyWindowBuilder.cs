/*
 * Builds the furniture purchase window from shared objects in the factory's operations. The buy
 * manager, status preview factory, warehouse stack and money acquisition are passed as objects for
 * the window to use. Products are pushed in when the product list acquisition calls back. That
 * list is filtered by the category id that the category select window's OK button stores before
 * opening this window, and Back returns to category selection.
 */
namespace MyRoom
{
    public class FurnitureBuyWindowBuilder : IFurnitureBuyWindowBuilder
    {
        private FurnitureBuyWindow m_window;
        private UIFactory m_factory;

        public FurnitureBuyWindowBuilder(UIFactory factory)
        {
            m_factory = factory;
        }

        public void CreateWindow()
        {
            m_window = FurnitureBuyWindow.Create();
        }

        public void SetFurnitureBuyManager()
        {
            m_window.SetFurnitureBuyManager(m_factory.operations.furniture_buy_manager);
        }

        public void SetFurnitureStatusPreviewInfoFactory()
        {
            m_window.SetFurnitureStatusPreviewInfoFactory(m_factory.operations.furniture_status_preview_info_factory);
        }

        public void SetWarehouseStack()
        {
            m_window.SetWarehouseStack( m_factory.operations.furniture_warehouse_stack_acquisition );
        }

        public void SetBackButtonCommand()
        {
            m_window.SetBackButtonCommand(() =>
            {
                m_factory.CreateFurnitrueCategorySelectWindow();
            });
        }

        public void SetProducts()
        {
            var product_list = m_factory.operations.furniture_product_list_acquisition;

            product_list.UpdateStart(() =>
            {
                // Leaves the window unfilled if none is held when the product list arrives.
                if (m_window == null)
                {
                    return;
                }

                m_window.SetProducts(product_list.prducts);
            });
        }

        public void SetPossessionG()
        {
            m_window.SetPossessionG(m_factory.operations.possession_money_acquisition);
        }

        public FurnitureBuyWindow GetWindow()
        {
            return m_window;
        }
    }
    
}
