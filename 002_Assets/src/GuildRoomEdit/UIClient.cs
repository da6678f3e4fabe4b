/*
 * Sets up the guild room editing screen. The UIClient component takes shared managers from
 * GuildRoomEditManager and builds the per-screen managers around them. It then waits for furniture
 * grid data and housing status, and asks its WindowFactory to open the first window.
 * AllFurnitureManager flattens the room's patterns, placed furniture, their accessories and
 * warehouse stock into one list of bar entries, each marked placed or not. ClearManager returns
 * the room to its default patterns and empties it into the warehouse, and DefaultPatternManager
 * supplies the default pattern ids from const data, with fallback values. Several managers share
 * the edit manager, the warehouse manager and one DefaultPatternManager instance, so they all work
 * on the same room state.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;


namespace GuildRoomEdit {
    /// <summary>
    /// The lifetime of this component brackets the editing session: Awake disables the furniture
    /// sensor and OnDestroy turns it back on, and both reset the connect counter.
    /// </summary>
    public class UIClient : MonoBehaviour {
        public static readonly string kResourcePath = "ui/GuildRoomEdit/UIClient";

        /// <summary>
        /// 家具倉庫管理マネージャ
        /// </summary>
        IFurnitureWarehouseManager m_furniture_warehouse_manager;

        /// <summary>
        /// 編集状態管理マネージャ
        /// </summary>
        IEditManager m_edit_manager;

        /// <summary>
        /// 選択家具（天井）マネージャ
        /// </summary>
        ISelectPlacementManager m_select_ceiling_placement;

        /// <summary>
        /// 選択家具（壁）マネージャ
        /// </summary>
        ISelectPlacementManager m_select_wall_placement;

        /// <summary>
        /// 配置家具移動マネージャ
        /// </summary>
        IFurnitureMoveManager m_furniture_move_manager;

        /// <summary>
        /// 保存データマネージャ
        /// </summary>
        IResetManager m_reset_manager;

        /// <summary>
        /// 配置家具クリアマネージャ
        /// </summary>
        IClearManager m_clear_manager;

        /// <summary>
        /// 公開マネージャ
        /// </summary>
        IPublishManager m_publish_manager;

        /// <summary>
        /// ギルド部屋遷移マネージャ
        /// </summary>
        IGoGuildRoomManager m_go_guild_room_manager;

        /// <summary>
        /// 撤去マネージャ
        /// </summary>
        IRemovalManager m_removal_manager;

        /// <summary>
        /// 配置家具管理マネージャ
        /// </summary>
        IPlacementFurnitureManager m_placement_manager;

        /// <summary>
        /// 全家具管理マネージャ
        /// </summary>
        GuildRoom.IAllFurnitureManager m_all_furniture_manager;

        /// <summary>
        /// カーソル入力管理
        /// </summary>
        FurnitureControl.FurnitureSensor m_furniture_sensor;

        /// <summary>
        /// 公開ステータス管理
        /// </summary>
        GuildRoom.IHousingStatusManager m_status_manager;

        /// <summary>
        /// This is the same sensor object that GuildRoomEditManager holds, so toggling enabled
        /// through this reference changes that shared instance.
        /// </summary>
        protected FurnitureControl.FurnitureSensor furniture_sensor {
            get { return m_furniture_sensor; }
            set { m_furniture_sensor = value; }
        }

        /// <summary>
        /// 家具倉庫管理マネージャ
        /// </summary>
        public IFurnitureWarehouseManager furniture_warehouse_manager {
            // The protected setters on these properties let a subclass replace any manager after
            // base.Awake has built the defaults. The getters return whatever was assigned last.
            get { return m_furniture_warehouse_manager; }
            protected set { m_furniture_warehouse_manager = value; }
        }

        /// <summary>
        /// 編集状態管理マネージャ
        /// </summary>
        public IEditManager edit_manager {
            get { return m_edit_manager; }
            protected set { m_edit_manager = value; }
        }

        /// <summary>
        /// 選択家具（天井）マネージャ
        /// </summary>
        public ISelectPlacementManager select_ceiling_placement {
            get { return m_select_ceiling_placement; }
            protected set { m_select_ceiling_placement = value; }
        }
        /// <summary>
        /// 選択家具（壁）マネージャ
        /// </summary>
        public ISelectPlacementManager select_wall_placement {
            get { return m_select_wall_placement; }
            protected set { m_select_wall_placement = value; }
        }

        /// <summary>
        /// 配置家具移動マネージャ
        /// </summary>
        public IFurnitureMoveManager furniture_move_manager {
            get { return m_furniture_move_manager; }
            protected set { m_furniture_move_manager = value; }
        }

        /// <summary>
        /// 保存データマネージャ
        /// </summary>
        public IResetManager reset_manager {
            get { return m_reset_manager; }
            protected set { m_reset_manager = value; }
        }

        /// <summary>
        /// 配置家具クリアマネージャ
        /// </summary>
        public IClearManager clear_manager {
            get { return m_clear_manager; }
            protected set { m_clear_manager = value; }
        }

        /// <summary>
        /// 公開マネージャ
        /// </summary>
        public IPublishManager publish_manager {
            get { return m_publish_manager; }
            protected set { m_publish_manager = value; }
        }

        /// <summary>
        /// ギルド部屋遷移マネージャ
        /// </summary>
        public IGoGuildRoomManager go_guild_room_manager {
            get { return m_go_guild_room_manager; }
            protected set { m_go_guild_room_manager = value; }
        }

        /// <summary>
        /// 撤去マネージャ
        /// </summary>
        public IRemovalManager removal_manager {
            get { return m_removal_manager; }
            protected set { m_removal_manager = value; }
        }

        /// <summary>
        /// 全家具管理マネージャ
        /// </summary>
        public GuildRoom.IAllFurnitureManager all_furniture_manager {
            get { return m_all_furniture_manager; }
            protected set { m_all_furniture_manager = value; }
        }

        /// <summary>
        /// 公開ステータス管理
        /// </summary>
		public GuildRoom.IHousingStatusManager status_manager {
            get { return m_status_manager; }
            protected set { m_status_manager = value; }
		}

        /// <summary>
        /// Awake runs before Start, so every manager exists by the time Start opens a window. A
        /// subclass override that skips base.Awake leaves every field null, and Start then throws
        /// on m_status_manager.
        /// </summary>
        protected virtual void Awake() {
            ConnectCounter.GetInstance().ResetCount();

            GuildRoomEditManager manager = GuildRoomEditManager.GetInstance();

            m_furniture_warehouse_manager   = manager.warehouse_manager;
            m_edit_manager                  = manager.edit_manager;
            m_furniture_move_manager        = manager.move_manager;
            m_furniture_sensor              = manager.furniture_sensor;

            // Stays disabled while the edit UI is open; OnDestroy enables it again.
            m_furniture_sensor.enabled      = false;

            // One instance is shared by the placement, reset and clear managers, so all three use
            // the same default ids, which are read once when it is constructed.
            IDefaultPatternManager  default_pattern_manager = new DefaultPatternManager();
            // Kept only to pass to ResetManager below; no property exposes it.
            m_placement_manager             = new PlacementFurnitureManager(default_pattern_manager);
            
            // Ceiling and wall each get their own instance, so each surface keeps separate
            // selection state.
            m_select_ceiling_placement      = new SelectPlacementManager();
            m_select_wall_placement         = new SelectPlacementManager();
            m_reset_manager                 = new ResetManager(m_placement_manager, m_edit_manager, m_furniture_warehouse_manager, default_pattern_manager, m_furniture_move_manager);
            m_clear_manager                 = new ClearManager(m_furniture_warehouse_manager, m_edit_manager, default_pattern_manager, m_furniture_move_manager);
            // Reads grid_world from m_furniture_move_manager, so that field must be assigned
            // first. This component itself is passed as the first argument.
            m_publish_manager               = new PublishManager(this, m_edit_manager, m_furniture_move_manager.grid_world);
            m_go_guild_room_manager         = new GoGuildRoomManager();
            m_removal_manager               = new RemovalManager(m_edit_manager, m_furniture_move_manager, m_furniture_warehouse_manager);
            m_all_furniture_manager         = new AllFurnitureManager(m_edit_manager, m_furniture_warehouse_manager);
            m_status_manager                = new GuildRoom.HousingStatusManager();
            
            CommonApiBase.AddDeleteUIObject(gameObject);
        }

        /// <summary>
        /// Runs as a coroutine. A connect dialog is shown only if the grid is still loading, and
        /// the method waits frame by frame until loading finishes. The housing status is then
        /// refreshed and waited on before any window is created.
        /// </summary>
        IEnumerator Start() {
            FurnitureData furniture_data = GlobalResources.instance.furnitureData;
            if (!furniture_data.is_grid_load_finished) {
                CommonUtilBase.CreateConnectDialog();
            }
            // Yielding 0 waits one frame per check, and the loop has no timeout.
            while (!furniture_data.is_grid_load_finished) {
                yield return 0;
            }

            // Called even when no dialog was created above.
            CommonUtilBase.DeleteConnectDialog();

			yield return m_status_manager.UpdateHousingStatus(() => { });
            
            // Places the client at its parent's origin before the first window is built.
            this.transform.localPosition = Vector3.zero;
            // WindowFactory must be on the same GameObject. Otherwise GetComponent returns null
            // and the next line throws.
            WindowFactory   factory = this.gameObject.GetComponent<WindowFactory>();
			factory.client = this;
            factory.CreateWindow(0);
        }

        /// <summary>
        /// Turns the sensor back on and resets the counter again, so counts from this screen do not
        /// carry into the next one.
        /// </summary>
        private void OnDestroy() {
            if (m_furniture_sensor != null) {
                m_furniture_sensor.enabled = true;
            }
            ConnectCounter.GetInstance().ResetCount();
        }
    }

    public class AllFurnitureManager : GuildRoom.IAllFurnitureManager {

		IEditManager m_edit_manager;
		IFurnitureWarehouseManager m_warehouse_manager;

		/// <summary>
		/// Replaced from scratch on every UpdateFurniture call; it stays empty until the first
		/// call.
		/// </summary>
		List<GuildRoom.FurnitureBar.BarMetaData> m_furnitures = new List<GuildRoom.FurnitureBar.BarMetaData>();

		public AllFurnitureManager(IEditManager edit_manager, IFurnitureWarehouseManager warehouse_manager) {
			m_edit_manager = edit_manager;
			m_warehouse_manager = warehouse_manager;
		}

        /// <summary>
        /// ToArray copies the list, so callers get a snapshot that later updates do not change and
        /// that cannot alter the internal list. Each read allocates a new array.
        /// </summary>
        public GuildRoom.FurnitureBar.BarMetaData[] furnitures {
            get { return m_furnitures.ToArray(); }
        }

        /// <summary>
        /// Builds the list synchronously, calls dst, then returns null, so there is no coroutine to
        /// wait on. The order is: the ceiling, wall and floor patterns (not filtered by id); placed
        /// ceiling items; placed wall items, each followed by its accessories; placed floor items,
        /// each followed by its accessories; and finally warehouse items with is_arranged false.
        /// Example: one wall shelf with two accessories plus three warehouse items gives 3 + 1 + 2
        /// + 3 = 9 entries.
        /// </summary>
        public Coroutine UpdateFurniture(System.Action dst) {
            m_furnitures = new List<GuildRoom.FurnitureBar.BarMetaData>(
                new GuildRoom.FurnitureBar.BarMetaData[] {
                    new GuildRoom.FurnitureBar.BarMetaData() {
                        furniture = m_edit_manager.ceiling_pattern,
                        is_arranged = true
                    },
                    new GuildRoom.FurnitureBar.BarMetaData() {
                        furniture = m_edit_manager.wall_pattern,
                        is_arranged = true
                    },
                    new GuildRoom.FurnitureBar.BarMetaData() {
                        furniture = m_edit_manager.floor_pattern,
                        is_arranged = true
                    }
                }
            );

            // 配置されている天井用の置き家具を追加
            foreach (CeilingWallPlaceInfo info in m_edit_manager.ceiling_furnitures) {
                // Items with an id of zero or below are skipped, here and in every loop below.
                if ( info.furniture.id <= 0 ) { continue; }

                GuildRoom.FurnitureBar.BarMetaData  meta_data = new GuildRoom.FurnitureBar.BarMetaData();
                meta_data.furniture = info.furniture;
                meta_data.is_arranged = true;
                m_furnitures.Add(meta_data);
            }

            // 配置されている壁用の置き家具を追加
            foreach (CeilingWallPlaceInfo info in m_edit_manager.wall_furnitures) {
                if ( info.furniture.id <= 0 ) { continue; }

                GuildRoom.FurnitureBar.BarMetaData  meta_data = new GuildRoom.FurnitureBar.BarMetaData();
                meta_data.furniture = info.furniture;
                meta_data.is_arranged = true;
                m_furnitures.Add(meta_data);

                // 配置されていれば装飾品も追加
                foreach (GuildRoom.Accessory accessory in info.furniture.accessorys) {
					// Only wall and floor items add their accessories; the ceiling loop above does
					// not.
					if (accessory.furniture.id <= 0) { continue; }

					meta_data = new GuildRoom.FurnitureBar.BarMetaData();
					meta_data.furniture = accessory.furniture;
					meta_data.is_arranged = true;
					m_furnitures.Add(meta_data);
				}
            }

            // 配置されている床の家具を追加
            foreach (FloorPlaceInfo info in m_edit_manager.floor_furnitures) {
                if ( info.furniture.id <= 0 ) { continue; }

                GuildRoom.FurnitureBar.BarMetaData  meta_data = new GuildRoom.FurnitureBar.BarMetaData();
                meta_data.furniture = info.furniture;
                meta_data.is_arranged = true;
                m_furnitures.Add(meta_data);

                // 配置されていれば装飾品も追加
                foreach (GuildRoom.Accessory accessory in info.furniture.accessorys) {
					if (accessory.furniture.id <= 0) { continue; }

					meta_data = new GuildRoom.FurnitureBar.BarMetaData();
					meta_data.furniture = accessory.furniture;
					meta_data.is_arranged = true;
					m_furnitures.Add(meta_data);
				}
            }

            // 未配置の家具を追加
            foreach (GuildRoom.Furniture furniture in m_warehouse_manager.furnitures) {
                // Only these entries are marked unplaced; every earlier entry has is_arranged
                // true.
                if ( furniture.id <= 0 ) { continue; }

                GuildRoom.FurnitureBar.BarMetaData  meta_data = new GuildRoom.FurnitureBar.BarMetaData();
                meta_data.furniture = furniture;
                meta_data.is_arranged = false;
                m_furnitures.Add(meta_data);
            }
			
            dst();

            return null;
        }
    }
	
    /// <summary>
    /// Resets the room: each surface pattern is swapped for the default one if the warehouse holds
    /// it, every placed item is moved to the warehouse along with its accessories, and move
    /// tracking is cleared before dst is called.
    /// </summary>
    public class ClearManager : IClearManager {
        IFurnitureWarehouseManager m_warehouse_manager;
        IEditManager m_edit_manager;
        IDefaultPatternManager m_default_pattern_manager;
        IFurnitureMoveManager m_move_manager;

        public ClearManager(IFurnitureWarehouseManager warehouse_manager, IEditManager edit_manager, IDefaultPatternManager default_pattern_manager, IFurnitureMoveManager move_manager) {
            m_warehouse_manager         = warehouse_manager;
            m_edit_manager              = edit_manager;
            m_default_pattern_manager   = default_pattern_manager;
            m_move_manager              = move_manager;
        }

        /// <summary>
        /// 初期化処理
        /// </summary>
        public void Clear(System.Action dst) {
            // デフォルトの天井家具と同じid
            GuildRoom.Furniture find_ceiling = m_warehouse_manager.Find(furniture => furniture.id == m_default_pattern_manager.ceiling);
            // The current pattern is stored before the default is taken out and installed. If the
            // warehouse has no item with the default id, the pattern is left as it is.
            if (find_ceiling != null) {
                m_warehouse_manager.Add(m_edit_manager.ceiling_pattern);
                m_warehouse_manager.Remove(find_ceiling);
                m_edit_manager.ceiling_pattern = find_ceiling;
            }
            // デフォルトの壁家具と同じid
            GuildRoom.Furniture find_wall = m_warehouse_manager.Find(furniture => furniture.id == m_default_pattern_manager.wall);
            // Same swap for the wall pattern.
            if (find_wall != null) {
                m_warehouse_manager.Add(m_edit_manager.wall_pattern);
                m_warehouse_manager.Remove(find_wall);
                m_edit_manager.wall_pattern = find_wall;
            }
            // デフォルトの床家具と同じid
            GuildRoom.Furniture find_floor = m_warehouse_manager.Find(furniture => furniture.id == m_default_pattern_manager.floor);
            // Same swap for the floor pattern.
            if (find_floor != null) {
                m_warehouse_manager.Add(m_edit_manager.floor_pattern);
                m_warehouse_manager.Remove(find_floor);
                m_edit_manager.floor_pattern = find_floor;
            }

            // 編集中のデータを全て倉庫に移動する
            foreach (CeilingWallPlaceInfo info in m_edit_manager.ceiling_furnitures) {
                // Ceiling and wall items are removed by placement_no, while floor items below are
                // removed by uid.
                m_edit_manager.RemovalCeilingFurniture(info.placement_no);
                AddToWarehouse(info.furniture);
            }
            foreach (CeilingWallPlaceInfo info in m_edit_manager.wall_furnitures) {
                m_edit_manager.RemovalWallFurniture(info.placement_no);
                AddToWarehouse(info.furniture);
            }
            foreach (FloorPlaceInfo info in m_edit_manager.floor_furnitures) {
                m_edit_manager.RemovalFloorFurniture(info.furniture.uid);
                AddToWarehouse(info.furniture);
            }
            // 移動管理情報をクリア
            m_move_manager.Clear();

            dst();
        }
        /// <summary>
        /// Example: a table with two accessories adds three entries to the warehouse and leaves the
        /// table with an empty accessory list.
        /// </summary>
        private void AddToWarehouse(GuildRoom.Furniture furniture) {
            m_warehouse_manager.Add(furniture);
            foreach (GuildRoom.Accessory accessory in furniture.accessorys) {
                m_warehouse_manager.Add(accessory.furniture);
            }
            // Clearing after the loop keeps the enumeration valid and keeps the accessories from
            // being listed both in the warehouse and on the furniture.
            furniture.accessorys.Clear();
        }
    }

    /// <summary>
    /// Reads the three default pattern ids once, at construction, from const data.
    /// </summary>
    public class DefaultPatternManager : IDefaultPatternManager {

        /// <summary>
        /// Fallback ids, kept when a const entry is missing or its first value is null or empty.
        /// </summary>
        int m_ceiling   = 100011;
        int m_wall      = 200011;
        int m_floor     = 300011;

        public DefaultPatternManager() {
            ConstElement constElement;

            {
                constElement = GlobalResources.instance.constData.Find("DefaultCeilingFurniture");
				if ( (constElement != null) && (!string.IsNullOrEmpty(constElement.value[0])) ) {
                    // If the text is not an integer, int.TryParse writes 0 into the field, so the
                    // fallback survives only when the entry is missing or empty. Only value[0] is
                    // read.
                    int.TryParse(constElement.value[0], out m_ceiling);
                }
            }

            {
                constElement = GlobalResources.instance.constData.Find("DefaultWallFurniture");
				if ( (constElement != null) && (!string.IsNullOrEmpty(constElement.value[0])) ) {
                    int.TryParse(constElement.value[0], out m_wall);
                }
            }

            {
                constElement = GlobalResources.instance.constData.Find("DefaultFloorFurniture");
				if ( (constElement != null) && (!string.IsNullOrEmpty(constElement.value[0])) ) {
                    int.TryParse(constElement.value[0], out m_floor);
                }
            }
        }

        /// <summary>
        /// Read-only, so these values do not change after construction.
        /// </summary>
        public int ceiling {
            get { return m_ceiling; }
        }

        public int wall {
            get { return m_wall; }
        }

        public int floor {
            get { return m_floor; }
        }
    }
}
