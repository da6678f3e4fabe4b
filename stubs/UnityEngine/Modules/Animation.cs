// Stand-in for Unity's legacy Animation, AnimationState, AnimationClip, Motion and their enums (UnityEngine): states keep the clips, play/queue/stop and time against Time.time; nothing is posed.
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public enum WrapMode
    {
        Default = 0,
        Once = 1,
        Loop = 2,
    }

    public enum QueueMode
    {
        CompleteOthers = 0,
    }

    public enum AnimationCullingType
    {
        AlwaysAnimate = 0,
    }

    public class Motion : Object
    {
    }

    public class AnimationClip : Motion
    {
        public float length { get; set; }
        public WrapMode wrapMode { get; set; }
    }

    [System.Serializable]
    public class AnimationState : TrackedReference
    {
        internal bool enabled;
        float baseTime, baseClock, rate = 1f;

        internal AnimationState(AnimationClip clip, string name)
        {
            this.clip = clip;
            this.name = name;
            wrapMode = clip.wrapMode;
        }

        public AnimationClip clip { get; private set; }
        public string name { get; set; }
        public WrapMode wrapMode { get; set; }
        public float length { get { return clip.length; } }

        public float speed
        {
            get { return rate; }
            set { Rebase(time); rate = value; }
        }

        // Seconds into the clip; a queued state stays at 0 until its start.
        public float time
        {
            get { return Time.time < baseClock ? baseTime : baseTime + (Time.time - baseClock) * rate; }
            set { Rebase(value); }
        }

        void Rebase(float t)
        {
            baseTime = t;
            if (baseClock < Time.time) baseClock = Time.time;
        }

        internal bool loops { get { return wrapMode == WrapMode.Loop; } }

        // Playing from its start clock until a clip that does not loop runs out.
        internal bool playing
        {
            get { return enabled && Time.time >= baseClock && (loops || time < length); }
        }

        // Playing or queued to play.
        internal bool busy
        {
            get { return enabled && (Time.time < baseClock || loops || time < length); }
        }

        // The clock time at which it runs out (infinity when it loops).
        internal float endClock
        {
            get
            {
                if (loops || rate <= 0f) return float.PositiveInfinity;
                return Mathf.Max(baseClock, Time.time) + (length - time) / rate;
            }
        }

        internal void Start(float atClock)
        {
            enabled = true;
            baseTime = 0f;
            baseClock = atClock;
        }
    }

    public class Animation : Behaviour, IEnumerable
    {
        readonly List<AnimationState> states = new List<AnimationState>();

        public AnimationClip clip { get; set; }
        public AnimationCullingType cullingType { get; set; }

        public AnimationState this[string name]
        {
            get { return states.Find(s => s.name == name); }
        }

        public IEnumerator GetEnumerator() { return states.ToArray().GetEnumerator(); }

        public int GetClipCount() { return states.Count; }

        // an Animation of missing art (a blank placeholder) holds a blank clip of any name asked for
        public AnimationClip GetClip(string name)
        {
            if (this[name] == null && name != null && gameObject.m_IsPlaceholder) AddClip(new AnimationClip { name = name }, name);
            AnimationState s = this[name];
            return s != null ? s.clip : null;
        }

        public void AddClip(AnimationClip clip, string newName)
        {
            if (clip == null) return;
            int i = states.FindIndex(s => s.name == newName);
            AnimationState state = new AnimationState(clip, newName);
            if (i >= 0) states[i] = state; else states.Add(state);
        }

        public void RemoveClip(string clipName)
        {
            states.RemoveAll(s => s.name == clipName);
        }

        public bool isPlaying { get { return states.Exists(s => s.playing); } }

        public bool IsPlaying(string name)
        {
            AnimationState s = this[name];
            return s != null && s.playing;
        }

        public bool Play()
        {
            if (clip == null) return false;
            if (this[clip.name] == null) AddClip(clip, clip.name);
            return Play(clip.name);
        }

        // Plays the named state from its start and stops the others.
        public bool Play(string animation)
        {
            AnimationState state = this[animation];
            if (state == null) return false;
            foreach (AnimationState s in states) s.enabled = false;
            state.Start(Time.time);
            return true;
        }

        // Nothing is blended here: a cross-fade switches at once.
        public void CrossFade(string animation) { Play(animation); }
        public void CrossFade(string animation, float fadeLength) { Play(animation); }

        public AnimationState CrossFadeQueued(string animation) { return CrossFadeQueued(animation, 0.3f, QueueMode.CompleteOthers); }
        public AnimationState CrossFadeQueued(string animation, float fadeLength) { return CrossFadeQueued(animation, fadeLength, QueueMode.CompleteOthers); }

        // Starts the named state when every other playing state has run out.
        public AnimationState CrossFadeQueued(string animation, float fadeLength, QueueMode queue)
        {
            AnimationState state = this[animation];
            if (state == null) return null;
            float at = Time.time;
            foreach (AnimationState s in states)
                if (s.busy) at = Mathf.Max(at, s.endClock);
            if (float.IsPositiveInfinity(at) && state.busy) return state;
            state.Start(at);
            return state;
        }

        public void Stop()
        {
            foreach (AnimationState s in states) s.enabled = false;
        }

        public void Stop(string name)
        {
            AnimationState s = this[name];
            if (s != null) s.enabled = false;
        }

        // Nothing is posed here.
        public void Sample()
        {
        }
    }
}
