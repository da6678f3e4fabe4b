// Stand-in for Unity's AssetBundle (UnityEngine): no bundle format is read here; a bundle's assets are what Resources.Load gives for their names (a file under Resources/, else a blank placeholder).
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class AssetBundle : Object
    {
        static readonly List<AssetBundle> loaded = new List<AssetBundle>();
        readonly Dictionary<string, Object> assets = new Dictionary<string, Object>();
        Object mainAsset;

        public bool isStreamedSceneAssetBundle { get { return false; } }

        public static AssetBundle LoadFromMemory(byte[] binary)
        {
            if (binary == null || binary.Length == 0) return null;
            AssetBundle b = new AssetBundle();
            loaded.Add(b);
            return b;
        }

        public string[] GetAllScenePaths() { return new string[0]; }

        public Object LoadAsset(string name)
        {
            Object o;
            if (!assets.TryGetValue(name, out o) || o == null) assets[name] = o = Resources.Load(name);
            return o;
        }

        // The main asset, loaded under the path the bundle was asked for.
        public IEnumerator GetMainAssetAsync(string path, Action<Object> callback)
        {
            if (mainAsset == null) mainAsset = LoadAsset(path);
            yield return null;
            callback(mainAsset);
        }

        public Object GetMainAsset() { return mainAsset; }

        // The assets came from Resources and may be shared, so they are let go of, not destroyed.
        public void Unload(bool unloadAllLoadedObjects)
        {
            assets.Clear();
            mainAsset = null;
            loaded.Remove(this);
        }

        public static void UnloadAllAssetBundles(bool unloadAllObjects)
        {
            foreach (AssetBundle b in loaded.ToArray()) b.Unload(unloadAllObjects);
        }
    }
}
