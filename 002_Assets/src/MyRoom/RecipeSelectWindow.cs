/*
 * Lets the player pick a furniture recipe from a list, see its materials, build time, cost and
 * current money, and then create it, deliver materials, or view a status preview. Dependencies are
 * injected through setters. ClickRecipeBar uses both the create manager and the preview factory,
 * so these must be set before recipes load. SetRecipes and SetPossessionG start asynchronous loads
 * whose callbacks refill the list or the money value and then recompute the current selection.
 * ClickRecipeBar is the central step: it records the selection, fills the right-hand labels, and
 * enables the create and deliver buttons from material state and money. Creation goes through a
 * confirmation dialog and m_create_manager.CreateStart. Follow-up dialogs then either refresh the
 * panel with UpdateStatus or leave it for the paid shop.
 */
using UnityEngine;
using System.Collections.Generic;

namespace MyRoom {
	public class RecipeSelectWindow : UiPanelControl {
		[SerializeField]
		UILabel m_left_title_label = null;
		[SerializeField]
		UITextButton m_close_button = null;
		[SerializeField]
		UILabel m_right_title_label = null;
		[SerializeField]
		UILabel m_need_count_label = null;
		[SerializeField]
		UILabel m_deliver_count_label = null;
		[SerializeField]
		UILabel m_only_money_label = null;
		[SerializeField]
		UILabel m_time_name_label = null;
		[SerializeField]
		UILabel m_time_value_label = null;
		[SerializeField]
		UILabel m_cost_name_label = null;
		[SerializeField]
		UILabel m_cost_value_label = null;
		[SerializeField]
		UILabel m_possession_g_name_label = null;
		[SerializeField]
		UILabel m_possession_g_value_label = null;

		[SerializeField]
		UITextButton m_detail_button = null;
		[SerializeField]
		UITextButton m_create_button = null;
		[SerializeField]
		UITextButton m_deliver_button = null;

		[SerializeField]
		BarListManager m_recipe_list = null;
		[SerializeField]
		BarListManager m_material_list = null;
		[SerializeField]
		BoxCollider m_material_list_collider = null;
		[SerializeField]
		StatusPreviewUI m_status_preview = null;
		[SerializeField]
		UITextButton m_back_button = null;

		[SerializeField]
		GameObject m_material_window = null;
		[SerializeField]
		GameObject m_status_preview_window = null;

		UIFocusableComponent m_focus;

		/// <summary>
		/// Remembered so a money reload can recompute the same selection; null means nothing is
		/// selected.
		/// </summary>
		BarBase m_select_recipe_bar;
		/// <summary>
		/// Stays 0 until SetPossessionG's callback runs, so until then any positive cost counts as
		/// unaffordable.
		/// </summary>
		int m_money;
		IFurnitureCreateManager m_create_manager;
		IRecipeListAcquisition m_recipe_list_acquisition;
		IPossessionMoneyAcquisition m_money_acquisition;
		IStatusPreviewInfoFactory m_furniture_status_preview_info_factory;

		/// <summary>
		/// Recipe id, furniture id and category are exposed through properties and change only when
		/// a selected bar resolves to a known recipe.
		/// </summary>
		int m_select_recipe_id;
		int m_select_furniture_id;
		MyRoomRecipeCategoryElement.CATEGORY m_category;

		/// <summary>
		/// Invoked when the paid shop opened from the not-enough-slot dialog closes.
		/// </summary>
		System.Action shopReturnAction;

		public static RecipeSelectWindow Create() {
			return CommonApiBase.CreateUi (GameConstants.UI_ROOT_PATH, "ui/MyRoom/RecipeSelectWindow").GetComponent<RecipeSelectWindow>();
		}

		public int select_recipe_id {
			get { return m_select_recipe_id; }
		}

		public int select_furniture_id {
			get { return m_select_furniture_id; }
		}

		public MyRoomRecipeCategoryElement.CATEGORY category {
			get { return m_category; }
		}

