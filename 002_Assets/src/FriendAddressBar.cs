/*
 * Shows one friend's row in a list. Assigning friend data fills the name, player number, level and
 * job labels. Separate calls recolour the text and switch the background between selected and
 * unselected looks.
 */
using UnityEngine;

public class FriendAddressBar : MonoBehaviour {

    [SerializeField]
    private UILabel m_playerNoLabel;

    [SerializeField]
    private UILabel m_NameLabel;

    [SerializeField]
    private UILabel m_LevelLabel;

    [SerializeField]
    private UILabel m_JobLabel;

    [SerializeField]
    private UILabel m_LevelTextLabel;

    [SerializeField]
    private UISprite m_Background;

    private FriendInfo m_FriendInfo;

    private bool m_IsNotSelect;


    public FriendInfo _FriendInfo
    {
        get { return m_FriendInfo; }
        // Every assignment rewrites all four labels at once. A null value would fail when its
        // fields are read.
        set
        {
            m_FriendInfo = value;
            m_NameLabel.text = m_FriendInfo.inCharaName;
            // The string-table entry, passed through TrimDoubleQuotes, is the format pattern for
            // the character number.
            m_playerNoLabel.text = string.Format(
                StringTable.TrimDoubleQuotes(StringTable.GetStringTable(StringTable.TableData.UI_K_342)), m_FriendInfo.inCharaNo);
            m_LevelLabel.text = m_FriendInfo.inLevel.ToString();
            m_JobLabel.text = GlobalResources.instance.featuresData.GetShortName(m_FriendInfo.inJobNo);
        }
    }

    public bool IsNotSelect
    {
        get { return m_IsNotSelect; }
        set { m_IsNotSelect = value; }
    }

    /// <summary>
    /// The player number label and the background keep their colours.
    /// </summary>
    public void SetLabelColor(Color color)
    {
        m_NameLabel.color = color;
        m_LevelLabel.color = color;
        m_JobLabel.color = color;
        m_LevelTextLabel.color = color;
    }

    public void ChangeColor(bool isSelect)
    {
        // Selected rows get a green tint at alpha 80 of 255. Unselected rows get opaque white,
        // which leaves the sprite untinted.
        if (isSelect)
        {
            m_Background.spriteName = "windowFrameWhite";
            m_Background.color = new Color32(84, 255, 0, 80);
        }
        else
        {
            m_Background.spriteName = "windowFrameBlack";
            m_Background.color = new Color32(255, 255, 255, 255);
        }
    }
}
