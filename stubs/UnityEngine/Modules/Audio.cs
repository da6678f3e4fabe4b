// Stand-in for Unity's AudioSource, AudioClip, AudioListener, AudioBehaviour and their enums (UnityEngine, UnityEngine.Audio): nothing sounds; a source plays its clip against Time.time.
namespace UnityEngine.Audio
{
    public class AudioResource : Object
    {
    }
}

namespace UnityEngine
{
    public enum AudioDataLoadState
    {
        Unloaded = 0,
        Loaded = 2,
        Failed = 3,
    }

    public enum AudioRolloffMode
    {
        Logarithmic = 0,
        Linear = 1,
    }

    // A placeholder clip has length 0, so a source playing it ends at once.
    public class AudioClip : Audio.AudioResource
    {
        public float length { get; set; }
        public AudioDataLoadState loadState { get; private set; }

        public bool LoadAudioData()
        {
            loadState = AudioDataLoadState.Loaded;
            return true;
        }
    }

    public class AudioBehaviour : Behaviour
    {
    }

    public class AudioListener : AudioBehaviour
    {
        public static float volume { get; set; } = 1f;
    }

    public class AudioSource : AudioBehaviour
    {
        bool started;
        float baseTime, baseClock;

        public AudioClip clip { get; set; }
        public float volume { get; set; } = 1f;
        public bool loop { get; set; }
        public bool mute { get; set; }
        public int priority { get; set; } = 128;
        public float maxDistance { get; set; } = 500f;
        public float spatialBlend { get; set; }
        public AudioRolloffMode rolloffMode { get; set; }

        // Seconds into the clip; 0 until a delayed start.
        public float time
        {
            get { return !started || Time.time < baseClock ? baseTime : baseTime + (Time.time - baseClock); }
            set
            {
                baseTime = value;
                if (baseClock < Time.time) baseClock = Time.time;
            }
        }

        public bool isPlaying
        {
            get { return started && clip != null && Time.time >= baseClock && (loop || time < clip.length); }
        }

        public void Play() { PlayDelayed(0f); }

        public void PlayDelayed(float delay)
        {
            started = true;
            baseTime = 0f;
            baseClock = Time.time + delay;
        }

        // A one-shot does not touch the source's own clip or state.
        public void PlayOneShot(AudioClip clip, float volumeScale)
        {
        }

        public void Stop()
        {
            started = false;
            baseTime = 0f;
        }
    }
}
