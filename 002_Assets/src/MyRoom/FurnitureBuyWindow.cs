/*
 * Runs the furniture shop panel. The bar list offers shop items; clicking a bar stores its id in
 * the buy manager, fills the status preview and price label, and enables the buy button only when
 * the money held covers the price. Warehouse stock and money arrive through acquisition objects
 * whose UpdateStart callbacks fill the labels later, and each callback first checks that the
 * window still exists. Buying hides the panel behind a yes/no dialog, Yes calls BuyStart, and
 * closing the result dialog shows the panel again and fetches stock and money once more. Set the
 * buy manager and the preview factory before bars are clicked or the money callback fires, because
 * both read them.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace MyRoom
{
	public class FurnitureBuyWindow : UiPanelControl
	{
		[SerializeField]
		private UILabel m_left_title_label;
		[SerializeField]
		private UILabel m_warehouse_label;
		[SerializeField]
		private UILabel m_warehouse_stack_label;
		[SerializeField]
		private UITextButton m_back_button;

		[SerializeField]
		private UILabel m_right_title_label;
		[SerializeField]
		private UILabel m_price_name_label;
		[SerializeField]
		private UILabel m_price_value_label;
		[SerializeField]
		private UILabel m_possession_name_label;
		[SerializeField]
		private UILabel m_possession_value_label;
		[SerializeField]
		private UITextButton m_buy_button;
		[SerializeField]
		private BarListManager m_bar_list;
		[SerializeField]
		private StatusPreviewUI m_status_preview;
		private UIFocusableComponent m_focus;

		private IFurnitureBuyManager m_furniture_buy_manager;                                  // 家具購入マネージャー
		private IFurnitureWarehouseStackAcquisition m_warehouse_stack_acquisition;           // 家具倉庫保有数取得
		private IPossessionMoneyAcquisition m_money_acquisition;                               // 所持金取得
		private IStatusPreviewInfoFactory m_furniture_status_preview_info_factory;              // 家具ステータスプレビュー情報工場
		/// <summary>
		/// Holds 0 until the SetPossessionG callback stores the fetched amount, so any bar with a
		/// positive price leaves the buy button disabled before then.
		/// </summary>
		private int m_money;                                                                       // 所持金

		public FurnitureBuyWindow()                                                                    // default
		{
		}

		/// <summary>
		/// 家具購入ウインドウ生成
		/// </summary>
		/// <returns></returns>
		public static FurnitureBuyWindow Create()
		{
			return CommonApiBase.CreateUi(GameConstants.UI_ROOT_PATH, "ui/MyRoom/FurnitureBuyWindow").GetComponent<FurnitureBuyWindow>();
		}

		protected override void Awake()
		{
			base.Awake();

			// イベント追加
			m_back_button.              gameObject.AddComponent<ActionCommandComponent>();
			// Only the buy button gets its action here; the back button's action stays unset until
			// SetBackButtonCommand assigns it.
			m_buy_button.               gameObject.AddComponent<ActionCommandComponent>().action = ClickBuyButton;

			// 家具リストのイベント追加
			m_bar_list.SetBarClickAction(ClickFurnitureBuyBar);
			// The focusable objects include the bars, so the cursor targets are rebuilt whenever
			// the list changes.
			m_bar_list.list_chagne_event = UpdateFocus;
			m_back_button.SetPanelControl(this);
			m_buy_button.SetPanelControl(this);

			// テキストを日本語に変更
			m_left_title_label.text                         = StringTable.GetStringTable( StringTable.TableData.Furniture_SelectBuy_BuyItemList);
			m_warehouse_label.text							= StringTable.GetStringTable( StringTable.TableData.Furniture_SelectWarehouse_Warehouse);
			// Shows 0 and 0 as placeholder stock and capacity until the SetWarehouseStack callback
			// writes the real counts.
			m_warehouse_stack_label.text					= string.Format(StringTable.GetStringTable( StringTable.TableData.Furniture_SelectBuy_Sort), 0, 0);
			m_back_button.label_text				        = StringTable.GetStringTable( StringTable.TableData.Common_Back);
			m_right_title_label.text                        = "";
			m_price_name_label.text                         = StringTable.GetStringTable( StringTable.TableData.Furniture_SelectBuy_Price);
			m_price_value_label.text                        = "";
			m_possession_name_label.text                    = StringTable.GetStringTable( StringTable.TableData.Furniture_SelectBuy_OwnSire);
			m_possession_value_label.text                   = "";
			m_buy_button.label_text							= StringTable.GetStringTable( StringTable.TableData.Furniture_SelectBuy_Buy);

			// Stays disabled until a bar click, or the money callback, finds an item whose price
			// the money covers.
			m_buy_button.is_enabled = false;
		}

		#region 外部設定API

		/// <summary>
		/// 家具購入マネージャーのセット
		/// </summary>
		/// <param name="manager"></param>
		public void SetFurnitureBuyManager(IFurnitureBuyManager manager)
		{
			m_furniture_buy_manager = manager;
		}

		/// <summary>
		/// 家具ステータスプレビュー情報工場のセット
		/// </summary>
		/// <param name="factory"></param>
		public void SetFurnitureStatusPreviewInfoFactory(IStatusPreviewInfoFactory factory)
		{
			m_furniture_status_preview_info_factory = factory;
		}

		/// <summary>
		/// 家具倉庫の保有数制御を外部から設定
		/// </summary>
		/// <param name="warehouse_stack_acquisition"></param>
		public void SetWarehouseStack(IFurnitureWarehouseStackAcquisition warehouse_stack_acquisition)
		{
			m_warehouse_stack_acquisition = warehouse_stack_acquisition;

			// Captured as a local so the callback can test whether the window was destroyed; a
			// destroyed Unity object compares equal to null.
			GameObject game_object = gameObject;
			m_warehouse_stack_acquisition.UpdateStart(() =>
			{
				// 非同期通信完了時にゲームオブジェクトが破棄されていたら何もしない
				if (game_object == null){
					return;
				}
				var count   = m_warehouse_stack_acquisition.furniture_count;
				var max     = m_warehouse_stack_acquisition.max;
				m_warehouse_stack_label.text = string.Format(
					StringTable.GetStringTable( StringTable.TableData.Furniture_SelectBuy_Sort), 
					count, max);
			});
		}

		/// <summary>
		/// 戻るボタンが押されたときの処理を設定
		/// </summary>
		public void SetBackButtonCommand(System.Action dst)
		{
			// Uses the ActionCommandComponent added in Awake. The caller's action runs first, then
			// the window destroys itself, so the back key (which routes here) also closes the
			// window.
			m_back_button.gameObject.GetComponent<ActionCommandComponent>().action = () => {
				dst();
				Destroy(gameObject);
			};
		}

		//! 家具リストをセット
		public void SetProducts(FurnitureBuyBar.BarMetaData[] meta_datas)
		{
			m_bar_list.meta_datas = meta_datas;
			// Runs right after the data is assigned, so any bar click it triggers already needs
			// the buy manager and the preview factory.
			m_bar_list.FirstBarClick();

			UpdateFocus();
		}

		/// <summary>
		/// 保持金制御を外部から設定
		/// </summary>
		/// <param name="money_acquisition"></param>
		public void SetPossessionG(IPossessionMoneyAcquisition money_acquisition)
		{
			m_money_acquisition = money_acquisition;

			GameObject game_object = gameObject;
			m_money_acquisition.UpdateStart(() =>
			{
				// 非同期通信完了時にゲームオブジェクトが破棄されていたら何もしない
				if (game_object == null){
					return;
				}
				m_money = m_money_acquisition.possession_money;
				m_possession_value_label.text = string.Format(StringTable.GetStringTable (StringTable.TableData.Furniture_SelectBuy_Price2), m_money);

				// 所持金より高い場合は購入ボタンを押せないようにする
				var item = GlobalResources.instance.myRoomShopItemData.Find(m_furniture_buy_manager.id);
				if(item != null)
				{
					// Checks the selected item again because it may have been chosen while m_money
					// was still 0. Example: price 500 with 800 held enables the button, and with
					// 300 held disables it. If the id matches no shop item, the button state is
					// left unchanged.
					m_buy_button.is_enabled = m_money >= item.purchase_price;
				}
			});
		}

		#endregion

		/// <summary>
		/// アクティブになった時の処理
		/// </summary>
		private void Start()
		{
			UpdateFocus();
		}

		/// <summary>
		/// フォーカス制御を更新
		/// </summary>
		private void UpdateFocus()
		{
			// Destroys the previous focus controller's object before creating a new one.
			if(m_focus != null){
				GameObject.Destroy(m_focus.gameObject);
			}

			m_focus = UIFocusableComponent.CreateAndSetFocus(GetFocusObjects(), UIFocusableComponent.OperationMode.Cursor, gameObject);
		}

		/// <summary>
		/// カーソルの対象になるゲームオブジェクトの配列を取得する
		/// </summary>
		/// <returns>対象ゲームオブジェクト配列</returns>
		protected virtual GameObject[] GetFocusObjects()
		{
			// Builds the cursor targets in this order: bars, back button, status preview objects,
			// then buy button.
			var list = new List<GameObject>(m_bar_list.GetFocusObjects());
			list.Add(m_back_button.gameObject);
			list.AddRange(m_status_preview.GetFocusObjects());
			list.Add(m_buy_button.gameObject);
			return list.ToArray();
		}

		/// <summary>
		/// ChildClickの処理
		/// </summary>
		/// <param name="component"></param>
		public override void OnChildClick (GameObject component)
		{
			// Objects without a ButtonCommandComponent are ignored.
			var button_command = component.GetComponent<ButtonCommandComponent>();
			if( button_command != null )
			{
				button_command.Execute();
			}
		}

		/// <summary>
		/// バックキーが押された時の処理
		/// </summary>
		public override void OnBackKey()
		{
			OnChildClick( m_back_button.gameObject );
		}

		/// <summary>
		/// 購入ボタンを押したときの処理
		/// </summary>
		private void ClickBuyButton()
		{
			// データ不正防止
			string item_name = string.Empty;
			// The item name is only used in the dialogs. If the id matches no shop item or has no
			// element, an empty name is shown.
			var item = GlobalResources.instance.myRoomShopItemData.Find(m_furniture_buy_manager.id);
			if(item != null){
				var info = item.item_element;
				if(info != null){
					item_name = info.jpName;
				}
			}

			YesNoWindowWithMultiMessage.Create(
			result => {
				// No brings the hidden panel back; Yes leaves it hidden until the result dialog
				// closes.
				if (result == false){
					gameObject.SetActive(true);
					return;
				}
				ClickFurnitureBuyYesButton(item_name);
			},"ui/MyRoom/FurnitureBuyDialog1", GameObject.Find(GameConstants.UI_ROOT_PATH),
			StringTable.GetStringTable(StringTable.TableData.Furniture_SelectBuy_Buy),
			new string[] { item_name, StringTable.GetStringTable(StringTable.TableData.Furniture_SelectBuy_BuyConfirm) },
			StringTable.GetStringTable(StringTable.TableData.Common_Yes),  
			StringTable.GetStringTable(StringTable.TableData.Common_No));

			// Runs after the dialog is created, so the panel is inactive while the dialog is open.
			gameObject.SetActive(false);
		}

		/// <summary>
		/// 購入ダイアログではいを押したときの処理
		/// </summary>
		/// <param name="item_name"></param>
		private void ClickFurnitureBuyYesButton(string item_name)
		{
			GameObject game_object = gameObject;
			// BuyStart acts on the id stored by the last valid bar click.
			m_furniture_buy_manager.BuyStart(result =>
			{
				string message1;
				string message2;

				switch(result)
				{
				case ServerApiResult.GAMEAPIRESULT_OK:
					{
						message1 = string.Format(StringTable.GetStringTable (StringTable.TableData.Furniture_SelectBuy_BoughtFurnitureList), item_name);
						message2 = StringTable.GetStringTable (StringTable.TableData.Furniture_SelectBuy_BoughtFurnitureListGo);
						break;
					}
				// Every result other than OK shows the same error text, with no second line.
				default:
					{
						message1 = StringTable.GetStringTable (StringTable.TableData.Furniture_SelectBuy_BuyError);
						message2 = null;
						break;
					}
				}

				OKWindowWithMultiMessage.Create(
					()=>
					{
						// Runs after both success and failure. It shows the panel again and calls
						// both setters anew, which fetches fresh stock and money and re-checks the
						// buy button against the new money.
						if (game_object != null){
							gameObject.SetActive(true);
							SetWarehouseStack(m_warehouse_stack_acquisition);
							SetPossessionG(m_money_acquisition);
						}
					}, 
					"ui/MyRoom/FurnitureBuyDialog2", GameObject.Find(GameConstants.UI_ROOT_PATH),
					StringTable.GetStringTable(StringTable.TableData.Furniture_SelectBuy_BuyItemList),
					new string[] { message1, message2 },
					StringTable.GetStringTable(StringTable.TableData.Common_OK));
			});
		}

		/// <summary>
		/// 家具購入バーを押したときの処理
		/// </summary>
		/// <param name="bar"></param>
		private void ClickFurnitureBuyBar(BarBase bar)
		{
			// The cast assumes the list was filled with FurnitureBuyBar metadata through
			// SetProducts.
			var meta_data = (FurnitureBuyBar.BarMetaData)bar.MetaData;
			var item = GlobalResources.instance.myRoomShopItemData.Find(meta_data.id);

			// データ不正防止
			if(item != null){
				m_furniture_buy_manager.id = meta_data.id;
				// ステータスプレビューのセット
				m_status_preview.SetInfo(m_furniture_status_preview_info_factory.CreateStatusPreviewInfo(item.item_id));
				m_price_value_label.text = string.Format(StringTable.GetStringTable (StringTable.TableData.Furniture_SelectBuy_Price2), item.purchase_price);

				// 所持金より高い場合は購入ボタンを押せないようにする
				m_buy_button.is_enabled = m_money >= item.purchase_price;
			}
		}

	}
}
