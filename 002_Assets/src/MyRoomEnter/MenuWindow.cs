/*
 * Shows the room-entry menu, with buttons for going to one's own room, visiting another room,
 * closing and opening a help book. Awake attaches command components to the buttons and sets the
 * own-room and help actions; the other-room and close actions come later through setters, which
 * wrap them so that the window destroys itself afterwards. OnChildClick runs the
 * ButtonCommandComponent found on the clicked object, and the back key behaves as a close click.
 * Going to one's own room asks for confirmation, calls the room enter manager, and destroys the
 * window on success or shows an error and restores it on failure.
 */
using UnityEngine;
using System;

namespace MyRoomEnter
{
	public class MenuWindow : UiPanelControl
	{
		[SerializeField]
		private UILabel m_title_label;
		[SerializeField]
		private UITextButton m_go_my_room_button;
		[SerializeField]
		private UITextButton m_go_other_room_button;
		[SerializeField]
		private UITextButton m_close_button;
		[SerializeField]
		private GameObject m_helpBookButton;
		
		private UIFocusableComponent m_focus;
		private IRoomEnterManager m_room_enter_manager;
		private HelpBookElement m_helpBookElement;

		public MenuWindow() : base() {
		}

		/// <summary>
		/// メニュー画面を生成
		/// </summary>
		public static MenuWindow Create() {
			return CommonApiBase.CreateUi(GameConstants.UI_ROOT_PATH, "ui/MyRoomEnter/MenuWindow", true).GetComponent<MenuWindow>();
		}

		protected override void Awake()
		{
			base.Awake();

			m_go_my_room_button.gameObject.AddComponent<ActionCommandComponent>().action = ClickGoMyRoomButton;
			// These buttons get their actions only from SetGoOtherRoomButtonCommand and
			// SetCloseButtonCommand; until those run, clicking them does nothing.
			m_go_other_room_button.gameObject.AddComponent<ActionCommandComponent>();
			m_close_button.gameObject.AddComponent<ActionCommandComponent>();
			m_helpBookButton.AddComponent<ActionCommandComponent>().action = ClickHelpBook;

			m_title_label.text = StringTable.GetStringTable(StringTable.TableData.MYROOM_MENU);
			m_go_my_room_button.label_text = StringTable.GetStringTable(StringTable.TableData.MYROOM_BUTTON_GO_MYROOM);
			m_go_other_room_button.label_text = StringTable.GetStringTable(StringTable.TableData.MYROOM_BUTTON_GO_OTHER_ROOM);
			m_close_button.label_text = StringTable.GetStringTable(StringTable.TableData.COMMON_BUTTON_CLOSE);
		}

		/// <summary>
		/// 入室マネージャを設定
		/// </summary>
		/// <param name="manager">入室マネージャ</param>
		public void SetRoomEnterManager(IRoomEnterManager manager)
		{
			m_room_enter_manager = manager;
		}

		/// <summary>
		/// 他部屋訪問ボタン押下時のコマンドを設定
		/// </summary>
		/// <param name="dst">コマンド</param>
		public void SetGoOtherRoomButtonCommand(Action dst)
		{
			// The caller's command runs first and this window is destroyed after it, so dst can
			// still use the window.
			m_go_other_room_button.GetComponent<ActionCommandComponent>().action = ()=>{
				dst();
				GameObject.Destroy(gameObject);
			};
		}

		/// <summary>
		/// 閉じるボタン押下時のコマンドを設定
		/// </summary>
		/// <param name="dst">コマンド</param>
		public void SetCloseButtonCommand(Action dst)
		{
			m_close_button.GetComponent<ActionCommandComponent>().action = ()=>{
				dst();
				GameObject.Destroy(gameObject);
			};
		}
		
