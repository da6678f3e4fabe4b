/*
 * Displays one nearby character's name, level and short job name in three inspector-assigned
 * labels, refreshing them each time the character info property is set.
 */
using UnityEngine;

public class FriendSearchBar : MonoBehaviour
{
    [SerializeField]
    private UILabel m_NameLabel;

    [SerializeField]
    private UILabel m_LevelLabel;

    [SerializeField]
    private UILabel m_JobLabel;

    private NearCharacterInfoResponse.NearCharacterInfo m_CharInfo;

    public NearCharacterInfoResponse.NearCharacterInfo CharInfo
    {
        get { return m_CharInfo; }
        set
        {
            m_CharInfo = value;
            m_NameLabel.text = m_CharInfo.name;
            m_LevelLabel.text = m_CharInfo.level.ToString();
            // A job number of zero skips the lookup, so the job label keeps whatever text it last
            // held.
            if (m_CharInfo.job_no != 0)
            {
                m_JobLabel.text = GlobalResources.instance.featuresData.GetShortName(m_CharInfo.job_no);
            }
        }
    }
}
