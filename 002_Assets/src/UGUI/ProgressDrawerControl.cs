/*
 * Mirrors the progress drawer's button image horizontally after each open or close finishes, with
 * x scale -1 when open and 1 when closed, applied after the base class handling.
 */
using UnityEngine;
using UnityEngine.UI;

namespace UGUI
{
    public class ProgressDrawerControl : DrawerControl
    {
        [SerializeField] private Image _buttonImage;

        private Image buttonImage
        {
            get { return _buttonImage; }
        }

        protected override void OnCloseFinish()
        {
            base.OnCloseFinish();
            buttonImage.transform.SetLocalScaleX(1);
        }

        protected override void OnOpenFinish()
        {
            base.OnOpenFinish();
            buttonImage.transform.SetLocalScaleX(-1);
        }
    }
}
