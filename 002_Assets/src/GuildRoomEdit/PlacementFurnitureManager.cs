/*
 * Fetches the guild room layout from the server and sorts it into PlacementData. Each layout entry
 * is resolved through item data to a furniture element, and entries whose item or element is
 * missing are dropped. Pattern entries replace the default ceiling, wall and floor patterns.
 * Entries with a parent become accessories attached afterwards, and the rest are grouped by
 * placement category. The connection count is raised for the request and lowered when the response
 * arrives.
 */
using System;
using System.Collections.Generic;
using GuildRoom;
using UnityEngine;

namespace GuildRoomEdit
{
	public class PlacementFurnitureManager : IPlacementFurnitureManager
	{
		private IDefaultPatternManager m_default_pattern_manager;

		public PlacementFurnitureManager(IDefaultPatternManager default_pattern_manager)
		{
			m_default_pattern_manager = default_pattern_manager;
		}

		public Coroutine GetPlacementFurniture(Action<PlacementData> dst)
		{
			ConnectCounter.GetInstance().PlusCount();
			return CommonApi.GuildRoomHouseLayoutGet(delegate (GuildRoomHouseLayoutGetResponsePacket response)
			{
				ConnectCounter.GetInstance().MinusCount();
				

				// Each pattern starts as the default id with uid 0 and stays that way when the
				// layout has no matching pattern item. Publishing treats uid 0 as not placed.
				Furniture ceiling_pattern;
				Furniture furniture2 = new Furniture
				{
					id = m_default_pattern_manager.ceiling,
					uid = 0L
				};
				ceiling_pattern = furniture2;
				furniture2 = new Furniture
				{
					id = m_default_pattern_manager.wall,
					uid = 0L
				};
				Furniture wall_pattern = furniture2;
				furniture2 = new Furniture
				{
					id = m_default_pattern_manager.floor,
					uid = 0L
				};
				Furniture floor_pattern = furniture2;
				// list holds every resolved furniture, patterns included, so parents can be found
				// by uid. list2 holds accessories, list3 ceiling items, list4 wall items and list5
				// floor items.
				List<Furniture> list = new List<Furniture>();
				List<Accessory> list2 = new List<Accessory>();
				List<CeilingWallPlaceInfo> list3 = new List<CeilingWallPlaceInfo>();
				List<CeilingWallPlaceInfo> list4 = new List<CeilingWallPlaceInfo>();
				List<FloorPlaceInfo> list5 = new List<FloorPlaceInfo>();
				foreach (GuildRoomLayoutInfo guildRoomLayoutInfo in response.info)
				{
					ItemElement itemElement = GlobalResources.instance.itemData.find(guildRoomLayoutInfo.item_no);
					if (itemElement != null)
					{
						FurnitureElement furnitureElement = GlobalResources.instance.furnitureData.Find(itemElement.generalValue1);
						if (!(furnitureElement == null))
						{
							furniture2 = new Furniture
							{
								id = guildRoomLayoutInfo.item_no,
								uid = guildRoomLayoutInfo.item_unique_id
							};
							Furniture furniture3 = furniture2;
							list.Add(furniture3);
							// Checks run in order: pattern type, then parent, then placement
							// category. An entry that matches none of them ends up only in list
							// and is never placed.
							if (furnitureElement.type_category == (int)FurnitureData.TypeCategory.kCeilingPattern)
							{
								// A later pattern entry of the same type overwrites an earlier
								// one.
								ceiling_pattern.id = guildRoomLayoutInfo.item_no;
								ceiling_pattern.uid = guildRoomLayoutInfo.item_unique_id;
							}
							else if (furnitureElement.type_category == (int)FurnitureData.TypeCategory.kWallPattern)
							{
								wall_pattern.id = guildRoomLayoutInfo.item_no;
								wall_pattern.uid = guildRoomLayoutInfo.item_unique_id;
							}
							else if (furnitureElement.type_category == (int)FurnitureData.TypeCategory.kFloorPattern)
							{
								floor_pattern.id = guildRoomLayoutInfo.item_no;
								floor_pattern.uid = guildRoomLayoutInfo.item_unique_id;
							}
							else if (0 < guildRoomLayoutInfo.parent_item_id)
							{
								Accessory item = new Accessory
								{
									furniture = furniture3,
									placement_no = guildRoomLayoutInfo.attach_point,
									parent_uid = guildRoomLayoutInfo.parent_item_id,
									angle = guildRoomLayoutInfo.direction
								};
								list2.Add(item);
							}
							else if (furnitureElement.placement_category == (int)FurnitureData.PlacementCategory.kCeiling)
							{
								// Ceiling and wall items use client_position_1 as their slot
								// number, while floor items use it as x and client_position_2 as
								// z.
								CeilingWallPlaceInfo item2 = new CeilingWallPlaceInfo
								{
									furniture = furniture3,
									placement_no = guildRoomLayoutInfo.client_position_1
								};
								list3.Add(item2);
							}
							else if (furnitureElement.placement_category == (int)FurnitureData.PlacementCategory.kWall)
							{
								CeilingWallPlaceInfo item3 = new CeilingWallPlaceInfo
								{
									furniture = furniture3,
									placement_no = guildRoomLayoutInfo.client_position_1
								};
								list4.Add(item3);
							}
							else if (furnitureElement.placement_category == (int)FurnitureData.PlacementCategory.kFloor)
							{
								FloorPlaceInfo item4 = new FloorPlaceInfo
								{
									furniture = furniture3,
									angle = guildRoomLayoutInfo.direction,
									placement_x = guildRoomLayoutInfo.client_position_1,
									placement_z = guildRoomLayoutInfo.client_position_2
								};
								list5.Add(item4);
							}
						}
					}
				}
				// Accessories are attached only after the loop, so a parent listed after its
				// accessory is still found. An accessory whose parent uid is not in list is
				// dropped.
				foreach (Accessory accessory in list2)
				{
					int num = list.FindIndex((Furniture furniture) => furniture.uid == accessory.parent_uid);
					if (0 <= num)
					{
						Furniture parent = list[(num)];
						parent.accessorys.Add(accessory);
					}
				}
				PlacementData obj = new PlacementData
				{
					ceiling_pattern = (ceiling_pattern),
					wall_pattern = (wall_pattern),
					floor_pattern = (floor_pattern),
					ceilings = (list3.ToArray()),
					walls = (list4.ToArray()),
					floors = (list5.ToArray())
				};
				dst.Invoke(obj);
			});
		}
	}
}
