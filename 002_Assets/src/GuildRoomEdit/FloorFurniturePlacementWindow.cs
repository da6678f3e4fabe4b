/*
 * Shows the floor-placement panel: a scrolling list with a floor-pattern bar, an add bar holding
 * the remaining count, and one bar per placed item, plus close, move and remove buttons and a
 * preview camera. Awake creates the camera and the three bar commands, and starts with move and
 * remove disabled. The owner then passes in the factory, move callback, removal manager and grid
 * converter, which are stored on the button components and bar commands. SetPlacementInfo fills
 * the list and picks the first placed item if there is one. The single furniture bar command
 * shared by all placement bars holds the selection read through select_place_info.
 */
using UnityEngine;
using System.Collections.Generic;

namespace GuildRoomEdit
{
	public class FloorFurniturePlacementWindow : UiPanelControl
	{
		// ウィンドウ画像パス
		public static readonly string kResourcePath = "ui/GuildRoomEdit/FloorFurniturePlacementWindow";

		[SerializeField]
		UILabel m_left_title_label;	// 左タイトルラベル
		[SerializeField]
		UILabel m_close_button_label;	// 戻るボタン
		[SerializeField]
		UILabel m_move_button_label;	// 入れ替えボタン
		[SerializeField]
		UILabel m_removal_button_label;	// 撤去ボタン

		[SerializeField]
		UILabel m_right_title_label;	// 右タイトルラベル

		[SerializeField]
		MultiTypeBarListManager	m_scroll_panel;	// スクロールパネル
		[SerializeField]
		Transform	m_top_left;					// ビューポート左上
		[SerializeField]
		Transform	m_bottom_right;				// ビューポート右下

		[SerializeField]
		GameObject	m_camera_prefab;			// プレハブ:カメラ

		/// <summary>
		/// The camera is instantiated as a separate root object rather than as a child of this
		/// panel, which is why OnDestroy removes it explicitly.
		/// </summary>
		UnityEngine.Camera	m_camera;			// プレビューカメラ

		/// <summary>
		/// Only one instance of each of the three bar commands exists, and it is shared by every
		/// bar of that kind that SetPlacementInfo creates.
		/// </summary>
		ChangeWindowBarCommand			m_pattern_bar_command;
		ChangeWindowBarCommand			m_add_furniture_bar_command;
		FloorFurniturePlacementBarCommand	m_furniture_bar_command;

		//==========================================================
		UIFocusableComponent	m_focus;


		//==========================================================

		/// <summary>
		/// 選択している配置情報
		/// </summary>
		public FloorPlaceInfo select_place_info
		{
			// Forwards to the shared placement bar command, so it is only valid after Awake and
			// reflects whichever placement bar was clicked last.
			get{ return m_furniture_bar_command.select_place_info; }
		}


		//==========================================================
		/// <summary>
		/// 覚醒
		/// </summary>
		protected override void Awake()
		{
			base.Awake();

			// コマンド設定
			m_close_button_label.transform.parent.gameObject.AddComponent<ChangeWindowComponent>().Set( this.gameObject,(int)EditState.Furniture );
			// The move button starts with an empty CallbackCommandComponent, and SetMoveCommand
			// supplies its callback later.
			m_move_button_label.transform.parent.gameObject.AddComponent<CallbackCommandComponent>();
			m_removal_button_label.transform.parent.gameObject.AddComponent<ChangeWindowComponent>().Set( this.gameObject,(int)EditState.PlacementFurnitureOnRemove );

			// カメラ生成
			m_camera = GameObject.Instantiate<GameObject>( m_camera_prefab ).GetComponent<UnityEngine.Camera>();
			UIViewport viewport = m_camera.GetComponent<UIViewport>();
			viewport.topLeft = m_top_left;
			viewport.bottomRight = m_bottom_right;
			GameObject main_camera = GameObject.Find( GameConstants.UI_ROOT_PATH + "/Camera" );
			if( main_camera )
			{
				viewport.sourceCamera = main_camera.GetComponent<UnityEngine.Camera>();
			}

			// バーのコマンド生成
			m_pattern_bar_command = new ChangeWindowBarCommand( this.gameObject, (int)EditState.ChangeFurnitureList );
			// An AddFurnitureBarCommand is stored in a ChangeWindowBarCommand field, so
			// SetWindowFactory reaches it through the base type.
			m_add_furniture_bar_command = new AddFurnitureBarCommand( this.gameObject, (int)EditState.ChangeSearchFurnitureList );
			m_furniture_bar_command = new FloorFurniturePlacementBarCommand();
			m_furniture_bar_command.preview_camera = m_camera;
			// The placement command gets the preview camera and the right title label, so
			// selecting a bar can update both the preview and the title.
			m_furniture_bar_command.name_label = m_right_title_label;

			// ボタン無効化
			m_move_button_label.transform.parent.gameObject.GetComponent<UIButton>().isEnabled = false;
			m_move_button_label.color = Color.gray;
			m_removal_button_label.transform.parent.gameObject.GetComponent<UIButton>().isEnabled = false;
			m_removal_button_label.color = Color.gray;
		}

