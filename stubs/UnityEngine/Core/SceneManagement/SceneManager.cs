// Stand-in for Unity's SceneManager (UnityEngine.SceneManagement): loads scenes from the table the host registered (Player.RegisterScene).
using System;
using UnityEngine.Events;

namespace UnityEngine.SceneManagement
{
    public class SceneManager
    {
        public static event UnityAction<Scene, LoadSceneMode> sceneLoaded;
        public static event UnityAction<Scene> sceneUnloaded;
        public static event UnityAction<Scene, Scene> activeSceneChanged;

        internal static Scene SceneFromHandle(int handle) { return new Scene(handle); }

        public static int sceneCount { get { return Player.s_LoadedScenes.Count; } }

        public static int sceneCountInBuildSettings { get { return Player.SceneCountInTable; } }

        public static Scene GetActiveScene() { return new Scene(Player.s_ActiveScene); }

        public static bool SetActiveScene(Scene scene)
        {
            if (!scene.isLoaded || scene.handle == Player.DontDestroyOnLoadScene) return false;
            Scene old = GetActiveScene();
            Player.s_ActiveScene = scene.handle;
            UnityAction<Scene, Scene> h = activeSceneChanged;
            if (h != null && old != scene) h(old, scene);
            return true;
        }

        public static Scene GetSceneAt(int index) { return new Scene(Player.s_LoadedScenes[index].handle); }

        public static Scene GetSceneByName(string name)
        {
            foreach (Player.LoadedScene s in Player.s_LoadedScenes)
                if (s.name == name) return new Scene(s.handle);
            return new Scene(0);
        }

        public static Scene GetSceneByBuildIndex(int buildIndex)
        {
            foreach (Player.LoadedScene s in Player.s_LoadedScenes)
                if (s.buildIndex == buildIndex) return new Scene(s.handle);
            return new Scene(0);
        }

        // the load happens at the start of the next frame, as in Unity
        public static void LoadScene(string sceneName) { Player.QueueLoad(sceneName, -1, LoadSceneMode.Single, false); }
        public static void LoadScene(string sceneName, LoadSceneMode mode) { Player.QueueLoad(sceneName, -1, mode, false); }
        public static void LoadScene(int sceneBuildIndex) { Player.QueueLoad(null, sceneBuildIndex, LoadSceneMode.Single, false); }
        public static void LoadScene(int sceneBuildIndex, LoadSceneMode mode) { Player.QueueLoad(null, sceneBuildIndex, mode, false); }

        public static AsyncOperation LoadSceneAsync(string sceneName) { return Player.QueueLoad(sceneName, -1, LoadSceneMode.Single, true); }
        public static AsyncOperation LoadSceneAsync(string sceneName, LoadSceneMode mode) { return Player.QueueLoad(sceneName, -1, mode, true); }
        public static AsyncOperation LoadSceneAsync(int sceneBuildIndex) { return Player.QueueLoad(null, sceneBuildIndex, LoadSceneMode.Single, true); }
        public static AsyncOperation LoadSceneAsync(int sceneBuildIndex, LoadSceneMode mode) { return Player.QueueLoad(null, sceneBuildIndex, mode, true); }

        public static AsyncOperation UnloadSceneAsync(Scene scene)
        {
            Player.LoadedScene s = Player.FindScene(scene.handle);
            if (s == null || !s.isLoaded || Player.s_LoadedScenes.Count <= 1) return null;
            Player.UnloadNow(s);
            if (Player.s_ActiveScene == s.handle) Player.s_ActiveScene = Player.s_LoadedScenes[0].handle;
            AsyncOperation op = new AsyncOperation();
            op.SetDone();
            return op;
        }

        public static AsyncOperation UnloadSceneAsync(string sceneName) { return UnloadSceneAsync(GetSceneByName(sceneName)); }

        public static AsyncOperation UnloadSceneAsync(int sceneBuildIndex) { return UnloadSceneAsync(GetSceneByBuildIndex(sceneBuildIndex)); }

        internal static void ClearEvents()
        {
            sceneLoaded = null;
            sceneUnloaded = null;
            activeSceneChanged = null;
        }

        internal static void RaiseSceneLoaded(Scene scene, LoadSceneMode mode)
        {
            UnityAction<Scene, LoadSceneMode> h = sceneLoaded;
            if (h == null) return;
            try { h(scene, mode); }
            catch (Exception e) { Debug.LogException(e); }
        }

        internal static void RaiseSceneUnloaded(Scene scene)
        {
            UnityAction<Scene> h = sceneUnloaded;
            if (h == null) return;
            try { h(scene); }
            catch (Exception e) { Debug.LogException(e); }
        }
    }
}
