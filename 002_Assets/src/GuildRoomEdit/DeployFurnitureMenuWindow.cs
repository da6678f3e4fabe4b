/*
 * Builds the decoration menu panel by turning each label's parent object into a button with a
 * command, a caption and a focus entry. Awake adds ChangeWindowComponent to six buttons, each with
 * an EditState target. SetWindowFactory then hands the factory to those same components, so it
 * only works after Awake has run. Start adds the close command, links all eight buttons to this
 * panel, fills the captions from StringTable and builds the focus list. Clicks reach OnChildClick,
 * which runs the ButtonCommandComponent found on the clicked object, and the back key runs the
 * close button's command.
 */
using UnityEngine;

namespace GuildRoomEdit
{
	public class DeployFurnitureMenuWindow : UiPanelControl
	{
		// ウィンドウ画像パス
		public static readonly string kResourcePath = "ui/GuildRoomEdit/DeployFurnitureMenuWindow";

		/// <summary>
		/// The code always treats each label's transform.parent as the button itself, so each label
		/// must sit directly under its button object in the prefab.
		/// </summary>
		[SerializeField]
		UILabel m_left_title_label;	// 左タイトルラベル
		[SerializeField]
		UILabel m_deploy_menu_button_label;	// 配置しているメニューボタンラベル
		[SerializeField]
		UILabel m_reset_clear_menu_button_label;	// リセット、配置し直すボタンの状態
		[SerializeField]
		UILabel m_publish_menu_button_label;	// 公開するボタンの状態

		[SerializeField]
		UILabel m_close_button_label;	// 閉じるボタン

		[SerializeField]
		UILabel m_right_title_label;	// 右タイトルラベル

		[SerializeField]
		UILabel m_ceiling_button_label;	// 天井変更ボタン
		[SerializeField]
		UILabel m_wall_button_label;	// 壁変更ボタン
		[SerializeField]
		UILabel m_floor_button_label;	// 床変更ボタン

		[SerializeField]
		UILabel m_furniture_list_button_label;	// 家具リストボタン

		//==========================================================
		UIFocusableComponent	m_focus;

		/// <summary>
		/// 覚醒
		/// </summary>
		protected override void Awake()
		{
			// base.Awake runs first, before any command component is added to the child buttons.
			base.Awake();

			// コマンド設定
			m_reset_clear_menu_button_label.transform.parent.gameObject.AddComponent<ChangeWindowComponent>().Set( this.gameObject,(int)EditState.Clear );
			// The reset and publish buttons both get their window-change commands here in Awake
			// rather than in Start. The owner can then call SetWindowFactory right after
			// instantiation and still find them with GetComponent.
			m_publish_menu_button_label.transform.parent.gameObject.AddComponent<ChangeWindowComponent>().Set( this.gameObject,(int)EditState.Save );

			m_ceiling_button_label.transform.parent.gameObject.AddComponent<ChangeWindowComponent>().Set( this.gameObject,(int)EditState.SelectCeilingFurniture );
			m_wall_button_label.transform.parent.gameObject.AddComponent<ChangeWindowComponent>().Set( this.gameObject,(int)EditState.SelectWallFurniture );
			m_floor_button_label.transform.parent.gameObject.AddComponent<ChangeWindowComponent>().Set( this.gameObject,(int)EditState.SelectFloorFurniture );

			m_furniture_list_button_label.transform.parent.gameObject.AddComponent<ChangeWindowComponent>().Set( this.gameObject,(int)EditState.FurnitureList );
		}

		/// <summary>
		/// ウィンドウファクトリー設定
		/// </summary>
		/// <param name="factory">ファクトリー</param>
		public void SetWindowFactory( IWindowFactory factory  )
		{
			// This looks up the components added in Awake, so GetComponent returns null and the
			// assignment throws if it is called before Awake. The deploy and close buttons are not
			// covered, because neither holds a ChangeWindowComponent.
			m_reset_clear_menu_button_label.transform.parent.gameObject.GetComponent<ChangeWindowComponent>().window_factory = factory;
			m_publish_menu_button_label.transform.parent.gameObject.GetComponent<ChangeWindowComponent>().window_factory = factory;
			m_ceiling_button_label.transform.parent.gameObject.GetComponent<ChangeWindowComponent>().window_factory = factory;
			m_wall_button_label.transform.parent.gameObject.GetComponent<ChangeWindowComponent>().window_factory = factory;
			m_floor_button_label.transform.parent.gameObject.GetComponent<ChangeWindowComponent>().window_factory = factory;
			m_furniture_list_button_label.transform.parent.gameObject.GetComponent<ChangeWindowComponent>().window_factory = factory;
		}

