/*
 * Serializable record of one focusable object and the objects reached from it by each direction.
 */
using UnityEngine;

// UIFocusableItemLinkManager で使うクラスです。
[System.Serializable]
public class UIFocusableItemLinkElem
{
	public GameObject owner;
	public GameObject link_up;
	public GameObject link_down;
	public GameObject link_right;
	public GameObject link_left;

	public UIFocusableItemLinkElem( GameObject _owner )
		: this( _owner, null, null, null, null )
	{
	}

	/// <summary>
	/// Parameter order is up, down, right, left, unlike the manager overload's up, down, left,
	/// right.
	/// </summary>
	public UIFocusableItemLinkElem( GameObject _owner, GameObject _link_up, GameObject _link_down, GameObject _link_right, GameObject _link_left )
	{
		this.owner = _owner;
		this.link_up = _link_up;
		this.link_down = _link_down;
		this.link_right = _link_right;
		this.link_left = _link_left;
	}
}
