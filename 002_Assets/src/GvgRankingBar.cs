/*
 * Fills and styles one row of a ranking list. Assigning RankInfo writes the name and point labels,
 * while Rank sets the rank label separately. SetLabelColor marks the player's own row, and
 * ChangeColor marks the selected row.
 */
using UnityEngine;

public class GvgRankingBar : MonoBehaviour
{
	[SerializeField]
	private UILabel rankLabel;
	[SerializeField]
	private UILabel nameLabel;
	[SerializeField]
	private UILabel pointLabel;
	[SerializeField]
	private UISlicedSprite BackSprite;
	private PvpTotalRanking m_RankInfo;
	private readonly Color32 MY_RANK_COLOR = new Color32(0, 255, 0, 255);

	public PvpTotalRanking RankInfo
	{
		get
		{
			return m_RankInfo;
		}

		set
		{
			m_RankInfo = value;

			// The setter leaves rankLabel untouched, so Rank must also be set. A null value throws
			// here.
			nameLabel.text = m_RankInfo.name;
			// For example, pvp_point 1200 shows as "1200P".
			pointLabel.text = m_RankInfo.pvp_point.ToString() + "P";
		}
	}

	public int Rank
	{
		set
		{
			rankLabel.text = value.ToString();
		}
	}
	
	public string Point
	{
		set
		{
			// Whichever of Point or RankInfo is set last decides the shown point text.
			pointLabel.text = value;
		}
	}

	public void SetLabelColor(bool IsOwn)
	{
		if(IsOwn == true)
		{
			rankLabel.color = MY_RANK_COLOR;
			nameLabel.color = MY_RANK_COLOR;
			pointLabel.color = MY_RANK_COLOR;
		}
		else
		{
			rankLabel.color = Color.white;
			nameLabel.color = Color.white;
			pointLabel.color = Color.white;
		}
	}

	public void ChangeColor( bool isSelect )
	{
		if (isSelect)
		{
			BackSprite.spriteName = "windowFrameWhite";
			BackSprite.color = new Color32(84, 255, 0, 80);
		}
		else
		{
			BackSprite.spriteName = "windowFrameBlack";
			BackSprite.color = new Color32(255, 255, 255, 255);
		}
	}
}
