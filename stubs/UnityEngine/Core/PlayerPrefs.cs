// Stand-in for Unity's PlayerPrefs (UnityEngine): typed key/values kept in PlayerPrefs.json under Application.persistentDataPath.
using System;
using System.Collections.Generic;
using System.IO;
using Newtonsoft.Json;

namespace UnityEngine
{
    public class PlayerPrefs
    {
        sealed class Store
        {
            public Dictionary<string, int> ints = new Dictionary<string, int>();
            public Dictionary<string, float> floats = new Dictionary<string, float>();
            public Dictionary<string, string> strings = new Dictionary<string, string>();
        }

        static readonly object s_Lock = new object();
        static Store s_Store;
        static string s_File;
        static bool s_Dirty;
        static bool s_ExitHooked;

        static string FilePath { get { return Path.Combine(Application.persistentDataPath, "PlayerPrefs.json"); } }

        static Store Data
        {
            get
            {
                string file = FilePath;
                if (s_Store != null && s_File == file) return s_Store;
                Store st = null;
                if (File.Exists(file))
                {
                    try { st = JsonConvert.DeserializeObject<Store>(File.ReadAllText(file)); }
                    catch (Exception e) { Debug.LogWarning("PlayerPrefs: " + file + " could not be read: " + e.Message); }
                }
                s_Store = st ?? new Store();
                s_File = file;
                s_Dirty = false;
                if (!s_ExitHooked)
                {
                    s_ExitHooked = true;
                    AppDomain.CurrentDomain.ProcessExit += (sender, e) => Flush();
                }
                return s_Store;
            }
        }

        static void Remove(Store st, string key)
        {
            st.ints.Remove(key);
            st.floats.Remove(key);
            st.strings.Remove(key);
        }

        public static void SetInt(string key, int value)
        {
            lock (s_Lock) { Store st = Data; Remove(st, key); st.ints[key] = value; s_Dirty = true; }
        }

        public static void SetFloat(string key, float value)
        {
            lock (s_Lock) { Store st = Data; Remove(st, key); st.floats[key] = value; s_Dirty = true; }
        }

        public static void SetString(string key, string value)
        {
            lock (s_Lock) { Store st = Data; Remove(st, key); st.strings[key] = value ?? ""; s_Dirty = true; }
        }

        public static int GetInt(string key) { return GetInt(key, 0); }

        public static int GetInt(string key, int defaultValue)
        {
            lock (s_Lock) { int v; return Data.ints.TryGetValue(key, out v) ? v : defaultValue; }
        }

        public static float GetFloat(string key) { return GetFloat(key, 0f); }

        public static float GetFloat(string key, float defaultValue)
        {
            lock (s_Lock) { float v; return Data.floats.TryGetValue(key, out v) ? v : defaultValue; }
        }

        public static string GetString(string key) { return GetString(key, ""); }

        public static string GetString(string key, string defaultValue)
        {
            lock (s_Lock) { string v; return Data.strings.TryGetValue(key, out v) ? v : defaultValue; }
        }

        public static bool HasKey(string key)
        {
            lock (s_Lock) { Store st = Data; return st.ints.ContainsKey(key) || st.floats.ContainsKey(key) || st.strings.ContainsKey(key); }
        }

        public static void DeleteKey(string key)
        {
            lock (s_Lock) { Remove(Data, key); s_Dirty = true; }
        }

        public static void DeleteAll()
        {
            lock (s_Lock) { s_Store = new Store(); s_File = FilePath; s_Dirty = true; }
        }

        public static void Save()
        {
            lock (s_Lock)
            {
                Store st = Data;
                string tmp = s_File + ".tmp";
                File.WriteAllText(tmp, JsonConvert.SerializeObject(st, Formatting.Indented));
                File.Move(tmp, s_File, true);
                s_Dirty = false;
            }
        }

        // written at the end of each frame when something changed, and when the process exits
        internal static void Flush()
        {
            if (!s_Dirty) return;
            try { Save(); }
            catch (Exception e) { Debug.LogWarning("PlayerPrefs could not be saved: " + e.Message); }
        }
    }
}
