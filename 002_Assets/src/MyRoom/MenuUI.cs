/*
 * Sets up a menu panel of text buttons, each driven by an ActionCommandComponent that Awake adds
 * at runtime. The shop and help book buttons get fixed actions here. The shop hides the panel
 * while a paid shop window is open, and the help book hides the whole menu while its help content
 * is shown. The other buttons stay inert until a caller assigns an action through the matching
 * Set*Command method, which runs the caller's action and then destroys the menu. Empty labels are
 * filled from the string table, and the help book button is hidden when no help entry resolves for
 * this menu.
 */
using UnityEngine;
using System;

namespace MyRoom
{
	public class MenuUI : MonoBehaviour
	{
		[SerializeField] private UiPanelControl m_panel_control = null;
		[SerializeField] private UILabel m_left_title_label = null;
		[SerializeField] private UITextButton m_housing_button = null;
		[SerializeField] private UITextButton m_permission_button = null;
		[SerializeField] private UITextButton m_room_change_button = null;
		[SerializeField] private UITextButton m_model_room_button = null;
		[SerializeField] private UITextButton m_shop_button = null;
		[SerializeField] private UITextButton m_close_button = null;
		[SerializeField] private GameObject m_helpBookButton = null;

		/// <summary>
		/// Resolved once in Awake; it stays null when no enabled entry or matching help book
		/// exists, which both hides the button and makes clicks do nothing.
		/// </summary>
		private HelpBookElement m_helpBookElement = null;

		public UITextButton housing_button { get { return m_housing_button; } }
		public UITextButton permission_button { get { return m_permission_button; } }
		public UITextButton room_change_button { get { return m_room_change_button; } }
		public UITextButton model_room_button { get { return m_model_room_button; } }
		public UITextButton shop_button { get { return m_shop_button; } }
		public UITextButton close_button { get { return m_close_button; } }

		private void Awake()
		{
			// These components must exist before any Set*Command call, because those methods fetch
			// them with GetComponent and would get null if called before Awake.
			m_housing_button.gameObject.AddComponent<ActionCommandComponent>();
			m_permission_button.gameObject.AddComponent<ActionCommandComponent>();
			m_room_change_button.gameObject.AddComponent<ActionCommandComponent>();
			m_model_room_button.gameObject.AddComponent<ActionCommandComponent>();
			m_shop_button.gameObject.AddComponent<ActionCommandComponent>().action = () =>
			{
				m_panel_control.gameObject.SetActive( false );
				// The result value is ignored; whenever the shop window reports back, main UI
				// visibility and gameplay are switched off and the menu panel is shown again.
				PaidShop.PaidShopManager.Create( ( GameConstants.WindowResult result )=>
					{
						UIManager.MainUIVisible = false;
						SceneManager.invalidGamePlay = true;

						m_panel_control.gameObject.SetActive( true );
					}, PaidShop.PaidShopCategory.Pickup );
			};
			m_close_button.gameObject.AddComponent<ActionCommandComponent>();
			m_helpBookButton.AddComponent<ActionCommandComponent>().action = OnClickHelpBook;

			m_housing_button.SetPanelControl( m_panel_control );
			m_permission_button.SetPanelControl( m_panel_control );
			m_room_change_button.SetPanelControl( m_panel_control );
			m_model_room_button.SetPanelControl( m_panel_control );
			m_shop_button.SetPanelControl( m_panel_control );
			m_close_button.SetPanelControl( m_panel_control );
			m_helpBookButton.GetComponent<UITextButton>().SetPanelControl(m_panel_control);

			// Only empty text is replaced, so a label already set on the prefab keeps its own
			// text.
			if ( string.IsNullOrEmpty( m_left_title_label.text ) )
			{
				m_left_title_label.text = StringTable.GetStringTable( StringTable.TableData.MyRoom_MenuUI_LeftTitleLabel_Text );
			}

			if ( string.IsNullOrEmpty( m_housing_button.label_text ) )
			{
				m_housing_button.label_text = StringTable.GetStringTable( StringTable.TableData.MyRoom_MenuUI_HousingButton_Text );
			}

			if ( string.IsNullOrEmpty( m_permission_button.label_text ) )
			{
				m_permission_button.label_text = StringTable.GetStringTable( StringTable.TableData.MyRoom_MenuUI_PermissionButton_Text );
			}

			if ( string.IsNullOrEmpty( m_room_change_button.label_text ) )
			{
				m_room_change_button.label_text = StringTable.GetStringTable( StringTable.TableData.MyRoom_MenuUI_RoomTpButton_Text );
			}

			if ( string.IsNullOrEmpty( m_model_room_button.label_text ) )
			{
				m_model_room_button.label_text = StringTable.GetStringTable( StringTable.TableData.MyRoom_ModelRoomMenuWindow_RightTitle_Text );
			}

			if ( string.IsNullOrEmpty( m_shop_button.label_text ) )
			{
				m_shop_button.label_text = StringTable.GetStringTable( StringTable.TableData.MyRoom_MenuUI_ShopButton_Text );
			}

			if ( string.IsNullOrEmpty( m_close_button.label_text ) )
			{
				m_close_button.label_text = StringTable.GetStringTable( StringTable.TableData.Common_Close );
			}

			SetHelpBookElement();
		}

		/// <summary>
		/// dst runs before the destroy, so it can still use this menu; if dst throws, the menu is
		/// not destroyed.
		/// </summary>
		public void SetHousingButtonCommand( Action dst )
		{
			m_housing_button.GetComponent<ActionCommandComponent>().action = () =>
			{
				dst();
				Destroy( gameObject );
			};
		}

		public void SetPermissionButtonCommand( Action dst )
		{
			m_permission_button.GetComponent<ActionCommandComponent>().action = () =>
			{
				dst();
				Destroy( gameObject );
			};
		}

		public void SetRoomChangeButtonCommand( Action dst )
		{
			m_room_change_button.GetComponent<ActionCommandComponent>().action = () =>
			{
				dst();
				Destroy( gameObject );
			};
		}

		public void SetModelRoomButtonCommand( Action dst )
		{
			m_model_room_button.GetComponent<ActionCommandComponent>().action = () =>
			{
				dst();
				Destroy( gameObject );
			};
		}

		public void SetCloseButtonCommand( Action dst )
		{
			m_close_button.GetComponent<ActionCommandComponent>().action = () =>
			{
				dst();
				Destroy( gameObject );
			};
		}

		private void SetHelpBookElement()
		{
			// Find returns a nullable value, hence the null check and the use of Value before
			// isEnable and help_book_id are read.
			var data = GlobalResources.instance.contentInviteData.Find(UiWindowNameEnum.MyRoom);
			if (data != null)
			{
				if (data.Value.isEnable)
				{
					m_helpBookElement = GlobalResources.instance.helpBookData.find(data.Value.help_book_id);
				}
			}
			// This covers a missing entry, a disabled entry, and a help book id with no matching
			// element.
			if (m_helpBookElement == null)
			{
				m_helpBookButton.SetActive(false);
			}
		}
		private void OnClickHelpBook()
		{
			if (m_helpBookElement == null)
			{
				return;
			}
			// The whole menu object is hidden, not only the panel, and it is reactivated whatever
			// result the help view returns.
			gameObject.SetActive(false);
			var helpBookView = HelpContentExec.Create((res) =>
				{
					gameObject.SetActive(true);
				}, m_helpBookElement);
		}

	}
}
