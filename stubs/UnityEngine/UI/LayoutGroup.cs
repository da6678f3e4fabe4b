// Stand-in for uGUI's layout groups (UnityEngine.UI): LayoutGroup, HorizontalOrVerticalLayoutGroup, Horizontal-, Vertical- and GridLayoutGroup.
// Each lays out its active children (top-left aligned, children keep their own size, a grid gives them its cell size)
// every frame after Update (as the canvas update does) and when LayoutRebuilder rebuilds it.
using System.Collections.Generic;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    [RequireComponent(typeof(RectTransform))]
    public abstract class LayoutGroup : UIBehaviour
    {
        public RectOffset padding { get; set; } = new RectOffset(0, 0, 0, 0);

        protected RectTransform rectTransform { get { return transform as RectTransform; } }

        internal List<RectTransform> rectChildren
        {
            get
            {
                var list = new List<RectTransform>();
                for (int i = 0; i < transform.childCount; i++)
                {
                    var child = transform.GetChild(i) as RectTransform;
                    if (child != null && child.gameObject.activeInHierarchy) list.Add(child);
                }
                return list;
            }
        }

        // Places the children; x and y are the distances of the child's top-left corner from the group's top-left corner.
        internal abstract void SetLayout();

        internal abstract float GetPreferredSize(int axis);

        protected void SetChild(RectTransform child, float x, float y, Vector2 size)
        {
            child.anchorMin = new Vector2(0f, 1f);
            child.anchorMax = new Vector2(0f, 1f);
            child.sizeDelta = size;
            var pivot = child.pivot;
            child.anchoredPosition = new Vector2(x + size.x * pivot.x, -(y + size.y * (1f - pivot.y)));
        }

        void LateUpdate()
        {
            SetLayout();
        }
    }

    public abstract class HorizontalOrVerticalLayoutGroup : LayoutGroup
    {
        public float spacing { get; set; }

        bool vertical { get { return this is VerticalLayoutGroup; } }

        internal override void SetLayout()
        {
            float pos = vertical ? padding.top : padding.left;
            foreach (var child in rectChildren)
            {
                var size = child.rect.size;
                if (vertical) SetChild(child, padding.left, pos, size);
                else SetChild(child, pos, padding.top, size);
                pos += (vertical ? size.y : size.x) + spacing;
            }
        }

        internal override float GetPreferredSize(int axis)
        {
            var children = rectChildren;
            float total = 0f;
            foreach (var child in children)
            {
                float size = child.rect.size[axis];
                total = (axis == 1) == vertical ? total + size : Mathf.Max(total, size);
            }
            if ((axis == 1) == vertical && children.Count > 1) total += spacing * (children.Count - 1);
            return total + (axis == 0 ? padding.left + padding.right : padding.top + padding.bottom);
        }
    }

    public class HorizontalLayoutGroup : HorizontalOrVerticalLayoutGroup
    {
    }

    public class VerticalLayoutGroup : HorizontalOrVerticalLayoutGroup
    {
    }

    public class GridLayoutGroup : LayoutGroup
    {
        public Vector2 cellSize { get; set; } = new Vector2(100f, 100f);
        public Vector2 spacing { get; set; }

        // As many columns as the group's width holds (at least one), filled row by row.
        int columns
        {
            get
            {
                float width = rectTransform.rect.width - padding.left - padding.right;
                return Mathf.Max(1, Mathf.FloorToInt((width + spacing.x + 0.001f) / (cellSize.x + spacing.x)));
            }
        }

        internal override void SetLayout()
        {
            var children = rectChildren;
            int cols = columns;
            for (int i = 0; i < children.Count; i++)
            {
                float x = padding.left + (i % cols) * (cellSize.x + spacing.x);
                float y = padding.top + (i / cols) * (cellSize.y + spacing.y);
                SetChild(children[i], x, y, cellSize);
            }
        }

        internal override float GetPreferredSize(int axis)
        {
            int count = rectChildren.Count;
            int cols = axis == 0 ? Mathf.CeilToInt(Mathf.Sqrt(count)) : columns;
            int lines = axis == 0 ? cols : (count + cols - 1) / cols;
            float size = lines > 0 ? lines * cellSize[axis] + (lines - 1) * spacing[axis] : 0f;
            return size + (axis == 0 ? padding.left + padding.right : padding.top + padding.bottom);
        }
    }
}
