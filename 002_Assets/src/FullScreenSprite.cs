/*
 * On Awake, scales the object to the UIRoot's manual height, with its width matched to the
 * screen's aspect ratio.
 */
using UnityEngine;

public class FullScreenSprite : MonoBehaviour {
	public UIRoot uiRoot;
	
	// Use this for initialization
	void Awake () {
		Resize();
	}
	
	private void Resize()
	{
		Vector3 scale = transform.localScale;
		scale.x = Screen.width * uiRoot.manualHeight / Screen.height;
		scale.y = uiRoot.manualHeight;
		transform.localScale = scale;
	}
}
