// Stand-in for uGUI's LayoutElement (UnityEngine.UI): a preferred height for the layout (-1: none).
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    [RequireComponent(typeof(RectTransform))]
    public class LayoutElement : UIBehaviour
    {
        public virtual float preferredHeight { get; set; } = -1f;
    }
}
