/*
 * Shows a name and value pair in two labels set in the Inspector; SetLabel replaces both texts
 * together.
 */
using UnityEngine;

public class DefenseRewardScoreBar : MonoBehaviour {
	[SerializeField]
	private UILabel _nameLabel;
	private UILabel nameLabel { get { return _nameLabel; } }

	[SerializeField]
	private UILabel _valueLabel;
	private UILabel valueLabel { get { return _valueLabel; } }


	public void SetLabel(string name, string value) {
		nameLabel.text = name;
		valueLabel.text = value;
	}	
}
