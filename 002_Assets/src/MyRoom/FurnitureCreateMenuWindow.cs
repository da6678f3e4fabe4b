/*
 * Shows the furniture crafting menu: housing level, warehouse stock, the list of crafts in
 * progress, and buttons for the furniture list, closing, and crafting with materials or with gold.
 * Each button runs the caller's action and then destroys the window. Level, stock and craft list
 * come from acquisition objects whose UpdateStart callbacks fill the labels and bars, and each
 * callback first checks that the window still exists. Clicking a finished craft bar collects it
 * through the accept manager, shows the result, and on success fetches all three again. Clicking
 * an unfinished bar hides the window and starts a FurnitureBuildExec, whose completion shows the
 * window again and refreshes the craft list.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace MyRoom
{
	public class FurnitureCreateMenuWindow : UiPanelControl
	{
		[SerializeField]
		private UILabel m_left_title_label;
		[SerializeField]
		private UILabel m_housing_level_label;
		[SerializeField]
		private UILabel m_warehouse_stack_label;
		[SerializeField]
		private UITextButton m_furniture_list_button;
		[SerializeField]
		private UILabel m_creating_count_label;
		[SerializeField]
		private UITextButton m_close_button;

		[SerializeField]
		private UILabel m_right_title_label;
		[SerializeField]
		private UITextButton m_furniture_mat_button;
		[SerializeField]
		private UITextButton m_furniture_gold_button;
		[SerializeField]
		private BarListManager m_bar_list;
		private UIFocusableComponent m_focus;

		/// <summary>
		/// Kept so a successful collection can run the same fetch again.
		/// </summary>
		private IFurnitureWarehouseStackAcquisition m_warehouse_stack_acquisition;           // 家具倉庫保有数取得
		private ICreateingRecipeListAcquisition m_creating_recipe_acquisition;				// 家具作成中リスト取得
		private ILevelAcquisition m_level_acquisition;										// ハウジングレベル取得
		private ICreateFurnitureAcceptManager m_accept_manager;								// 家具作成受け取りマネージャー

		public FurnitureCreateMenuWindow()                     // default
		{
		}

		/// <summary>
		/// 家具作成メニューウインドウ生成
		/// </summary>
		/// <returns></returns>
		public static FurnitureCreateMenuWindow Create()
		{
			return CommonApiBase.CreateUi(GameConstants.UI_ROOT_PATH, "ui/MyRoom/FurnitureCreateMenuWindow")
				.GetComponent<FurnitureCreateMenuWindow>();
		}

		protected override void Awake()
		{
			base.Awake();

			// イベント追加
			m_furniture_list_button.	gameObject.AddComponent<ActionCommandComponent>();
			m_close_button.				gameObject.AddComponent<ActionCommandComponent>();

			m_furniture_mat_button.		gameObject.AddComponent<ActionCommandComponent>();
			m_furniture_gold_button.	gameObject.AddComponent<ActionCommandComponent>();

			// 家具リストのイベント追加
			m_bar_list.SetBarClickAction(ClickFurnitureCreatingBar);
			m_bar_list.list_chagne_event = UpdateFocus;
			m_furniture_list_button.SetPanelControl(this);
			m_close_button.SetPanelControl(this);
			m_furniture_mat_button.SetPanelControl(this);
			m_furniture_gold_button.SetPanelControl(this);

			// テキストを日本語に変更
			m_left_title_label.text = StringTable.GetStringTable( StringTable.TableData.Furniture_SelectMake_CreateList );
			// The level, warehouse and craft-count labels start with zero placeholders and are
			// overwritten by the acquisition callbacks.
			m_housing_level_label.text = string.Format(StringTable.GetStringTable( StringTable.TableData.MyRoom_Common_HudLvValue), 0);
			m_warehouse_stack_label.text = string.Format(StringTable.GetStringTable( StringTable.TableData.Furniture_SelectMake_WarehouseSort), 0, 0);
			m_furniture_list_button.label_text = StringTable.GetStringTable( StringTable.TableData.Furniture_SelectMake_FurnitureList );
			m_creating_count_label.text = string.Format(StringTable.GetStringTable( StringTable.TableData.Furniture_SelectMake_MadeSort), 0, 0);
			m_close_button.label_text = StringTable.GetStringTable( StringTable.TableData.Common_Close);
			m_right_title_label.text = StringTable.GetStringTable( StringTable.TableData.Furniture_SelectMake_MakeMethod );
			m_furniture_mat_button.label_text = StringTable.GetStringTable( StringTable.TableData.Furniture_SelectMake_HaveMaterial);
			m_furniture_gold_button.label_text = StringTable.GetStringTable( StringTable.TableData.Furniture_SelectMake_Subjugation);
		}

		#region 外部設定API
		/// <summary>
		/// 家具作成受け取りマネージャーのセット
		/// </summary>
		public void SetCreateFurnitureAcceptManager(ICreateFurnitureAcceptManager manager)
		{
			m_accept_manager = manager;
		}

		/// <summary>
		/// 家具倉庫保有数取得をセット
		/// </summary>
		/// <param name="acquisition"></param>
		public void SetWarehouseStack(IFurnitureWarehouseStackAcquisition acquisition)
		{
			m_warehouse_stack_acquisition = acquisition;

			GameObject game_object = gameObject;
			m_warehouse_stack_acquisition.UpdateStart(() =>
			{
				// 非同期通信完了時にゲームオブジェクトが破棄されていたら何もしない
				if (game_object == null){
					return;
				}
				m_warehouse_stack_label.text = string.Format(
					StringTable.GetStringTable( StringTable.TableData.Furniture_SelectMake_WarehouseSort), 
					m_warehouse_stack_acquisition.furniture_count, m_warehouse_stack_acquisition.max);
			});
		}

		/// <summary>
		/// ハウジングレベルをセット
		/// </summary>
		/// <param name="acquisition"></param>
		public void SetHousingLevel(ILevelAcquisition acquisition)
		{
			m_level_acquisition = acquisition;

			GameObject game_object = gameObject;
			m_level_acquisition.UpdateStart(() =>
			{
				// 非同期通信完了時にゲームオブジェクトが破棄されていたら何もしない
				if (game_object == null){
					return;
				}
				m_housing_level_label.text = string.Format(StringTable.GetStringTable( StringTable.TableData.MyRoom_Common_HudLvValue), m_level_acquisition.level);
			});
		}


		/// <summary>
		/// 家具リストボタンが押されたときの処理を設定
		/// </summary>
		/// <param name="dst"></param>
		public void SetFurnitureListButtonCommand(System.Action dst)
		{
			m_furniture_list_button.gameObject.GetComponent<ActionCommandComponent>().action = () =>
			{
				dst();
				Destroy(gameObject);
			};
		}

		/// <summary>
		/// 製作状況を外部から設定
		/// </summary>
		/// <param name="acquisition"></param>
		public void SetProductionSituation(ICreateingRecipeListAcquisition acquisition)
		{
			m_creating_recipe_acquisition = acquisition;

			GameObject game_object = gameObject;
			// Replaces the bar metadata with the fetched list and shows its length against the
			// maximum, e.g. 2 crafts in 3 slots formats 2 and 3. Focus is then rebuilt because the
			// bars changed.
			m_creating_recipe_acquisition.UpdateStart(() =>
			{
				// 非同期通信完了時にゲームオブジェクトが破棄されていたら何もしない
				if (game_object == null){
					return;
				}
				var list = m_creating_recipe_acquisition.creating_recipes;
				m_bar_list.meta_datas = list;
				m_creating_count_label.text = string.Format(
					StringTable.GetStringTable( StringTable.TableData.Furniture_SelectMake_MadeSort), 
					list.Length, m_creating_recipe_acquisition.max);
				UpdateFocus();
			});
		}

		/// <summary>
		/// 閉じるボタンが押されたときの処理を設定
		/// </summary>
		/// <param name="dst"></param>
		public void SetCloseButtonCommand(System.Action dst)
		{
			m_close_button.gameObject.GetComponent<ActionCommandComponent>().action = () => { 
				dst(); 
				Destroy(gameObject); 
			};
		}

		/// <summary>
		/// 素材で作成ボタンが押されたときの処理を設定
		/// </summary>
		/// <param name="dst"></param>
		public void SetFurnitureCreateButton_Material_Command(System.Action dst)
		{
			m_furniture_mat_button.gameObject.GetComponent<ActionCommandComponent>().action = () =>
			{
				dst();
				Destroy(gameObject);
			};
		}

		/// <summary>
		/// ゴールドで作成ボタンが押されたときの処理を設定
		/// </summary>
		/// <param name="dst"></param>
		public void SetFurnitureCreateButton_Gold_Command(System.Action dst)
		{
			m_furniture_gold_button.gameObject.GetComponent<ActionCommandComponent>().action = () =>
			{
				dst();
				Destroy(gameObject);
			};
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
			// The cursor order is furniture list button, craft bars, close, material craft, then
			// gold craft.
			var list = new List<GameObject>(new GameObject[]{m_furniture_list_button.gameObject});
			list.AddRange(m_bar_list.GetFocusObjects());
			list.AddRange(new GameObject[]{m_close_button.gameObject, m_furniture_mat_button.gameObject, m_furniture_gold_button.gameObject});
			return list.ToArray();
		}

		/// <summary>
		/// ChildClickの処理
		/// </summary>
		/// <param name="component"></param>
		public override void OnChildClick (GameObject component)
		{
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
			// Routes the back key through the close button, so its action runs and the window is
			// destroyed.
			OnChildClick( m_close_button.gameObject );
		}

		/// <summary>
		/// 家具作成バーが押されたときの処理
		/// </summary>
		/// <param name="bar"></param>
		private void ClickFurnitureCreatingBar(BarBase bar)
		{
			var meta_data = (FurnitureCreatingBar.BarMetaData)bar.MetaData;

			// Finished crafts are collected through the server; unfinished ones open the build
			// screen.
			if(meta_data.is_finished == true)
			{
				// The slot index must be set before AcceptStart so the manager knows which craft
				// to collect.
				m_accept_manager.frame_index = meta_data.frame_index;

				GameObject game_object = gameObject;
				m_accept_manager.AcceptStart(result =>
				{
					string box_name = string.Empty;
					// These defaults are shown for any result other than OK. A full warehouse
					// replaces only the second line.
					string message1 = StringTable.GetStringTable( StringTable.TableData.Furniture_SelectMake_FurnitureListMakeEnd);
					string message2 = StringTable.GetStringTable( StringTable.TableData.Furniture_SelectMake_FurnitureListMakeGo);

					// Falls back to an empty box name if the recipe id is not found.
					var recipe = GlobalResources.instance.myRoomRecipeData.Find(meta_data.recipe_id);
					if(recipe != null){
						box_name = recipe.create_item_name;
					}

					switch(result)
					{
					case ServerApiResult.GAMEAPIRESULT_OK:
						{
							message1 = StringTable.GetStringTable( StringTable.TableData.Furniture_SelectMake_FurnitureListMaked);
							message2 = string.Format( StringTable.GetStringTable( StringTable.TableData.Furniture_SelectMake_GetBox), box_name);
							break;
						}
					case ServerApiResult.MyRoom_FurnitureWarehouseFull:
						{
							message2 = StringTable.GetStringTable( StringTable.TableData.Furniture_SelectMake_NotEnoughBoxCapacity);
							break;
						}
					}

					// Uses UnityEngine.Object's bool conversion, which is false once the window is
					// destroyed.
					if(game_object){
						game_object.SetActive(false);
					}

					OKWindowWithMultiMessage.Create(
						()=>
						{
							if (game_object != null){
								game_object.SetActive(true);
								// Fetches level, stock and the craft list again only after a
								// successful collection; a failure just shows the window again.
								if(result == ServerApiResult.GAMEAPIRESULT_OK)
								{
									SetWarehouseStack(m_warehouse_stack_acquisition);
									SetProductionSituation(m_creating_recipe_acquisition);
									SetHousingLevel(m_level_acquisition);
								}
							}
						}, 
						message1, message2
					);
				});
			}
			else
			{
				//! 建築中
				gameObject.SetActive(false);

				FurnitureBuildExec exec = FurnitureBuildExec.CreateExecObj(() =>
				{
					//! ウィンドウを再度表示
					gameObject.SetActive(true);

					//! 情報を更新
					m_creating_recipe_acquisition.UpdateStart(() =>
					{
						var list = m_creating_recipe_acquisition.creating_recipes;
						m_bar_list.meta_datas = list;
						m_creating_count_label.text = string.Format(
							StringTable.GetStringTable( StringTable.TableData.Furniture_SelectMake_MadeSort), 
							list.Length, m_creating_recipe_acquisition.max);
						UpdateFocus();
					});
				});
				// Passes the clicked bar's slot index and finish time to the build exec before it
				// starts.
				exec.SetSelectFurnitureBuildInfo(ref meta_data.frame_index, ref meta_data.finish_time);
				exec.StartExec();
			}
		}
	}
}
