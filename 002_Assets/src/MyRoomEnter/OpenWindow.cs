/*
 * Shows the dialog for buying a room: Awake reads the required level, the room type ID and its
 * cost from the global tables and fills the labels. The buy button stays disabled until both
 * SetPossessionMoney and SetLevel have reported enough. Callers supply the purchase manager and
 * the callbacks through the setters. Buying sends the room ID to the manager and shows the server
 * result in an OK dialog while this window is hidden. Cancel runs the caller's action and destroys
 * the window; the sample room button asks yes/no and then requests a map change to the sample
 * room's entrance.
 */
using System;
using UnityEngine;
using MyRoom;

namespace MyRoomEnter
{
	public class OpenWindow : UiPanelControl
	{
		[SerializeField]
		private UILabel m_title_label;
		[SerializeField]
		private UILabel m_message_label;
		[SerializeField]
		private UILabel m_cost_money_name_label;
		[SerializeField]
		private UILabel m_cost_money_value_label;
		[SerializeField]
		private UILabel m_possession_money_name_label;
		[SerializeField]
		private UILabel m_possession_money_value_laebl;
		[SerializeField]
		private UILabel m_level_name_label;
		[SerializeField]
		private UILabel m_level_value_label;
		[SerializeField]
		private UITextButton m_buy_button;
		[SerializeField]
		private UITextButton m_cancel_button;
		[SerializeField]
		private UITextButton m_sampleRoomVisitButton;

		private UIFocusableComponent m_focus;
		private IRoomBuyManager m_room_buy_manager;
		private int m_buy_room_id;
		private int m_cost_money;
		private int m_cost_level;
		/// <summary>
		/// Both flags start false, so buying needs a call to SetPossessionMoney and a call to
		/// SetLevel, each with a passing value.
		/// </summary>
		private bool m_is_money_ok;
		private bool m_is_level_ok;
		private Action m_room_buy_dialog_ok_command;

		public FieldEntranceElement sampleRoomInfo { get; protected set; }					///< 訪問するサンプルルームのフィールドデータ

		public OpenWindow() : base() {
		}
		
		/// <summary>
		/// Open管理画面の生成
		/// </summary>
		public static OpenWindow Create() {
			return CommonApiBase.CreateUi(GameConstants.UI_ROOT_PATH, "ui/MyRoomEnter/OpenWindow").GetComponent<OpenWindow>();
		}
		
		protected override void Awake()
		{
			base.Awake();

			// Only the buy action is bound here; the cancel and sample room actions are bound
			// later by their setters.
			m_buy_button.gameObject.AddComponent<ActionCommandComponent>().action = ClickBuyButton;
			m_cancel_button.gameObject.AddComponent<ActionCommandComponent>();
			m_sampleRoomVisitButton.gameObject.AddComponent<ActionCommandComponent>();

			// お部屋購入に必要なレベル
			ConstElement constData = GlobalResources.instance.constData.Find("MyRoomCreateLevel");
			if (constData != null) {
				// If the constant is missing or fails to parse, the level stays 0, so any
				// non-negative level passes the check in SetLevel.
				int.TryParse(constData.value[0], out m_cost_level);
			}

			// 購入タイプのお部屋ID
			constData = GlobalResources.instance.constData.Find("MyRoomDefaultType");
			if (constData != null) {
				// A failed read leaves room ID 0, which is then used for both the cost lookup and
				// the purchase request.
				int.TryParse(constData.value[0], out m_buy_room_id);
			}

			// お部屋購入にかかる費用
			MyRoomTypeElement myRoomTypeData = GlobalResources.instance.myRoomTypeData.Find(m_buy_room_id);
			if (myRoomTypeData != null) {
				// Without a matching room type the cost stays 0, so any non-negative money passes.
				m_cost_money = myRoomTypeData.cost_money;
			}
			
			m_title_label.text = StringTable.GetStringTable(StringTable.TableData.MYROOM_OPEN);
			m_message_label.text = string.Format(StringTable.GetStringTable(StringTable.TableData.MYROOM_OPEN_MESSAGE), m_cost_level);
			m_cost_money_name_label.text = StringTable.GetStringTable(StringTable.TableData.MYROOM_OPEN_COST_MONEY);
			m_cost_money_value_label.text = string.Format(StringTable.GetStringTable(StringTable.TableData.MYROOM_OPEN_VALUE_WITH_MONEY_UNIT), m_cost_money);
			m_possession_money_name_label.text = StringTable.GetStringTable(StringTable.TableData.MYROOM_OPEN_POSSESSION_MONEY);
			m_possession_money_value_laebl.text = string.Empty;
			m_level_name_label.text = StringTable.GetStringTable(StringTable.TableData.MYROOM_OPEN_NEED_LEVEL);
			m_level_value_label.text = string.Empty;
			m_buy_button.label_text = StringTable.GetStringTable(StringTable.TableData.MYROOM_OPEN_BUTTON_BUY);
			m_cancel_button.label_text = StringTable.GetStringTable(StringTable.TableData.COMMON_BUTTON_CANCEL);
			// Disabled until UpdateBuyButton sees both conditions met.
			m_buy_button.is_enabled = false;
			m_sampleRoomVisitButton.label_text = StringTable.GetStringTable(StringTable.TableData.MYROOM_OPEN_BUTTON_VISIT_SAMPLE);
		}
		
