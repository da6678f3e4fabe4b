/*
 * Shows one emotion entry as a row: setting Element fills the name and icon, IsShortcutRegist
 * shows or hides the shortcut mark, and ChangeColor switches the background between selected and
 * unselected looks.
 */
using UnityEngine;

public class EmotionBar : MonoBehaviour {
    [SerializeField] private UILabel m_EmotionNameLabel  = null;
    [SerializeField] private UISprite m_EmotionTexture  = null;
    [SerializeField] private UISlicedSprite m_Background = null;
    [SerializeField] private UILabel m_ShortcutMark = null;

    private EmotionElement m_Element = null;

    public EmotionElement Element{
        get{
            return m_Element;
        }
        set{
            m_Element = value;
            // A null element is stored but leaves the label and icon showing the previous
            // element's values.
            if (m_Element == null) {
                return;
            }

            m_EmotionNameLabel.text    = m_Element.emotion_name;
            // The icon always comes from emotion_atlas1, so iconPath must name a sprite in that
            // atlas.
            m_EmotionTexture.atlas      = AtlasResources.inst.emotion_atlas1;
            m_EmotionTexture.spriteName = m_Element.iconPath;
        }
    }

    public bool IsShortcutRegist {
        set {
            m_ShortcutMark.enabled = value;
        }
    }

    /// <summary>
    /// Selected rows get the white frame with a translucent green tint; unselected rows get the
    /// black frame untinted.
    /// </summary>
    public void ChangeColor( bool isSelect ){
        if( isSelect ){
            m_Background.spriteName  = "windowFrameWhite";
            m_Background.color = new Color32( 84, 255, 0, 80 );
        }else{
            m_Background.spriteName  = "windowFrameBlack";
            m_Background.color = new Color32( 255, 255, 255, 255 );
        }
    }
}
