/*
 * Builds the category select window used for buying furniture. Categories arrive through the
 * callback of the purchase category list acquisition. OK copies the selected category into the
 * product list acquisition and then opens the buy window, which reads that acquisition. Cancel
 * goes back to the housing menu.
 */
using UnityEngine;


namespace MyRoom
{
    public class FurnitureCategorySelectWindowBuilder : IFurnitureCategorySelectWindowBuilder
    {
        private FurnitureCategorySelectWindow m_window;
        private UIFactory m_factory;

        public FurnitureCategorySelectWindowBuilder(UIFactory factory)
        {
            m_factory = factory;
        }

        public void CreateWindow()
        {
            m_window = FurnitureCategorySelectWindow.Create();
        }

        public void SetFurnitureCategories()
        {
            var furniture_category_list = m_factory.operations.purchase_category_list_acquisition;

            furniture_category_list.UpdateStart(() => 
            {
                // Skips applying categories when no window is held at callback time.
                if (m_window == null)
                {
                    return;
                }

                m_window.SetFurnitureCategories(furniture_category_list.categories);
            });
        }

        public void SetOKButtonCommand()
        {
            m_window.SetOKButtonCommand(() =>
            {
                // Assigned before CreateFurnitureBuyWindow so that the buy window's product
                // request uses the new id.
                m_factory.operations.furniture_product_list_acquisition.category_id = m_window.select_category;

                m_factory.CreateFurnitureBuyWindow();
            });
        }

        public void SetCancelButtonCommand()
        {
            m_window.SetCancelButtonCommand(() =>
            {
                m_factory.CreateHousingMenuWindow();
            });
        }

        public FurnitureCategorySelectWindow GetWindow()
        {
            return m_window;
        }
    }
    
}