		protected override void Awake() {
			base.Awake();

			// The close and deliver buttons get action-less command components; their actions are
			// installed later by SetCloseButtonCommand and SetDeliverButtonCommand.
			this.m_close_button.gameObject.AddComponent<ActionCommandComponent>();
			this.m_detail_button.gameObject.AddComponent<ActionCommandComponent>().action = this.ClickDetailButton;
			this.m_create_button.gameObject.AddComponent<ActionCommandComponent>().action = this.ClickCreateButton;
			this.m_deliver_button.gameObject.AddComponent<ActionCommandComponent>();
			this.m_back_button.gameObject.AddComponent<ActionCommandComponent>().action = this.ClickBackButton;

			this.m_recipe_list.SetBarClickAction(this.ClickRecipeBar);
			// Rebuilding focus on every list change keeps newly created bars reachable by the
			// cursor.
			this.m_recipe_list.list_chagne_event = this.UpdateFocus;

			this.m_close_button.SetPanelControl(this);
			this.m_detail_button.SetPanelControl(this);
			this.m_create_button.SetPanelControl(this);
			this.m_deliver_button.SetPanelControl(this);
			this.m_back_button.SetPanelControl(this);

			this.m_left_title_label.text = StringTable.GetStringTable(StringTable.TableData._5166_つくれるかぐJp);
			this.m_close_button.label_text = StringTable.GetStringTable(StringTable.TableData._0_close);
			this.m_right_title_label.text = StringTable.GetStringTable(StringTable.TableData._5182_いちらんJp);
			this.m_need_count_label.text = StringTable.GetStringTable(StringTable.TableData._5184_ひつようけJp);
			this.m_deliver_count_label.text = StringTable.GetStringTable(StringTable.TableData._5185_もっているJp);
			this.m_only_money_label.text = StringTable.GetStringTable(StringTable.TableData._5271_ざいりょうふようJp);
			this.m_time_name_label.text = StringTable.GetStringTable(StringTable.TableData._5187_つくれるまでJp);
			this.m_time_value_label.text = string.Empty;
			this.m_cost_name_label.text = StringTable.GetStringTable(StringTable.TableData._5189_かかるきんがくJp);
			this.m_cost_value_label.text = string.Empty;
			this.m_possession_g_name_label.text = StringTable.GetStringTable(StringTable.TableData._5171_もっているせかいコインGジープ);
			this.m_possession_g_value_label.text = string.Empty;
			this.m_detail_button.label_text = StringTable.GetStringTable(StringTable.TableData._5190_しょうさいJp);
			this.m_create_button.label_text = StringTable.GetStringTable(StringTable.TableData._5191_つくるJp);
			this.m_deliver_button.label_text = StringTable.GetStringTable(StringTable.TableData._5192_はこぶJp);
			this.m_back_button.label_text = StringTable.GetStringTable(StringTable.TableData._1_戻る);

			// Nothing is selected yet, so the action buttons start disabled.
			this.m_only_money_label.enabled = false;
			this.m_detail_button.is_enabled = false;
			this.m_create_button.is_enabled = false;
			this.m_deliver_button.is_enabled = false;
		}

		public void SetFurnitureCreateManager(IFurnitureCreateManager manager) {
			m_create_manager = manager;
		}

		public void SetFurnitureStatusPreviewInfoFactory(IStatusPreviewInfoFactory factory) {
			this.m_furniture_status_preview_info_factory = factory;
		}

		public void SetRecipes(IRecipeListAcquisition recipe_list_acquisition) {
			this.m_recipe_list_acquisition = recipe_list_acquisition;

			GameObject gameObject = base.gameObject;
			// Clearing the selection first empties the details and disables the buttons while the
			// list is loading.
			this.ClickRecipeBar(null);
			this.m_recipe_list_acquisition.UpdateStart(() => {
				if (gameObject == null) {
					return;
				}
				m_recipe_list.meta_datas = m_recipe_list_acquisition.recipes;
				// After the recipes are assigned the first bar is selected, and focus is rebuilt
				// so the new bars can be focused.
				m_recipe_list.FirstBarClick();
				this.UpdateFocus();
			});
		}

		public void SetPossessionG(IPossessionMoneyAcquisition money_acquisition) {
			m_money_acquisition = money_acquisition;

			GameObject gameObject = base.gameObject;
			this.m_money_acquisition.UpdateStart(() => {
				if (gameObject == null) {
					return;
				}
				this.m_money = this.m_money_acquisition.possession_money;
				this.m_possession_g_value_label.text = string.Format(StringTable.GetStringTable(StringTable.TableData._5169_Gプラスりょうひょうれ), this.m_money);

				// Re-running the selection with the new money updates the affordability colour and
				// the create button; with no bar selected this only clears the details.
				this.ClickRecipeBar(this.m_select_recipe_bar);
			});
		}

		public void SetCloseButtonCommand(System.Action dst) {
			this.m_close_button.GetComponent<ActionCommandComponent>().action = delegate {
				dst();
				Destroy(this.gameObject);
			};
		}

		public void SetDeliverButtonCommand(System.Action dst) {
			this.m_deliver_button.GetComponent<ActionCommandComponent>().action = delegate {
				dst();
				Destroy(this.gameObject);
			};
		}

		public void SetShopReturnCommand(System.Action dst) {
			this.shopReturnAction = dst;
		}

