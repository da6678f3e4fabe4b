/*
 * Drives the push-notification flow from the main window to confirmation and then to the result
 * dialog. Initialize must run first to create the friend and notification managers and store the
 * callback. The notification manager keeps the chosen IDs and message between windows, so going
 * back from confirmation re-creates the main window with those choices restored. The flow reports
 * END on back from the main window and OK once the result dialog is closed.
 */
using System;
using UnityEngine;

namespace FriendPushNotifications {
public class WindowController {

	private IFriendManager m_friend_manager;
	private IPushNotificationsManager m_push_notifications_manager;
	private Action<GameConstants.WindowResult> m_callback;

	protected IFriendManager friend_manager {
		get { return m_friend_manager; }
		set { m_friend_manager = value; }
	}

	protected IPushNotificationsManager push_notifications_manager {
		get { return m_push_notifications_manager; }
		set { m_push_notifications_manager = value; }
	}

	protected Action<GameConstants.WindowResult> callback {
		get { return m_callback; }
		set { m_callback = value; }
	}

	public virtual void Initialize( Action<GameConstants.WindowResult> callback ){
		m_friend_manager = new FriendManager();
		m_push_notifications_manager = new PushNotificationsManager();
		m_callback = callback;
	}

	public virtual void CreateMainWindow(){
		MainWindow window = MainWindow.Create();
		// The message is restored before the friend list arrives.
		window.input_text = m_push_notifications_manager.message;	// 以前の入力メッセージが残っているかもしれないので追加

		m_friend_manager.Update( () => {
			// The fetch is asynchronous, so the window may have been destroyed by the time it
			// returns.
			if( window == null ){// Updeta処理の間にwindowが破棄されていた時
				return;
			}

			// Passing the stored target_ids re-selects friends picked earlier, after returning
			// from confirmation.
			window.SetFriendInfos( m_friend_manager.friend_infos, m_push_notifications_manager.target_ids );
		} );

		window.send_button_action = () => {
			FriendBar.BarMetaData[] selected_friends = window.selected_friends;
			int[] selected_ids = new int[window.selected_friends.Length];
			// The IDs keep the selection order, so the confirmation lists match the numbered bars.
			for( int i = (selected_ids.Length-1); 0 <= i; --i ){
				selected_ids[i] = selected_friends[i].id;
			}

			m_push_notifications_manager.target_ids = selected_ids;
			// input_text is read while the window still exists, since it is destroyed on the next
			// line.
			m_push_notifications_manager.message = window.input_text;

			GameObject.Destroy( window.gameObject );

			CreateConfirmationWindow( selected_friends );
		};

		window.back_button_action = () => {
			GameObject.Destroy( window.gameObject );

			if( m_callback != null ){
				m_callback( GameConstants.WindowResult.END );
			}
		};
	}

	public virtual void CreateConfirmationWindow( FriendBar.BarMetaData[] selected_friends ){
		ConfirmationWindow window = ConfirmationWindow.Create();
		string[] selected_names = new string[selected_friends.Length];
		for( int i = (selected_names.Length-1); 0 <= i; --i ){
			selected_names[i] = selected_friends[i].name;
		}
		window.SetTargetNames( selected_names );
		window.SetTargetIDs( m_push_notifications_manager.target_ids );

		window.SetInputText( m_push_notifications_manager.message );

		window.transmission_button_action = () => {
			GameObject.Destroy( window.gameObject );
			// 送信
			m_push_notifications_manager.Transmission( CreateTransmissionResultWindow );
		};

		window.back_button_action = () => {
			GameObject.Destroy( window.gameObject );
			// Going back rebuilds the main window from the stored message and IDs.
			CreateMainWindow();
		};
	}

	public void CreateTransmissionResultWindow( ServerApiResult result ){
		TransmissionResultWindow.Create( () => {
			if( m_callback != null ){
				m_callback( GameConstants.WindowResult.OK );
			}
		}, result );
	}
}

}
