/*
 * Component that carries one ElementCaseManager cost-item record on its GameObject.
 */
using UnityEngine;

public class ElementCaseCostItemInfoBar : MonoBehaviour {

	public ElementCaseManager.CostItemInfo CostItemInfo
	{
		get;
		set;
	}
}
