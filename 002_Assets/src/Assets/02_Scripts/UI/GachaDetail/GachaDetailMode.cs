using UnityEngine;
using UGUI;

public class GachaDetailMode : MonoBehaviour {
	[SerializeField]
	DispItemBarBase dispItemBarBase;

	[SerializeField]
	ItemDescPanel itemDescPanel;
	
	public DispItemBarBase DispItemBarBase { get { return dispItemBarBase; } set { dispItemBarBase = value; } }
	public ItemDescPanel ItemDescPanel { get { return itemDescPanel; } set { itemDescPanel = value; } }
}
