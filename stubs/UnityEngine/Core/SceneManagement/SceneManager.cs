// Stand-in for Unity's SceneManager (UnityEngine.SceneManagement): loads scenes from the table the host registered (Player.RegisterScene).
using System;
using UnityEngine.Events;

namespace UnityEngine.SceneManagement
{
    public class SceneManager
    {
        public static event UnityAction<Scene, LoadSceneMode> sceneLoaded;
        public static event UnityAction<Scene> sceneUnloaded;

        internal static Scene SceneFromHandle(int handle) { return new Scene(handle); }

        // the load happens at the start of the next frame, as in Unity
        public static void LoadScene(string sceneName) { Player.QueueLoad(sceneName, -1, LoadSceneMode.Single, false); }
        public static void LoadScene(string sceneName, LoadSceneMode mode) { Player.QueueLoad(sceneName, -1, mode, false); }
        public static void LoadScene(int sceneBuildIndex) { Player.QueueLoad(null, sceneBuildIndex, LoadSceneMode.Single, false); }
        public static void LoadScene(int sceneBuildIndex, LoadSceneMode mode) { Player.QueueLoad(null, sceneBuildIndex, mode, false); }

        public static AsyncOperation LoadSceneAsync(string sceneName) { return Player.QueueLoad(sceneName, -1, LoadSceneMode.Single, true); }
        public static AsyncOperation LoadSceneAsync(string sceneName, LoadSceneMode mode) { return Player.QueueLoad(sceneName, -1, mode, true); }
        public static AsyncOperation LoadSceneAsync(int sceneBuildIndex) { return Player.QueueLoad(null, sceneBuildIndex, LoadSceneMode.Single, true); }
        public static AsyncOperation LoadSceneAsync(int sceneBuildIndex, LoadSceneMode mode) { return Player.QueueLoad(null, sceneBuildIndex, mode, true); }

        internal static void ClearEvents()
        {
            sceneLoaded = null;
            sceneUnloaded = null;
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
