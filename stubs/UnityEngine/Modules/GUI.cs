// Stand-in for Unity's immediate-mode GUI (UnityEngine): GUI, GUILayout, GUILayoutOption, GUISkin, GUIStyle, Event, EventType and Gizmos; nothing is drawn; a button answers true only when Player.ClickGUI pressed it, a text field answers what Player.TypeGUI typed into it.
namespace UnityEngine
{
    public enum EventType
    {
        Repaint = 7,
    }

    public class Event
    {
        public EventType type { get; set; }

        // Outside a real GUI pass every event is a repaint.
        public static Event current { get; set; } = new Event { type = EventType.Repaint };
    }

    public class GUIStyle
    {
        public float fixedWidth { get; set; }

        public GUIStyle(GUIStyle other)
        {
            if (other != null) fixedWidth = other.fixedWidth;
        }
    }

    public class GUISkin
    {
        public GUIStyle verticalScrollbar { get; set; } = new GUIStyle(null);
        public GUIStyle verticalScrollbarThumb { get; set; } = new GUIStyle(null);
    }

    public class GUILayoutOption
    {
        internal readonly string kind;
        internal readonly float value;

        internal GUILayoutOption(string kind, float value)
        {
            this.kind = kind;
            this.value = value;
        }
    }

    public static class GUI
    {
        public static GUISkin skin { get; set; } = new GUISkin();

        public static bool Button(Rect position, string text) { return Player.TakeGUIClick(text); }
    }

    public static class GUILayout
    {
        public static GUILayoutOption Width(float width) { return new GUILayoutOption("width", width); }
        public static GUILayoutOption Height(float height) { return new GUILayoutOption("height", height); }

        public static void BeginArea(Rect screenRect) { }
        public static void EndArea() { }
        public static void BeginHorizontal() { }
        public static void EndHorizontal() { }
        public static Vector2 BeginScrollView(Vector2 scrollPosition, params GUILayoutOption[] options) { return scrollPosition; }
        public static void EndScrollView() { }

        public static bool Button(string text, params GUILayoutOption[] options) { return Player.TakeGUIClick(text); }
        public static bool RepeatButton(string text, params GUILayoutOption[] options) { return Player.TakeGUIClick(text); }
        public static string TextField(string text, params GUILayoutOption[] options) { return Player.TakeGUITyping(text); }
    }

    public static class Gizmos
    {
        public static Matrix4x4 matrix { get; set; } = Matrix4x4.identity;

        public static void DrawCube(Vector3 center, Vector3 size) { }
        public static void DrawWireCube(Vector3 center, Vector3 size) { }
    }
}