		/// <summary>
		/// お部屋購入マネージャの設定
		/// </summary>
		/// <param name="manager">お部屋購入マネージャ</param>
		public void SetRoomBuyManager(IRoomBuyManager manager)
		{
			m_room_buy_manager = manager;
		}
		
		/// <summary>
		/// 所持金情報の設定
		/// </summary>
		/// <param name="money">所持金</param>
		public void SetPossessionMoney(int money)
		{
			// The cost must not exceed the money. For example, cost 1000 and money 999 give false,
			// a red label and a disabled buy button; money 1000 passes.
			m_is_money_ok = m_cost_money <= money;
			
			m_possession_money_value_laebl.text = string.Format(StringTable.GetStringTable(StringTable.TableData.MYROOM_OPEN_VALUE_WITH_MONEY_UNIT), money);
			m_possession_money_value_laebl.color = m_is_money_ok ? Color.white : Color.red;
			
			UpdateBuyButton();
		}
		
		/// <summary>
		/// 条件となるレベル情報を設定する
		/// </summary>
		/// <param name="level">レベル</param>
		/// <param name="is_rein_carnation_ok">転生したかどうか</param>
		public void SetLevel(int level, bool is_rein_carnation_ok)
		{
			// The rebirth flag overrides the level. For example, with a required level of 20,
			// level 5 and the flag true, the check passes.
			m_is_level_ok = m_cost_level <= level || is_rein_carnation_ok;
	
			m_level_value_label.text = level.ToString();
			m_level_value_label.color = m_is_level_ok ? Color.white : Color.red;
			
			UpdateBuyButton();
		}

		/// <summary>
		/// サンプルルーム訪問ボタンの状態を設定
		/// </summary>
		public void SetSampleRoomButtonState()
		{
			// サンプルルーム情報を参照
			var _sample_room_id = GlobalResources.instance.constData.GetIntValueTry("MyRoomSampleRoomId");
			// A missing sample room constant hides the button and leaves sampleRoomInfo unset.
			if (_sample_room_id == null)
			{
				m_sampleRoomVisitButton.enabled = false;
				m_sampleRoomVisitButton.gameObject.SetActive(false);
				return;
			}

			// The button is also hidden when no entrance entry matches the configured ID.
			sampleRoomInfo = GlobalResources.instance.fieldEntranceData.find(_sample_room_id.Value, 0);
			if (sampleRoomInfo == null)
			{
				m_sampleRoomVisitButton.enabled = false;
				m_sampleRoomVisitButton.gameObject.SetActive(false);
				return;
			}
		}

		/// <summary>
		/// ボタン押下時のコマンドを設定
		/// </summary>
		/// <param name="dst">お部屋購入ダイアログでOKボタンを押下した時のコマンド</param>
		public void SetRoomBuyDialogOKCommand(Action dst)
		{
			m_room_buy_dialog_ok_command = dst;
		}
		
		/// <summary>
		/// キャンセルボタン押下時のコマンド
		/// </summary>
		/// <param name="dst">実行するコマンド</param>
		public void SetCancelButtonCommand(Action dst)
		{
			// The caller's action runs first, then the window destroys itself; OnBackKey and a
			// failed purchase also go through this path.
			m_cancel_button.GetComponent<ActionCommandComponent>().action = ()=>{
				dst();
				GameObject.Destroy(gameObject);
			};
		}

		/// <summary>
		/// サンプルルーム訪問ボタン押下時のコマンド
		/// </summary>
		/// <param name="dst">実行するコマンド</param>
		public void SetSampleRoomButtonCommand(Action dst)
		{
			m_sampleRoomVisitButton.GetComponent<ActionCommandComponent>().action = ()=>{
				ClickSampleRoomButton(dst);
			};
		}

