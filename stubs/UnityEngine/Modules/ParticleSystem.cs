// Stand-in for Unity's ParticleSystem, its MainModule and ParticleSystemScalingMode (UnityEngine): the settings are kept and Play/Simulate keep time; no particles are made.
namespace UnityEngine
{
    public enum ParticleSystemScalingMode
    {
        Hierarchy = 0,
    }

    public class ParticleSystem : Component
    {
        ParticleSystemScalingMode scaling = ParticleSystemScalingMode.Hierarchy;
        bool isPlaying;
        float time;

        public float gravityModifier { get; set; }
        public float playbackSpeed { get; set; } = 1f;
        public Color startColor { get; set; } = Color.white;
        public float startSize { get; set; } = 1f;
        public float startSpeed { get; set; } = 5f;

        public MainModule main { get { return new MainModule(this); } }

        public void Play() { isPlaying = true; }

        public void Simulate(float t, bool withChildren, bool restart)
        {
            time = restart ? t : time + t;
            isPlaying = false;
        }

        // A view of its system: setting through a copy sets the system.
        public struct MainModule
        {
            readonly ParticleSystem system;

            internal MainModule(ParticleSystem system) { this.system = system; }

            public ParticleSystemScalingMode scalingMode
            {
                get { return system.scaling; }
                set { system.scaling = value; }
            }
        }
    }
}
