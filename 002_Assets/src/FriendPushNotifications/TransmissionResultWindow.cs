/*
 * Opens an OK dialog after a send, with completion texts for success and network-error texts for
 * any other result.
 */
using System;
using UnityEngine;

namespace FriendPushNotifications {
public class TransmissionResultWindow {

	#region static methods
	public static OKWindowWithMultiMessage Create( Action dst, ServerApiResult result ){
		string message_title = StringTable.GetStringTable( StringTable.TableData.PUSH_NOTIFICATIONS_WINDOW_NETWORK_ERROR_TITLE );
		string message_body = StringTable.GetStringTable( StringTable.TableData.PUSH_NOTIFICATIONS_WINDOW_NETWORK_ERROR_MESSAGE );

		// Only CHANGE_COMMUNTY_SUCCESS replaces the defaults, so every other result keeps the
		// error title and body.
		switch( result ){
		case ServerApiResult.CHANGE_COMMUNTY_SUCCESS:
			message_title = StringTable.GetStringTable( StringTable.TableData.PUSH_NOTIFICATIONS_WINDOW_COMPLETE_TITLE );
			message_body = StringTable.GetStringTable( StringTable.TableData.PUSH_NOTIFICATIONS_WINDOW_COMPLETE_MESSAGE );
			break;
		}

		return OKWindowWithMultiMessage.Create( dst, message_title, message_body );
	}
	#endregion
}

}
