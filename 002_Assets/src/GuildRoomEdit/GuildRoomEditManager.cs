/*
 * A lazily created single instance holds the edit, warehouse and move managers, the furniture
 * sensor and the grid converter so edit screens can share them through GetInstance. Clear drops
 * every reference and destroys the sensor's GameObject, but the instance itself stays for reuse.
 */
using GuildRoom;

namespace GuildRoomEdit {

  public class GuildRoomEditManager {
    private static GuildRoomEditManager static_instance = null;

    private IEditManager m_edit_manager = null;
    private IFurnitureWarehouseManager m_warehouse_manager = null;
    private IFurnitureMoveManager m_move_manager = null;
    private FurnitureControl.FurnitureSensor m_furniture_sensor = null;
    private Grid3DConverter m_converter = null;

    public static GuildRoomEditManager GetInstance(){
      // Created on first call and never reset, so every caller gets the same object.
      if( static_instance == null ) {
        static_instance = new GuildRoomEditManager();
      }
      return static_instance;
    }

    public IEditManager edit_manager {
      set{ m_edit_manager = value; }
      get{ return m_edit_manager; }
    }

    public IFurnitureWarehouseManager warehouse_manager {
      set{ m_warehouse_manager = value; }
      get{ return m_warehouse_manager; }
    }

    public IFurnitureMoveManager move_manager {
      set{ m_move_manager = value; }
      get{ return m_move_manager; }
    }

    public FurnitureControl.FurnitureSensor furniture_sensor {
      set{ m_furniture_sensor = value; }
      get{ return m_furniture_sensor; }
    }

    public Grid3DConverter converter {
      set{ m_converter = value; }
      get{ return m_converter; }
    }

    public void Clear(){
      m_edit_manager = null;
      m_warehouse_manager = null;
      m_move_manager = null;
      // The sensor's GameObject is destroyed before the reference is dropped; the other members
      // are only set to null.
      if( m_furniture_sensor != null ) UnityEngine.GameObject.Destroy(m_furniture_sensor.gameObject);
      m_furniture_sensor = null;
      m_converter = null;
    }
  }

}
