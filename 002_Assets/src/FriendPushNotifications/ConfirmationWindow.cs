/*
 * Confirmation popup shown before sending a push notification to friends, listing the chosen
 * names, their formatted IDs and the entered message. Create instantiates the prefab, and Awake
 * fills the fixed captions and attaches an ActionCommandComponent to each button's parent. The
 * caller then hands over the data through the Set methods and supplies the button callbacks
 * through the action setters. Clicks and the back key both reach those callbacks through
 * OnChildClick. Start builds cursor focus over the scroll area and the two buttons.
 */
using System;
using System.Text;
using UnityEngine;

namespace FriendPushNotifications {

public class ConfirmationWindow : UiPanelControl {

	[SerializeField] private UILabel      m_title_label;
	[SerializeField] private UILabel      m_names_label;
	[SerializeField] private UILabel      m_ids_label;
	[SerializeField] private UILabel      m_input_text_label;
	[SerializeField] private UILabel      m_message_label;
	[SerializeField] private UILabel      m_transmission_button_label;
	[SerializeField] private UILabel      m_back_button_label;
	[SerializeField] private GameObject   m_scroll_collider;

	private UIFocusableComponent m_focus;

	#region static method
	public static ConfirmationWindow Create(){
		ConfirmationWindow window = CommonApiBase.CreateUi( GameConstants.UI_ROOT_PATH
				                                          , "ui/FriendWindow/PushNotificationsWindow/ConfirmationWindow"
														  , false ).GetComponent<ConfirmationWindow>();
		return window;
	}
	#endregion

	#region property
	protected string message_text {
		set { m_message_label.text = value; }
	}

	public Action transmission_button_action {
		// Reads the ActionCommandComponent that Awake adds to the button's parent, so this setter
		// works only after Awake has run.
		set { m_transmission_button_label.transform.parent.gameObject.GetComponent<ActionCommandComponent>().action = value; }
	}

	public Action back_button_action {
		set { m_back_button_label.transform.parent.gameObject.GetComponent<ActionCommandComponent>().action = value; }
	}


	#endregion

	#region unity_methods
	protected void Awake(){
		base.Awake();

		// The components are added to the label's parent because the parent is the clickable
		// button object that OnChildClick and the focus list use.
		m_transmission_button_label.transform.parent.gameObject.AddComponent<ActionCommandComponent>();
		m_back_button_label.transform.parent.gameObject.AddComponent<ActionCommandComponent>();

		m_title_label.text = StringTable.GetStringTable( StringTable.TableData.PUSH_NOTIFICATIONS_WINDOW_CONFIRMATION_TITLE );
		m_message_label.text = StringTable.GetStringTable( StringTable.TableData.PUSH_NOTIFICATIONS_WINDOW_MESSAGE );
		m_transmission_button_label.text = StringTable.GetStringTable( StringTable.TableData.PUSH_NOTIFICATIONS_WINDOW_TRANSMISSION_BUTTON );
		m_back_button_label.text = StringTable.GetStringTable( StringTable.TableData.GLOBAL_86 );	// 戻る
	}
	#endregion

	/// <summary>
	/// Each name is followed by a newline, so three names become three lines with a trailing break;
	/// an empty array clears the label.
	/// </summary>
	public void SetTargetNames( string[] names ){
		StringBuilder builder = new StringBuilder();
		foreach( string name in names ){
			builder.Append( name );
			builder.Append( "\n" );
		}

		m_names_label.text = builder.ToString();
	}

	public void SetTargetIDs( int[] ids ){
		StringBuilder builder = new StringBuilder();
		foreach( int id in ids ){
			// Each ID is inserted into the localized ID template, one per line, in the order
			// given.
			builder.Append( string.Format( StringTable.GetStringTable( StringTable.TableData.PUSH_NOTIFICATIONS_WINDOW_ID ), id ) );
			builder.Append( "\n" );
		}

		m_ids_label.text = builder.ToString();
	}

	public void SetInputText( string text ){
		m_input_text_label.text = text;
	}

	#region override
	private void Start(){
		UpdateFocus();
	}

	/// <summary>
	/// Objects without a ButtonCommandComponent are ignored, so clicks on labels or the scroll
	/// collider do nothing here.
	/// </summary>
	public override void OnChildClick( GameObject component ){
		ButtonCommandComponent button_component = component.GetComponent<ButtonCommandComponent>();
		if( button_component != null ){
			button_component.Execute();
		}
	}

	/// <summary>
	/// The back key behaves exactly like pressing the on-screen back button and runs whatever
	/// back_button_action was set.
	/// </summary>
	public override void OnBackKey(){// プッシュ通知ConfirmationWindow
		OnChildClick( m_back_button_label.transform.parent.gameObject );
	}
	#endregion

	#region private_methods
	/// <summary>
	/// The cursor order is scroll area, send button, then back button.
	/// </summary>
	private void UpdateFocus(){
		GameObject[] target_objects = new GameObject[]{ m_scroll_collider
		                                              , m_transmission_button_label.transform.parent.gameObject
													  , m_back_button_label.transform.parent.gameObject };

		// Any earlier focus object is destroyed first so that only one focus controller drives
		// this window.
		if( (m_focus != null) ){
			GameObject.Destroy( m_focus.gameObject );
		}

		m_focus = UIFocusableComponent.CreateAndSetFocus( target_objects, UIFocusableComponent.OperationMode.Cursor, gameObject );
	}
	#endregion
}

}
