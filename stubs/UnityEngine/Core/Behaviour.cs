// Stand-in for Unity's Behaviour (UnityEngine): a component that can be enabled; gets the script messages (Awake, Start, Update...).
namespace UnityEngine
{
    public class Behaviour : Component
    {
        internal bool m_Enabled = true;
        internal bool m_Awoken;        // Awake was called
        internal bool m_Started;       // Start was called
        internal bool m_EnableCalled;  // OnEnable was called and OnDisable not since

        public bool enabled
        {
            get { return m_Enabled; }
            set
            {
                if (m_Enabled == value) return;
                m_Enabled = value;
                if (m_Destroyed || m_GameObject == null || !m_Awoken || !m_GameObject.IsLive) return;
                if (value && !m_EnableCalled)
                {
                    m_EnableCalled = true;
                    Messages.Call(this, Messages.OnEnable);
                }
                else if (!value && m_EnableCalled)
                {
                    m_EnableCalled = false;
                    Messages.Call(this, Messages.OnDisable);
                }
            }
        }

        public bool isActiveAndEnabled { get { return m_Enabled && m_GameObject != null && m_GameObject.activeInHierarchy; } }
    }
}
