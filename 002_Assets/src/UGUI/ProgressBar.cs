/*
 * Sizes a foreground RectTransform to a fraction of the full bar width and shows the value as a
 * whole percentage. The full width is read from progressBarTrans on first use and cached, so later
 * size changes to it are not picked up. SetProgressValue is the overridable entry and
 * UpdateProgressValue the shared drawing step for subclasses; UpdateGradeImagePosition, called
 * each frame by its owner, slides a grade image along the filled part.
 */
using UnityEngine;
using UnityEngine.UI;

namespace UGUI
{
    public class ProgressBar : MonoBehaviour
    {
        [SerializeField]
        private GameObject baseObj;

        [SerializeField]
        private RectTransform progressBarTrans;

        [SerializeField]
        private RectTransform barForeGroundTrans;

        [SerializeField]
        private RectTransform gradeImageTrans;

        [SerializeField]
        private Text progressNumText;

        [SerializeField]
        private float gradeSpeed;

        private float? barSizeX;

        public GameObject BaseObj
        {
            get
            {
                return baseObj;
            }
        }

        private float BarSizeX
        {
            get
            {
                if (!barSizeX.HasValue)
                {
                    barSizeX = progressBarTrans.sizeDelta.x;
                }
                return barSizeX.Value;
            }
        }

        private float BarForeGroundSizeX
        {
            get
            {
                return barForeGroundTrans.sizeDelta.x;
            }
            set
            {
                Vector2 sizeDelta = barForeGroundTrans.sizeDelta;
                sizeDelta.x = value;
                barForeGroundTrans.sizeDelta = sizeDelta;
            }
        }

        public virtual bool SetProgressValue(float value)
        {
            UpdateProgressValue(value);
            return true;
        }

        protected void UpdateProgressValue(float value)
        {
            BarForeGroundSizeX = BarSizeX * value;
            // Floor, not rounding: 0.999 shows 99%, and only 1 shows 100%.
            progressNumText.text = Mathf.Floor(value * 100f) + "%";
        }

        public void UpdateGradeImagePosition()
        {
            float num = gradeImageTrans.localPosition.x + gradeSpeed * Time.deltaTime;
            // Once the next x reaches the filled width the image jumps back to 0, so it loops
            // inside the filled part.
            if (BarForeGroundSizeX <= num)
            {
                gradeImageTrans.SetLocalPosX(0f);
            }
            else
            {
                gradeImageTrans.SetLocalPosX(num);
            }
        }
    }
}
