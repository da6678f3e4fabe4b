// Stand-in for NGUI's UIDragObject (the drag settings of an object that drags a target; no drags happen here).
using UnityEngine;

public class UIDragObject : MonoBehaviour
{
	public Transform target;
	public Vector3 scale = Vector3.one;
	public float scrollWheelFactor = 0f;
	public bool restrictWithinPanel = false;
	public float momentumAmount = 35f;
}
