// Stand-in for NGUI's UIPopupList (a list of choices and the chosen one).
using System.Collections.Generic;
using UnityEngine;

public class UIPopupList : MonoBehaviour
{
	public List<string> items = new List<string>();

	[SerializeField] string mSelectedItem;

	public string selection { get { return mSelectedItem; } set { mSelectedItem = value; } }
}
