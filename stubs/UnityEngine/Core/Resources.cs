// Stand-in for Unity's Resources (UnityEngine): loads files under <project root>/Resources as TextAssets, <path>.prefab.json as a prefab (PrefabViews); a path without a file gives a blank placeholder prefab.
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
    public sealed class Resources
    {
        static Dictionary<string, string> s_Index;   // "folder/name" (lower case, no extension) -> file
        static Dictionary<string, string> s_Views;   // "folder/name" (lower case) -> its file "folder/name.prefab.json"
        static readonly Dictionary<string, Object> s_Cache = new Dictionary<string, Object>();

        internal static void ResetCache()
        {
            s_Cache.Clear();
            s_Index = null;
            s_Views = null;
        }

        // env GAME_PROJECT_DIR, else the nearest folder upward (from the program, then the current directory) that holds Game.csproj
        internal static string ProjectRoot
        {
            get
            {
                string env = Environment.GetEnvironmentVariable("GAME_PROJECT_DIR");
                if (!string.IsNullOrEmpty(env)) return env;
                return FindUp(AppContext.BaseDirectory) ?? FindUp(Directory.GetCurrentDirectory());
            }
        }

        static string FindUp(string dir)
        {
            for (DirectoryInfo d = string.IsNullOrEmpty(dir) ? null : new DirectoryInfo(dir); d != null; d = d.Parent)
                if (File.Exists(Path.Combine(d.FullName, "Game.csproj"))) return d.FullName;
            return null;
        }

        static string FindFile(string path) { return Find(path, false); }

        static string FindView(string path) { return Find(path, true); }

        static string Find(string path, bool view)
        {
            if (s_Index == null)
            {
                Dictionary<string, string> index = new Dictionary<string, string>();
                Dictionary<string, string> views = new Dictionary<string, string>();
                string root = ProjectRoot;
                string dir = root != null ? Path.Combine(root, "Resources") : null;
                if (dir != null && Directory.Exists(dir))
                {
                    List<string> files = new List<string>(Directory.EnumerateFiles(dir, "*", SearchOption.AllDirectories));
                    files.Sort(StringComparer.Ordinal);
                    foreach (string f in files)
                    {
                        if (f.EndsWith(".meta", StringComparison.OrdinalIgnoreCase)) continue;
                        string rel = Path.GetRelativePath(dir, f).Replace('\\', '/');
                        if (rel.EndsWith(PrefabViews.Extension, StringComparison.OrdinalIgnoreCase))
                        {
                            string name = rel.Substring(0, rel.Length - PrefabViews.Extension.Length).ToLowerInvariant();
                            if (!views.ContainsKey(name)) views[name] = f;
                            continue;
                        }
                        int dot = rel.LastIndexOf('.');
                        if (dot > rel.LastIndexOf('/') + 1) rel = rel.Substring(0, dot);
                        string key = rel.ToLowerInvariant();
                        if (!index.ContainsKey(key)) index[key] = f;
                    }
                }
                s_Index = index;
                s_Views = views;
            }
            string file;
            return (view ? s_Views : s_Index).TryGetValue(path.Trim('/').ToLowerInvariant(), out file) ? file : null;
        }

        static string LastSegment(string path)
        {
            string p = path.TrimEnd('/');
            int slash = p.LastIndexOf('/');
            return slash >= 0 ? p.Substring(slash + 1) : p;
        }

        public static Object Load(string path) { return Load(path, typeof(Object)); }

        public static T Load<T>(string path) where T : Object { return Load(path, typeof(T)) as T; }

        public static Object Load(string path, Type systemTypeInstance)
        {
            if (path == null) return null;
            Type type = systemTypeInstance ?? typeof(Object);
            string key = path.Trim('/').ToLowerInvariant();
            string file = FindFile(path);
            Object cached;

            // a prefab view: the prefab it describes (and, for a component type, that component of its root)
            string view = (type.IsAssignableFrom(typeof(GameObject)) || typeof(Component).IsAssignableFrom(type)) ? FindView(path) : null;
            if (view != null)
            {
                GameObject go;
                if (s_Cache.TryGetValue(key + "|prefab", out cached)) go = (GameObject)cached;
                else
                {
                    go = PrefabViews.Load(view);
                    s_Cache[key + "|prefab"] = go;
                }
                return type.IsAssignableFrom(typeof(GameObject)) ? go : go.GetComponent(type);
            }

            if (file != null && type.IsAssignableFrom(typeof(TextAsset)))
            {
                if (s_Cache.TryGetValue(key + "|text", out cached)) return cached;
                TextAsset t = new TextAsset(File.ReadAllBytes(file));
                t.name = Path.GetFileNameWithoutExtension(file);
                s_Cache[key + "|text"] = t;
                return t;
            }
            if (type == typeof(TextAsset)) return null;

            if (type.IsAssignableFrom(typeof(GameObject)) || typeof(Component).IsAssignableFrom(type))
            {
                GameObject go;
                if (s_Cache.TryGetValue(key + "|prefab", out cached)) go = (GameObject)cached;
                else
                {
                    go = Placeholders.CreatePrefab(LastSegment(path));
                    s_Cache[key + "|prefab"] = go;
                }
                return type.IsAssignableFrom(typeof(GameObject)) ? go : go.GetComponent(type);
            }

            // missing art of another kind (Sprite, Texture2D, AudioClip, Material...): a blank one of that type
            if (s_Cache.TryGetValue(key + "|" + type.FullName, out cached)) return cached;
            if (type.IsAbstract || !typeof(Object).IsAssignableFrom(type)) return null;
            Object blank;
            try { blank = (Object)Activator.CreateInstance(type, true); }
            catch (MissingMethodException) { return null; }
            blank.name = LastSegment(path);
            s_Cache[key + "|" + type.FullName] = blank;
            return blank;
        }

        public static ResourceRequest LoadAsync(string path) { return LoadAsync(path, typeof(Object)); }

        public static ResourceRequest LoadAsync<T>(string path) where T : Object { return LoadAsync(path, typeof(T)); }

        public static ResourceRequest LoadAsync(string path, Type type)
        {
            ResourceRequest r = new ResourceRequest(Load(path, type));
            r.SetDone();
            return r;
        }

        public static void UnloadAsset(Object assetToUnload)
        {
            List<string> keys = new List<string>();
            foreach (KeyValuePair<string, Object> e in s_Cache)
                if (ReferenceEquals(e.Value, assetToUnload)) keys.Add(e.Key);
            foreach (string k in keys) s_Cache.Remove(k);
        }

        // nothing is held that is not referenced elsewhere: the operation is done at once
        public static AsyncOperation UnloadUnusedAssets()
        {
            AsyncOperation op = new AsyncOperation();
            op.SetDone();
            return op;
        }
    }
}
