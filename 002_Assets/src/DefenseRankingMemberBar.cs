/*
 * Shows one team member as a clickable row with name, level and job short name, filled in when
 * element is assigned. Clicking raises onClick with the stored CharaInfo so the detail window can
 * react to that member.
 */
using UnityEngine;

public class DefenseRankingMemberBar : MonoBehaviour
{
	[SerializeField]
	private UILabel _nameLabel;

	[SerializeField]
	private UILabel _levelLabel;

	[SerializeField]
	private UILabel _jobNameLabel;

	private DefenseRanking.CharaInfo _element;

	private DefenseRankingDetailWindow.MemberBarClickEvent _onClick = new DefenseRankingDetailWindow.MemberBarClickEvent();

	private UILabel nameLabel => this._nameLabel;

	private UILabel levelLabel => this._levelLabel;

	private UILabel jobNameLabel => this._jobNameLabel;

	public DefenseRanking.CharaInfo element
	{
		get
		{
			return this._element;
		}
		set
		{
			this._element = value;
			// A character_no of zero or less marks an empty slot and blanks all three labels; the
			// assigned value must be non-null because character_no is read directly.
			if (this._element.character_no > 0)
			{
				this.nameLabel.text = this._element.name;
				this.levelLabel.text = "Lv" + this._element.level.ToString();
				FeaturesElement featuresElement = GlobalResources.instance.featuresData.FindByJobID(this._element.job_no);
				this.jobNameLabel.text = ((featuresElement != null) ? featuresElement.shortname : string.Empty);
			}
			else
			{
				this.nameLabel.text = string.Empty;
				this.levelLabel.text = string.Empty;
				this.jobNameLabel.text = string.Empty;
			}
		}
	}

	public DefenseRankingDetailWindow.MemberBarClickEvent onClick => this._onClick;

	private void OnClick()
	{
		this.onClick.Invoke(this.element);
	}
}
