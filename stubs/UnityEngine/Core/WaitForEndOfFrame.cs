// Stand-in for Unity's WaitForEndOfFrame (UnityEngine): a coroutine wait until the end of the frame.
namespace UnityEngine
{
    public sealed class WaitForEndOfFrame : YieldInstruction
    {
    }
}
