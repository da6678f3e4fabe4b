// Stand-in for NGUI's UIViewport (fits this object's camera to the screen rectangle between two UI corners).
using UnityEngine;

public class UIViewport : MonoBehaviour
{
	public Camera sourceCamera;
	public Transform topLeft;
	public Transform bottomRight;
	// Orthographic size of the camera for a full-screen rectangle.
	public float fullSize = 1f;

	void LateUpdate()
	{
		Camera cam = NGUITools.Find<Camera>(gameObject);
		if (cam == null || sourceCamera == null || topLeft == null || bottomRight == null) return;
		Vector3 tl = sourceCamera.WorldToScreenPoint(topLeft.position);
		Vector3 br = sourceCamera.WorldToScreenPoint(bottomRight.position);
		Rect rect = new Rect(tl.x / Screen.width, br.y / Screen.height, (br.x - tl.x) / Screen.width, (tl.y - br.y) / Screen.height);
		cam.rect = rect;
		cam.orthographicSize = fullSize * rect.height;
	}
}
