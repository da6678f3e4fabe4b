/*
 * Displays one row of a character selection list and keeps its bar number, player number and bar
 * type for the owning window. Select and NotSelect swap the background sprite and tint. SetInfo
 * fills the name and info text from a deleted-character record, and NotPlayerInfo blanks the row.
 * The info label has two layouts: the InfoInputLabel setter moves it to (-180, -20) at scale 26,
 * while NotPlayerInfo moves it to (-200, 0) at scale 28.
 */
using UnityEngine;

public class CharacterSelectBar : MonoBehaviour
{
    [SerializeField]
    private GameObject m_Back;
    [SerializeField]
    private GameObject m_infoInpurLabel;
    [SerializeField]
    private UILabel m_nameLabel;
    [SerializeField]
    private UISprite m_KeySprite;

    [SerializeField]
    private GameObject m_reincarnationRoot;
    [SerializeField]
    private UILabel m_reincarnationNumText;

    private Color m_OriginalColor;
    private int m_BarNo;

    private int m_PlayerNo; //キャラベル　XX人目

    private Color m_SelectColor;
    private CharacterSelectWindow.ChrSelectBarType m_BarType;

    public int BarNo
    {
        get { return m_BarNo; }
        set { m_BarNo = value; }
    }

    public int PlayerNo
    {
        get { return m_PlayerNo; }
        set { m_PlayerNo = value; }
    }

    public string InfoInputLabel
    {
        set
        {
            // Setting the text also applies the filled-row layout, so assigning it after
            // NotPlayerInfo restores that position and scale.
            m_infoInpurLabel.GetComponent<UILabel>().text = value;
            m_infoInpurLabel.transform.SetLocalPosX(-180);
            m_infoInpurLabel.transform.SetLocalPosY(-20);
            m_infoInpurLabel.transform.localScale = new Vector3(26, 26, 1);
        }
    }

    public string NameLabel
    {
        set { m_nameLabel.text = value; }
    }

    public CharacterSelectWindow.ChrSelectBarType BarType
    {
        get { return m_BarType; }
        set { m_BarType = value; }
    }
    public UISprite KeySprite
    {
        get { return m_KeySprite; }
    }

    private void Awake()
    {
        m_PlayerNo = 0;
        // The selection tint has red 84, green 255 and alpha 80 of 255, so the highlighted frame
        // stays semi-transparent.
        m_SelectColor = new Color32(84, 255, 0, 80);

        // The key sprite starts hidden and SetCharaExtentionBar turns it back on. The null check
        // lets rows without a key sprite skip this step.
        if (m_KeySprite != null)
        {
            m_KeySprite.enabled = false;
        }
    }

    public void Select()
    {
        m_Back.GetComponent<UISlicedSprite>().spriteName = "windowFrameWhite";
        m_Back.GetComponent<UISlicedSprite>().color = m_SelectColor;
    }

    public void NotSelect()
    {
        m_Back.GetComponent<UISlicedSprite>().spriteName = "windowFrameBlack";
        m_Back.GetComponent<UISlicedSprite>().color = Color.white;
    }

    public void NotPlayerInfo()
    {
        m_nameLabel.text = string.Empty;
        m_infoInpurLabel.transform.SetLocalPosX(-200);
        m_infoInpurLabel.transform.SetLocalPosY(0);
        m_infoInpurLabel.transform.localScale = new Vector3(28, 28, 1);
        SetReincarnationNum(0);
    }

    public void SetCharaExtentionBar()
    {
        m_KeySprite.enabled = true;
        m_infoInpurLabel.GetComponent<UILabel>().color = Color.yellow;
    }

    public void SetReincarnationNum(int reincarnationNum)
    {
        m_reincarnationRoot.SetActive(false);
    }

    public void SetInfo( ref DeleteChrListResponse.DeleteCharacterInfo deletedCharaInfo)
    {
        NameLabel = deletedCharaInfo.name;
        // PlayerNo must be set before the format below, which reads it back. For 12345 the
        // "{0:#,0}" pattern gives 12,345, using the current culture's grouping.
        PlayerNo = deletedCharaInfo.number;

        string fullName = GlobalResources.instance.featuresData.GetFullName(deletedCharaInfo.feature_no);
        SetReincarnationNum(deletedCharaInfo.reincarnationCount);

        string playerNo = string.Format(StringTable.GetStringTable(StringTable.TableData.CHR_PLAYER_NO_OF), 
                                                        string.Format("{0:#,0}", PlayerNo));

        // Builds two lines: the player-number text, then for example "Lv50 " followed by the full
        // name looked up from feature_no.
        string infoLabel = string.Format("{0}\nLv{1} {2}",
                                        playerNo,
                                        deletedCharaInfo.level,
                                        fullName);

        InfoInputLabel = infoLabel;
    }
}
