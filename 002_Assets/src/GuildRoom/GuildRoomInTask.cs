/*
 * Prepares and starts the guild room edit view. Call Init first, then GetLoadResourcePaths, then
 * Execute.
 */
using UnityEngine;

namespace GuildRoom {
public class GuildRoomInTask {

	/// <summary>
	/// This starts as empty placement data until Init's callback replaces it.
	/// </summary>
	private GuildRoomEdit.PlacementData m_placement_data = new GuildRoomEdit.PlacementData();

	public GuildRoomInTask() {
	}

	public Coroutine Init() {
		// Placement is fetched using the default pattern.
		GuildRoomEdit.IPlacementFurnitureManager manager = new GuildRoomEdit.PlacementFurnitureManager(new GuildRoomEdit.DefaultPatternManager());
		return manager.GetPlacementFurniture((GuildRoomEdit.PlacementData result) => {
			m_placement_data = result;
		});
	}

	public string[] GetLoadResourcePaths() {
		return m_placement_data.GetPatternResourcePaths();
	}

	public void Execute() {
		GuildRoomEdit.IFurnitureMoveManager converter_manager = new GuildRoomEdit.FurnitureMoveManager();
		GuildRoomEdit.IEditManager edit_manager = GuildRoomEdit.EditManager.Create();
		// The same converter is handed to both the edit manager and the singleton.
		edit_manager.converter = converter_manager.converter;
		GuildRoomEdit.GuildRoomEditManager.GetInstance().edit_manager = edit_manager;
		GuildRoomEdit.GuildRoomEditManager.GetInstance().converter = converter_manager.converter;
		GuildRoomEdit.GridLoader grid_loader = new GuildRoomEdit.GridLoader();
		// Furniture is placed only after the grid has loaded.
		grid_loader.LoadGridStart(() => {
			GuildRoomEdit.PlacementFurniture placement_furniture = new GuildRoomEdit.PlacementFurniture();
			placement_furniture.PlacementStart(m_placement_data, edit_manager);
		});
	}
}	// class GuildRoomInTask
}	// namespace GuildRoom
