/*
 * Fetches the friend list from the server and keeps bar data for friends whose inLogined flag is
 * false.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace FriendPushNotifications {
public class FriendManager : IFriendManager {

	private List<FriendBar.BarMetaData> m_friend_infos = new List<FriendBar.BarMetaData>();

	public FriendBar.BarMetaData[] friend_infos {
		get { return m_friend_infos.ToArray(); }
	}

	public Coroutine Update( Action dst ){
		// The connection counter is raised before the request and lowered when the reply arrives.
		ConnectCounter.GetInstance().PlusCount();
		return CommonApi.ListingFriend( infos =>{
			ConnectCounter.GetInstance().MinusCount();

			// The list is cleared first, so each reply replaces the previous results instead of
			// adding to them.
			m_friend_infos.Clear();
			foreach( FriendInfo info in infos ){
				if( info.inLogined ){
					continue;
				}

				FriendBar.BarMetaData meta_data = new FriendBar.BarMetaData();
				meta_data.name = info.inCharaName;
				meta_data.level = info.inLevel;
				meta_data.id = info.inCharaNo;
				m_friend_infos.Add( meta_data );
			}

			// dst runs only after the list is rebuilt, so friend_infos is current inside it.
			dst();
		}, true);
	}
}

}
