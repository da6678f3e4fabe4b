// Stand-in for uGUI's EventSystem (UnityEngine.EventSystems): the current system and the selected object.
using System.Collections.Generic;
using UnityEngine.UI;

namespace UnityEngine.EventSystems
{
    public class EventSystem : UIBehaviour
    {
        static readonly List<EventSystem> systems = new List<EventSystem>();

        // The first enabled system, as in Unity; setting one moves it to the front.
        public static EventSystem current
        {
            get { return systems.Count > 0 ? systems[0] : null; }
            set
            {
                systems.Remove(value);
                if (value != null) systems.Insert(0, value);
            }
        }

        public int pixelDragThreshold = 10;

        GameObject selected;

        public GameObject currentSelectedGameObject { get { return selected; } }

        public void SetSelectedGameObject(GameObject go)
        {
            if (go == selected) return;
            var old = selected;
            selected = go;
            if (old != null)
            {
                var data = new BaseEventData(this);
                foreach (var s in old.GetComponents<Selectable>())
                    s.OnDeselect(data);
            }
        }

        void OnEnable()
        {
            if (!systems.Contains(this)) systems.Add(this);
        }

        void OnDisable()
        {
            systems.Remove(this);
        }
    }
}
