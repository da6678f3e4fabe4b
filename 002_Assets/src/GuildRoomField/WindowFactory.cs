/*
 * Runs the guild room field UI as a chain of windows. CreateWindow takes an integer window type,
 * loads the matching prefab under the UI root and connects it to the managers held by the UIClient
 * given through the client property. It then installs callbacks that call CreateWindow again with
 * the next type. Asynchronous manager calls (seeds, money, shortening item, shorten, plant) either
 * fill an open window later or pick the next window from a server result code. Most branches read
 * m_client, so client has to be assigned before the first CreateWindow call.
 */
using UnityEngine;

namespace GuildRoomField
{
	public class WindowFactory : MonoBehaviour, IWindowFactory
	{
		/// <summary>
		/// Prefab resource paths used only by CreateOKWindow and CreateYesNoWindow, the generic
		/// dialogs shared by several window types.
		/// </summary>
		private static readonly string kOKWindow = "ui/GuildRoom/OKWindow2";
		private static readonly string kYesNoWindow = "ui/GuildRoom/YesNoWindow";

		/// <summary>
		/// ウィンドウ種別
		/// </summary>
		public const int WINDOW_MAIN = 0;
		/// <summary>
		/// These codes are the only input CreateWindow switches on. In this class a code with no
		/// matching case falls through the switch and creates nothing.
		/// </summary>
		public const int WINDOW_HARVEST_SELECT_ITEM_WINDOW = 1;
		public const int WINDOW_SHORTENING_ITEM_WINDOW = 2;
		public const int WINDOW_SHORTENING_ITEM_USE_WINDOW_USE = 3;
		public const int WINDOW_SHORTENING_ITEM_USE_WINDOW_BUY = 4;
		public const int WINDOW_SHORTENING_ITEM_BUY_WINDOW = 5;
		public const int WINDOW_SHORTENING_CONFIRM = 7;
		public const int WINDOW_SHORTENING_ALREADY_ENDED = 8;
		public const int WINDOW_SHORTENING_ERROR = 9;
		public const int WINDOW_ITEM_BUY_WINDOW = 10;
		public const int WINDOW_ITEM_CONFIRM = 12;
		public const int WINDOW_ITEM_SET_SUCCESS = 13;
		public const int WINDOW_ITEM_SET_ERROR = 14;

		/// <summary>
		/// ウィンドウコンテナ
		/// </summary>
		private UIClient m_client;
		/// <summary>
		/// The getter is protected so subclasses can read the client through base.client, while
		/// anyone holding the factory may assign it.
		/// </summary>
		public UIClient client
		{
			protected get{ return m_client; }
			set{ m_client = value; }
		}


