/*
 * Main push-notification window where the player picks friends from a paged bar list and types a
 * message. FriendBarCommand receives every bar click, keeps the ordered selection, numbers it from
 * 1 and enables the send button only while at least one friend is chosen. Awake wires the command
 * to the bar manager and the send label. SetFriendInfos loads the bars and re-clicks previously
 * chosen IDs. The message is passed through the word filter and invalid-character replacement on
 * every get, set and submit. UpdateFocus rebuilds the cursor list whenever the bar list changes.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace FriendPushNotifications {
public class MainWindow : UiPanelControl {

	public class FriendBarCommand: IBarCommand {

		private BarListManager m_bar_manager;
		private UILabel m_send_button_label;
		/// <summary>
		/// Holds the same BarMetaData objects that the bars display, so changing index here changes
		/// what the bars show.
		/// </summary>
		private List<FriendBar.BarMetaData> m_selected_friends = new List<FriendBar.BarMetaData>();

		public FriendBar.BarMetaData[] selected_infos {
			get { return m_selected_friends.ToArray(); }
		}

		public BarListManager bar_manager {
			set { m_bar_manager = value; }
		}

		public UILabel send_button_label {
			set { m_send_button_label = value; }
		}

		public void Execute( BarBase bar ){
			FriendBar.BarMetaData meta_data = (FriendBar.BarMetaData)bar.MetaData;

			// Matching is by id, so a second BarMetaData with the same id counts as already
			// selected.
			int find_player_index = m_selected_friends.FindIndex( friend_info => { return friend_info.id == meta_data.id; } );

			// The bar's state has already been toggled when this runs; the list only adds or
			// removes an entry when it disagrees with that state, which avoids duplicate entries.
			if( bar.IsSelected && find_player_index < 0 ){
				m_selected_friends.Add( meta_data );
			}else if( !bar.IsSelected && 0 <= find_player_index ){
				m_selected_friends.RemoveAt( find_player_index );
			}

			// Positions are renumbered from 1 in selection order; for example with A, B, C chosen
			// and B removed, A keeps 1 and C becomes 2.
			for( int i = (m_selected_friends.Count - 1); 0 <= i; --i ){
				m_selected_friends[i].index = i + 1;
			}

			m_bar_manager.UpdateBar();

			if( m_send_button_label != null ){
				// The button is grey and disabled with zero selections, and white and enabled with
				// one or more.
				bool has_selected_friends = 1 <= m_selected_friends.Count;
				m_send_button_label.color = has_selected_friends ? Color.white : Color.gray;
				m_send_button_label.transform.parent.gameObject.GetComponent<UIButton>().isEnabled = has_selected_friends;
			}
		}
	}

	[SerializeField] private UILabel   m_title_label;
	[SerializeField] private BarListManager m_bar_manager;
	[SerializeField] private BarPageControl m_bar_page_control;
	[SerializeField] private UIInput   m_text_input;
	[SerializeField] private UILabel   m_send_button_label;
	[SerializeField] private UILabel   m_back_button_label;

	private UIFocusableComponent m_focus;
	private FriendBarCommand m_bar_command;

	#region static method
	public static MainWindow Create(){
		MainWindow window = CommonApiBase.CreateUi( GameConstants.UI_ROOT_PATH
				                                  , "ui/FriendWindow/PushNotificationsWindow/MainWindow"
												  , false ).GetComponent<MainWindow>();
		return window;
	}

	public static MainWindow Create( string resource_path ){
		MainWindow window = CommonApiBase.CreateUi( GameConstants.UI_ROOT_PATH
				                                  , resource_path
												  , false ).GetComponent<MainWindow>();
		return window;
	}
	#endregion

	#region property
	public Action send_button_action {
		set { m_send_button_label.transform.parent.gameObject.GetComponent<ActionCommandComponent>().action = value; }
	}

	public Action back_button_action {
		set { m_back_button_label.transform.parent.gameObject.GetComponent<ActionCommandComponent>().action = value; }
	}

	public FriendBar.BarMetaData[] selected_friends {
		get { return m_bar_command.selected_infos; }
	}

	public string input_text {
		// Reading returns filtered text, so the caller never receives the raw input.
		get { return MailMakeWindow.ReplaceInvalidChars( GlobalResources.instance.wordNGChatData.changeString( m_text_input.text ) ); }
		set { m_text_input.text = MailMakeWindow.ReplaceInvalidChars( GlobalResources.instance.wordNGChatData.changeString( value ) ); }
	}

	#endregion

	#region unity_methods
	protected override void Awake(){
		base.Awake();

		m_send_button_label.transform.parent.gameObject.AddComponent<ActionCommandComponent>();
		m_back_button_label.transform.parent.gameObject.AddComponent<ActionCommandComponent>();

		m_title_label.text = StringTable.GetStringTable( StringTable.TableData.PUSH_NOTIFICATIONS_WINDOW_TITLE );
		m_send_button_label.text = StringTable.GetStringTable( StringTable.TableData.PUSH_NOTIFICATIONS_WINDOW_TITLE );
		m_back_button_label.text = StringTable.GetStringTable( StringTable.TableData.GLOBAL_86 );	// 戻る

		// Both the bar manager and this window keep the same command, so selected_friends reads
		// the selection that bar clicks build up.
		m_bar_manager.bar_command = m_bar_command = new FriendBarCommand();
		m_bar_command.bar_manager = m_bar_manager;
		m_bar_command.send_button_label = m_send_button_label;
	}

	private void Start(){
		// Registering UpdateFocus here means a list change, such as a page switch, rebuilds the
		// cursor targets.
		m_bar_manager.list_chagne_event = UpdateFocus;

		// Start sets the initial disabled state because Execute only updates the button after a
		// click.
		if( m_bar_command.selected_infos.Length == 0 ){
			m_send_button_label.color = Color.gray;
			m_send_button_label.transform.parent.gameObject.GetComponent<UIButton>().isEnabled = false;
		}

		UpdateFocus();
	}
	#endregion

	public void SetFriendInfos( FriendBar.BarMetaData[] meta_datas, int[] selected_ids ){
		m_bar_manager.meta_datas = meta_datas;

		// Each remembered ID that matches a bar gets a simulated click; IDs missing from the new
		// list are skipped.
		foreach( int id in selected_ids ){
			int find_index = Array.FindIndex( meta_datas, meta_data => { return meta_data.id == id; } );
			if( 0 <= find_index ){
				// find_index is the position in meta_datas, which BarClick is given as the bar
				// position.
				m_bar_manager.BarClick( find_index );
			}
		}

		UpdateFocus();
	}

	#region override
	public override void OnChildClick( GameObject component ){
		ButtonCommandComponent button_component = component.GetComponent<ButtonCommandComponent>();
		if( button_component != null ){
			button_component.Execute();
		}
	}

	public override void OnChildSubmit( GameObject component ){
		if( component == m_text_input.gameObject ) {
			// On submit the field is rewritten in place with the filtered text, so the player sees
			// the replacements.
			m_text_input.text = MailMakeWindow.ReplaceInvalidChars( GlobalResources.instance.wordNGChatData.changeString( m_text_input.text ) );
		}
	}

	public override void OnBackKey(){// プッシュ通知MainWindow
		OnChildClick( m_back_button_label.transform.parent.gameObject );
	}
	#endregion

	#region private_methods
	private void UpdateFocus(){
		// The cursor order is the bars, then the page controls, then the text field, the send
		// button and the back button.
		List<GameObject> target_objects = new List<GameObject>( m_bar_manager.GetFocusObjects() );
		target_objects.AddRange( m_bar_page_control.GetFocusObjList().ToArray() );
		target_objects.AddRange( new GameObject[]{ m_text_input.gameObject
		                                         , m_send_button_label.transform.parent.gameObject
												 , m_back_button_label.transform.parent.gameObject } );

		// The old focus object is destroyed so that only one focus controller remains.
		if( (m_focus != null) ){
			GameObject.Destroy( m_focus.gameObject );
		}

		m_focus = UIFocusableComponent.CreateAndSetFocus( target_objects.ToArray(), UIFocusableComponent.OperationMode.Cursor, gameObject );
	}
	#endregion
}

}
