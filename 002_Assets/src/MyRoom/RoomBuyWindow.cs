/*
 * Drives the room purchase panel: a bar list of rooms, a price and money readout, buy and cancel
 * buttons, and the shared menu. Callers inject a buy manager and two acquisition objects; each
 * acquisition refreshes asynchronously and fills the list or the money label when it finishes.
 * Clicking a bar stores its id on the buy manager, and the buy flow later reads the room id from
 * there. Buying disables the panel, asks for confirmation, runs the purchase and shows a result
 * dialog; on success it refetches both the room list and the money.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using System.Collections.Generic;

namespace MyRoom
{
	public class RoomBuyWindow : UiPanelControl
	{
		[SerializeField]private MenuUI m_menu_ui;
		[SerializeField]private UILabel m_right_title_label;
		[SerializeField]private UILabel m_price_name_label;
		[SerializeField]private UILabel m_price_value_label;
		[SerializeField]private UILabel m_possession_money_name_label;
		[SerializeField]private UILabel m_possession_money_value_label;
		[SerializeField]private UITextButton m_buy_button;
		[SerializeField]private UITextButton m_cancel_button;
		[SerializeField]private BarListManager m_bar_list;

		/// <summary>
		/// Focus handler rebuilt by UpdateFocus whenever the focusable set changes; the previous
		/// one is destroyed first so only one exists at a time.
		/// </summary>
		private UIFocusableComponent m_focus;
		private IRoomBuyManager m_room_buy_manager;
		private IPurchaseRoomListAcquisition m_room_list_acquisition;
		private IPossessionMoneyAcquisition m_possession_money_acquisition;

		public static RoomBuyWindow
		Create()
		{
			return CommonApiBase.CreateUi(GameConstants.UI_ROOT_PATH, "ui/MyRoom/RoomBuyWindow")
				.GetComponent<RoomBuyWindow>();
		}

		protected override void
		Awake()
		{
			base.Awake();

			// ボタンの初期設定
			m_buy_button.gameObject.AddComponent<ActionCommandComponent>().action = ClickBuyButton;
			// The cancel action is left empty here and filled in later by SetCancelButtonCommand.
			m_cancel_button.gameObject.AddComponent<ActionCommandComponent>();
			// パネルコントロールの設定
			m_buy_button.SetPanelControl(this);
			m_cancel_button.SetPanelControl(this);

			// バーの初期設定
			m_bar_list.SetBarClickAction(ClickPurchaseRoomBar);
			// Focus is rebuilt whenever the bar list changes, because the bars are part of the
			// focus set.
			m_bar_list.list_chagne_event = UpdateFocus;

			// 右側のテキスト設定
			m_right_title_label.text = StringTable.GetStringTable(StringTable.TableData.DATA_BUY_ROOM_TITLE);
			m_price_name_label.text = StringTable.GetStringTable(StringTable.TableData.DATA_BUY_ROOM_PRICE);
			// Price and money values stay blank until a bar is clicked and the money acquisition
			// completes.
			m_price_value_label.text = "";
			m_possession_money_name_label.text = StringTable.GetStringTable(StringTable.TableData.DATA_BUY_ROOM_POSSESSION_MONEY);
			m_possession_money_value_label.text = "";
			m_buy_button.label_text = StringTable.GetStringTable(StringTable.TableData.DATA_BUY_ROOM_BUY);
			m_cancel_button.label_text = StringTable.GetStringTable(StringTable.TableData.DATA_OLD_NAME_CANCEL);
		}

		public void
		SetRoomBuyManager(IRoomBuyManager manager)
		{
			m_room_buy_manager = manager;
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

		// RoomChangeボタンのコマンドを設定
		public void
		SetRoomChangeButtonCommand(System.Action dst)
		{
			m_menu_ui.SetRoomChangeButtonCommand(dst);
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

		// 未購入の部屋リストを設定
		public void
		SetPurchaseRooms(IPurchaseRoomListAcquisition acquisition)
		{
			m_room_list_acquisition = acquisition;
			// The GameObject is captured so the callback can detect, through Unity's overloaded
			// null check, that the window was destroyed while the request was pending.
			GameObject game_object = gameObject;
			m_room_list_acquisition.UpdateStart(
				() => {
					// オブジェクトが破棄された際に本処理を行わない
					if(game_object == null) {
						return;
					}
					m_bar_list.meta_datas = m_room_list_acquisition.rooms;
					m_bar_list.FirstBarClick();
					UpdateFocus();
				}
			);
		}

		public void
		SetPossessionMoney(IPossessionMoneyAcquisition acquisition)
		{
			m_possession_money_acquisition = acquisition;
			GameObject game_object = gameObject;

			m_possession_money_acquisition.UpdateStart(
				() => {
					// オブジェクトが破棄された際に本処理を行わない
					if(game_object == null) {
						return;
					}
					m_possession_money_value_label.text = string.Format(StringTable.GetStringTable(StringTable.TableData.DATA_COIN), m_possession_money_acquisition.possession_money);
				}
			);
		}

		public void
		SetCancelButtonCommand(System.Action dst)
		{
			// The caller's action runs first and the window is destroyed after it, so the action
			// still sees this panel alive.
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

		/// <summary>
		/// Cursor order is the list's bars, then buy and cancel, then the six menu buttons
		/// including shop.
		/// </summary>
		protected virtual GameObject[]
		GetFocusObjects()
		{
			List<GameObject> objects = new List<GameObject>(m_bar_list.GetFocusObjects());
			objects.AddRange(new GameObject[]{
				m_buy_button.gameObject, m_cancel_button.gameObject,
				m_menu_ui.housing_button.gameObject, m_menu_ui.permission_button.gameObject,
				m_menu_ui.room_change_button.gameObject, m_menu_ui.model_room_button.gameObject,
				m_menu_ui.shop_button.gameObject, m_menu_ui.close_button.gameObject,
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
			// Back is routed through the cancel button's command, so it behaves exactly like
			// pressing Cancel, including destroying the window.
			OnChildClick(m_cancel_button.gameObject);
		}

		void
		ClickPurchaseRoomBar(BarBase bar)
		{
			// The cast expects every bar in this list to carry PurchaseRoomBar metadata.
			PurchaseRoomBar.BarMetaData meta_data = (PurchaseRoomBar.BarMetaData)bar.MetaData;

			m_room_buy_manager.room_id = meta_data.id;
			// If the room type is not found, the price label keeps its previous text while the
			// room id is still updated.
			MyRoomTypeElement element = GlobalResources.instance.myRoomTypeData.Find(meta_data.id);
			if(element != null) {
				m_price_value_label.text = string.Format(StringTable.GetStringTable(StringTable.TableData.DATA_COIN), element.cost_money);
			}
			// Rooms already purchased leave the buy button disabled.
			m_buy_button.is_enabled = !meta_data.is_purchased;
		}

		void
		ClickBuyButton()
		{
			GameObject game_object = gameObject;

			// パネルの操作を無効化
			enabled = false;

			// The panel disabled just above is re-enabled either by a No answer here or by the
			// result dialog's OK handler after a purchase attempt.
			YesNoWindowWithMultiMessage yes_no_window = YesNoWindowWithMultiMessage.Create(
				(result) => {
					// ウィンドウが破棄された場合に次の処理を実行しない
					if(game_object == null) {
						return;
					}
					if(result) {
						ClickRoomBuyDialogYesButton();
					}
					else {
						enabled = true;
					}
				},
				"ui/MyRoom/RoomBuyDialog1",
				GameObject.Find(GameConstants.UI_ROOT_PATH),
				StringTable.GetStringTable(StringTable.TableData.DATA_BUY_ROOM_BUY),
				new string[]{StringTable.GetStringTable(StringTable.TableData.DATA_ROOM_BUY_MESSAGE)},
				StringTable.GetStringTable(StringTable.TableData.DATA_SELECT_SHOP_DIALOG_YES),
				StringTable.GetStringTable(StringTable.TableData.DATA_SELECT_SHOP_DIALOG_NO)
			);

			// If the dialog prefab carries a PurchaseRoomBar, it receives metadata for the
			// selected room id with both flags false.
			PurchaseRoomBar bar = yes_no_window.GetComponent<PurchaseRoomBar>();
			if(bar != null) {
				bar.MetaData = new PurchaseRoomBar.BarMetaData(m_room_buy_manager.room_id, false, false);
			}
		}

		// 部屋購入YESボタンがクリックされた際の処理
		void
		ClickRoomBuyDialogYesButton()
		{
			GameObject game_object = gameObject;

			m_room_buy_manager.BuyStart((result) => {
				// The name stays empty when the room type is unknown.
				string name = string.Empty;
				MyRoomTypeElement element = GlobalResources.instance.myRoomTypeData.Find(m_room_buy_manager.room_id);
				if(element != null) {
					name = element.type_name;
				}
				string title = StringTable.GetStringTable(StringTable.TableData.DATA_BUY_ROOM_BUY);
				// The second line stays blank unless a case below fills it; results without a case
				// keep this default first line.
				string[] msg = new string[]{
					string.Format(StringTable.GetStringTable(StringTable.TableData.DATA_FURNITURE_BUY_MESSAGE_SUCCESS), name),
					"",
				};
				switch(result) {
					case ServerApiResult.GAMEAPIRESULT_OK:
						msg[0] = string.Format(StringTable.GetStringTable(StringTable.TableData.DATA_FURNITURE_BUY_MESSAGE_NO_MONEY), name);
						msg[1] = StringTable.GetStringTable(StringTable.TableData.DATA_FURNITURE_BUY_MESSAGE_NO_MONEY_1);
						break;
					case ServerApiResult.API_NO_ITEM:
						msg[0] = StringTable.GetStringTable(StringTable.TableData.DATA_BUY_ROOM_ERROR_SOLD_OUT);
						break;
					case ServerApiResult.API_BUY_BY_OTHER_FRIENDROOM:
						msg[0] = StringTable.GetStringTable(StringTable.TableData.DATA_BUY_FURNITURE_BY_OTHER_FRIENDROOM);
						break;
				}

				OKWindowWithMultiMessage.Create(
					() => {
						// オブジェクトが破棄された際に本処理を行わない
						if(game_object == null) {
							return;
						}
						// The panel is re-enabled whatever the result; only GAMEAPIRESULT_OK
						// refetches the list and money, which also clicks the first bar again and
						// resets the price and selected id.
						enabled = true;
						if(result == ServerApiResult.GAMEAPIRESULT_OK) {
							SetPurchaseRooms(m_room_list_acquisition);
							SetPossessionMoney(m_possession_money_acquisition);
						}
					},
					"ui/MyRoom/FurnitureBuyDialog2",
					GameObject.Find(GameConstants.UI_ROOT_PATH),
					title,
					msg,
					StringTable.GetStringTable(StringTable.TableData.DATA_SELECT_SHOP_DIALOG_OK)
				);
			});
		}
	}
}
