/*
 * Builds the craft category window step by step for the director and connects its buttons to the
 * factory's navigation. SetCreateKind must run before SetFurnitureCategories, because the latter
 * copies the window's category into the shared category list acquisition before starting its
 * update. OK stores the chosen category in the recipe list acquisition, which the recipe window
 * builder later hands to its window, and then opens that window. Cancel returns to the create
 * menu.
 */
using UnityEngine;


namespace MyRoom
{
    public class CreateCategorySelectWindowBuilder : ICreateCategorySelectWindowBuilder
    {
        private CreateCategorySelectWindow m_window;
        private UIFactory m_factory;

        public CreateCategorySelectWindowBuilder(UIFactory factory)
        {
            m_factory = factory;
        }

        public void CreateWindow()
        {
            m_window = CreateCategorySelectWindow.Create();
        }

        public void SetCreateKind(MyRoomRecipeCategoryElement.CATEGORY category)
        {
            m_window.category = category;
        }

        public void SetFurnitureCategories()
        {
            var create_category_list = m_factory.operations.create_category_list_acquisition;

            // Reads the category that SetCreateKind stored on the window.
            create_category_list.category = m_window.category;

            create_category_list.UpdateStart(() =>
            {
                // The window is a Unity component, so this check also skips a window that was
                // destroyed before the list update called back.
                if (m_window == null)
                {
                    return;
                }

                m_window.SetFurnitureCategories(
                    create_category_list.categories,
                    create_category_list.housing_level,
                    create_category_list.items,
                    create_category_list.delivery_recipes);
            });
        }

        public void SetOKButtonCommand()
        {
            m_window.SetOKButtonCommand(() =>
            {
                // Set before CreateRecipeSelectWindow so the acquisition already holds the
                // selection when the new window receives it.
                m_factory.operations.recipe_list_acquisition.category = m_window.select_category;

                m_factory.CreateRecipeSelectWindow();
            });
        }

        public void SetCancelButtonCommand()
        {
            m_window.SetCancelButtonCommand(() =>
            {
                m_factory.CreateFurnitureCreateMenuWindow();
            });
        }

        /// <summary>
        /// Returns the same object as GetCreateCategoryWindow, typed as the base window.
        /// </summary>
        public FurnitureCategorySelectWindow GetWindow()
        {
            return m_window;
        }

        public CreateCategorySelectWindow GetCreateCategoryWindow()
        {
            return m_window;
        }
    }
    
}
