/*
 * Sends the edited layout to the server as a coroutine started on the given MonoBehaviour.
 * PublishTask first reads the current server layout. It then sends to the garage every listed uid
 * the editor no longer uses, and places each pattern, ceiling, wall and floor item with its
 * accessories. Every request waits for the previous one to return. dst receives OK unless a
 * request fails, in which case it gets the most recent failure code.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using GuildRoom;

namespace GuildRoomEdit
{
	public class PublishManager : IPublishManager
	{
		private UnityEngine.MonoBehaviour m_behaviour;
		private IEditManager m_edit_manager;
		private GridWorld m_grid_world;

		/// <summary>
		/// Server layout from the latest read; LayoutChangePlacementRoom checks it to choose
		/// between RoomToRoom and MoveToRoom.
		/// </summary>
		private GuildRoomLayoutInfo[] m_layout_infos = new GuildRoomLayoutInfo[0];
		private ServerApiResult m_publish_result = ServerApiResult.GAMEAPIRESULT_OK;

		public PublishManager(UnityEngine.MonoBehaviour behaviour, IEditManager edit_manager, GridWorld grid_world)
		{
			m_behaviour = behaviour;
			m_edit_manager = edit_manager;
			m_grid_world = grid_world;
		}

		public UnityEngine.Coroutine Publish(Action<ServerApiResult> dst)
		{
			return m_behaviour.StartCoroutine(PublishTask(dst));
		}

		public IEnumerator PublishTask(Action<ServerApiResult> dst)
		{
			ConnectCounter.GetInstance().PlusCount();
			// Reset for each publish so an earlier failure does not carry over.
			m_publish_result = ServerApiResult.GAMEAPIRESULT_OK;

			yield return CommonApi.GuildRoomHouseLayoutGet(delegate (GuildRoomHouseLayoutGetResponsePacket response)
			{
				m_layout_infos = response.info;
			});

			IEditManager em = m_edit_manager;

			// Starts from every server uid and removes each one still in use; List.Remove drops
			// one occurrence per call. If the server has A, B and C and the editor uses A and C,
			// only B goes to the garage.
			List<long> move_to_garages = new List<long>( Array.ConvertAll(m_layout_infos, item => item.item_unique_id) );
			// A pattern with uid 0 is a default that is not on the server, so it is skipped.
			if (0 < em.ceiling_pattern.uid) move_to_garages.Remove(em.ceiling_pattern.uid);
			if (0 < em.wall_pattern.uid) move_to_garages.Remove(em.wall_pattern.uid);
			if (0 < em.floor_pattern.uid) move_to_garages.Remove(em.floor_pattern.uid);
			foreach (CeilingWallPlaceInfo e in em.ceiling_furnitures)
			{
				move_to_garages.Remove(e.furniture.uid);
				foreach (Accessory accessory in e.furniture.accessorys)
				{
					move_to_garages.Remove(accessory.furniture.uid);
				}
			}
			foreach (CeilingWallPlaceInfo e in em.wall_furnitures)
			{
				move_to_garages.Remove(e.furniture.uid);
				foreach (Accessory accessory in e.furniture.accessorys)
				{
					move_to_garages.Remove(accessory.furniture.uid);
				}
			}
			foreach (FloorPlaceInfo e in em.floor_furnitures)
			{
				move_to_garages.Remove(e.furniture.uid);
				foreach (Accessory accessory in e.furniture.accessorys)
				{
					move_to_garages.Remove(accessory.furniture.uid);
				}
			}

			foreach (long uid in move_to_garages)
			{
				yield return CommonApi.GuildRoomHouseLayoutChange(delegate (ServerApiResult result)
				{
					if (result != ServerApiResult.GAMEAPIRESULT_OK) m_publish_result = result;
				}, uid, GuildRoomLayoutChangeType.MoveToGarage, UnityEngine.Vector3.zero, 0, 0, 0, 0, 0);
			}

			// Patterns are placed with all positions zero.
			if (0 < em.ceiling_pattern.uid)
			{
				yield return LayoutChangePlacementRoom(em.ceiling_pattern.uid, 0, 0, 0, 0, 0);
			}
			if (0 < em.wall_pattern.uid)
			{
				yield return LayoutChangePlacementRoom(em.wall_pattern.uid, 0, 0, 0, 0, 0);
			}
			if (0 < em.floor_pattern.uid)
			{
				yield return LayoutChangePlacementRoom(em.floor_pattern.uid, 0, 0, 0, 0, 0);
			}
			// Ceiling items with a uid of 0 or less are skipped together with their accessories.
			foreach (CeilingWallPlaceInfo ceiling in em.ceiling_furnitures)
			{
				if (ceiling.furniture.uid <= 0L) continue;

				yield return LayoutChangePlacementRoom(ceiling.furniture.uid, ceiling.placement_no, 0, 0, 0, 0);

				foreach (Accessory accessory in ceiling.furniture.accessorys)
				{
					// Accessories carry their parent's uid and attach point instead of a position.
					yield return LayoutChangePlacementRoom(accessory.furniture.uid, 0, 0, accessory.angle, ceiling.furniture.uid, accessory.placement_no);
				}
			}
			foreach (CeilingWallPlaceInfo wall in em.wall_furnitures)
			{
				if (wall.furniture.uid <= 0L) continue;

				yield return LayoutChangePlacementRoom(wall.furniture.uid, wall.placement_no, 0, 0, 0, 0);

				foreach (Accessory accessory in wall.furniture.accessorys)
				{
					yield return LayoutChangePlacementRoom(accessory.furniture.uid, 0, 0, accessory.angle, wall.furniture.uid, accessory.placement_no);
				}
			}

			foreach (FloorPlaceInfo floor in em.floor_furnitures)
			{
				yield return LayoutChangePlacementRoom(floor.furniture.uid, floor.placement_x, floor.placement_z, floor.angle, 0, 0);

				foreach (Accessory accessory in floor.furniture.accessorys)
				{
					yield return LayoutChangePlacementRoom(accessory.furniture.uid, 0, 0, accessory.angle, floor.furniture.uid, accessory.placement_no);
				}
			}
			// The count is lowered only after the last request has returned.
			ConnectCounter.GetInstance().MinusCount();
			dst(m_publish_result);
		}

		/// <summary>
		/// Sends one placement: MoveToRoom for a uid absent from the last read layout, such as an
		/// item coming from the garage, and RoomToRoom for one already listed there. A non-OK
		/// result is recorded in m_publish_result.
		/// </summary>
		private UnityEngine.Coroutine LayoutChangePlacementRoom(long uid, int position1, int position2, int angle, long parent_uid, int attach_point)
		{
			int change_type = (int)GuildRoomLayoutChangeType.MoveToRoom;
			int idx = Array.FindIndex(m_layout_infos, info => info.item_unique_id == uid);
			if (0 <= idx)
			{
				change_type = (int)GuildRoomLayoutChangeType.RoomToRoom;
			}
			return CommonApi.GuildRoomHouseLayoutChange(delegate (ServerApiResult result)
			{
				if (result != ServerApiResult.GAMEAPIRESULT_OK) m_publish_result = result;
			}, uid, (GuildRoomLayoutChangeType)change_type, UnityEngine.Vector3.zero, angle, parent_uid, attach_point, position1, position2);
		}
	}
}
