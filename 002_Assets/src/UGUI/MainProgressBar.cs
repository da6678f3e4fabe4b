/*
 * Main loading bar: clamps values to 0.01..1, draws only on change, and animates a dotted loading
 * label.
 */
using System.Text;
using UnityEngine;
using UnityEngine.UI;

namespace UGUI
{
	public class MainProgressBar : ProgressBar
	{
		private float prevValue;

	    [SerializeField]
        private Text loadingText;
	    
		public override bool SetProgressValue(float value)
		{
			if (float.IsNaN(value))
			{
				value = 0.01f;
			}
			value = Mathf.Clamp(value, 0.01f, 1f);
			// prevValue starts at 0, below the clamp floor, so the first call always draws.
			if (prevValue != value)
			{
				prevValue = value;
				UpdateProgressValue(value);
				return true;
			}
			return false;
		}

        private void Update()
	    {
            if (loadingText != null)
            {
                // Fraction of the second over 0.25 gives 0 to 3; at 0.6 s it is 2, so the label
                // reads loading..
                int count = (int)(Time.realtimeSinceStartup % 1f / 0.25f);

                var str = new StringBuilder("loading");
                for (int i = 0; i < count; ++i)
                {
                    str.Append(".");
                }
                loadingText.text = str.ToString();
            }
        }
	}
}
