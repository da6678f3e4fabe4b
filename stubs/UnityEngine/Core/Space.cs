// Stand-in for Unity's Space (UnityEngine): world or local coordinates.
namespace UnityEngine
{
    public enum Space
    {
        World = 0,
        Self = 1
    }
}
