/*
 * Builds the furniture list window. The status preview factory is passed in, furnitures are pushed
 * in when the furniture list acquisition calls back, and Back goes to the housing menu. A subclass
 * reuses all of this and changes only Back, so the list opened from the create menu returns to
 * that menu.
 */
namespace MyRoom
{
    public class FurnitureListWindowBuilder : IFurnitureListWindowBuilder
    {
        private FurnitureListWindow m_window;
        private UIFactory m_factory;

        public FurnitureListWindowBuilder(UIFactory factory)
        {
            m_factory = factory;
        }

        /// <summary>
        /// These protected accessors give subclasses read access to the private window and factory
        /// fields.
        /// </summary>
        protected FurnitureListWindow window{
            get{
                return m_window;
            }
        }

        protected UIFactory factory{
            get{
                return m_factory;
            }
        }

        public void CreateWindow()
        {
            m_window = FurnitureListWindow.Create();
        }

        public void SetFurnitureStatusPreviewInfoFactory()
        {
            m_window.SetFurnitureStatusPreviewInfoFactory(m_factory.operations.furniture_status_preview_info_factory);
        }

        public void SetFurnitures()
        {
            var furniture_list = m_factory.operations.furniture_list_acquisition;

            furniture_list.UpdaetStart(() =>
            {
                // Skips filling when no window is held at callback time.
                if (m_window == null)
                {
                    return;
                }

                m_window.SetFurnitures(furniture_list.furnitures);
            });
        }

        /// <summary>
        /// Virtual so the create menu variant can send Back elsewhere.
        /// </summary>
        public virtual void SetBackButtonCommand()
        {
            m_window.SetBackButtonCommand(() =>
            {
                m_factory.CreateHousingMenuWindow();
            });
        }

        public FurnitureListWindow GetWindow()
        {
            return m_window;
        }
    }

    public class CreateMenuFurnitureListWindowBuilder : FurnitureListWindowBuilder
    {
        public CreateMenuFurnitureListWindowBuilder(UIFactory factory) : base(factory) { }

        /// <summary>
        /// Must run after CreateWindow, because window is read at the moment this method runs.
        /// </summary>
        public override void SetBackButtonCommand()
        {
            window.SetBackButtonCommand(() =>
            {
                factory.CreateFurnitureCreateMenuWindow();
            });
        }
    }
}
