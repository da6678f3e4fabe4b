using GuildRoom;
using UnityEngine;

namespace GuildRoomEdit
{
	/// <summary>配置家具移動インターフェース</summary>
	public interface IFurnitureMoveManager
	{
		IEditManager edit_manager { set; }
		GridWorld grid_world { get; }
		Grid3DConverter converter { get; }

		void AddFloorPlaceInfo(FloorPlaceInfo place_info);
		void MovementSrart(Furniture furniture, GameObject display_object);
		bool CanPlacement();
		void PlacementFurniture();
		void PlacementCancel();
		void Remove(long uid);
		void Clear();
		void Update();
	}
}
