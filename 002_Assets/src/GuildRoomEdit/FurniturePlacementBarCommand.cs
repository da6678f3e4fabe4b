/*
 * When a furniture placement bar is clicked, this points the camera at that placement, records it
 * as selected, shows the bar's name and sets the window the placement button opens next. Selection
 * and camera change only when the lookup finds an element; the label and window type update either
 * way.
 */
using GuildRoom;
using UnityEngine;


namespace GuildRoomEdit
{

public class FurniturePlacementBarCommand : IBarCommand
{
	private Camera	m_camera	= null;
	private UILabel	m_label	= null;
	private ChangeWindowComponent	m_placement_button_command	= null;
	private ISelectPlacementManager	m_select_placement_manager	= null;

	public FurniturePlacementBarCommand( Camera camera, UILabel label, ChangeWindowComponent placement_button_command, ISelectPlacementManager select_placement_manager ){
		m_camera					= camera;
		m_label						= label;
		m_placement_button_command	= placement_button_command;
		m_select_placement_manager	= select_placement_manager;
	}

	// BarがClickされたときに、引数が渡される。
	public virtual void Execute(BarBase bar){
		FurniturePlacementBar.BarMetaData meta_data = (FurniturePlacementBar.BarMetaData)bar.GetComponent<FurniturePlacementBar>().MetaData;
		// The lookup uses the placement number together with the category narrowed to a byte.
		FurniturePlacementElement element = GlobalResources.instance.furniturePlacementData.Find( meta_data.place_info.placement_no , (byte)meta_data.category );
		if( element != null )
		{
			m_select_placement_manager.placement_no = meta_data.place_info.placement_no;
			m_camera.transform.position = element.camera_position;
			Vector3 look_position = element.position;
			// Raising the target to camera height makes LookAt set only yaw. The next line then
			// applies the stored pitch and zeroes roll.
			look_position.y = m_camera.transform.position.y;
			m_camera.transform.LookAt(look_position);
			m_camera.transform.eulerAngles = new Vector3( element.camera_rotate_x , m_camera.transform.eulerAngles.y , 0 );
			m_camera.fieldOfView = 60.0f;
		}

		m_label.text = bar.GetComponent<FurniturePlacementBar>().name_label_text;
		// Categories other than wall and ceiling leave next_window_type unchanged.
		switch( meta_data.category )
		{
		case FurnitureData.PlacementCategory.kWall:
			m_placement_button_command.next_window_type = (int)FurnitureData.UiWindow.WALL_PLACEMENT;
			break;
		case FurnitureData.PlacementCategory.kCeiling:
			m_placement_button_command.next_window_type = (int)FurnitureData.UiWindow.CEILING_PLACEMENT;
			break;
		default:
			break;
		}
	}
}


}