		/// <summary>
		/// Each case builds one window and returns at once. The transition to the next window
		/// happens later, inside a window callback or a manager callback, by calling CreateWindow
		/// again.
		/// </summary>
		public virtual void CreateWindow (int window_type)
		{
			switch(window_type)
			{
			// ウィンドウを表示する
			case WINDOW_MAIN:
				{
					// The main window is parented under the client's gameObject, while the
					// shortening, seed-buy and dialog windows further down are parented under this
					// factory's gameObject.
					MainWindow window = CommonApiBase.CreateUi(m_client.gameObject, GameConstants.UI_ROOT_PATH, MainWindow.kResourcePath).GetComponent<MainWindow>();
					window.SetWindowFactory(this);
					window.SetFrameSelectManager(m_client.select_frame_manager);
					window.SetHarvestManager(m_client.harvest_manager);
					window.SetPlantManager(m_client.plant_manager);
					window.SetText(m_client.text_manager);
					window.SetHelpBookElement(UiWindowNameEnum.GuildRoomField);
					window.CloseRightWindow();
					window.title_text = m_client.text_manager.mightiness_info;
					window.SetFrameSituations(m_client.frame_manager.situations);
					// 所持種をセットする(ウィンドウ生成したタイミングなので）
					m_client.seed_manager.GetSeeds((result)=>
					{
						// The seed list arrives asynchronously, and the window may have been
						// destroyed by then; Unity's overloaded == treats a destroyed component as
						// null, so the callback just drops the result.
						if(window==null)
						{
							return;
						}
						window.SetPossessionSeeds(result);
					});
				}
				break;
			// 採掘結果画面を表示する
			case WINDOW_HARVEST_SELECT_ITEM_WINDOW:
				{
					// An empty or null harvest list skips the selection windows and shows an OK
					// dialog instead. Closing that dialog destroys all harvest data via AllDestroy
					// and only then reopens the main window.
					if(m_client.select_frame_manager.situation.harvest_items != null && m_client.select_frame_manager.situation.harvest_items.Count > 0)
					{
						HarvestItemSelectBagWindow bag_window = CommonApiBase.CreateUi(m_client.gameObject, GameConstants.UI_ROOT_PATH, HarvestItemSelectBagWindow.kResourcePath).GetComponent<HarvestItemSelectBagWindow>();
						HarvestItemSelectWindow window = CommonApiBase.CreateUi(m_client.gameObject, GameConstants.UI_ROOT_PATH, HarvestItemSelectWindow.kResourcePath).GetComponent<HarvestItemSelectWindow>();
						
						// The bag window and the item select window hold references to each other.
						// The bag window also gets this factory so it can open further windows
						// when it closes.
						bag_window.harvest_item_select_window = window;
						bag_window.mightiness_name = m_client.text_manager.mightiness_name;
						bag_window.close_message = StringTable.GetStringTable(StringTable.TableData.MESSAGE_FRAME_RESULT_CLOSE_CONFIRM);	
						bag_window.factory = this;
						bag_window.harvest_manager = m_client.harvest_manager;
						
						window.harvest_item_select_bag_window = bag_window;
						window.harvest_manager = m_client.harvest_manager;
						
						bag_window.SetFocus();
					}
					else
					{
						CreateOKWindow(
							()=>{
								m_client.harvest_manager.AllDestroy(()=>
								{
									CreateWindow(WINDOW_MAIN);
								});
							}, 
							m_client.text_manager.mightiness_name,
							m_client.text_manager.not_item_message);
					}
				}
				break;
			// 短縮画面を表示する
			case WINDOW_SHORTENING_ITEM_WINDOW:
				{
					ShorteningItemWindow window = CommonApiBase.CreateUi(gameObject, GameConstants.UI_ROOT_PATH, ShorteningItemWindow.kResourcePath).GetComponent<ShorteningItemWindow>();
					window.bar_name_text = m_client.text_manager.shortening_title;
					window.finish_time = m_client.select_frame_manager.situation.finish_time;

					// The shortening item data is fetched asynchronously. Its ids, bag/garage uids
					// and amounts are copied into select_shortening_item_manager before the
					// destroyed-window check, so the selection is stored even if the window is
					// already gone.
					m_client.shortening_item_manager.Update(()=>
					{
						ShorteningBar.BarMetaData shortening_item = m_client.shortening_item_manager.item;
						m_client.select_shortening_item_manager.item_id = shortening_item.item_id;
						m_client.select_shortening_item_manager.uid_bag = shortening_item.uid_bag;
						m_client.select_shortening_item_manager.uid_garage = shortening_item.uid_garage;
						m_client.select_shortening_item_manager.amount_bag = shortening_item.amount_bag;
                        m_client.select_shortening_item_manager.amount_garage = shortening_item.amount_garage;

						if(window == null)
						{
							return;
						}
						
						// 短縮アイテムIDをセットする、数量をセットする
						window.SetShorteningItem(shortening_item.item_id);
						window.SetPossessionAmount(shortening_item.amount);

						// On confirm the requested use_amount is stored, then compared with the
						// possessed amount. For example, with 2 owned, asking for 5 opens the
						// purchase window, while asking for 2 goes straight to the shorten
						// confirmation. Cancelling returns to the main window.
						window.callback = ( result ) => {
							if (result) {
								m_client.select_shortening_item_manager.use_amount = window.use_amount;
								if(shortening_item.amount < window.use_amount)
								{
									CreateWindow(WINDOW_SHORTENING_ITEM_BUY_WINDOW);
								}
								else
								{
									CreateWindow(WINDOW_SHORTENING_CONFIRM);
								}
							} else {
								CreateWindow(WINDOW_MAIN);
							}
						};
					});
				}
				break;
			// アイテム使用ウィンドウを表示する
			case WINDOW_SHORTENING_ITEM_USE_WINDOW_USE:
				{
					// The USE and BUY variants build the same prefab and differ only in button
					// text and callback. WindowResponse proceeds to shortening, and
					// WindowResponseBuy proceeds to purchase.
					ShorteningItemUseWindow window = CommonApiBase.CreateUi(gameObject, GameConstants.UI_ROOT_PATH, ShorteningItemUseWindow.kResourcePath).GetComponent<ShorteningItemUseWindow>(); 
					window.bar_name_text = m_client.text_manager.shortening_title;
					window.finish_time = m_client.select_frame_manager.situation.finish_time;
					window.SetShorteningItem(m_client.select_shortening_item_manager.item_id);
					window.use_button_text = StringTable.GetStringTable(StringTable.TableData.FARM_USE_BUTTON);
					window.callback = WindowResponse;
				}
				break;
			// アイテム使用ウィンドウ(購入)を表示する
			case WINDOW_SHORTENING_ITEM_USE_WINDOW_BUY:
				{
					ShorteningItemUseWindow window = CommonApiBase.CreateUi(gameObject, GameConstants.UI_ROOT_PATH, ShorteningItemUseWindow.kResourcePath).GetComponent<ShorteningItemUseWindow>();
					window.bar_name_text = m_client.text_manager.shortening_title;
					window.finish_time = m_client.select_frame_manager.situation.finish_time;
					window.SetShorteningItem(m_client.select_shortening_item_manager.item_id);
					window.use_button_text = StringTable.GetStringTable(StringTable.TableData.FARM_USE_BUTTON_BUY);
					window.callback = WindowResponseBuy;
				}
				break;
			// アイテム(アジト直販)購入ウィンドウを表示する
			case WINDOW_SHORTENING_ITEM_BUY_WINDOW:
				{
					// The variable is declared before Create so the result lambda can capture it
					// and read product_name, product_stack and product_buy_amount from the same
					// window once the user answers.
					ACShopDirectPurchaseWindow window = null;
					window = ACShopDirectPurchaseWindow.Create((result) => { 
						if(result == GameConstants.WindowResult.YES)
						{
							// A YES answer opens the purchase result screen with the bought
							// product and the shortage amount. Any other result returns to the
							// shortening item window.
							CreateShorteningItemBuyResultWindow(window.product_name, window.product_stack, window.product_buy_amount, m_client.select_shortening_item_manager.item_id, m_client.select_shortening_item_manager.shortage_amount);
						}
						else
						{
							CreateWindow(WINDOW_SHORTENING_ITEM_WINDOW);
						}
					}, IndividualWebItemBuyDialog.ProductSituationCodeType.farm, m_client.select_shortening_item_manager.item_id, m_client.select_shortening_item_manager.shortage_amount);
					// Reparents the purchase dialog under this factory's transform, like the other
					// windows this factory creates.
					window.transform.parent = transform;
				}
				break;
			case WINDOW_SHORTENING_CONFIRM:
				m_client.shorten_manager.Shorten( ( shorten_result ) => {
					// The error window is the default, so only GAMEAPIRESULT_OK (back to main) and
					// ALREADY_ENDED (already-ended dialog) change it. Any other code shows the
					// generic shortening error.
					int nextWinType = WINDOW_SHORTENING_ERROR;
					switch(shorten_result)
					{
					case ServerApiResult.GAMEAPIRESULT_OK:
						nextWinType = WINDOW_MAIN;
						break;
					case ServerApiResult.ALREADY_ENDED:
						nextWinType = WINDOW_SHORTENING_ALREADY_ENDED;
						break;
					default:
						break;
					}
					CreateWindow(nextWinType);
				} );
				break;
			case WINDOW_SHORTENING_ALREADY_ENDED:
				// Both shortening failure dialogs return to the shortening item window rather than
				// the main window, so the user can retry.
				OKWindowWithMultiMessage.Create(() => {
					CreateWindow(WINDOW_SHORTENING_ITEM_WINDOW);
				}, 
				StringTable.GetStringTable(StringTable.TableData.SHORTENING_ERROR_TITLE),
				StringTable.GetStringTable(StringTable.TableData.SHORTENING_ALREADY_ENDED_MESSAGE));
				break;
			case WINDOW_SHORTENING_ERROR:
				OKWindowWithMultiMessage.Create(() => {
					CreateWindow(WINDOW_SHORTENING_ITEM_WINDOW);
				}, 
				StringTable.GetStringTable(StringTable.TableData.SHORTENING_ERROR_TITLE),
				StringTable.GetStringTable(StringTable.TableData.SHORTENING_ERROR_MESSAGE));
				break;
			// 種購入ウィンドウを表示する
			case WINDOW_ITEM_BUY_WINDOW:
				{
					SeedBuyWindow window = CommonApiBase.CreateUi(gameObject, GameConstants.UI_ROOT_PATH, SeedBuyWindow.kResourcePath).GetComponent<SeedBuyWindow>();
					window.left_title_text = m_client.text_manager.item_buy_title;
					window.right_title_text = m_client.text_manager.item_detail;
					// Money and not-possessed seeds are requested separately and may arrive in
					// either order. Each callback checks on its own that the window still exists.
					m_client.my_data_manager.GetMoney( (result)=>{
						if (window==null)
						{
							return;
						}
						window.SetPossessionG(result);
					});

					// 所持していない農業様の種を取得し、初期化する
					m_client.seed_manager.GetNotPossessionSeeds((result)=>{
						if(window==null)
						{
							return;
						}
						// The current plant_manager.item_id is passed along with the seed list so
						// the window can reflect the seed already chosen.
						window.SetSeeds(result, m_client.plant_manager.item_id);
					});

					window.callback = (result) => {
						if(result)
						{
							// A seed picked from the buy list is recorded with item_uid reset to 0
							// before the confirmation window reads plant_manager.item_id.
							m_client.plant_manager.item_id = window.select_seed;
							m_client.plant_manager.item_uid = 0;
							CreateWindow(WINDOW_ITEM_CONFIRM);
						}
						else
						{
							CreateWindow(WINDOW_MAIN);
						}
					};
				}
				break;
			case WINDOW_ITEM_CONFIRM:
				// Yes sends the plant request, and only GAMEAPIRESULT_OK leads to the success
				// window while every other code leads to the error window. No returns to the main
				// window without planting.
				CreateYesNoWindow((result)=>
				{
					if (result)
					{
						m_client.plant_manager.Plant((plant_result)=>
						{
							int nextWinType = WINDOW_ITEM_SET_ERROR;
							if(plant_result == ServerApiResult.GAMEAPIRESULT_OK)
							{
								nextWinType = WINDOW_ITEM_SET_SUCCESS;
							}
							CreateWindow(nextWinType);
						});
					}
					else
					{
						CreateWindow(WINDOW_MAIN);
					}				
				}, m_client.text_manager.mightiness_info,
				m_client.text_manager.GetItemCheckMessage(m_client.plant_manager.item_id),
				StringTable.GetStringTable(StringTable.TableData.COMMON_FORTH),
				StringTable.GetStringTable(StringTable.TableData.COMMON_BACK));
				break;
			// アイテムセット成功ウィンドウを表示する
			case WINDOW_ITEM_SET_SUCCESS:
				// The success and failure dialogs both return to the main window when closed.
				CreateOKWindow(()=>{
					CreateWindow(WINDOW_MAIN);
				}, m_client.text_manager.mightiness_info,
				m_client.text_manager.GetItemSetSuceesMessage(m_client.plant_manager.item_id));
				break;
			// アイテムセット失敗ウィンドウを表示する
			case WINDOW_ITEM_SET_ERROR:
				CreateOKWindow(()=>{
					CreateWindow(WINDOW_MAIN);
				}, m_client.text_manager.mightiness_info,
				m_client.text_manager.item_set_filure_message);
				break;
			}
		}

