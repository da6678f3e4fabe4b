/*
 * Shows one material pet as a list row: name with level, icon, the experience it would give, rank
 * stars and a lock mark. Setting PetData looks up the pet's master element, and the Element setter
 * fills the labels and stars, so PetData is the entry point and Element relies on m_PetData being
 * set first. Awake collects the star sprites before any data arrives. The other methods switch the
 * row between selectable, greyed out with a reason, and empty-slot states.
 */
using UnityEngine;
using System.Collections.Generic;

public class MaterialPetBar : MonoBehaviour
{
    public static readonly string BAR_RES_PATH = "ui/PetWindow/MaterialPetBar";

    [SerializeField] private UILabel m_NameLabel;

    [SerializeField] private UILabel m_ExpLabel;

    [SerializeField] private UISprite m_IconSprite;

    [SerializeField] private UISprite m_IconWaku;

    [SerializeField] private UISprite m_KeySprite;

    [SerializeField] private UISprite m_BackSprite;

    [SerializeField] private UIGrid m_RankRoot;

    [SerializeField] private UILabel m_DescLabel;

    /// <summary>
    /// Filled in Awake from m_RankRoot's children in child order; the Element setter shows the
    /// first few of them.
    /// </summary>
    private List<UISprite> m_StarIconList;

    private PetsElement m_Element;

    private PetData m_PetData;

    private ItemBarCommonParts commonParts;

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
                m_NameLabel.text = m_Element.pet_name + " Lv" + m_PetData.st_lv;
                m_IconSprite.spriteName = m_Element.icon_path;

                // Lookup keyed by the pet's experience table number and current level; when no row
                // matches, only material_exp counts.
                var petLevelData = GlobalResources.instance.petLevelsData.find((short)m_Element.exp_table_no, (short)m_PetData.st_lv);
                int getTotalExp = 0;
                if (petLevelData != null)
                {
                    getTotalExp = m_PetData.st_exp + petLevelData.total_exp;
                }
                // Integer division: st_exp 50 with total_exp 250 gives 300 / 3 = 100, and with
                // material_exp 20 the label reads "120 Exp"; #,0 adds digit grouping.
                m_ExpLabel.text = string.Format("{0:#,0} Exp", (m_Element.material_exp + getTotalExp / 3));

                int iconIndex = ItemData.CalcRankIconIndex(m_Element.rank);
                // Stars within the current icon tier: with LankDispMax 5 and an icon index of 1,
                // rank 7 lights 2 stars drawn with LankIconName[1].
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
            // A pet_no of 0 or less leaves Element and the labels as they were, though the lock
            // mark still follows lock_flg.
            if (0 < m_PetData.pet_no)
            {
                PetsElement pet  = 
                    GlobalResources.instance.petsData.find(m_PetData.pet_no);
                Element = pet;
            }
            this.m_KeySprite.enabled = m_PetData.lock_flg;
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
        commonParts.GetRankIcon(m_RankRoot, null);
    }

    public void ChangeColor( bool isSelect )
    {
        if (isSelect)
        {
            m_IconSprite.color = m_NameLabel.color = m_KeySprite.color = m_IconWaku.color = m_IconSprite.color = m_ExpLabel.color = Color.white;
            commonParts.ChangeColor(Color.white);
        }
        else
        {
            m_IconSprite.color = m_NameLabel.color = m_KeySprite.color = m_IconWaku.color = m_IconSprite.color = m_ExpLabel.color = Color.gray;
            commonParts.ChangeColor(Color.gray);
        }
    }

    /// <summary>
    /// Greys the row and shows the reason in cyan; EnableSelect hides the reason again but keeps
    /// its text.
    /// </summary>
    public void DisableSelect(string reason)
    {
        this.ChangeColor(false);
        m_DescLabel.enabled = true;
        m_DescLabel.text = reason;
        m_DescLabel.color = Color.cyan;
    }

    public void EnableSelect()
    {
        this.ChangeColor(true);
        m_DescLabel.enabled = false;
    }

    /// <summary>
    /// Hides the pet parts and shows desc as the row's only text, in the label's current colour.
    /// </summary>
    public void NotExist(string desc)
    {
        EnebleObjct(false);
        m_DescLabel.text = desc;
    }

    public void ChangeNormal()
    {
        EnebleObjct(true);
        this.ChangeColor(true);
        m_DescLabel.color = Color.white;
        // Reassigning the same data redraws the name, stars and lock mark through the PetData
        // setter.
        this.PetData = m_PetData;
        gameObject.GetComponent<Collider>().enabled = true;
    }

    private void EnebleObjct(bool enable)
    {
        m_DescLabel.enabled = !enable;
        m_IconSprite.enabled = enable;
        m_IconWaku.enabled = enable;
        // The lock mark comes back only when the pet is locked.
        m_KeySprite.enabled = enable && m_PetData.lock_flg;
        m_NameLabel.enabled = enable;
        m_ExpLabel.enabled = enable;
        m_RankRoot.enabled = enable;
    }
}
