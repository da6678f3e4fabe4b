// Stand-in for uGUI's ToggleGroup (UnityEngine.UI): at most one registered toggle is on.
using System.Collections.Generic;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public class ToggleGroup : UIBehaviour
    {
        readonly List<Toggle> m_Toggles = new List<Toggle>();

        public bool allowSwitchOff { get; set; }

        public void RegisterToggle(Toggle toggle)
        {
            if (!m_Toggles.Contains(toggle)) m_Toggles.Add(toggle);
        }

        internal void UnregisterToggle(Toggle toggle)
        {
            m_Toggles.Remove(toggle);
        }

        internal void NotifyToggleOn(Toggle toggle)
        {
            foreach (var t in m_Toggles.ToArray())
                if (t != toggle && t != null && t.isOn) t.isOn = false;
        }

        internal bool AnyOtherOn(Toggle toggle)
        {
            foreach (var t in m_Toggles)
                if (t != toggle && t != null && t.isOn) return true;
            return false;
        }
    }
}
