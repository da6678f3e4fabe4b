// Stand-in for uGUI's ScrollRect (UnityEngine.UI): normalized positions read from and written to the content's place in the viewport.
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    [RequireComponent(typeof(RectTransform))]
    public class ScrollRect : UIBehaviour
    {
        public RectTransform content;
        public RectTransform viewport;
        public bool horizontal = true;
        public bool vertical = true;

        public float horizontalNormalizedPosition { get { return GetNormalized(0); } set { SetNormalized(value, 0); } }
        public float verticalNormalizedPosition { get { return GetNormalized(1); } set { SetNormalized(value, 1); } }

        RectTransform viewRect { get { return viewport != null ? viewport : transform as RectTransform; } }

        // The content's and the view's extent on an axis, in the view's space.
        void GetBounds(int axis, out float contentMin, out float contentMax, out float viewMin, out float viewMax)
        {
            var view = viewRect;
            var r = view.rect;
            viewMin = axis == 0 ? r.xMin : r.yMin;
            viewMax = axis == 0 ? r.xMax : r.yMax;
            var corners = new Vector3[4];
            content.GetWorldCorners(corners);
            contentMin = float.MaxValue;
            contentMax = float.MinValue;
            foreach (var c in corners)
            {
                float v = view.InverseTransformPoint(c)[axis];
                contentMin = Mathf.Min(contentMin, v);
                contentMax = Mathf.Max(contentMax, v);
            }
        }

        // 0 shows the content's start (left / bottom), 1 its end (right / top).
        float GetNormalized(int axis)
        {
            if (content == null) return 0f;
            float contentMin, contentMax, viewMin, viewMax;
            GetBounds(axis, out contentMin, out contentMax, out viewMin, out viewMax);
            float hidden = (contentMax - contentMin) - (viewMax - viewMin);
            if (Mathf.Approximately(hidden, 0f) || hidden < 0f) return viewMin > contentMin + 0.001f ? 1f : 0f;
            return (viewMin - contentMin) / hidden;
        }

        void SetNormalized(float value, int axis)
        {
            if (content == null) return;
            float contentMin, contentMax, viewMin, viewMax;
            GetBounds(axis, out contentMin, out contentMax, out viewMin, out viewMax);
            float hidden = (contentMax - contentMin) - (viewMax - viewMin);
            float wantedMin = viewMin - value * hidden;
            float offset = wantedMin - contentMin;
            if (Mathf.Abs(offset) < 0.001f) return;
            var pos = content.anchoredPosition;
            pos[axis] += offset;
            content.anchoredPosition = pos;
        }
    }
}
