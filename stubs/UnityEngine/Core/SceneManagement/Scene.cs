// Stand-in for Unity's Scene (UnityEngine.SceneManagement): a handle to a loaded scene.
namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        int m_Handle;

        internal Scene(int handle) { m_Handle = handle; }

        public string name { get { Player.LoadedScene s = Player.FindScene(m_Handle); return s != null ? s.name : null; } }

        public int buildIndex { get { Player.LoadedScene s = Player.FindScene(m_Handle); return s != null ? s.buildIndex : -1; } }

        public bool isLoaded { get { Player.LoadedScene s = Player.FindScene(m_Handle); return s != null && s.isLoaded; } }

        public static bool operator ==(Scene lhs, Scene rhs) { return lhs.m_Handle == rhs.m_Handle; }
        public static bool operator !=(Scene lhs, Scene rhs) { return lhs.m_Handle != rhs.m_Handle; }
        public override bool Equals(object other) { return other is Scene && ((Scene)other).m_Handle == m_Handle; }
        public override int GetHashCode() { return m_Handle; }
    }
}
