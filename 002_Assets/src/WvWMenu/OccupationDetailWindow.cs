/*
 * Shows the details of one map field from a MapIcon.MetaData: its name, the controlling faction
 * with a colored icon, the occupation object's name and HP, and the player count for each faction.
 * Callers create the window with Create, supply a rescue manager and the field data, and set the
 * close action. Awake must have run first, because the setters rely on the components it attaches.
 * The rescue button is shown only when the player is in the field. It hides the window behind a
 * yes/no dialog: Yes asks the manager to Remark and then closes, and No shows the window again.
 */
using System;
using UnityEngine;

// フィールドごとの詳細ウィンドウ
namespace WvWMenu
{
	public class OccupationDetailWindow : UiPanelControl
	{
		// 勢力アイコン名（赤）
		private const string kRedForceIconName = "bar_r";
		// 勢力アイコン名（青）
		private const string kBlueForceIconName = "bar_b";
		// 勢力アイコン名（緑）
		private const string kGreenForceIconName = "bar_g";



		public static OccupationDetailWindow Create()
		{
			var obj = CommonApiBase.CreateUi( GameConstants.UI_ROOT_PATH, "ui/WvW/WvWMenu/OccupationDetailWindow" );
			return obj.GetComponent<OccupationDetailWindow>();
		}

		protected override void Awake()
		{
			base.Awake();

			// The rescue button runs this window's own handler, while the close button's action
			// stays empty until SetCloseButtonCommand fills it.
			m_rescue_button.gameObject.AddComponent<ActionCommandComponent>().action = ClickRescueButton;
			m_close_button.gameObject.AddComponent<ActionCommandComponent>();
			
			m_occupation_object_name_label.text = StringTable.GetStringTable( StringTable.TableData.WVW_MENU_CONTROL_OBJECT );
			m_join_force_name_label.text = StringTable.GetStringTable( StringTable.TableData.WVW_MENU_JOIN_FORCE );
			m_rescue_button.label_text = StringTable.GetStringTable( StringTable.TableData.WVW_MENU_RESCUE_BUTTON );
			m_close_button.label_text = StringTable.GetStringTable( StringTable.TableData.WVW_MENU_CLOSE_BUTTON );
		}

		/// <summary>
		/// Must be called before the rescue button is pressed, since ClickRescueButton writes to
		/// this manager without a null check.
		/// </summary>
		public void SetRescueCommandManager( IRescueCommandManager rescue_command_manager )
		{
			m_rescue_command_manager = rescue_command_manager;
		}

		public void SetFieldInfo( MapIcon.MetaData meta_data )
		{
			// Kept for ClickRescueButton, which hands it to the rescue manager; it stays 0 if this
			// method never runs.
			m_field_no = meta_data.field_info.field_no;

			var field_element = GlobalResources.instance.fieldData.find( meta_data.field_info.field_no );
			// If the field number is not found in the field data, the map name label keeps its
			// previous text, and the rescue dialog message reuses that text.
			if( field_element != null )
				m_map_name_label.text = field_element.field_jname;

			// force_no 1, 2 and 3 map to red, blue and green; for example, 2 gives the blue
			// faction name and the "bar_b" sprite, and any other value shows "---".
			switch( meta_data.field_info.force_no )
			{
				case 1:
				{
					m_force_name_label.text   = StringTable.GetStringTable( StringTable.TableData.WVW_MENU_FORCE_RED );
					m_force_icon_sprite.spriteName = kRedForceIconName;
				}
				break;
				
				case 2:
				{
					m_force_name_label.text   = StringTable.GetStringTable( StringTable.TableData.WVW_MENU_FORCE_BLUE );
					m_force_icon_sprite.spriteName = kBlueForceIconName;
				}
				break;

				case 3:
				{
					m_force_name_label.text   = StringTable.GetStringTable( StringTable.TableData.WVW_MENU_FORCE_GREEN );
					m_force_icon_sprite.spriteName = kGreenForceIconName;
				}
				break;

				default:
				{
					m_force_name_label.text   = "---";
				}
				break;
			}
			// The icon is hidden whenever force_no is zero or below.
			m_force_icon_sprite.gameObject.SetActive( meta_data.field_info.force_no > 0 );
			m_occupation_object_name_label.text = meta_data.field_info.occupation_object_name;
			// Each format string from the table receives its value as the {0} argument.
			m_occupation_object_hp_label.text = string.Format( StringTable.GetStringTable( StringTable.TableData.WVW_MENU_CONTROL_OBJECT_HP ), meta_data.field_info.occupation_object_hp );
			m_join_red_count_label.text = string.Format( StringTable.GetStringTable( StringTable.TableData.WVW_MENU_JOIN_COUNT_RED ), meta_data.field_info.red_player_count );
			m_join_blue_count_label.text = string.Format( StringTable.GetStringTable( StringTable.TableData.WVW_MENU_JOIN_COUNT_BLUE ), meta_data.field_info.blue_player_count );
			m_join_green_count_label.text = string.Format( StringTable.GetStringTable( StringTable.TableData.WVW_MENU_JOIN_COUNT_GREEN ), meta_data.field_info.green_player_count );

			// Rescue is offered only when in_player is true; otherwise the button is inactive,
			// though GetFocusObjects still lists it.
			m_rescue_button.gameObject.SetActive( meta_data.in_player );
		}

