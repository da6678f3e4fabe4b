/*
 * Fetches the player's room friend list from the server and splits it by each entry's Enable flag:
 * enabled entries become approved_characters and the rest become candidates, both as
 * permission-bar metadata. The shared ConnectCounter is raised before the request and lowered in
 * its callback. Both arrays are rebuilt before the caller's action runs, so the two properties
 * only reflect the server after that action fires.
 */
using System;
using UnityEngine;

namespace MyRoom
{
	public class ApprovedListAcquisition : IApprovedListAcquisition
	{
		/// <summary>
		/// Both arrays start empty rather than null, so the properties can be read and iterated
		/// before the first update completes.
		/// </summary>
		PermissionBar.BarMetaData[] m_candidates = new PermissionBar.BarMetaData[0];
		PermissionBar.BarMetaData[] m_approved_characters = new PermissionBar.BarMetaData[0];

		public
		ApprovedListAcquisition()
		{
		}

		public PermissionBar.BarMetaData[] candidates { get{ return m_candidates;} }
		public PermissionBar.BarMetaData[] approved_characters { get{ return m_approved_characters;} }


		public Coroutine
		UpdateStart(Action dst)
		{
			ConnectCounter.GetInstance().PlusCount();
			return CommonApi.GetMyRoomFriendInfo((result, friend_infos) => {
				ConnectCounter.GetInstance().MinusCount();
				// 許可されたキャラクタ
				MyRoomFriendInfo[] approved_characters = Array.FindAll(friend_infos, friend_info => friend_info.Enable);
				int approved_count = approved_characters.Length;
				m_approved_characters = new PermissionBar.BarMetaData[approved_count];
				for(int i=0; i<approved_count; ++i) {
					m_approved_characters[i] = new PermissionBar.BarMetaData(approved_characters[i].GetFriendInfo());
				}
				// 許可されていないキャラクタ
				MyRoomFriendInfo[] candidates = Array.FindAll(friend_infos, friend_info => !friend_info.Enable);
				int candidate_count = candidates.Length;
				m_candidates = new PermissionBar.BarMetaData[candidate_count];
				for(int i=0; i<candidate_count; ++i) {
					m_candidates[i] = new PermissionBar.BarMetaData(candidates[i].GetFriendInfo());
				}

				dst();
			});
		}
	}
}
