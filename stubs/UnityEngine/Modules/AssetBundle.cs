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
            if (!assets.TryGetValue(name, out o) || o == null) assets[name] = o = Model(name, Resources.Load(name));
            return o;
        }

        // A monster's model (a bundle of the folder "monster/") with no art, a blank placeholder, holds what a model holds and
        // the field's code looks up in it: an Animation (of blank clips) and its skeleton's root bone "Hips" with a skinned
        // mesh, as the base avatar's view does; the mesh's renderer has a blank material (a model's renderer always has one).
        static Object Model(string path, Object asset)
        {
            GameObject go = asset as GameObject;
            if (go == null || !go.m_IsPlaceholder || !path.StartsWith("monster/", StringComparison.Ordinal) || go.transform.Find("Hips") != null) return asset;
            go.GetComponent<Animation>();
            GameObject hips = new GameObject("Hips", false, go.m_IsAsset);
            hips.m_IsPlaceholder = true;
            hips.m_Scene = go.EffectiveScene;
            Player.Reparent(hips.transform, go.transform);
            hips.GetComponent<SkinnedMeshRenderer>().sharedMaterial = new Material(Shader.Find(string.Empty)) { name = go.name };
            return asset;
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
