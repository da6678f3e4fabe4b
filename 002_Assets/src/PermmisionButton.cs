/*
 * Flips a public flag on each click of this object.
 */
using UnityEngine;

public class PermmisionButton : MonoBehaviour
{
	public bool permmisionFlag = false;

	private void OnClick()
	{
		permmisionFlag = !permmisionFlag;
	}
}
