/*
 * Sends the edited room layout to the server as a chain of layout-change requests. PublishTask
 * first fetches the layout currently saved on the server. It then moves to the garage every saved
 * item the edit manager no longer holds as a pattern, a placed furniture or one of its
 * accessories. Next it sends each pattern, furniture and accessory from the edit manager. Each
 * request is awaited before the next, and m_publish_result keeps the first failure, which is
 * passed to the callback at the end.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using GuildRoom;
using GuildRoomEdit;

namespace MyRoomEdit
{
    public class PublishManager : IPublishManager
    {
        IEditManager m_edit_manager = null;
        GridWorld m_grid_world = null;
        /// <summary>
        /// Holds the server layout fetched at the start of the current publish;
        /// LayoutChangePlacementRoom checks it to choose between RoomToRoom and MoveToRoom.
        /// </summary>
        MyRoomLayoutInfo[] m_layout_infos = new MyRoomLayoutInfo[0];
        /// <summary>
        /// Reset to OK at the start of each publish. The request callbacks overwrite it only while
        /// it is still OK, so the first non-OK result is the one reported.
        /// </summary>
        ServerApiResult m_publish_result = ServerApiResult.GAMEAPIRESULT_OK;

        public PublishManager(IEditManager edit_manager, GridWorld grid_world)
        {
            m_edit_manager = edit_manager;
            m_grid_world = grid_world;
        }

        public UnityEngine.Coroutine Publish(Action<ServerApiResult> dst)
        {
            return CommonUtilBase.StartCoroutine(PublishTask(dst));
        }
        public IEnumerator PublishTask(Action<ServerApiResult> dst)
        {
            // Lowered only after the last request, just before dst is called.
            ConnectCounter.GetInstance().PlusCount();
            m_publish_result = ServerApiResult.GAMEAPIRESULT_OK;
            
            yield return CommonApi.GetMyRoomLayoutInfos
            (
                (result, layout_infos) => { m_layout_infos = layout_infos; },
                PlayerController.inst.fieldPlayer.playerNo
            );
            
            IEditManager em = m_edit_manager;
            
            // Starts as a copy of every saved item, then each item still in the editor is removed,
            // leaving those to send to the garage. For example, saved uids 1, 2 and 3, with 1 as
            // the floor pattern and 3 as a floor furniture, leave only 2.
            List<MyRoomLayoutInfo> move_to_garages = new List<MyRoomLayoutInfo>(m_layout_infos);

            //取れてしまったアイテムを倉庫へ移動するリストの作成
            if (em.ceiling_pattern.uid > 0)
            {
                int index = move_to_garages.FindIndex(layout_info => layout_info.ItemUniqueId == em.ceiling_pattern.uid);
                if (index >= 0)
                {
                    move_to_garages.RemoveAt(index);
                }
            }
            if (em.wall_pattern.uid > 0)
            {
                int index = move_to_garages.FindIndex(layout_info => layout_info.ItemUniqueId == em.wall_pattern.uid);
                if (index >= 0)
                {
                    move_to_garages.RemoveAt(index);
                }
            }
            if (em.floor_pattern.uid > 0)
            {
                int index = move_to_garages.FindIndex(layout_info => layout_info.ItemUniqueId == em.floor_pattern.uid);
                if (index >= 0)
                {
                    move_to_garages.RemoveAt(index);
                }
            }
            // Accessories are removed together with their parent, so an accessory still attached
            // in the editor is kept out of the garage list.
            foreach (var ceiling in em.ceiling_furnitures)
            {
                move_to_garages.RemoveAll(layout_info => layout_info.ItemUniqueId == ceiling.furniture.uid);
                foreach (var accessory in ceiling.furniture.accessorys)
                {
                    move_to_garages.RemoveAll(layout_info => layout_info.ItemUniqueId == accessory.furniture.uid);
                }
            }
            foreach (var wall in em.wall_furnitures)
            {
                move_to_garages.RemoveAll(layout_info => layout_info.ItemUniqueId == wall.furniture.uid);
                foreach (var accessory in wall.furniture.accessorys)
                {
                    move_to_garages.RemoveAll(layout_info => layout_info.ItemUniqueId == accessory.furniture.uid);
                }
            }
            foreach (var floor in em.floor_furnitures)
            {
                move_to_garages.RemoveAll(layout_info => layout_info.ItemUniqueId == floor.furniture.uid);
                foreach (var accessory in floor.furniture.accessorys)
                {
                    move_to_garages.RemoveAll(layout_info => layout_info.ItemUniqueId == accessory.furniture.uid);
                }
            }

            //取れてしまったアイテムを倉庫に戻す
            foreach (var layout_info in move_to_garages)
            {
                // All garage moves are sent before any placement request.
                yield return CommonApi.ChangeMyRoomLayout
                (
                    ((result) => { if (result != ServerApiResult.GAMEAPIRESULT_OK && m_publish_result == ServerApiResult.GAMEAPIRESULT_OK) { m_publish_result = result; } }),
                    (int)MyRoomLayoutChangeType.MoveToGarage,
                    layout_info
                );
            }

            if (em.ceiling_pattern.uid > 0)
            {
                // Patterns are sent with every position, angle, parent and attach value at 0.
                yield return LayoutChangePlacementRoom(em.ceiling_pattern.id, em.ceiling_pattern.uid, 0, 0, 0, 0, 0);
            }
            if (em.wall_pattern.uid > 0)
            {
                yield return LayoutChangePlacementRoom(em.wall_pattern.id, em.wall_pattern.uid, 0, 0, 0, 0, 0);
            }
            if (em.floor_pattern.uid > 0)
            {
                yield return LayoutChangePlacementRoom(em.floor_pattern.id, em.floor_pattern.uid, 0, 0, 0, 0, 0);
            }
            // Ceiling and wall furniture with a uid of 0 or less are skipped together with their
            // accessories; the floor loop below has no such check.
            foreach (var ceiling in em.ceiling_furnitures)
            {
                if(ceiling.furniture.uid <= 0)
                {
                    continue;
                }
                // Each parent is sent before its accessories. An accessory is sent with positions
                // 0 and 0, its own angle, the parent's uid, and its placement_no as the attach
                // point.
                yield return LayoutChangePlacementRoom(ceiling.furniture.id, ceiling.furniture.uid, ceiling.placement_no, 0, 0, 0, 0);
                foreach (var accessory in ceiling.furniture.accessorys)
                {
                    yield return LayoutChangePlacementRoom
                    (
                        accessory.furniture.id,
                        accessory.furniture.uid,
                        0,
                        0,
                        accessory.angle,
                        ceiling.furniture.uid,
                        accessory.placement_no
                    );
                }
            }
            foreach (var wall in em.wall_furnitures)
            {
                if (wall.furniture.uid <= 0)
                {
                    continue;
                }
                yield return LayoutChangePlacementRoom(wall.furniture.id, wall.furniture.uid, wall.placement_no, 0, 0, 0, 0);
                foreach (var accessory in wall.furniture.accessorys)
                {
                    yield return LayoutChangePlacementRoom
                    (
                        accessory.furniture.id,
                        accessory.furniture.uid,
                        0,
                        0,
                        accessory.angle,
                        wall.furniture.uid,
                        accessory.placement_no
                    );
                }
            }
            foreach (var floor in em.floor_furnitures)
            {
                // Floor items carry their x and z as the two positions plus their angle, with no
                // parent.
                yield return LayoutChangePlacementRoom(floor.furniture.id, floor.furniture.uid, floor.placement_x, floor.placement_z, floor.angle, 0, 0);
                foreach (var accessory in floor.furniture.accessorys)
                {
                    yield return LayoutChangePlacementRoom
                    (
                        accessory.furniture.id,
                        accessory.furniture.uid,
                        0,
                        0,
                        accessory.angle,
                        floor.furniture.uid,
                        accessory.placement_no
                    );
                }
            }

            ConnectCounter.GetInstance().MinusCount();
            dst(m_publish_result);
        }

        /// <summary>
        /// Chooses RoomToRoom when the uid appears in the layout fetched at the start of the
        /// publish, and MoveToRoom otherwise; for example, uid 42 absent from that layout is sent
        /// as MoveToRoom. The request is started and returned, so the caller's yield waits for it.
        /// </summary>
        UnityEngine.Coroutine LayoutChangePlacementRoom(int item_no, long uid, int position1, int position2, int angle, long parent_uid, int attach_point)
        {
            var change_type = MyRoomLayoutChangeType.MoveToRoom;
            int index = Array.FindIndex(m_layout_infos, info => info.ItemUniqueId == uid);
            if (index >= 0)
            {
                change_type = MyRoomLayoutChangeType.RoomToRoom;
            }
            // The constructor takes its arguments in a different order from this method's
            // parameters, so keep the mapping when editing either.
            MyRoomLayoutInfo layout_info = new MyRoomLayoutInfo(uid, angle, parent_uid, attach_point, item_no, position1, position2);
            
            return CommonApi.ChangeMyRoomLayout
            (
                ((result) => { if (result != ServerApiResult.GAMEAPIRESULT_OK && m_publish_result == ServerApiResult.GAMEAPIRESULT_OK) { m_publish_result = result; } }),
                (int)change_type,
                layout_info
            );
        }
    }
}
