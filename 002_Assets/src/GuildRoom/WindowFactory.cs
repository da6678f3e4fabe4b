/*
 * Drives the guild room's menu screens as a chain of windows. CreateWindow takes a WindowType
 * constant and either builds the matching window under the UI root through CommonApiBase.CreateUi
 * or builds a generic OK or yes/no dialog through the private helpers. It fills that window and
 * wires its button or server callbacks to call CreateWindow again with the next type. State comes
 * from the managers on the UIClient held in m_client, which must be assigned before the first
 * CreateWindow call because nearly every case dereferences it. Windows updated from server replies
 * are first compared with null, so under Unity's equality a window destroyed in the meantime is
 * skipped.
 */
using TimeSpan = System.TimeSpan;
using System.Linq;

namespace GuildRoom {
	public class WindowFactory : UnityEngine.MonoBehaviour, IWindowFactory {
		/// <summary>
		/// Write-only: the factory never hands the client back out, and setting it is the only way
		/// CreateWindow gets its managers.
		/// </summary>
		public UIClient client { set { m_client = value; } }

		/// <summary>
		/// Shared source of every manager the cases read or call; it stays null until the property
		/// is set, and any case that touches it before then throws a NullReferenceException.
		/// </summary>
		UIClient m_client;


		/// <summary>
		/// Resource paths passed to CommonApiBase.CreateUi; each numbered variant is a separate
		/// prefab that its helper below sets up with the same steps as its unnumbered one.
		/// </summary>
		private static readonly string kOKWindow = "ui/GuildRoom/OKWindow";
		private static readonly string kOKWindow2 = "ui/GuildRoom/OKWindow2";
		private static readonly string kYesNoWindow = "ui/GuildRoom/YesNoWindow";
		private static readonly string kYesNoWindow2 = "ui/GuildRoom/YesNoWindow2";
		private static readonly string kYesNoWindow3 = "ui/GuildRoom/YesNoWindow3";
		/// <summary>
		/// Used by both frame-extension confirmations, which differ in their texts, the manager
		/// they call and the screen they return to.
		/// </summary>
		private static readonly string kFrameExtension = "ui/GuildRoom/FrameExtensionWindow";
		private static readonly string kCreateConfirmation = "ui/GuildRoom/CreateConfirmationWindow";
		/// <summary>
		/// Prefab for the notice shown after creation starts; unlike the others, its script is
		/// attached with AddComponent instead of being fetched with GetComponent.
		/// </summary>
		private static readonly string kCreateStart = "ui/GuildRoom/CreateStartWindow";

