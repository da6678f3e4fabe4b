/*
 * Forwards an OnClick message to subscribers of OnClickEvent, if any.
 */
using System;
using UnityEngine;

public class UiDelegateComponent : MonoBehaviour
{
	public event Action OnClickEvent;

	void OnClick()
	{
		if (OnClickEvent != null)
		{
			OnClickEvent();
		}
	}
}
