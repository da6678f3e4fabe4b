/*
 * Lets the player pick a furniture category and a GP amount, shows the category's stone and wood
 * cost, and enables the create button only when held GP, stone and wood cover that cost. The
 * caller pushes in the create manager, window factory, housing level, held GP, material amounts
 * and category list through the setters; held amounts and level are stored in the shared
 * FurnitureCreateUI part, which CheckMaterials reads back. The category button hides this panel
 * and opens CategorySelectWindow with the same create manager; that window's callback re-shows the
 * panel and runs SelectCategoryCallBack. SelectCategoryCallBack reads the chosen id from the
 * manager's furniture_category, sets the GP counter range and rechecks. Each GP counter change
 * writes cost_gp to the manager and rechecks again.
 */
using UnityEngine;
using System.Collections.Generic;

namespace GuildRoom
{
	public class MaterialSelectWindow : UiPanelControl
	{
		public static readonly string kResourcePath = "ui/GuildRoom/MaterialSelectWindow";

		[SerializeField]
		private FurnitureCreateUI		m_furniture_create;			//家具作成共通部分
		[SerializeField]
		private UILabel					m_title_label;				//タイトルラベル
		[SerializeField]
		private UILabel					m_category_label;			//カテゴリーラベル
		[SerializeField]
		private UILabel					m_category_button_label;	//カテゴリーボタンラベル
		[SerializeField]
		private UISprite				m_pull_down_button_sprite;	//プルダウンボタンスプライト
		[SerializeField]
		private UILabel					m_gp_label;					//GPラベル
		[SerializeField]
		private UILabel					m_gp_value_label;			//GP量ラベル
		[SerializeField]
		private CountUpDown				m_gp_counter;				//GP数
		[SerializeField]
		private UILabel					m_stone_label;				//石ラベル
		[SerializeField]
		private UILabel					m_stone_value_label;		//石量ラベル
		[SerializeField]
		private UILabel					m_wood_label;				//木ラベル
		[SerializeField]
		private UILabel					m_wood_value_label;			//木量ラベル
		[SerializeField]
		private UILabel					m_list_button_label;		//作成可能一覧ボタンラベル
		[SerializeField]
		private UILabel					m_create_button_label;		//作成するボタンラベル

		/// <summary>
		/// Rebuilt by UpdateFocusObjects; the previous instance is destroyed before a new one is
		/// made.
		/// </summary>
		private UIFocusableComponent	m_focus;
		/// <summary>
		/// Shared with CategorySelectWindow; its furniture_category is how the chosen category gets
		/// back to this panel.
		/// </summary>
		private IFurnitureCreateManager	m_create_manager;
		/// <summary>
		/// Handed to CategorySelectWindow when the category button is pressed, so SetCategories
		/// must be called before that.
		/// </summary>
		private CategoryBar.BarMetaData[]	m_categories;
		/// <summary>
		/// Null until a category is found; while null, the create button stays disabled. The list
		/// button, which reads this field, is only enabled once it is set.
		/// </summary>
		private GuildRoomHouseCategoryElement	m_select_category;
		/// <summary>
		/// Stays null if SetHousingLevel was never called or no entry matches; the GP cap in
		/// SelectCategoryCallBack is then skipped.
		/// </summary>
		private GuildRoomHouseLevelUpElement	m_housing_level_up_element;
		private MaterialInfo			m_material_info;

		protected override void Awake()
		{
			base.Awake();

			//作成するボタンにコンポーネント追加
			m_create_button_label.transform.parent.gameObject.AddComponent<ChangeWindowComponent>().Set
			(
				window_object: gameObject,
				next_window_type: 22
			);

			//カテゴリーボタンにコンポーネント追加
			m_category_button_label.transform.parent.gameObject.AddComponent<ActionCommandComponent>().action = () =>
			{
				// Hidden rather than destroyed so its state survives; the category window's
				// callback reactivates it.
				gameObject.SetActive(false);

				var c_win = CategorySelectWindow.Create();
				c_win.transform.parent	= transform.parent;
				// The category window writes its choice into this shared manager, and
				// SelectCategoryCallBack reads it from there.
				c_win.SetSelectCategoryManager(m_create_manager);
				c_win.SetCategories(m_categories);
				c_win.callback			= () =>
				{
					//作成可能なしンテリアのカテゴリーを受け取ってインターフェイスを変更する
					gameObject.SetActive(true);
					SelectCategoryCallBack();
				};
			};

			//作成可能一覧ボタンにコンポーネント追加
			m_list_button_label.transform.parent.gameObject.AddComponent<ActionCommandComponent>().action = SetMadePossibleFurnitureListAction;
			//初期は選べないので無効を設定
			m_list_button_label.transform.parent.gameObject.GetComponent<UIButton>().isEnabled	= false;
			// Enabled by SelectCategoryCallBack once a category is found.
			m_list_button_label.color															= Color.gray;
		}

