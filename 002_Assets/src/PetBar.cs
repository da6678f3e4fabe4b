/*
 * Shows one owned pet as a list row: icon, name, level, rank stars, lock mark and, when the pet is
 * assigned to a character for earning, a label naming that character. Assigning PetData is the
 * entry point: it looks up the master element, which sets the name, icon and stars, and then fills
 * the level and earning labels. Awake collects the star sprites before any data is set.
 * ChangeColor marks selection on the background, and ChangeNoneBar and ChangeNormal switch the row
 * to a non-clickable message row and back.
 */
using UnityEngine;
using System.Collections.Generic;

public class PetBar : MonoBehaviour 
{
    public static readonly string BAR_RES_PATH = "ui/PetWindow/PetBar";

    [SerializeField] private UILabel m_NameLabel;

    [SerializeField] private UILabel m_LvLabel;

    [SerializeField] private UILabel m_TakingLabel;

    [SerializeField] private UISprite m_IconSprite;

    [SerializeField] private UISprite m_IconWaku;

    [SerializeField] private UISprite m_KeySprite;

    [SerializeField] private UISprite m_BackSprite;

    [SerializeField] private UIGrid m_RankRoot;

    /// <summary>
    /// Filled in Awake from m_RankRoot's children, indexed in child order.
    /// </summary>
    private List<UISprite> m_StarIconList;

    private PetsElement m_Element;

    private PetData m_PetData;

    public UILabel LvLabel
    {
        get
        {
            return m_LvLabel;
        }

        set
        {
            m_LvLabel = value;
        }
    }

    /// <summary>
    /// 稼ぎ用
    /// </summary>
    public UILabel TakingLabel
    {
        get
        {
            return m_TakingLabel;
        }

        set
        {
            m_TakingLabel = value;
        }
    }

    public UISprite IconSprite
    {
        get
        {
            return m_IconSprite;
        }

        set
        {
            m_IconSprite = value;
        }
    }

    public UISprite KeySprite
    {
        get
        {
            return m_KeySprite;
        }

        set
        {
            m_KeySprite = value;
        }
    }
	
	public PetsElement Element 
	{
		get
		{
			return m_Element;
		}
		
		set
		{
            m_Element = value;
			if(m_Element != null)
			{
				m_NameLabel.text = m_Element.pet_name;
                m_IconSprite.spriteName = m_Element.icon_path;

                int iconIndex = ItemData.CalcRankIconIndex(m_Element.rank);
                // Remainder of rank within its icon tier: rank 7 with LankDispMax 5 and icon index
                // 1 lights the first 2 stars with LankIconName[1]; the rest are hidden.
                int dispCount = m_Element.rank - ItemData.LankDispMax * iconIndex;
                for (int i = 0; i < m_StarIconList.Count; ++i)
                {
                    if (i < dispCount)
                    {
                        m_StarIconList[i].gameObject.SetActive(true);
                        m_StarIconList[i].enabled = true;
                        m_StarIconList[i].spriteName = ItemData.LankIconName[iconIndex];
                    }
                    else
                    {
                        m_StarIconList[i].gameObject.SetActive(false);
                        m_StarIconList[i].enabled = false;
                    }
                }
			}
		}
	}

    public PetData PetData
    {
        get
        {
            return m_PetData;
        }

        set
        {
            m_PetData = value;
            // Entries with pet_no 0 or below change nothing here, so the row keeps whatever it
            // showed before.
            if (0 < m_PetData.pet_no)
            {
                PetsElement pet = GlobalResources.instance.petsData.find(m_PetData.pet_no);
                Element = pet;
                this.KeySprite.enabled = m_PetData.lock_flg;
                //Lvの値を格納
                m_LvLabel.text = string.Format("Lv{0}", m_PetData.st_lv);
                // The earning label shows only when the pet has a taking mode, a positive
                // character number and a loaded character list packet.
                if (m_PetData.taking_mode == PetData.TakingMode.None || m_PetData.taking_character_no <= 0 || CharacterSelectWindow.m_ChrListResPacket == null)
                {
                    // m_TakingLabel may be unassigned, so both branches check it for null.
                    if(m_TakingLabel != null)
                        m_TakingLabel.enabled = false;
                }
                else
                {
                    if (m_TakingLabel != null)
                    {
                        m_TakingLabel.enabled = true;
                        // The table string is a format with one slot, which is filled with the
                        // character's name.
                        m_TakingLabel.text = string.Format(StringTable.GetStringTable(StringTable.TableData.PET_YIELD_USING_MES), 
                                                           CommonUtil.GetUnlockEquipLvItemCharaNameFromCharaNo(m_PetData.taking_character_no));
                    }
                       
                }
            }
        }
    }

    void Awake()
    {
        m_StarIconList = new List<UISprite>();
        for (int i = 0; i < m_RankRoot.transform.childCount; ++i)
        {
            var dispObj = m_RankRoot.transform.GetChild(i).gameObject;
            var icon = dispObj.GetComponent<UISprite>();
            m_StarIconList.Add(icon);
            dispObj.SetActive(false);
        }
    }

    public void ChangeColor( bool isSelect )
    {
        if( isSelect ){
            // A selected row gets the white frame tinted translucent green (alpha 80 of 255);
            // otherwise the opaque black frame is used.
            m_BackSprite.spriteName = "windowFrameWhite";
            m_BackSprite.color = new Color32( 84,255,0,80 );
        }else{
            m_BackSprite.spriteName = "windowFrameBlack";
            m_BackSprite.color = new Color32( 255,255,255,255 );
        }
    }

    /// <summary>
    /// Hides the level, frame, lock mark, icon and all stars, writes msg into the name label and
    /// turns the collider off so the row gets no clicks.
    /// </summary>
    public void ChangeNoneBar( string msg )
    {
        m_IconSprite.spriteName = "skill";
        m_NameLabel.text = msg;
        m_LvLabel.enabled = false;
        m_IconWaku.enabled = false;
        m_KeySprite.enabled = false;
        this.IconSprite.enabled = false;
        gameObject.GetComponent<Collider>().enabled = false;
        foreach(var starIcon in m_StarIconList)
        {
            starIcon.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Reverses ChangeNoneBar's visibility and collider changes and clears the name; the stars stay
    /// hidden until PetData or Element is assigned again.
    /// </summary>
    public void ChangeNormal()
    {
        m_IconSprite.spriteName = "skill";
        m_NameLabel.text = string.Empty;
        m_LvLabel.enabled = true;
        m_IconWaku.enabled = true;
        m_KeySprite.enabled = true;
        this.IconSprite.enabled = true;
        gameObject.GetComponent<Collider>().enabled = true;
    }
}
