// Stand-in for Unity's ResourceRequest (UnityEngine): the result of Resources.LoadAsync.
namespace UnityEngine
{
    public class ResourceRequest : AsyncOperation
    {
        readonly Object m_Asset;

        internal ResourceRequest(Object asset) { m_Asset = asset; }

        public Object asset { get { return m_Asset; } }
    }
}
