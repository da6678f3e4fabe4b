using System;
using UnityEngine;

namespace GuildRoomEdit
{
	/// <summary>編集管理インターフェース</summary>
	public interface IEditManager
	{
		Grid3DConverter converter { set; }

		GuildRoom.Furniture ceiling_pattern { get; set; }
		GuildRoom.Furniture wall_pattern { get; set; }
		GuildRoom.Furniture floor_pattern { get; set; }

		CeilingWallPlaceInfo[] ceiling_furnitures { get; }
		CeilingWallPlaceInfo[] wall_furnitures { get; }
		FloorPlaceInfo[] floor_furnitures { get; }

		GuildRoom.Furniture GetCeilingFurniture(int placement_no);
		GuildRoom.Furniture GetWallFurniture(int placement_no);
		FloorPlaceInfo GetFloorFurniture(long uid);
		FloorPlaceInfo GetFloorFurniture(GameObject game_object);
		GameObject GetFloorFurnitureObject(long uid);
		FurnitureObject GetFurnitureObject(long uid);

		void PlacementCeilingFurniture(Action dst, int placement_no, GuildRoom.Furniture furniture);
		void PlacementStartCeilingAndAccessoryFurniture(int placement_no, GuildRoom.Furniture furniture);
		void PlacementWallFurniture(Action dst, int placement_no, GuildRoom.Furniture furniture);
		void PlacementStartWallAndAccessoryFurniture(int placement_no, GuildRoom.Furniture furniture);
		void PlacementFloorFurniture(Action dst, FloorPlaceInfo info);
		void PlacementFloorFurniture(FloorPlaceInfo info, GameObject furniture_object);
		void PlacementStartFloorAndAccessoryFurniture(FloorPlaceInfo info);
		void PlacementAccessory(Action dst, Transform location, GuildRoom.Accessory accessory);

		void RemovalCeilingFurniture(int placement_no);
		void RemovalWallFurniture(int placement_no);
		void RemovalFloorFurniture(long uid);
		void RemovalAccessoryFurniture(long uid);
		void RemovalFurniture(GameObject furniture_object);
		void RemovalFurniture(long uid);

		void ClearCeilingFurniture();
		void ClearWallFurniture();
		void ClearFloorFurniture();

		int GetRestFloorFurniturePlacementCount(int floor_furniture_max);
	}
}
