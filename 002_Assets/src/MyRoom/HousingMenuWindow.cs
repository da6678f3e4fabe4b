/*
 * Housing menu panel with five text buttons (furniture list, buy, create, sale and layout change)
 * beside a shared menu bar whose commands are delegated to MenuUI. Awake attaches an action
 * component to each of the five buttons and sets their labels. The Set...Command methods assign
 * those components' actions, so they must run after Awake. Each of the five actions runs its
 * callback and then destroys the menu. Start builds focus over the menu bar buttons and the five
 * buttons, and clicks and the back key are routed through OnChildClick.
 */
using UnityEngine;
using System;

namespace MyRoom
{
	public class HousingMenuWindow : UiPanelControl
	{
		[SerializeField] private MenuUI m_menu_ui = null;
		[SerializeField] private UILabel m_right_title_label = null;
		[SerializeField] private UITextButton m_furniture_list_button = null;
		[SerializeField] private UITextButton m_furniture_buy_button = null;
		[SerializeField] private UITextButton m_furniture_create_button = null;
		[SerializeField] private UITextButton m_furniture_sale_button = null;
		[SerializeField] private UITextButton m_change_layout_button = null;

		private UIFocusableComponent m_focus = null;

		public static HousingMenuWindow Create()
		{
			return CommonApiBase.CreateUi( GameConstants.UI_ROOT_PATH, "ui/MyRoom/HousingMenuWindow" )
				.GetComponent<HousingMenuWindow>();
		}

		protected override void Awake()
		{
			base.Awake();

			// These components hold the actions assigned by the button command setters below;
			// SetPanelControl then ties each button to this panel.
			m_furniture_list_button.gameObject.AddComponent<ActionCommandComponent>();
			m_furniture_buy_button.gameObject.AddComponent<ActionCommandComponent>();
			m_furniture_create_button.gameObject.AddComponent<ActionCommandComponent>();
			m_furniture_sale_button.gameObject.AddComponent<ActionCommandComponent>();
			m_change_layout_button.gameObject.AddComponent<ActionCommandComponent>();

			m_furniture_list_button.SetPanelControl( this );
			m_furniture_buy_button.SetPanelControl( this );
			m_furniture_create_button.SetPanelControl( this );
			m_furniture_sale_button.SetPanelControl( this );
			m_change_layout_button.SetPanelControl( this );

			m_right_title_label.text = StringTable.GetStringTable( StringTable.TableData.MyRoom_HousingMenuWindow_RightTitleLabel_Text );
			m_furniture_list_button.label_text = StringTable.GetStringTable( StringTable.TableData.MyRoom_HousingMenuWindow_FurnitureListButton_Text );
			m_furniture_buy_button.label_text = StringTable.GetStringTable( StringTable.TableData.MyRoom_HousingMenuWindow_FurnitureBuyButton_Text );
			m_furniture_create_button.label_text = StringTable.GetStringTable( StringTable.TableData.MyRoom_HousingMenuWindow_FurnitureCreateButton_Text );
			m_furniture_sale_button.label_text = StringTable.GetStringTable( StringTable.TableData.MyRoom_HousingMenuWindow_FurnitureSaleButton_Text );
			m_change_layout_button.label_text = StringTable.GetStringTable( StringTable.TableData.MyRoom_MenuUI_HousingButton_Text );
		}

		public void SetPermissionButtonCommand( Action dst )
		{
			m_menu_ui.SetPermissionButtonCommand( dst );
		}

		public void SetRoomChangeButtonCommand( Action dst )
		{
			m_menu_ui.SetRoomChangeButtonCommand( dst );
		}

		public void SetModelRoomButtonCommand( Action dst )
		{
			m_menu_ui.SetModelRoomButtonCommand( dst );
		}

		public void SetCloseButtonCommand( Action dst )
		{
			m_menu_ui.SetCloseButtonCommand( dst );
		}

		public void SetFurnitureListButtonCommand( Action dst )
		{
			// The callback runs first and then the menu destroys itself; the buy, create, sale and
			// layout setters below follow the same pattern.
			m_furniture_list_button.gameObject.GetComponent<ActionCommandComponent>().action = () =>
			{
				dst();
				Destroy( gameObject );
			};
		}

		public void SetFurnitureBuyButtonCommand( Action dst )
		{
			m_furniture_buy_button.gameObject.GetComponent<ActionCommandComponent>().action = () =>
			{
				dst();
				Destroy( gameObject );
			};
		}

		public void SetFurnitureCreateButtomCommand( Action dst )
		{
			m_furniture_create_button.gameObject.GetComponent<ActionCommandComponent>().action = () =>
			{
				dst();
				Destroy( gameObject );
			};
		}

		public void SetFurnitureSaleButtonCommand( Action dst )
		{
			m_furniture_sale_button.gameObject.GetComponent<ActionCommandComponent>().action = () =>
			{
				dst();
				Destroy( gameObject );
			};
		}

		public void SetChangeLayoutButtonCommand( Action dst )
		{
			m_change_layout_button.gameObject.GetComponent<ActionCommandComponent>().action = () =>
			{
				dst();
				Destroy( gameObject );
			};
		}

		/// <summary>
		/// Focus is built in Start, after Awake has prepared every button.
		/// </summary>
		private void Start()
		{
			UpdateFocus();
		}

		/// <summary>
		/// Any earlier focus object is destroyed first, so a rebuild does not leave an old focus
		/// handler behind.
		/// </summary>
		private void UpdateFocus()
		{
			if ( m_focus != null )
			{
				Destroy( m_focus.gameObject );
			}
			m_focus = UIFocusableComponent.CreateAndSetFocus( GetFocusObjects(), UIFocusableComponent.OperationMode.Default, gameObject );
		}

		/// <summary>
		/// Lists the six menu bar buttons and then the five panel buttons; subclasses can override
		/// this.
		/// </summary>
		protected virtual GameObject[] GetFocusObjects()
		{
			return new GameObject[]
			{
				m_menu_ui.housing_button.gameObject,
				m_menu_ui.permission_button.gameObject,
				m_menu_ui.room_change_button.gameObject,
				m_menu_ui.model_room_button.gameObject,
				m_menu_ui.shop_button.gameObject,
				m_menu_ui.close_button.gameObject,
				m_furniture_list_button.gameObject,
				m_furniture_buy_button.gameObject,
				m_furniture_create_button.gameObject,
				m_furniture_sale_button.gameObject,
				m_change_layout_button.gameObject,
			};
		}
		
		/// <summary>
		/// Clicks on objects without a ButtonCommandComponent do nothing.
		/// </summary>
		public override void OnChildClick( GameObject component )
		{
			ButtonCommandComponent button_command = component.GetComponent<ButtonCommandComponent>();

			if ( button_command != null )
			{
				button_command.Execute();
			}
		}

		/// <summary>
		/// The back key behaves the same as clicking the menu bar's close button.
		/// </summary>
		public override void OnBackKey()
		{
			OnChildClick( m_menu_ui.close_button.gameObject );
		}
	}
}
