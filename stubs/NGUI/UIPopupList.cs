// Stand-in for NGUI's UIPopupList (a list of choices and the chosen one).
using System.Collections.Generic;
using UnityEngine;

public class UIPopupList : MonoBehaviour
{
	public List<string> items = new List<string>();
	// Label that shows the chosen item.
	public UILabel textLabel;
	// Space around the items of the opened list.
	public Vector2 padding = new Vector2(4f, 4f);

	[SerializeField] string mSelectedItem;

	public string selection { get { return mSelectedItem; } set { mSelectedItem = value; } }
}
