/*
 * Builds a PreviewStarterAssetBundle for showing a monster-book model, one property at a time
 * through the IPreviewStarterAssetBundleBuilder methods. The constructor looks up the monster's
 * collection entry and its preview settings. CreatePreviewStarter must run before any Set method,
 * since each writes into m_preview_starter, and GetPreviewStarter returns the result. When the
 * monster id or its preview settings are missing, the matching setters leave the starter's
 * defaults untouched.
 */
using UGUI.Preview;

public class MobBookPreviewStarterBuilder : 
    IPreviewStarterAssetBundleBuilder
{
    private PreviewStarterAssetBundle m_preview_starter = null;
    //  プレビューモデルの見た目等を定義したクラス(MobBook.cs内部で使われているものとは別)
    private MonsterCollectsElement m_mob_book_element = null;
    /// <summary>
    /// Null when the monster entry is missing or yields no preview element; every setter reading it
    /// checks for that.
    /// </summary>
    private PreviewSettingElement m_preview_element = null;

    public MobBookPreviewStarterBuilder(int monster_id)
    {
        m_mob_book_element = GlobalResources.instance.monsterCollectsData.find(monster_id);
        if (m_mob_book_element != null)
        {
            m_preview_element = m_mob_book_element.GetPreviewElement();
        }
    }

    public void CreatePreviewStarter()
    {
        m_preview_starter = new PreviewStarterAssetBundle();
    }

    public void SetResourcePath()
    {
        // 常に通常モデルしか表示しない
        if (m_mob_book_element != null)
        {
            string mesh_name = m_mob_book_element.mesh_name;
            // Prefix, mesh name, separator, mesh name again: mesh m01 gives RESOURCE_PATH_MOB +
            // m01 + RESOURCE_PATH_SLASH + m01.
            m_preview_starter.resource_path = GameConstants.RESOURCE_PATH_MOB + mesh_name + GameConstants.RESOURCE_PATH_SLASH + mesh_name;
        }
    }

    public void SetStartAngle()
    {
        //　とりあえず一律20にしています。
        m_preview_starter.start_angle = 20.0f;
    }

    public void SetPerspectiveFlag()
    {
        if (m_preview_element != null)
        {
            m_preview_starter.is_orthographic = m_preview_element.is_orthographic;
        }
    }

    public void SetViewSize()
    {
        if (m_preview_element != null)
        {
            // One size feeds both field_of_view and full_size, so perspective and orthographic
            // previews share it.
            float view_size = m_preview_element.view_size;
            m_preview_starter.field_of_view = view_size;
            m_preview_starter.full_size = view_size;
        }
    }

    public void SetCameraPosition()
    {
        if (m_preview_element != null)
        {
            m_preview_starter.camera_position = m_preview_element.camera_position;
        }
    }

    public void SetCameraRotation()
    {
        if (m_preview_element != null)
        {
            m_preview_starter.camera_rotation = m_preview_element.camera_rotation;
        }
    }

    public void SetPreviewShaderFlag()
    {
        // Set unconditionally, even when no monster entry was found.
        m_preview_starter.change_preview_shader = true;
    }

    public PreviewStarterAssetBundle GetPreviewStarter()
    {
        return m_preview_starter;
    }
}
