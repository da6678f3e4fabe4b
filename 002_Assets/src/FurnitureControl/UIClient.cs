/*
 * Root component of the furniture edit UI. UIClientDirector fills its managers through a builder,
 * then FurnitureSensor calls SetFurnitureObject and hands over itself, all before Unity runs
 * Start. Start wires up the rotate manager, waits for the housing status refresh, and adds a
 * WindowFactory that opens the top window. On destroy it re-enables the sensor.
 */
using System.Collections;
using GuildRoom;
using GuildRoomEdit;
using UnityEngine;

namespace FurnitureControl
{
    public class UIClient : MonoBehaviour
    {
        private ISelectFurnitureObjectManager m_select_furniture_manager;
        private IRemovalManager m_removal_manager;
        private IEditManager m_edit_manager;
        private IFurnitureMoveManager m_move_manager;
        private IFurnitureWarehouseManager m_warehouse_manager;
        private IPlacementAccessoryManager m_placement_accessory_manager;
        private FurnitureSensor m_furniture_sensor;
        private IHousingStatusManager m_status_manager;
        private IRotateAccessoryManager m_rotate_accessory_manager;

        public static UIClient Create()
        {
            // Loads the UIClient prefab under the UI root and returns its component.
            return CommonApiBase.CreateUi(GameConstants.UI_ROOT_PATH, "ui/FurnitureControl/UIClient").GetComponent<UIClient>();
        }

        public ISelectFurnitureObjectManager select_furniture_manager { get { return m_select_furniture_manager; } set { m_select_furniture_manager = value; } }
        public IRemovalManager removal_manager { get { return m_removal_manager; } set { m_removal_manager = value; } }
        public IEditManager edit_manager { get { return m_edit_manager; } set { m_edit_manager = value; } }
        public IFurnitureMoveManager move_manager { get { return m_move_manager; } set { m_move_manager = value; } }
        public IFurnitureWarehouseManager warehouse_manager { get { return m_warehouse_manager; } set { m_warehouse_manager = value; } }
        public IPlacementAccessoryManager placement_accessory_manager { get { return m_placement_accessory_manager; } set { m_placement_accessory_manager = value; } }
        public FurnitureSensor furniture_sensor { set { m_furniture_sensor = value; } }
        public IHousingStatusManager status_manager { get { return m_status_manager; } set { m_status_manager = value; } }
        public IRotateAccessoryManager rotate_accessory_manager { get { return m_rotate_accessory_manager; } set { m_rotate_accessory_manager = value; } }

        /// <summary>
        /// Needs the select and placement managers already set, which the director's builder steps
        /// provide before this is called.
        /// </summary>
        public void SetFurnitureObject(GuildRoomEdit.FurnitureObject furniture_object)
        {
            m_select_furniture_manager.furniture_object = furniture_object;
            m_placement_accessory_manager.pedestal = furniture_object.furniture;
        }

        private IEnumerator Start()
        {
            ConnectCounter.GetInstance().ResetCount();

            m_rotate_accessory_manager.edit_manager = m_edit_manager;
            // Each rotate request turns the accessory by 90 degrees.
            m_rotate_accessory_manager.angle = 90;

            // Windows open only after the status update finishes; the placement window later reads
            // status_manager.status.floor_obj_max.
            yield return m_status_manager.UpdateHousingStatus(() => { });

            WindowFactory factory = gameObject.AddComponent<WindowFactory>();
            factory.client = this;
            // The factory is added to this object, so windows it creates with gameObject as their
            // parent live under the client.
            factory.CreateWindow((int)Window.FurnitureEdit_Top);
        }

        private void OnDestroy()
        {
            // Undoes the sensor's self-disable on tap, so sensing resumes once editing ends.
            if (m_furniture_sensor != null) { m_furniture_sensor.enabled = true; }
            // The counter is reset on both entering and leaving editing.
            ConnectCounter.GetInstance().ResetCount();
        }
    }
}