		/// <summary>
		/// Every case ends in break and there is no default, so an unlisted window_type, like
		/// REST_TIME and SELECT_LAYOUT_GARAGE, creates nothing. Some cases call CreateWindow again
		/// immediately, such as the authority gates. Transitions caused by button presses or server
		/// replies happen later, from the stored callbacks.
		/// </summary>
		public void CreateWindow(int window_type) {
			switch (window_type) {
				case WindowType.FACILITY: {
						// The GP label and the bar list arrive from two independent requests and
						// either may finish first; each callback checks the window on its own.
						var window = CommonApiBase.CreateUi(this.gameObject, GameConstants.UI_ROOT_PATH, FacilityWindow.kResourcePath).GetComponent<FacilityWindow>();
						window.SetWindowFactory(this);
						window.SetHelpBookElement();

						m_client.guild_data_manager.GetGuildInfo((GuildInfo info) => {
							if (window == null) { return; }
							window.SetGP(info.gp);
						});

						m_client.facility_frame_manager.GetFacilityFrameInfo((FacilityRentalInfo[] facilities) => {
							if (window == null) { return; }
							window.CreateBar(facilities, m_client.select_facility_manager, m_client.rental_manager, this);
						});
						break;
					}
				case WindowType.GO_FACILITY: {
						// Reads the facility currently chosen in select_facility_manager; if it
						// has no element, title, message and the formatted line stay string.Empty
						// while the two button texts are still filled.
						var facility_element = m_client.select_facility_manager.select_facility.facility_element;
						string title_text = string.Empty;
						string message_text = string.Empty;
						string yes_text = string.Empty;
						string no_text = StringTable.GetStringTable(12);
						string other_text = StringTable.GetStringTable(13);

						if (facility_element != null) {
							title_text = facility_element.name;
							message_text = facility_element.description;
							yes_text = string.Format(StringTable.GetStringTable(4708), facility_element.name);
						}
						
						// Arguments map by position onto CreateYesNoWindow2 as title, main
						// message, sub message, yes label and no label. The formatted facility
						// line therefore lands in message label 1, and entries 12 and 13 label the
						// buttons.
						CreateYesNoWindow2((bool result) => {
							if (result) { 
								// 確認
								m_client.go_facility_manager.GoFacility();
							} else {
								// 戻る
								CreateWindow(WindowType.FACILITY);
							}
						}, title_text, message_text, yes_text, no_text, other_text);
					break;
				}
				case WindowType.GO_FACILITY_WINDOW: {
						// True opens the detail screen and false the go-to-facility confirmation;
						// the four table strings fill title, message, yes label and no label in
						// that order.
						CreateYesNoWindow3((bool result) => {
							// キャンセル
							if (result) { CreateWindow(WindowType.FACILITY_DETAIL); }
							// 拠点へ行く
							else { CreateWindow(WindowType.GO_FACILITY); }
						},
						StringTable.GetStringTable(4709), StringTable.GetStringTable(4710), StringTable.GetStringTable(4711), StringTable.GetStringTable(4712)
					);
					break;
				}
				case WindowType.FACILITY_DETAIL: {
						var window = CommonApiBase.CreateUi(this.gameObject, GameConstants.UI_ROOT_PATH, FacilityDetailWindow.kResourcePath).GetComponent<FacilityDetailWindow>();
						window.SetWindowFactory(this);
						window.rental_manager = m_client.rental_manager;

						m_client.guild_data_manager.GetGuildInfo((GuildInfo info) => {
							if (window == null) { return; }
							window.SetGP(info.gp);
						});

						// Filled synchronously from the current selection; only the GP label waits
						// on GetGuildInfo.
						window.SetFacilityInfo(m_client.select_facility_manager.select_facility);
						break;
					}
				case WindowType.YES_NO_RENTAL: {
						// Without authority the user gets a notice and is sent back to the
						// go-to-facility confirmation. With it, the flow moves straight on to
						// RENTAL_START with no extra window.
						if (!m_client.authority_manager.authority) {
							// 権限なし
							CreateOKWindow2(() => {
								CreateWindow(WindowType.GO_FACILITY);
							}, StringTable.GetStringTable(4825), StringTable.GetStringTable(4973));
						} else {
							// 権限あり
							CreateWindow(WindowType.RENTAL_START);
						}
						break;
					}
				case WindowType.RENTAL_START: {
						// The flag is written on the shared rental manager before Rental is
						// called. SETUP_START_START makes the same call with true, and the two
						// paths differ only in this flag and in the result screens that follow.
						m_client.rental_manager.is_new_rental = false;
						m_client.rental_manager.Rental((ServerApiResult result) => {
							// Only CONFIRM_BEFORE_ASSIGNMENT counts as success, as in the other
							// ServerApiResult checks in this method; every other value leads to
							// the NG screen.
							if (result == ServerApiResult.CONFIRM_BEFORE_ASSIGNMENT) {
								CreateWindow(WindowType.RENTAL_START_RESULT);
							} else {
								CreateWindow(WindowType.RENTAL_START_RESULT_NG);
							}
						});
						break;
					}
				// Success and failure both return to GO_FACILITY after the OK press and differ
				// only in title and message.
				case WindowType.RENTAL_START_RESULT: {
						CreateOKWindow2(() => {
							CreateWindow(WindowType.GO_FACILITY);
						}, StringTable.GetStringTable(4717), StringTable.GetStringTable(4718));
						break;
					}
				case WindowType.RENTAL_START_RESULT_NG: {
						CreateOKWindow2(() => {
							CreateWindow(WindowType.GO_FACILITY);
						}, StringTable.GetStringTable(4821), StringTable.GetStringTable(4822));
						break;
					}
				case WindowType.RENTAL: {
						var window = CommonApiBase.CreateUi(this.gameObject, GameConstants.UI_ROOT_PATH, RentalWindow.kResourcePath).GetComponent<RentalWindow>();
						window.SetWindowFactory(this);
						window.SetRentalManager(m_client.rental_manager);

						CommonUtilBase.CreateConnectDialog();
						
						m_client.guild_data_manager.GetGuildInfo((GuildInfo info) => {
							if (window == null) { return; }
							window.SetGP(info.gp);
						});
						
						// Bars are built from whatever array GetCanRentalFacility returns; the GP
						// request above runs independently of it.
						m_client.can_rental_facility_manager.GetCanRentalFacility((Facility[] faciliities) => {
							if (window == null) { return; }
							window.CreateBar(faciliities);
						});
						break;
					}
				case WindowType.YES_NO_SETUP: {
						// Same authority gate and notice texts as YES_NO_RENTAL. Here the
						// no-authority path returns to FACILITY and the allowed path goes on to
						// SETUP_START.
						if (!m_client.authority_manager.authority) {
							// 権限なし
							CreateOKWindow2(() => {
								CreateWindow(WindowType.FACILITY);
							}, StringTable.GetStringTable(4825), StringTable.GetStringTable(4973));
						} else {
							// 権限あり
							CreateWindow(WindowType.SETUP_START);
						}
						break;
					}
				case WindowType.SETUP_START: {
						GuildRoomFacilityElement facility_element;
						string message;
						
						// The facility named is whatever id the rental manager currently holds. If
						// Find returns null, the message stays empty, but the dialog still opens
						// and still lets the user proceed.
						var result_id = m_client.rental_manager.id;
						facility_element = GlobalResources.instance.guildRoomFacilityData.Find(result_id);
						message = string.Empty;
						if (facility_element != null) {
							message = string.Format(StringTable.GetStringTable(4832), facility_element.name);							
						}

						// Yes goes on to SETUP_START_START and no returns to the rental list;
						// entry 2 labels the no button here, as in the other confirmations.
						CreateYesNoWindow((bool result) => {
							if (result) { // 変更する
								CreateWindow(WindowType.SETUP_START_START);
							} else {
								CreateWindow(WindowType.RENTAL);
							}
						}, StringTable.GetStringTable(4831), message,
						StringTable.GetStringTable(4716), StringTable.GetStringTable(2));
						break;
					}
				case WindowType.SETUP_START_START: {
						m_client.rental_manager.is_new_rental = true;
						m_client.rental_manager.Rental((ServerApiResult rental_result) => {
							// Starts at the failure screen and switches only on success, so any
							// unexpected result shows the NG message.
							var window_type = WindowType.SETUP_START_RESULT_NG;
							if (rental_result == ServerApiResult.CONFIRM_BEFORE_ASSIGNMENT) {
								window_type = WindowType.SETUP_START_RESULT;
							}
							CreateWindow(window_type);
						});
					break;
					}
				case WindowType.SETUP_START_RESULT: {
						GuildRoomFacilityElement facility_element;
						string message;

						// rental_manager.id is read again after the request finishes, so the
						// message names whichever facility id the manager holds once Rental has
						// reported back.
						var result_id = m_client.rental_manager.id;
						facility_element = GlobalResources.instance.guildRoomFacilityData.Find(result_id);
						message = string.Empty;
						if (facility_element != null) {
							message = string.Format(StringTable.GetStringTable(4824), facility_element.name);
						}
						CreateOKWindow2(() => {
							CreateWindow(WindowType.FACILITY);
						}, StringTable.GetStringTable(4823), message);
						break;
					}
				case WindowType.SETUP_START_RESULT_NG: {
						GuildRoomFacilityElement facility_element;
						string message;
						
						// Uses the same lookup and empty-message fallback as the success screen;
						// both screens return to FACILITY.
						var result_id = m_client.rental_manager.id;
						facility_element = GlobalResources.instance.guildRoomFacilityData.Find(result_id);
						message = string.Empty;
						if (facility_element != null) {
							message = string.Format(StringTable.GetStringTable(4826), facility_element.name);
						}

						CreateOKWindow2(() => {
							CreateWindow(WindowType.FACILITY);
						}, StringTable.GetStringTable(4825), message);
						break;
					}
				case WindowType.YES_NO_FRAME_EXTENSION: {
						// Labels 2 and 4 start with 0 inserted into format 818 as placeholders;
						// the guild-info callback below replaces them with the required and the
						// current GP.
						var window = CommonApiBase.CreateUi(this.gameObject, GameConstants.UI_ROOT_PATH, kFrameExtension).GetComponent<YesNoWindowWithMultiMessage>();
						window.title_label_text = StringTable.GetStringTable(4722);
						window.SetMessageLabelText(0, StringTable.GetStringTable(4720));
						window.SetMessageLabelText(1, StringTable.GetStringTable(816));
						window.SetMessageLabelText(2, string.Format(StringTable.GetStringTable(818), 0));
						window.SetMessageLabelText(3, StringTable.GetStringTable(817));
						window.SetMessageLabelText(4, string.Format(StringTable.GetStringTable(818), 0));
						window.SetMessageLabelText(5, StringTable.GetStringTable(4721));
						window.yes_button_label_text = StringTable.GetStringTable(4722);
						window.no_button_label_text = StringTable.GetStringTable(2);
						// Yes sends the extension request and picks the result or cancel-result
						// screen from its ServerApiResult; no returns to FACILITY without any
						// request.
						window.call_back = (bool result) => {
							if (result) {
								m_client.compartment_extension_manager.FrameExtension((ServerApiResult extension_result) => {
									var window_type = WindowType.FRAME_EXTENSION_CANCEL_RESULT;
									if (extension_result == ServerApiResult.CONFIRM_BEFORE_ASSIGNMENT) {
										window_type = WindowType.FRAME_EXTENSION_RESULT;
									}
									CreateWindow(window_type);
								});
							} else {
								CreateWindow(WindowType.FACILITY);
							}
						};

						// need_gp is read from the manager when the reply arrives, not when the
						// window opens.
						m_client.guild_data_manager.GetGuildInfo(delegate(GuildInfo guild_info) {
							if (window == null) { return; }
							int need_gp = m_client.compartment_extension_manager.GetNeedGP();
							window.SetMessageLabelText(2, string.Format(StringTable.GetStringTable(818), need_gp));
							window.SetMessageLabelText(4, string.Format(StringTable.GetStringTable(818), guild_info.gp));
							// Strictly greater blocks the purchase. Example: need 500 with 300 GP
							// gives 500 > 300, so label 2 turns red and yes is disabled; need 300
							// with 300 GP is not greater, so yes stays enabled.
							if (need_gp > guild_info.gp) {
								window.SetTextColor(2, UnityEngine.Color.red);
								window.SetYesButtonEnabled(false);
							}
						});
						break;
					}
				case WindowType.FRAME_EXTENSION_RESULT: {
						CreateOKWindow2(() => {
							CreateWindow(WindowType.FACILITY);
						}, StringTable.GetStringTable(4827), StringTable.GetStringTable(4828));
						break;
					}
				case WindowType.FRAME_EXTENSION_CANCEL_RESULT: {
						CreateOKWindow2(() => {
							CreateWindow(WindowType.FACILITY);
						}, StringTable.GetStringTable(4829), StringTable.GetStringTable(4830));
						break;
					}
				case WindowType.HOUSING: {
						// Level and capacities come from UpdateHousingStatus, and material amounts
						// from UpdateMaterialInfo. Each callback reads the manager's fields after
						// its refresh has reported back.
						var window = CommonApiBase.CreateUi(this.gameObject, GameConstants.UI_ROOT_PATH, HousingWindow.kResourcePath).GetComponent<HousingWindow>();
						window.SetWindowFactory(this);
						window.SetHelpBookElement();

						m_client.status_manager.UpdateHousingStatus(() => {
							if (window == null) { return; }
							window.SetHousinglevel(m_client.status_manager.status.level);
							window.SetStoneMax(m_client.status_manager.status.stone_max);
							window.SetWoodMax(m_client.status_manager.status.wood_max);
						});

						m_client.material_item_manager.UpdateMaterialInfo(() => {
							if (window == null) { return; }
							window.SetMaterialAmount(m_client.material_item_manager.material_info.stone_amount, m_client.material_item_manager.material_info.wood_amount);
						});
						break;
					}
				case WindowType.FURNITURE_LIST_FILTER_SORT: {
						// The same filter/sort prefab also serves FURNITURE_CREATE_FILTER_SORT,
						// with different title and back texts; here HOUSING is passed as the back
						// window, there FURNITURE.
						var window = CommonApiBase.CreateUi(this.gameObject, GameConstants.UI_ROOT_PATH, FilterSortFurnitureListWindow.kResourcePath).GetComponent<FilterSortFurnitureListWindow>();
						window.SetWindowFactory(this);
						window.left_title_label_text = StringTable.GetStringTable(4726);
						window.back_button_label_text = StringTable.GetStringTable(0);
						window.SetBackWindow(WindowType.HOUSING);

						m_client.all_furniture_manager.UpdateFurniture(() => {
							if (window == null) { return; }
							window.SetFurnitures(m_client.all_furniture_manager.furnitures);
						});
						break;
					}
				case WindowType.FURNITURE: {
						var window = CommonApiBase.CreateUi(this.gameObject, GameConstants.UI_ROOT_PATH, FurnitureCreateWindow.kResourcePath).GetComponent<FurnitureCreateWindow>();
						window.SetWindowFactory(this);
						window.situation_manager = m_client.production_situation_manager;
						window.select_frame_manager = m_client.select_situation_manager;
						// The bool is copied as it stands now, so a later change on
						// authority_manager does not reach this window.
						window.authority = m_client.authority_manager.authority;

						m_client.status_manager.UpdateHousingStatus(() => {
							if (window == null) { return; }
							window.SetHousingLevel(m_client.status_manager.status.level);
							window.SetStoneMax(m_client.status_manager.status.stone_max);
							window.SetWoodMax(m_client.status_manager.status.wood_max);
						});

						m_client.all_furniture_manager.UpdateFurniture(() => {
							if (window == null) { return; }
							// The held count is the length of the full furniture list, paired with
							// the garage capacity: the same two values TAKE compares.
							window.SetHeldFurniture(m_client.all_furniture_manager.furnitures.Length, m_client.garage_furniture_manager.garage_max);
						});

						m_client.guild_data_manager.GetGuildInfo((GuildInfo result) => {
							if (window == null) { return; }
							window.SetGP(result.gp);
						});

						m_client.material_item_manager.UpdateMaterialInfo(() => {
							if (window == null) { return; }
							window.SetMaterialAmount(m_client.material_item_manager.material_info.stone_amount, m_client.material_item_manager.material_info.wood_amount);
						});

						break;
					}
				case WindowType.FURNITURE_CREATE_FILTER_SORT: {
						var window = CommonApiBase.CreateUi(this.gameObject, GameConstants.UI_ROOT_PATH, FilterSortFurnitureListWindow.kResourcePath).GetComponent<FilterSortFurnitureListWindow>();
						window.SetWindowFactory(this);
						window.left_title_label_text = StringTable.GetStringTable(4737);
						window.back_button_label_text = StringTable.GetStringTable(1);
						window.SetBackWindow(WindowType.FURNITURE);

						m_client.all_furniture_manager.UpdateFurniture(() => {
							if (window == null) { return; }
							window.SetFurnitures(m_client.all_furniture_manager.furnitures);
						});
						break;
					}
				case WindowType.LOCK_START: {
						// Authority is checked before any request, so without it no lock is
						// attempted.
						if (m_client.authority_manager.authority) {
							// A false lock_result skips the material selection and shows a notice
							// that leads back to FURNITURE.
							m_client.slot_lock_manager.LockStart((bool lock_result) => {
								if (lock_result) {
									// ロック中の家具作成登録へ
									var window = CommonApiBase.CreateUi(this.gameObject, GameConstants.UI_ROOT_PATH, LockReleaseMaterialSelectWindow.kResourcePath).GetComponent<LockReleaseMaterialSelectWindow>();
									window.SetWindowFactory(this);
									window.SetSlotLockManager(m_client.slot_lock_manager);
									window.create_manager = m_client.furniture_create_manager;

									// Status values and material info are read as the managers
									// currently hold them, with no refresh request, whereas held
									// furniture, GP and categories are fetched again below.
									window.SetHousingLevel(m_client.status_manager.status.level);
									window.SetStoneMax(m_client.status_manager.status.stone_max);
									window.SetWoodMax(m_client.status_manager.status.wood_max);
									
									m_client.all_furniture_manager.UpdateFurniture(() => {
										if (window == null) { return; }
										window.SetHeldFurniture(m_client.all_furniture_manager.furnitures.Length, m_client.garage_furniture_manager.garage_max);
									});

									m_client.guild_data_manager.GetGuildInfo((GuildInfo info) => {
										if (window == null) { return; }
										window.SetGP(info.gp);
									});

									window.SetMaterialInfo(m_client.material_item_manager.material_info);

									m_client.create_category_manager.UpdateCategories(() => {
										if (window == null) { return; }
										window.SetCategories(m_client.create_category_manager.categories);
									});

								} else {
									// 作成登録へ
									CreateOKWindow(() => {
										CreateWindow(WindowType.FURNITURE);
									}, StringTable.GetStringTable(4739), StringTable.GetStringTable(4758));
								}
							});
						} else {
							// 権限なし
							CreateOKWindow(() => {
								CreateWindow(WindowType.FURNITURE);
							}, StringTable.GetStringTable(4739), StringTable.GetStringTable(4757));
						}
						break;
					}
				case WindowType.LOCK_CREATE_CONFIRMATION: {
						var window = CommonApiBase.CreateUi(this.gameObject, GameConstants.UI_ROOT_PATH, kCreateConfirmation).GetComponent<YesNoWindowWithMultiMessage>();
						window.title_label_text = StringTable.GetStringTable(4751);
						window.SetMessageLabelText(0, StringTable.GetStringTable(4752));
						// Labels 1, 3, 4 and 5 are set only when the category id resolves, while
						// label 2 with the GP cost is always set. With an unknown category, this
						// code fills only labels 0 and 2.
						var furniture_category = GlobalResources.instance.guildRoomHouseCategoryData.Find(m_client.furniture_create_manager.furniture_category);
						if (furniture_category != null) {
							window.SetMessageLabelText(1, StringTable.GetStringTable(4745) + furniture_category.name);
							window.SetMessageLabelText(3, StringTable.GetStringTable(4747) + furniture_category.material_stone);
							window.SetMessageLabelText(4, StringTable.GetStringTable(4748) + furniture_category.material_wood);
							// The cost-item line shows the item's jpName through format 4942, or
							// string.Empty when the id is not in itemData.
							ItemElement el = GlobalResources.instance.itemData.find(m_client.furniture_create_manager.cost_key_id);
							if (el != null) {
								window.SetMessageLabelText(5, string.Format(StringTable.GetStringTable(4942), el.jpName));
							} else {
								window.SetMessageLabelText(5, string.Empty);
							}
						}
						window.SetMessageLabelText(2, string.Format(StringTable.GetStringTable(4753), m_client.furniture_create_manager.cost_gp));
						window.yes_button_label_text = StringTable.GetStringTable(4750);
						window.no_button_label_text = StringTable.GetStringTable(2);
						window.call_back = (bool result) => {
							if (result) {
								m_client.furniture_create_manager.CreateStart((ServerApiResult create_result, TimeSpan rest_time) => {

									// The slot lock is released after every creation attempt,
									// successful or not, with an empty completion callback, so the
									// next screen opens without waiting for the release.
									m_client.slot_lock_manager.LockRelease(() => {
									});

									if (create_result == ServerApiResult.CONFIRM_BEFORE_ASSIGNMENT) {
										// AddComponent attaches a new FurnitureCreateStartWindow
										// to the created object, and its callback and remaining
										// time are then set on that component.
										FurnitureCreateStartWindow create_complete_window = CommonApiBase.CreateUi(this.gameObject, GameConstants.UI_ROOT_PATH, kCreateStart).AddComponent<FurnitureCreateStartWindow>();
										create_complete_window.call_back = () => {
											CreateWindow(WindowType.FURNITURE);
										};
										create_complete_window.SetRestTime(rest_time);

									} else {
										// Every non-success result is shown as the
										// material-shortage notice, which leads back to HOUSING.
										CreateWindow(WindowType.CAREATE_GO_LAYOUT_MAP_MATERIAL_SHORTAGE);
									}
								});
							} else {
								// 解除してリストへ
								m_client.slot_lock_manager.LockRelease(() => {
									// On this path the next screen waits for the release to
									// finish, then reopens LOCK_START, which requests a new lock.
									CreateWindow(WindowType.LOCK_START);
								});
							}
						};
						break;
					}
				case WindowType.CAREATE_GO_LAYOUT_MAP_MATERIAL_SHORTAGE: {
						CreateOKWindow2(() => {
							CreateWindow(WindowType.HOUSING);
						}, StringTable.GetStringTable(4879), StringTable.GetStringTable(4880));
						break;
					}
				case WindowType.REST_TIME: {
					// Nop.
						break;
					}
				case WindowType.SHORTENING: {
						var window = CommonApiBase.CreateUi(this.gameObject, GameConstants.UI_ROOT_PATH, GuildRoomField.ShorteningItemWindow.kResourcePath).GetComponent<GuildRoomField.ShorteningItemWindow>();
						window.bar_name_text = StringTable.GetStringTable(4957);
						// finish_time is copied from the current production situation when the
						// window opens.
						window.finish_time = m_client.select_situation_manager.situation.finish_time;

						m_client.shortening_item_manager.Update(() => {
							if (window == null) { return; }

							// The fetched item's id, uids and per-location amounts are copied onto
							// shorten_manager, where the SHORTENING_BUY and SHORTENING_START steps
							// later read them.
							var shortening_item = m_client.shortening_item_manager.item;
							m_client.shorten_manager.select_shortening_item = shortening_item.item_id;
							m_client.shorten_manager.use_item_uid_bag = shortening_item.uid_bag;
							m_client.shorten_manager.use_item_uid_garage = shortening_item.uid_garage;
							m_client.shorten_manager.amount_bag = shortening_item.amount_bag;
							m_client.shorten_manager.amount_garage = shortening_item.amount_garage;

							window.SetShorteningItem(shortening_item.item_id);
							window.SetPossessionAmount(shortening_item.amount);
							// The callback is assigned only after the item data has arrived, so
							// the choice handling runs against a filled shorten_manager.
							window.callback = (bool result) => {
								if (result) {
									m_client.shorten_manager.use_amount = window.use_amount;

									// use_amount is stored before the branch, so both paths see
									// it. Example: owning 3 and choosing 5 gives 3 < 5 and opens
									// the purchase screen; owning 5 and choosing 5 starts
									// shortening directly.
									if (shortening_item.amount < window.use_amount) {
										CreateWindow(WindowType.SHORTENING_BUY);
									} else {
										CreateWindow(WindowType.SHORTENING_START);
									}
								} else {
									CreateWindow(WindowType.FURNITURE);
								}
							};
						});
						break;
					}
				case WindowType.SHORTENING_BUY: {
						// Declared as null first so the lambda can capture the variable; the
						// lambda reads window's product fields when it runs, so it relies on
						// Create having returned by then.
						GuildRoomField.ACShopDirectPurchaseWindow window = null;
						window = GuildRoomField.ACShopDirectPurchaseWindow.Create(
							(result) => {
								if (result == GameConstants.WindowResult.YES) {
									// 購入結果のウィンドウを表示
									CreateShorteningItemBuyResultWindow(window.product_name, window.product_stack, window.product_buy_amount, m_client.shorten_manager.select_shortening_item, m_client.shorten_manager.shortage_amount );
								} else {
									CreateWindow(WindowType.SHORTENING);
								}
							},
							IndividualWebItemBuyDialog.ProductSituationCodeType.furniture_create,
							m_client.shorten_manager.select_shortening_item,
							m_client.shorten_manager.shortage_amount
							);
						window.transform.parent = this.transform;
						break;
					}
				case WindowType.SHORTENING_START: {
						// Success returns directly to FURNITURE with no message.
						// SHORTENING_NOT_ENOUGH gets its own notice, and every other result gets
						// the NG2 notice.
						m_client.shorten_manager.Shorten((ServerApiResult result) => {
							int window_type = WindowType.SHORTENING_START_RESULT_NG2;
							if (result == ServerApiResult.CONFIRM_BEFORE_ASSIGNMENT) {
								window_type = WindowType.FURNITURE;
							} else if (result == ServerApiResult.SHORTENING_NOT_ENOUGH) {
								window_type = WindowType.SHORTENING_START_RESULT_NG;
							}
							CreateWindow(window_type);
						});
						break;
					}
				case WindowType.SHORTENING_START_RESULT_NG: {
						CreateOKWindow2(() => {
							CreateWindow(WindowType.FURNITURE);
						}, StringTable.GetStringTable(4945), StringTable.GetStringTable(4947));
						break;
					}
				case WindowType.SHORTENING_START_RESULT_NG2: {
						CreateOKWindow(() => {
							CreateWindow(WindowType.FURNITURE);
						}, StringTable.GetStringTable(4945), StringTable.GetStringTable(4946));
						break;
					}
				case WindowType.TAKE: {
						// Taking proceeds only while capacity exceeds the held count. Example:
						// garage_max 20 with 19 items passes; with 20 items, 20 > 20 is false, so
						// the OK notice opens and leads back to FURNITURE.
						if (m_client.garage_furniture_manager.garage_max > m_client.all_furniture_manager.furnitures.Length) {
							var window = CommonApiBase.CreateUi(this.gameObject, GameConstants.UI_ROOT_PATH, CreateCompliteWindow.kResourcePath).GetComponent<CreateCompliteWindow>();
							window.SetWindowFactory(this);

							m_client.furniture_take_manager.Take(() => {
								if (window == null) { return; }
								// The furniture shown comes from the recipe of the current
								// production situation; if that recipe is not found, SetFurniture
								// is never called.
								var element = GlobalResources.instance.guildRoomHouseRecipeData.Find(m_client.select_situation_manager.situation.recipe_id);
								if (element != null) {
									window.SetFurniture(element.create_furniture_id);
								}
							});
						} else {
							CreateOKWindow(() => {
								CreateWindow(WindowType.FURNITURE);
							}, StringTable.GetStringTable(4951), StringTable.GetStringTable(4952));
						}
						break;
					}
				case WindowType.YES_NO_FRAME_EXTENSION_CREATE: {
						// Same layout and GP check as YES_NO_FRAME_EXTENSION, but it calls
						// create_extension_manager, declining returns to FURNITURE, and both
						// result screens return to HOUSING.
						var window = CommonApiBase.CreateUi(this.gameObject, GameConstants.UI_ROOT_PATH, kFrameExtension).GetComponent<YesNoWindowWithMultiMessage>();
						window.title_label_text = StringTable.GetStringTable(4742);
						window.SetMessageLabelText(0, StringTable.GetStringTable(4769));
						window.SetMessageLabelText(1, StringTable.GetStringTable(816));
						window.SetMessageLabelText(2, string.Format(StringTable.GetStringTable(818), 0));
						window.SetMessageLabelText(3, StringTable.GetStringTable(817));
						window.SetMessageLabelText(4, string.Format(StringTable.GetStringTable(818), 0));
						window.SetMessageLabelText(5, StringTable.GetStringTable(4770));
						window.yes_button_label_text = StringTable.GetStringTable(4771);
						window.no_button_label_text = StringTable.GetStringTable(2);
						window.call_back = (bool result) => {
							if (result) {
								m_client.create_extension_manager.FrameExtension((ServerApiResult extension_result) => {
									var window_type = WindowType.FURNITURE_CREATE_EXTENSION_CNACEL_RESULT;
									if (extension_result == ServerApiResult.CONFIRM_BEFORE_ASSIGNMENT) {
										window_type = WindowType.FURNITURE_CREATE_EXTENSION_RESULT;
									}
									CreateWindow(window_type);
								});
							} else {
								// 資材窓閉じてメニューに戻る
								CreateWindow(WindowType.FURNITURE);
							}
						};

						m_client.guild_data_manager.GetGuildInfo(delegate(GuildInfo guild_info) {
							if (window == null) { return; }
							int need_gp = m_client.create_extension_manager.GetNeedGP();
							window.SetMessageLabelText(2, string.Format(StringTable.GetStringTable(818), need_gp));
							window.SetMessageLabelText(4, string.Format(StringTable.GetStringTable(818), guild_info.gp));
							if (need_gp > guild_info.gp) {
								window.SetTextColor(2, UnityEngine.Color.red);
								window.SetYesButtonEnabled(false);
							}
						});
						break;
					}
				case WindowType.FURNITURE_CREATE_EXTENSION_RESULT: {
						CreateOKWindow2(() => {
							CreateWindow(WindowType.HOUSING);
						}, StringTable.GetStringTable(4873), StringTable.GetStringTable(4874));
						break;
					}
				case WindowType.FURNITURE_CREATE_EXTENSION_CNACEL_RESULT: {
						CreateOKWindow2(() => {
							CreateWindow(WindowType.HOUSING);
						}, StringTable.GetStringTable(4875), StringTable.GetStringTable(4876));
						break;
					}
				case WindowType.FURNITURE_SALE_LIST_FILTER_SORT: {
						// Only users with authority reach the sale list, which is filled from the
						// garage manager's furniture rather than the full list used by the
						// furniture screens.
						if (m_client.authority_manager.authority) {
							var window = CommonApiBase.CreateUi(this.gameObject, GameConstants.UI_ROOT_PATH, FilterSortFurnitureSaleWindow.kResourcePath).GetComponent<FilterSortFurnitureSaleWindow>();
							window.SetWindowFactory(this);
							window.sale_manager = m_client.furniture_sale_manager;

							m_client.guild_data_manager.GetGuildInfo((GuildInfo result) => {
								if (window == null) { return; }
								window.SetGP(result.gp);
							});
							m_client.garage_furniture_manager.UpdateFurniture(() => {
								if (window == null) { return; }
								window.SetFurnitures(m_client.garage_furniture_manager.furnitures);
							});
						} else {
							// 権限なし
							CreateOKWindow(() => {
								CreateWindow(WindowType.HOUSING);
							}, StringTable.GetStringTable(4783), StringTable.GetStringTable(4784));
						}
						break;
					}
				case WindowType.SELECT_LAYOUT_GARAGE: {
						// NOP
						break;
					}
				case WindowType.FURNITURE_SALE_CONFIRMATION: {
						var window = CommonApiBase.CreateUi(this.gameObject, GameConstants.UI_ROOT_PATH, FurnitureSaleConfirmationWindow.kResourcePath).GetComponent<FurnitureSaleConfirmationWindow>();
						// The list to confirm is whatever furniture_sale_manager holds when this
						// screen opens.
						window.SetFurnitures(m_client.furniture_sale_manager.furnitures);
						window.call_back = (bool result) => {
							if (result) {
								m_client.furniture_sale_manager.Sell((ServerApiResult sell_result) => {
									var window_type = WindowType.FURNITURE_SALE_CONFIRMATION_RESULT_NG;
									if (sell_result == ServerApiResult.CONFIRM_BEFORE_ASSIGNMENT) {
										window_type = WindowType.FURNITURE_SALE_CONFIRMATION_RESULT;
									}
									CreateWindow(window_type);
								});
							} else {
								// Declining goes back to the sale list case, which checks
								// authority again and fetches GP and furniture anew.
								CreateWindow(WindowType.FURNITURE_SALE_LIST_FILTER_SORT);
							}
						};
						break;
					}
				case WindowType.FURNITURE_SALE_CONFIRMATION_RESULT: {
						CreateOKWindow2(() => {
							CreateWindow(WindowType.HOUSING);
						}, StringTable.GetStringTable(4781), StringTable.GetStringTable(4782));
						break;
					}
				case WindowType.FURNITURE_SALE_CONFIRMATION_RESULT_NG: {
						CreateOKWindow2(() => {
							CreateWindow(WindowType.HOUSING);
						}, StringTable.GetStringTable(4877), StringTable.GetStringTable(4878));
						break;
					}
				case WindowType.YES_NO_LAYOUT_MAP: {
						if (m_client.authority_manager.authority) {
							// 権限あり
							CreateYesNoWindow2((bool result) => {
								if (result) { // 変更する
									// A successful result opens no window from this method; only a
									// non-success result shows the NG notice.
									m_client.go_layout_map_manager.GoLayoutMap((ServerApiResult go_layout_map_result) => {
										if (go_layout_map_result != ServerApiResult.CONFIRM_BEFORE_ASSIGNMENT) {
											CreateWindow(WindowType.YES_NO_LAYOUT_MAP_RESULT_NG);
										}

									});
								} else {
									CreateWindow(WindowType.HOUSING);
								}
							}, StringTable.GetStringTable(4702), StringTable.GetStringTable(4786),
								StringTable.GetStringTable(4787), StringTable.GetStringTable(12), StringTable.GetStringTable(13));
						} else {
							// 権限なし
							CreateOKWindow(() => {
								CreateWindow(WindowType.HOUSING);
							}, StringTable.GetStringTable(4702), StringTable.GetStringTable(4788));
						}
						break;
					}
				case WindowType.YES_NO_LAYOUT_MAP_RESULT_NG: {
						CreateOKWindow(() => {
							CreateWindow(WindowType.HOUSING);
						}, StringTable.GetStringTable(4702), StringTable.GetStringTable(4943));
						break;
					}
			}
		}

