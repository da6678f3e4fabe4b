// Stand-in for Unity's YieldInstruction (UnityEngine): base of the engine's coroutine waits.
namespace UnityEngine
{
    public class YieldInstruction
    {
    }
}