		/// <summary>
		/// 短縮結果画面を表示する
		/// </summary>
		protected ShorteningItemBuyResultWindow CreateShorteningItemBuyResultWindow(string name, int stack, int amount, int item_id, int use_amount)
		{
			// The window is parented under this factory's gameObject and shows the purchase that
			// was just made.
			ShorteningItemBuyResultWindow window = CommonApiBase.CreateUi(gameObject, GameConstants.UI_ROOT_PATH, ShorteningItemBuyResultWindow.kResourcePath).GetComponent<ShorteningItemBuyResultWindow>();
			window.SetCommodity(name, stack, amount, item_id);
			// The total received is stack times the number bought. For example, a stack of 10
			// bought 3 times gives 30, shown against use_amount, the shortage passed by the
			// caller.
			window.SetAmount(stack * amount, use_amount);

			// Closing the result screen goes straight to the shorten request, since the purchase
			// should now cover the shortage.
			window.callback = ()=>
			{
				CreateWindow(WINDOW_SHORTENING_CONFIRM);
			};
			return window;
		}

		/// <summary>
		/// OKウィンドウを表示する 
		/// </summary>
		protected OKWindowWithMultiMessage CreateOKWindow(System.Action dst, string title_text, string message_text)
		{
			// The message goes into label index 0 only, and dst runs when the OK button's
			// call_back fires.
			OKWindowWithMultiMessage window = CommonApiBase.CreateUi(gameObject, GameConstants.UI_ROOT_PATH, kOKWindow).GetComponent<OKWindowWithMultiMessage>();
			window.title_label_text = title_text;
			window.SetMessageLabelText(0, message_text);
			window.call_back = dst;
			return window;
		}


