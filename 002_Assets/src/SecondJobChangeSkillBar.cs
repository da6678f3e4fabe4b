/*
 * Acts as one skill row. Assigning SkillNode loads the skill's icon, points the frame at the same
 * atlas and shows the skill's name. Select and NonSelect change only the background.
 */
using UnityEngine;

public class SecondJobChangeSkillBar : ScrollBarBase {
    [SerializeField]
    private UISprite m_Icon;
    [SerializeField]
    private UISprite m_Frame;
    [SerializeField]
    private UISprite m_BackSprite;

    private SkillTreeNodeElement m_SkillNode;
    public SkillTreeNodeElement SkillNode
    {
        get
        {
            return m_SkillNode;
        }
        set
        {
            m_SkillNode = value;
            AtlasResources.inst.SetSkillSpriteAtlas(m_Icon, value.skillItem.icon_texture_name);
            // This must come after SetSkillSpriteAtlas, because the frame copies whatever atlas
            // the icon holds and its "waku" sprite is looked up there.
            m_Frame.atlas = m_Icon.atlas;
            m_Frame.spriteName = "waku";

            NameLabel.text = value.skillItem.japanese_name;
        }
    }

    public UISprite Icon
    {
        get
        {
            return m_Icon;
        }
        set
        {
            // Replacing the icon here does not reload the skill texture or re-sync the frame's
            // atlas.
            m_Icon = value;
        }
    }

    // Use this for initialization
    void Start () {
        GetPanelRange();
    }

    // Update is called once per frame
    void Update () {
    }

    public void Select() {
        m_BackSprite.color = SELECT_COLOR;
        m_BackSprite.spriteName = SELECT_SPRITE;
    }

    public void NonSelect() {
        m_BackSprite.color = NON_SELECT_COLOR;
        m_BackSprite.spriteName = NON_SELECT_SPRITE;
    }
}
