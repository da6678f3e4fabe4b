// Stand-in for uGUI's Dropdown (UnityEngine.UI): the template and the overridable steps that build and remove its list.
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    [RequireComponent(typeof(RectTransform))]
    public class Dropdown : Selectable
    {
        public class DropdownItem : MonoBehaviour
        {
            public Toggle toggle;

            public RectTransform rectTransform { get { return transform as RectTransform; } }
        }

        public RectTransform template;

        protected virtual GameObject CreateBlocker(Canvas rootCanvas)
        {
            var blocker = new GameObject("Blocker");
            blocker.transform.SetParent(rootCanvas.transform, false);
            return blocker;
        }

        protected virtual void DestroyBlocker(GameObject blocker)
        {
            Destroy(blocker);
        }

        protected virtual GameObject CreateDropdownList(GameObject template)
        {
            var list = Instantiate(template);
            list.transform.SetParent(template.transform.parent, false);
            return list;
        }

        protected virtual void DestroyDropdownList(GameObject dropdownList)
        {
            Destroy(dropdownList);
        }

        protected virtual DropdownItem CreateItem(DropdownItem itemTemplate)
        {
            var item = Instantiate(itemTemplate);
            item.transform.SetParent(itemTemplate.transform.parent, false);
            return item;
        }
    }
}