		private void Start()
		{
			UpdateFocus();
		}
		
		private void UpdateFocus()
		{
			// The old focus object is destroyed first, so only one focus handler exists for this
			// window.
			if (m_focus != null) {
				GameObject.Destroy(m_focus.gameObject);
			}
			
			m_focus = UIFocusableComponent.CreateAndSetFocus(GetFocusObjects(), UIFocusableComponent.OperationMode.Cursor, gameObject);
		}
		
		protected virtual GameObject[] GetFocusObjects() {
			// Cursor order is cancel then buy; the sample room button is not part of focus
			// navigation.
			GameObject[] objs = {m_cancel_button.gameObject, m_buy_button.gameObject};
			return objs;
		}
		
		public override void OnChildClick (GameObject component) {
			// Children without a ButtonCommandComponent are ignored.
			ButtonCommandComponent command = component.GetComponent<ButtonCommandComponent>();
			
			if ( command != null ) {
				command.Execute();
			}
			
			return;
		}
		
		public override void OnBackKey () {
			OnChildClick(m_cancel_button.gameObject);
		}

		
		private void UpdateBuyButton()
		{
			// Re-evaluated after every money or level update.
			m_buy_button.is_enabled = (m_is_money_ok && m_is_level_ok);
		}

		/// <summary>
		/// 購入ボタン押下時の処理<br />
		/// サーバに購入を依頼し、結果をダイアログで表示します
		/// </summary>
		private void ClickBuyButton()
		{
			// Keeps the reference so the callbacks can check it with Unity's destroyed-object test
			// before touching it.
			var gameObj = gameObject;

			// The room ID must be set before BuyStart sends the request.
			m_room_buy_manager.room_id = m_buy_room_id;
			m_room_buy_manager.BuyStart((ServerApiResult result) => {
				// The failure texts are the default; only a GAMEAPIRESULT_OK result replaces them
				// with the success texts.
				string title = StringTable.GetStringTable(StringTable.TableData.MYROOM_OPEN_BUY_FAILED_TITLE);
				string content = StringTable.GetStringTable(StringTable.TableData.MYROOM_OPEN_BUY_FAILED_MESSAGE);
				
				if (result == ServerApiResult.GAMEAPIRESULT_OK) {
					title = StringTable.GetStringTable(StringTable.TableData.MYROOM_OPEN_BUY_SUCCESS_TITLE);
					content = StringTable.GetStringTable(StringTable.TableData.MYROOM_OPEN_BUY_SUCCESS_MESSAGE);
				}
							
				var dialog = OKWindowWithMultiMessage.Create(
					()=>{
						// On success the OK command runs and the window is destroyed. On failure
						// the cancel path runs the cancel action and destroys the window.
						if (result == ServerApiResult.GAMEAPIRESULT_OK) {
							if ( m_room_buy_dialog_ok_command != null ) {
								m_room_buy_dialog_ok_command();
							}

							if(gameObj) {
								GameObject.Destroy(gameObj);
							}
						} else {
							OnChildClick(m_cancel_button.gameObject);
						}
					},
					title, content);

				// The window is hidden rather than destroyed while the result dialog is open,
				// because the dialog's callback still uses it.
				if(gameObj) {
					gameObj.SetActive(false);
				}
			});
		}

		/// <summary>
		/// サンプルルームへの訪問ボタンを押下した際の処理
		/// </summary>
		/// <param name="finish">訪問開始時に呼び出すコールバック</param>
		private void ClickSampleRoomButton(Action finish)
		{
			// The window is hidden while the yes/no dialog is open; answering no shows it again.
			gameObject.SetActive(false);

			// はい・いいえダイアログを作成
			var Exec = YesNoExec.Create((bool res) =>
			{
				// いいえ選択時の処理
				if (!res)
				{
					// ダイアログ表示オブジェクトを表示
					gameObject.SetActive(true);
					return;
				}

				if (gameObject)
				{
					GameObject.Destroy(gameObject);
				}

				// サンプルルームへ訪問
				GameCommandApi.RequestCommand("mapchange",
					sampleRoomInfo.field_no,
					sampleRoomInfo.position_x,
					sampleRoomInfo.position_y,
					sampleRoomInfo.position_z,
					sampleRoomInfo.angle);

				// The caller's callback runs only after the map change has been requested.
				finish();
			}, StringTable.GetStringTable(StringTable.TableData.MYROOM_OPEN_SAMPLE_VISIT), StringTable.GetStringTable(StringTable.TableData.MYROOM_OPEN_SAMPLE_VISIT_MSG));
		}
	}
}
