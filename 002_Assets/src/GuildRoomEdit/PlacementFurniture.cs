/*
 * Applies a loaded layout to the edit manager: the three patterns first, then ceiling, wall and
 * floor furniture in that order.
 */
using System;
using GuildRoom;
using UnityEngine;

namespace GuildRoomEdit
{
	public class PlacementFurniture
	{
		public PlacementFurniture()
		{
		}

		public Coroutine PlacementStart(Action dst, IPlacementFurnitureManager placement_manager, IEditManager edit_manager)
		{
			// The asynchronous overload fetches the layout through the placement manager, applies
			// it, and only then calls dst.
			return placement_manager.GetPlacementFurniture(delegate (PlacementData result)
			{
				PlacementStart(result, edit_manager);
				dst.Invoke();
			});
		}

		public void PlacementStart(PlacementData placement_data, IEditManager edit_manager)
		{
			edit_manager.ceiling_pattern = (placement_data.ceiling_pattern);
			edit_manager.wall_pattern = (placement_data.wall_pattern);
			edit_manager.floor_pattern = (placement_data.floor_pattern);
			foreach (CeilingWallPlaceInfo ceilingWallPlaceInfo in placement_data.ceilings)
			{
				edit_manager.PlacementStartCeilingAndAccessoryFurniture(ceilingWallPlaceInfo.placement_no, ceilingWallPlaceInfo.furniture);
			}
			foreach (CeilingWallPlaceInfo ceilingWallPlaceInfo2 in placement_data.walls)
			{
				edit_manager.PlacementStartWallAndAccessoryFurniture(ceilingWallPlaceInfo2.placement_no, ceilingWallPlaceInfo2.furniture);
			}
			foreach (FloorPlaceInfo floorPlaceInfo in placement_data.floors)
			{
				edit_manager.PlacementStartFloorAndAccessoryFurniture(floorPlaceInfo);
			}
		}
	}
}