		private void Start() {
			// The status preview starts hidden; the detail and back buttons swap it with the
			// material window.
			this.m_status_preview_window.SetActive(false);

			UpdateFocus();
		}

		private void UpdateFocus() {
			if (this.m_focus != null) {
				Destroy(this.m_focus.gameObject);
			}

			this.m_focus = UIFocusableComponent.CreateAndSetFocus(GetFocusObjects(), UIFocusableComponent.OperationMode.Cursor, this.gameObject);
		}

		protected virtual GameObject[] GetFocusObjects() {
			// Cursor order is recipe bars, then the fixed buttons and material list, then the
			// preview's own targets, and finally the back button.
			List<GameObject> focus_objects = new List<GameObject>(this.m_recipe_list.GetFocusObjects());
			focus_objects.AddRange(new GameObject[] {
				this.m_close_button.gameObject,
				this.m_material_list_collider.gameObject,
				this.m_detail_button.gameObject,
				this.m_create_button.gameObject,
				this.m_deliver_button.gameObject
			});
			focus_objects.AddRange(this.m_status_preview.GetFocusObjects());
			focus_objects.Add(this.m_back_button.gameObject);
			return focus_objects.ToArray();
		}

		public override void OnChildClick(GameObject component) {
			var buttonCommandComponent = component.GetComponent<ButtonCommandComponent> ();
			if ( buttonCommandComponent != null ) {
				buttonCommandComponent.Execute ();
			}
		}

		public override void OnBackKey () {
			this.OnChildClick (this.m_close_button.gameObject);
		}

		private void ClickRecipeBar(BarBase bar) {
			this.m_select_recipe_bar = bar;

			if (bar == null) {
				this.m_material_list.meta_datas = new RecipeMaterialBar.BarMetaData[] {};
				this.m_time_value_label.text = string.Empty;
				this.m_cost_value_label.text = string.Empty;
				this.m_possession_g_value_label.color = Color.white;

				this.m_detail_button.is_enabled = false;
				this.m_create_button.is_enabled = false;
				this.m_deliver_button.is_enabled = false;
				return;
			}

			// Bars in the recipe list are expected to carry RecipeBar.BarMetaData; an id missing
			// from the recipe table leaves the previous details and buttons as they were.
			RecipeBar.BarMetaData recipe_bar_meta_data = (RecipeBar.BarMetaData)bar.MetaData;
			MyRoomRecipeElement recipe = GlobalResources.instance.myRoomRecipeData.Find(recipe_bar_meta_data.recipe_id);
			if (recipe == null) {
				return;
			}

			this.m_select_recipe_id = recipe.id;
			this.m_select_furniture_id = recipe.create_item;
			this.m_create_manager.recipe_id = recipe.id;
			this.m_category = GlobalResources.instance.myRoomRecipeCategoryData.Find(recipe.category).category;

			var deliver_infos = recipe_bar_meta_data.deliver_infos;
			this.m_material_list.meta_datas = deliver_infos;
			System.TimeSpan time = recipe.create_time;
			// Hours come from TotalHours, truncated, so they are not capped at a day: 1 day 2 h 30
			// m is shown as 26 and 30.
			this.m_time_value_label.text = string.Format(StringTable.GetStringTable(StringTable.TableData._5188_JじかんふんRep), (int)time.TotalHours, time.Minutes);
			int cost = recipe.cost;
			this.m_cost_value_label.text = string.Format(StringTable.GetStringTable(StringTable.TableData._5169_Gプラスりょうひょうれ), cost);

			bool can_create_flag = false;
			bool can_deliver_flag = false;

			// 所持金で作れるか
			int material_count = recipe.material_item_count;
			// Delivery is offered if any of the first material_count deliver infos is not yet
			// satisfied; for example, with two materials and the second not satisfied, deliver is
			// enabled and create is not.
			if (material_count >= 1) {
				this.m_only_money_label.enabled = false;
				for (int i = 0; i < material_count; ++i) {
					if (!deliver_infos[i].is_ok) {
						can_deliver_flag = true;
						break;
					}
				}
			}
			else {
				// A recipe with no materials shows the money-only label and never offers delivery.
				this.m_only_money_label.enabled = true;
				can_deliver_flag = false;
			}

			// Creation requires both that nothing is left to deliver and that money is at least
			// the cost; with 500 money and a cost of 800, the money label turns red and create
			// stays disabled.
			bool is_possession_money_ok = this.m_money >= cost;
			if (!can_deliver_flag && is_possession_money_ok) {
				can_create_flag = true;
			}

			this.m_possession_g_value_label.color = is_possession_money_ok ? Color.white : Color.red;
			this.m_detail_button.is_enabled = true;
			this.m_create_button.is_enabled = can_create_flag;
			this.m_deliver_button.is_enabled = can_deliver_flag;

			// ステータスプレビュー
			this.m_status_preview.SetInfo(m_furniture_status_preview_info_factory.CreateStatusPreviewInfo(recipe.create_item));
		}

