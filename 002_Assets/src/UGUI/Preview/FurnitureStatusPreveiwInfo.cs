/*
 * Builds the title, description and preview starter for one furniture entry found by id. An
 * unknown id yields empty texts and a starter with no resource path or preview setting.
 */
namespace UGUI.Preview
{
public class FurnitureStatusPreveiwInfo : StatusPreviewInfo
{
	private string m_title_text;
	private string m_status_text;
	private IPreviewStarter m_preview_starter;

	public FurnitureStatusPreveiwInfo(int id)
	{
		// Find is assumed to return null for an unknown id, which the null check below relies on.
		FurnitureElement f_element = GlobalResources.instance.furnitureData.Find(id);

		m_title_text = string.Empty;
		m_status_text = string.Empty;

		// The starter is created even when the lookup fails, so preview_starter is never null for
		// callers.
		UGUI.Preview.PreviewStarterAssetBundle preview_starter = new UGUI.Preview.PreviewStarterAssetBundle();
		if (f_element != null)
		{
			m_title_text = f_element.name;
			m_status_text = f_element.description;
			preview_starter.resource_path = f_element.resource_path;
			preview_starter.previewSettingElement = f_element.preview_element;
			// Furniture previews keep their own shaders rather than switching to preview shaders.
			preview_starter.change_preview_shader = false;
		}
		m_preview_starter = preview_starter;
	}

	public string title_text { get { return m_title_text; } }
	public string status_text { get { return m_status_text; } }
	public IPreviewStarter preview_starter{ get { return m_preview_starter; } }
}
}
