/*
 * Prepares the owner's room for layout editing in three steps meant to run in order. Init fetches
 * the saved layout into m_placement_data. GetLoadResourcePaths turns its ceiling, wall and floor
 * patterns into resource paths for the current room size. Execute builds the edit, warehouse and
 * move managers, stores them on MyRoomEditManager, and applies the layout once the grid has
 * loaded.
 */
using System.Collections;
using System.Collections.Generic;
using UGUI;
using GuildRoom;
using GuildRoomEdit;
using MyRoom;

namespace MyRoomEdit
{
    public class LayoutMapInTask
    {
        /// <summary>
        /// Replaced by the callback in Init; until that coroutine finishes, the other methods see
        /// this freshly constructed instance instead of the saved layout.
        /// </summary>
        PlacementData m_placement_data = new PlacementData();
        /// <summary>
        /// Shared by the PlacementFurnitureManager built in Init and by Execute, so both use the
        /// same default pattern ids.
        /// </summary>
        IDefaultPatternManager m_default_pattern_manager = new DefaultPatternManager();

        public LayoutMapInTask()
        {
            
        }

        public UnityEngine.Coroutine Init()
        {
            var instance = MyRoomEditManager.GetInstance();
            int character_no = instance.owner;
            IPlacementFurnitureManager placement_manager = new PlacementFurnitureManager(m_default_pattern_manager, character_no);
            return placement_manager.GetPlacementFurniture(result => { m_placement_data = result; });
        }

        public string[] GetLoadResourcePaths()
        {
            var instance = MyRoomEditManager.GetInstance();
            int room_size_id = instance.room_size;
            var element = GlobalResources.instance.myRoomSizeData.Find(room_size_id);

            // Paths come out in ceiling, wall, floor order, each resolved through the room-size
            // element found above.
            var paths = new string[]
            {
                element.GetResourcePath(m_placement_data.ceiling_pattern.furniture_element),
                element.GetResourcePath(m_placement_data.wall_pattern.furniture_element),
                element.GetResourcePath(m_placement_data.floor_pattern.furniture_element)
            };

            return paths;
        }

        public IEnumerator Execute()
        {
            var manager = MyRoomEditManager.GetInstance();
            int room_size_id = manager.room_size;

            EditManager edit_manager = EditManager.Create();
            edit_manager.SetRoomSize(room_size_id);

            IFurnitureWarehouseManager warehouse_manager = new FurnitureWarehouseManager();

            manager.edit_manager = edit_manager;
            manager.warehouse_manager = warehouse_manager;
            manager.move_manager = new FurnitureMoveManager(room_size_id);
            manager.move_manager.edit_manager = edit_manager;
            manager.furniture_sensor = FurnitureControl.FurnitureSensor.Create(new FurnitureControlUIClientBuilder(manager));
            // The move manager creates the converter, and that same instance is handed to
            // MyRoomEditManager and the edit manager.
            manager.converter = manager.move_manager.converter;

            edit_manager.converter = manager.converter;

            yield return warehouse_manager.UpdateFurnitures(result => { });// ここでUpdateしておかないと、敷物部分の配置が存在しないと判定してしまう。
            
            var grid_loader = new GridLoader();
            // Placement runs inside this callback, so it happens when the loader invokes it, which
            // need not be before the lines after this call.
            grid_loader.LoadGridStart(() => 
            {
                var placement = new PlacementFurniture(); // 配置
                placement.PlacementStart(m_placement_data, edit_manager);
                
                // A uid of 0 marks the default pattern built by PlacementFurnitureManager; when a
                // saved pattern is in place, the default one is added to the warehouse with uid 0.
                if (edit_manager.ceiling_pattern.uid != 0)// デフォルトの配置物が在庫にない状態だと色々震えるので一時的にここで対処
                {
                    warehouse_manager.Add(new Furniture { id = m_default_pattern_manager.ceiling, uid = 0 });
                }
                if (edit_manager.wall_pattern.uid != 0)
                {
                    warehouse_manager.Add(new Furniture { id = m_default_pattern_manager.wall, uid = 0 });
                }
                if (edit_manager.floor_pattern.uid != 0)
                {
                    warehouse_manager.Add(new Furniture { id = m_default_pattern_manager.floor, uid = 0 });
                }

                var move_manager = manager.move_manager;
                // Floor placements are read from the edit manager after PlacementStart, and each
                // is registered with the move manager.
                foreach (var placement_info in edit_manager.floor_furnitures)
                {
                    move_manager.AddFloorPlaceInfo(placement_info);
                }
            });

            LayoutMapExitButtonManager.Create();
            SceneManager.inst.isRoomEdit = true;
            UIManager.inst.mainUI.RegistEventIcon(UGUI.EventIconGridType.Room, UGUI.RoomEditIcon.Create(MenuIconDatas.IconKind.MyRoomEdit).gameObject);
        }
    }
}
