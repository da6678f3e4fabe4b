/*
 * Shows one team name and score in the PvP results, and SetMyInfoColor tints both labels green to
 * mark the player's own entry.
 */
using UnityEngine;

/// <summary>
/// 公式PvP結果Bar
/// </summary>
public class OfficialPvResultBar : MonoBehaviour
{
	[SerializeField]
	private UILabel NameLabel;
	[SerializeField]
	private UILabel ScoreLabel;

	private readonly Color32 MY_INFO_COLOR = new Color32(0, 255, 0, 255);

	public void SetMyInfoColor()
	{
		NameLabel.color = MY_INFO_COLOR;
		ScoreLabel.color = MY_INFO_COLOR;
	}

	public void SetInfo(string team_name , int score , float in_windowHalfSize)
	{
		NameLabel.text = team_name;
		ScoreLabel.text = score.ToString();
	}
}
