/*
 * Opens the mining screen's windows as a chain of steps keyed by WindowType. Each case builds a
 * window from the managers held by the UIClient given through client. A window or manager callback
 * then calls CreateWindow again with the next type. Results flow from offer to success materials,
 * then failure materials, then the item list. Shortening flows through the item list, the shorten
 * request and the error windows, mostly returning to RESOURCE. client must be set before the first
 * call.
 */
using UnityEngine;

namespace GuildRoomMining {
	/// <summary>
	/// 窓口ファクトリ
	/// </summary>
	public class WindowFactory : MonoBehaviour, IWindowFactory {

		// 鉱山取得アイテム画面のパス
		private static readonly string kItemListResourcePath = "ui/GuildRoomMining/ItemListWindow";

		/// <summary>
		/// クライアント設定
		/// </summary>
		public UIClient client {
			set {
				m_client = value;
			}
		}

		/// <summary>
		/// 窓口を生成
		/// </summary>
		/// <param name="window_type">生成する画面のタイプ</param>
		public void CreateWindow(int window_type)
		{
			// The int is cast back to WindowType; a value with no matching case opens nothing.
			switch ((WindowType)window_type) {
			case WindowType.RESOURCE:
				// Passes this factory to the main window together with the shared selection and
				// mining managers. It also passes the help kind from the status manager and the
				// texts and situations from the text and frame managers.
				MiningWindow window = CommonApiBase.CreateUi(gameObject, GameConstants.UI_ROOT_PATH, MiningWindow.kResourcePath, false).GetComponent<MiningWindow>();
				window.SetWindowFactory(this);
				window.SetSelectFrameManager(m_client.select_frame_manager);
				window.SetMiningManager(m_client.mining_manager);
				window.SetHelpBookElement((GuildRoomFarmKind)m_client.status_manager.kind);
				window.SetSituations(m_client.text_manager.action_name, m_client.frame_manager.situations);
				window.title_text = m_client.text_manager.mightiness_info;
				break;
			case WindowType.OFFER_ITEM:
				// 取得できるアイテムと施設資材取得の履歴がなかったら案内を出す
				if ((m_client.mining_manager.accept_items.Length > 0) || 
				(m_client.mining_manager.success_guild_room_materials.Length > 0) || 
				(m_client.mining_manager.failure_guild_room_materials.Length > 0)) {
					// The result chain starts when any of the three lists is non-empty. For
					// example, one successful material with no accept items and no failures still
					// comes here, and the later steps skip the empty lists.
					CreateWindow((int)WindowType.OFFER_GUILD_ROOM_MATERIAL_ITEM);
				}
				else {
					CreateWindow((int)WindowType.GUIDANCE);
				}
				break;
			case WindowType.OFFER_GUILD_ROOM_MATERIAL_ITEM:
				if (m_client.mining_manager.success_guild_room_materials.Length > 0) {
					// Builds one formatted line per material, each ending in a newline. Entries
					// whose item_id is not found in itemData are skipped, so two materials with
					// one unknown id give a single-line label.
					string label = string.Empty; 
					foreach (var info in m_client.mining_manager.success_guild_room_materials) {
						var item_element = GlobalResources.instance.itemData.find(info.item_id);
						if (item_element == null) {
							continue;
						}
						label += string.Format(StringTable.GetStringTable(StringTable.TableData.GuildRoomFarm_material_count), item_element.jpName, info.amount) + "\n";
					}
					// The callback continues to the failure list. The message body is the success
					// message followed by the label.
					var command = OKWindowWithMultiMessage.Create(()=>{
						CreateWindow((int)WindowType.FAILURE_GUILD_ROOM_MATERIAL_ITEM);
					}, kItemListResourcePath, m_client.gameObject, m_client.text_manager.action_name, new string[] { m_client.text_manager.guild_room_material_get_message, label} , StringTable.GetStringTable(StringTable.TableData.NameTable_AbbreviatedPlayerStateOK));
				}
				// 読むものが無かったら次に飛ばす
				else {
					CreateWindow((int)WindowType.FAILURE_GUILD_ROOM_MATERIAL_ITEM);
				}
				break;
			case WindowType.FAILURE_GUILD_ROOM_MATERIAL_ITEM:
				if (m_client.mining_manager.failure_guild_room_materials.Length > 0) {
					// Builds the label the same way as the success case, but uses the failure
					// texts from the string table and continues to ITEM_LIST.
					string label = string.Empty; 
					foreach (var info in m_client.mining_manager.failure_guild_room_materials) {
						var item_element = GlobalResources.instance.itemData.find(info.item_id);
						if (item_element == null) {
							continue;
						}
						label += string.Format(StringTable.GetStringTable(StringTable.TableData.GuildRoomFarm_material_count), item_element.jpName, info.amount) + "\n";
					}
					var command = OKWindowWithMultiMessage.Create(()=>{
						CreateWindow((int)WindowType.ITEM_LIST);
					}, kItemListResourcePath, m_client.gameObject, StringTable.GetStringTable(StringTable.TableData.GuildRoomFarm_get_material_failure_message), new string[] { StringTable.GetStringTable(StringTable.TableData.GuildRoomFarm_get_material_failure_message2), label} , StringTable.GetStringTable(StringTable.TableData.NameTable_AbbreviatedPlayerStateOK));
				}
				// 読むものが無かったら次に飛ばす
				else {
					CreateWindow((int)WindowType.ITEM_LIST);
				}
				break;
			case WindowType.ITEM_LIST:
				// 取得できるアイテムがなかったら資源堀りを終わらせる
				if (m_client.mining_manager.accept_items.Length > 0) {
					// Creates the bag window and the item select window together and links them to
					// each other both ways. Both receive the mining manager through an as cast,
					// which yields null if it does not implement IHarvestManager.
					var bag = CommonApiBase.CreateUi(m_client.gameObject, GameConstants.UI_ROOT_PATH, GuildRoomField.HarvestItemSelectBagWindow.kResourcePath, false).GetComponent<GuildRoomField.HarvestItemSelectBagWindow>();
					var item_select_window = CommonApiBase.CreateUi(m_client.gameObject, GameConstants.UI_ROOT_PATH, GuildRoomField.HarvestItemSelectWindow.kResourcePath, false).GetComponent<GuildRoomField.HarvestItemSelectWindow>();
					bag.harvest_item_select_window = item_select_window;
					bag.mightiness_name = m_client.text_manager.action_name;
					bag.close_message = StringTable.GetStringTable(StringTable.TableData.GuildRoomFarm_close_message);
					bag.factory = this;
					bag.harvest_manager = m_client.mining_manager as GuildRoomField.IHarvestManager;
					item_select_window.harvest_item_select_bag_window = bag;
					item_select_window.harvest_manager = m_client.mining_manager as GuildRoomField.IHarvestManager;
					bag.SetFocus();
				}
				else {
					// With nothing to collect, AllDestroy runs and its completion callback reopens
					// the resource window.
					m_client.mining_manager.AllDestroy(()=>{
						CreateWindow((int)WindowType.RESOURCE);
					});
				}
				break;
			case WindowType.GUIDANCE:
				// On OK, tears down through AllDestroy and then returns to RESOURCE, the same
				// ending as an empty ITEM_LIST.
				OKWindowWithMultiMessage.Create(()=>{
					m_client.mining_manager.AllDestroy(()=>{
						CreateWindow((int)WindowType.RESOURCE);
					});
				}, m_client.text_manager.action_name, StringTable.GetStringTable(StringTable.TableData.GuildRoomFarm_no_items_message));
				break;
			case WindowType.SHORTENING_ITEM_LIST:
				var shortening_item_window = CommonApiBase.CreateUi(gameObject, GameConstants.UI_ROOT_PATH, GuildRoomField.ShorteningItemWindow.kResourcePath, false).GetComponent<GuildRoomField.ShorteningItemWindow>();
				shortening_item_window.bar_name_text = StringTable.GetStringTable(StringTable.TableData.GuildRoomFarm_shortening_bar_name);
				// Reads the finish time from the selected frame's situation, so a frame must
				// already be selected before this type is requested.
				shortening_item_window.finish_time = m_client.select_frame_manager.situation.finish_time;
				// The window is created at once but filled only when the Update callback runs. The
				// item's ids and bag and garage amounts are first copied into the shared selection
				// manager, where the later shorten and shop steps read item_id.
				m_client.shortening_item_manager.Update(()=> {
					var shortening_item = m_client.shortening_item_manager.item;
					m_client.select_shortening_item_manager.item_id = shortening_item.item_id;
					m_client.select_shortening_item_manager.uid_bag = shortening_item.uid_bag;
					m_client.select_shortening_item_manager.uid_garage = shortening_item.uid_garage;
					m_client.select_shortening_item_manager.amount_bag = shortening_item.amount_bag;
					m_client.select_shortening_item_manager.amount_garage = shortening_item.amount_garage;
					// Unity's null check is also true for a destroyed window. If the window was
					// closed before Update finished, the selection is still stored but the window
					// is left alone.
					if (shortening_item_window == null) {
						return;
					}
					shortening_item_window.SetShorteningItem(shortening_item.item_id);
					shortening_item_window.SetPossessionAmount(shortening_item.amount);
					shortening_item_window.callback = (result) => {
						// 完了可能時
						if (result) {
							// use_amount is stored in the shared selection manager before
							// branching. For example, owning 2 with use_amount 3 opens
							// RECOVER_ITEM, while owning 3 with use_amount 3 goes to SHORTEN.
							m_client.select_shortening_item_manager.use_amount = shortening_item_window.use_amount;
							// アイテムの必要数が足りていなかったらアイテム不足画面を出す
							if (shortening_item.amount < shortening_item_window.use_amount) {
								CreateWindow((int)WindowType.RECOVER_ITEM);
							}
							else {
								CreateWindow((int)WindowType.SHORTEN);
							}
						}
						else {
							// A false result returns to the main window without shortening.
							CreateWindow((int)WindowType.RESOURCE);
						}
					};
				});
				break;
			case WindowType.SHORTENING_ITEM_CONFIRM:
				// SHORTENING_ITEM_CONFIRM and FAST_WINDOW_YES_BTN build the same use window and
				// differ only in button text and in where yes leads: SHORTEN here, PAID_SHOP
				// below. No returns to the item list in both cases.
				var fast_window0 = CommonApiBase.CreateUi(gameObject, GameConstants.UI_ROOT_PATH, GuildRoomField.ShorteningItemUseWindow.kResourcePath, false).GetComponent<GuildRoomField.ShorteningItemUseWindow>();
				fast_window0.bar_name_text = StringTable.GetStringTable(StringTable.TableData.GuildRoomFarm_shortening_bar_name);
				fast_window0.finish_time = m_client.select_frame_manager.situation.finish_time;
				fast_window0.SetShorteningItem(m_client.select_shortening_item_manager.item_id);
				fast_window0.use_button_text = StringTable.GetStringTable(StringTable.TableData.GuildRoomFarm_yes_use_button_text);
				fast_window0.callback = (result) => {
					// 時間短縮続行
					if (result) {
						CreateWindow((int)WindowType.SHORTEN);
					}
					else {
						CreateWindow((int)WindowType.SHORTENING_ITEM_LIST);
					}
				};
				break;
			case WindowType.FAST_WINDOW_YES_BTN:
				var fast_window1 = CommonApiBase.CreateUi(gameObject, GameConstants.UI_ROOT_PATH, GuildRoomField.ShorteningItemUseWindow.kResourcePath, false).GetComponent<GuildRoomField.ShorteningItemUseWindow>();
				fast_window1.bar_name_text = StringTable.GetStringTable(StringTable.TableData.GuildRoomFarm_shortening_bar_name);
				fast_window1.finish_time = m_client.select_frame_manager.situation.finish_time;
				fast_window1.SetShorteningItem(m_client.select_shortening_item_manager.item_id);
				fast_window1.use_button_text = StringTable.GetStringTable(StringTable.TableData.GuildRoomFarm_use_button_text);
				fast_window1.callback = (result) => {
					// 時間短縮続行
					if (result) {
						CreateWindow((int)WindowType.PAID_SHOP);
					}
					else {
						CreateWindow((int)WindowType.SHORTENING_ITEM_LIST);
					}
				};
				break;
			// Closing the shop destroys the client's whole object. That ends the mining screen and
			// also runs UIClient.OnDestroy with its counter reset.
			case WindowType.PAID_SHOP:
				// 課金ショップ画面を開く
				PaidShop.PaidShopManager.Create((res) => {
					// ショップ画面を閉じたら鉱山も閉じる
					Destroy(m_client.gameObject);
				}, PaidShop.PaidShopCategory.Shop, m_client.select_shortening_item_manager.item_id);
				break;
			case WindowType.SHORTEN:
				m_client.shorten_manager.Shorten(shorten_result => {
					// 時間短縮APIの結果毎に挙動を変える
					int the_window_type = (int)WindowType.RESOURCE;
					switch (shorten_result) {
					// 成功
					case ServerApiResult.GAMEAPIRESULT_OK:
						the_window_type = (int)WindowType.RESOURCE;
						break;
					// 時間短縮アイテムの足りない
					case ServerApiResult.ITEM_SHORTAGE:
						the_window_type = (int)WindowType.RECOVER_ITEM;
						break;
					// それ以外
					default:
						the_window_type = (int)WindowType.ERROR_ITEM_RET_CODE;
						break;
					}
					CreateWindow(the_window_type);
				});
				break;
			case WindowType.RECOVER_ITEM:
				// Both item error windows share one title and return to SHORTENING_ITEM_LIST; only
				// their messages differ.
				OKWindowWithMultiMessage.Create(() => {
					CreateWindow((int)WindowType.SHORTENING_ITEM_LIST);
				}, StringTable.GetStringTable(StringTable.TableData.GuildRoomFarm_recover_item_title), StringTable.GetStringTable(StringTable.TableData.GuildRoomFarm_recover_item_message));
				break;
			case WindowType.ERROR_ITEM_RET_CODE:
				OKWindowWithMultiMessage.Create(() => {
					CreateWindow((int)WindowType.SHORTENING_ITEM_LIST);
				}, StringTable.GetStringTable(StringTable.TableData.GuildRoomFarm_recover_item_title), StringTable.GetStringTable(StringTable.TableData.GuildRoomFarm_error_item_ret_code_message));
				break;
			}
		}

		// クライアント
		private UIClient m_client;
	}
}
