/*
 * Points the room camera at a furniture placement slot when its bar is executed, and prepares the
 * label and confirm button for that slot. Execute looks up the placement entry from the stored
 * room size and the bar's placement number and category. If an entry is found, it records the
 * placement number in the selection manager and moves the camera.
 */
namespace MyRoomEdit
{
	using UnityEngine;

	/// <summary>
	/// 家具配置バーコマンド.
	/// </summary>
	public class FurniturePlacementBarCommand : IBarCommand {

		#region メンバ変数.

		private Camera					m_camera = null;		//!< カメラ.
		private UILabel					m_label = null;			//!< 説明を表示するラベル.
		private ChangeWindowComponent	m_placement_button_command = null;	//!< 決定ボタンのコマンド.
		private GuildRoomEdit.ISelectPlacementManager	m_select_placement_manager = null;	//!< 家具配置番号選択クラス.
		private int						m_room_size_id = 0;		//!< ルームサイズID.

		#endregion

		#region メソッド.

		/// <summary>
		/// コンストラクタ.
		/// </summary>
		public FurniturePlacementBarCommand(Camera camera, UILabel label, ChangeWindowComponent placement_button_command, GuildRoomEdit.ISelectPlacementManager select_placement_manager, int room_size_id)
		{
			m_camera	 				= camera;
			m_label 					= label;
			m_placement_button_command 	= placement_button_command;
			m_select_placement_manager 	= select_placement_manager;
			m_room_size_id				= room_size_id;
		}

		/// <summary>
		/// 実行.
		/// </summary>
		/// <param name="bar">バー.</param>
		public virtual void Execute(BarBase bar)
		{
			// The cast expects the bar to carry a FurniturePlacementBar component whose MetaData
			// is a BarMetaData.
			GuildRoomEdit.FurniturePlacementBar.BarMetaData	data = (GuildRoomEdit.FurniturePlacementBar.BarMetaData)bar.GetComponent<GuildRoomEdit.FurniturePlacementBar>().MetaData;

			// When no entry is found, the camera and placement number stay as they were, but the
			// label and button are still updated below.
			MyRoomFurniturePlacementElement	placement = GlobalResources.instance.myRoomFurniturePlacementData.Find(m_room_size_id, data.place_info.placement_no, (byte)data.category);
			if(placement != null){

				//確定ボタン.
				m_select_placement_manager.placement_no = data.place_info.placement_no;

				//カメラ位置影響.
				m_camera.transform.position = placement.camera_position;
				Vector3	position = placement.position;
				// The target is lifted to the camera's height, so LookAt sets only the yaw; the
				// next line then applies the stored pitch and zeroes the roll.
				position.y = m_camera.transform.position.y;
				m_camera.transform.LookAt(position);
				m_camera.transform.eulerAngles = new Vector3(placement.camera_rotate_x,m_camera.transform.eulerAngles.y,0);

				m_camera.fieldOfView = 60;

			}


			//ラベル.
			m_label.text = bar.GetComponent<GuildRoomEdit.FurniturePlacementBar>().name_label_text;

			//ボタン.
			switch(data.category){
			case FurnitureData.PlacementCategory.kCeiling:
				//天井.
				m_placement_button_command.next_window_type = (int)FurnitureData.UiWindow.CEILING_PLACEMENT;
				break;
			case FurnitureData.PlacementCategory.kWall:
				//壁.
				m_placement_button_command.next_window_type = (int)FurnitureData.UiWindow.WALL_PLACEMENT;
				break;
			};
		}

		#endregion
	}
}
