/*
 * Loads a guild room layout and starts editing it. Init starts a coroutine that fetches the saved
 * placement and stores it; GetLoadResourcePaths and Execute then read that stored data, so Init is
 * expected to finish first. Execute wires the edit, warehouse and move managers into the shared
 * manager. It then waits for the layout-start call and a warehouse refresh. After that it starts
 * the grid load, whose callback places furniture, puts default patterns into the warehouse and
 * registers floor furniture with the move manager. Last, it creates the exit button and enables
 * the room-edit UI.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

namespace GuildRoomEdit
{
  public class LayoutMapInTask
  {
    /// <summary>
    /// Replaced when Init's callback fires; until then this empty instance is what the other
    /// methods see.
    /// </summary>
    private PlacementData m_placement_data = new PlacementData();
    private IDefaultPatternManager m_default_pattern_manager = new DefaultPatternManager();

    /// <summary>
    /// 初期化
    /// </summary>
    public Coroutine Init()
    {
      PlacementFurnitureManager manager = new PlacementFurnitureManager(m_default_pattern_manager);
      return manager.GetPlacementFurniture((result) => 
          {
          m_placement_data = result;
          });
    }

    public string[] GetLoadResourcePaths()
    {
      return m_placement_data.GetPatternResourcePaths();
    }

    public IEnumerator Execute()
    {
      // グリッドマップ管理クラス
      GuildRoomEditManager manager = GuildRoomEditManager.GetInstance();
      // 編集管理クラス
      IEditManager edit_manager = EditManager.Create();
      // 倉庫管理クラス
      IFurnitureWarehouseManager warehouse_manager = new FurnitureWarehouseManager();

      manager.edit_manager = edit_manager;
      manager.warehouse_manager = warehouse_manager;
      manager.move_manager = new FurnitureMoveManager();
      manager.move_manager.edit_manager = edit_manager;
      manager.furniture_sensor = FurnitureControl.FurnitureSensor.Create( new FurnitureControlUIClientBuilder( manager ) );
      // The move manager's converter is shared with the main manager and the edit manager, so all
      // three map grid positions the same way.
      manager.converter = manager.move_manager.converter;
      edit_manager.converter = manager.converter;

      // The result callbacks are empty; these yields only wait for each call to complete.
      yield return CommonApi.GuildRoomHouseLayoutStart((result) => {
      }, true);

      yield return warehouse_manager.UpdateFurnitures((result) =>
      {
      });

      // グリッドがロードできたら
      GridLoader grid_loader = new GridLoader();
      // Execute does not yield on this call, so the lines after it do not wait for the callback to
      // run.
      grid_loader.LoadGridStart(() =>
      {
        PlacementFurniture pf = new PlacementFurniture();
        pf.PlacementStart(m_placement_data, edit_manager);

        // 倉庫にデフォルトの部屋を入れておく
        if(edit_manager.ceiling_pattern.uid != 0L) {
          warehouse_manager.Add(new GuildRoom.Furniture()
          {
            id = m_default_pattern_manager.ceiling,
            uid = 0L
          });
        }
        if(edit_manager.wall_pattern.uid != 0L) {
          warehouse_manager.Add(new GuildRoom.Furniture()
          {
            id = m_default_pattern_manager.wall,
            uid = 0L
          });
        }
        if(edit_manager.floor_pattern.uid != 0L) {
          warehouse_manager.Add(new GuildRoom.Furniture()
          {
            id = m_default_pattern_manager.floor,
            uid = 0L
          });
        }

        IFurnitureMoveManager move_manager = manager.move_manager;
        // Each floor furniture placed by PlacementStart is handed to the move manager.
        foreach(FloorPlaceInfo info in edit_manager.floor_furnitures) {
          move_manager.AddFloorPlaceInfo(info);
        }
      });
      // 終了ボタンの生成。
      LayoutMapExitButtonManager.Create();

      // UIを操作できる状態に変更
      SceneManager.inst.isRoomEdit = true;
      UIManager.inst.mainUI.RegistEventIcon(UGUI.EventIconGridType.Room ,UGUI.RoomEditIcon.Create(MenuIconDatas.IconKind.GuildRoomEdit).transform.gameObject);
    }
  }
}
