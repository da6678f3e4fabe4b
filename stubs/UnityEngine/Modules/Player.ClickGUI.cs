// Stand-in for a user's press of an immediate-mode GUI button and typing into its text field (the IMGUI part of the engine stand-in's click helper).
using System.Collections.Generic;

namespace UnityEngine
{
    public static partial class Player
    {
        static readonly List<string> s_GUIClicks = new List<string>();
        static readonly Dictionary<string, string> s_GUITypings = new Dictionary<string, string>();
        static string s_GUILastLabel;

        // Presses the GUI button labelled text: the next GUI.Button / GUILayout.Button / GUILayout.RepeatButton drawn
        // with that label answers true (once), as when the user's click lands on it during the GUI pass.
        public static void ClickGUI(string text)
        {
            s_GUIClicks.Add(text);
        }

        // Types text into the GUI text field drawn next after the button labelled label (a page's fields stand after
        // their labels): that GUILayout.TextField answers text (once), as when the user typed it during the GUI pass.
        public static void TypeGUI(string label, string text)
        {
            s_GUITypings[label] = text;
        }

        // Ends a GUI pass: a press or a typing that nothing drawn in the pass took landed on nothing and is dropped
        // (false then).
        public static bool EndGUIPass()
        {
            bool taken = s_GUIClicks.Count == 0 && s_GUITypings.Count == 0;
            s_GUIClicks.Clear();
            s_GUITypings.Clear();
            s_GUILastLabel = null;
            return taken;
        }

        internal static bool TakeGUIClick(string text)
        {
            s_GUILastLabel = text;
            return s_GUIClicks.Remove(text);
        }

        internal static string TakeGUITyping(string text)
        {
            string typed;
            if (s_GUILastLabel != null && s_GUITypings.TryGetValue(s_GUILastLabel, out typed))
            {
                s_GUITypings.Remove(s_GUILastLabel);
                text = typed;
            }
            s_GUILastLabel = null;
            return text;
        }
    }
}
