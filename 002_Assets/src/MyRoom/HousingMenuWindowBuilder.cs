/*
 * Builds the housing menu, the window that most other MyRoom windows return to. Every button
 * except Close and change layout opens another window through the factory, and Close hands over
 * the factory's finished callback. The change layout button asks for confirmation first: Yes asks
 * the layout map manager to move to the layout map, and No rebuilds the housing menu.
 */
using UnityEngine;

namespace MyRoom
{
    public class HousingMenuWindowBuilder : IHousingMenuWindowBuilder
    {
        private HousingMenuWindow m_window;
        private UIFactory m_factory;

        public HousingMenuWindowBuilder(UIFactory factory)
        {
            m_factory = factory;
        }

        public void CreateWindow()
        {
            m_window = HousingMenuWindow.Create();
        }

        public void SetPermissionButtonCommand()
        {
            m_window.SetPermissionButtonCommand(() =>
            {
                m_factory.CreatePermissionMenuWindow();
            });
        }

        public void SetRoomChangeButtonCommand()
        {
            m_window.SetRoomChangeButtonCommand(() =>
            {
                m_factory.CreateRoomChangeMenuWindow();
            });
        }

        public void SetModelRoomButtonCommand()
        {
            m_window.SetModelRoomButtonCommand(() =>
            {
                m_factory.CreateModelRoomMenuWindow();
            });
        }

        public void SetCloseButtonCommand()
        {
            // Hands the window the factory's finished callback instead of opening another window.
            m_window.SetCloseButtonCommand(m_factory.finished);
        }

        public void SetFurnitureListButtonCommand()
        {
            m_window.SetFurnitureListButtonCommand(() =>
            {
                m_factory.CreateFurnitureListWindow();
            });
        }

        public void SetFurnitureBuyButtonCommand()
        {
            m_window.SetFurnitureBuyButtonCommand(() =>
            {
                // Buying starts at category selection; that window's OK then opens the buy window.
                m_factory.CreateFurnitrueCategorySelectWindow();
            });
        }

        public void SetFurnitureCreateButtonCommand()
        {
            m_window.SetFurnitureCreateButtomCommand(() =>
            {
                m_factory.CreateFurnitureCreateMenuWindow();
            });
        }

        public void SetFurnitureSaleButtonCommand()
        {
            m_window.SetFurnitureSaleButtonCommand(() =>
            {
                m_factory.CreateFurnitureSaleWindow();
            });
        }

        /// <summary>
        /// マップ配置へのボタン押下
        /// </summary>
        public void SetChangeLayoutButtonCommand()
        {
            m_window.SetChangeLayoutButtonCommand(() =>
            {
            // Opens the two-choice dialog from the given prefab, parented to the object found at
            // the UI root path; GameObject.Find returns null if nothing matches. All the text
            // arguments after the parent come from the string table.
            YesNoWindowWithMultiMessage.Create((result) =>
            {
            if(result){
            //yes
                m_factory.operations.go_layout_map_manager.GoLayoutMap((result2)=>{
                    //マップ配置へ移動。

                });
            }else{
            //no
                    m_factory.CreateHousingMenuWindow();
            }
            }, "ui/GuildRoom/YesNoWindow2", GameObject.Find(GameConstants.UI_ROOT_PATH), 
            StringTable.GetStringTable(4702),new string[] {StringTable.GetStringTable(4786),StringTable.GetStringTable(4787) },
            StringTable.GetStringTable(12), StringTable.GetStringTable(13));
            });
        }

        public HousingMenuWindow GetWindow()
        {
            return m_window;
        }
    }
    
}
