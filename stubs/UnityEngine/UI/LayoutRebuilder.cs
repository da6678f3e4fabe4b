// Stand-in for uGUI's LayoutRebuilder (UnityEngine.UI): rebuilds layouts at once, children first, and measures preferred sizes.
namespace UnityEngine.UI
{
    public class LayoutRebuilder
    {
        // Unity waits for the canvas update; here the layout that holds the rect is rebuilt at once.
        public static void MarkLayoutForRebuild(RectTransform rect)
        {
            if (rect == null) return;
            Transform root = rect;
            for (var t = rect.parent; t != null && t.GetComponent<LayoutGroup>() != null; t = t.parent) root = t;
            ForceRebuildLayoutImmediate(root as RectTransform);
        }

        public static void ForceRebuildLayoutImmediate(RectTransform layoutRoot)
        {
            if (layoutRoot != null) Rebuild(layoutRoot);
        }

        static void Rebuild(Transform t)
        {
            if (!t.gameObject.activeInHierarchy) return;
            for (int i = 0; i < t.childCount; i++) Rebuild(t.GetChild(i));
            var fitter = t.GetComponent<ContentSizeFitter>();
            if (fitter != null && fitter.enabled) fitter.SetLayout();
            var group = t.GetComponent<LayoutGroup>();
            if (group != null && group.enabled) group.SetLayout();
        }

        // The size a rect asks for on an axis: its LayoutElement's, else its layout group's, else its text's.
        internal static float GetSize(RectTransform rt, int axis, bool min)
        {
            var element = rt.GetComponent<LayoutElement>();
            if (element != null && element.enabled && axis == 1 && element.preferredHeight >= 0f && !min) return element.preferredHeight;
            var group = rt.GetComponent<LayoutGroup>();
            if (group != null && group.enabled) return group.GetPreferredSize(axis);
            var text = rt.GetComponent<Text>();
            if (text != null && text.enabled && !min) return axis == 0 ? text.preferredWidth : text.preferredHeight;
            return min ? 0f : rt.sizeDelta[axis];
        }
    }
}
