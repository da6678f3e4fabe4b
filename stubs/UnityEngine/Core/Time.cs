// Stand-in for Unity's Time (UnityEngine): frame time, advanced by Player.Step by a fixed step per frame.
namespace UnityEngine
{
    public class Time
    {
        public static float time { get { return (float)Player.s_Time; } }
        public static float deltaTime { get { return Player.s_DeltaTime; } }
        public static float unscaledTime { get { return (float)Player.s_UnscaledTime; } }
        public static float unscaledDeltaTime { get { return Player.s_UnscaledDeltaTime; } }
        public static float realtimeSinceStartup { get { return (float)Player.s_Realtime; } }
        public static float fixedTime { get { return (float)Player.s_Time; } }
        public static int frameCount { get { return Player.s_Frame; } }

        public static float fixedDeltaTime
        {
            get { return Player.s_FixedDeltaTime >= 0f ? Player.s_FixedDeltaTime : Player.FixedStep; }
            set { Player.s_FixedDeltaTime = value; }
        }

        public static float timeScale
        {
            get { return Player.s_TimeScale; }
            set
            {
                if (value < 0f) { Debug.LogError("Time.timeScale is out of range. Needs to be between 0 and 100."); return; }
                Player.s_TimeScale = value;
            }
        }
    }
}
