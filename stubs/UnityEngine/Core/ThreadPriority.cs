// Stand-in for Unity's ThreadPriority (UnityEngine): the priority of background loading.
namespace UnityEngine
{
    public enum ThreadPriority
    {
        Low = 0,
        BelowNormal = 1,
        Normal = 2,
        High = 4
    }
}
