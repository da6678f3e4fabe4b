/*
 * Builds the furniture create menu. The window receives the accept manager, warehouse stack,
 * housing level and the list of recipes in production as manager or acquisition objects, and its
 * buttons route to other windows through the factory. The two create buttons open the same
 * category select window with different kinds. That kind later drives the category list
 * acquisition and the recipe window's return path. Close goes to the housing menu.
 */
namespace MyRoom
{
    public class FurnitrueCreateMenuWindowBuilder : IFurnitureCreateMenuWindowBuilder
    {
        private FurnitureCreateMenuWindow m_window;
        private UIFactory m_factory;

        public FurnitrueCreateMenuWindowBuilder(UIFactory factory)
        {
            m_factory = factory;
        }

        public void CreateWindow()
        {
            m_window = FurnitureCreateMenuWindow.Create();
        }

        public void SetCreateFurnitureAcceptManager()
        {
            m_window.SetCreateFurnitureAcceptManager(m_factory.operations.create_furniture_accept_manager);
        }

        public void SetWarehouseStack()
        {
            m_window.SetWarehouseStack(m_factory.operations.furniture_warehouse_stack_acquisition);
        }

        public void SetHousingLevel()
        {
            m_window.SetHousingLevel(m_factory.operations.housing_level_acquisition);
        }

        public void SetFurnitureListButtonCommand()
        {
            m_window.SetFurnitureListButtonCommand(() =>
            {
                // Opens the list variant whose Back button returns here instead of to the housing
                // menu.
                m_factory.CreateCreateMenuFurnitureListWindowBuilder();
            });
        }

        public void SetProductionSituation()
        {
            m_window.SetProductionSituation(m_factory.operations.creating_recipe_list_acquisition);
        }

        public void SetCloseButtonCommand()
        {
            m_window.SetCloseButtonCommand(() =>
            {
                m_factory.CreateHousingMenuWindow();
            });
        }

        public void SetFurnitureCreateButton_Material_Command()
        {
            m_window.SetFurnitureCreateButton_Material_Command(() =>
            {
                // KAKUNIN_ZAIRYO is the kind stored on the category window and copied into the
                // create category list acquisition.
                m_factory.CreateCreateCategorySelectWindow(MyRoomRecipeCategoryElement.CATEGORY.KAKUNIN_ZAIRYO);
            });
        }

        public void SetFurnitureCreateButton_Gold_Command()
        {
            m_window.SetFurnitureCreateButton_Gold_Command(() =>
            {
                // Opens the same window as the material button, but with the kind NOUHIN.
                m_factory.CreateCreateCategorySelectWindow(MyRoomRecipeCategoryElement.CATEGORY.NOUHIN);
            });
        }

        public FurnitureCreateMenuWindow GetWindow()
        {
            return m_window;
        }
    }
}
