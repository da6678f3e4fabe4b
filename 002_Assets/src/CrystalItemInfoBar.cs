/*
 * Attaches crystal item data to a bar, whose type starts as CrystalItem when Awake runs.
 */
using UnityEngine;

public class CrystalItemInfoBar : MonoBehaviour
{
	public enum BarType
	{
		CrystalItem,
		Expand
	}

	public CrystalCaseManager.CrystalItemInfo CrystalItemInfo { get; set; }

	public BarType Type { get; set; }

	private void Awake()
	{
		Type = BarType.CrystalItem;
	}
}
