// Stand-in for Unity's Screen, ScreenOrientation, Handheld and TouchScreenKeyboard (UnityEngine): a window-less Windows player whose state the host or a test may set.
namespace UnityEngine
{
    public static class Screen
    {
        public static int width { get; set; } = 1280;
        public static int height { get; set; } = 720;
        public static bool fullScreen { get; set; }
        public static ScreenOrientation orientation { get; set; } = ScreenOrientation.LandscapeLeft;
        public static int sleepTimeout { get; set; } = -2; // the system setting

        // Player.Reset puts the screen back as it starts.
        internal static void Clear()
        {
            width = 1280;
            height = 720;
            fullScreen = false;
            orientation = ScreenOrientation.LandscapeLeft;
            sleepTimeout = -2;
        }

        // the window takes the asked size at once
        public static void SetResolution(int width, int height, bool fullscreen)
        {
            Screen.width = width;
            Screen.height = height;
            Screen.fullScreen = fullscreen;
        }
    }

    public enum ScreenOrientation
    {
        Portrait = 1,
        LandscapeLeft = 3,
        AutoRotation = 5,
    }

    public enum FullScreenMovieControlMode
    {
        CancelOnInput = 2,
    }

    public static class Handheld
    {
        // A Windows player has no full-screen movie player: nothing plays, the call returns at once.
        public static bool PlayFullScreenMovie(string path, Color bgColor, FullScreenMovieControlMode controlMode)
        {
            return false;
        }
    }

    public enum TouchScreenKeyboardType
    {
        Default = 0,
    }

    // No on-screen keyboard: Open gives a keyboard that stays open with the given text until the host or a test sets done/wasCanceled.
    public class TouchScreenKeyboard
    {
        public string text { get; set; }
        public bool active { get; set; }
        public bool done { get; set; }
        public bool wasCanceled { get; set; }

        public static TouchScreenKeyboard Open(string text, TouchScreenKeyboardType keyboardType, bool autocorrection, bool multiline, bool secure, bool alert, string textPlaceholder)
        {
            return new TouchScreenKeyboard { text = text, active = true };
        }
    }
}
