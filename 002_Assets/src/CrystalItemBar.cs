/*
 * An item bar that can be darkened and show a cyan reason when its item cannot be selected.
 */
using UnityEngine;

public class CrystalItemBar : ItemBarBase
{
	[SerializeField]
	private UILabel centerLabel;

	public CrystalCaseManager.CostItemInfo CostItemInfo { get; set; }

	public void DisableSelect(string reason)
	{
		ChangeDark();
		centerLabel.enabled = true;
		centerLabel.text = reason;
		centerLabel.color = Color.cyan;
	}
}
