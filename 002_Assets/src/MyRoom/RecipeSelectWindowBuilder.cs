/*
 * Builds the recipe select window from shared objects: the create manager, the preview factory,
 * the money acquisition, and the recipe list acquisition whose category was set by the category
 * select OK button. Close returns to category selection with the window's current category.
 * Deliver passes the selected recipe to the delivery objects and opens the delivery window. Shop
 * return hands over the factory's finished callback.
 */
using UnityEngine;

namespace MyRoom
{
    public class RecipeSelectWindowBuilder : IRecipeSelectWindowBuilder
    {
        private RecipeSelectWindow m_window;
        private UIFactory m_factory;

        public RecipeSelectWindowBuilder(UIFactory factory)
        {
            m_factory = factory;
        }

        public void CreateWindow()
        {
            m_window = RecipeSelectWindow.Create();
        }

        public void SetFurnitureCreateManager()
        {
            m_window.SetFurnitureCreateManager(m_factory.operations.furniture_create_manager);
        }

        public void SetFurnitureStatusPreviewInfoFactory()
        {
            m_window.SetFurnitureStatusPreviewInfoFactory(m_factory.operations.furniture_status_preview_info_factory);
        }

        public void SetRecipes()
        {
            m_window.SetRecipes(m_factory.operations.recipe_list_acquisition);
        }

        public void SetPossessionG()
        {
            m_window.SetPossessionG(m_factory.operations.possession_money_acquisition);
        }

        public void SetCloseButtonCommand()
        {
            m_window.SetCloseButtonCommand(() =>
            {
                // Reads the category when Close is pressed, so the category window is rebuilt with
                // the same kind.
                m_factory.CreateCreateCategorySelectWindow(m_window.category);
            });
        }

        public void SetDeliverButtonCommand()
        {
            m_window.SetDeliverButtonCommand(() =>
            {
                m_factory.operations.deliver_item_list_acquisition.recipe_id = m_window.select_recipe_id;
                // Both ids are set before CreateDeliverWindow, whose builder hands these two
                // objects to the new window.
                m_factory.operations.deliver_manager.recipe_id = m_window.select_recipe_id;
                m_factory.CreateDeliverWindow();
            });
        }

        public void SetShopReturnCommand()
        {
            m_window.SetShopReturnCommand(m_factory.finished);
        }

        public RecipeSelectWindow GetWindow()
        {
            return m_window;
        }
    }
}
