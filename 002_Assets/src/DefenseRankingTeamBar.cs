/*
 * Shows one team's ranking as a clickable row: rank, the leader's name and level taken from
 * firstCharaInfo, and score. ChangeColor toggles the selected look, and SetBestLabel reuses the
 * row for a best score. Clicking raises onClick with the stored DefenseRanking.
 */
using UnityEngine;

public class DefenseRankingTeamBar : MonoBehaviour
{
	[SerializeField]
	private UILabel _rankingLabel;

	[SerializeField]
	private UILabel _levelLabel;

	[SerializeField]
	private UILabel _leaderNameLabel;

	[SerializeField]
	private UILabel _scoreLabel;

	[SerializeField]
	private UISprite m_Background;

	private DefenseRanking _element;

	private DefenseRankingDetailWindow.TeamBarClickEvent _onClick = new DefenseRankingDetailWindow.TeamBarClickEvent();

	private UILabel rankingLabel => this._rankingLabel;

	private UILabel levelLabel => this._levelLabel;

	private UILabel leaderNameLabel => this._leaderNameLabel;

	private UILabel scoreLabel => this._scoreLabel;

	public DefenseRanking element
	{
		get
		{
			return this._element;
		}
		set
		{
			this._element = value;
			// A dataNo above zero marks a real entry; otherwise rank shows "-" and score shows the
			// dash placeholder.
			if (this._element.dataNo > 0)
			{
				this.rankingLabel.text = this._element.rankingRank.ToString();
				this.leaderNameLabel.text = this._element.firstCharaInfo.name;
				this.levelLabel.text = "Lv" + this._element.firstCharaInfo.level.ToString();
				this.scoreLabel.text = this._element.score.ToString();
			}
			else
			{
				this.rankingLabel.text = "-";
				this.leaderNameLabel.text = string.Empty;
				this.levelLabel.text = string.Empty;
				this.scoreLabel.text = "------";
			}
		}
	}

	public DefenseRankingDetailWindow.TeamBarClickEvent onClick => this._onClick;

	private void OnClick()
	{
		this.onClick.Invoke(this.element);
	}

	public void ChangeColor(bool isSelect)
	{
		// Selected uses the white frame tinted green at alpha 80 of 255; unselected uses the black
		// frame with opaque white.
		if (isSelect)
		{
			this.m_Background.spriteName = "windowFrameWhite";
			this.m_Background.color = new Color32(84, byte.MaxValue, 0, 80);
		}
		else
		{
			this.m_Background.spriteName = "windowFrameBlack";
			this.m_Background.color = new Color32(byte.MaxValue, byte.MaxValue, byte.MaxValue, byte.MaxValue);
		}
	}

	public void SetBestLabel(int score)
	{
		// The rank label is left as it was; a score of zero or less shows the dash placeholder.
		leaderNameLabel.text = StringTable.GetStringTable(5781u);
		levelLabel.text = string.Empty;
		if (score > 0)
		{
			scoreLabel.text = score.ToString();
		}
		else
		{
			scoreLabel.text = "------";
		}
	}
}