		public void SetCloseButtonCommand( Action command )
		{
			m_close_button.GetComponent<ActionCommandComponent>().action = command;
		}



		private void Start()
		{
			// フォーカス作成
			UpdateFocus();
		}

		public override void OnChildClick( GameObject component )
		{
			// バトンが押されたときのアクションを呼び出す
			var button = component.GetComponent<ButtonCommandComponent>();
			if( button != null )
				button.Execute();
		}

		// Backキー押した時の演出
		public override void OnBackKey()
		{
			// Makes Back behave exactly like pressing the close button.
			OnChildClick( m_close_button.gameObject );
		}

		// フォーカス更新
		private void UpdateFocus()
		{
			// 0.既存のフォーカスが存在する場合は、破棄する
			if( m_focus != null )
			{
				Destroy( m_focus.gameObject );
			}

			// 1.新しいフォーカスを作り直す
			m_focus = UIFocusableComponent.CreateAndSetFocus( GetFocusObjects(), UIFocusableComponent.OperationMode.Cursor, this.gameObject );
		}

		protected virtual GameObject[] GetFocusObjects()
		{
			return new GameObject[]{ m_close_button.gameObject, m_rescue_button.gameObject };
		}

		// ウィンドウ削除
		public void Delete()
		{
			Destroy( gameObject );
		}

		
		private void ClickRescueButton()
		{
			// The field number is stored on the manager before the dialog opens, so it is already
			// set when Remark runs on Yes.
			m_rescue_command_manager.field_no = m_field_no;

			// The window is captured in a local so the callback can test it with Unity's
			// overloaded bool, which is false once the object has been destroyed, before
			// reactivating it.
			var i_have_no_name = gameObject;

			YesNoWindowWithMultiMessage.Create( ( bool result ) => {
				// Yes leads to Remark and then the close path; No only shows this window again.
				if( result )
				{
					ClickCommandDialogYesButton();
				}
				else
				{
					if( i_have_no_name )
						i_have_no_name.SetActive( true );
				}
			}, "ui/WvW/WvWMenu/CommandDialog", GameObject.Find( GameConstants.UI_ROOT_PATH ),
			   StringTable.GetStringTable( StringTable.TableData.WVW_MENU_RESCUE_MESSAGE_TITLE ),
			   new string[]{
				   string.Format( StringTable.GetStringTable( StringTable.TableData.WVW_MENU_RESCUE_MESSAGE_1 ), m_map_name_label.text ),
				   StringTable.GetStringTable( StringTable.TableData.WVW_MENU_RESCUE_MESSAGE_2 ),
			   }, StringTable.GetStringTable( StringTable.TableData.COMMON_MESSAGE_YES_COMMAND ),
					StringTable.GetStringTable( StringTable.TableData.COMMON_MESSAGE_NO_BUTTON ) );

			// The window is hidden while the dialog is open, and on Yes it is not reactivated
			// here; the close path takes over instead.
			gameObject.SetActive( false );
		}
		
		private void ClickCommandDialogYesButton()
		{
			// Remark runs before the close path is triggered.
			m_rescue_command_manager.Remark();
			OnChildClick( m_close_button.gameObject );
		}



		[SerializeField]
		private UILabel m_map_name_label;
		[SerializeField]
		private UISprite m_force_icon_sprite;
		[SerializeField]
		private UILabel m_force_name_label;
		[SerializeField]
		private UILabel m_occupation_object_name_label;
		[SerializeField]
		private UILabel m_occupation_object_hp_label;
		[SerializeField]
		private UILabel m_join_force_name_label;
		[SerializeField]
		private UILabel m_join_red_count_label;
		[SerializeField]
		private UILabel m_join_blue_count_label;
		[SerializeField]
		private UILabel m_join_green_count_label;
		[SerializeField]
		private UITextButton m_rescue_button;
		[SerializeField]
		private UITextButton m_close_button;

		UIFocusableComponent m_focus;
		int m_field_no;
		private IRescueCommandManager m_rescue_command_manager;
	}
}
