/*
 * Shows the time left on a growing seed and a scrolling list of shortening items, and hands each
 * item bar's action to a ShorteningBarCommand. The caller supplies the window factory, the item
 * manager, the window ids and the item list, and these go to the command or the cancel button.
 * Clicks run the clicked object's ButtonCommandComponent instead of being handled here.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using UnityEngine;

namespace GuildRoomField
{
	// 種時短ウィンドウ
	public class ShorteningWindow : UiPanelControl
	{
		public static readonly string kResourcePath = "ui/GuildRoomField/ShorteningWindow";

		#region editor members

		// タイトルラベル
		[SerializeField]
		private UILabel m_title_label;

		// 収穫可能ラベル
		[SerializeField]
		private UILabel m_harvest_label;

		// 残り時間ラベル
		[SerializeField]
		private UILabel m_time_label;

		// メッセージラベル
		[SerializeField]
		private UILabel m_message_label;

		// キャンセルボタンのラベル
		[SerializeField]
		private UILabel m_cancel_button_label;

		// スクロールパネル
		[SerializeField]
		private BarListManager m_scroll_panel;

		#endregion

		#region members

		// バー選択時のコマンド
		private ShorteningBarCommand m_bar_command;
	
		// 完了時間
		private DateTime m_finish_time;

		// フォーカス格納
		private UIFocusableComponent m_focus;

		#endregion

		#region properties

		// 完了時間
		public DateTime finish_time { set { m_finish_time = value; } }

		// 短縮可能文章
		public string harvest_text { set {  this.m_harvest_label.text = value; } }

		// 購入ウィンドウ
		public int item_buy_window { set { this.m_bar_command.item_buy_window = value; } }

		// 使用ウィンドウ
		public int item_use_window { set { this.m_bar_command.item_use_window = value; } }

		// 強化不可能ウィンドウ
		public int item_lock_window { set { this.m_bar_command.item_lock_window = value; } }

		#endregion

		#region unity methods

		protected override void Awake()
		{
			base.Awake();

			// The cancel button gets a ChangeWindowComponent set up with this window and 0; its
			// factory arrives later through SetWindowFactory.
			this.m_cancel_button_label.transform.parent.gameObject.AddComponent<ChangeWindowComponent>().Set( this.gameObject, 0 );

			// バーコマンド
			this.m_bar_command = new ShorteningBarCommand();
			// The bar command is created in Awake, so the item window setters and the factory and
			// manager setters only work after Awake.
			this.m_bar_command.window_object	= this.gameObject;
			this.m_scroll_panel.bar_command	= this.m_bar_command;
		}

		#endregion

		#region public methods

		// ウィンドウ生成管理をセットする
		public void SetWindowFactory( IWindowFactory factory )
		{
			// ウィンドウ生成管理インターフェース
			this.m_bar_command.factory	= factory;
			// The same factory serves both the bar command and the cancel button.
			this.m_cancel_button_label.transform.parent.gameObject.GetComponent<ChangeWindowComponent>().window_factory = factory;
		}

		// 選択した短縮アイテム管理インターフェースをセットする
		public void SetSelectShorteningItemManager( ISelectShorteningItemManager select_shortening_item_manager )
		{
			// 選択した短縮アイテム管理インターフェース
			this.m_bar_command.select_shortening_item_manager = select_shortening_item_manager;
		}

		// 短縮アイテムセット
		public void SetItems( ShorteningBar.BarMetaData[] items )
		{
			// Replacing the items rebuilds the bars, so focus is rebuilt to include the new ones.
			this.m_scroll_panel.meta_datas = items;

			// フォーカス更新
			this.UpdateFocus();
		}

		#endregion

		#region unity methods

		void Start () 
		{
			this.m_cancel_button_label.transform.parent.gameObject.AddComponent<UiComponentControl>().panelControll = this;

			this.m_title_label.text   		 = StringTable.GetStringTable( StringTable.TableData.UI_GUILD_FARM_ITEM_USE 		);
			this.m_message_label.text 		 = StringTable.GetStringTable( StringTable.TableData.UI_GUILD_FARM_SHORTEN_ITEM );
			this.m_cancel_button_label.text  = StringTable.GetStringTable( StringTable.TableData.UI_COMMON_CANCEL         );

			// フォーカス更新
			this.UpdateFocus();
		}

		void Update()
		{
			// The remaining time is clamped at zero and refreshed every frame.
			TimeSpan rest_time = m_finish_time - DateTime.Now;
			if( rest_time.TotalSeconds < 0f )
				rest_time = new TimeSpan( 0, 0, 0 );
			this.m_time_label.text = CommonApi.GetRestTimeText( rest_time, false );
		}

		// クリック
		public override void OnChildClick( GameObject component )
		{
			// Children without a ButtonCommandComponent do nothing when clicked.
			ButtonCommandComponent bcc = component.GetComponent<ButtonCommandComponent>();
			if( bcc != null )
				bcc.Execute();
		}

		// BACKキー
		public override void OnBackKey() 
		{
			// The back key relies on the cancel button carrying a ButtonCommandComponent and runs
			// it as a cancel click would.
			this.m_cancel_button_label.transform.parent.gameObject.GetComponent<ButtonCommandComponent>().Execute();
		}

		#endregion

		#region private methods

		// フォーカス更新
		private void UpdateFocus()
		{
			// Cursor order is the item bars followed by cancel.
			List<GameObject> focus_objects = new List<GameObject>( this.m_scroll_panel.GetFocusObjects() );
			focus_objects.Add( this.m_cancel_button_label.transform.parent.gameObject );

			// フォーカスを生成
			if( this.m_focus != null )
				GameObject.DestroyImmediate( this.m_focus.gameObject );

			// DestroyImmediate removes the old focus object at once, before the new focus set is
			// created.
			this.m_focus = UIFocusableComponent.CreateAndSetFocus( focus_objects.ToArray(), 
			                                                      UIFocusableComponent.OperationMode.Cursor,
			                                                      this.gameObject );
		}

		#endregion
	}
}
