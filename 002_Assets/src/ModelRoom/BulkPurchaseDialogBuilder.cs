/*
 * Assembles a BulkPurchaseDialog step by step. The constructor resolves the product ID from a
 * field number, CreateWindow instantiates the dialog, and each Set method then configures it
 * through m_window. For that reason CreateWindow must be called before any Set method.
 */
using System;

namespace ModelRoom
{
	public class BulkPurchaseDialogBuilder : IBulkPurchaseDialogBuilder
	{
		private System.Action m_finished;
		private int m_product_id;
		private BulkPurchaseDialog m_window;

		//! コンストラクタ
		public BulkPurchaseDialogBuilder(
			System.Action finished,
			int field_no
		)
		{
			m_finished		= finished;
			m_product_id	= GlobalResources.instance.myRoomModelRoomData.GetACShopProductID(field_no);
		}

		//! ウィンドウを作る
		public void CreateWindow()
		{
			m_window = BulkPurchaseDialog.Create();
		}
		
		//! 部屋入場マネージャーを設定する
		public void SetRoomEnterManager() {
			// The enter manager is built for the current field player's number.
			MyRoomEnter.IRoomEnterManager room_enter_manager = new MyRoomEnter.RoomEnterManager();
			room_enter_manager.character_id = PlayerController.inst.fieldPlayer.playerNo;
			m_window.SetRoomEnterManager( room_enter_manager );
		}
		
		//! プロダクトIDを設定する
		public void SetProductID() {
			m_window.SetProductID( m_product_id );
		}

		//! ウィンドウの閉じるボタンの処理を設定する
		public void SetCloseButtonCommand()
		{
			m_window.SetCloseButtonCommand(()=>{
				// Deletes the window if it is still referenced, then always reports completion
				// through the finished callback.
				if (m_window != null)
				{
					m_window.Delete();
				}
				m_finished();
			});
		}

		//! ヘルプボタンを設定する
		public void SetHelpBookElement()
		{
			m_window.SetHelpBookElement();
		}

		//! ウィンドウを取得する
		public BulkPurchaseDialog GetWindow()
		{
			return m_window;
		}
	}
}