		/// <summary>
		/// Must be called after Awake, since the ChangeWindowComponent looked up here is added in
		/// Awake.
		/// </summary>
		public void SetWindowFactory(IWindowFactory factory)
		{
			//共通部分の遷移先を設定
			m_furniture_create.SetWindowFactory(factory);

			//作成するボタンの遷移先設定
			m_create_button_label.transform.parent.gameObject.GetComponent<ChangeWindowComponent>().window_factory	= factory;
		}

		public IFurnitureCreateManager	create_manager
		{
			set
			{
				//家具ベースデータの設定
				m_create_manager			= value;
				// Clears category, GP cost and key item so no choice from an earlier use carries
				// over into a new manager.
				m_create_manager.furniture_category	= 0;
				m_create_manager.cost_gp		= 0;
				m_create_manager.cost_key_id	= 0;
			}
		}

		/// <summary>
		/// With no category chosen yet, the CheckMaterials call here leaves the create button
		/// disabled and grey.
		/// </summary>
		private void Start()
		{
			//前の画面に戻れるように管理クラス権共通部分に設定する。
			m_furniture_create.SetBackWindow(19);
			//家具管理一覧画面に行くための窓を設定する
			m_furniture_create.SetFurnitureListWindow(20);

			//共通以外の部分に画面遷移用のコンポーネント追加
			m_category_button_label.transform.parent.gameObject.AddComponent<UiComponentControl>().panelControll	= this;
			m_list_button_label.transform.parent.gameObject.AddComponent<UiComponentControl>().panelControll	= this;
			m_create_button_label.transform.parent.gameObject.AddComponent<UiComponentControl>().panelControll	= this;

			//テキスト設定
			m_title_label.text			= StringTable.GetStringTable(StringTable.TableData.GRD_TITLE_MATERIAL_SELECT);
			m_category_label.text		= StringTable.GetStringTable(StringTable.TableData.GRD_MATERIAL_CATEGORY);
			m_category_button_label.text= StringTable.GetStringTable(StringTable.TableData.GRD_MATERIAL_CATEGORY_SELECT);
			m_gp_label.text				= StringTable.GetStringTable(StringTable.TableData.GRD_MATERIAL_GP);
			m_stone_label.text			= StringTable.GetStringTable(StringTable.TableData.GRD_MATERIAL_STONE);
			m_wood_label.text			= StringTable.GetStringTable(StringTable.TableData.GRD_MATERIAL_WOOD);
			m_list_button_label.text	= StringTable.GetStringTable(StringTable.TableData.GRD_CREATE_LIST);
			m_create_button_label.text	= StringTable.GetStringTable(StringTable.TableData.GRD_MATERIAL_CREATE);

			//GPのカウンターの更新イベントを設定
			m_gp_counter.call_back		= GPCounterCallBack;

			//家作成できるか判定
			CheckMaterials();

			//フォーカスオブジェクトをセットアップ
			UpdateFocusObjects();
		}

		/// <summary>
		/// The level stored in the shared part is read back as housing_level for the recipe GP
		/// range, and the level-up entry caps that range; both apply the next time a category is
		/// chosen.
		/// </summary>
		public void SetHousingLevel(int level)
		{
			//共通部分に設定
			m_furniture_create.SetHousingLevel(level);
			//家のレベルアップ情報取得
			m_housing_level_up_element	= GlobalResources.instance.guildRoomHouseLevelUpData.FindInLevel(level);

			//家作成できるか判定
			CheckMaterials();
		}

		public void SetHeldFurniture(int now, int max)
		{
			//共通部分に設定
			m_furniture_create.SetHeldFurniture(now, max);
		}

