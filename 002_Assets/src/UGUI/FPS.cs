/*
 * Shows the frame rate on a Text, averaging frames over windows of just over half a second of real
 * time.
 */
using UnityEngine;
using UnityEngine.UI;

namespace UGUI
{
	public class FPS : MonoBehaviour
	{
		[SerializeField]
		private Text _text;
		private Text text
		{
			get
			{
				return _text;
			}
		}

		public static void Create(CanvasManager.Layer layer)
		{
			UIUtil.CreateUI("UGUI/MainUI/FPSCounter", layer);
		}

		private const float checkInterval = 0.5f;
		private int frameCount;
		private float lastCheckTime;

		void Update()
		{
			frameCount++;
			float baseTime = Time.realtimeSinceStartup - lastCheckTime;

			// For example, 31 frames in 0.52 s gives 59.6, which is shown as "60 FPS".
			if(baseTime > checkInterval) {
				float fps = frameCount / baseTime;
				text.text = Mathf.RoundToInt(fps).ToString() + " FPS";

				frameCount = 0;
				lastCheckTime = Time.realtimeSinceStartup;
			}
		}
	}
}
