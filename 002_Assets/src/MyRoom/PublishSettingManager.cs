/*
 * Reads and changes the room's visiting settings on the server. UpdateStart loads the friend-entry
 * flag and the capacity; entry_from_profile is derived as capacity above zero, and maxPerson holds
 * the capacity. ReflectionAbsenceStart sends the current entry_in_absence, and
 * ReflectionProfileStart sends a person count and stores it in maxPerson only on success. Each
 * call raises the counter before the request and lowers it in the callback.
 */
using System;

namespace MyRoom
{
	public class PublishSettingManager : IPublishSettingManager
	{
		private int														max_person;
		private bool													m_entry_in_absence						= true;
		private bool													m_entry_from_profile					= true;



		/// <summary>
		/// 入室するか
		/// </summary>
		public bool entry_in_absence
		{
			get
			{
				return m_entry_in_absence;
			}
			set
			{
				m_entry_in_absence = value;
			}
		}

		/// <summary>
		/// プロフィールから入室できるかどうか
		/// </summary>
		public bool entry_from_profile
		{
			get
			{
				return m_entry_from_profile;
			}
		}

		/// <summary>
		/// 入室人数
		/// </summary>
		public int maxPerson
		{
			get
			{
				return max_person;
			}
		}
			


		/// <summary>
		/// 取得開始
		/// </summary>
		public UnityEngine.Coroutine UpdateStart(Action dst)
		{
			ConnectCounter.GetInstance().PlusCount();

			return CommonApi.GetMyRoomBaseInfo(
					(ServerApiResult result, MyRoomBaseInfo my_room_base_info)=>
					{
						ConnectCounter.GetInstance().MinusCount();
						// The result is not checked here; the fields are taken from the base info
						// whatever the result.
						m_entry_in_absence = my_room_base_info.FriendEnterRoomFlg;
						// For example, capacity 0 gives false, while capacity 4 gives true and
						// maxPerson 4.
						m_entry_from_profile = my_room_base_info.Capacity > 0;
						max_person = my_room_base_info.Capacity;
						dst();
					},
					PlayerController.inst.fieldPlayer.playerNo
				);
		}

		/// <summary>
		/// 入室するかの反映開始
		/// </summary>
		public UnityEngine.Coroutine ReflectionAbsenceStart(Action<ServerApiResult> dst)
		{
			ConnectCounter.GetInstance().PlusCount();
			return CommonApi.ChangeMyRoomFriendOpen(
					(result)=>
					{
						ConnectCounter.GetInstance().MinusCount();
						
						if(result != ServerApiResult.GAMEAPIRESULT_OK){
							MyRoomDebug.MyRoomErrorLog("PublishSettingManager result: \n{0} {1}", result, result.ToMessage());
						}

						dst(result);
					},
					m_entry_in_absence
				);
		}

		/// <summary>
		/// プロフィールから入室出来るかの反映開始
		/// </summary>
		public UnityEngine.Coroutine ReflectionProfileStart(Action<ServerApiResult> dst, int person)
		{
			ConnectCounter.GetInstance().PlusCount();
			return CommonApi.ChangeMyRoomProfileOpen(
					(result)=>
					{
						ConnectCounter.GetInstance().MinusCount();
						if(result != ServerApiResult.GAMEAPIRESULT_OK){
							MyRoomDebug.MyRoomErrorLog("PublishSettingManager result: \n{0} {1}", result, result.ToMessage());
						}else{
							// entry_from_profile is not updated here; it changes only on the next
							// UpdateStart.
							max_person = person;
						}

						dst(result);
					},
					person
				);
		}
	}
}
