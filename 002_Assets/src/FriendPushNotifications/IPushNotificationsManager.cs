using System;
using UnityEngine;

namespace FriendPushNotifications {
public interface IPushNotificationsManager {

	#region property
	int[] target_ids { get; set; }

	string message { get; set; }
	#endregion

	Coroutine Transmission( Action< ServerApiResult > dst );
}

}
