/*
 * Shows one ranking category as a clickable row. Assigning element writes its name to the title
 * label, and assigning packet writes the top score from the response. Clicking raises onClick with
 * the current element and packet, so listeners receive whatever was last assigned.
 */
using UnityEngine;

public class DefenseRankingKindBar : MonoBehaviour
{
	[SerializeField]
	private UILabel _titleLabel;

	[SerializeField]
	private UILabel _scoreLabel;

	private DefenseElement _element;

	private DefenseRankingResponsePacket _packet;

	private DefenseRankingTopWindow.BarClickEvent _onClick = new DefenseRankingTopWindow.BarClickEvent();

	private UILabel titleLabel => this._titleLabel;

	private UILabel scoreLabel => this._scoreLabel;

	public DefenseElement element
	{
		get
		{
			return this._element;
		}
		set
		{
			this._element = value;
			this.titleLabel.text = ((this._element != null) ? this._element.name : string.Empty);
		}
	}

	public DefenseRankingResponsePacket packet
	{
		get
		{
			return this._packet;
		}
		set
		{
			this._packet = value;
			// Only the first entry of dataS is displayed; a null packet or an empty dataS shows
			// the dash placeholder instead.
			if (this._packet != null && this._packet.dataS.Length > 0)
			{
				this.scoreLabel.text = this._packet.dataS[0].score.ToString();
			}
			else
			{
				this.scoreLabel.text = "------";
			}
		}
	}

	public virtual DefenseRankingTopWindow.BarClickEvent onClick => this._onClick;

	private void OnClick()
	{
		this.onClick.Invoke(this.element, this.packet);
	}
}
