/*
 * Unity component holding one CrystalCaseManager.CostItemInfo value that any code can read or
 * replace.
 */
using UnityEngine;

public class CrystalCaseCostItemInfoBar : MonoBehaviour
{
	public CrystalCaseManager.CostItemInfo CostItemInfo { get; set; }
}
