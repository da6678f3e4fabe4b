/*
 * Builds the title, description and asset-bundle preview settings for one furniture entry, found
 * by id in the global furniture table. The constructor does all the work once, and the three
 * read-only properties then hand the stored values to whatever shows the preview.
 */
using UnityEngine;
using UGUI.Preview;

public class FurnitureStatusPreveiwInfo : StatusPreviewInfo
{
	public FurnitureStatusPreveiwInfo( int id )
	{
		// Find may return null for an unknown id. The fields below start as empty text so the
		// object is still usable then, with a starter that keeps only its defaults.
		FurnitureElement element = GlobalResources.instance.furnitureData.Find( id );
		
		m_title_text	= string.Empty;
		m_status_text	= string.Empty;
		
		PreviewStarterAssetBundle starter = new PreviewStarterAssetBundle();
		
		if( null != element )
		{
			m_title_text	= element.name;
			m_status_text	= element.description;
			
			starter.resource_path	= element.resource_path;
			// The start angle is fixed at zero, so only the camera settings change from one
			// furniture entry to the next.
			starter.start_angle		= 0.0f;
			
			PreviewSettingElement previewSetting = element.preview_element;
			// With no preview setting, the camera fields keep the starter's defaults, but the
			// resource path and angle are still set.
			if ( null != previewSetting)
			{
				starter.is_orthographic		= previewSetting.is_orthographic;
				// The single view_size value drives both field_of_view and full_size.
				starter.field_of_view		= previewSetting.view_size;
				starter.full_size			= previewSetting.view_size;
				starter.camera_position		= previewSetting.camera_position;
				starter.camera_rotation		= previewSetting.camera_rotation;
				starter.DollyInLimit		= previewSetting.DollyInLimit;
				starter.DollyOutLimit		= previewSetting.DollyOutLimit;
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
	
	
	string				m_title_text;				// タイトルテキスト.
	string				m_status_text;				// ステータステキスト.
	IPreviewStarter		m_preview_starter;			// プレビュースターター
}
