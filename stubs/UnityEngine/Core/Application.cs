// Stand-in for Unity's Application (UnityEngine): platform, data paths, frame rate, OpenURL/Quit (recorded, not performed), LoadLevelAsync.
using System;
using System.IO;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public class Application
    {
        public delegate void LowMemoryCallback();

        public static event LowMemoryCallback lowMemory;

        public static RuntimePlatform platform { get { return RuntimePlatform.WindowsPlayer; } }

        public static bool isEditor { get { return false; } }

        public static bool isPlaying { get { return true; } }

        public static string unityVersion { get { return "2018.4.36f1"; } }

        // the player's bundle version (PlayerSettings.bundleVersion); the host may set another
        public static string version { get; set; } = "1.0.0";

        public static int targetFrameRate { get; set; } = -1;

        public static ThreadPriority backgroundLoadingPriority { get; set; } = ThreadPriority.Normal;

        // the player runs on the local machine; the servers it talks to are on 127.0.0.1
        public static NetworkReachability internetReachability { get { return NetworkReachability.ReachableViaLocalAreaNetwork; } }

        static SystemLanguage? s_Language;

        // the language of the machine's UI culture (the host may set another)
        public static SystemLanguage systemLanguage
        {
            get { return s_Language ?? LanguageOf(System.Globalization.CultureInfo.CurrentUICulture); }
            set { s_Language = value; }
        }

        internal static void ResetLanguage() { s_Language = null; }

        static SystemLanguage LanguageOf(System.Globalization.CultureInfo c)
        {
            switch (c.TwoLetterISOLanguageName)
            {
                case "ja": return SystemLanguage.Japanese;
                case "en": return SystemLanguage.English;
                case "ko": return SystemLanguage.Korean;
                case "zh": return c.Name.Contains("Hant") || c.Name.EndsWith("TW") || c.Name.EndsWith("HK") ? SystemLanguage.ChineseTraditional : SystemLanguage.ChineseSimplified;
                case "fr": return SystemLanguage.French;
                case "de": return SystemLanguage.German;
                case "es": return SystemLanguage.Spanish;
                case "it": return SystemLanguage.Italian;
                case "pt": return SystemLanguage.Portuguese;
                case "ru": return SystemLanguage.Russian;
                case "th": return SystemLanguage.Thai;
                case "vi": return SystemLanguage.Vietnamese;
                case "iv": return SystemLanguage.English;
                default: return SystemLanguage.Unknown;
            }
        }

        // ---- data folders (env GAME_DATA_DIR, default <temp>/avabel-data) ----

        internal static string DataRoot
        {
            get
            {
                string dir = Environment.GetEnvironmentVariable("GAME_DATA_DIR");
                if (string.IsNullOrEmpty(dir)) dir = Path.Combine(Path.GetTempPath(), "avabel-data");
                return dir;
            }
        }

        static string Folder(string sub)
        {
            string dir = sub == null ? DataRoot : Path.Combine(DataRoot, sub);
            Directory.CreateDirectory(dir);
            return dir.Replace('\\', '/');
        }

        public static string persistentDataPath { get { return Folder(null); } }

        public static string temporaryCachePath { get { return Folder("Cache"); } }

        public static string streamingAssetsPath { get { return Folder("StreamingAssets"); } }

        // ---- recorded, not performed ----

        public static void OpenURL(string url) { Player.RecordUrl(url); }

        public static void Quit() { Player.QuitRequested = true; }

        // ---- the old scene calls ----

        public static AsyncOperation LoadLevelAsync(string levelName) { return SceneManager.LoadSceneAsync(levelName, LoadSceneMode.Single); }
        public static AsyncOperation LoadLevelAdditiveAsync(string levelName) { return SceneManager.LoadSceneAsync(levelName, LoadSceneMode.Additive); }
    }
}
