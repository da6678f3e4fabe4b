/*
 * Builds the list of room types the player can select and marks the one in use. UpdateTask runs
 * two server calls in order inside a coroutine: base info supplies the selected room type, then
 * each selectable type becomes room-bar metadata flagged when it equals that type. The connection
 * counter spans both calls, and the caller's action runs last.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace MyRoom
{
	public class ChangeRoomListAcquisition : IChangeRoomListAcquisition
	{
		RoomBar.BarMetaData[] m_rooms = new RoomBar.BarMetaData[0];

		public
		ChangeRoomListAcquisition()
		{
		}

		public RoomBar.BarMetaData[] rooms { get{ return m_rooms;} }

		public Coroutine
		UpdateStart(Action dst)
		{
			return CommonUtilBase.StartCoroutine(UpdateTask(dst));
		}

		public System.Collections.IEnumerator
		UpdateTask(System.Action dst)
		{
			ConnectCounter.GetInstance().PlusCount();
			// 選択されているもの
			int selected_room_type = 0;
			yield return CommonApi.GetMyRoomBaseInfo(
				(ServerApiResult result, MyRoomBaseInfo info) => {
					selected_room_type = info.MyRoomType;
				},
				PlayerController.inst.fieldPlayer.playerNo
			);
			// 所有しているもの
			yield return CommonApi.GetSelectableMyRoomTypes((result, room_types) => {
				int room_type_count = room_types.Length;
				m_rooms = new RoomBar.BarMetaData[room_type_count];
				for(int i=0; i<room_type_count; ++i) {
					int room_type = room_types[i];
					// For example, selectable types {1, 3} with selected type 3 give bars (1,
					// false) and (3, true).
					m_rooms[i] = new RoomBar.BarMetaData(room_type, room_type == selected_room_type);
				}
			});
			ConnectCounter.GetInstance().MinusCount();

			dst();
		}
	}
}
