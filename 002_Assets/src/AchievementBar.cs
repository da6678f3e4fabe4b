/*
 * Shows one achievement row: a name label, a cleared label, a present icon for a reward not yet
 * gained, and a background that changes when the row is selected. SetInfo sets the name and resets
 * the row to its uncleared look. Assign AchiveInfo before setting ClearFlag to true, because that
 * branch reads its clear info.
 */
using UnityEngine;

public class AchievementBar : MonoBehaviour {
	[SerializeField]
	private UILabel m_NameLabel;
	[SerializeField]
	private UILabel m_ClearLabel;
	[SerializeField]
	private UISprite m_PresentSprite;
	[SerializeField]
	private UISlicedSprite m_Background;

	private AchievementManager.AchievementInfo m_AchiveInfo;

	public AchievementManager.AchievementInfo AchiveInfo{ get { return m_AchiveInfo; } set { m_AchiveInfo = value; } }

	public string AchiveName{
		set{ m_NameLabel.text = value; }
	}

	public bool ClearFlag{
		set{
			if(value == false)
			{
				m_NameLabel.color = Color.gray;
				m_ClearLabel.enabled = false;
				RewardFlag = false;
			}
			else
			{
				// A row marked cleared whose info has no clear record falls back to the uncleared
				// look, through the false branch.
				if(m_AchiveInfo.clearInfo != null)
				{
					m_ClearLabel.enabled = true;
					m_NameLabel.color = Color.white;
					// When the reward is already gained, the present icon is hidden and ST_1062 is
					// shown. Otherwise the icon appears next to ST_1061.
					if(m_AchiveInfo.clearInfo.Value.gained)
					{
						RewardFlag = false;
						m_ClearLabel.text = StringTable.GetStringTable(StringTable.TableData.ST_1062);
					}
					else
					{
						RewardFlag = true;
						m_ClearLabel.text = StringTable.GetStringTable(StringTable.TableData.ST_1061);
					}
				}
				else
				{
					ClearFlag = false;
				}
			}
		}
	}

	public bool RewardFlag{
		set{ m_PresentSprite.enabled = value; }
	}

	public void SetInfo(AchievementElement ele) {
		AchiveName = ele.name;
		m_ClearLabel.enabled = false;
        RewardFlag = false;
	}

    public void ChangeColor(bool isSelect)
    {
      if (isSelect)
      {
        m_Background.spriteName = "windowFrameWhite";
        // The selected look is a white frame tinted semi-transparent green. The unselected look
        // uses an opaque white tint, which leaves the black frame unchanged.
        m_Background.color = new Color32(84, 255, 0, 80);
	  }
      else
      {
        m_Background.spriteName = "windowFrameBlack";
        m_Background.color = new Color32(255, 255, 255, 255); 
	  }
	}
}
