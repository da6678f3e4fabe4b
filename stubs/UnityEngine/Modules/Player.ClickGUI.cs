// Stand-in for a user's press of an immediate-mode GUI button (the IMGUI part of the engine stand-in's click helper).
using System.Collections.Generic;

namespace UnityEngine
{
    public static partial class Player
    {
        static readonly List<string> s_GUIClicks = new List<string>();

        // Presses the GUI button labelled text: the next GUI.Button / GUILayout.Button / GUILayout.RepeatButton drawn
        // with that label answers true (once), as when the user's click lands on it during the GUI pass.
        public static void ClickGUI(string text)
        {
            s_GUIClicks.Add(text);
        }

        internal static bool TakeGUIClick(string text)
        {
            return s_GUIClicks.Remove(text);
        }
    }
}
