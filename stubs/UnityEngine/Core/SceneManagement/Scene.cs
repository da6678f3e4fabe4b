// Stand-in for Unity's Scene (UnityEngine.SceneManagement): a handle to a loaded scene.
using System.Collections.Generic;

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        int m_Handle;

        internal Scene(int handle) { m_Handle = handle; }

        public int handle { get { return m_Handle; } }

        public string name { get { Player.LoadedScene s = Player.FindScene(m_Handle); return s != null ? s.name : null; } }

        public string path { get { string n = name; return string.IsNullOrEmpty(n) ? "" : "Assets/Scenes/" + n + ".unity"; } }

        public int buildIndex { get { Player.LoadedScene s = Player.FindScene(m_Handle); return s != null ? s.buildIndex : -1; } }

        public bool isLoaded { get { Player.LoadedScene s = Player.FindScene(m_Handle); return s != null && s.isLoaded; } }

        public bool IsValid() { return Player.FindScene(m_Handle) != null; }

        public int rootCount { get { return GetRootGameObjects().Length; } }

        public GameObject[] GetRootGameObjects()
        {
            List<GameObject> list = new List<GameObject>();
            foreach (GameObject go in Player.AllGameObjects())
                if (go.m_Transform.m_Parent == null && go.m_Scene == m_Handle) list.Add(go);
            return list.ToArray();
        }

        public static bool operator ==(Scene lhs, Scene rhs) { return lhs.m_Handle == rhs.m_Handle; }
        public static bool operator !=(Scene lhs, Scene rhs) { return lhs.m_Handle != rhs.m_Handle; }
        public override bool Equals(object other) { return other is Scene && ((Scene)other).m_Handle == m_Handle; }
        public override int GetHashCode() { return m_Handle; }
    }
}