		/// <summary>
		/// YES／NOウィンドウを表示する
		/// </summary>
		protected YesNoWindowWithMultiMessage CreateYesNoWindow(System.Action<bool> dst, string title_text, string message_text, string yes_text, string no_text)
		{
			// Title, message and both button captions are set before call_back, which receives
			// true for yes and false for no.
			YesNoWindowWithMultiMessage window = CommonApiBase.CreateUi(gameObject, GameConstants.UI_ROOT_PATH, kYesNoWindow).GetComponent<YesNoWindowWithMultiMessage>();
			window.title_label_text = title_text;
			window.SetMessageLabelText(0, message_text);
			window.yes_button_label_text = yes_text;
			window.no_button_label_text = no_text;
			window.call_back = dst;
			return window;
		}

		/// <summary>
		/// OKウィンドウを表示した場合に結果を受け取る 
		/// </summary>
		private void WindowResponse(bool result)
		{
			// Callback of the USE variant: accepting sends the shorten request, and declining
			// returns to the shortening item window.
			if(result)
			{
				CreateWindow(WINDOW_SHORTENING_CONFIRM);
			}
			else
			{
				CreateWindow(WINDOW_SHORTENING_ITEM_WINDOW);
			}
		}

		/// <summary>
		/// 購入が必要な使用ウィンドウの結果を受け取る
		/// </summary>
		private void WindowResponseBuy(bool result)
		{
			// Callback of the BUY variant: accepting opens the purchase window first, and
			// declining returns to the shortening item window.
			if(result)
			{
				CreateWindow(WINDOW_SHORTENING_ITEM_BUY_WINDOW);
			}
			else
			{
				CreateWindow(WINDOW_SHORTENING_ITEM_WINDOW);
			}
		}
	}
}
