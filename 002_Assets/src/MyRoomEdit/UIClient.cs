/*
 * Sets up the my-room edit UI by filling the shared edit UI's manager slots during Awake.
 * Warehouse, edit, move and sensor managers come straight from the MyRoomEditManager singleton.
 * The placement, reset, clear, publish, removal and listing managers are built around those same
 * instances. Awake also stores the room size and a furniture preview factory that other code reads
 * through properties, then hands this client to the WindowFactory on its GameObject.
 */
using UnityEngine;
using UnityEngine.UI;
using UGUI;
using GuildRoom;
using GuildRoomEdit;
using MyRoom;

namespace MyRoomEdit
{
    public class UIClient : GuildRoomEdit.UIClient
    {
        public static readonly string kResourcePath = "ui/MyRoomEdit/UIClient";

        IStatusPreviewInfoFactory m_furniture_status_preview_info_factory = null;
        /// <summary>
        /// Holds 1 until Awake copies the singleton's room_size.
        /// </summary>
        int m_room_size_id = 1;

        public UIClient()
        {
        }

        public int room_size_id { get { return m_room_size_id; } }
        public IStatusPreviewInfoFactory furniture_status_preview_info_factory
        {
            get
            {
                return m_furniture_status_preview_info_factory;
            }
        }

        protected override void Awake()
        {
            //通信カウンタのリセット
            ConnectCounter.GetInstance().ResetCount();

            // The singleton must already hold its managers, since every manager below is read from
            // it.
            MyRoomEditManager instance = MyRoomEditManager.GetInstance();

            furniture_warehouse_manager = instance.warehouse_manager;
            edit_manager = instance.edit_manager;
            furniture_move_manager = instance.move_manager;
            furniture_sensor = instance.furniture_sensor;
            // The shared sensor is switched off every time this UI wakes.
            furniture_sensor.enabled = false;

            select_ceiling_placement = new SelectPlacementManager();
            select_wall_placement = new SelectPlacementManager();

            // This one instance is passed to the placement, reset and clear managers, so all three
            // hold the same pattern manager.
            var default_pattern_manager = new DefaultPatternManager();
            var placement_furniture_manager = new PlacementFurnitureManager(default_pattern_manager, instance.owner);
            reset_manager = new ResetManager(placement_furniture_manager, instance.edit_manager, instance.warehouse_manager, default_pattern_manager, instance.move_manager);
            clear_manager = new ClearManager(instance.warehouse_manager, instance.edit_manager, default_pattern_manager, instance.move_manager);

            publish_manager = new PublishManager(instance.edit_manager, instance.move_manager.grid_world);
            go_guild_room_manager = new GoMyRoomManager();
            removal_manager = new RemovalManager(instance.edit_manager, instance.move_manager, instance.warehouse_manager);
            all_furniture_manager = new GuildRoomEdit.AllFurnitureManager(instance.edit_manager, instance.warehouse_manager);
            status_manager = new HousingStatusManager();
            m_room_size_id = instance.room_size;
            m_furniture_status_preview_info_factory = new FurnitureStatusPreviewInfoFactory();
            CommonApiBase.AddDeleteUIObject(gameObject);

            // A WindowFactory must be on the same GameObject. GetComponent returns null otherwise,
            // and the next line would then fail.
            WindowFactory window_factory = GetComponent<WindowFactory>();
            window_factory.my_room_ui_client = this;
        }
    }
}
