using System;
using UnityEngine;

namespace FriendPushNotifications {
public interface IFriendManager {

	FriendBar.BarMetaData[] friend_infos { get; }

	Coroutine Update( Action dst );
}

}
