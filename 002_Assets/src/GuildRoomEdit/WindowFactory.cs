/*
 * Builds and chains the guild room editing windows. CreateWindow maps an integer window type to a
 * prefab instantiated under the UI root, hands the new window a reference to this factory, and
 * fills it with data from managers reached through the injected UIClient. Yes/No and OK dialogs
 * carry callbacks that call CreateWindow again with another type, so the switch forms a state
 * graph: a confirmation starts a reset, clear, publish, removal or placement operation, and its
 * completion callback opens a result dialog or returns to a menu or placement window. Any branch
 * or callback that reads m_client needs the client setter to have run first.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace GuildRoomEdit
{
	/// <summary>
	/// Being a MonoBehaviour, its own gameObject is the parent passed to CreateUi for every window
	/// it builds.
	/// </summary>
	public class WindowFactory:MonoBehaviour, IWindowFactory
	{
		/// <summary>
		/// Prefab path of the single-button dialog used by CreateOKWindow.
		/// </summary>
		private static readonly string kOKWindow = "ui/GuildRoom/OKWindow2";

		/// <summary>
		/// Prefab path of the two-button dialog used by CreateYesNoWindow.
		/// </summary>
		private static readonly string kYesNoWindow =
			"ui/GuildRoom/YesNoWindow";

		/// <summary>
		/// Null until the client setter runs; every manager this class uses is reached through it.
		/// </summary>
		private UIClient m_client;

		/// <summary>
		/// Write-only: nothing here reads the client back out through this property.
		/// </summary>
		public UIClient client {
			set { m_client = value; }
		}

		/// <summary>
		/// Window types 0 to 21 each have a branch; any other value matches no case and opens
		/// nothing. Several branches recurse through callbacks, so the type numbers act as links
		/// between windows and must stay consistent when one is renumbered.
		/// </summary>
		public virtual void CreateWindow(int window_type)
		{
			switch (window_type) {
			// Type 0 instantiates the deploy furniture menu and gives it a reference to this
			// factory.
			case 0:
				{
					GameObject obj = CommonApiBase.CreateUi (
						gameObject, GameConstants.UI_ROOT_PATH,
						DeployFurnitureMenuWindow.kResourcePath);
					DeployFurnitureMenuWindow win =
						obj.GetComponent<DeployFurnitureMenuWindow> ();
					win.SetWindowFactory (this);
				}
				break;
			case 1:
				{
					GameObject obj = CommonApiBase.CreateUi (
						gameObject, GameConstants.UI_ROOT_PATH,
						ResetClearMenuWindow.kResourcePath);
					ResetClearMenuWindow win =
						obj.GetComponent<ResetClearMenuWindow> ();
					win.SetWindowFactory (this);
				}
				break;
			case 2:
				{
					// Type 2 goes through the virtual CreatePublishMenuWindow, so a subclass can
					// change how this window is built without touching the switch.
					PublishMenuWindow win = CreatePublishMenuWindow ();
					win.SetWindowFactory (this);
				}
				break;
			case 3:
				// Type 3 asks for confirmation of a reset. Yes runs reset_manager.Reset and opens
				// type 4 once it completes; No returns to the type 1 menu. The four strings are
				// title, message, yes label and no label, in CreateYesNoWindow's parameter order.
				CreateYesNoWindow (ret => {
					if (ret) {
						m_client.reset_manager.Reset (() => {
							CreateWindow (4);
						});
					}
					else {
						CreateWindow (1);
					}
				},
				StringTable.GetStringTable (
					StringTable.TableData.temp4800),
				StringTable.GetStringTable (
					StringTable.TableData.temp4801),
				StringTable.GetStringTable (
					StringTable.TableData.temp4794),
				StringTable.GetStringTable (
					StringTable.TableData.temp2));
				break;
			case 4:
				// Type 4 reports the finished reset; OK returns to the type 0 menu.
				CreateOKWindow (() => {
					CreateWindow (0);
				},
				StringTable.GetStringTable (
					StringTable.TableData.temp4881),
				StringTable.GetStringTable (
					StringTable.TableData.temp4882));
				break;
			case 5:
				// Type 5 mirrors type 3 but runs clear_manager.Clear, and its completion opens the
				// type 6 result dialog.
				CreateYesNoWindow (ret => {
					if (ret) {
						m_client.clear_manager.Clear (() => {
							CreateWindow (6);
						});
					}
					else {
						CreateWindow (1);
					}
				},
				StringTable.GetStringTable (
					StringTable.TableData.temp4802),
				StringTable.GetStringTable (
					StringTable.TableData.temp4803),
				StringTable.GetStringTable (
					StringTable.TableData.temp4796),
				StringTable.GetStringTable (
					StringTable.TableData.temp2));
				break;
			case 6:
				// Type 6 reports the finished clear and, like type 4, returns to the type 0 menu.
				CreateOKWindow (() => {
					CreateWindow (0);
				},
				StringTable.GetStringTable (
					StringTable.TableData.temp4883),
				StringTable.GetStringTable (
					StringTable.TableData.temp4884));
				break;
			case 7:
				// Type 7 confirms publishing; No returns to the type 2 publish menu.
				CreateYesNoWindow (ret => {
					if (ret) {
						m_client.publish_manager.Publish (
							publish_result => {
								// Type 9 is the default, so success and every failure other than
								// OutOfTimes show type 9; only OutOfTimes switches to type 8.
								int next_type = 9;
								if (publish_result ==
								    ServerApiResult.OutOfTimes) {
									next_type = 8;
								}
								CreateWindow (next_type);
							});
					}
					else {
						CreateWindow (2);
					}
				},
				StringTable.GetStringTable (
					StringTable.TableData.temp4804),
				StringTable.GetStringTable (
					StringTable.TableData.temp4805),
				StringTable.GetStringTable (
					StringTable.TableData.temp4792),
				StringTable.GetStringTable (
					StringTable.TableData.temp2));
				break;
			case 8:
				// Type 8 opens no further window: OK leaves the editor through GoGuildRoom.
				CreateOKWindow (() => {
					m_client.go_guild_room_manager.GoGuildRoom ();
				},
				StringTable.GetStringTable (
					StringTable.TableData.temp4885),
				StringTable.GetStringTable (
					StringTable.TableData.temp4886));
				break;
			case 9:
				// Type 9 returns to the type 2 publish menu.
				CreateOKWindow (() => {
					CreateWindow (2);
				}, 
				StringTable.GetStringTable (
					StringTable.TableData.temp4887),
				StringTable.GetStringTable (
					StringTable.TableData.temp4888));
				break;
			case 10:
				{
					GameObject obj = CommonApiBase.CreateUi (
						gameObject, GameConstants.UI_ROOT_PATH,
						GuildRoom.FilterSortFurnitureListWindow.
						kResourcePath);
					GuildRoom.FilterSortFurnitureListWindow window =
						obj.GetComponent<GuildRoom.
						FilterSortFurnitureListWindow> ();
					window.SetWindowFactory (this);
					// Sets type 0 as the window this list returns to.
					window.SetBackWindow (0);
					window.left_title_label_text = StringTable.
						GetStringTable (StringTable.TableData.temp4737);
					window.back_button_label_text = StringTable.
						GetStringTable (StringTable.TableData.temp1);

					// The list is filled only when UpdateFurniture's callback runs. The null check
					// uses Unity's overloaded equality, which is also true for a destroyed window,
					// so the callback does nothing if the window was closed before the update
					// finished.
					m_client.all_furniture_manager.UpdateFurniture ( () => {
						if (window == null) {
							return;
						}
						window.SetFurnitures (
							m_client.all_furniture_manager.furnitures);
					});
				}
				break;
			case 11:
				{
					FurniturePlacementWindow win =
						CreateFurniturePlacementWindow ();
					win.SetWindowFactory (this);

					// Type 11 shows ceiling placement: the current pattern, the placed ceiling
					// furniture, the ceiling category and the slot last selected on the client.
					// Type 12 is the same for walls.
					IEditManager edit_manager = m_client.edit_manager;
					win.SetPlacementInfo (
						edit_manager.ceiling_pattern,
						edit_manager.ceiling_furnitures,
						FurnitureData.PlacementCategory.kCeiling,
						m_client.select_ceiling_placement);
				}
				break;
			case 12:
				{
					FurniturePlacementWindow win =
						CreateFurniturePlacementWindow ();
					win.SetWindowFactory (this);

					IEditManager edit_manager = m_client.edit_manager;
					win.SetPlacementInfo (
						edit_manager.wall_pattern,
						edit_manager.wall_furnitures,
						FurnitureData.PlacementCategory.kWall,
						m_client.select_wall_placement);
				}
				break;
			case 13:
				{
					// Type 13, the floor variant, also needs the removal manager and the
					// grid-to-3D converter, and receives how many more floor items may be placed,
					// derived from the status field floor_obj_max.
					FloorFurniturePlacementWindow win =
						CreateFloorFurniturePlacementWindow ();
					win.SetWindowFactory (this);
					win.SetRemovalManager (m_client.removal_manager);
					win.SetGrid3DConverter (
						m_client.furniture_move_manager.converter);

					IEditManager edit_manager = m_client.edit_manager;
					win.SetPlacementInfo (edit_manager.floor_pattern, 
						edit_manager.floor_furnitures,
						edit_manager.GetRestFloorFurniturePlacementCount (
							m_client.status_manager.status.
							floor_obj_max));

					// The move command reads the selected furniture before DestroyImmediate
					// removes the placement window. Whatever the placement result, the movement
					// callback rebuilds a fresh type 13 window.
					win.SetMoveCommand ( () => {
						FurnitureMovementUI ui =
							FurnitureMovementUI.Create ();
						ui.MovementSrart (
							placement_result => {
								CreateWindow (13);
							}, win.select_place_info.furniture,
							m_client.edit_manager,
							m_client.furniture_move_manager);
						DestroyImmediate (win.gameObject);
					});
				}
				break;
			case 14:
				{
					// Type 14 picks a ceiling pattern from the warehouse. The filter keeps items
					// whose placement_category bitmask shares a bit with kCeiling and that are
					// patterns, so an item carrying both the ceiling and wall bits appears in both
					// types 14 and 15.
					SelectFurnitureWindow window =
						CreateSelectFurnitureWindow ();
					window.title_label_text = string.Format (
						StringTable.GetStringTable (
							StringTable.TableData.temp4820),
						StringTable.GetStringTable (
							StringTable.TableData.temp4730));
					GuildRoom.Furniture[] furnitures = m_client.
						furniture_warehouse_manager.FindAll (element => {
							return (element.placement_category &
								(int)FurnitureData.PlacementCategory.
								kCeiling) > 0 && element.is_pattern;
						});
					window.SetFurnitures (furnitures);
					window.call_back = ret => {
						if (ret) {
							// The current pattern is put back into the warehouse before the chosen
							// one is taken out and assigned, so the pattern being replaced is
							// stored, not lost.
							m_client.furniture_warehouse_manager.
								Add (
									m_client.edit_manager.ceiling_pattern);
							m_client.furniture_warehouse_manager.
								Remove (window.select_furniture);

							m_client.edit_manager.ceiling_pattern =
								window.select_furniture;
						}
						// Confirm and cancel both return to the type 11 ceiling placement window.
						CreateWindow (11);
					};
				}
				break;
			case 15:
				{
					// Type 15 repeats type 14 for wall patterns and returns to type 12.
					SelectFurnitureWindow window =
						CreateSelectFurnitureWindow ();
					window.title_label_text = string.Format (
						StringTable.GetStringTable (
							StringTable.TableData.temp4820),
						StringTable.GetStringTable (
							StringTable.TableData.temp4731));
					GuildRoom.Furniture[] furnitures = m_client.
						furniture_warehouse_manager.FindAll (element => {
							return (element.placement_category &
								(int)FurnitureData.PlacementCategory.
								kWall) > 0 && element.is_pattern;
						});
					window.SetFurnitures (furnitures);
					window.call_back = ret => {
						if (ret) {
							m_client.furniture_warehouse_manager.
								Add (
									m_client.edit_manager.wall_pattern);
							m_client.furniture_warehouse_manager.
								Remove (window.select_furniture);

							m_client.edit_manager.wall_pattern =
								window.select_furniture;
						}
						CreateWindow (12);
					};
				}
				break;
			case 16:
				{
					// Type 16 repeats type 14 for floor patterns and returns to type 13.
					SelectFurnitureWindow window =
						CreateSelectFurnitureWindow ();
					window.title_label_text = string.Format (
						StringTable.GetStringTable (
							StringTable.TableData.temp4820),
						StringTable.GetStringTable (
							StringTable.TableData.temp4732));
					GuildRoom.Furniture[] furnitures = m_client.
						furniture_warehouse_manager.FindAll (element => {
							return (element.placement_category &
								(int)FurnitureData.PlacementCategory.
								kFloor) > 0 && element.is_pattern;
						});
					window.SetFurnitures (furnitures);
					window.call_back = ret => {
						if (ret) {
							m_client.furniture_warehouse_manager.
								Add (
									m_client.edit_manager.floor_pattern);
							m_client.furniture_warehouse_manager.
								Remove (window.select_furniture);

							m_client.edit_manager.floor_pattern =
								window.select_furniture;
						}
						CreateWindow (13);
					};
				}
				break;
			case 17:
				{
					SelectFurnitureWindow window =
						CreateSelectFurnitureWindow ();
					window.title_label_text = string.Format (
						StringTable.GetStringTable (
							StringTable.TableData.temp4820),
						StringTable.GetStringTable (
							StringTable.TableData.temp4730));
					// Type 17 puts a placeholder with id 0 at the top of the list; choosing it
					// means emptying the selected ceiling slot, since only ids above 0 count as
					// real furniture below.
					var work_furnitures = new List<GuildRoom.Furniture> (
						new GuildRoom.Furniture[]{
						new GuildRoom.Furniture{ 
								id = 0, uid = 0
							}
					});
					GuildRoom.Furniture[] furnitures = m_client.
						furniture_warehouse_manager.FindAll (element => {
							return (element.placement_category &
								(int)FurnitureData.PlacementCategory.
								kCeiling) > 0 && !element.is_pattern;
						});
					work_furnitures.AddRange (furnitures);

					window.SetFurnitures (work_furnitures.ToArray ());
					window.call_back = ret => {
						if (ret) {
							// The slot number comes from the client's current ceiling selection,
							// the same one type 11 passed to its window.
							int no = m_client.
								select_ceiling_placement.placement_no;
							GuildRoom.Furniture removal_furniture =
								m_client.edit_manager.GetCeilingFurniture (
									no);
							// Furniture already in the slot is removed first. Removal's callback
							// is empty, so this branch continues without waiting for it to finish.
							if (removal_furniture != null &&
							    removal_furniture.id > 0) {
								m_client.removal_manager.furniture =
									removal_furniture;
								m_client.removal_manager.Removal (() => {
								});
							}
							// A real selection leaves the warehouse and is placed, and type 11
							// reopens from the placement callback; the placeholder clears the slot
							// and reopens type 11 at once.
							if (window.select_furniture.id > 0) {
								m_client.furniture_warehouse_manager.
									Remove (
										window.select_furniture);
								m_client.edit_manager.
									PlacementCeilingFurniture (() => {
									CreateWindow (11);
								}, no, window.select_furniture);
							}
							else {
								m_client.edit_manager.
									RemovalCeilingFurniture (no);
								CreateWindow (11);
							}
						}
						else {
							CreateWindow (11);
						}
					};
				}
				break;
			case 18:
				{
					// Type 18 repeats type 17 for wall slots and returns to type 12.
					SelectFurnitureWindow window =
						CreateSelectFurnitureWindow ();
					window.title_label_text = string.Format (
						StringTable.GetStringTable (
							StringTable.TableData.temp4820),
						StringTable.GetStringTable (
							StringTable.TableData.temp4731));
					var work_furnitures = new List<GuildRoom.Furniture> (
						new GuildRoom.Furniture[]{
						new GuildRoom.Furniture{ 
								id = 0, uid = 0
							}
					});
					GuildRoom.Furniture[] furnitures = m_client.
						furniture_warehouse_manager.FindAll (element => {
							return (element.placement_category &
								(int)FurnitureData.PlacementCategory.
								kWall) > 0 && !element.is_pattern;
						});
					work_furnitures.AddRange (furnitures);

					window.SetFurnitures (work_furnitures.ToArray ());
					window.call_back = ret => {
						if (ret) {
							int no = m_client.
								select_wall_placement.placement_no;
							GuildRoom.Furniture removal_furniture =
								m_client.edit_manager.GetWallFurniture (
									no);
							if (removal_furniture != null &&
							    removal_furniture.id > 0) {
								m_client.removal_manager.furniture =
									removal_furniture;
								m_client.removal_manager.Removal (() => {
								});
							}
							if (window.select_furniture.id > 0) {
								m_client.furniture_warehouse_manager.
									Remove (
										window.select_furniture);
								m_client.edit_manager.
									PlacementWallFurniture (() => {
									CreateWindow (12);
								}, no, window.select_furniture);
							}
							else {
								m_client.edit_manager.
									RemovalWallFurniture (no);
								CreateWindow (12);
							}
						}
						else {
							CreateWindow (12);
						}
					};
				}
				break;
			case 19:
				{
					SelectFurnitureWindow window =
						CreateSelectFurnitureWindow ();
					window.title_label_text = string.Format (
						StringTable.GetStringTable (
							StringTable.TableData.temp4820),
						StringTable.GetStringTable (
							StringTable.TableData.temp4732));
					// Type 19 lists non-pattern floor items with no placeholder. A chosen item is
					// placed by dragging in the movement UI instead of into a numbered slot.
					GuildRoom.Furniture[] furnitures = m_client.
						furniture_warehouse_manager.FindAll (element => {
							return (element.placement_category &
								(int)FurnitureData.PlacementCategory.
								kFloor) > 0 && !element.is_pattern;
						});
					window.SetFurnitures (furnitures);
					window.call_back = ret => {
						if (ret) {
							FurnitureMovementUI ui =
								FurnitureMovementUI.Create ();
							ui.MovementSrart (
								placement_result => {
									// The item leaves the warehouse only when placement succeeds,
									// so a cancelled move keeps it in stock; type 13 reopens
									// either way.
									if (placement_result) {
										m_client.
											furniture_warehouse_manager.
											Remove (
												window.select_furniture);
									}
									CreateWindow (13);
								}, window.select_furniture, 
								m_client.edit_manager,
								m_client.furniture_move_manager);
						}
						else {
							CreateWindow (13);
						}
					};
				}
				break;
			case 20:
				{
					// Type 20 confirms removing the furniture already stored on removal_manager.
					// When that furniture has no element, the message stays empty instead of
					// naming it.
					string message = string.Empty;
					FurnitureElement element = m_client.
						removal_manager.furniture.furniture_element;
					if (element != null) {
						message = string.Format (StringTable.GetStringTable (
							StringTable.TableData.temp4818), element.name);
					}

					CreateYesNoWindow (ret => {
						if (ret) {
							m_client.removal_manager.Removal (() => {
								// On completion the type 21 result dialog opens; No returns to
								// type 13.
								CreateWindow (21);
							});
						}
						else {
							CreateWindow (13);
						}
					},
						StringTable.GetStringTable (
							StringTable.TableData.temp4817),
						message,
						StringTable.GetStringTable (
							StringTable.TableData.temp4816),
						StringTable.GetStringTable (
							StringTable.TableData.temp2));
				}
				break;
			case 21:
				{
					// Type 21 builds its message the same way from the same stored furniture, then
					// OK returns to type 13.
					string message = string.Empty;
					FurnitureElement element = m_client.
						removal_manager.furniture.furniture_element;
					if (element != null) {
						message = string.Format (StringTable.GetStringTable (
							StringTable.TableData.temp4890), element.name);
					}
					CreateOKWindow (() => {
						CreateWindow (13);
					},
						StringTable.GetStringTable (
							StringTable.TableData.temp4889),
						message);
				}
				break;
			}
		}

		/// <summary>
		/// Writes the message into slot 0 of the multi-message dialog, and the callback runs when
		/// OK is pressed. The window is returned, though CreateWindow ignores it.
		/// </summary>
		protected OKWindowWithMultiMessage CreateOKWindow (
			System.Action dst, string title_text, string message_text)
		{
			GameObject obj = CommonApiBase.CreateUi (
				gameObject, GameConstants.UI_ROOT_PATH,
				kOKWindow);
			OKWindowWithMultiMessage win =
				obj.GetComponent<OKWindowWithMultiMessage> ();
			win.title_label_text = title_text;
			win.SetMessageLabelText (0, message_text);
			win.call_back = dst;

			return win;
		}
		/// <summary>
		/// Like CreateOKWindow, but also sets both button labels, and the callback receives true
		/// for Yes and false for No.
		/// </summary>
		protected YesNoWindowWithMultiMessage CreateYesNoWindow (
			System.Action<bool> dst, string title_text, string message_text,
			string yes_text, string no_text)
		{
			GameObject obj = CommonApiBase.CreateUi (
				gameObject, GameConstants.UI_ROOT_PATH,
				kYesNoWindow);
			YesNoWindowWithMultiMessage win =
				obj.GetComponent<YesNoWindowWithMultiMessage> ();
			win.title_label_text = title_text;
			win.SetMessageLabelText (0, message_text);
			win.yes_button_label_text = yes_text;
			win.no_button_label_text = no_text;
			win.call_back = dst;

			return win;
		}

		/// <summary>
		/// This and the following builders only instantiate the prefab and fetch its component;
		/// CreateWindow does all the wiring, so overriding them changes construction alone.
		/// </summary>
		protected virtual PublishMenuWindow CreatePublishMenuWindow ()
		{
			GameObject obj = CommonApiBase.CreateUi (
				gameObject, GameConstants.UI_ROOT_PATH,
				PublishMenuWindow.kResourcePath);
			PublishMenuWindow win =
				obj.GetComponent<PublishMenuWindow> ();
			return win;
		}

		protected virtual FurniturePlacementWindow CreateFurniturePlacementWindow ()
		{
			GameObject obj = CommonApiBase.CreateUi (
				gameObject, GameConstants.UI_ROOT_PATH,
				FurniturePlacementWindow.kResourcePath);
			FurniturePlacementWindow win =
				obj.GetComponent<FurniturePlacementWindow> ();
			return win;
		}

		protected virtual FloorFurniturePlacementWindow CreateFloorFurniturePlacementWindow ()
		{
			GameObject obj = CommonApiBase.CreateUi (
				gameObject, GameConstants.UI_ROOT_PATH,
				FloorFurniturePlacementWindow.kResourcePath);
			FloorFurniturePlacementWindow win =
				obj.GetComponent<FloorFurniturePlacementWindow> ();
			return win;
		}

		protected virtual SelectFurnitureWindow CreateSelectFurnitureWindow ()
		{
			GameObject obj = CommonApiBase.CreateUi (
				gameObject, GameConstants.UI_ROOT_PATH,
				SelectFurnitureWindow.kResourcePath);
			SelectFurnitureWindow win =
				obj.GetComponent<SelectFurnitureWindow> ();
			return win;
		}
	}
}
