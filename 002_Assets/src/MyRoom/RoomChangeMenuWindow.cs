/*
 * Builds and runs the room-change menu, which lists the player's rooms and offers a button to buy
 * more. The director calls the builder steps in a fixed order, creating the window first and
 * setting the rooms before the bar command, then returns the built window. Picking a room bar or
 * the buy button hands control to the caller's action and then destroys this window.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using System.Collections.Generic;

namespace MyRoom
{
	public class RoomChangeMenuWindowDirector
	{
		public
		RoomChangeMenuWindowDirector()
		{
		}

		public RoomChangeMenuWindow
		Create(IRoomChangeMenuWindowBuilder builder)
		{
			builder.CreateWindow();
			builder.SetHousingButtonCommand();
			builder.SetPermissionButtonCommand();
			builder.SetModelRoomButtonCommand();
			builder.SetCloseButtonCommand();
			builder.SetRooms();
			builder.SetRoomBarCommand();
			builder.SetRoomBuyButtonCommand();
			return builder.GetWindow();
		}
	}

	public class RoomChangeMenuWindow : UiPanelControl
	{
		[SerializeField]private MenuUI m_menu_ui;
		[SerializeField]private UILabel m_right_title_label;
		[SerializeField]private UILabel m_message_label1;
		[SerializeField]private UILabel m_message_label2;
		[SerializeField]private UITextButton m_room_buy_button;
		[SerializeField]private BarListManager m_bar_list;

		private UIFocusableComponent m_focus;

		public static RoomChangeMenuWindow
		Create()
		{
			return CommonApiBase.CreateUi(GameConstants.UI_ROOT_PATH, "ui/MyRoom/RoomChangeMenuWindow")
				.GetComponent<RoomChangeMenuWindow>();
		}

		protected override void
		Awake()
		{
			base.Awake();

			// ボタンの初期設定
			m_room_buy_button.gameObject.AddComponent<ActionCommandComponent>();
			// パネルコントロールの設定
			m_room_buy_button.SetPanelControl(this);

			// テキスト設定
			m_right_title_label.text = StringTable.GetStringTable(StringTable.TableData.DATA_BUY_ROOM_TITLE);
			m_message_label1.text = StringTable.GetStringTable(StringTable.TableData.DATA_ROOM_CHANGE_MESSAGE_1);
			m_message_label2.text = StringTable.GetStringTable(StringTable.TableData.DATA_ROOM_CHANGE_MESSAGE_2);
			m_room_buy_button.label_text = StringTable.GetStringTable(StringTable.TableData.DATA_BUY_ROOM_OTHER_PURCHASE);
			// リスト変更後処理を登録
			m_bar_list.list_chagne_event = UpdateFocus;
		}

		// Housingボタンのコマンドを設定
		public void
		SetHousingButtonCommand(System.Action dst)
		{
			m_menu_ui.SetHousingButtonCommand(dst);
		}

		// PermissionSettingボタンのコマンドを設定
		public void
		SetPermissionButtonCommand(System.Action dst)
		{
			m_menu_ui.SetPermissionButtonCommand(dst);
		}

		// ModelRoomボタンのコマンドを設定
		public void
		SetModelRoomButtonCommand(System.Action dst)
		{
			m_menu_ui.SetModelRoomButtonCommand(dst);
		}

		// Closeボタンのコマンドを設定
		public void
		SetCloseButtonCommand(System.Action dst)
		{
			m_menu_ui.SetCloseButtonCommand(dst);
		}

		public void
		SetRooms(RoomBar.BarMetaData[] meta_datas)
		{
			m_bar_list.meta_datas = meta_datas;
			// Focus is rebuilt after the bars are replaced so the cursor set includes the new
			// ones.
			UpdateFocus();
		}

		public void
		SetRoomBarCommand(System.Action<RoomBar.BarMetaData> dst)
		{
			m_bar_list.SetBarClickAction(
				(bar) => {
					// The cast expects RoomBar metadata; the caller's action gets it before the
					// window is destroyed.
					RoomBar.BarMetaData meta_data = (RoomBar.BarMetaData)bar.MetaData;
					dst(meta_data);
					Destroy(gameObject);
				}
			);
		}

		public void
		SetRoomBuyButtonCommand(System.Action dst)
		{
			m_room_buy_button.GetComponent<ActionCommandComponent>().action = () => {
				dst();
				Destroy(gameObject);
			};
		}

		void
		Start()
		{
			UpdateFocus();
		}

		void
		UpdateFocus()
		{
			if(m_focus != null) {
				Destroy(m_focus.gameObject);
			}
			m_focus = UIFocusableComponent.CreateAndSetFocus(GetFocusObjects(), UIFocusableComponent.OperationMode.Cursor, gameObject);
		}

		/// <summary>
		/// Cursor order is room-change, model-room, shop and close menu buttons, then the room bars
		/// and the buy button, and finally housing and permission.
		/// </summary>
		protected virtual GameObject[]
		GetFocusObjects()
		{
			List<GameObject> objects = new List<GameObject>(new GameObject[]{
				m_menu_ui.room_change_button.gameObject, m_menu_ui.model_room_button.gameObject,
				m_menu_ui.shop_button.gameObject, m_menu_ui.close_button.gameObject,
			});
			objects.AddRange(m_bar_list.GetFocusObjects());
			objects.Add(m_room_buy_button.gameObject);
			objects.AddRange(new GameObject[]{
				m_menu_ui.housing_button.gameObject, m_menu_ui.permission_button.gameObject,
			});
			return objects.ToArray();
		}

		public override void
		OnChildClick(GameObject component)
		{
			ButtonCommandComponent command_component = component.GetComponent<ButtonCommandComponent>();
			if(command_component != null) {
				command_component.Execute();
			}
		}

		public override void
		OnBackKey()
		{
			// Back acts as the menu's close button, since this window has no cancel button of its
			// own.
			OnChildClick(m_menu_ui.close_button.gameObject);
		}
	}
}
