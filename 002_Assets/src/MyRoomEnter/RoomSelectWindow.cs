/*
 * Window that lists the rooms the player may enter, one bar per character, and lets the player
 * pick one and confirm entry. The caller supplies a room list source and a room entry manager.
 * Setting the list source starts its fetch; when the fetch completes, the bars are filled and the
 * first bar is selected. Pressing enter opens a yes/no dialog and hides this window: yes passes
 * the chosen character's number to the manager and enters, while no shows the window again. A
 * failed entry shows an OK dialog with the reason, and closing it reshows the window and fetches
 * the list again.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace MyRoomEnter
{
	/// <summary>
	/// ルーム入室ウィンドウ
	/// </summary>
	public class RoomSelectWindow : UiPanelControl
	{
		/// <summary>
		/// タイトル
		/// </summary>
		[SerializeField]
		private UILabel m_title_label;

		/// <summary>
		/// タイトル下メッセージ
		/// </summary>
		[SerializeField]
		private UILabel m_message_label;

		/// <summary>
		/// キャラクター選択バー
		/// </summary>
		[SerializeField]
		private BarListManager m_bar_list;

		/// <summary>
		/// ページコントローラー
		/// </summary>
		[SerializeField]
		private BarPageControl m_page_control;

		/// <summary>
		/// 入室ボタン
		/// </summary>
		[SerializeField]
		private UITextButton m_enter_button;

		/// <summary>
		/// 戻るボタン
		/// </summary>
		[SerializeField]
		private UITextButton m_back_button;

		/// <summary>
		/// フォーカス
		/// </summary>
		private UIFocusableComponent m_focus;

		/// <summary>
		/// 選択中キャラクター
		/// </summary>
		private MyRoom.PermissionBar.BarMetaData m_select_character;

		/// <summary>
		/// ルーム入室マネージャー
		/// </summary>
		private IRoomEnterManager m_room_enter_manager;

		/// <summary>
		/// 入室可能なルーム一覧取得
		/// </summary>
		private IEnterRoomListAcquisition m_room_list_acquisition;

		/// <summary>
		/// ルーム入室ウィンドウ
		/// </summary>
		public static RoomSelectWindow Create()
		{
			// Instantiates the window prefab under the UI root and returns its component, so the
			// prefab must carry a RoomSelectWindow.
			return CommonApiBase.CreateUi(GameConstants.UI_ROOT_PATH, "ui/MyRoomEnter/RoomSelectWindow").GetComponent<RoomSelectWindow>();
		}

		/// <summary>
		/// 起動時処理
		/// </summary>
		protected override void Awake()
		{
			base.Awake();

			// Button commands are attached at runtime, and OnChildClick finds and executes them
			// when a child is clicked.
			m_enter_button.gameObject.AddComponent<ActionCommandComponent>().action = new Action(ClickEnterButton);
			// The back button's action is filled in later by SetBackButtonCommand.
			m_back_button.gameObject.AddComponent<ActionCommandComponent>();
			m_bar_list.SetBarClickAction(ClickCharacterBar);
			// Rebuilds keyboard focus whenever the bar list reports a change, since the focus set
			// includes the bars.
			m_bar_list.list_chagne_event = UpdateFocus;
			m_title_label.text = StringTable.GetStringTable(StringTable.TableData.MYROOM_ENTER_TITLE);
			m_message_label.text = StringTable.GetStringTable(StringTable.TableData.MYROOM_ENTER_MESSAGE);

			m_enter_button.label_text = StringTable.GetStringTable(StringTable.TableData.MYROOM_ENTER_BUTTON);
			m_back_button.label_text = StringTable.GetStringTable(StringTable.TableData.DEFAULT_TEXT_BACK);
			// Entry stays disabled until a character bar is clicked, which is the only place it is
			// enabled and the only place m_select_character is set.
			m_enter_button.is_enabled = false;
		}

		/// <summary>
		/// ルーム入室マネージャーのセット
		/// </summary>
		/// <param name="manager">ルーム入室マネージャー</param>
		public void SetRoomEnterManager(IRoomEnterManager manager)
		{
			m_room_enter_manager = manager;
		}

		/// <summary>
		/// 入室可能なルーム一覧取得のセット
		/// </summary>
		/// <param name="room_list">入室可能なルーム一覧取得</param>
		public void SetRoomListAcquisition(IEnterRoomListAcquisition room_list)
		{
			m_room_list_acquisition = room_list;
			// Captured so the callback can tell whether the window was destroyed while the list
			// was loading; Unity's equality check treats a destroyed object as null.
			var game_object = gameObject;
			m_room_list_acquisition.UpdateStart(() =>
			{
				if (game_object == null)
				{
					return;
				}
				m_bar_list.meta_datas = m_room_list_acquisition.rooms;
				m_enter_button.is_enabled = false;
				// Resets the selection to the first bar before focus is rebuilt.
				m_bar_list.FirstBarClick();
				UpdateFocus();
			});
		}

		/// <summary>
		/// 戻るボタンのコマンドのセット
		/// </summary>
		/// <param name="dst">アクション</param>
		public void SetBackButtonCommand(Action dst)
		{
			m_back_button.GetComponent<ActionCommandComponent>().action = () =>
			{
				dst.Invoke();
				// The window removes itself after the caller's action has run.
				Destroy(gameObject);
			};
		}

		/// <summary>
		/// 起動処理
		/// </summary>
		private new void Start()
		{
			// Builds the initial focus; the list callback rebuilds it once the rooms arrive.
			UpdateFocus();
		}

		/// <summary>
		/// フォーカス更新
		/// </summary>
		private void UpdateFocus()
		{
			// Only one focus object is kept. The old one is destroyed before a new one is made,
			// otherwise a cursor object would pile up on every list change.
			if (m_focus != null)
			{
				GameObject.Destroy(m_focus.gameObject);
			}
			m_focus = UIFocusableComponent.CreateAndSetFocus(GetFocusObjects(), UIFocusableComponent.OperationMode.Cursor, gameObject);
		}

		/// <summary>
		/// キー操作でのフォーカスの取得
		/// </summary>
		/// <returns>フォーカス</returns>
		protected virtual GameObject[] GetFocusObjects()
		{
			// Focus order is the bars first, then the page controls, then the enter and back
			// buttons.
			List<GameObject> gameObjects = new List<GameObject>(m_bar_list.GetFocusObjects());
			gameObjects.AddRange(m_page_control.GetFocusObjList().ToArray());
			gameObjects.AddRange(new GameObject[] { m_enter_button.gameObject, m_back_button.gameObject });
			return gameObjects.ToArray();
		}

		/// <summary>
		/// 子供のクリック処理
		/// </summary>
		/// <param name="component">クリック元</param>
		public override void OnChildClick(GameObject component)
		{
			ButtonCommandComponent button_command = component.GetComponent<ButtonCommandComponent>();
			if (button_command != null)
			{
				// Only children carrying a command component react; other clicks are ignored.
				button_command.Execute();
			}
		}

		/// <summary>
		/// 戻るキー処理
		/// </summary>
		public override void OnBackKey()
		{
			// The back key behaves exactly like clicking the back button.
			OnChildClick(m_back_button.gameObject);
		}

		/// <summary>
		/// キャラクターバーのクリック処理
		/// </summary>
		/// <param name="bar">クリックバー</param>
		private void ClickCharacterBar(BarBase bar)
		{
			MyRoom.PermissionBar.BarMetaData meta_data = (MyRoom.PermissionBar.BarMetaData)bar.MetaData;
			m_select_character = meta_data;
			m_enter_button.is_enabled = true;
		}

		/// <summary>
		/// 入室ボタンクリック
		/// </summary>
		private void ClickEnterButton()
		{
			// ウィンドウの表示
			var window_object = YesNoWindowWithMultiMessage.Create(
				(bool result) =>
				{
					// Yes leaves the window hidden until the entry result arrives; no shows it
					// again.
					if (result)
					{
						ClickRoomEnterDialogYesButton();
					}
					else
					{
						gameObject.SetActive(true);
					}
				},
				"ui/MyRoom/PermissionDialog1",
				GameObject.Find(GameConstants.UI_ROOT_PATH),
				StringTable.GetStringTable(StringTable.TableData.MYROOM_ENTER_CONFIRM_TITLE),
				new string[] { StringTable.GetStringTable(StringTable.TableData.MYROOM_ENTER_CONFIRM_MESSAGE) },
				StringTable.GetStringTable(StringTable.TableData.DEFAULT_TEXT_YES),
				StringTable.GetStringTable(StringTable.TableData.DEFAULT_TEXT_NO));
			// 選択中キャラクターのセット
			var bar = window_object.GetComponent<CharacterBar>();
			// The dialog prefab may carry a character bar; when it does, the bar shows the
			// selected character's friend info.
			if(bar != null)
			{
				bar.SetFriendInfo(m_select_character.friend_info);
			}
			// キャラクターの情報の更新
			m_room_enter_manager.character_id = m_select_character.friend_info.inCharaNo;
			// Hidden rather than destroyed, so it can be shown again after a No or a failed entry.
			gameObject.SetActive(false);
		}

		/// <summary>
		/// 入室ダイアログはいボタンクリック
		/// </summary>
		private void ClickRoomEnterDialogYesButton()
		{
			var game_object = gameObject;
			m_room_enter_manager.EnterRoom((ServerApiResult result) =>
			{
				if (result == ServerApiResult.GAMEAPIRESULT_OK)
				{
					if (game_object)
					{
						// On success the window is no longer needed, because EnterRoomTask has
						// already changed map before calling back.
						Destroy(game_object);
					}
				}
				else
				{
					// OKウィンドウ
					string title = StringTable.GetStringTable(StringTable.TableData.MYROOM_ENTER_ERROR_TITLE);
					string[] messages = { StringTable.GetStringTable(StringTable.TableData.MYROOM_ENTER_ERROR_MESSAGE), string.Empty };
					// LIMIT_ROOM swaps in its own first line and LIMIT_OBJECTS fills both lines;
					// any other failure keeps the generic message with an empty second line.
					switch (result)
					{
						case ServerApiResult.LIMIT_ROOM:
							messages[0] = StringTable.GetStringTable(StringTable.TableData.MYROOM_ENTER_ERROR_LIMIT_ROOM);
							break;
						case ServerApiResult.LIMIT_OBJECTS:
							messages[0] = StringTable.GetStringTable(StringTable.TableData.MYROOM_ENTER_ERROR_LIMIT_OBJECTS_1);
							messages[1] = StringTable.GetStringTable(StringTable.TableData.MYROOM_ENTER_ERROR_LIMIT_OBJECTS_2);
							break;
						default:
							break;
					}

					OKWindowWithMultiMessage.Create(
						delegate
						{
							if (game_object)
							{
								game_object.SetActive(true);
								// Refetches the room list, which also disables the enter button
								// again and resets the selection to the first bar.
								SetRoomListAcquisition(m_room_list_acquisition);
							}
						},
						"ui/MyRoomEnter/RoomEnterDialog",
						GameObject.Find(GameConstants.UI_ROOT_PATH),
						title,
						messages,
						StringTable.GetStringTable(StringTable.TableData.DEFAULT_TEXT_OK));
				}
			});
		}
	}
}
