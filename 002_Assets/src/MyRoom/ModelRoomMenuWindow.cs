/*
 * Model room menu with a bar list of model rooms and an enter button, beside the shared menu bar.
 * Clicking a bar stores its field number on the go-model-room manager and enables the enter
 * button, which starts disabled. Entering asks for confirmation naming the field and hides the
 * menu meanwhile. On OK it moves to the model room and destroys the menu; otherwise it shows the
 * menu again. SetGoModelRoomManager must come before SetModelRooms, because the first bar is
 * clicked at once.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

namespace MyRoom
{
	public class ModelRoomMenuWindow : UiPanelControl
	{
		[SerializeField] private MenuUI m_menu_ui = null;
		[SerializeField] private UILabel m_right_title_label = null;
		[SerializeField] private UILabel m_message_label = null;
		[SerializeField] private BarListManager m_model_room_list = null;
		[SerializeField] private UITextButton m_enter_room_button = null;

		private UIFocusableComponent m_focus = null;
		private IGoModelRoomManager m_go_model_room_manager = null;

		public static ModelRoomMenuWindow Create()
		{
			return CommonApiBase.CreateUi( GameConstants.UI_ROOT_PATH, "ui/MyRoom/ModelRoomMenuWindow" )
				.GetComponent<ModelRoomMenuWindow>();
		}

		protected override void Awake()
		{
			base.Awake();

			m_enter_room_button.gameObject.AddComponent<ActionCommandComponent>().action = ClickEnterRoomButton;

			m_enter_room_button.SetPanelControl( this );

			m_right_title_label.text = StringTable.GetStringTable( StringTable.TableData.MyRoom_ModelRoomMenuWindow_RightTitle_Text );
			m_message_label.text = StringTable.GetStringTable( StringTable.TableData.MyRoom_ModelRoomMenuWindow_Message_Text );
			m_enter_room_button.label_text = StringTable.GetStringTable( StringTable.TableData.MyRoom_ModelRoomMenuWindow_EnterRoomButton_Text );

			m_model_room_list.SetBarClickAction( ClickModelRoomBar );
			// The enter button stays disabled until a model room bar has been clicked.
			m_enter_room_button.is_enabled = false;
		}

		public void SetGoModelRoomManager( IGoModelRoomManager go_model_room_manager )
		{
			m_go_model_room_manager = go_model_room_manager;
		}

		public void SetHousingButtonCommand( Action dst )
		{
			m_menu_ui.SetHousingButtonCommand( dst );
		}

		public void SetPermissionButtonCommand( Action dst )
		{
			m_menu_ui.SetPermissionButtonCommand( dst );
		}

		public void SetRoomChangeButtonCommand( Action dst )
		{
			m_menu_ui.SetRoomChangeButtonCommand( dst );
		}

		public void SetCloseButtonCommand( Action dst )
		{
			m_menu_ui.SetCloseButtonCommand( dst );
		}

		/// <summary>
		/// The first bar is clicked right after the list is filled, so the go-model-room manager
		/// must already be set. Focus is rebuilt because the list's bars are new focus targets.
		/// </summary>
		public void SetModelRooms( ModelRoomBar.BarMetaData[] meta_datas )
		{
			m_model_room_list.meta_datas = meta_datas;
			m_model_room_list.FirstBarClick();
			UpdateFocus();
		}

		private void Start()
		{
			UpdateFocus();
		}
		
		private void UpdateFocus()
		{
			if ( m_focus != null )
			{
				Destroy( m_focus.gameObject );
			}
			m_focus = UIFocusableComponent.CreateAndSetFocus( GetFocusObjects(), UIFocusableComponent.OperationMode.Default, gameObject );
		}

		/// <summary>
		/// Collects the model room, shop and close buttons, then the list's bars, then the enter
		/// button and the remaining menu bar buttons; the result changes whenever the list does.
		/// </summary>
		protected virtual GameObject[] GetFocusObjects()
		{
			List<GameObject> focus = new List<GameObject>( new GameObject[]
			{
				m_menu_ui.model_room_button.gameObject,
				m_menu_ui.shop_button.gameObject,
				m_menu_ui.close_button.gameObject
				});

			focus.AddRange( m_model_room_list.GetFocusObjects() );

			focus.AddRange( new GameObject[]
			{
				m_enter_room_button.gameObject,
				m_menu_ui.housing_button.gameObject,
				m_menu_ui.permission_button.gameObject,
				m_menu_ui.room_change_button.gameObject
			} );

			return focus.ToArray();
		}

		/// <summary>
		/// Unlike the housing menu, a click here also needs an enabled collider, so a target whose
		/// collider is off is ignored.
		/// </summary>
		public override void OnChildClick( GameObject component )
		{
			ButtonCommandComponent button_command = component.GetComponent<ButtonCommandComponent>();
			Collider collider = component.GetComponent<Collider>();

			if ( collider != null && collider.enabled && button_command != null )
			{
				button_command.Execute();
			}
		}

		public override void OnBackKey()
		{
			OnChildClick( m_menu_ui.close_button.gameObject );
		}

		private void ClickModelRoomBar( BarBase bar )
		{
			ModelRoomBar.BarMetaData meta_data = bar.MetaData as ModelRoomBar.BarMetaData;
			m_go_model_room_manager.field_no = meta_data.field_no;
			m_enter_room_button.is_enabled = true;
		}

		/// <summary>
		/// Falls back to an empty field name when the field number is not in the field data.
		/// </summary>
		private void ClickEnterRoomButton()
		{
			string field_name = string.Empty;

			FieldElement field = GlobalResources.instance.fieldData.find( m_go_model_room_manager.field_no );

			if ( field != null )
			{
				field_name = field.field_jname;
			}

			// The window object is captured in a local and checked before each use, because it may
			// already be destroyed when the dialog answers.
			GameObject game_object = gameObject;

			YesNoWindowWithMultiMessage.Create
			(
				( bool result ) =>
				{
					if ( result )
					{
						m_go_model_room_manager.GoModelRoom();

						if ( game_object )
						{
							Destroy( game_object );
						}
					}
					else
					{
						if ( game_object )
						{
							game_object.SetActive( true );
						}
					}
				},
				StringTable.GetStringTable( StringTable.TableData.MyRoom_MoveModelRoomWindow_Caption ),
				string.Format( StringTable.GetStringTable( StringTable.TableData.MyRoom_MoveModelRoomWindow_Text_Format ), field_name ),
				StringTable.GetStringTable( StringTable.TableData.Common_Ok ),
				StringTable.GetStringTable( StringTable.TableData.Common_Cancel )
			);

			gameObject.SetActive( false );
		}
	}
}
