/*
 * Like the plain furniture preview info, but a room size id can replace both the preview setting
 * and the resource path. When the size entry exists, its GetPreviewSetting and GetResourcePath
 * supply those values. Otherwise the furniture's own values are used.
 */
namespace UGUI.Preview
{
public class MyRoomFurnitureStatusPreveiwInfo : StatusPreviewInfo
{
	private string m_title_text;
	private string m_status_text;
	private IPreviewStarter m_preview_starter;

	public MyRoomFurnitureStatusPreveiwInfo(int furniture_id, int myroom_size_id)
	{
		FurnitureElement f_element = GlobalResources.instance.furnitureData.Find(furniture_id);

		m_title_text = string.Empty;
		m_status_text = string.Empty;

		UGUI.Preview.PreviewStarterAssetBundle preview_starter = new UGUI.Preview.PreviewStarterAssetBundle();
		if (f_element != null)
		{
			PreviewSettingElement p_element = f_element.preview_element;
			// An unknown room size id leaves myRoomElement null, so the furniture defaults stay in
			// use.
			MyRoomSizeElement myRoomElement = GlobalResources.instance.myRoomSizeData.Find(myroom_size_id);
			if (myRoomElement != null)
			{
				p_element = myRoomElement.GetPreviewSetting(f_element);
			}

			m_title_text = f_element.name;
			m_status_text = f_element.description;
			preview_starter.resource_path = GetResourcePath(f_element, myRoomElement);
			preview_starter.previewSettingElement = p_element;
			preview_starter.change_preview_shader = false;
		}
		m_preview_starter = preview_starter;
	}

	/// <summary>
	/// Returns null for no furniture. With no size it returns the furniture's own path; otherwise
	/// the size entry decides the path.
	/// </summary>
	private string GetResourcePath(FurnitureElement furniture, MyRoomSizeElement size = null)
	{
		if(furniture == null) return null;
		if(size == null)
		{
			return furniture.resource_path;
		}
		else
		{
			return size.GetResourcePath(furniture);
		}
	}

	public string title_text { get { return m_title_text; } }
	public string status_text { get { return m_status_text; } }
	public IPreviewStarter preview_starter{ get { return m_preview_starter; } }
}
}
