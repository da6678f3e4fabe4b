/*
 * Discards the current edits and reloads the layout from the server. Reset clears placed
 * furniture, scene objects and the grid world, then reapplies the fetched layout. Floor furniture
 * is re-registered in the grid world, the warehouse is refreshed from the garage, and dst is
 * called last.
 */
using System;
using GuildRoom;
using UnityEngine;

namespace GuildRoomEdit
{
	public class ResetManager : IResetManager
	{
		private IPlacementFurnitureManager m_placement_manager;
		private IEditManager m_edit_manager;
		private IFurnitureWarehouseManager m_warehouse_manager;
		private IDefaultPatternManager m_default_pattern_manager;
		private IFurnitureMoveManager m_move_manager;

		public ResetManager(IPlacementFurnitureManager placement_manager, IEditManager edit_manager, IFurnitureWarehouseManager warehouse_manager, IDefaultPatternManager default_pattern_manager, IFurnitureMoveManager move_manager)
		{
			m_placement_manager = placement_manager;
			m_edit_manager = edit_manager;
			m_warehouse_manager = warehouse_manager;
			m_default_pattern_manager = default_pattern_manager;
			m_move_manager = move_manager;
		}

		public void Reset(Action dst)
		{
			m_edit_manager.ClearCeilingFurniture();
			m_edit_manager.ClearWallFurniture();
			m_edit_manager.ClearFloorFurniture();
			SceneManager.objectManager.Cleanup();
			m_move_manager.Clear();
			PlacementFurniture placementFurniture = (new PlacementFurniture());
			placementFurniture.PlacementStart(delegate ()
			{
				foreach (FloorPlaceInfo floorPlaceInfo in m_edit_manager.floor_furnitures)
				{
					m_move_manager.AddFloorPlaceInfo(floorPlaceInfo);
				}
				m_warehouse_manager.UpdateFurnitures(delegate(Furniture[] result)
				{
					// When the room uses a non-default pattern (nonzero uid), that surface's
					// default pattern is added to the warehouse as a uid 0 entry. When the default
					// is in use, nothing is added.
					if (0L != m_edit_manager.ceiling_pattern.uid)
					{
						m_warehouse_manager.Add(new Furniture
						{
							id = m_default_pattern_manager.ceiling,
							uid = 0L
						});
					}
					if (0L != m_edit_manager.wall_pattern.uid)
					{
						m_warehouse_manager.Add(new Furniture
						{
							id = m_default_pattern_manager.wall,
							uid = 0L
						});
					}
					if (0L != m_edit_manager.floor_pattern.uid)
					{
						m_warehouse_manager.Add(new Furniture
						{
							id = m_default_pattern_manager.floor,
							uid = 0L
						});
					}
					dst();
				});
			}, m_placement_manager, m_edit_manager);
		}
	}
}
