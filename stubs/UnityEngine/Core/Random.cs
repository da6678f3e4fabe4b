// Stand-in for Unity's Random (UnityEngine): pseudo-random numbers (System.Random underneath).
namespace UnityEngine
{
    public static class Random
    {
        static System.Random s_Rng = new System.Random();

        // min inclusive, max inclusive
        public static float Range(float min, float max) { return min + (float)s_Rng.NextDouble() * (max - min); }

        // min inclusive, max exclusive (min when max <= min)
        public static int Range(int min, int max) { return max <= min ? min : s_Rng.Next(min, max); }

        public static float value { get { return (float)s_Rng.NextDouble(); } }

    }
}