		/// <summary>
		/// The counter's current value is compared against this held GP in CheckMaterials.
		/// </summary>
		public void SetGP(long gp)
		{
			//共通部分に設定
			m_furniture_create.SetGP(gp);

			//家作成できるか判定
			CheckMaterials();
		}

		public void SetStoneMax(int stone_max)
		{
			//共通部分に設定
			m_furniture_create.SetStoneMax(stone_max);
		}

		public void SetWoodMax(int wood_max)
		{
			//共通部分に設定
			m_furniture_create.SetWoodMax(wood_max);
		}

		/// <summary>
		/// The stone and wood amounts go to the shared part, where CheckMaterials compares them
		/// with the category's needs.
		/// </summary>
		public void SetMaterialInfo(MaterialInfo material_info)
		{
			m_material_info	= material_info;
			//共通部分に設定
			m_furniture_create.SetMaterialAmount(material_info.stone_amount, material_info.wood_amount);

			//家作成できるか判定
			CheckMaterials();
		}

		public void SetCategories(CategoryBar.BarMetaData[] categories)
		{
			m_categories	= categories;
		}

		/// <summary>
		/// Child buttons route clicks here; a button without a ButtonCommandComponent does nothing.
		/// </summary>
		public override void OnChildClick(GameObject component)
		{
			ButtonCommandComponent command_component	= component.GetComponent<ButtonCommandComponent>();

			if (command_component != null) { command_component.Execute(); }
		}

		// 作成可能一覧画面を作成
		private void SetMadePossibleFurnitureListAction()
		{
			// Hidden while the list window is open; the back action shows it again.
			gameObject.SetActive(false);

			var furniture_list_window					= MadePossibleFurnitureListWindow.Create();
			furniture_list_window.transform.parent		= transform.parent;
			//戻るボタンように戻るアクションを設定
			furniture_list_window.SetBackButtonAction(() =>
			{
				//アクティブにして自分の画面を消す
				gameObject.SetActive(true);
				// The list window is destroyed on back, so each press of the list button builds a
				// fresh one.
				Destroy(furniture_list_window.gameObject);
			});

			//設定したカテゴリーで作成できる家具を取得
			var make_furnitures	= GlobalResources.instance.guildRoomHouseRecipeData.GetMadePossibleList(
				m_select_category.category,
				m_gp_counter.now_value
			);

			//家具取得できれば画面に表示
			if (make_furnitures != null)
			{
				// One bar per recipe, each carrying only the recipe's create_item as the furniture
				// id. A null result leaves the list window empty.
				var meta_datas	= new FurnitureBar.BarMetaData[make_furnitures.Count];
				for (int i = 0; i < meta_datas.Length; ++i)
				{
					meta_datas[i]	= new FurnitureBar.BarMetaData()
					{
						furniture	= new Furniture
						{
							id = make_furnitures[i].create_item
						}
					};
				}

				furniture_list_window.SetFurnitures(meta_datas);
			}
		}

		//カテゴリーが選択されたときに、表示を切り替える処理
		private void SelectCategoryCallBack()
		{
			// Looks up the id written by the category window; null means nothing usable was
			// chosen.
			m_select_category				= GlobalResources.instance.guildRoomHouseCategoryData.Find(m_create_manager.furniture_category);

			#region カテゴリが何も選択されていなかったらボタンを無効にする
			if (m_select_category == null)
			{
				// Restores the prompt text and greys out both buttons so the panel returns to its
				// initial state.
				m_category_button_label.text																= StringTable.GetStringTable(StringTable.TableData.GRD_MATERIAL_CATEGORY_SELECT);

				m_list_button_label.transform.parent.gameObject.GetComponent<UIButton>().isEnabled			= false;
				m_list_button_label.color																	= Color.gray;

				m_create_button_label.transform.parent.gameObject.GetComponent<UIButton>().isEnabled		= false;
				m_create_button_label.color																	= Color.gray;

				return;
			}
			#endregion

			//作成する家具の管理クラスにカテゴリーを設定
			m_create_manager.furniture_category		= m_select_category.category;

			//選択したカテゴリーで作ることができる家具が存在していたら
			//一覧ボタンを有効にする
			m_list_button_label.transform.parent.gameObject.GetComponent<UIButton>().isEnabled	= true;
			m_list_button_label.color															= Color.white;

			// Both are overwritten by the out parameters of GetGPRange.
			int gp_max	= 0;
			int gp_min	= 0;
			//家具レシピデータにある必要GPの最小と最大を取得
			GlobalResources.instance.guildRoomHouseRecipeData.GetGPRange(m_select_category.category, m_furniture_create.housing_level, out gp_min, out gp_max);

			//家の段階で使用できるGPの上限に収まるようにする
			if (m_housing_level_up_element != null
			&&	gp_max > m_housing_level_up_element.use_gp_max
			)
			{
				// Example: a recipe range of 500 to 5000 with use_gp_max 3000 gives a counter
				// range of 500 to 3000; the minimum is not capped.
				gp_max			= m_housing_level_up_element.use_gp_max;
			}

			//家具に必要なGPのカウンターの設定
			m_gp_counter.min	= gp_min;
			// The counter starts at the cheapest valid amount for the new category.
			m_gp_counter.now_value	= gp_min;
			m_gp_counter.max	= gp_max;
			

			//家具の作成に必要なキーアイテムを設定
			m_create_manager.cost_key_id	= m_select_category.key_item_id;

			//画面に反映
			m_category_button_label.text	= m_select_category.name;
			// Stone and wood costs come from the category alone and do not change with the chosen
			// GP.
			m_stone_value_label.text		= m_select_category.material_stone.ToString();
			m_wood_value_label.text			= m_select_category.material_wood.ToString();

			//必要な素材があるかどうか判定してボタンの設定を反映
			CheckMaterials();
		}
		
