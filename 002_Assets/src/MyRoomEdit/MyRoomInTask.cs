/*
 * Prepares and builds the owner's room for editing in three steps. Init fetches the owner's
 * furniture placement, so it must follow MyRoomEditManager.SetRoomInfo. GetLoadResourcePaths turns
 * the ceiling, wall and floor patterns into resource paths for the current room size. Execute sets
 * up an edit manager and places the furniture once the grid has loaded. Both later steps read the
 * placement data that Init stores.
 */
using GuildRoom;
using GuildRoomEdit;
using MyRoom;

namespace MyRoomEdit
{
    public class MyRoomInTask
    {
        PlacementData m_placement_data = new PlacementData();

        public MyRoomInTask()
        {

        }

        public UnityEngine.Coroutine Init()
        {
            MyRoomEditManager manager = MyRoomEditManager.GetInstance();
            int character_no = manager.owner;
            IPlacementFurnitureManager placement_manager = new PlacementFurnitureManager(new DefaultPatternManager(), character_no);
            // Callers can wait on the returned coroutine; m_placement_data is replaced only when
            // the callback runs.
            return placement_manager.GetPlacementFurniture(result => { m_placement_data = result; });
        }

        public string[] GetLoadResourcePaths()
        {
            MyRoomEditManager manager = MyRoomEditManager.GetInstance();
            int room_size_id = manager.room_size;
            MyRoomSizeElement element = GlobalResources.instance.myRoomSizeData.Find(room_size_id);

            // The order is fixed: ceiling, wall, then floor, each resolved against the room size
            // element.
            var paths = new string[]
            {
                element.GetResourcePath(m_placement_data.ceiling_pattern.furniture_element),
                element.GetResourcePath(m_placement_data.wall_pattern.furniture_element),
                element.GetResourcePath(m_placement_data.floor_pattern.furniture_element)
            };

            return paths;
        }

        public void Execute()
        {
            MyRoomEditManager manager = MyRoomEditManager.GetInstance();
            int room_size_id = manager.room_size;
            // Here the move manager is only used to supply the grid converter to the edit manager.
            IFurnitureMoveManager move_manager = new FurnitureMoveManager(room_size_id);

            EditManager edit_manager = EditManager.Create();
            edit_manager.SetRoomSize(room_size_id);
            edit_manager.converter = move_manager.converter;

            GridLoader grid_loader = new GridLoader();
            // Furniture placement starts only after grid loading completes, using the edit manager
            // and placement data captured at that point.
            grid_loader.LoadGridStart(() => 
            {
                PlacementFurniture placement = new PlacementFurniture();
                placement.PlacementStart(m_placement_data, edit_manager);
            });
        }
    }
}
