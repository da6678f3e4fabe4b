// Part of the Unity stand-in (UnityEngine): the scene table the host registers, and scene loading in the frame loop.
using System;
using System.Collections.Generic;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public static partial class Player
    {
        internal const int DontDestroyOnLoadScene = -1;

        sealed class SceneEntry
        {
            internal string name;
            internal int buildIndex;
            internal Action build;
        }

        internal sealed class LoadedScene
        {
            internal int handle;
            internal string name;
            internal int buildIndex;
            internal bool isLoaded;
        }

        sealed class LoadRequest
        {
            internal SceneEntry entry;
            internal string asked;
            internal LoadSceneMode mode;
            internal AsyncOperation op;
        }

        static readonly List<SceneEntry> s_SceneTable = new List<SceneEntry>();
        internal static readonly List<LoadedScene> s_LoadedScenes = new List<LoadedScene> { new LoadedScene { handle = 1, name = "", buildIndex = -1, isLoaded = true } };
        static readonly List<LoadRequest> s_PendingLoads = new List<LoadRequest>();
        internal static int s_ActiveScene = 1;
        static int s_NextSceneHandle = 1;
        static int s_BuildScene;

        internal static int SceneForNewObject { get { return s_BuildScene != 0 ? s_BuildScene : s_ActiveScene; } }

        // registers what a scene holds: build creates its root objects (their Awake runs once all of them exist);
        // the build index is the order of registration
        public static void RegisterScene(string name, Action build)
        {
            foreach (SceneEntry e in s_SceneTable)
                if (e.name == name) { e.build = build; return; }
            s_SceneTable.Add(new SceneEntry { name = name, buildIndex = s_SceneTable.Count, build = build });
        }

        // every scene ever loaded, by handle (an unloaded one still answers its name)
        static readonly Dictionary<int, LoadedScene> s_AllScenes = new Dictionary<int, LoadedScene>
        {
            { DontDestroyOnLoadScene, new LoadedScene { handle = DontDestroyOnLoadScene, name = "DontDestroyOnLoad", buildIndex = -1, isLoaded = true } },
            { 1, s_LoadedScenes[0] }
        };

        internal static LoadedScene FindScene(int handle)
        {
            LoadedScene s;
            return s_AllScenes.TryGetValue(handle, out s) ? s : null;
        }

        static SceneEntry FindEntry(string name)
        {
            if (name == null) return null;
            string shortName = name;
            int slash = shortName.LastIndexOf('/');
            if (slash >= 0) shortName = shortName.Substring(slash + 1);
            if (shortName.EndsWith(".unity")) shortName = shortName.Substring(0, shortName.Length - 6);
            foreach (SceneEntry e in s_SceneTable)
                if (e.name == name || e.name == shortName) return e;
            return null;
        }

        // queues a load for the next frame; an unknown scene is an error, as in Unity
        internal static AsyncOperation QueueLoad(string name, int buildIndex, LoadSceneMode mode, bool async)
        {
            SceneEntry e = name != null ? FindEntry(name) : (buildIndex >= 0 && buildIndex < s_SceneTable.Count ? s_SceneTable[buildIndex] : null);
            if (e == null)
            {
                Debug.LogError("Scene '" + (name ?? buildIndex.ToString()) + "' couldn't be loaded because it has not been added to the build settings or the AssetBundle has not been loaded.");
                return null;
            }
            LoadRequest r = new LoadRequest { entry = e, asked = name, mode = mode, op = async ? new AsyncOperation() : null };
            if (r.op != null) r.op.SetProgress(0.9f);
            s_PendingLoads.Add(r);
            return r.op;
        }

        static void RunSceneLoads()
        {
            if (s_PendingLoads.Count == 0) return;
            LoadRequest[] batch = s_PendingLoads.ToArray();
            s_PendingLoads.Clear();
            foreach (LoadRequest r in batch)
            {
                if (r.op != null && !r.op.allowSceneActivation) { s_PendingLoads.Add(r); continue; }
                LoadNow(r);
            }
        }

        static void LoadNow(LoadRequest r)
        {
            if (r.mode == LoadSceneMode.Single)
                foreach (LoadedScene s in s_LoadedScenes.ToArray()) UnloadNow(s);
            LoadedScene scene = new LoadedScene { handle = ++s_NextSceneHandle, name = r.entry.name, buildIndex = r.entry.buildIndex, isLoaded = true };
            s_LoadedScenes.Add(scene);
            s_AllScenes[scene.handle] = scene;
            if (r.mode == LoadSceneMode.Single) s_ActiveScene = scene.handle;
            s_BuildScene = scene.handle;
            s_DeferDepth++;
            try
            {
                if (r.entry.build != null) r.entry.build();
            }
            catch (Exception e)
            {
                Debug.LogException(e);
            }
            finally
            {
                s_DeferDepth--;
                s_BuildScene = 0;
            }
            if (s_DeferDepth == 0)
            {
                Behaviour[] deferred = s_Deferred.ToArray();
                s_Deferred.Clear();
                foreach (Behaviour b in deferred)
                    if (!b.m_Destroyed && b.m_GameObject.IsLive) ActivateBehaviour(b);
            }
            if (r.op != null) r.op.SetDone();
            Scene sc = SceneManager.SceneFromHandle(scene.handle);
            SceneManager.RaiseSceneLoaded(sc, r.mode);
            if (r.mode == LoadSceneMode.Single)
                foreach (Behaviour b in s_Behaviours.ToArray())
                    if (!b.m_Destroyed && b.m_Awoken && b.m_GameObject.IsLive) Messages.CallWithOptionalArg(b, "OnLevelWasLoaded", scene.buildIndex);
        }

        // destroys the roots of a loaded scene (what is DontDestroyOnLoad lives on)
        internal static void UnloadNow(LoadedScene s)
        {
            foreach (GameObject go in s_GameObjects.ToArray())
                if (!go.m_Destroyed && go.m_Transform.m_Parent == null && go.m_Scene == s.handle) DestroyNow(go);
            s.isLoaded = false;
            s_LoadedScenes.Remove(s);
            SceneManager.RaiseSceneUnloaded(SceneManager.SceneFromHandle(s.handle));
        }

        static void ResetScenes()
        {
            s_SceneTable.Clear();
            s_PendingLoads.Clear();
            s_LoadedScenes.Clear();
            s_NextSceneHandle = 1;
            s_LoadedScenes.Add(new LoadedScene { handle = 1, name = "", buildIndex = -1, isLoaded = true });
            LoadedScene ddol = s_AllScenes[DontDestroyOnLoadScene];
            s_AllScenes.Clear();
            s_AllScenes[DontDestroyOnLoadScene] = ddol;
            s_AllScenes[1] = s_LoadedScenes[0];
            s_ActiveScene = 1;
            s_BuildScene = 0;
            SceneManager.ClearEvents();
        }
    }
}