		//GPカウンターが動いた後に呼ばれるコールバック
		private void GPCounterCallBack(int value)
		{
			//家具管理クラスに更新した値を設定
			m_create_manager.cost_gp		= value;
			//画面に反映
			m_gp_value_label.text			= value.ToString();

			//必要な素材が足りていているか判定して表示を反映
			CheckMaterials();
		}

		//必要な素材が足りているかを判定する関数
		private void CheckMaterials()
		{
			// With no category there is no cost to compare against, so creation is blocked.
			if (m_select_category == null)
			{
				//ボタンを押し子眼いように調整して終了
				m_create_button_label.transform.parent.gameObject.GetComponent<UIButton>().isEnabled	= false;
				m_create_button_label.color																= Color.gray;
				return;
			}

			// Despite the names, each flag is true when the held amount is enough. Example:
			// counter at 300 and 250 GP held gives false, a red GP label and a disabled create
			// button.
			var need_gp		= m_gp_counter.now_value <= m_furniture_create.gp;
			var need_stone	= m_select_category.material_stone <= m_furniture_create.stone_amount;
			var need_wood	= m_select_category.material_wood <= m_furniture_create.wood_amount;

			//足りていたら作成ボタンを押せるように設定
			bool is_enough	= need_gp && need_stone && need_wood;

			//家作成に必要な素材が足りていなければ赤字で表示する
			m_furniture_create.gp_value_label_color		= need_gp ? Color.white : Color.red; 
			// Each shortfall is marked separately, so the player sees which material is lacking.
			m_furniture_create.stone_label_color		= need_stone ? Color.white : Color.red;
			m_furniture_create.wood_label_color			= need_wood ? Color.white : Color.red;

			//高等なら押せるように、足りていなかったら押せないように調整
			m_create_button_label.transform.parent.gameObject.GetComponent<UIButton>().isEnabled	= is_enough;
			// The label colour mirrors the button state: white when enabled, grey when disabled.
			m_create_button_label.color																= is_enough ? Color.white : Color.gray;
		}

		//フォーカスをセットアップする
		private void UpdateFocusObjects()
		{
			// Focus objects are listed in this order: shared part, category button, GP counter
			// parts, list button, create button.
			var focus_object	= new List<GameObject>(m_furniture_create.GetFocusObjects());
			focus_object.Add(m_category_button_label.transform.parent.gameObject);
			focus_object.AddRange(m_gp_counter.GetFocusObjects());
			focus_object.Add(m_list_button_label.transform.parent.gameObject);
			focus_object.Add(m_create_button_label.transform.parent.gameObject);

			// Removed at once so two focus components never coexist under this panel.
			if (m_focus != null) { DestroyImmediate(m_focus.gameObject); }
			m_focus				= UIFocusableComponent.CreateAndSetFocus
			(
				partsObj:		focus_object.ToArray(),
				mode:					UIFocusableComponent.OperationMode.Cursor,
				parentObj:		gameObject
			);
		}
	}
}
