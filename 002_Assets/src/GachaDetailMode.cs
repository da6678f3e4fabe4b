/*
 * Holds the item bar and description panel that the gacha result window fills with the chosen
 * item's icon and text.
 */
using UnityEngine;
using UGUI;

public class GachaDetailMode : MonoBehaviour {
	[SerializeField]
	UGUI.DispItemBarBase dispItemBarBase;

	[SerializeField]
	UGUI.ItemDescPanel itemDescPanel;
	
	public UGUI.DispItemBarBase DispItemBarBase { get { return dispItemBarBase; } set { dispItemBarBase = value; } }
	public UGUI.ItemDescPanel ItemDescPanel { get { return itemDescPanel; } set { itemDescPanel = value; } }
}