		/// <summary>
		/// ウィンドウファクトリー設定
		/// </summary>
		/// <param name="factory">ファクトリー</param>
		public void SetWindowFactory( IWindowFactory factory  )
		{
			// The factory goes to two button components and two bar commands, and all of them
			// exist only after Awake. The placement bar command does not take a factory.
			m_close_button_label.transform.parent.gameObject.GetComponent<ChangeWindowComponent>().window_factory = factory;
			m_removal_button_label.transform.parent.gameObject.GetComponent<ChangeWindowComponent>().window_factory = factory;
			m_pattern_bar_command.window_factory = factory;
			m_add_furniture_bar_command.window_factory = factory;
		}

		/// <summary>
		/// 移動コマンドの設定
		/// </summary>
		/// <param name="callback">コールバック</param>
		public void SetMoveCommand( System.Action callback )
		{
			m_move_button_label.transform.parent.gameObject.GetComponent<CallbackCommandComponent>().callback = callback;
		}

		/// <summary>
		/// 撤去管理の設定
		/// </summary>
		/// <param name="removal_manager">撤去管理</param>
		public void SetRemovalManager( IRemovalManager removal_manager )
		{
			m_furniture_bar_command.removal_manager = removal_manager;
		}

		/// <summary>
		/// グリッドコンバーターの設定
		/// </summary>
		/// <param name="converter">コンバーター</param>
		public void SetGrid3DConverter( Grid3DConverter converter )
		{
			m_furniture_bar_command.converter = converter;
		}

		/// <summary>
		/// 開始
		/// </summary>
		private void Start()
		{
			// コマンド設定
			m_close_button_label.transform.parent.gameObject.AddComponent<UiComponentControl>().panelControll = this;
			m_move_button_label.transform.parent.gameObject.AddComponent<UiComponentControl>().panelControll = this;
			m_removal_button_label.transform.parent.gameObject.AddComponent<UiComponentControl>().panelControll = this;

            // ラベル設定
			m_left_title_label.text = StringTable.GetStringTable(StringTable.TableData.kGuildEdit_ChangeFloor);
			m_close_button_label.text = StringTable.GetStringTable(StringTable.TableData.kMypageCommonCloseButton);
			m_move_button_label.text = StringTable.GetStringTable(StringTable.TableData.kGuildEdit_Move);
			m_removal_button_label.text = StringTable.GetStringTable(StringTable.TableData.kGuildEdit_Removal);
            
			// バーのコマンドからフォーカス更新の受け取り
			m_scroll_panel.list_chagne_event = UpdateFocus;

			// Registering UpdateFocus makes every change to the list rebuild focus, and the direct
			// call builds it once at startup.
			UpdateFocus();
		}