		/// <summary>
		/// Shows the outcome of a shortening-item purchase; its callback always continues to
		/// SHORTENING_START. The owned total is stack times amount, so a pack of 10 bought twice
		/// gives 20. That total is shown against use_amount, which the buy path fills from
		/// shorten_manager.shortage_amount.
		/// </summary>
		protected GuildRoomField.ShorteningItemBuyResultWindow CreateShorteningItemBuyResultWindow(string name, int stack, int amount, int item_id, int use_amount) {
			var window = CommonApiBase.CreateUi(this.gameObject, GameConstants.UI_ROOT_PATH, GuildRoomField.ShorteningItemBuyResultWindow.kResourcePath).GetComponent<GuildRoomField.ShorteningItemBuyResultWindow>();

			window.SetCommodity(name, stack, amount, item_id);
			window.SetAmount(stack * amount, use_amount);
			window.callback = (()=> {
				CreateWindow(WindowType.SHORTENING_START);
			});
			return window;
		}

		/// <summary>
		/// Builds the OK dialog from the first prefab, puts the message in label 0 and stores dst
		/// as the press callback. It returns the window, though no caller here uses the return
		/// value.
		/// </summary>
		private OKWindowWithMultiMessage CreateOKWindow(System.Action dst, string title_text, string message_text) {
			var window = CommonApiBase.CreateUi(this.gameObject, GameConstants.UI_ROOT_PATH, kOKWindow).GetComponent<OKWindowWithMultiMessage>();
			window.title_label_text = title_text;
			window.SetMessageLabelText(0, message_text);
			window.call_back = dst;

			return window;
		}

