/*
 * Shows one room's name and description and lets the player switch their room to it. The director
 * wires the change and enter managers, then the room and the cancel command, and returns the
 * window. Pressing Change hides the window, asks for confirmation, asks the change manager to
 * switch rooms and reports the result. On success it enters the room and destroys the window;
 * otherwise it shows the window again.
 */
using UnityEngine;
using System;

namespace MyRoom
{
	public class RoomChangeWindowDirector
	{
		public
		RoomChangeWindowDirector()
		{
		}

		public RoomChangeWindow
		Create(IRoomChangeWindowBuilder builder)
		{
			builder.CreateWindow();
			builder.SetRoomChangeManager();
			builder.SetRoomEnterManager();
			builder.SetRoom();
			builder.SetCancelButtonCommand();
			return builder.GetWindow();
		}
	}

	public class RoomChangeWindow : UiPanelControl
	{
		[SerializeField]private UILabel m_title_label;
		[SerializeField]private UILabel m_room_name_label;
		[SerializeField]private UILabel m_description_label;
		[SerializeField]private UITextButton m_change_button;
		[SerializeField]private UITextButton m_cancel_button;
		/// <summary>
		/// The drag collider's object is the first focus target, ahead of both buttons.
		/// </summary>
		[SerializeField]private Collider m_drag_collider;

		private UIFocusableComponent m_focus;
		private IRoomChangeManager m_room_change_manager;
		private MyRoomEnter.IRoomEnterManager m_room_enter_manager;

		public static RoomChangeWindow
		Create()
		{
			return CommonApiBase.CreateUi(GameConstants.UI_ROOT_PATH, "ui/MyRoom/RoomChangeWindow")
				.GetComponent<RoomChangeWindow>();
		}

		protected override void
		Awake()
		{
			base.Awake();

			m_change_button.gameObject.AddComponent<ActionCommandComponent>().action = ClickChangeButton;
			m_cancel_button.gameObject.AddComponent<ActionCommandComponent>();

			m_title_label.text = StringTable.GetStringTable(StringTable.TableData.DATA_BUY_ROOM_TITLE);
			m_room_name_label.text = "";
			m_description_label.text = "";
			m_change_button.label_text = StringTable.GetStringTable(StringTable.TableData.DATA_ROOM_CHANGE_CHANGE);
			m_cancel_button.label_text = StringTable.GetStringTable(StringTable.TableData.DATA_OLD_NAME_CANCEL);

			// Change stays disabled until SetRoom finds the room is not the one in use.
			m_change_button.is_enabled = false;
		}

		public void
		SetRoomChangeManager(IRoomChangeManager manager)
		{
			m_room_change_manager = manager;
		}

		public void
		SetRoomEnterManager(MyRoomEnter.IRoomEnterManager manager)
		{
			m_room_enter_manager = manager;
		}

		public void
		SetRoom(RoomBar.BarMetaData meta_data)
		{
			// Requires SetRoomChangeManager to have run first, since the room id is written into
			// that manager.
			m_room_change_manager.room_id = meta_data.id;
			MyRoomTypeElement element = GlobalResources.instance.myRoomTypeData.Find(meta_data.id);
			if(element != null) {
				m_room_name_label.text = element.type_name;
				m_description_label.text = element.description;
			}
			// The room already in use cannot be chosen again.
			m_change_button.is_enabled = !meta_data.is_using;
		}

		public void
		SetCancelButtonCommand(System.Action dst)
		{
			// The caller's action runs before the window is destroyed.
			m_cancel_button.GetComponent<ActionCommandComponent>().action = () => {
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

		protected virtual GameObject[]
		GetFocusObjects()
		{
			GameObject[] objects = new GameObject[]{
				m_drag_collider.gameObject, m_change_button.gameObject, m_cancel_button.gameObject
			};
			return objects;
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
			// Back behaves exactly like pressing Cancel.
			OnChildClick(m_cancel_button.gameObject);
		}
		// 変更ボタンがクリックされた際の処理
		void
		ClickChangeButton()
		{
			// 変更ボタンが押された際にコンポーネント操作できないようにする
			gameObject.SetActive(false);

			// 変更の確認ウィンドウを生成
			YesNoWindowWithMultiMessage.Create(
				(result) => {
					// Yes goes on to the server change while the window stays hidden; No shows the
					// window again.
					if(result) {
						ClickRoomChangeDialogYesButton();
					}
					else {
						gameObject.SetActive(true);
					}
				},
				"ui/MyRoom/RoomChangeDialog1",
				GameObject.Find(GameConstants.UI_ROOT_PATH),
				StringTable.GetStringTable(StringTable.TableData.DATA_ROOM_CHANGE_CONFIRM),
				new string[]{m_room_name_label.text, StringTable.GetStringTable(StringTable.TableData.DATA_ROOM_CHANGE_MESSAGE_3), StringTable.GetStringTable(StringTable.TableData.DATA_SELECT_SHOP_TEXT_2)},
				StringTable.GetStringTable(StringTable.TableData.DATA_SELECT_SHOP_DIALOG_YES),
				StringTable.GetStringTable(StringTable.TableData.DATA_SELECT_SHOP_DIALOG_NO)
			);
		}

		// 部屋変更YESボタンがクリックされた際の処理
		void
		ClickRoomChangeDialogYesButton()
		{
			// Captured so the result dialog's callback can check, through Unity's null check,
			// whether the window still exists before touching it.
			GameObject game_object = gameObject;
			m_room_change_manager.ChangeStart((result) => {
				// Every result other than GAMEAPIRESULT_OK keeps message 4 as the body; OK
				// replaces it with message 5.
				string body = StringTable.GetStringTable(StringTable.TableData.DATA_ROOM_CHANGE_MESSAGE_4);
				switch(result) {
					case ServerApiResult.GAMEAPIRESULT_OK:
						body = StringTable.GetStringTable(StringTable.TableData.DATA_ROOM_CHANGE_MESSAGE_5);
						break;
					default:
						break;
				}
				OKWindowWithMultiMessage.Create(
					() => {
						// The enter call's result is ignored, and the window is destroyed without
						// waiting for it.
						if(result == ServerApiResult.GAMEAPIRESULT_OK) {
							// 部屋に入る
							m_room_enter_manager.EnterRoom(
								(server_api_result) => {
								}
							);
							// UI消す
							if(game_object) {
								Destroy(game_object);
							}
						}
						else {
							// ウィンドウを表示
							if(game_object) {
								// Only on failure is the window shown again, so the player can
								// retry or cancel.
								game_object.SetActive(true);
							}
						}
					},
					"ui/MyRoom/RoomChangeDialog2",
					GameObject.Find(GameConstants.UI_ROOT_PATH),
					StringTable.GetStringTable(StringTable.TableData.DATA_ROOM_CHANGE_CONFIRM),
					new string[]{m_room_name_label.text, body},
					StringTable.GetStringTable(StringTable.TableData.DATA_SELECT_SHOP_DIALOG_OK)
				);
			});
		}
	}
}
