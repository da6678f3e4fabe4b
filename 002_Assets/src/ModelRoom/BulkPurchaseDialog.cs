/*
 * Shows a model room bulk-purchase panel with buttons to buy, enter the player's room, close, or
 * open help. Create loads the prefab, and Awake wires each button to an ActionCommandComponent,
 * but the close button has no action until SetCloseButtonCommand supplies one. Clicks arrive
 * through OnChildClick, which runs the button's command only while its collider is enabled, and
 * the back key goes through the same path as close. Buying hides this panel while a purchase
 * window runs, then either closes through the close command or shows the panel again. The room
 * enter manager and product ID must be set before their buttons are pressed.
 */
using UnityEngine;
using System;

namespace ModelRoom
{
	public class BulkPurchaseDialog : UiPanelControl
	{
		[SerializeField]
		private UILabel	m_message_label; // メッセージ

		[SerializeField]
		private UITextButton	m_bulk_purchase_button; // モデルルーム一括購入ボタン

		[SerializeField]
		private UITextButton	m_go_my_room_button; // マイルームへ移動ボタン

		[SerializeField]
		private UITextButton	m_close_button; // 閉じるボタン
		//ヘルプボタン
		[SerializeField]
		private GameObject m_helpBookButton;
		private UIFocusableComponent	m_focus;

		private MyRoomEnter.IRoomEnterManager m_room_enter_manager;
		private int m_product_id;	// プロダクトID

		private HelpBookElement m_helpBookElement;	//ヘルプデータ

		// 作成
		public static BulkPurchaseDialog Create(
			)
		{
			GameObject prefab = CommonApi.CreateUi(
				GameConstants.UI_ROOT_PATH,
				"ui/ModelRoom/BulkPurchaseDialog",
				false
			);
			return prefab.GetComponent<BulkPurchaseDialog>();
		}

		protected override void Awake()
		{
			base.Awake();

			m_bulk_purchase_button.gameObject.AddComponent<ActionCommandComponent>().action = ClickBulkPurchaseButton;
			m_go_my_room_button.gameObject.AddComponent<ActionCommandComponent>().action = ClickGoMyRoomButton;
			// Added with no action. SetCloseButtonCommand looks this component up to fill in its
			// action, so it must already exist when that method is called.
			m_close_button.gameObject.AddComponent<ActionCommandComponent>();
			m_helpBookButton.AddComponent<ActionCommandComponent>().action = ClickHelpBookButton;

			m_message_label.text	= StringTable.GetStringTable(StringTable.TableData.LEVEL_UP_TICKET_USE_INFO);
			m_bulk_purchase_button.label_text	= StringTable.GetStringTable(StringTable.TableData.MODEL_ROOM_BULK_PURCHASE);
			m_go_my_room_button.label_text			= StringTable.GetStringTable(StringTable.TableData.BULK_PURCHASE_DIALOG_GO_MYROOM);
			m_close_button.label_text			= StringTable.GetStringTable(StringTable.TableData.CM_TEXT_CLOSE);
		}

		//! 部屋入場マネージャーを設定する
		public void SetRoomEnterManager(MyRoomEnter.IRoomEnterManager room_enter_manager) {
			m_room_enter_manager = room_enter_manager;
		}

		//! プロダクトIDを設定する
		public void SetProductID(int product_id) {
			m_product_id = product_id;
		}
	
		//! 閉じるボタン押下時のコマンドを設定する
		public void SetCloseButtonCommand(System.Action command) {
			m_close_button.GetComponent<ActionCommandComponent>().action = command;
		}

		//	ヘルプ設定
		public void SetHelpBookElement() {
			// Help is kept only when an invite entry exists for this window and is enabled.
			// Otherwise m_helpBookElement stays null and the help button is hidden.
			var contentInviteData = GlobalResources.instance.contentInviteData.Find(UiWindowNameEnum.BulkPurchaseDialog);
			if(contentInviteData.HasValue)
			{
				if(contentInviteData.Value.isEnable)
				{
					m_helpBookElement = GlobalResources.instance.helpBookData.find(contentInviteData.Value.help_book_id);
				}
			}
			if( m_helpBookElement == null){
				m_helpBookButton.SetActive(false);
			}
		}

		void Start()
		{
			UpdateFocus();
		}

		void UpdateFocus()
		{
			// Any earlier focus object is destroyed first, so this panel has only one focus
			// controller at a time.
			if (m_focus != null)
			{
				Destroy(m_focus.gameObject);
			}

			m_focus = UIFocusableComponent.CreateAndSetFocus(
				GetFocusObjects(),
				UIFocusableComponent.OperationMode.Cursor, gameObject
				);
		}

		//! フォーカス対象のオブジェクトを取得する
		protected virtual GameObject[] GetFocusObjects() {
			// The help button is not in this cursor focus list.
			return new GameObject[] {
				m_bulk_purchase_button.gameObject,
				m_go_my_room_button.gameObject,
				m_close_button.gameObject,
			};
		}
		//! ボタン入力時処理
		public override void OnChildClick(GameObject component)
		{
			ButtonCommandComponent button_command_component = component.GetComponent<ButtonCommandComponent>();
			Collider collider = component.GetComponent<Collider>();
			// A disabled collider blocks the command, so turning off a button's collider locks
			// that button.
			if (collider != null && collider.enabled)
			{
				if (button_command_component != null)
				{
					button_command_component.Execute();
				}
			}
		}

		public override void OnBackKey()
		{
			// The back key acts exactly like pressing close, including the collider check.
			OnChildClick(m_close_button.gameObject);
		}

		//! 削除
		public void Delete() {
			Destroy(gameObject);
		}

		//! モデルルーム一括購入ボタン
		private void ClickBulkPurchaseButton() {
			// 一括購入ダイアログ表示
			GameObject parent_object = gameObject;
			IndividualWebItemBuyWindow window = IndividualWebItemBuyWindow.Create();
			window.Init( result=>{
				if (result == GameConstants.WindowResult.OK) {
					// On success, a message naming the bought product is shown, and dismissing it
					// runs the close command.
					OKWindowWithMultiMessage.Create(
						()=>{
							OnChildClick(m_close_button.gameObject);
						},
						string.Empty,
						string.Format( StringTable.GetStringTable( StringTable.TableData.BULK_PURCHASE_DIALOG_CHANGE_TO_CUSTOM ), window.product_name )
					);
				}
				else {
					if (parent_object) {parent_object.SetActive(true);}
				}
			}, m_product_id, IndividualWebItemBuyDialog.ProductSituationCodeType.model_room );
			gameObject.SetActive( false );
		}
		//! マイルーム移動ボタン
		private void ClickGoMyRoomButton() {
			// The enter result is ignored, and the dialog is destroyed at once without running the
			// close command.
			m_room_enter_manager.EnterRoom(res=>{});
			Delete();
		}

		//	ヘルプボタン
		private void ClickHelpBookButton() {
			if(m_helpBookElement == null){ return; }

			// The panel stays hidden while help is shown and comes back from the help callback.
			gameObject.SetActive(false);
			HelpContentExec exec = HelpContentExec.Create(
				res=>{
					gameObject.SetActive(true);
				}, m_helpBookElement
			);
		}
	}
}
