/*
 * Builds the same title, description and preview starter as the plain furniture preview, but lets
 * a room-size entry replace both the camera setting and the model's resource path. The furniture
 * is looked up first, and the size entry is looked up only when the furniture exists. Each
 * replacement applies only when the size id resolves. The results are fixed at construction and
 * read through three properties.
 */
using UnityEngine;
using UGUI.Preview;

public class MyRoomFurnitureStatusPreveiwInfo : StatusPreviewInfo
{
	public MyRoomFurnitureStatusPreveiwInfo( int furniture_id, int myroom_size_id )
	{
		FurnitureElement element = GlobalResources.instance.furnitureData.Find( furniture_id );
		
		m_title_text	= string.Empty;
		m_status_text	= string.Empty;
		
		PreviewStarterAssetBundle starter = new PreviewStarterAssetBundle();
		
		if( null != element )
		{
			PreviewSettingElement previewSetting = element.preview_element;

			// When the size id resolves, the setting from its GetPreviewSetting replaces the
			// furniture's own, and the null check further down still guards the replaced value.
			MyRoomSizeElement myroom_size_element = GlobalResources.instance.myRoomSizeData.Find( myroom_size_id );
			if( myroom_size_element != null )
			{
				previewSetting = myroom_size_element.GetPreviewSetting( element );
			}
			
			m_title_text	= element.name;
			m_status_text	= element.description;
			
			// The size element may be null here. In that case GetResourcePath falls back to the
			// furniture's own resource_path, and otherwise the size entry picks the path.
			starter.resource_path	= GetResourcePath( element, myroom_size_element );
			starter.start_angle		= 0.0f;
			
			if ( null != previewSetting)
			{
				starter.is_orthographic = previewSetting.is_orthographic;
				starter.field_of_view	= previewSetting.view_size;
				starter.full_size		= previewSetting.view_size;
				starter.camera_position = previewSetting.camera_position;
				starter.camera_rotation = previewSetting.camera_rotation;
				starter.DollyInLimit	= previewSetting.DollyInLimit;
				starter.DollyOutLimit	= previewSetting.DollyOutLimit;
			}
			starter.change_preview_shader = false;
		}
		
		m_preview_starter = starter;
	}
	
	
	/// <summary>
	/// タイトルテキストアクセサ
	/// </summary>
	public string title_text
	{
		get { return m_title_text; }
	}

	/// <summary>
	/// ステータステキストアクセサ
	/// </summary>
	public string status_text
	{
		get { return m_status_text; }
	}
	
	/// <summary>
	/// プレビュースタータアクセサ
	/// </summary>
	public IPreviewStarter preview_starter
	{
		get { return m_preview_starter; }
	}

	/// <summary> 
	/// リソースパスを取得する
	/// default以外の値に変更したくない場合はnullにすること
	/// </summary>
	string GetResourcePath( FurnitureElement furniture, MyRoomSizeElement size = null )
	{
		// Returns null for a missing furniture. The constructor calls this only with a non-null
		// element.
		if ( null == furniture ) return null;

		string path = ( null == size ) ? furniture.resource_path : size.GetResourcePath( furniture );

		return path;
	}

	string				m_title_text;				// タイトルテキスト.
	string				m_status_text;				// ステータステキスト.
	IPreviewStarter		m_preview_starter;			// プレビュースターター
}
