/*
 * Drives the edit UI as a set of windows keyed by Window ids. Each case opens one window and
 * passes callbacks that call CreateWindow again with the next id. This way, the move, return and
 * placement flows all lead back to the top window or close the UI. Every case reads managers from
 * the UIClient, so client must be set first, and an unmatched id opens nothing.
 */
using GuildRoom;
using UnityEngine;

namespace FurnitureControl
{
    public class WindowFactory : MonoBehaviour, IWindowFactory
    {
        private UIClient m_client;

        public UIClient client { set { m_client = value; } }

        public void CreateWindow(int window_type)
        {
            switch (window_type)
            {
                case (int)Window.FurnitureEdit_Top:
                    {
                        // The top window receives this factory so its buttons can request the next
                        // window.
                        FurnitureEditWindow window = CommonApiBase.CreateUi(gameObject, GameConstants.UI_ROOT_PATH, FurnitureEditWindow.kResourcePath).GetComponent<FurnitureEditWindow>();
                        window.SetWindowFactory(this);
                        window.SetFurniture(m_client.select_furniture_manager.furniture_object);

                        break;
                    }
                case (int)Window.FurnitureEdit_MoveWindow:
                    {
                        GuildRoomEdit.FurnitureMovementUI window = GuildRoomEdit.FurnitureMovementUI.Create();
                        // When movement ends, the flow returns to the top window whatever
                        // placement_result is.
                        window.MovementSrart((bool placement_result) => CreateWindow((int)Window.FurnitureEdit_Top), m_client.select_furniture_manager.furniture_object.furniture, m_client.edit_manager, m_client.move_manager);

                        break;
                    }
                case (int)Window.FurnitureEdit_ReturnWindow:
                    {
                        // The message stays empty when the furniture has no element.
                        string message = string.Empty;

                        FurnitureElement element = m_client.select_furniture_manager.furniture_object.furniture.furniture_element;
                        if (element != null) { message = string.Format(StringTable.GetStringTable(StringTable.TableData.Placement_PlacementReturn), element.name); }

                        YesNoWindowWithMultiMessage.Create((bool result) =>
                        {
                            if (result)
                            {
                                // On confirm, the removal manager takes the selected furniture and
                                // opens the end window once removal completes; on cancel, the flow
                                // goes back to the top window.
                                m_client.removal_manager.furniture = m_client.select_furniture_manager.furniture_object.furniture;
                                m_client.removal_manager.Removal(() => CreateWindow((int)Window.FurnitureEdit_ReturnEndWindow));
                            }
                            else
                            {
                                CreateWindow((int)Window.FurnitureEdit_Top);
                            }
                        }, StringTable.GetStringTable(StringTable.TableData.Furniture_Placement), message, StringTable.GetStringTable(StringTable.TableData.Placement_Return), StringTable.GetStringTable(StringTable.TableData.Button_Cancelation));

                        break;
                    }
                case (int)Window.FurnitureEdit_ReturnEndWindow:
                    {
                        string message = string.Empty;

                        // Reads the furniture stored in the removal manager by the return window,
                        // not the current selection.
                        FurnitureElement element = m_client.removal_manager.furniture.furniture_element;
                        if (element != null) { message = string.Format(StringTable.GetStringTable(StringTable.TableData.Placement_ReturnEnd_Message), element.name); }

                        OKWindowWithMultiMessage.Create(() =>
                        {
                            // Pressing OK closes the edit UI through a CloseButtonCommand on this
                            // game object.
                            CloseButtonCommand command = new CloseButtonCommand(gameObject);
                            command.Execute();
                        }, StringTable.GetStringTable(StringTable.TableData.Placement_ReturnEnd_Title), message);

                        break;
                    }
                case (int)Window.FurnitureEdit_PlacementWindow:
                    {
                        LocationWindow window = CommonApiBase.CreateUi(gameObject, GameConstants.UI_ROOT_PATH, LocationWindow.kResourcePath).GetComponent<LocationWindow>();
                        window.SetWindowFactory(this);
                        window.SetSelectAccessoryManager(m_client.placement_accessory_manager);
                        window.SetRotateAccessoryManager(m_client.rotate_accessory_manager);
                        // The remaining placement count is derived from floor_obj_max of the
                        // status fetched in UIClient.Start and passed in with the selected
                        // furniture.
                        window.SetFurniture(m_client.select_furniture_manager.furniture_object, m_client.edit_manager.GetRestFloorFurniturePlacementCount(m_client.status_manager.status.floor_obj_max));

                        break;
                    }
                case (int)Window.FurnitureEdit_FurnitureChoiceWindow:
                    {
                        GuildRoomEdit.SelectFurnitureWindow window = CommonApiBase.CreateUi(gameObject, GameConstants.UI_ROOT_PATH, GuildRoomEdit.SelectFurnitureWindow.kResourcePath).GetComponent<GuildRoomEdit.SelectFurnitureWindow>();
                        window.title_label_text = StringTable.GetStringTable(StringTable.TableData.Placement_SelectFurniture);

                        System.Collections.Generic.List<Furniture> furniture = new System.Collections.Generic.List<Furniture>();
                        // The first entry, with id 0 and uid 0, is the empty choice; picking it
                        // makes PlacementAccessory clear the slot, since its id is not above 0.
                        furniture.Add(new Furniture() { id = 0, uid = 0 });
                        // Only warehouse items whose element has on_pedestal set are offered.
                        Furniture[] furnitures = m_client.warehouse_manager.FindAll(delegate (FurnitureElement element) { return element.on_pedestal; });
                        furniture.AddRange(furnitures);
                        window.SetFurnitures(furniture.ToArray());

                        window.call_back = delegate (bool result)
                        {
                            if (result)
                            {
                                // The chosen item becomes the placement target; after placement
                                // the flow returns to the top window, while cancel reopens the
                                // placement window.
                                m_client.placement_accessory_manager.furniture = window.select_furniture;
                                m_client.placement_accessory_manager.PlacementAccessory(() => CreateWindow((int)Window.FurnitureEdit_Top));
                            }
                            else
                            {
                                CreateWindow((int)Window.FurnitureEdit_PlacementWindow);
                            }
                        };

                        break;
                    }
                case (int)Window.FurnitureEdit_PlacementLimitWindow:
                    {
                        // Shows the placement limit notice; OK returns to the top window.
                        OKWindowWithMultiMessage.Create(() => CreateWindow((int)Window.FurnitureEdit_Top), StringTable.GetStringTable(StringTable.TableData.Placement_Limit_Title), StringTable.GetStringTable(StringTable.TableData.Placement_Limit_Message));

                        break;
                    }
            }
        }
    }
}
