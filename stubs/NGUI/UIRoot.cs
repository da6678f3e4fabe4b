// Stand-in for NGUI's UIRoot (the top of the UI: scales it so that manualHeight pixels fill the screen height).
using UnityEngine;

public class UIRoot : MonoBehaviour
{
	public int manualHeight = 720;

	void Update()
	{
		if (manualHeight <= 0) return;
		float size = 2f / manualHeight;
		transform.localScale = new Vector3(size, size, size);
	}
}
