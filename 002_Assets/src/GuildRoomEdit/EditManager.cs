/*
 * Tracks the furniture placed in a guild room edit scene and creates or destroys its GameObjects.
 * Ceiling and wall slots are keyed by placement number, and floor pieces and accessories are keyed
 * by furniture uid. Every placement loads its prefab through the
 * SetFurnitureStart/SetFurnitureTask coroutine, and the completion callback then stores the new
 * FurnitureObject in the matching dictionary, destroying the object it replaces. Removal methods
 * go through DestroyFurnitureObject, which unregisters the object from SceneManager.objectManager
 * before destroying it. Awake pre-fills the ceiling and wall slots, and floor positions are
 * computed from the converter assigned through the converter property.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace GuildRoomEdit
{
    /// <summary>編集管理クラス</summary>
    public class EditManager : MonoBehaviour, IEditManager
    {
        /// <summary>
        /// Give subclasses read access to the ceiling, wall and accessory stores kept in the fields
        /// below.
        /// </summary>
        protected CompactDictionary<int, FurnitureObject> ceilings { get { return m_ceilings; } }
        protected CompactDictionary<int, FurnitureObject> walls { get { return m_walls; } }
        protected CompactDictionary<long, FurnitureObject> accessorys { get { return m_accessorys; } }

        /// <summary>
        /// Placement type codes passed to furniturePlacementData.GetNumberPlaced and Find to select
        /// ceiling or wall slot data.
        /// </summary>
        private const byte PLACEMENT_TYPE_CEILING = 1;   // 天井
        private const byte PLACEMENT_TYPE_WALL    = 2;   // 壁

        // GuildRoomエディタ用
        private Grid3DConverter m_converter                            = null;
        /// <summary>
        /// Holders for the default ceiling, wall and floor patterns; the matching setter fills each
        /// one, first with a bare placeholder and then with the loaded object.
        /// </summary>
        private FurnitureObject m_ceiling_pattern                      = null;
        private FurnitureObject m_wall_pattern                         = null;
        private FurnitureObject m_floor_pattern                        = null;
        /// <summary>
        /// A null value marks an empty slot; keys 1..N are created in Awake, and the array getters
        /// below rely on that numbering.
        /// </summary>
        private CompactDictionary<int, FurnitureObject> m_ceilings     = new CompactDictionary<int, FurnitureObject>();    // 天井家具        [Key:FurniturePlacementData.placement_no,  Value:FurnitureObject]
        private CompactDictionary<int, FurnitureObject> m_walls        = new CompactDictionary<int, FurnitureObject>();    // 壁家具          [Key:FurniturePlacementData.placement_no,  Value:FurnitureObject]
        /// <summary>
        /// Each FloorObject pairs the placement info with its GameObject, which stays null while
        /// the prefab is still loading.
        /// </summary>
        private CompactDictionary<long, FloorObject> m_floors          = new CompactDictionary<long, FloorObject>();       // フロア家具      [Key:GuildRoom.Furniture.uid,              Value:FloorObject]
        /// <summary>
        /// Keyed by the accessory's own furniture uid, not by the uid of the piece it is attached
        /// to.
        /// </summary>
        private CompactDictionary<long, FurnitureObject> m_accessorys  = new CompactDictionary<long, FurnitureObject>();   // アクセサリー家具[Key:GuildRoom.Furniture.uid,              Value:FurnitureObject]

        /// <summary>
        /// インスタンス生成
        /// </summary>
        public static EditManager Create()
        {
            // AddComponent runs Awake at once on this new active object, so the ceiling and wall
            // slots exist before Create returns.
            GameObject game_object = new GameObject("GuildRoomEditManager");
            return game_object.AddComponent<EditManager>();
        }

        //! 演出初期化
        protected virtual void Awake()
        {
            // 家具をセット出来る位置作る
            int ceiling_count = GlobalResources.instance.furniturePlacementData.GetNumberPlaced(PLACEMENT_TYPE_CEILING);
            // Slot keys start at 1 to match placement numbers; for example, a count of 3 gives
            // keys 1, 2 and 3, all holding null.
            for (int i = 0; i < ceiling_count; ++i)
            {
                m_ceilings.Add(i + 1, null);
            }
            int wall_count = GlobalResources.instance.furniturePlacementData.GetNumberPlaced(PLACEMENT_TYPE_WALL);
            for (int i = 0; i < wall_count; ++i)
            {
                m_walls.Add(i + 1, null);
            }
        }


        //------------------------------------------------------------------
        /// 以下インターフェイス

        /// コンバーター設定
        public Grid3DConverter converter
        {
            // Write-only; floor placements read the stored converter when they compute positions.
            set
            {
                m_converter = value;
            }
        }

        /** @brief  フロア家具配置数 

        * ギルドに配置できるフロア家具数を数えるためのプロパティ。
        * フロア家具に付いているアクセサリー数も加算する仕様になっている。
        */
        public int placement_floor_count
        {
            get
            {
                // Each floor piece counts once, plus one for each of its accessories whose id is
                // above 0; for example, two floor pieces, one holding accessories with ids 5 and
                // 0, give 2 + 1 = 3.
                int result = m_floors.Count;
                foreach (FloorObject obj in m_floors.Values)
                {
                    foreach (GuildRoom.Accessory accessory in obj.place_info.furniture.accessorys)
                    {
                        // An accessory id of 0 or less is treated as an empty accessory slot and
                        // is not counted.
                        if (accessory.furniture.id > 0)
                        {
                            ++result;
                        }
                    }
                }
                return result;
            }
        }
        //! デフォルト天井家具のGet/Set
        public GuildRoom.Furniture ceiling_pattern
        {
            get
            {
                // When no pattern is set, a new default Furniture is returned on each call, so
                // changing it does not affect the manager.
                if (m_ceiling_pattern != null) {
                    return m_ceiling_pattern.furniture;
                }
                // 家具が置いていなかったらDefaultのFurnitureを返す
                return new GuildRoom.Furniture();
            }
            set
            {
                // The old pattern is captured first so that the load callback can destroy it once
                // the replacement is ready.
                FurnitureObject old_pattern = m_ceiling_pattern;
                GameObject obj = new GameObject();
                // A bare placeholder holding the value is created right away, so the getter
                // returns the new pattern before the prefab has loaded.
                m_ceiling_pattern = obj.AddComponent<FurnitureObject>();
                m_ceiling_pattern.furniture = value;
                // With an id of 0 or less no load starts, and the placeholder stays as the current
                // pattern.
                if (value.id > 0)
                {
                    SetFurnitureStart((result) =>
                    {
                        if(old_pattern != null)
                        {
                            DestroyFurnitureObject(old_pattern.gameObject);
                        }
                        if (m_ceiling_pattern != null)
                        {
                            // The field is read when the load finishes, so the placeholder current
                            // at that moment is destroyed; if the load failed, result is null and
                            // the getter falls back to a default Furniture.
                            DestroyFurnitureObject(m_ceiling_pattern.gameObject);
                        }
                        m_ceiling_pattern = result;
                    }, value, Vector3.zero, 0);
                }
            }
        }
        //! デフォルト壁家具のGet/Set
        public GuildRoom.Furniture wall_pattern
        {
            get
            {
                if (m_wall_pattern != null)
                {
                    return m_wall_pattern.furniture;
                }
                // 家具が置いていなかったらDefaultのFurnitureを返す
                return new GuildRoom.Furniture();
            }
            set
            {
                // Same flow as the ceiling pattern setter: an immediate placeholder, then an
                // asynchronous load that replaces both the old pattern and the placeholder.
                FurnitureObject old_pattern = m_wall_pattern;
                GameObject obj = new GameObject();
                m_wall_pattern = obj.AddComponent<FurnitureObject>();
                m_wall_pattern.furniture = value;
                if (value.id > 0)
                {
                    SetFurnitureStart((result) =>
                    {
                        if (old_pattern != null)
                        {
                            DestroyFurnitureObject(old_pattern.gameObject);
                        }
                        if (m_wall_pattern != null)
                        {
                            DestroyFurnitureObject(m_wall_pattern.gameObject);
                        }
                        m_wall_pattern = result;
                    }, value, Vector3.zero, 0);
                }
            }
        }
        //! デフォルトフロア家具のGet/Set
        public GuildRoom.Furniture floor_pattern
        {
            get
            {
                if (m_floor_pattern != null)
                {
                    return m_floor_pattern.furniture;
                }
                // 家具が置いていなかったらDefaultのFurnitureを返す
                return new GuildRoom.Furniture();
            }
            set
            {
                // Same flow as the ceiling pattern setter, applied to the default floor pattern.
                FurnitureObject old_pattern = m_floor_pattern;
                GameObject obj = new GameObject();
                m_floor_pattern = obj.AddComponent<FurnitureObject>();
                m_floor_pattern.furniture = value;
                if (value.id > 0)
                {
                    SetFurnitureStart((result) =>
                    {
                        if (old_pattern != null)
                        {
                            DestroyFurnitureObject(old_pattern.gameObject);
                        }
                        if (m_floor_pattern != null)
                        {
                            DestroyFurnitureObject(m_floor_pattern.gameObject);
                        }
                        m_floor_pattern = result;
                    }, value, Vector3.zero, 0);
                }
            }
        }
        //! 天井家具
        public CeilingWallPlaceInfo[] ceiling_furnitures
        {
            get
            {
                // Builds one entry for each slot, assuming the keys are exactly 1..Count as filled
                // in Awake; with three slots and only slot 2 filled, the result is [1: default, 2:
                // that furniture, 3: default].
                CeilingWallPlaceInfo[] result = new CeilingWallPlaceInfo[m_ceilings.Count];
                for (int i = 0; i < m_ceilings.Count; ++i)
                {
                    result[i] = new CeilingWallPlaceInfo();
                    result[i].placement_no = i + 1; // CompactDictionaryに登録したキーが1からだから
                    if (m_ceilings[i + 1] != null)
                    {
                        result[i].furniture = m_ceilings[i + 1].furniture;
                    }
                    else
                    {
                        // Empty slots get a default Furniture rather than null, so every entry
                        // carries a furniture value.
                        result[i].furniture = new GuildRoom.Furniture();    // 家具を置いていない場合
                    }
                }

                return result;
            }
        }
        //! 壁家具
        public CeilingWallPlaceInfo[] wall_furnitures
        {
            get
            {
                CeilingWallPlaceInfo[] result = new CeilingWallPlaceInfo[m_walls.Count];
                for (int i = 0; i < m_walls.Count; ++i)
                {
                    result[i] = new CeilingWallPlaceInfo();
                    result[i].placement_no = i + 1;
                    if (m_walls[i + 1] != null)
                    {
                        result[i].furniture = m_walls[i + 1].furniture;
                    }
                    else
                    {
                        result[i].furniture = new GuildRoom.Furniture();    // 家具を置いていない場合
                    }
                    
                }

                return result;
            }
        }
        //! フロア家具
        public FloorPlaceInfo[] floor_furnitures
        {
            get
            {
                // Returns the stored place_info references in the order m_floors.Values yields
                // them; entries whose prefab is still loading are included.
                FloorPlaceInfo[] result = new FloorPlaceInfo[m_floors.Count];
                int i = 0;
                foreach (FloorObject obj in m_floors.Values)
                {
                    result[i] = obj.place_info;
                    ++i;
                }
                return result;
            }
        }

        // 天井家具のFurnitureを取得
        public GuildRoom.Furniture GetCeilingFurniture(int placement_no)
        {
            // Returns null both for an unknown placement number and for an empty slot, unlike
            // ceiling_furnitures, which returns a default Furniture.
            if (m_ceilings.ContainsKey(placement_no) && m_ceilings[placement_no] != null)
            {
                return m_ceilings[placement_no].furniture;
            }
            return null;
        }
        // 壁家具のFurnitureを取得
        public GuildRoom.Furniture GetWallFurniture(int placement_no)
        {
            if (m_walls.ContainsKey(placement_no) && m_walls[placement_no] != null)
            {
                return m_walls[placement_no].furniture;
            }
            return null;
        }
        // フロア家具のFurnitureを取得
        public FloorPlaceInfo GetFloorFurniture(long uid)
        {
            if(m_floors.ContainsKey(uid))
            {
                // The stored info is returned even while the entry's GameObject is still loading.
                return m_floors[uid].place_info;
            }
            return null;
        }
        public FloorPlaceInfo GetFloorFurniture(GameObject game_object)
        {
            // Linear scan by object identity; returns null when the object does not belong to any
            // floor entry.
            foreach (FloorObject obj in m_floors.Values)
            {
                if (obj.game_object == game_object)
                {
                    return obj.place_info;
                }
            }
            return null;
        }
        /// <summary>
        /// Returns null for an unknown uid, and the stored null while the prefab is still loading.
        /// </summary>
        public GameObject GetFloorFurnitureObject(long uid)
        {
            if (m_floors.ContainsKey(uid))
            {
                return m_floors[uid].game_object;
            }
            return null;
        }

        // UIDを基に家具設置データを取得
        //--------------------------------------------------------
        // @param uid : 家具UID
        // @return 家具
        //--------------------------------------------------------
        public FurnitureObject GetFurnitureObject(long uid)
        {
            // 天井
            foreach (FurnitureObject obj in m_ceilings.Values)
            {
                // Empty slots hold null and are skipped.
                if (obj == null)
                {
                    continue;
                }

                // The search runs ceilings, walls, floor pieces, then accessories, and the first
                // match is returned.
                if (obj.furniture.uid == uid)
                {
                    return obj;
                }
            }

            // 壁
            foreach (FurnitureObject obj in m_walls.Values)
            {
                if (obj == null)
                {
                    continue;
                }

                if (obj.furniture.uid == uid)
                {
                    return obj;
                }
            }

            // 床
            if (m_floors.ContainsKey(uid)
                && m_floors[uid] != null)
            {
                // Floor entries store the GameObject rather than the component, so the
                // FurnitureObject is fetched from it.
                return m_floors[uid].game_object.GetComponent<FurnitureObject>();
            }

            // アクセサリー
            if (m_accessorys.ContainsKey(uid) && m_accessorys[uid] != null)
            {
                return m_accessorys[uid];
            }
            return null;
        }
        /// <summary>
        /// 天井家具の設置
        /// </summary>
        public virtual void PlacementCeilingFurniture(System.Action dst, int placement_no, GuildRoom.Furniture furniture)
        {
            // Returns early when the placement data has no ceiling slot with this number; dst is
            // not called in that case.
            FurniturePlacementElement placement_data = GlobalResources.instance.furniturePlacementData.Find(placement_no, PLACEMENT_TYPE_CEILING);
            if (placement_data == null)
            {
                return;
            }

            // 天井家具の置く位置を作る
            if (!m_ceilings.ContainsKey(placement_no))
            {
                // The slot key is made first so that the later index reads and writes in this
                // method have an entry to work on.
                m_ceilings.Add(placement_no, null);
            }

            // 設置している家具がなければDestroy
            if (furniture.id > 0)
            {
                // The load runs asynchronously; dst is called from the callback after the slot has
                // been updated.
                SetFurnitureStart((result) =>
                {
                    if (result != null)
                    {
                        // コリジョン設定
                        result.SetCollider();

                        // The previous occupant is destroyed only once the new object exists, so a
                        // failed load keeps the old furniture in place.
                        if (m_ceilings[placement_no] != null)
                        {
                            DestroyFurnitureObject(m_ceilings[placement_no].gameObject);
                        }
                        m_ceilings[placement_no] = result;
                    }
                    // 描画設置していなくても通知する
                    dst();
                }, furniture, placement_data.position, placement_data.angle);
            }
            else
            {
                // An id of 0 or less clears the slot; dst runs synchronously here, before the
                // method returns.
                if (m_ceilings[placement_no] != null)
                {
                    DestroyFurnitureObject(m_ceilings[placement_no].gameObject);
                }
                // 描画設置していなくても通知する
                dst();
            }
        }

        /// 家具アクセサリーの上から設置の開始
        public virtual void PlacementStartCeilingAndAccessoryFurniture(int placement_no, GuildRoom.Furniture furniture)
        {
            // Same flow as PlacementCeilingFurniture without a completion callback, followed by
            // placing the furniture's accessories.
            FurniturePlacementElement placement = GlobalResources.instance.furniturePlacementData.Find(placement_no, PLACEMENT_TYPE_CEILING);
            if (placement == null)
            {
                return;
            }

            // 天井家具の置く位置を作る
            if (!m_ceilings.ContainsKey(placement_no))
            {
                m_ceilings.Add(placement_no, null);
            }

            // 設置している家具がなければDestroy
            if (furniture.id > 0)
            {
                SetFurnitureStart((result) =>
                {
                    if (result != null)
                    {
                        // コリジョン設定
                        result.SetCollider();

                        if (m_ceilings[placement_no] != null)
                        {
                            DestroyFurnitureObject(m_ceilings[placement_no].gameObject);
                        }
                        m_ceilings[placement_no] = result;

                        // Accessories are placed only after the parent exists, because each one is
                        // attached to the location transform that GetLocation returns for its
                        // placement number.
                        foreach (GuildRoom.Accessory accessory in furniture.accessorys)
                        {
                            PlacementAccessory(() => { }, result.GetLocation(accessory.placement_no), accessory);
                        }
                    }
                }, furniture, placement.position, placement.angle);
            }
            else if (m_ceilings[placement_no] != null)
            {
                DestroyFurnitureObject(m_ceilings[placement_no].gameObject);
            }
        }

        /// <summary>
        /// 壁家具の設置
        /// </summary>
        public virtual void PlacementWallFurniture(System.Action dst, int placement_no, GuildRoom.Furniture furniture)
        {
            // Wall counterpart of PlacementCeilingFurniture: returns without calling dst when the
            // slot is unknown, and otherwise notifies dst after the load or after clearing.
            FurniturePlacementElement placement_data = GlobalResources.instance.furniturePlacementData.Find(placement_no, PLACEMENT_TYPE_WALL);
            if (placement_data == null)
            {
                return;
            }

            // 壁家具の置く位置を作る
            if (!m_walls.ContainsKey(placement_no))
            {
                m_walls.Add(placement_no, null);
            }

            // 設置している家具がなければDestroy
            if (furniture.id > 0)
            {
                SetFurnitureStart((result) =>
                {
                    if (result != null)
                    {
                        // コリジョン設定
                        result.SetCollider();
                        
                        if (m_walls[placement_no] != null)
                        {
                            DestroyFurnitureObject(m_walls[placement_no].gameObject);
                        }
                        m_walls[placement_no] = result;
                    }
                    // 描画設置していなくても通知する
                    dst();
                }, furniture, placement_data.position, placement_data.angle);
            }
            else
            {
                if (m_walls[placement_no] != null)
                {
                    DestroyFurnitureObject(m_walls[placement_no].gameObject);
                }
                // 描画設置していなくても通知する
                dst();
            }
        }

        /// <summary>
        /// Wall counterpart of PlacementStartCeilingAndAccessoryFurniture, placing accessories once
        /// the wall piece has loaded.
        /// </summary>
        public virtual void PlacementStartWallAndAccessoryFurniture(int placement_no, GuildRoom.Furniture furniture)
        {
            FurniturePlacementElement placement = GlobalResources.instance.furniturePlacementData.Find(placement_no, PLACEMENT_TYPE_WALL);
            if (placement == null)
            {
                return;
            }

            // 壁家具の置く位置を作る
            if (!m_walls.ContainsKey(placement_no))
            {
                m_walls.Add(placement_no, null);
            }

            // 設置している家具がなければDestroy
            if (furniture.id > 0)
            {
                SetFurnitureStart((result) =>
                {
                    if (result != null)
                    {
                        // コリジョン設定
                        result.SetCollider();

                        if (m_walls[placement_no] != null)
                        {
                            DestroyFurnitureObject(m_walls[placement_no].gameObject);
                        }
                        m_walls[placement_no] = result;

                        foreach(GuildRoom.Accessory accessory in furniture.accessorys)
                        {
                            PlacementAccessory(() => { }, result.GetLocation(accessory.placement_no), accessory);
                        }
                    }
                }, furniture, placement.position, placement.angle);
            }
            else if (m_walls[placement_no] != null)
            {
                DestroyFurnitureObject(m_walls[placement_no].gameObject);
            }
        }

        /// <summary>
        /// フロア家具の設置
        /// </summary>
        public void PlacementFloorFurniture(System.Action dst, FloorPlaceInfo info)
        {
            // Stays null for a new piece, or for an existing entry whose prefab has not finished
            // loading; either case triggers a load below.
            GameObject furniture_object = null;
            // 再設置の場合(プレビュー)
            if (m_floors.ContainsKey(info.furniture.uid))
            {
                furniture_object = m_floors[info.furniture.uid].game_object;
                // The stored info is updated in place, so queries see the new position at once
                // even when only the transform is moved.
                m_floors[info.furniture.uid].place_info = info;
            }
            // 新規設置の場合
            else
            {
                // The entry is added before loading with a null GameObject, so GetFloorFurniture
                // and the placement counts include the piece during the load.
                m_floors.Add(info.furniture.uid, new FloorObject{ place_info = info, game_object = null });
            }
            // 既に描画設置されている場合は座標だけ移動させて終了
            if (furniture_object != null)
            {
                // A piece already drawn is only moved and turned about the vertical axis, and dst
                // is called synchronously.
                furniture_object.transform.localPosition = info.GetPosition(m_converter);
                furniture_object.transform.eulerAngles = new Vector3(0, info.angle, 0);
                dst();
            }
            // 新規設置の場合
            else
            {
                SetFurnitureStart((result) =>
                {
                    if (result != null)
                    {
                        // コリジョン設定
                        result.SetCollider();

                        // Any GameObject that reached the entry during this load is destroyed
                        // before the new one is stored, so one uid keeps one drawn object.
                        if (m_floors.ContainsKey(info.furniture.uid))
                        {
                            if(m_floors[info.furniture.uid].game_object)    // UnityのOperatorOverrideでnull判定できるからbool型気持ち悪いけど書く
                            {
                                // モデル描画を削除
                                DestroyFurnitureObject(m_floors[info.furniture.uid].game_object);
                            }
                            m_floors[info.furniture.uid].place_info = info;
                            m_floors[info.furniture.uid].game_object = result.gameObject;
                        }
                        // プレハブ生成していなかった場合
                        else
                        {
                            // If the entry was removed while loading, it is added back with the
                            // loaded object.
                            m_floors.Add(info.furniture.uid, new FloorObject { place_info = info, game_object = result.gameObject });
                        }
                    }
                    // 描画設置していなくても通知する
                    dst();
                }, info.furniture, info.GetPosition(m_converter), info.angle);
            }
        }

        // 家具を設置
        public void PlacementFloorFurniture(FloorPlaceInfo info, GameObject furniture_object)
        {
            // 描画情報更新
            if (m_floors.ContainsKey(info.furniture.uid))
            {
                // Updates the entry to a caller-made object; the old one is destroyed and the new
                // one registered only when they differ, so passing the same object again does not
                // register it twice.
                GameObject former_object = m_floors[info.furniture.uid].game_object;
                if (former_object != furniture_object)
                {
                    DestroyFurnitureObject(former_object);
                    SceneManager.objectManager.AddObject(furniture_object);
                }
                // The entry is replaced with a new FloorObject instead of being edited in place.
                m_floors[info.furniture.uid] = new FloorObject() { place_info = info, game_object = furniture_object };
            }
            else
            {
                m_floors.Add(info.furniture.uid, new FloorObject() { place_info = info, game_object = furniture_object });
                SceneManager.objectManager.AddObject(furniture_object);
            }

            // 描画反映
            furniture_object.transform.parent = this.transform;
            furniture_object.transform.localPosition = info.GetPosition(m_converter);
            furniture_object.transform.eulerAngles = new Vector3(0, info.angle, 0);

            // A FurnitureObject component is added only when the object lacks one, so an existing
            // component is reused and its furniture is overwritten.
            FurnitureObject object_script = furniture_object.GetComponent<FurnitureObject>();
            if (object_script == null)
            {
                object_script = furniture_object.AddComponent<FurnitureObject>();
            }
            object_script.furniture = info.furniture;
            object_script.SetCollider();  // コライダーセット
        }

        // フロア家具アクセサリー付き
        public void PlacementStartFloorAndAccessoryFurniture(FloorPlaceInfo info)
        {
            // Same flow as PlacementFloorFurniture without a completion callback, followed by
            // placing the piece's accessories.
            GameObject furniture_object = null;
            // 再設置の場合(プレビュー)
            if (m_floors.ContainsKey(info.furniture.uid))
            {
                furniture_object = m_floors[info.furniture.uid].game_object;
                m_floors[info.furniture.uid].place_info = info;
            }
            // 新規設置の場合
            else
            {
                m_floors.Add(info.furniture.uid, new FloorObject { place_info = info, game_object = null });
            }
            // 既に描画設置されている場合は座標だけ移動させて終了
            if (furniture_object != null)
            {
                furniture_object.transform.localPosition = info.GetPosition(m_converter);
                furniture_object.transform.eulerAngles = new Vector3(0, info.angle, 0);
                // When the piece is only moved, each accessory is re-created under the piece's
                // root transform, because PlacementAccessory removes any existing accessory with
                // the same uid first.
                foreach (GuildRoom.Accessory accessory in info.furniture.accessorys)
                {
                    PlacementAccessory(() => { }, furniture_object.transform, accessory);
                }
            }
            // 新規設置の場合
            else
            {
                SetFurnitureStart((result) =>
                {
                    if (result != null)
                    {
                        // コリジョン設定
                        result.SetCollider();

                        // Any object that reached the entry during the load is destroyed, and the
                        // entry is re-added if it was removed meanwhile.
                        if (m_floors.ContainsKey(info.furniture.uid))
                        {
                            if (m_floors[info.furniture.uid].game_object)   // UnityのOperatorOverrideでnull判定できるからbool型気持ち悪いけど書く
                            {
                                // モデル描画を削除
                                DestroyFurnitureObject(m_floors[info.furniture.uid].game_object);
                            }
                            m_floors[info.furniture.uid].place_info = info;
                            m_floors[info.furniture.uid].game_object = result.gameObject;
                        }
                        // プレハブ生成していなかった場合
                        else
                        {
                            m_floors.Add(info.furniture.uid, new FloorObject { place_info = info, game_object = result.gameObject });
                        }

                        // Accessories are attached to the location that the freshly loaded piece
                        // returns for each accessory placement number.
                        foreach (GuildRoom.Accessory accessory in info.furniture.accessorys)
                        {
                            PlacementAccessory(() => { }, result.GetLocation(accessory.placement_no), accessory);
                        }
                    }
                }, info.furniture, info.GetPosition(m_converter), info.angle);
            }
        }

        /// <summary>
        /// 家具アクセサリー設置
        /// </summary>
        public void PlacementAccessory(System.Action dst, Transform location, GuildRoom.Accessory accessory)
        {
            // Removing first keeps the later Add from meeting a key that is already present when
            // an accessory is placed again.
            if (m_accessorys.ContainsKey(accessory.furniture.uid))
            {
                // 削除してから再設置
                RemovalAccessoryFurniture(accessory.furniture.uid);
            }

            // The prefab is loaded at the origin with no rotation, because its final transform is
            // set relative to location in the callback.
            SetFurnitureStart((result) =>
            {
                if (result != null)
                {
                    // コリジョン設定
                    result.SetCollider();
                    // 位置を設定して家具モデルを追加する
                    result.transform.parent = location;
                    result.transform.localPosition = Vector3.zero;
                    // Turns the accessory about the location's up axis by accessory.angle degrees;
                    // for example, 90 turns it a quarter turn around the parent's vertical.
                    result.transform.localRotation = Quaternion.identity * Quaternion.AngleAxis(accessory.angle, Vector3.up);
                    result.transform.localScale = Vector3.one;
                    // 管理できるように辞書に突っ込む
                    m_accessorys.Add(accessory.furniture.uid, result);
                }
                // dst is called even when the load failed; in that case no accessory entry is
                // added.
                dst();
            }, accessory.furniture, Vector3.zero, 0);
        }


        //------------------------------------------------------------------
        /// 以下削除メソッド
        //------------------------------------------------------------------

        /// <summary>
        /// 天井家具削除
        /// </summary>
        public void RemovalCeilingFurniture(int placement_no)
        {
            // Unknown placement numbers are ignored.
            if (!m_ceilings.ContainsKey(placement_no))
            {
                return;
            }
            // 設置しているものがあったら削除
            if (m_ceilings[placement_no] != null)
            {
                // Object.Destroy takes effect at the end of the frame, so the furniture data is
                // still readable in the accessory loop that follows.
                DestroyFurnitureObject(m_ceilings[placement_no].gameObject);
                // 置物に付いてるアクセサリーを削除
                foreach (GuildRoom.Accessory accessory in m_ceilings[placement_no].furniture.accessorys)
                {
                    // Accessories are found by the uids listed on the furniture data, not by
                    // walking the scene hierarchy.
                    RemovalAccessoryFurniture(accessory.furniture.uid);
                }
                // The key is kept with a null value, so the slot count and numbering used by
                // ceiling_furnitures do not change.
                m_ceilings[placement_no] = null;
            }
        }
        /// <summary>
        /// 壁家具削除
        /// </summary>
        public void RemovalWallFurniture(int placement_no)
        {
            if (!m_walls.ContainsKey(placement_no))
            {
                return;
            }
            // 設置しているものがあったら削除
            if (m_walls[placement_no] != null)
            {
                // Same steps as RemovalCeilingFurniture: destroy the object, remove each listed
                // accessory, and leave the slot key with a null value.
                DestroyFurnitureObject(m_walls[placement_no].gameObject);
                // 置物に付いてるアクセサリーを削除
                foreach (GuildRoom.Accessory accessory in m_walls[placement_no].furniture.accessorys)
                {
                    RemovalAccessoryFurniture(accessory.furniture.uid);
                }
                m_walls[placement_no] = null;
            }
        }

        /// <summary>
        /// フロア家具削除
        /// </summary>
        public void RemovalFloorFurniture(long uid)
        {
            if(!m_floors.ContainsKey(uid))
            {
                return;
            }
            // Accessories are removed only when the piece has a GameObject; the entry itself is
            // removed in either case, including while its prefab is still loading.
            if (m_floors[uid].game_object) // UnityのOperatorOverrideでnull判定できるからbool型気持ち悪いけど書く
            {
                DestroyFurnitureObject(m_floors[uid].game_object);

                // 置物に付いてるアクセサリーを削除
                foreach (GuildRoom.Accessory accessory in m_floors[uid].place_info.furniture.accessorys)
                {
                    RemovalAccessoryFurniture(accessory.furniture.uid);
                }
            }
            m_floors.Remove(uid);
        }

        /// <summary>
        /// アクセサリー家具削除
        /// </summary>
        public void RemovalAccessoryFurniture(long uid)
        {
            // Unknown uids are ignored; otherwise the accessory object is destroyed and its entry
            // removed.
            if (!m_accessorys.ContainsKey(uid))
            {
                return;
            }
            if(m_accessorys[uid].gameObject != null)
            {
                DestroyFurnitureObject(m_accessorys[uid].gameObject);
            }
            m_accessorys.Remove(uid);
        }

        // 設置した家具を削除
        public void RemovalFurniture(GameObject furniture_object)
        {
            // 天井家具
            foreach(int key in m_ceilings.Keys)
            {
                // Empty ceiling slots hold null and are skipped.
                if (m_ceilings[key] == null)
                {
                    continue;
                }
                // Each loop returns right after a removal, so enumeration does not continue over a
                // collection that the removal has just changed.
                if (m_ceilings[key].gameObject == furniture_object)
                {
                    RemovalCeilingFurniture(key);
                    return;
                }
            }

            // 壁
            foreach (int key in m_walls.Keys)
            {
                if (m_walls[key] == null)
                {
                    continue;
                }
                if (m_walls[key].gameObject == furniture_object)
                {
                    RemovalWallFurniture(key);
                    return;
                }
            }

            // 床
            foreach (long key in m_floors.Keys)
            {
                // Entries still loading have no GameObject and are skipped.
                if (m_floors[key].game_object == null)
                {
                    continue;
                }
                if (m_floors[key].game_object == furniture_object)
                {
                    RemovalFloorFurniture(key);
                    return;
                }
            }

            // アクセサリー
            foreach (long key in m_accessorys.Keys)
            {
                // The search runs ceilings, walls, floor pieces, then accessories, and only the
                // first object that matches is removed.
                if (m_accessorys[key] == null)
                {
                    continue;
                }
                if (m_accessorys[key].gameObject == furniture_object)
                {
                    RemovalAccessoryFurniture(key);
                    return;
                }
            }
        }
        // 設置した家具を削除
        public void RemovalFurniture(long uid)
        {
            // 天井家具
            foreach (int key in m_ceilings.Keys)
            {
                if (m_ceilings[key] == null)
                {
                    continue;
                }
                // Ceilings and walls are matched by the uid on their furniture data, since those
                // stores are keyed by placement number.
                if (m_ceilings[key].furniture.uid == uid)
                {
                    RemovalCeilingFurniture(key);
                    return;
                }
            }

            // 壁
            foreach (int key in m_walls.Keys)
            {
                if (m_walls[key] == null)
                {
                    continue;
                }
                if (m_walls[key].furniture.uid == uid)
                {
                    RemovalWallFurniture(key);
                    return;
                }
            }

            // 床
            RemovalFloorFurniture(uid);

            // アクセサリー
            RemovalAccessoryFurniture(uid);
        }

        /// <summary>
        /// 天井家具を全部削除
        /// </summary>
        public void ClearCeilingFurniture()
        {
            // Every slot is emptied but its key is kept, so ceiling_furnitures still reports the
            // full slot count.
            foreach (int key in m_ceilings.Keys)
            {
                RemovalCeilingFurniture(key);
            }
        }

        /// <summary>
        /// 壁家具を全部削除
        /// </summary>
        public void ClearWallFurniture()
        {
            // Same as ClearCeilingFurniture for wall slots; the keys are kept.
            foreach (int key in m_walls.Keys)
            {
                RemovalWallFurniture(key);
            }
        }

        /// <summary>
        /// フロア家具を全部削除
        /// </summary>
        public void ClearFloorFurniture()
        {
            // Each floor entry is removed together with its object and its listed accessories.
            foreach (long key in m_floors.Keys)
            {
                RemovalFloorFurniture(key);
            }
        }
        #region ギルド編集ページ用
        /// <summary>
        /// 残りのフロア配置数を求める
        /// </summary>
        public int GetRestFloorFurniturePlacementCount(int floor_furniture_max)
        {
            // Counts floor pieces plus the accessories on ceiling, wall and floor pieces; ceiling
            // and wall pieces themselves do not count against the limit.
            int total_placement_count = m_floors.Count;
            foreach (FurnitureObject ceiling in m_ceilings.Values)
            {
                if(ceiling == null)
                {
                    continue;
                }
                total_placement_count += ceiling.furniture.GetAccessoryCount();
            }
            foreach (FurnitureObject wall in m_walls.Values)
            {
                if (wall == null)
                {
                    continue;
                }
                total_placement_count += wall.furniture.GetAccessoryCount();
            }
            foreach (FloorObject floor in m_floors.Values)
            {
                total_placement_count += floor.place_info.furniture.GetAccessoryCount();
            }

            // Clamped at zero; for example, a max of 20 with 5 floor pieces and 2, 1 and 3
            // accessories gives 20 - 11 = 9, and any total above 20 gives 0.
            int rest_total_placement_count = floor_furniture_max - total_placement_count;
            if(rest_total_placement_count < 0)
            {
                rest_total_placement_count = 0;
            }

            return rest_total_placement_count;
        }
        #endregion

        //------------------------------------------------------------------
        /// 以下内部で使用するメソッド

        /// <summary>
        /// 家具セットの共通処理
        /// </summary>
        protected void SetFurnitureStart(System.Action<FurnitureObject> dst, GuildRoom.Furniture furniture, Vector3 position, float angle)
        {
            // The coroutine runs on this component, so Unity stops it if the manager's GameObject
            // is destroyed or deactivated; when the element is null, dst(null) runs before this
            // call returns.
            StartCoroutine(SetFurnitureTask(dst, furniture, position, angle));
        }
        protected virtual IEnumerator SetFurnitureTask(System.Action<FurnitureObject> dst, GuildRoom.Furniture furniture, Vector3 position, float angle)
        {
            // Furniture without an element cannot be loaded, so the callback receives null and no
            // object is created.
            FurnitureElement element = furniture.furniture_element;
            if (element == null)
            {
                dst(null);
                yield break;
            }

            UnityEngine.Object prefab = null;
            // Yields until the asset load finishes; the loaded object arrives as the callback's
            // second argument.
            yield return AssetBundleManager.LoadResourceStart((arg1, arg2)=>
            {
                prefab = arg2;
            }, element.resource_path, AssetBundleManager.UnloadTiming.SceneLoad, AssetBundleManager.LOAD_PRIORITY.NORMAL);

            // The callback also receives null when the manager was destroyed during the load, so
            // no object is created under a destroyed parent.
            if (prefab == null
                || !this.gameObject)  // UnityのOperatorOverrideでnull判定できるからbool型気持ち悪いけど書く
            {
                dst(null);
                yield break;
            }

            GameObject game_object = Instantiate(prefab) as GameObject;

            // 描画親子付け
            game_object.transform.parent = this.transform;
            game_object.transform.position = position;
            game_object.transform.eulerAngles = new Vector3(0, angle, 0);

            // 家具のScriptを取得
            FurnitureObject furniture_object = game_object.AddComponent<FurnitureObject>();
            furniture_object.furniture = furniture;

            // 描画管理システムにを追加
            SceneManager.objectManager.AddObject(game_object);
            dst(furniture_object);
        }
        protected void DestroyFurnitureObject(GameObject game_object)
        {
            // The object is unregistered before Destroy, which Unity defers to the end of the
            // frame, so callers can still read its components in the same frame.
            SceneManager.objectManager.Remove(game_object);
            Destroy(game_object);
        }
    }
}
