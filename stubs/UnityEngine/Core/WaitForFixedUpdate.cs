// Stand-in for Unity's WaitForFixedUpdate (UnityEngine): a coroutine wait until after the next FixedUpdate.
namespace UnityEngine
{
    public sealed class WaitForFixedUpdate : YieldInstruction
    {
    }
}