		private void ClickDetailButton() {
			m_material_window.SetActive(false);
			m_status_preview_window.SetActive(true);
		}

		private void ClickCreateButton() {
			// The recipe is looked up through the create manager's id, which ClickRecipeBar keeps
			// in step with the selected bar.
			MyRoomRecipeElement recipe = GlobalResources.instance.myRoomRecipeData.Find(m_create_manager.recipe_id);
			if (recipe == null) {
				return;
			}

			string item_name = string.Empty;
			ItemElement furniture = GlobalResources.instance.itemData.find(recipe.create_item);
			if (furniture != null) {
				item_name = furniture.jpName;
			}

			// The panel is hidden during the confirmation; "No" shows it again, while "Yes"
			// continues to ClickCreateYesButton with the panel still hidden.
			gameObject.SetActive(false);
			YesNoWindowWithMultiMessage.Create(result => {
				if (result) {
					this.ClickCreateYesButton();
				}
				else {
					this.gameObject.SetActive(true);
				}
			},
				StringTable.GetStringTable(StringTable.TableData._5200_アイテムをつくる),
				string.Format(StringTable.GetStringTable(StringTable.TableData._5201_製作中が空いていないため金額に応じて前略), item_name),
				StringTable.GetStringTable(StringTable.TableData._12_いいえ),
				StringTable.GetStringTable(StringTable.TableData._13_はい));
		}

		private void ClickCreateYesButton() {
			MyRoomRecipeElement recipe = GlobalResources.instance.myRoomRecipeData.Find(m_create_manager.recipe_id);
			if (recipe == null) {
				return;
			}
			var item_name = recipe.create_item_name;

			GameObject gameObject = this.gameObject;
			// When an empty slot exists, an OK dialog reports the start, and the
			// MyRoomFurnitureFull result switches to the alternative message; closing that dialog
			// shows the panel again and reloads its data.
			m_create_manager.CreateStart((result, exist_empty_slot) => {
				if (exist_empty_slot) {
					var title = StringTable.GetStringTable(StringTable.TableData._5200_アイテムをつくる);
					var message = string.Format(StringTable.GetStringTable(StringTable.TableData._5203_Wccを作り始めましたのでRep), item_name);
					if (result == ServerApiResult.MyRoomFurnitureFull) {
						message = string.Format(StringTable.GetStringTable(StringTable.TableData._5202_てつくWを作り始めましたのでRep), item_name);
					}
					OKWindowWithMultiMessage.Create(delegate {
						// Unity's bool conversion on the captured GameObject is false once it has
						// been destroyed, so a closed panel is not reactivated.
						if (gameObject) {
							gameObject.SetActive(true);
							UpdateStatus();
						}
					}, title, message);
				}
				else {
					// Without an empty slot, "yes" returns to the panel and refreshes it, while
					// "no" opens the paid shop and destroys this panel; when the shop closes, it
					// calls shopReturnAction.
					YesNoWindowWithMultiMessage.Create(is_yes => {
						if (is_yes) {
							if (gameObject) {
								gameObject.SetActive(true);
								UpdateStatus();
							}
						}
						else {
							PaidShop.PaidShopManager.Create(delegate(GameConstants.WindowResult shop_window_result) {
								shopReturnAction();
							}, PaidShop.PaidShopCategory.Pickup, null);
							if (gameObject) {
								Destroy(gameObject);
							}
						}
					}, "ui/MyRoom/FurnitureCreateDialog", GameSystemBase.UIRoot.gameObject,
					StringTable.GetStringTable(StringTable.TableData._5200_アイテムをつくる),
					new string[] { StringTable.GetStringTable(StringTable.TableData._5204_ひがたりませんかくにんしよしょJp) },
					StringTable.GetStringTable(StringTable.TableData._11_強制退場しない),
					StringTable.GetStringTable(StringTable.TableData._5162_かくにんJp));
				}
			});
		}

		private void ClickBackButton() {
			m_material_window.SetActive(true);
			m_status_preview_window.SetActive(false);
		}

		private void UpdateStatus() {
			// Reloading recipes clears the selection and then selects the first bar again, and
			// reloading money recomputes affordability for that selection.
			this.SetRecipes(m_recipe_list_acquisition);
			this.SetPossessionG(m_money_acquisition);
		}
	}
}