		/// <summary>
		/// Same steps as CreateOKWindow except for the prefab path; each case picks one of the two.
		/// </summary>
		private OKWindowWithMultiMessage CreateOKWindow2(System.Action dst, string title_text, string message_text) {
			var window = CommonApiBase.CreateUi(this.gameObject, GameConstants.UI_ROOT_PATH, kOKWindow2).GetComponent<OKWindowWithMultiMessage>();
			window.title_label_text = title_text;
			window.SetMessageLabelText(0, message_text);
			window.call_back = dst;

			return window;
		}

		/// <summary>
		/// Single-message yes/no dialog; dst receives the bool choice when a button is pressed.
		/// </summary>
		private YesNoWindowWithMultiMessage CreateYesNoWindow(System.Action<bool> dst, string title_text, string message_text, string yes_text, string no_text) {
			var window = CommonApiBase.CreateUi(this.gameObject, GameConstants.UI_ROOT_PATH, kYesNoWindow).GetComponent<YesNoWindowWithMultiMessage>();
			window.title_label_text = title_text;
			window.SetMessageLabelText(0, message_text);
			window.yes_button_label_text = yes_text;
			window.no_button_label_text = no_text;
			window.call_back = dst;

			return window;
		}

		/// <summary>
		/// Two-message variant: main text goes in label 0 and sub text in label 1, with button
		/// labels and callback set as in CreateYesNoWindow.
		/// </summary>
		private YesNoWindowWithMultiMessage CreateYesNoWindow2(System.Action<bool> dst, string title_text, string main_message_text, string sub_message_text, string yes_text, string no_text) {
			var window = CommonApiBase.CreateUi(this.gameObject, GameConstants.UI_ROOT_PATH, kYesNoWindow2).GetComponent<YesNoWindowWithMultiMessage>();
			window.title_label_text = title_text;
			window.SetMessageLabelText(0, main_message_text);
			window.SetMessageLabelText(1, sub_message_text);
			window.yes_button_label_text = yes_text;
			window.no_button_label_text = no_text;
			window.call_back = dst;

			return window;
		}

		/// <summary>
		/// Same steps as CreateYesNoWindow but with the third yes/no prefab.
		/// </summary>
		private YesNoWindowWithMultiMessage CreateYesNoWindow3(System.Action<bool> dst, string title_text, string message_text, string yes_text, string no_text) {
			var window = CommonApiBase.CreateUi(this.gameObject, GameConstants.UI_ROOT_PATH, kYesNoWindow3).GetComponent<YesNoWindowWithMultiMessage>();
			window.title_label_text = title_text;
			window.SetMessageLabelText(0, message_text);
			window.yes_button_label_text = yes_text;
			window.no_button_label_text = no_text;
			window.call_back = dst;

			return window;
		}
	}
}
