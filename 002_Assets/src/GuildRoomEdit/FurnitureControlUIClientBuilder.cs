/*
 * Assembles a FurnitureControl.UIClient from the managers held by a GuildRoomEditManager.
 * CreateUIClient must run first, because every Set method writes into the client it creates, and
 * GetUIClient returns that client. The edit, move and warehouse managers are shared references
 * taken from the manager. The select, removal, placement-accessory, status and rotate managers are
 * new instances, and the removal and placement-accessory managers are built from those shared
 * ones.
 */
using FurnitureControl;

namespace GuildRoomEdit
{
	/// <summary>
	/// ギルドマイルーム家具制御UI用クライアント構築クラス
	/// </summary>
	public class FurnitureControlUIClientBuilder : UIClientBuilder
	{
		/// <summary>
		/// Null until CreateUIClient is called, so any Set method called earlier throws.
		/// </summary>
		FurnitureControl.UIClient			m_client;
		GuildRoomEditManager	m_manager;
		//=========================================================================
		/// <summary>
		/// コンストラクタ
		/// </summary>
		/// <param name="manager">ギルドマイルーム編集マネージャー</param>
		public FurnitureControlUIClientBuilder( GuildRoomEditManager manager )
		{
			m_manager = manager;
		}
		//=========================================================================

		public void CreateUIClient()
		{
			m_client = FurnitureControl.UIClient.Create();
		}
		public void SetSelectFurnitureManager()
		{
			m_client.select_furniture_manager = new SelectFurnitureObjectManager();
		}
		public void SetRemovalManager()
		{
			// The manager's properties are read when this runs, not when the builder is
			// constructed, so they must already be set.
			m_client.removal_manager = new RemovalManager( m_manager.edit_manager, m_manager.move_manager, m_manager.warehouse_manager );
		}
		public void SetEditManager()
		{
			m_client.edit_manager = m_manager.edit_manager;
		}
		public void SetMoveManager()
		{
			m_client.move_manager = m_manager.move_manager;
		}
		public void SetWarehouseManager()
		{
			m_client.warehouse_manager = m_manager.warehouse_manager;
		}
		public void SetPlacementAccessoryManager()
		{
			m_client.placement_accessory_manager = new FurnitureControl.PlacementAccessoryManager( m_manager.edit_manager, m_manager.warehouse_manager );
		}
		public void SetStatusManager()
		{
			m_client.status_manager = new GuildRoom.HousingStatusManager();
		}
		public void SetRotateAccessoryManager()
		{
			m_client.rotate_accessory_manager = new RotateAccessoryManager();
		}

		//========================================================================
		public FurnitureControl.UIClient GetUIClient()
		{
			// Returns null if CreateUIClient was never called.
			return m_client;
		}
	}
}
