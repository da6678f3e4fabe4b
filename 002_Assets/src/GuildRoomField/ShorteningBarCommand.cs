/*
 * Handles a click on a shortening-item bar. It copies the bar's item data into the selected-item
 * manager, chooses the next window from the held count and the lock flag, and swaps the current
 * window for that one. The window object, factory and selection manager must be set through the
 * write-only properties before Execute runs.
 */
using UnityEngine;

namespace GuildRoomField
{
	// 短縮アイテムリストバーコマンドクラス
	public class ShorteningBarCommand : IBarCommand
	{
		#region members

		// 親ウィンドウオブジェクト
		private GameObject m_window_object;

		// ウィンドウ生成管理インターフェース
		private IWindowFactory m_factory;

		// 選択短縮アイテム管理インターフェース
		private ISelectShorteningItemManager m_select_shortening_item_manager;

		// 購入ウィンドウ
		private int m_item_buy_window;

		// 使用ウィンドウ
		private int m_item_use_window;

		// 強化不可能ウィンドウ
		private int m_item_lock_window;

		#endregion

		#region properties

		// 親ウィンドウオブジェクト
		public GameObject window_object { set { this.m_window_object = value; } }

		// ウィンドウ生成管理インターフェース
		public IWindowFactory factory { set { this.m_factory = value; } }

		// 選択短縮アイテム管理インターフェース
		public ISelectShorteningItemManager select_shortening_item_manager { set { this.m_select_shortening_item_manager = value; } }

		// 購入ウィンドウ
		public int item_buy_window { set { this.m_item_buy_window = value; } }

		// 使用ウィンドウ
		public int item_use_window { set { this.m_item_use_window = value; } }

		// 強化不可能ウィンドウ
		public int item_lock_window { set { this.m_item_lock_window = value; } }

		#endregion

		#region callback methods

		// コンストラクタ
		public ShorteningBarCommand()
		{
			// These are the default window ids passed to the factory. The item_*_window setters
			// can replace them.
			this.m_item_buy_window	= 4;
			this.m_item_use_window	= 3;
			this.m_item_lock_window	= 8;
		}

		#region interface

		// 実行
		public void Execute( BarBase bar )
		{
			// The bar must carry ShorteningBar.BarMetaData, or this cast throws.
			ShorteningBar.BarMetaData meta_data = (ShorteningBar.BarMetaData)bar.MetaData;

			// 選択した短縮アイテム情報
			m_select_shortening_item_manager.item_id		= meta_data.item_id;
			m_select_shortening_item_manager.uid_bag		= meta_data.uid_bag;
			m_select_shortening_item_manager.uid_garage		= meta_data.uid_garage;
			m_select_shortening_item_manager.amount_bag		= meta_data.amount_bag;
			m_select_shortening_item_manager.amount_garage	= meta_data.amount_garage;

			// The lock check wins over the count check, and the count check wins over buying. For
			// example, amount 0 and unlocked opens the buy window, amount 5 and unlocked opens the
			// use window, and any locked item opens the lock window.
			int create_window = this.m_item_buy_window;
			if( meta_data.amount > 0 )
				create_window = this.m_item_use_window;
			if( meta_data.locked )
				create_window = this.m_item_lock_window;

			// 現在のウィンドウを破棄
			if( this.m_window_object != null )
			{
				// The new window is created before the current one is destroyed. With no parent
				// window set, no window opens, but the selection above is still recorded.
				m_factory.CreateWindow( create_window );
				GameObject.DestroyImmediate( this.m_window_object );
			}
		}

		#endregion

		#endregion
	}
}
