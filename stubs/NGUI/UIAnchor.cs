// Stand-in for NGUI's UIAnchor (holds the camera it anchors to; nothing is laid out against a screen here).
using UnityEngine;

public class UIAnchor : MonoBehaviour
{
	public Camera uiCamera;
}