		/// <summary>
		/// 配置情報
		/// </summary>
		/// <param name="pattern">床のパターン情報</param>
		/// <param name="place_infos">配置情報一覧</param>
		/// <param name="rest_amount">残り配置可能数</param>
		public void SetPlacementInfo( GuildRoom.Furniture pattern, FloorPlaceInfo[] place_infos, int rest_amount )
		{   
			// バー情報の構築
			List<MultiTypeBarListManager.BarInfo> bar_list = new List<MultiTypeBarListManager.BarInfo>();
			// Each bar type has its own prefab, loaded from Resources on every call.
			Object bar_prefab = Resources.Load( GuildRoom.FurnitureBar.kResourcePath );
			Object add_bar_prefab = Resources.Load( AddFurnitureBar.kResourcePath );
			Object furniture_bar_prefab = Resources.Load( FloorFurniturePlacementBar.kResourcePath );

			// パターン情報
			GuildRoom.FurnitureBar.BarMetaData pattern_data = new GuildRoom.FurnitureBar.BarMetaData();
			pattern_data.furniture = pattern;
			// The bar list order is fixed: index 0 is the floor pattern, index 1 is the add bar,
			// and the placed items follow from index 2. With two placements there are four bars,
			// and the first placement is at index 2. place_infos must not be null, and pattern
			// must not be null because the else branch reads it.
			MultiTypeBarListManager.BarInfo pattern_bar_info = new MultiTypeBarListManager.BarInfo{ bar_prefab=bar_prefab, meta_data=pattern_data, command=m_pattern_bar_command };
			bar_list.Add( pattern_bar_info );

			// 配置数
			AddFurnitureBar.BarMetaData add_data = new AddFurnitureBar.BarMetaData();
			add_data.rest_amount = rest_amount;
			MultiTypeBarListManager.BarInfo add_bar_info = new MultiTypeBarListManager.BarInfo{ bar_prefab=add_bar_prefab, meta_data=add_data, command=m_add_furniture_bar_command };
			bar_list.Add( add_bar_info );

			// 配置情報
			for( int i=0; i<place_infos.Length; ++i )
			{
				FloorFurniturePlacementBar.BarMetaData meta_data = new FloorFurniturePlacementBar.BarMetaData();
				meta_data.place_info = place_infos[i];
				MultiTypeBarListManager.BarInfo bar_info = new MultiTypeBarListManager.BarInfo{ bar_prefab=furniture_bar_prefab, meta_data=meta_data, command=m_furniture_bar_command };
				bar_list.Add( bar_info );
			}

			// バー設定
			m_scroll_panel.bar_infos = bar_list.ToArray();

			// Because the two fixed bars always come first, three or more bars means at least one
			// placement exists. In that case the third bar, the first placement, is clicked to
			// select it and the buttons are enabled. With an empty place_infos there are only two
			// bars, so the else branch runs.
			if( m_scroll_panel.bar_list.Length >= 3 ) { 
				// 3つ目をデフォルト選択
				m_scroll_panel.OnBarClick( m_scroll_panel.bar_list[2] );

				// 動作可能にする
				m_move_button_label.transform.parent.gameObject.GetComponent<UIButton>().isEnabled = true;
				m_move_button_label.color = Color.white;
				m_removal_button_label.transform.parent.gameObject.GetComponent<UIButton>().isEnabled = true;
				m_removal_button_label.color = Color.white;
			}
			else
			{
				// 床のプレビュー
				FurnitureElement fe = pattern.furniture_element;
				// With no placement to select, the preview shows the floor pattern itself. It is
				// skipped if the pattern has no furniture element or no preview setting.
				if( fe != null )
				{
					PreviewSettingElement preview_element = GetPreviewSettingElement( fe );
					if( preview_element != null ){
						preview_element.PreviewSetting(m_camera);
					}
				}
				
				// ボタン無効化
				m_move_button_label.transform.parent.gameObject.GetComponent<UIButton>().isEnabled = false;
				// Disabling again here matters when a later call has fewer placements than an
				// earlier one that had enabled the buttons.
				m_move_button_label.color = Color.gray;
				m_removal_button_label.transform.parent.gameObject.GetComponent<UIButton>().isEnabled = false;
				m_removal_button_label.color = Color.gray;
			}

			// フォーカスの更新
			UpdateFocus();
		}


		//==========================================================
		/// <summary>
		/// 子クリックイベント
		/// </summary>
		/// <param name="component">呼ばれたオブジェクト</param>
		public override void OnChildClick( GameObject component )
		{
			ButtonCommandComponent cmd = component.GetComponent<ButtonCommandComponent>();
			if( cmd != null )
			{
				cmd.Execute();
			}			
		}


		//==========================================================
		/// <summary>
		/// BackKey が押されたイベント
		/// </summary>
		/// <remarks>閉じるボタンと同等</remarks>
		public override void OnBackKey()
		{
			m_close_button_label.transform.parent.gameObject.GetComponent<ButtonCommandComponent>().Execute();
		}


		//==========================================================

		/// <summary>
		/// フォーカスの更新
		/// </summary>
		private void UpdateFocus()
		{
			// Focus order is the scroll panel's own focus objects first, then the close, move and
			// remove buttons.
			List<GameObject> list = new List<GameObject>();
			list.AddRange( m_scroll_panel.GetFocusObjects() );
			list.Add( m_close_button_label.transform.parent.gameObject );
			list.Add( m_move_button_label.transform.parent.gameObject );
			list.Add( m_removal_button_label.transform.parent.gameObject );

			if( m_focus != null )
			{
				// Destroy is deferred to the end of the frame, so the old focus object still
				// exists while the new one is created.
				Destroy( m_focus.gameObject );
			}

			// フォーカス管理生成
			m_focus = UIFocusableComponent.CreateAndSetFocus(list.ToArray(), UIFocusableComponent.OperationMode.Cursor, this.gameObject );
		}

		/// <summary>
		/// 破棄された
		/// </summary>
		private void OnDestroy()
		{
			if( m_camera != null )
			{
				// Removes the preview camera created in Awake, since it does not share this
				// panel's lifetime.
				Destroy( m_camera.gameObject );
			}
		}

		/// <summary>
		/// プレビュー設定取得
		/// </summary>
		/// <param name="furniture"></param>
		/// <returns></returns>
		protected virtual PreviewSettingElement GetPreviewSettingElement( FurnitureElement furniture )
		{
			// The default uses the furniture element's own preview setting. The method is virtual,
			// so a subclass may supply a different one.
			return furniture.preview_element;
		}
	}
}