		/// <summary>
		/// ヘルプブック関連の設定
		/// </summary>
		public void SetHelpBookElement()
		{
			// The help button stays visible only when a content invite entry exists, is enabled,
			// and its help book id finds a help book; otherwise it is hidden.
			ContentInviteElement? contentElement = GlobalResources.instance.contentInviteData.Find(UiWindowNameEnum.MyRoomEnter);
			if(contentElement != null)
			{
				if(contentElement.Value.isEnable)
				{
					m_helpBookElement = GlobalResources.instance.helpBookData.find(contentElement.Value.help_book_id);
				}
			}
			
			if(m_helpBookElement == null)
			{
				m_helpBookButton.SetActive(false);
			}
		}

		private void Start()
		{
			UpdateFocus();
		}

		private void UpdateFocus()
		{
			// Any earlier focus object is destroyed before a new one is made, so only one focus
			// handler exists.
			if (m_focus != null) {
				GameObject.Destroy(m_focus.gameObject);
			}

			m_focus = UIFocusableComponent.CreateAndSetFocus(GetFocusObjects(), UIFocusableComponent.OperationMode.Cursor, gameObject);
		}

		protected virtual GameObject[] GetFocusObjects() {
			// The help book button is not in the cursor focus list.
			GameObject[] objs = {m_go_my_room_button.gameObject, m_go_other_room_button.gameObject, m_close_button.gameObject};
			return objs;
		}
		
		public override void OnChildClick (GameObject component) {
			ButtonCommandComponent command = component.GetComponent<ButtonCommandComponent>();
			
			if ( command != null ) {
				command.Execute();
			}
			
			return;
		}
		
		public override void OnBackKey () {
			// The back key runs the same command as the close button, including destroying the
			// window.
			OnChildClick(m_close_button.gameObject);
		}

		/// <summary>
		/// ヘルプブックボタン押下時の処理
		/// </summary>
		private void ClickHelpBook()
		{
			if(m_helpBookElement == null)
			{
				return;
			}
			// The menu is hidden while the help content is open and shown again when it closes,
			// whatever result it reports.
			gameObject.SetActive(false);
			HelpContentExec.Create((bool res) =>
			{
				gameObject.SetActive(true);
			}, m_helpBookElement);
		}

		/// <summary>
		/// 自室に戻るボタン押下時のコマンド
		/// </summary>
		public void ClickGoMyRoomButton()
		{
			var dialog = YesNoWindowWithMultiMessage.Create(
				(bool result) =>
				{
					if (result) {
						ClickRoomEnterDialogYesButton();

					} else {
						gameObject.SetActive(true);
					}
				},
				StringTable.GetStringTable(StringTable.TableData.MYROOM_BUTTON_GO_MYROOM),
				StringTable.GetStringTable(StringTable.TableData.MYROOM_CONFIRM_MYROOM_ENTER_DIALOG_MESSAGE),
				StringTable.GetStringTable(StringTable.TableData.COMMON_BUTTON_YES),
				StringTable.GetStringTable(StringTable.TableData.COMMON_BUTTON_NO));

			// The menu stays hidden while the dialog is open; No shows it again, and Yes keeps it
			// hidden until the enter result arrives.
			gameObject.SetActive(false);
		}

		/// <summary>
		/// マイルームに訪問する許可を求めるダイアログのYesボタンを押下した際に呼ばれるハンドラー
		/// </summary>
		public void ClickRoomEnterDialogYesButton() {
			m_room_enter_manager.character_id = 0;
			m_room_enter_manager.EnterRoom((ServerApiResult result) =>
			{
				if (result == ServerApiResult.GAMEAPIRESULT_OK) {
					// The window may already be destroyed when the server answers, so it is
					// checked before Destroy.
					if(gameObject) {
						GameObject.Destroy(gameObject);
					}
				} else {
					var dialog = OKWindowWithMultiMessage.Create(
						()=>{
							gameObject.SetActive(true);
						},
						StringTable.GetStringTable(StringTable.TableData.MYROOM_TITLE_DIALOG_ENTER_ERROR),
						StringTable.GetStringTable(StringTable.TableData.DIALOG_ERROR_MSG));

				}
			});
		}
	}
}
