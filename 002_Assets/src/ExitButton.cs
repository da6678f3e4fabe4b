/*
 * Invokes OnDestroyEvent when Unity destroys this component.
 */
using System;
using UnityEngine;

public class ExitButton : MonoBehaviour
{
	public Action OnDestroyEvent;

	private void OnDestroy()
	{
		this.OnDestroyEvent();
	}
}
