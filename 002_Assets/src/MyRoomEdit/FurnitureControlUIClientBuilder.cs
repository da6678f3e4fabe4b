/*
 * Assembles a furniture-editing UI client for the room editor, one manager at a time.
 * CreateUIClient must run before any Set method, since each of them writes into m_client. The
 * edit, move and warehouse managers come from the MyRoomEditManager given to the constructor. They
 * are shared with the removal and accessory-placement managers built here, while the selection,
 * status and rotation managers are new instances. GetUIClient returns the client as assembled so
 * far.
 */
namespace MyRoomEdit
{
	using UnityEngine;

	/// <summary>
	/// 家具編集UIクライアントビルダー.
	/// </summary>
	public class FurnitureControlUIClientBuilder : FurnitureControl.UIClientBuilder {

		#region メンバ変数.

		private FurnitureControl.UIClient	m_client;
		private MyRoomEditManager		m_manager;

		#endregion	//メンバ変数ここまで.

		#region メソッド.

		/// <summary>
		/// コンストラクタ.
		/// </summary>
		public FurnitureControlUIClientBuilder(MyRoomEditManager manager)
		{
			m_manager = manager;
		}

		/// <summary>
		/// クライアントの作成.
		/// </summary>
		public void CreateUIClient(){
			// Each call replaces the client, dropping any managers set on the previous one.
			m_client = FurnitureControl.UIClient.Create();
		}

		/// <summary>
		/// 家具を選択するマネージャの設定.
		/// </summary>
		public void SetSelectFurnitureManager(){
			m_client.select_furniture_manager = new FurnitureControl.SelectFurnitureObjectManager();
		}

		/// <summary>
		/// 家具を撤去するマネージャの設定.
		/// </summary>
		public void SetRemovalManager(){

			// Reads the manager's edit, move and warehouse managers at call time, so objects that
			// replace them on m_manager later are not picked up.
			m_client.removal_manager = new GuildRoomEdit.RemovalManager(
				m_manager.edit_manager
				, m_manager.move_manager
				, m_manager.warehouse_manager
			);
		}

		/// <summary>
		/// 家具編集マネージャの設定.
		/// </summary>
		public void SetEditManager(){
			m_client.edit_manager = m_manager.edit_manager;
		}

		/// <summary>
		/// 家具移動マネージャの設定.
		/// </summary>
		public void SetMoveManager(){
			m_client.move_manager = m_manager.move_manager;
		}

		/// <summary>
		/// 倉庫マネージャの設定.
		/// </summary>
		public void SetWarehouseManager(){
			m_client.warehouse_manager = m_manager.warehouse_manager;
		}

		/// <summary>
		/// 飾りつけ配置マネージャの設定.
		/// </summary>
		public void SetPlacementAccessoryManager(){
			m_client.placement_accessory_manager = new FurnitureControl.PlacementAccessoryManager(
				m_manager.edit_manager
				, m_manager.warehouse_manager
			);
		}

		/// <summary>
		/// ステータス管理マネージャの設定.
		/// </summary>
		public void SetStatusManager(){
			m_client.status_manager = new HousingStatusManager();
		}

		/// <summary>
		/// 飾りつけ回転マネージャの設定.
		/// </summary>
		public void SetRotateAccessoryManager(){
			m_client.rotate_accessory_manager = new FurnitureControl.RotateAccessoryManager();
		}

		/// <summary>
		/// UIクライアントの取得.
		/// </summary>
		public FurnitureControl.UIClient GetUIClient() {
			return m_client;
		}

		#endregion	//メソッドここまで.
	}
}
