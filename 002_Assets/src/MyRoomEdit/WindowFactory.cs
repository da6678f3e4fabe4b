/*
 * Builds the my-room edit windows: it handles the furniture list, the publish confirmation and the
 * publish success dialog itself and hands every other window type to the base guild-room factory.
 * Moving between windows is done by calling CreateWindow again with the next window type from
 * button or server callbacks. The my_room_ui_client must be assigned before any window that reads
 * it is built, since those cases and most of the overridden Create methods dereference it with no
 * null check.
 */
using UnityEngine;
using GuildRoomEdit;
using MyRoom;


namespace MyRoomEdit
{
	public class WindowFactory : GuildRoomEdit.WindowFactory
	{
		public WindowFactory() : base()
		{
		}
	
		/// <summary>
		/// Write-only: the client can be assigned but not read back through this property.
		/// </summary>
		public UIClient my_room_ui_client {
			set {
            	m_my_room_ui_client = value;
			}
		}

		UIClient m_my_room_ui_client;

		public override void CreateWindow(int window_type)
		{
			switch(window_type) {
				case (int)WindowType.ROOM_IN_FURNITURE_LIST:
					{
						var window = MyRoom.FurnitureListWindow.Create();
						window.SetWindowFactory(this);

						window.SetBackButtonCommand(()=>{
							// The back command may fire after the window is gone; the null check
							// turns it into a no-op in that case.
							if (window == null) {
								return;
							}
							CreateWindow((int)WindowType.MENU);
						});
						window.SetFurnitureStatusPreviewInfoFactory(m_my_room_ui_client.furniture_status_preview_info_factory);
						window.left_title_label_text = StringTable.GetStringTable(StringTable.TableData.MYROOM_FURNITURE_LIST);
						window.back_button_label_text = StringTable.GetStringTable(StringTable.TableData.COMMON_BUTTON_BACK);

						// The furniture list is filled in asynchronously: the window opens empty
						// and receives the furnitures only when the update callback runs.
						m_my_room_ui_client.all_furniture_manager.UpdateFurniture(()=>{
							if (window == null) {
								return;
							}
							window.SetFurnitures(m_my_room_ui_client.all_furniture_manager.furnitures);
						});
					}
					break;
				case (int)WindowType.ROOM_IN_FURNITURE_PUBLISH_DIALOG_YESNO:
					CreateYesNoWindow((bool result)=>{
						if (result) {
							m_my_room_ui_client.publish_manager.Publish((ServerApiResult publish_result)=>{

								// Success is the default, and any result other than
								// GAMEAPIRESULT_OK switches to the failure dialog; for example, a
								// timeout-like error result leads to
								// ROOM_IN_PUBLISH_FAILED_DIALOG_OK.
								int next_window_type = (int)WindowType.ROOM_IN_PUBLISH_SUCCESS_DIALOG_OK;
								switch(publish_result) {
									case ServerApiResult.GAMEAPIRESULT_OK:
										break;
									default:
										next_window_type = (int)WindowType.ROOM_IN_PUBLISH_FAILED_DIALOG_OK;
										break;
								}
								CreateWindow(next_window_type);
							});
						} else {
							// Cancelling the confirmation returns to the publish menu without
							// calling the server.
							CreateWindow((int)WindowType.PUBLISH_MENU);
						}
					},
					StringTable.GetStringTable(StringTable.TableData.DIALOG_TITLE_PUBLISH),
					StringTable.GetStringTable(StringTable.TableData.DIALOG_MESSAGE_MYROOM_PUBLISH),
					StringTable.GetStringTable(StringTable.TableData.GUILDROOM_BUTTON_PUBLISH),
					StringTable.GetStringTable(StringTable.TableData.COMMON_BUTTON_CANCEL));
					break;

				case (int)WindowType.ROOM_IN_PUBLISH_SUCCESS_DIALOG_OK:
					CreateOKWindow(
						()=>{
							// After a successful publish, pressing OK leaves the edit screen for
							// the guild room.
							m_my_room_ui_client.go_guild_room_manager.GoGuildRoom();
						},
						StringTable.GetStringTable(StringTable.TableData.DIALOG_TITLE_PUBLISH_SUCCESS),
						StringTable.GetStringTable(StringTable.TableData.DIALOG_MESSAGE_MYROOM_PUBLISH_SUCCESS));
					break;
				default:
					// Types not handled here, including MENU and PUBLISH_MENU, are built by the
					// base factory.
					base.CreateWindow(window_type);
					break;
			}
		}

		protected override GuildRoomEdit.PublishMenuWindow CreatePublishMenuWindow() {
			return CommonApiBase.CreateUi(gameObject, GameConstants.UI_ROOT_PATH, PublishMenuWindow.kResourcePath, false).GetComponent<PublishMenuWindow>();
		}

		protected override GuildRoomEdit.FurniturePlacementWindow CreateFurniturePlacementWindow() {
			var window = CommonApiBase.CreateUi(gameObject, GameConstants.UI_ROOT_PATH, FurniturePlacementWindow.kResourcePath, false).GetComponent<FurniturePlacementWindow>();
			// The placement window takes its room size from the client, so the client must be
			// assigned first.
			window.room_size_id = m_my_room_ui_client.room_size_id; 
			return window;
		}

		protected override GuildRoomEdit.FloorFurniturePlacementWindow CreateFloorFurniturePlacementWindow() {
			// This window is loaded from a literal resource path instead of a kResourcePath
			// constant.
			var window = CommonApiBase.CreateUi(gameObject, GameConstants.UI_ROOT_PATH, "ui/MyRoomEdit/FloorFurniturePlacementWindow", false).GetComponent<FloorFurniturePlacementWindow>(); 
			window.SetRoomSizeID(m_my_room_ui_client.room_size_id);
			return window;
		}

		protected override GuildRoomEdit.SelectFurnitureWindow CreateSelectFurnitureWindow() {
			var window = CommonApiBase.CreateUi(gameObject, GameConstants.UI_ROOT_PATH, SelectFurnitureWindow.kResourcePath, false).GetComponent<SelectFurnitureWindow>();
			window.SetFurnitureStatusPreviewInfoFactory(m_my_room_ui_client.furniture_status_preview_info_factory);
			return window;
		}
	}
}
