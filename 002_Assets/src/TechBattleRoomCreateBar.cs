/*
 * Unity component whose two string properties read and write the text of two serialized labels,
 * plus a settable index.
 */
using UnityEngine;

public class TechBattleRoomCreateBar : MonoBehaviour
{
	[SerializeField] UILabel m_LeftLabel;
	[SerializeField] UILabel m_RightLabel;

	public string LeftText
	{
		get { return m_LeftLabel.text; }
		set { m_LeftLabel.text = value; }
	}

	public string RightText
	{
		get { return m_RightLabel.text; }
		set { m_RightLabel.text = value; }
	}

	/// <summary>
	/// Plain stored value, never read within this component.
	/// </summary>
	public int Idx { get; set; }
}
