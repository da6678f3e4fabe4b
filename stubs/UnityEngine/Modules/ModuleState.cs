// Part of the Unity stand-in (UnityEngine): clears the state that the host or a test may set on Input and Screen when Player.Reset runs.
using System.Runtime.CompilerServices;

namespace UnityEngine
{
    internal static class ModuleState
    {
        [ModuleInitializer]
        internal static void Init()
        {
            Player.Resetting += () =>
            {
                Input.Clear();
                Screen.Clear();
            };
        }
    }
}
