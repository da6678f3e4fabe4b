/*
 * Loads a character's saved room layout from the server and sorts it into a PlacementData. Each
 * entry whose item number is known to the furniture data becomes a Furniture. Saved ceiling, wall
 * and floor patterns replace the defaults, entries with a parent become accessories, and the rest
 * are grouped by ceiling, wall or floor placement. Accessories are linked to their parents only
 * after every entry is read, and the finished data goes to the caller's callback.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using GuildRoom;
using GuildRoomEdit;

namespace MyRoomEdit
{
    public class PlacementFurnitureManager : IPlacementFurnitureManager
    {
        IDefaultPatternManager m_default_pattern_manager = null;
        int m_character_no = 0;

        public PlacementFurnitureManager(IDefaultPatternManager default_pattern_manager, int character_no)
        {
            m_default_pattern_manager = default_pattern_manager;
            m_character_no = character_no;
        }
        
        public Coroutine GetPlacementFurniture(Action<PlacementData> dst)
        {
            // Paired with the MinusCount at the top of the response callback, so the counter drops
            // only once the server answers.
            ConnectCounter.GetInstance().PlusCount();
            return CommonApi.GetMyRoomLayoutInfos
            (
                (result, layout_infos) =>
                {
                    ConnectCounter.GetInstance().MinusCount();
                    // Defaults use uid 0, which LayoutMapInTask and PublishManager use to tell a
                    // default pattern from a saved one. A saved pattern of the same kind
                    // overwrites these fields, and if several are saved, the last one read wins.
                    Furniture ceiling_pattern = new Furniture() { id = m_default_pattern_manager.ceiling, uid = 0 };
                    Furniture wall_pattern = new Furniture() { id = m_default_pattern_manager.wall, uid = 0 };
                    Furniture floor_pattern = new Furniture() { id = m_default_pattern_manager.floor, uid = 0 };

                    List<Furniture> furnitures = new List<Furniture>();
                    List<Accessory> accessorys = new List<Accessory>();
                    List<CeilingWallPlaceInfo> ceilings = new List<CeilingWallPlaceInfo>();
                    List<CeilingWallPlaceInfo> walls = new List<CeilingWallPlaceInfo>();
                    List<FloorPlaceInfo> floors = new List<FloorPlaceInfo>();

                    foreach (var info in layout_infos)
                    {
                        FurnitureElement furniture_element = GlobalResources.instance.furnitureData.Find(info.ItemNo);
                        // Entries missing from the furniture data are skipped entirely, so they
                        // appear neither in the layout nor as accessory parents.
                        if (furniture_element == null)
                        {
                            continue;
                        }
                        Furniture furniture = new Furniture() { id = info.ItemNo, uid = info.ItemUniqueId };
                        // Every recognised entry goes into this list, patterns and accessories
                        // included, and it is later searched by uid to find accessory parents.
                        furnitures.Add(furniture);

                        // The branch order matters: pattern categories are checked first, then a
                        // parent uid, then the placement category. An item with a parent is
                        // therefore an accessory whatever its placement category, and an item
                        // matching no branch stays only in the furnitures list.
                        if (furniture_element.type_category == (int)FurnitureData.TypeCategory.kCeilingPattern)
                        {
                            ceiling_pattern.id = info.ItemNo;
                            ceiling_pattern.uid = info.ItemUniqueId;
                        }
                        else if (furniture_element.type_category == (int)FurnitureData.TypeCategory.kWallPattern)
                        {
                            wall_pattern.id = info.ItemNo;
                            wall_pattern.uid = info.ItemUniqueId;
                        }
                        else if (furniture_element.type_category == (int)FurnitureData.TypeCategory.kFloorPattern)
                        {
                            floor_pattern.id = info.ItemNo;
                            floor_pattern.uid = info.ItemUniqueId;
                        }
                        else if(info.ParentItemUniqueId > 0)
                        {
                            Accessory accessory = new Accessory()
                            {
                                furniture = furniture,
                                placement_no = info.PlacementNo,
                                parent_uid = info.ParentItemUniqueId,
                                angle = info.Direction
                            };
                            accessorys.Add(accessory);
                        }
                        else if(furniture_element.placement_category == (int)FurnitureData.PlacementCategory.kCeiling)
                        {
                            // ClientPosX is read as the slot number for ceiling and wall items.
                            // Floor items instead take ClientPosX and ClientPosY as x and z, with
                            // Direction as their angle.
                            CeilingWallPlaceInfo ceiling =new CeilingWallPlaceInfo()
                            {
                                furniture = furniture,
                                placement_no = info.ClientPosX
                            };
                            ceilings.Add(ceiling);
                        }
                        else if(furniture_element.placement_category == (int)FurnitureData.PlacementCategory.kWall)
                        {
                            CeilingWallPlaceInfo wall =new CeilingWallPlaceInfo()
                            {
                                furniture = furniture,
                                placement_no = info.ClientPosX
                            };
                            walls.Add(wall);
                        }
                        else if(furniture_element.placement_category == (int)FurnitureData.PlacementCategory.kFloor)
                        {
                            FloorPlaceInfo floor = new FloorPlaceInfo()
                            {
                                furniture = furniture,
                                angle = info.Direction,
                                placement_x = info.ClientPosX,
                                placement_z = info.ClientPosY
                            };
                            floors.Add(floor);
                        }
                    }

                    //アクセサリを家具に追加
                    foreach(var accessory in accessorys)
                    {
                        // Linking after the loop lets a child listed before its parent still find
                        // it. For example, entries [accessory uid 7 with parent 5, table uid 5]
                        // put the accessory on table 5. An accessory whose parent uid matches no
                        // recognised entry is dropped.
                        int parent_index = furnitures.FindIndex(furniture => furniture.uid == accessory.parent_uid);

                        if (parent_index >= 0)
                        {
                            Furniture parent = furnitures[parent_index];
                            parent.accessorys.Add(accessory);
                        }
                    }

                    // Only the ceiling, wall and floor arrays are filled here; accessories reach
                    // the result through their parents' accessorys lists.
                    PlacementData data = new PlacementData()
                    {
                        ceiling_pattern = ceiling_pattern,
                        wall_pattern = wall_pattern,
                        floor_pattern = floor_pattern,
                        ceilings = ceilings.ToArray(),
                        walls = walls.ToArray(),
                        floors = floors.ToArray()
                    };

                    dst(data);
                },
                m_character_no
            );
        }
    }
}