		/// <summary>
		/// 開始
		/// </summary>
		private void Start()
		{
			// コマンド設定
			m_close_button_label.transform.parent.gameObject.AddComponent<CloseWindowComponent>().destroy_object = this.transform.parent.gameObject;
			// The close command added just above destroys this panel's parent object, so the whole
			// window goes, not only this panel. Each of the eight buttons then gets a
			// UiComponentControl pointing back to this panel.
			m_deploy_menu_button_label.transform.parent.gameObject.AddComponent<UiComponentControl>().panelControll = this;
			m_reset_clear_menu_button_label.transform.parent.gameObject.AddComponent<UiComponentControl>().panelControll = this;
			m_publish_menu_button_label.transform.parent.gameObject.AddComponent<UiComponentControl>().panelControll = this;
			m_close_button_label.transform.parent.gameObject.AddComponent<UiComponentControl>().panelControll = this;

			m_ceiling_button_label.transform.parent.gameObject.AddComponent<UiComponentControl>().panelControll = this;
			m_wall_button_label.transform.parent.gameObject.AddComponent<UiComponentControl>().panelControll = this;
			m_floor_button_label.transform.parent.gameObject.AddComponent<UiComponentControl>().panelControll = this;

			m_furniture_list_button_label.transform.parent.gameObject.AddComponent<UiComponentControl>().panelControll = this;

			// ラベル設定
			m_left_title_label.text = StringTable.GetStringTable(StringTable.TableData.kGuildEdit_DecorationTitle);
			// The deploy menu button gets a caption and a UiComponentControl but no command
			// component, so OnChildClick finds no ButtonCommandComponent on it and does nothing.
			m_deploy_menu_button_label.text = StringTable.GetStringTable(StringTable.TableData.kGuildEdit_DecorationMenu);
			m_reset_clear_menu_button_label.text = StringTable.GetStringTable(StringTable.TableData.kGuildEdit_DecorationResetMenu);
			m_publish_menu_button_label.text = StringTable.GetStringTable(StringTable.TableData.kGuildEdit_DecorationPublishMenu);

			m_close_button_label.text = StringTable.GetStringTable(StringTable.TableData.kMypageCommonCloseButton);

			// The right title reuses the same string key as the deploy menu button caption.
			m_right_title_label.text =StringTable.GetStringTable(StringTable.TableData.kGuildEdit_DecorationMenu);
			m_ceiling_button_label.text = StringTable.GetStringTable(StringTable.TableData.kGuildEdit_ChangeCeiling);
			m_wall_button_label.text =StringTable.GetStringTable(StringTable.TableData.kGuildEdit_ChangeWall);
			m_floor_button_label.text =StringTable.GetStringTable(StringTable.TableData.kGuildEdit_ChangeFloor);
			m_furniture_list_button_label.text =StringTable.GetStringTable(StringTable.TableData.kGuildEdit_FurnitureListMenu);

			// Focus is built last, after every button has its components and caption.
			UpdateFocusObjects();
		}

		/// <summary>
		/// 子クリックイベント
		/// </summary>
		/// <param name="component">呼ばれたオブジェクト</param>
		public override void OnChildClick( GameObject component )
		{
			// Objects without a ButtonCommandComponent are silently ignored.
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
			// This relies on the CloseWindowComponent added in Start being found as a
			// ButtonCommandComponent. Before Start has run, the lookup returns null and the call
			// throws.
			m_close_button_label.transform.parent.gameObject.GetComponent<ButtonCommandComponent>().Execute();
		}


		//==========================================================

		/// <summary>
		/// フォーカスオブジェクトの更新
		/// </summary>
		private void UpdateFocusObjects()
		{
			// All eight buttons are listed, the four left-menu buttons first and then the four on
			// the right.
			GameObject[] focus_objects = new GameObject[]
			{
				m_deploy_menu_button_label.transform.parent.gameObject,
				m_reset_clear_menu_button_label.transform.parent.gameObject,
				m_publish_menu_button_label.transform.parent.gameObject,
				m_close_button_label.transform.parent.gameObject,

				m_ceiling_button_label.transform.parent.gameObject,
				m_wall_button_label.transform.parent.gameObject,
				m_floor_button_label.transform.parent.gameObject,
				m_furniture_list_button_label.transform.parent.gameObject,
			};

			// Any earlier focus object is destroyed at once, so only one focus manager is attached
			// to this panel at a time.
			if( m_focus != null )
			{
				DestroyImmediate( m_focus.gameObject );
			}

			// フォーカス管理生成
			m_focus = UIFocusableComponent.CreateAndSetFocus(focus_objects,UIFocusableComponent.OperationMode.Cursor,this.gameObject );
		}
	}
}
