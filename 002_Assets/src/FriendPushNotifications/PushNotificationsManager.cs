/*
 * Sends a push notification to the chosen friend IDs, using the player's name and the stored
 * message inserted into a localized template.
 */
using System;
using UnityEngine;

namespace FriendPushNotifications {
public class PushNotificationsManager : IPushNotificationsManager {

	private int[] m_target_ids = new int[0];
	private string m_message = string.Empty;

	#region property
	public int[] target_ids {
		get { return m_target_ids; }
		set { m_target_ids = value; }
	}

	public string message {
		get { return m_message; }
		set { m_message = value; }
	}
	#endregion

	public Coroutine Transmission( Action< ServerApiResult > dst ){
		// The localized template receives the player name as argument 0 and the message as
		// argument 1.
		string sending_message = string.Format( StringTable.GetStringTable( StringTable.TableData.PUSH_NOTIFICATIONS_TITLE ), PlayerController.inst.fieldPlayer.playerName, m_message );
		ConnectCounter.GetInstance().PlusCount();
		return CommonApi.SendPushNotificationsToFriends(
				response => {
					// This balances the PlusCount made just before the request.
					ConnectCounter.GetInstance().MinusCount();

					// The response is not examined; dst receives CHANGE_COMMUNTY_SUCCESS whenever
					// this callback runs.
					dst( ServerApiResult.CHANGE_COMMUNTY_SUCCESS );
				},
				sending_message,
				m_target_ids,
				StringTable.GetStringTable( StringTable.TableData.PUSH_NOTIFICATIONS_BRANCH_VALUE )
		);
	}
}

}
