// Stand-in for uGUI's ContentSizeFitter (UnityEngine.UI): sizes its RectTransform to its content's preferred size.
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    [RequireComponent(typeof(RectTransform))]
    public class ContentSizeFitter : UIBehaviour
    {
        public enum FitMode { Unconstrained, MinSize, PreferredSize }

        public FitMode horizontalFit { get; set; }
        public FitMode verticalFit { get; set; }

        internal void SetLayout()
        {
            var rt = transform as RectTransform;
            if (rt == null) return;
            var size = rt.sizeDelta;
            if (horizontalFit != FitMode.Unconstrained) size.x = LayoutRebuilder.GetSize(rt, 0, horizontalFit == FitMode.MinSize);
            if (verticalFit != FitMode.Unconstrained) size.y = LayoutRebuilder.GetSize(rt, 1, verticalFit == FitMode.MinSize);
            rt.sizeDelta = size;
        }

        void LateUpdate()
        {
            SetLayout();
        }
    }
}
