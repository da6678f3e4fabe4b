/*
 * Secondary bar that ignores calls while inactive, clamps to 0..1, hides its base object at zero,
 * and returns true only when it draws.
 */
using UnityEngine;

namespace UGUI
{
	public class SubProgressBar : ProgressBar
	{
        public override bool SetProgressValue(float value)
		{
            if (gameObject.activeSelf == false)
            {
                return false;
            }

			if (float.IsNaN(value))
			{
				value = 0f;
			}
			value = Mathf.Clamp(value, 0f, 1f);
			if (value == 0f)
			{
				BaseObj.SetActive(value: false);
				return false;
			}
			BaseObj.SetActive(value: true);
			UpdateProgressValue(value);
			return true;
		}
	}
}
