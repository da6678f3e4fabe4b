/*
 * Displays one ranking row. Assigning element fills the rank, leader name and score labels, or
 * dashes for an empty entry. SetBestLabel reuses the row for the player's best score.
 */
using UnityEngine;

public class DefenseRewardTeamScoreBar : MonoBehaviour {
	[SerializeField]
	private UILabel _rankingLabel;
	private UILabel rankingLabel { get { return _rankingLabel; } }

	[SerializeField]
	private UILabel _leaderNameLabel;
	private UILabel leaderNameLabel { get { return _leaderNameLabel; } }

	[SerializeField]
	private UILabel _scoreLabel;
	private UILabel scoreLabel { get { return _scoreLabel; } }

	private DefenseRanking _element;
	public DefenseRanking element {
		get { return _element; }
		set {
			_element = value;
			
			// A dataNo of zero or below counts as an empty slot, so placeholders replace all three
			// labels.
			if (_element.dataNo > 0) {
				rankingLabel.text = _element.rankingRank.ToString();
				leaderNameLabel.text = _element.firstCharaInfo.name;
				scoreLabel.text = _element.score.ToString();
			} else {
				rankingLabel.text = "-";
				leaderNameLabel.text = string.Empty;
				scoreLabel.text = "------";
			}
		}
	}

	public void SetBestLabel(int score) {
		// The rank label is left untouched here; only the name and score change.
		leaderNameLabel.text = StringTable.GetStringTable((StringTable.TableData)5781);
		// Scores of zero or less show dashes, e.g. 0 gives "------" while 1200 gives "1200".
		if (score > 0) {
			scoreLabel.text = score.ToString();
		} else {
			scoreLabel.text = "------";
		}
	}
}
